/*
 * Packs an error location and message, together with details of the current device, into a log
 * request and hands it to AccountManager.LogErrorDetails.
 */
using s = DalneDor.Models.Services;

namespace DalneDor.Common
{
    using DalneDor.Services;
    using Xamarin.Essentials;

    public class LogManager
    {
        public static void Savelog(string errorLocation, string errorMessage)
        {
            var logger = new s.LogDetails()
            {
                ErrorLocation = errorLocation,
                ErrorMessage = errorMessage
            };
            // The alias s selects the model DeviceDetails rather than the SQLite table type of the
            // same name; its values are read from Xamarin.Essentials on every call, and DeviceType
            // fills both Device and DeviceType.
            var deviceDetails = new s.DeviceDetails()
            {
                Device = DeviceInfo.DeviceType.ToString(),
                Manufacturer = DeviceInfo.Manufacturer,
                DeviceName = DeviceInfo.Name,
                Version = DeviceInfo.VersionString,
                Platform = DeviceInfo.Platform.ToString(),
                Idiom = DeviceInfo.Idiom.ToString(),
                DeviceType = DeviceInfo.DeviceType.ToString()
            };
            var request = new s.LogRequest()
            {
                LogDetails = logger,
                DeviceDetails = deviceDetails
            };
            var accountManager = new AccountManager();
            accountManager.LogErrorDetails(request);
        }
    }
}
