using Android.Host;
using StubServer;
using Xunit;

namespace DalneDor.Tests;

/// <summary>Search and browse jobs, run from MainActivity on the app's own pages.</summary>
[Collection("App")]
public class SearchJobsTests
{
    const string Box = "Artist, Team, Venue or City";

    /// <summary>A fresh install on the Start tab once the device's position selected its state (Texas) and the
    /// new device's referral popup was cancelled.</summary>
    static Phone Start()
    {
        var phone = Install.Start();
        Wait(phone, "(Select Location): Texas");
        Assert.True(phone.WaitFor(() => DalneDor.Helpers.Settings.IsDeviceRegister));
        phone.Pump();
        if (phone.ScreenText().Contains("== ReferalCodePopUp")) phone.Tap("Cancel");
        return phone;
    }

    static string Wait(Phone phone, string text)
    {
        Assert.True(phone.WaitFor(() => phone.ScreenText().Contains(text)), $"\"{text}\" not shown:\n{phone.ScreenText()}");
        return phone.ScreenText();
    }

    static void TapRow(Phone phone, string text)
    {
        Wait(phone, "- " + text);
        phone.Tap(text);
    }

    /// <summary>The event rows listed on the screen (results page rows show "| from $").</summary>
    static List<string> Rows(string screen) => screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("- ") && l.Contains(" | ")).ToList();

    [Fact]
    public void FreeTextSearchListsMatchesGroupedLocalAndNational()
    {
        var phone = Start();
        phone.Type(Box, "H");
        phone.Submit(Box);
        Assert.DoesNotContain("== HomePage", phone.ScreenText());

        phone.Type(Box, "Harbor");
        phone.Submit(Box);
        var screen = Wait(phone, "- National Events");
        var local = screen[screen.IndexOf("- Local Events")..screen.IndexOf("- National Events")];
        Assert.Equal(["Lakeside Arena"], Rows(local).Select(r => r.Split(" | ")[4]));
        Assert.Equal(["Chicago, IL", "New York, NY", "Los Angeles, CA"], Rows(screen[screen.IndexOf("- National Events")..]).Select(r => r.Split(" | ")[6]));
        Assert.All(Rows(screen), r => Assert.Contains("Harbor Lights - Neon Nights Tour", r));
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public void PickedSuggestionListsOnlyThatVenuesOrPerformersEvents()
    {
        var phone = Start();
        phone.Pick("Select Location", "Illinois");
        phone.Type(Box, "La");
        Wait(phone, "- Lakeshore Field");
        Assert.Contains("- Lakeside Arena", phone.ScreenText());
        phone.Tap("Lakeshore Field");
        var rows = Rows(Wait(phone, "- Local Events"));
        Assert.Equal(Catalog.Events.Count(e => e.VenueId == 1012), rows.Count);
        Assert.All(rows, r => Assert.Contains("| Lakeshore Field | ", r));

        phone.Back();
        phone.Type(Box, "Velvet");
        TapRow(phone, "The Velvet Sparrows");
        rows = Rows(Wait(phone, "- National Events"));
        Assert.Equal(["Congress Avenue Theatre", "Bay Pavilion", "Broadway Lantern Theatre"], rows.Select(r => r.Split(" | ")[4]));
    }

    [Fact]
    public void FocusedSearchBoxListsRecentSearchesAndPickingOneSearchesAgain()
    {
        var phone = Start();
        phone.Type(Box, "Circus");
        TapRow(phone, "Circus Stellar");
        var first = Rows(Wait(phone, "- National Events"));
        phone.Back();

        phone.Type(Box, "");
        TapRow(phone, "Circus Stellar");
        Assert.Equal(first, Rows(Wait(phone, "- National Events")));
        Assert.Equal(2, first.Count); // Chicago and Los Angeles; Houston is not within 50 miles
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public void RecentTabChipSearchesAgainAndClearHistoryEmptiesItOnTheServerToo()
    {
        var phone = Start();
        phone.Type(Box, "Lakeside");
        TapRow(phone, "Lakeside Arena");
        Wait(phone, "- Local Events");
        phone.Back();
        phone.Tap("Recent");
        Wait(phone, "Label: Lakeside Arena (tap)");
        phone.Tap("Lakeside Arena");
        var rows = Rows(Wait(phone, "- Local Events"));
        Assert.Equal(3, rows.Count);
        Assert.All(rows, r => Assert.Contains("| Lakeside Arena | ", r));
        phone.Back();
        Assert.True(phone.WaitFor(() => Server.SearchHistory.ContainsKey(phone.DeviceId)));

        var email = $"s{Guid.NewGuid():N}@example.com"; // Clear history shows when logged in
        lock (Server.Gate) { var a = new Account { UserName = email, Email = email, FirstName = "Sam" }; a.SetPassword("Secret#123"); Server.Accounts[email] = a; }
        phone.Tap("Settings");
        phone.Tap("Go to Login");
        phone.Type("Email", email);
        phone.Type("Password", "Secret#123");
        phone.Tap("Login");
        Wait(phone, "Tabs: [Start]");
        phone.Tap("Settings");
        Wait(phone, "Clear history");
        phone.Tap("Clear history"); // the question is answered Yes
        Assert.Contains(phone.AlertLog, a => a.Contains("Do you want to clear recent search history?"));
        Assert.True(phone.WaitFor(() => !Server.SearchHistory.ContainsKey(phone.DeviceId)));
        phone.Tap("Recent");
        Assert.DoesNotContain("Lakeside Arena", Wait(phone, "== RecentlyViewEvents"));
    }
}
