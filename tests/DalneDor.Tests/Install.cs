using Android.Content;
using Android.Host;

namespace DalneDor.Tests;

/// <summary>A fresh install of the app on the phone stand-in: its own database and settings in a temporary folder.</summary>
static class Install
{
    public static string Dir { get; private set; }

    /// <summary>Installs and starts the app through MainActivity; a new device's referral popup is cancelled
    /// unless <paramref name="keepReferralPopup"/>.</summary>
    public static Phone Start(Intent intent = null, bool keepReferralPopup = false)
    {
        // A new process: the app's static state starts empty.
        foreach (var p in typeof(App).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
            if (p.CanWrite) p.SetValue(null, p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null);
        DalneDor.Helpers.Helper.SelectedState = null;
        Dir = Directory.CreateTempSubdirectory("dalnedor-").FullName;
        Environment.SetEnvironmentVariable("DALNEDOR_DATA_DIR", Dir);
        Environment.SetEnvironmentVariable("DALNEDOR_SETTINGS", Path.Combine(Dir, "settings.json"));
        var phone = Phone.Start(intent);
        // The server answers a new device's registration with the referral popup.
        if (phone.WaitFor(() => Screen.Text().Contains("== ReferalCodePopUp")) && !keepReferralPopup) phone.Tap("Cancel");
        return phone;
    }
}
