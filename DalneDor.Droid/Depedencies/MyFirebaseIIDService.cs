/*
 * Stores a refreshed Firebase instance-ID token, with the label "Android", in Xamarin.Essentials
 * preferences. It then passes the token with Platform 1 to RegisteredDevice.RegistredDevice.
 */
using Android.App;
using Firebase.Iid;
using DalneDor.Common;
using DalneDor.SQLLiteTable;
using Xamarin.Essentials;

namespace DalneDor.Droid.Depedencies
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        private const string TAG = "MyFirebaseIIDService";
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            SendRegistrationToServer(refreshedToken);
        }
        private void SendRegistrationToServer(string deviceToken)
        {
            // The preferences are written before the RegistredDevice call, so they hold the new
            // token even if that call throws.
            Preferences.Set("TokenKey", deviceToken);
            Preferences.Set("DeviceType", "Android");
            RegisteredDevice registeredDevice = new RegisteredDevice();
            registeredDevice.RegistredDevice(new DeviceDetails { DeviceToken = deviceToken, Platform = 1 });
        }
    }
}
