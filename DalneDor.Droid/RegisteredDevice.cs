/*
 * Stores device details locally and makes sure the device is registered with the backend. The
 * constructor opens the shared SQLite connection. RegistredDevice then replaces the stored record
 * and, on first use, saves the Android ID as the device id. It calls
 * AccountManager.DeviceRegistration when no id was saved yet or when the registration flag is
 * still false.
 */
using DalneDor.Common;
using DalneDor.Helpers;
using DalneDor.Services;
using DalneDor.SQLLiteTable;
using SQLite;
using System;

namespace DalneDor.Droid
{

    public class RegisteredDevice
    {
        SQLiteConnection connection;
        public RegisteredDevice()
        {
            try
            {
                 connection = SQLiteDBConnection.SqlDBConnection();
              
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }

        public async void RegistredDevice(DeviceDetails deviceDetails)
        {
            try
            {
              

                // Dropping and recreating the table leaves exactly one DeviceDetails row, the one
                // passed in.
                connection.DropTable<DeviceDetails>();
                connection.CreateTable<DeviceDetails>();
                connection.Insert(deviceDetails);

                // For example, a first run with no saved id stores the Android ID and registers. A
                // later run with a saved id but IsDeviceRegister false retries the registration.
                if (Settings.DeviceId == null)
                {
                    Settings.DeviceId = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                    await AccountManager.DeviceRegistration();
                }
                else
                {
                    if (!Settings.IsDeviceRegister)
                    {
                        await AccountManager.DeviceRegistration();
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }
    }
}
