/*
 * Stores app values through Plugin.Settings' CrossSettings.Current, one fixed key per property.
 * Each getter reads with a default and each setter writes with AddOrUpdateValue, so values persist
 * across app restarts. UserName and Password default to an empty string, the other strings to null
 * and the booleans to false.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace DalneDor.Helpers
{
    public static class Settings
    {
        /// <summary>
        /// Resolved on every access rather than cached, so each property goes to the current
        /// platform settings store.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }
        /// <summary>
        /// An empty default lets callers use string checks without a null test.
        /// </summary>
        public static string UserName
        {
            get
            {
                return AppSettings.GetValueOrDefault("UserName", string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue("UserName", value);
            }
        }


        /// <summary>
        /// Stored exactly as the caller sets it; this class does no transformation.
        /// </summary>
        public static string Password
        {
            get
            {
                return AppSettings.GetValueOrDefault("Password", string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue("Password", value);
            }
        }

        /// <summary>
        /// A null default lets callers tell a token that was never stored from one that was set.
        /// </summary>
        public static string AccessToken
        {
            get
            {
                return AppSettings.GetValueOrDefault("AccessToken", null);
            }
            set
            {
                AppSettings.AddOrUpdateValue("AccessToken", value);
            }
        }
        public static string StateName
        {
            get
            {
                return AppSettings.GetValueOrDefault("StateName", null);
            }
            set
            {
                AppSettings.AddOrUpdateValue("StateName", value);
            }
        }
        /// <summary>
        /// Kept as a string; parsing it into a date is left to the code that reads it.
        /// </summary>
        public static string TokenExpiryDate
        {
            get
            {
                return AppSettings.GetValueOrDefault("TokenExpiryDate", null);
            }
            set
            {
                AppSettings.AddOrUpdateValue("TokenExpiryDate", value);
            }
        }

        /// <summary>
        /// Read by PushNotification when it reports tracking status, so it should be set before
        /// those calls.
        /// </summary>
        public static string DeviceId
        {
            get
            {
                return AppSettings.GetValueOrDefault("DeviceId", null);
            }
            set
            {
                AppSettings.AddOrUpdateValue("DeviceId", value);
            }
        }
        /// <summary>
        /// A boolean under this key; false when never written.
        /// </summary>
        public static bool LoginProvider
        {
            get
            {
                return AppSettings.GetValueOrDefault("LoginProvider", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("LoginProvider", value);
            }
        }

        /// <summary>
        /// Stays false until some code records the registration.
        /// </summary>
        public static bool IsDeviceRegister
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsDeviceRegister", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsDeviceRegister", value);
            }
        }


        public static bool IsShowBubbleOnMap
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsShowBubbleOnMap", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsShowBubbleOnMap", value);
            }
        }

        public static bool IsGeoLocationUpdated
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsGeoLocationUpdated", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsGeoLocationUpdated", value);
            }
        }

        /// <summary>
        /// The key keeps its spelling as written; renaming it would orphan values already stored.
        /// </summary>
        public static bool IsNewSerchedEvent
        {
            get
            {
                return AppSettings.GetValueOrDefault("IsNewSerchedEvent", false);
            }
            set
            {
                AppSettings.AddOrUpdateValue("IsNewSerchedEvent", value);
            }
        }

        

        /// <summary>
        /// Null until set, so readers must handle a missing customer id.
        /// </summary>
        public static string CustomerId
        {
            get
            {
                return AppSettings.GetValueOrDefault("CustomerId", null);
            }
            set
            {
                AppSettings.AddOrUpdateValue("CustomerId", value);
            }
        }

        /// <summary>
        /// As with the other string keys, the stored name must match exactly, including its
        /// spelling.
        /// </summary>
        public static string RefferalCode
        {
            get
            {
                return AppSettings.GetValueOrDefault("RefferalCode", null);
            }
            set
            {
                AppSettings.AddOrUpdateValue("RefferalCode", value);
            }
        }
    }
}
