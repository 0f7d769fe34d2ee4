/*
 * Exercises searching and browsing from the Start tab and the results page. Covered are free text,
 * picked suggestions, recent searches, category tiles and tabs, location, filters, discounts, seat
 * maps and search history. Start gives a fresh install that has picked its state from the device
 * position and registered the device, with the referral popup cleared. Results are read from the
 * screen text: Rows keeps list lines whose fields are separated by " | ". Tests then index those
 * fields, e.g. 3 for the event name, 4 for the venue and 6 for the city. Reads of the server's
 * collections go through Locked, which holds Server.Gate.
 */
using Android.Host;
using StubServer;
using Xunit;

namespace DalneDor.Tests;

/// <summary>Search and browse jobs, run from MainActivity on the app's own pages.</summary>
[Collection("App")]
public class SearchJobsTests
{
    /// <summary>
    /// The two placeholders differ only by a doubled space, so each constant finds the box on its
    /// own page.
    /// </summary>
    const string Box = "Artist, Team, Venue or City", HomeBox = "Artist, Team,  Venue or City"; // Start's, the results page's

    /// <summary>A fresh install on the Start tab once the device's position selected its state (by default Austin:
    /// Texas) and the new device's referral popup was cancelled.</summary>
    static Phone Start(string state = "Texas")
    {
        var phone = Install.Start();
        // The " [" after the state anchors the match. An empty state must therefore show as
        // "(Select Location):  [" with two spaces.
        Wait(phone, $"(Select Location): {state} [");
        Assert.True(phone.WaitFor(() => DalneDor.Helpers.Settings.IsDeviceRegister));
        phone.Pump();
        // Install.Start cancels the popup only if it shows within its own wait, so it is checked
        // for again here.
        if (phone.ScreenText().Contains("== ReferalCodePopUp")) phone.Tap("Cancel");
        return phone;
    }

    static T Locked<T>(Func<T> read) { lock (Server.Gate) return read(); }

    static string Wait(Phone phone, string text)
    {
        Assert.True(phone.WaitFor(() => phone.ScreenText().Contains(text)), $"\"{text}\" not shown:\n{phone.ScreenText()}");
        return phone.ScreenText();
    }

    /// <summary>Taps the row that shows exactly <paramref name="text"/> once it is listed.</summary>
    static void TapRow(Phone phone, string text)
    {
        // A line must equal "- " plus the text once trimmed, so a row that merely contains the
        // text does not count.
        Assert.True(phone.WaitFor(() => phone.ScreenText().Split('\n').Any(l => l.Trim() == "- " + text)), phone.ScreenText());
        phone.Tap(text);
    }

    /// <summary>The list rows on the screen whose fields are joined by " | " (events, discount items).</summary>
    static List<string> Rows(string screen) => screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("- ") && l.Contains(" | ")).ToList();

    [Fact]
    public void FreeTextSearchListsMatchesGroupedLocalAndNational()
    {
        var phone = Start();
        phone.Type(Box, "Rock & Roll"); // the text is sent whole, '&' included
        Wait(phone, "- Rock & Roll Revival"); // suggested, and not Round Rock's performer or venue
        Assert.DoesNotContain("Round Rock", phone.ScreenText());
        // A single submitted character does not open the results page.
        phone.Type(Box, "H");
        phone.Submit(Box);
        Assert.DoesNotContain("== HomePage", phone.ScreenText());

        phone.Type(Box, "Harbor");
        Wait(phone, "- Harbor Lights"); // suggested
        phone.Submit(Box);
        var screen = Wait(phone, "- National Events");
        // The local section is the text between the two headings. Its venue fields must be only
        // the nearby arena, and the national cities must come in the listed order.
        var local = screen[screen.IndexOf("- Local Events")..screen.IndexOf("- National Events")];
        Assert.Equal(["Lakeside Arena"], Rows(local).Select(r => r.Split(" | ")[4]));
        Assert.Equal(["Chicago, IL", "New York, NY", "Los Angeles, CA"], Rows(screen[screen.IndexOf("- National Events")..]).Select(r => r.Split(" | ")[6]));
        Assert.All(Rows(screen), r => Assert.Contains("Harbor Lights - Neon Nights Tour", r));

        phone.Type(HomeBox, "Rock & Roll");
        phone.Submit(HomeBox);
        Assert.Equal(["Windy City Theatre"], Rows(Wait(phone, "| Rock & Roll Revival |")).Select(r => r.Split(" | ")[4]));
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public void PickedSuggestionListsOnlyThatVenuesOrPerformersEvents()
    {
        var phone = Start();
        // Picking Illinois switches the suggestions and local results to that state.
        phone.Pick("Select Location", "Illinois");
        phone.Type(Box, "La");
        Wait(phone, "- Lakeshore Field");
        Assert.Contains("- Lakeside Arena", phone.ScreenText());
        phone.Tap("Lakeshore Field");
        var rows = Rows(Wait(phone, "- Local Events"));
        // The count must equal the catalog's events at the picked venue, and every row must be at
        // that venue.
        Assert.Equal(Catalog.Events.Count(e => e.VenueId == 1012), rows.Count);
        Assert.All(rows, r => Assert.Contains("| Lakeshore Field | ", r));

        phone.Back();
        phone.Type(Box, "Velvet");
        TapRow(phone, "The Velvet Sparrows");
        rows = Rows(Wait(phone, "- National Events"));
        Assert.Equal(["Congress Avenue Theatre", "Bay Pavilion", "Broadway Lantern Theatre"], rows.Select(r => r.Split(" | ")[4]));

        // Clearing the box, then typing lowercase, shows the suggestion can be picked again from
        // the results page.
        phone.Type(HomeBox, ""); // on the results page, the same suggestion in another state
        phone.Type(HomeBox, "velvet");
        TapRow(phone, "The Velvet Sparrows");
        Wait(phone, "- National Events");
        phone.Pick("Select Location", "California");
        phone.Type(HomeBox, "velvet");
        TapRow(phone, "The Velvet Sparrows");
        var screen = Wait(phone, "- National Events");
        // After switching to California, the local part holds exactly one row, at Bay Pavilion.
        Assert.Contains("| Bay Pavilion | ", Rows(screen[..screen.IndexOf("- National Events")]).Single());
    }

    [Fact]
    public void FocusedSearchBoxListsRecentSearchesAndPickingOneSearchesAgain()
    {
        var phone = Start();
        phone.Type(Box, "Circus");
        TapRow(phone, "Circus Stellar");
        var first = Rows(Wait(phone, "- National Events"));
        phone.Back();

        // An empty box lists recent searches, so the earlier pick can be tapped again and must
        // give the same rows.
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
        // The Recent tab shows the earlier search as a tappable label.
        Wait(phone, "Label: Lakeside Arena (tap)");
        phone.Tap("Lakeside Arena");
        var rows = Rows(Wait(phone, "- Local Events"));
        Assert.Equal(3, rows.Count);
        Assert.All(rows, r => Assert.Contains("| Lakeside Arena | ", r));
        phone.Back();
        // The history reaches the server keyed by device id, and the test waits for it before
        // clearing.
        Assert.True(phone.WaitFor(() => Locked(() => Server.SearchHistory.ContainsKey(phone.DeviceId))));

        var email = $"s{Guid.NewGuid():N}@example.com"; // Clear history shows when logged in
        // The account is put on the server directly, since Clear history shows only when logged
        // in.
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
        // Clearing removes the device's entry on the server as well as the Recent tab's list.
        Assert.True(phone.WaitFor(() => !Locked(() => Server.SearchHistory.ContainsKey(phone.DeviceId))));
        phone.Tap("Recent");
        Assert.DoesNotContain("Lakeside Arena", Wait(phone, "== RecentlyViewEvents"));
    }

    [Fact]
    public void CategoryTileAndCategoryTabsListOnlyThatCategory()
    {
        var phone = Start();
        phone.Tap("sports");
        var rows = Rows(Wait(phone, "- Local Events"));
        Assert.Equal(["Round Rock Ballpark", "Lakeside Arena"], rows.Select(r => r.Split(" | ")[4])); // sports within 50 miles
        phone.Tap("CONCERTS");
        Wait(phone, "Maria Delgado");
        var names = Rows(phone.ScreenText()).Select(r => r.Split(" | ")[3]).ToList();
        // The CONCERTS tab's names must equal the catalog's Texas events under the .1859.1986.
        // category path, sorted by date.
        Assert.Equal(Catalog.Events.Where(e => e.CategoryPath.StartsWith(".1859.1986.") && e.Venue.City.StateAbbr == "TX").OrderBy(e => e.Date).Select(e => e.Name), names);

        phone.Type(HomeBox, "Harbor"); // a tab after a text search lists only its category too
        phone.Submit(HomeBox);
        Wait(phone, "- National Events");
        phone.Tap("SPORTS");
        Wait(phone, "Round Rock Ballpark");
        // After a text search, the SPORTS tab keeps only Texas sports events and drops the
        // national section.
        Assert.Equal(Catalog.Events.Count(e => e.CategoryPath.StartsWith(".1859.1988.") && e.Venue.City.StateAbbr == "TX"), Rows(phone.ScreenText()).Count);
        Assert.DoesNotContain("National Events", phone.ScreenText());
    }

    [Fact]
    public void DevicePositionSelectsItsStateOnceAndAnotherStateChangesTheResults()
    {
        var phone = Start();
        Assert.True(phone.WaitFor(() => Locked(() => Server.Locations.ContainsKey(phone.DeviceId))));
        var sent = Locked(() => Server.Locations[phone.DeviceId]);
        // The position is sent once per device. The same object is still stored after the stop and
        // relaunch below.
        Assert.Equal("TX", sent.StateName);
        phone.Type(Box, "Harbor");
        Wait(phone, "- Harbor Lights"); // suggested
        phone.Submit(Box);
        Assert.Contains("Lakeside Arena", Rows(Wait(phone, "- Local Events"))[0]);
        phone.Pick("Select Location", "California"); // the results page's picker
        phone.Type(HomeBox, "Neon Nights");
        phone.Submit(HomeBox);
        // Results arrive asynchronously, so the first row is polled until it is at the California
        // venue.
        Assert.True(phone.WaitFor(() => Rows(phone.ScreenText()).FirstOrDefault()?.Contains("| Sunset Bowl | ") == true), phone.ScreenText());
        phone.Back();

        phone.Pick("Select Location", "California");
        phone.Type(Box, "Harbor");
        Wait(phone, "- Harbor Lights"); // suggested
        phone.Submit(Box);
        var screen = Wait(phone, "- National Events");
        Assert.Contains("| Sunset Bowl | ", Rows(screen[..screen.IndexOf("- National Events")]).Single());
        phone.Stop();
        phone.Launch();
        Wait(phone, "(Select Location): Texas");
        Assert.Same(sent, Locked(() => Server.Locations[phone.DeviceId])); // not sent again
    }

    [Fact]
    public void AdvancedFilterListsOnlyEventsWithinStateCategoryPriceAndDates()
    {
        var phone = Start();
        phone.Type(Box, "Harbor");
        Wait(phone, "- Harbor Lights"); // suggested
        phone.Submit(Box);
        Wait(phone, "- National Events");
        phone.Back();
        phone.Tap("All Dates"); // on the Start tab
        phone.Pick("-- select state --", "Texas");
        phone.Pick("-- select category --", "Concerts");
        // The price boxes are addressed by their placeholders: $0 for the minimum and $20 for the
        // maximum.
        phone.Type("$0", "30");
        phone.Type("$20", "60");
        phone.PickDate(0, new DateTime(2027, 4, 1));
        phone.PickDate(1, new DateTime(2027, 6, 5)); // the 8 PM show that day is included
        phone.Tap("APPLY FILTER");
        var screen = Wait(phone, "- Local Events");
        Assert.DoesNotContain("National Events", screen);
        // Only two Texas concert events fall within the price range and dates, and there is no
        // national section.
        Assert.Equal(["Harbor Lights - Neon Nights Tour", "The Velvet Sparrows Live"], Rows(screen).Select(r => r.Split(" | ")[3]));

        phone.Type(HomeBox, "Harbor"); // a new search, then the results page's own filter
        phone.Submit(HomeBox);
        Wait(phone, "- National Events");
        // The results page's own filter replaces the text search's rows with the sports events in
        // range.
        phone.Tap("Filter Results");
        phone.Pick("-- select category --", "Sports");
        phone.Type("$0", "10");
        phone.Type("$20", "60");
        phone.PickDate(0, new DateTime(2027, 4, 1));
        phone.PickDate(1, new DateTime(2027, 6, 30));
        phone.Tap("APPLY FILTER");
        screen = Wait(phone, "Round Rock Ballpark");
        Assert.Equal(["Bayou City Stadium", "Round Rock Ballpark"], Rows(screen).Select(r => r.Split(" | ")[4]));
    }

    [Fact]
    public void AdvancedFilterWithoutAStateListsOnlyEventsWithinTheCategoryAndDates()
    {
        Environment.SetEnvironmentVariable("DALNEDOR_POSITION", "48.8566,2.3522,Ile-de-France"); // no US state
        try
        {
            // With no US state the location text is empty, which Start matches with the state
            // argument "".
            var phone = Start(state: "");
            phone.Tap("All Dates"); // on the Start tab
            phone.Pick("-- select category --", "Sports");
            phone.PickDate(0, new DateTime(2027, 3, 1));
            phone.PickDate(1, new DateTime(2027, 3, 31));
            phone.Tap("APPLY FILTER");
            Assert.Equal(["Hudson Garden"], Rows(Wait(phone, "| Hudson Garden |")).Select(r => r.Split(" | ")[4]));

            phone.Tap("Filter Results"); // the results page's filter keeps the category
            phone.PickDate(0, new DateTime(2027, 4, 1));
            phone.PickDate(1, new DateTime(2027, 5, 31));
            phone.Tap("APPLY FILTER");
            Assert.Equal(["Bayou City Stadium"], Rows(Wait(phone, "| Bayou City Stadium |")).Select(r => r.Split(" | ")[4]));
        }
        finally { Environment.SetEnvironmentVariable("DALNEDOR_POSITION", null); }
    }

    [Fact]
    public void SearchWithNoResultsShowsNoListingFoundWithTheHelpline()
    {
        var phone = Start();
        phone.Type(Box, "Zydeco");
        phone.Submit(Box);
        var screen = Wait(phone, "No listing found");
        // The helpline is shown as a tappable label, and no list rows appear.
        Assert.Contains("Label: (555) 010-0100 (tap)", screen);
        Assert.Empty(Rows(screen));
    }

    [Fact]
    public void DiscountTicketsListsTheDiscountListAndOpensTheTappedEvent()
    {
        var phone = Start();
        // Catalog.Discounts is cast to its List so the test can empty it and put the offers back
        // in finally.
        var discounts = (List<Catalog.Discount>)Catalog.Discounts;
        var offers = discounts.ToList();
        discounts.Clear(); // a day without offers: the page is not left busy
        try
        {
            phone.Tap("Discount Tickets");
            Wait(phone, "== DiscountTicketsPage");
            // Even with no offers, the page must stop showing busy.
            Assert.True(phone.WaitFor(() => !phone.ScreenText().Contains("(busy)")), phone.ScreenText());
        }
        finally { discounts.AddRange(offers); }
        phone.Back();
        phone.Tap("Discount Tickets");
        var screen = Wait(phone, "- Sat, Mar 6 | 7:00 PM | Midnight on Main Street | Broadway Lantern Theatre | $150.00 | $119.00 | 21% off");
        // Rows show list price, discounted price and percent off, and their count equals the
        // catalog's discounts.
        Assert.Equal(Catalog.Discounts.Count, Rows(screen).Count);
        phone.Tap("Midnight on Main Street");
        screen = Wait(phone, "[Midnight on Main Street: seat map]");
        Assert.Contains("== MapUrlPage", screen);
        // The seat map URL carries the event id, two tickets and the device id.
        Assert.Contains($"WebView: {TicketAppResource.MapUrlPath}/5201/2?deviceId={phone.DeviceId}", screen);
    }

    [Fact]
    public void TappedEventOpensItsSeatMapForTwoTicketsAndLogsTheAnalyticsEvent()
    {
        var phone = Start();
        phone.Type(Box, "Velvet");
        TapRow(phone, "The Velvet Sparrows");
        Wait(phone, "- National Events");
        phone.Tap("Bay Pavilion");
        var screen = Wait(phone, "[The Velvet Sparrows Live: seat map]");
        Assert.Contains($"WebView: {TicketAppResource.MapUrlPath}/5107/2?", screen);
        Assert.DoesNotContain("(busy)", screen);
        // The tap also logs a view_item_list analytics event whose item_id is the event id.
        Assert.Contains(phone.AnalyticsEvents, e => e.Name == "view_item_list" && e.Parameters["item_id"] == "5107");
        Assert.Empty(phone.Crashes);
    }

    [Fact]
    public void StoppingTheAppAfterNewSearchesSendsTheSearchHistory()
    {
        var phone = Start();
        phone.Type(Box, "Harbor");
        TapRow(phone, "Harbor Lights");
        Wait(phone, "- National Events");
        phone.Type(HomeBox, "");
        phone.Type(HomeBox, "Lakeside");
        TapRow(phone, "Lakeside Arena");
        Assert.Equal(3, Rows(Wait(phone, "| Dino Discovery Live |")).Count); // that venue's events
        // Returns the event names the server holds for this device, or an empty array when it has
        // none.
        string[] Sent() => Locked(() => Server.SearchHistory.GetValueOrDefault(phone.DeviceId)?.Select(h => h.EventName).ToArray() ?? []);
        // The newer search is not on the server before the app stops.
        Assert.DoesNotContain("Lakeside Arena", Sent());

        phone.Stop();
        // Stopping sends the history. Both entries are awaited and then compared sorted, since
        // arrival order is not checked.
        Assert.True(phone.WaitFor(() => Sent().Length == 2));
        Assert.Equal(["Harbor Lights", "Lakeside Arena"], Sent().Order());
    }
}
