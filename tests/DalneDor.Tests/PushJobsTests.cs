/*
 * Simulates push delivery and deep links on fresh installs. Push hands one FCM data message to the
 * app, Tap taps the newest notification posted, and links arrive through an intent given to Launch
 * or Install.Start. Results are checked on the screen, in the server's tracking, log and device
 * records, and in the app's local database. Tracked polls the server's tracking list under
 * Server.Gate for a row matching kind, device, bunch id and status 1. A tap therefore counts only
 * once the server has recorded it.
 */
using Android.Host;
using DalneDor.SQLLiteTable;
using SQLite;
using StubServer;
using Xunit;

namespace DalneDor.Tests;

/// <summary>Push messages and links as Android delivers them: an FCM message to the messaging service, a tap on the
/// notification it posts, an intent with a link.</summary>
[Collection("App")]
public class PushJobsTests
{
    /// <summary>
    /// The message carries one entry: the key selects the kind of notification and the value holds
    /// its fields.
    /// </summary>
    static Phone Push(string key, string value)
    {
        var phone = Install.Start();
        phone.Fcm(new[] { KeyValuePair.Create(key, value) });
        return phone;
    }

    static Phone Tap(Phone phone)
    {
        // Taps the last posted notification, so after a second push in one test the newest one is
        // used.
        phone.TapNotification(phone.Notifications.Count - 1);
        return phone;
    }

    static bool Tracked(Phone phone, string kind, int bunch) => phone.WaitFor(() =>
        { lock (Server.Gate) return Server.Tracking.Any(t => t.Kind == kind && t.DeviceId == phone.DeviceId && t.BunchId == bunch && t.Status == 1); });

    [Fact]
    public void FirstStart_RegistersTheFcmTokenAndANewDeviceSeesTheReferralPopup()
    {
        var phone = Install.Start(keepReferralPopup: true);

        Assert.True(phone.WaitFor(() => Screen.Text().Contains("== ReferalCodePopUp")));
        Assert.Contains("Got a referral code from a friend?", phone.ScreenText());
        // The first start registers the device's FCM token with the server and stores the same
        // token in the app's SQLite database in the install folder.
        Assert.Equal(phone.FcmToken, Server.Devices[phone.DeviceId].FcmToken);
        using var db = new SQLiteConnection(Path.Combine(Install.Dir, "DalneDor.db3"));
        Assert.Equal(phone.FcmToken, db.Table<DeviceDetails>().Single().DeviceToken);
    }

    [Fact]
    public void NewUserMessage_TapStartsWithThanks25ActiveAndIsTracked()
    {
        var phone = Push("NewUser", "Welcome! 25% off your first order");
        Assert.Equal("Promo Code: Welcome! 25% off your first order", phone.Notifications.Single().ToString());

        Tap(phone);
        Assert.True(Tracked(phone, "PromoCode", 0));
        // Either popup may be up after the tap, so each is dismissed only if it is on screen.
        foreach (var (popup, button) in new[] { ("== ReferalCodePopUp", "Cancel"), ("== AppReViewPopupPage", "No, Thanks") })
            if (phone.ScreenText().Contains(popup)) phone.Tap(button);
        phone.Tap("sports");
        Assert.True(phone.WaitFor(() => Screen.Text().Contains("Dallas Drovers at Austin Armadillos")));
        phone.Tap("Dallas Drovers at Austin Armadillos");
        Assert.Contains("/map/5001/2?", phone.ScreenText());
        // After this tap, opening a sports event gives a two-ticket seat map link carrying promo
        // code THANKS25.
        Assert.Contains("&promoCode=THANKS25", phone.ScreenText());
    }

    [Fact]
    public void NotificationTitleMessage_TapIsTrackedForItsBunch()
    {
        // The value's fields are split on '?'. Title and body appear joined by ": ", and the last
        // field, 7, is the bunch the tap is tracked under.
        var phone = Push("NotificationTitle", "Weekend sale?20% off tonight?7");
        Assert.Equal("Weekend sale: 20% off tonight", phone.Notifications.Single().ToString());

        Tap(phone);
        Assert.True(Tracked(phone, "Other", 7));
        Assert.Contains("Tabs: [Start]", phone.ScreenText());
    }

    [Fact]
    public void WindowServiceMessage_TapOpensTheSeatMapOfItsEvent()
    {
        // Event id 5001 and ticket count 3 give the seat map URL /map/5001/3, and 8 is the bunch
        // tracked.
        var phone = Tap(Push("windowServiceNotification", "Tonight?Seats are going fast?5001?3?x?8"));

        Assert.True(phone.WaitFor(() => Screen.Text().Contains("Label: Dallas Drovers at Austin Armadillos")));
        var screen = phone.ScreenText();
        Assert.Contains("== MapUrlPage", screen);
        Assert.Contains("WebView: http://127.0.0.1:5080/map/5001/3?", screen); // the alert's ticket count
        Assert.True(Tracked(phone, "Other", 8));
    }

    [Fact]
    public void EventListingMessage_TapOpensTheResultsForThatVenue()
    {
        var phone = Tap(Push("EventListingNotification", "New dates?See what's on?Lakeside Arena?1001?3?9"));

        // Any "- " row means the results have loaded. Their count must equal the catalog's events
        // at venue 1001.
        Assert.True(phone.WaitFor(() => Screen.Text().Contains("- ")));
        var screen = phone.ScreenText();
        Assert.Contains("== HomePage", screen);
        var atVenue = Catalog.Events.Where(e => e.VenueId == 1001).ToList();
        Assert.Equal(atVenue.Count, screen.Split('\n').Count(l => l.StartsWith("- ") && l.Contains("| Lakeside Arena |")));
        Assert.All(atVenue, e => Assert.Contains(e.Name, screen));
        Assert.True(Tracked(phone, "Other", 9));

        phone.Fcm(new[] { KeyValuePair.Create("EventListingNotification", "Something new?Take a look??1001?3?45") }); // no event name
        Tap(phone);
        Assert.True(Tracked(phone, "Other", 45));
        // With the event name field empty, the tap is still tracked but the app stays on the Start
        // tab.
        Assert.Contains("Tabs: [Start]", phone.ScreenText());
    }

    [Fact]
    public void FreeTicketMessage_TapOpensLiveChat()
    {
        var phone = Tap(Push("FreeTicketNotification", "Free tickets?Ask our concierge?10"));

        Assert.Contains("== ZendDeskChat: Live Chat", phone.ScreenText());
        Assert.True(Tracked(phone, "Other", 10));
    }

    [Fact]
    public void MessageWithTooFewParts_PostsNothingAndTheAppKeepsRunning()
    {
        // One field is too few: nothing is posted, the messaging service's error is logged to the
        // server, and no crash is recorded.
        var phone = Push("NotificationTitle", "Weekend sale");

        Assert.Empty(phone.Notifications);
        Assert.Contains(Server.Logs, l => l.LogDetails.ErrorLocation.Contains("MyFirebaseMessagingService.OnMessageReceived"));
        Assert.Contains("Tabs: [Start]", phone.ScreenText());
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public void Links_OpenTheEventsSeatMapOrTheSearchResults_AndABadIdIsLoggedAndShown()
    {
        var phone = Install.Start();
        // A link with EventId opens that event's seat map for two tickets.
        phone.Launch(Phone.LaunchIntent(link: "https://tickets.example/PromoCodePayment/?EventId=5002"));
        Assert.True(phone.WaitFor(() => Screen.Text().Contains("Label: Austin Armadillos at Chicago Gales")));
        Assert.Contains("WebView: http://127.0.0.1:5080/map/5002/2?", phone.ScreenText());

        // SearchBy with SearchType 2 and a performer Id lists that performer's events, leaving out
        // others such as Dino Discovery Live.
        phone.Launch(Phone.LaunchIntent(link: "https://tickets.example/PromoCodePayment/?SearchBy=Austin%20Armadillos&SearchType=2&Id=2001"));
        Assert.True(phone.WaitFor(() => Screen.Text().Contains("- ")));
        var screen = phone.ScreenText();
        Assert.Contains("== HomePage", screen);
        Assert.All(Catalog.Events.Where(e => e.PerformerIds.Contains(2001)), e => Assert.Contains(e.Name, screen));
        Assert.DoesNotContain("Dino Discovery Live", screen);

        // A non-numeric Id is reported in an error alert and in the server log, and the app stays
        // on Start without a crash.
        phone.Launch(Phone.LaunchIntent(link: "https://tickets.example/PromoCodePayment/?SearchBy=Austin&SearchType=2&Id=abc"));
        Assert.Contains("Error: The input string 'abc' was not in a correct format.", string.Join("\n", phone.AlertLog));
        Assert.Contains(Server.Logs, l => l.LogDetails.ErrorMessage == "The input string 'abc' was not in a correct format.");
        Assert.Contains("Tabs: [Start]", phone.ScreenText());
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public void AppLink_CreatesThePageItNames()
    {
        // A link whose path names a page type creates that page: here the seat map for id 5001,
        // two tickets.
        var phone = Install.Start(Phone.LaunchIntent(link: "https://tickets.example/PromoCodePayment/DalneDor.Views.MapUrlPage?id=5001"));

        Assert.True(phone.WaitFor(() => Screen.Text().Contains("Label: Dallas Drovers at Austin Armadillos")), phone.ScreenText());
        Assert.Contains("WebView: http://127.0.0.1:5080/map/5001/2?", phone.ScreenText());
        Assert.Empty(phone.Crashes);
    }
}
