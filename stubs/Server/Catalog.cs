// Stand-in for the ticket catalog API (/catalog/v1: event search, autosuggest, one event), the discount list
// (/api/lists/95) and the seat-map/checkout page (/map/{eventId}/{tickets}), over the small event catalogue in
// catalog.json (embedded resource, else the file beside the assembly).
using System.Globalization;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace StubServer;

public static class Catalog
{
    public record State(int Id, string Abbr, string Name, int UtcOffset);
    public record City(int Id, string Name, [property: JsonPropertyName("state")] string StateAbbr) { [JsonIgnore] public State State { get; set; } }
    public record Venue(int Id, string Name, int CityId, double Latitude, double Longitude) { [JsonIgnore] public City City { get; set; } }
    public record Performer(int Id, string Name);
    public record Category(string Path, string Name);
    public record Discount(int EventId, decimal FaceValue, decimal OurPrice);
    public record Event(int Id, string Name, int VenueId, int[] PerformerIds, string CategoryPath, DateTime Date, decimal? LowPrice, decimal? HighPrice, int TicketCount)
    {
        [JsonIgnore] public Venue Venue { get; set; }
        [JsonIgnore] public List<Performer> Performers { get; set; }
        [JsonIgnore] public Category Category { get; set; }
    }
    record Data(List<State> States, List<City> Cities, List<Venue> Venues, List<Performer> Performers, List<Category> Categories, List<Event> Events, List<Discount> Discounts);

    /// <summary>Bearer key the catalog endpoints accept (env CATALOG_KEY).</summary>
    public static string ApiKey = Environment.GetEnvironmentVariable("CATALOG_KEY") ?? "stand-in-catalog-key";

    static readonly Data data = Load();
    public static IReadOnlyList<Event> Events => data.Events;
    public static IReadOnlyList<Venue> Venues => data.Venues;
    public static IReadOnlyList<Performer> Performers => data.Performers;
    public static IReadOnlyList<Category> Categories => data.Categories;
    public static IReadOnlyList<Discount> Discounts => data.Discounts;

    static readonly CultureInfo us = CultureInfo.GetCultureInfo("en-US");

    static Data Load()
    {
        using var stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "catalog.json"));
        var d = JsonSerializer.Deserialize<Data>(stream, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        foreach (var c in d.Cities) c.State = d.States.Single(s => s.Abbr == c.StateAbbr);
        foreach (var v in d.Venues) v.City = d.Cities.Single(c => c.Id == v.CityId);
        foreach (var e in d.Events)
        {
            e.Venue = d.Venues.Single(v => v.Id == e.VenueId);
            e.Performers = e.PerformerIds.Select(id => d.Performers.Single(p => p.Id == id)).ToList();
            e.Category = d.Categories.Single(c => c.Path == e.CategoryPath);
        }
        return d;
    }

    public static void MapCatalog(this WebApplication app)
    {
        app.UseWhen(ctx => ctx.Request.Path.StartsWithSegments("/catalog"), c => c.Use((ctx, next) =>
            ctx.Request.Headers.Authorization.ToString() == "Bearer " + ApiKey ? next()
                : Results.Json(new { message = "Unauthorized" }, statusCode: 401).ExecuteAsync(ctx)));

        app.MapGet("/catalog/v1/events/search", (HttpRequest req) =>
        {
            var qs = req.Query;
            try
            {
                var filter = Filter.Parse(qs["filter"], EventProps);
                var byPerformer = Filter.Parse(qs["performerFilter"], PerformerProps);
                var near = ParseNearby(qs["geoFilter"]);
                double? Away(Event e) => near is (double lat, double lng, _, string units) ? Miles(e, lat, lng) * (units == "km" ? 1.609344 : 1) : null;
                int page = Math.Max(1, Int(qs["page"], 1)), perPage = Int(qs["perPage"], 10) is > 0 and var n ? Math.Min(n, 500) : 10;
                var found = ParseSort(qs["sort"])(Events.Where(e => MatchesText(e, qs["q"]) && filter(e) && e.Performers.Any(byPerformer)
                    && (near == null || Away(e) <= near.Value.Max))).ToList();
                var results = found.Skip((page - 1) * perPage).Take(perPage).Select(e => Json(e, Away(e), near?.Units)).ToList();
                // facets and spellcheck are always empty here, whatever the query asks for.
                return Results.Json(new
                {
                    page, count = results.Count, totalCount = found.Count,
                    _links = new[] { new { rel = "self", href = req.Path + req.QueryString.ToString() } },
                    facets = Array.Empty<object>(), results, spellcheck = new { }
                });
            }
            catch (FormatException ex)
            {
                return Results.Json(new { message = ex.Message }, statusCode: 400);
            }
        });

        app.MapGet("/catalog/v1/events/{id:int}", (int id) => Events.FirstOrDefault(e => e.Id == id) is { } e
            ? Results.Json(Json(e)) : Results.Json(new { message = "Event not found" }, statusCode: 404));

        app.MapGet("/catalog/v1/suggest", (HttpRequest req) =>
        {
            var q = ((string)req.Query["q"] ?? "").Trim();
            IEnumerable<T> Pick<T>(IEnumerable<T> items, Func<T, string> name, string count) => q.Length == 0 ? [] : items
                .Where(x => name(x).Contains(q, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => !name(x).StartsWith(q, StringComparison.OrdinalIgnoreCase)).ThenBy(name).Take(Int(count, 10));
            var events = Pick(Events, e => e.Name, req.Query["eventsRequested"]).Select(e => Json(e)).ToList();
            var performers = Pick(Performers, p => p.Name, req.Query["performersRequested"]).Select(p => new { id = p.Id, name = p.Name }).ToList();
            var venues = Pick(Venues, v => v.Name, req.Query["venuesRequested"]).Select(v => new { id = v.Id, name = v.Name }).ToList();
            return Results.Json(new
            {
                events = new { totalResultCount = events.Count, results = events },
                performers = new { totalResultCount = performers.Count, results = performers },
                venues = new { totalResultCount = venues.Count, results = venues }
            });
        });

        // Only list 95 is served, built from the discount records.
        app.MapGet("/api/lists/95", () => Results.Json(Discounts.Select(d =>
        {
            var e = Events.Single(x => x.Id == d.EventId);
            return new
            {
                Description = "<div class=\"deal\">"
                    + $"<p><span class=\"date\">{e.Date.ToString("ddd, MMM d", us)}</span> <span class=\"time\">{e.Date.ToString("h:mm tt", us)}</span></p>"
                    + $"<h3><span class=\"event\">{Html(e.Name)}</span></h3><p><span class=\"venue\">{Html(e.Venue.Name)}</span></p>"
                    + $"<p>Face value <span class=\"face\">{d.FaceValue.ToString("C", us)}</span> Our price <span class=\"ours\">{d.OurPrice.ToString("C", us)}</span>"
                    + $" <span class=\"off\">{Math.Round(100 * (1 - d.OurPrice / d.FaceValue))}% off</span></p></div>",
                Image = $"https://www.eventshop.example/images/events/{e.Id}.jpg",
                URL = $"https://www.eventshop.example/events/{e.Id}"
            };
        })));

        app.MapGet("/map/{eventId:int}/{tickets:int}", (int eventId, int tickets, string promoCode = null) =>
        {
            if (Events.FirstOrDefault(e => e.Id == eventId) is not { } e)
                return Results.Content("<!DOCTYPE html><html><body><h1>Event not found</h1></body></html>", "text/html", statusCode: 404);
            var price = e.LowPrice is { } low && e.TicketCount > 0
                ? $"<p>{tickets} tickets at {low.ToString("C", us)} each: {(low * tickets).ToString("C", us)}</p>"
                  + (e.TicketCount < tickets ? $"<p>Only {e.TicketCount} tickets left</p>" : "")
                  + (string.IsNullOrEmpty(promoCode) ? "" : $"<p>Promo code {Html(promoCode)} applied</p>")
                : "<p>Sold out</p>";
            return Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{Html(e.Name)}: seat map</title></head><body>"
                + $"<h1>{Html(e.Name)}</h1><p>{Html(e.Venue.Name)}, {Html(e.Venue.City.Name)}, {e.Venue.City.State.Abbr}</p>"
                + $"<p>{e.Date.ToString("dddd, MMMM d, yyyy h:mm tt", us)}</p><h2>Seat map: {tickets} tickets</h2>{price}</body></html>", "text/html");
        });
    }

    static readonly Dictionary<string, Func<Event, object>> EventProps = new()
    {
        ["id"] = e => e.Id, ["text/name"] = e => e.Name, ["date/datetime"] = e => e.Date,
        ["venue/id"] = e => e.Venue.Id, ["venue/text/name"] = e => e.Venue.Name,
        ["city/id"] = e => e.Venue.City.Id, ["city/text/name"] = e => e.Venue.City.Name,
        ["stateProvince/id"] = e => e.Venue.City.State.Id, ["stateProvince/text/name"] = e => e.Venue.City.State.Name,
        ["stateProvince/text/abbr"] = e => e.Venue.City.State.Abbr, ["defaultCategory/path"] = e => e.CategoryPath,
        ["lowPrice/value"] = e => e.LowPrice, ["_metadata/ticketCount"] = e => e.TicketCount,
    };

    static readonly Dictionary<string, Func<Performer, object>> PerformerProps = new() { ["id"] = p => p.Id, ["name"] = p => p.Name };

    static int Int(string s, int fallback) => int.TryParse(s, out var n) ? n : fallback;

    static string Html(string s) => WebUtility.HtmlEncode(s);

    /// <summary>Every word of q ("*" or empty: anything) appears in the event's, a performer's, the venue's, the city's or a category's name.</summary>
    static bool MatchesText(Event e, string q)
    {
        if (string.IsNullOrWhiteSpace(q) || q.Trim() == "*") return true;
        var text = string.Join(" | ", new[] { e.Name, e.Venue.Name, e.Venue.City.Name }.Concat(e.Performers.Select(p => p.Name))
            .Concat(Categories.Where(c => e.CategoryPath.StartsWith(c.Path)).Select(c => c.Name)));
        return q.Split(' ', StringSplitOptions.RemoveEmptyEntries).All(w => text.Contains(w, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>"nearby(lat,lng,50mi)" (or km); a comma-decimal culture's "nearby(30,2672,-97,7431,50mi)" too.</summary>
    static (double Lat, double Lng, double Max, string Units)? ParseNearby(string geo)
    {
        if (string.IsNullOrWhiteSpace(geo)) return null;
        var m = Regex.Match(geo, @"^\s*nearby\(([-\d.,\s]+),\s*([\d.]+)\s*(mi|km)\s*\)\s*$");
        var parts = m.Groups[1].Value.Split(',', StringSplitOptions.TrimEntries);
        if (!m.Success || parts.Length is not (2 or 4)) throw new FormatException("geoFilter: expected nearby(latitude,longitude,distance mi|km)");
        double D(string s) => double.Parse(s, CultureInfo.InvariantCulture);
        return parts.Length == 2 ? (D(parts[0]), D(parts[1]), D(m.Groups[2].Value), m.Groups[3].Value)
            : (D(parts[0] + "." + parts[1]), D(parts[2] + "." + parts[3]), D(m.Groups[2].Value), m.Groups[3].Value);
    }

    static double Miles(Event e, double lat, double lng)
    {
        double R(double deg) => deg * Math.PI / 180;
        var a = Math.Pow(Math.Sin(R(e.Venue.Latitude - lat) / 2), 2) + Math.Cos(R(lat)) * Math.Cos(R(e.Venue.Latitude)) * Math.Pow(Math.Sin(R(e.Venue.Longitude - lng) / 2), 2);
        return 2 * 3958.8 * Math.Asin(Math.Sqrt(a));
    }

    /// <summary>"path [asc|desc], ..." over the filter's properties; empty keeps catalogue order.</summary>
    static Func<IEnumerable<Event>, IOrderedEnumerable<Event>> ParseSort(string sort)
    {
        Func<IEnumerable<Event>, IOrderedEnumerable<Event>> result = items => items.OrderBy(e => 0);
        foreach (var key in (sort ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var words = key.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (!EventProps.TryGetValue(words[0], out var get) || words.Length > 2 || (words.Length == 2 && words[1] is not ("asc" or "desc")))
                throw new FormatException($"sort: cannot sort by '{key}'");
            var previous = result;
            result = words.Length == 2 && words[1] == "desc" ? items => previous(items).ThenByDescending(get) : items => previous(items).ThenBy(get);
        }
        return result;
    }

    static object Json(Event e, double? distance = null, string units = null)
    {
        var state = e.Venue.City.State;
        // Daylight time follows one US rule for every state alike, with no exception for any
        // state.
        var dst = e.Date >= Sunday(e.Date.Year, 3, 8).AddHours(2) && e.Date < Sunday(e.Date.Year, 11, 1).AddHours(2);
        // One fixed stamp serves as createdAt and updatedAt for every event, and version is always
        // 1.
        var stamp = new DateTime(2026, 11, 1, 0, 0, 0, DateTimeKind.Utc);
        return new
        {
            id = e.Id,
            date = new
            {
                date = e.Date.ToString("yyyy-MM-dd"), time = e.Date.ToString("HH:mm"), datetime = e.Date,
                datetimeOffset = new DateTimeOffset(e.Date, TimeSpan.FromHours(state.UtcOffset + (dst ? 1 : 0))),
                weekday = (int)e.Date.DayOfWeek, text = new { date = e.Date.ToString("ddd, MMM d, yyyy", us), time = e.Date.ToString("h:mm tt", us) }
            },
            isTest = false,
            text = new { name = e.Name },
            geoLocation = new { latitude = e.Venue.Latitude, longitude = e.Venue.Longitude, distance = distance == null ? null : new { distance = Math.Round(distance.Value, 1), units } },
            distance = Math.Round(distance ?? 0, 1),
            _links = new[] { new { rel = "self", href = $"/catalog/v1/events/{e.Id}" } },
            _metadata = new { ticketCount = e.TicketCount, hasTickets = e.TicketCount > 0, mercuryEligibleTicketCount = e.TicketCount },
            country = new { alphaCode = "US", text = new { name = "United States" } },
            stateProvince = new { id = state.Id, text = new { abbr = state.Abbr, name = state.Name } },
            city = new { id = e.Venue.City.Id, text = new { name = e.Venue.City.Name } },
            venue = new { id = e.Venue.Id, text = new { name = e.Venue.Name } },
            performers = e.Performers.Select((p, i) => new { name = p.Name, id = p.Id, role = i == 0 ? "Headliner" : "Supporting", isPerformance = true }),
            eventPriority = 0, createdAt = stamp, updatedAt = stamp, version = 1, uriComponentHistory = Array.Empty<object>(),
            defaultCategory = new
            {
                path = e.CategoryPath, depth = Depth(e.CategoryPath), text = new { name = e.Category.Name },
                ancestors = Categories.Where(c => c.Path != e.CategoryPath && e.CategoryPath.StartsWith(c.Path))
                    .Select(c => new { path = c.Path, depth = Depth(c.Path), text = new { name = c.Name } })
            },
            lowPrice = e.LowPrice is { } low ? new { value = low, currencyCode = "USD", text = new { formatted = low.ToString("C", us) } } : null
        };
    }

    static int Depth(string path) => path.Count(c => c == '.') - 1;

    /// <summary>The first Sunday on or after the given day (US daylight time: from the 2nd Sunday of March to the 1st of November).</summary>
    static DateTime Sunday(int year, int month, int day) => new DateTime(year, month, day).AddDays((7 - (int)new DateTime(year, month, day).DayOfWeek) % 7);

    /// <summary>
    /// The filter language the app writes: clauses joined by "and"; a clause is "path op literal" (op: eq ne gt ge lt le)
    /// or "startswith(path, 'text')"; literals are 'quoted text' ('' for a quote), numbers, or date-times
    /// (2027-03-01T00:00:00Z, compared as written, ignoring the zone). Anything else is a FormatException.
    /// </summary>
    static class Filter
    {
        public static Func<T, bool> Parse<T>(string text, Dictionary<string, Func<T, object>> props)
        {
            if (string.IsNullOrWhiteSpace(text)) return _ => true;
            var matches = Regex.Matches(text, @"\G\s*('(?:[^']|'')*'|[(),]|[^\s(),']+)");
            var tokens = matches.Select(m => m.Groups[1].Value).ToList();
            if (matches.Sum(m => m.Length) != text.TrimEnd().Length)
                throw new FormatException($"filter: cannot read '{text}'");
            int i = 0;
            string Next() => i < tokens.Count ? tokens[i++] : throw new FormatException($"filter: '{text}' ends too early");
            void Expect(string t) { var got = Next(); if (got != t) throw new FormatException($"filter: expected '{t}' but found '{got}' in '{text}'"); }
            Func<T, object> Prop(string name) => props.TryGetValue(name, out var get) ? get : throw new FormatException($"filter: unknown property '{name}'");
            Func<T, bool> Clause()
            {
                var first = Next();
                if (first == "startswith")
                {
                    Expect("("); var get = Prop(Next()); Expect(","); var prefix = Literal(Next()) as string; Expect(")");
                    if (prefix == null) throw new FormatException("filter: startswith needs a quoted text");
                    return x => get(x) is string s && s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
                }
                var prop = Prop(first);
                var op = Next();
                var value = Literal(Next());
                Func<int, bool> test = op switch
                {
                    "eq" => c => c == 0, "ne" => c => c != 0, "gt" => c => c > 0, "ge" => c => c >= 0, "lt" => c => c < 0, "le" => c => c <= 0,
                    _ => throw new FormatException($"filter: unknown operator '{op}' in '{text}'")
                };
                return x => Compare(prop(x), value) is { } c ? test(c) : op == "ne";
            }
            var result = Clause();
            while (i < tokens.Count)
            {
                Expect("and");
                var left = result; var right = Clause();
                result = x => left(x) && right(x);
            }
            return result;
        }

        static object Literal(string token)
        {
            if (token.Length >= 2 && token[0] == '\'' && token[^1] == '\'') return token[1..^1].Replace("''", "'");
            if (token.Contains('T') && DateTimeOffset.TryParse(token, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var d)) return d.DateTime;
            if (decimal.TryParse(token, NumberStyles.Number, CultureInfo.InvariantCulture, out var n)) return n;
            throw new FormatException($"filter: cannot read the value '{token}'");
        }

        /// <summary>Compares a property's value with a literal of the same kind; null when either is missing.</summary>
        static int? Compare(object value, object literal) => (value, literal) switch
        {
            (null, _) => null,
            (string s, string l) => string.Compare(s, l, StringComparison.OrdinalIgnoreCase),
            (DateTime v, DateTime l) => v.CompareTo(l),
            (int or decimal, decimal l) => Convert.ToDecimal(value).CompareTo(l),
            _ => throw new FormatException($"filter: cannot compare {value.GetType().Name} with '{literal}'")
        };
    }
}
