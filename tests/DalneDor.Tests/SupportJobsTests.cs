/*
 * Drives the app's support features on a fresh install per test by tapping, typing and relaunching
 * through Phone. Results are read from what the phone records (started intents, alarms,
 * notifications, alert log) or from StubServer (claims, error logs, advertised versions).
 * SearchNothing reaches the results page and Link reaches pages only a deep link opens; Link also
 * clears the rating popup that any relaunch after a stop asks for. The tests change shared static
 * state such as App flags, AppReviewSettings and Server versions. The "App" collection makes xUnit
 * run them one after another, not in parallel with other classes in that collection.
 */
using Android.Host;
using DalneDor.Helpers;
using DalneDor.Views;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using StubServer;
using Xunit;

namespace DalneDor.Tests;

/// <summary>Support jobs: live chat, helpline, page tips, rating, best-price claim and reminder, app update, My Tickets, error log.</summary>
[Collection("App")]
public class SupportJobsTests
{
    /// <summary>
    /// Takes the most recent CALL intent, so after two dials it checks the second, and returns null
    /// when nothing was dialled.
    /// </summary>
    static string Dialled(Phone phone) => phone.StartedActivities.LastOrDefault(i => i.Action == "android.intent.action.CALL")?.Data?.ToString();
    static string Store(Phone phone) => phone.StartedActivities.LastOrDefault(i => i.Action == "android.intent.action.VIEW")?.Data?.ToString();
    /// <summary>
    /// Counts every store-page open, not just the last, so a test can prove that an alert did not
    /// open the store, for example the count staying at 1.
    /// </summary>
    static int StoreOpened(Phone phone) => phone.StartedActivities.Count(i => i.Action == "android.intent.action.VIEW" && i.Data.ToString().StartsWith("market://details?id="));

    // A search with no results shows the results page (HomePage).
    static void SearchNothing(Phone phone)
    {
        phone.Type("Artist, Team, Venue or City", "zzqqxx");
        phone.Submit("Artist, Team, Venue or City");
        // The screen text is the failure message, so a timeout shows what was on screen instead.
        Assert.True(phone.WaitFor(() => Screen.Text().Contains("Label: No listing found. Please call")), phone.ScreenText());
    }

    // A fresh install; Install.Start cancels the new device's referral popup.
    static Phone Start() => Install.Start();

    // A popup nothing in the app opens, opened the way its code expects.
    static void Popup(Phone phone, Func<PopupPage> page) { phone.OnMain(() => PopupNavigation.Instance.PushAsync(page())); phone.Pump(); }

    // The app started anew by a link that names one of its pages (the only way in to that page); the rating
    // popup that the stop of the running app asks for is put off.
    static void Link(Phone phone, string page, string query = "?id=0")
    {
        phone.Launch(Phone.LaunchIntent(link: $"https://tickets.example/PromoCodePayment/DalneDor.Views.{page}{query}"));
        Assert.True(phone.WaitFor(() => Screen.Text().Contains("== " + page)), phone.ScreenText());
        if (phone.ScreenText().Contains("== AppReViewPopupPage")) phone.Tap("Remind me Later"); // the stop before asks for it
    }

    [Fact]
    public void HeaderChatIconOpensLiveChatWithItsPageLoadedAndBackReturns()
    {
        var phone = Start();
        phone.Tap("chat_icon");
        Assert.Contains("== ZendDeskChat: Live Chat", phone.ScreenText());
        Assert.Contains("WebView: html: Live Chat", phone.ScreenText());
        // Waits up to 15000 ms for the page's busy marker to clear before going back.
        Assert.True(phone.WaitFor(() => !Screen.Text().Contains("(busy)"), 15000));
        phone.Tap("ic_action_arrow_back");
        Assert.Contains("== StartPage: Start", phone.ScreenText());
        Assert.DoesNotContain("ZendDeskChat", phone.ScreenText());
    }

    [Fact]
    public void HeaderPhoneIconAndNoResultsLinkCallTheHelpline()
    {
        var phone = Start();
        phone.Tap("phone_icon");
        Assert.Equal("tel:5550100100", Dialled(phone));
        SearchNothing(phone);
        phone.Tap("(555) 010-0100");
        Assert.Equal("tel:5550100100", Dialled(phone)); // the number its label shows
    }

    [Fact]
    public void PageTipsShowTheServersInstructionImages()
    {
        var phone = Start();
        phone.Tap("Page Tips");
        // The expected list comes from the images folder beside the tests, sorted by file name,
        // with each file shown as its byte length, e.g. a 2048-byte file gives "[Image: 2048
        // bytes]". Order matters because the list is compared as a sequence.
        var sizes = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "images"), "*.png").Order().Select(f => $"[Image: {new FileInfo(f).Length} bytes]").ToList();
        Assert.NotEmpty(sizes);
        // Waits until as many image lines are shown as there are files before comparing, since the
        // images may appear after the tap.
        Assert.True(phone.WaitFor(() => Screen.Items().Count(i => i.Line?.EndsWith(" bytes]") == true) == sizes.Count));
        Assert.Equal(sizes, Screen.Items().Select(i => i.Line).Where(l => l?.EndsWith(" bytes]") == true));
        // The popup variant, opened by a link, shows the same images.
        Link(phone, "AppInstructionPage");
        Assert.True(phone.WaitFor(() => Screen.Items().Select(i => i.Line).Where(l => l?.EndsWith(" bytes]") == true).SequenceEqual(sizes)), phone.ScreenText());
    }

    [Fact]
    public void AfterTheAppWasUsedAndStoppedTheNextStartAsksForARating()
    {
        var phone = Start();
        Assert.DoesNotContain("AppReViewPopupPage", phone.ScreenText());
        phone.Stop();
        phone.Launch();
        Assert.Contains("== AppReViewPopupPage", phone.ScreenText());
        phone.Tap("Remind me Later");
        Assert.DoesNotContain("AppReViewPopupPage", phone.ScreenText());
        // "Remind me Later" records 2 and leaves the question open, so the next stop and launch
        // shows the popup again.
        Assert.Equal(2, AppReviewSettings.ReviewDecision);
        phone.Stop();
        phone.Launch();
        phone.Tap("Yes, Rate Your App");
        Assert.DoesNotContain("AppReViewPopupPage", phone.ScreenText());
        Assert.Equal("market://details?id=com.ZallaNix.eventPrice", Store(phone));
        // Going to Settings and Login and back rebuilds the root page, which also must not ask
        // again once the user has answered yes.
        phone.Tap("Settings"); // the root rebuilt: answered, so not asked again
        phone.Tap("Go to Login");
        phone.Tap("ic_action_arrow_back");
        Assert.Contains("Tabs: [Start]", phone.ScreenText());
        Assert.DoesNotContain("AppReViewPopupPage", phone.ScreenText());
        phone.Stop();
        phone.Launch();
        Assert.DoesNotContain("AppReViewPopupPage", phone.ScreenText());

        // A second fresh install checks "No, Thanks", which records 3 and stops the prompt at
        // later starts.
        phone = Start();
        phone.Stop();
        phone.Launch();
        phone.Tap("No, Thanks");
        Assert.Equal(3, AppReviewSettings.ReviewDecision);
        phone.Stop();
        phone.Launch();
        Assert.DoesNotContain("AppReViewPopupPage", phone.ScreenText());
    }

    [Fact]
    public void BestPriceClaimIsSentWithAllFieldsAndNotWithOneEmpty()
    {
        var phone = Start();
        int claims = Server.Claims.Count;
        Link(phone, "BestPriceGuaranteePage");
        // Venue is left out, so validation blocks the submit, and the unchanged claim count shows
        // nothing reached the server.
        foreach (var (field, text) in new[] { ("Event Name", "Rockets vs Spurs"), ("Event Section", "104"), ("Event Row", "F"), ("Quantity", "2"), ("Competitors Name", "OtherTix"), ("Competitors Price", "$90") })
            phone.Type(field, text);
        phone.Tap("Submit");
        Assert.Contains("Entry 2: \"\" (Venue name is required)", phone.ScreenText());
        Assert.Equal(claims, Server.Claims.Count);

        // The empty venue entry is found by its required-field placeholder text.
        phone.Type("Venue name is required", "Toyota Center");
        phone.Tap("Submit");
        Assert.Contains("Success!: Thank you! Your best price guarantee request has been submitted. [Ok] -> Ok", phone.AlertLog);
        Assert.DoesNotContain("BestPriceGuaranteePage", phone.ScreenText());
        var claim = Server.Claims.Last();
        // Quantity typed as "2" arrives as the integer 2, and the status "P" is set by the app,
        // not typed.
        Assert.Equal((phone.DeviceId, "Rockets vs Spurs", "Toyota Center", "104", "F", 2, "OtherTix", "$90", "P"),
            (claim.DeviceId, claim.EventName, claim.EventVenue, claim.EventSection, claim.EventRow, claim.Quantity, claim.CompetitorsName, claim.CompetitorsPrice, claim.GiftCardStattus));
    }

    [Fact]
    public void AfterAnEventPageTheBestPriceReminderIsPostedAndItsPopupCalls()
    {
        var phone = Start();
        // With the flag reset, a stop before any event page posts no alarm, while a stop after
        // opening an event's MapUrlPage posts exactly one.
        App.IsMapPageVisited = false; // as in a new process
        phone.Stop();
        Assert.Empty(phone.Alarms);
        phone.Resume();
        phone.Tap("Discount Tickets");
        Assert.True(phone.WaitFor(() => Screen.Items().Any(i => i.Kind == "item")));
        phone.Tap("Harbor Lights");
        Assert.Contains("== MapUrlPage", phone.ScreenText());
        phone.Stop();
        Assert.Single(phone.Alarms);
        // FireAlarms returns how many alarms it fired, and firing this one posts the reminder
        // notification.
        Assert.Equal(1, phone.FireAlarms(all: true));
        Assert.Equal("Best Price Guarantee", phone.Notifications.Single().Title);
        phone.TapNotification(0);
        Assert.Contains("== NotificationPopupPage", phone.ScreenText());
        Assert.Contains("Call us at 555-010-0100", phone.ScreenText());
        phone.Tap("Call");
        Assert.Equal("tel:5550100100", Dialled(phone));
        Assert.DoesNotContain("NotificationPopupPage", phone.ScreenText());
    }

    [Fact]
    public void AppUpdateIsOfferedWhenTheResultsPageAppears()
    {
        var phone = Start();
        try
        {
            // A newer latest version gives an optional prompt, and answering Yes opens the store
            // once.
            Server.LatestAppVersion = "1.1"; // the app is 1.0
            SearchNothing(phone);
            Assert.Contains("APP UPDATE!!: New version is available, Do you want to update? [Yes][No] -> Yes", phone.AlertLog);
            Assert.Equal(1, StoreOpened(phone));

            // Raising the minimum makes the update mandatory, shown as a Close-only alert, and
            // closing it does not open the store.
            Server.MinimumAppVersion = "1.1";
            phone.Tap("ic_action_arrow_back");
            SearchNothing(phone);
            Assert.Contains("App Update!!: New version available, need to upgrade [Close] -> Close", phone.AlertLog);

            Server.LatestAppVersion = Server.MinimumAppVersion = "1.0";
            // With both versions back at 1.0, the results page must add no alert, checked by
            // comparing counts. The finally resets them for later tests even on failure.
            int alerts = phone.AlertLog.Count;
            phone.Tap("ic_action_arrow_back");
            SearchNothing(phone);
            Assert.Equal(alerts, phone.AlertLog.Count);
            Assert.Equal(1, StoreOpened(phone));
        }
        finally { Server.LatestAppVersion = Server.MinimumAppVersion = "1.0"; }

        // The update notification popup, which nothing raises, opened as StartPageViewModel opens its popup.
        phone.OnMain(() => App.NotificationPopupModel = new Models.NotificationPopupModel { NotificationType = Common.NotificationType.AppUpdateNotification, NotificationTitle = "App Update", NotificationMessage = "A new version is available" });
        // Update opens the store a second time and dismisses the popup.
        Popup(phone, () => new NotificationPopupPage(App.NotificationPopupModel));
        phone.Tap("Update");
        Assert.Equal(2, StoreOpened(phone));
        Assert.DoesNotContain("NotificationPopupPage", phone.ScreenText());
    }

    [Fact]
    public void MyTicketsShowsItsPage()
    {
        var phone = Start();
        Link(phone, "MyTickets", query: ""); // a page that takes no id needs no query
        Assert.Contains("== MyTickets: My Tickets", phone.ScreenText());
        Assert.Contains("Label: Booked ticket is not available", phone.ScreenText());
    }

    [Fact]
    public void AnErrorCaughtInTheAppIsReportedWithTheDeviceDetails()
    {
        var phone = Start();
        int logs = Server.Logs.Count;
        Link(phone, "BestPriceGuaranteePage");
        // The non-numeric quantity "two" leads to the caught application error, which both shows
        // an alert and posts an error log naming the view model.
        foreach (var (field, text) in new[] { ("Event Name", "Rockets vs Spurs"), ("Venue Name", "Toyota Center"), ("Event Section", "104"), ("Event Row", "F"), ("Quantity", "two"), ("Competitors Name", "OtherTix"), ("Competitors Price", "$90") })
            phone.Type(field, text);
        phone.Tap("Submit");
        Assert.Contains("Alert!: Application error [Ok] -> Ok", phone.AlertLog);
        // The log is awaited because it reaches the server after the alert is shown.
        Assert.True(phone.WaitFor(() => Server.Logs.Count > logs));
        var log = Server.Logs.Last();
        Assert.Contains("BestPriceGuaranteeViewModel", log.LogDetails.ErrorLocation);
        // The device fields are those the host phone reports for itself.
        Assert.Equal(("Virtual", "Stand-in", "Stand-in device", "Android", "Phone"),
            (log.DeviceDetails.Device, log.DeviceDetails.Manufacturer, log.DeviceDetails.DeviceName, log.DeviceDetails.Platform, log.DeviceDetails.Idiom));
    }
}
