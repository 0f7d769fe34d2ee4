/*
 * Supplies the Android implementation of IDevice through the Xamarin.Forms dependency service. The
 * identifier it returns is the device's secure Android ID setting.
 */
using DalneDor.Common;
using DalneDor.DependencyInjection;
using System.Text;

[assembly: Xamarin.Forms.Dependency(typeof(DalneDor.Droid.AndroidDevice))]
namespace DalneDor.Droid
{
    public class AndroidDevice : IDevice
    {
        public string GetIdentifier()
        {
            string identifier = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            return identifier;

        }
    }
}
