/*
 * Reads and stores the single device-details row. Registration writes only while the table is
 * empty, so the first stored token is kept and later ones are ignored.
 */
using System;
using SQLite;
using Xamarin.Forms;
using DalneDor.Common;

namespace DalneDor.SQLLiteTable
{
    public class Tokens
    {
        SQLiteConnection sqlconnection;
        public Tokens()
        {
            sqlconnection = DependencyService.Get<ISQLite>().GetConnection();
        }
        /// <summary>
        /// Returns null when no device has been registered yet.
        /// </summary>
        public DeviceDetails GetDeviceTokens() => sqlconnection.Table<DeviceDetails>().FirstOrDefault();

        public void RegisteredDevice(DeviceDetails deviceDetails)
        {
            try
            {
                if(sqlconnection.Table<DeviceDetails>().Count() == 0)
                {
                    sqlconnection.Insert(deviceDetails);
                }
            }
            catch(Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            
        }
    }
}
