/*
 * Starts the app the way Android would, through MainActivity on the host, with the referral popup
 * kept. It then checks the first screen, the SQLite file the app creates in the install directory,
 * the stored push token, and that a stop and resume leaves the app on the Start tab without
 * crashes.
 */
using Android.Host;
using DalneDor.SQLLiteTable;
using SQLite;
using Xunit;

namespace DalneDor.Tests;

/// <summary>The app starts from MainActivity on the host stand-in, as Android would start it.</summary>
[Collection("App")]
public class StartTests
{
    [Fact]
    public void MainActivityShowsTheStartTabStoresTheTokenAndSurvivesStopAndResume()
    {
        // keepReferralPopup: true asks Install.Start to leave the new device's referral popup up
        // rather than cancel it, unlike the other tests' Start helper.
        var phone = Install.Start(keepReferralPopup: true);
        var dir = Install.Dir;
        var screen = phone.ScreenText();

        Assert.IsType<DalneDor.Droid.MainActivity>(phone.Activity);
        Assert.Contains("Tabs: [Start] | Rewards | Recent | Settings | Page Tips", screen);
        Assert.Contains("== StartPage: Start", screen);
        Assert.Contains("Entry 0: \"\" (Artist, Team, Venue or City)", screen);
        foreach (var category in new[] { "sports", "concert", "theatre", "family" })
            Assert.Contains($"[Image: {category}] (tap)", screen);
        Assert.Contains("Label: Discount Tickets (tap)", screen);
        using (var db = new SQLiteConnection(Path.Combine(dir, "DalneDor.db3")))
        {
            // sqlite_sequence is SQLite's own table for AUTOINCREMENT keys, so it is left out, and
            // ordering by name makes the expected array order fixed.
            Assert.Equal(new[] { "AccountModel", "DeviceDetails", "ViewEventsHistory" },
                db.QueryScalars<string>("select name from sqlite_master where type = 'table' and name <> 'sqlite_sequence' order by name"));
            Assert.Equal(phone.FcmToken, db.Table<DeviceDetails>().Single().DeviceToken);
        }

        phone.Stop();
        // The flag is set only after Stop, so it can be cleared only by the resume path.
        App.IsLocalNotification = true;
        phone.Resume();
        Assert.False(App.IsLocalNotification); // App.OnResume ran
        Assert.Contains("Tabs: [Start]", phone.ScreenText());
        Assert.Empty(phone.Crashes);
    }
}
