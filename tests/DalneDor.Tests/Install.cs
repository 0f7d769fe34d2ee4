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
        Dir = Directory.CreateTempSubdirectory("dalnedor-").FullName;
        Environment.SetEnvironmentVariable("DALNEDOR_DATA_DIR", Dir);
        Environment.SetEnvironmentVariable("DALNEDOR_SETTINGS", Path.Combine(Dir, "settings.json"));
        var phone = Phone.Start(intent);
        if (!keepReferralPopup && phone.ScreenText().Contains("== ReferalCodePopUp")) phone.Tap("Cancel");
        return phone;
    }
}
