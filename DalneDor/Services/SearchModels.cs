/*
 * Plain data classes that a JSON deserializer fills from one catalog search response; they hold no
 * logic of their own. RootObject is one page of results, and each Result nests its date, geo
 * location, metadata, country, state, city, venue, performers, default category and low price. The
 * numbered Text classes each wrap the text block of a different parent, and they differ only where
 * those blocks carry different keys.
 */
using System;
using System.Collections.Generic;

namespace DalneDor.Services
{
    /// <summary>
    /// Types below mirror the catalog search JSON; the lowercase names match its keys.
    /// </summary>
    public class TNConsoleEvents
    {
    }
    public class Text
    {
        public string date { get; set; }
        public string time { get; set; }
    }

    public class Date
    {
        public string date { get; set; }
        public string time { get; set; }
        /// <summary>
        /// Both are DateTime rather than DateTimeOffset, so an offset written in the JSON string is
        /// not kept as a separate value here.
        /// </summary>
        public DateTime datetime { get; set; }
        public DateTime datetimeOffset { get; set; }
        public int weekday { get; set; }
        public Text text { get; set; }
    }

    public class Text2
    {
        public string name { get; set; }
    }

    public class Distance
    {
        /// <summary>
        /// The number means little without units beside it, so read the two together.
        /// </summary>
        public double distance { get; set; }
        public string units { get; set; }
    }

    public class GeoLocation
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
        public Distance distance { get; set; }
    }



    /// <summary>
    /// Nullable fields stay null when the response leaves them out, so a missing count is not read
    /// as zero.
    /// </summary>
    public class Metadata
    {
        public int? ticketCount { get; set; }
        public bool? hasTickets { get; set; }
        public int? mercuryEligibleTicketCount { get; set; }
    }

    public class Text3
    {
        public string name { get; set; }
    }

    public class Country
    {
        public string alphaCode { get; set; }
        public Text3 text { get; set; }
        public List<Link> _links { get; set; }
    }

    public class Text4
    {
        public string abbr { get; set; }
        public string name { get; set; }
    }

    public class StateProvince
    {
        public int id { get; set; }
        public Text4 text { get; set; }
        public List<Link> _links { get; set; }
    }

    public class Text5
    {
        public string name { get; set; }
    }

    public class City
    {
        public int id { get; set; }
        public Text5 text { get; set; }
        public List<Link> _links { get; set; }
    }

    public class Text6
    {
        public string name { get; set; }
    }

    public class Venue
    {
        public int id { get; set; }
        public Text6 text { get; set; }
        public List<Link> _links { get; set; }
    }

    /// <summary>
    /// Has the same four members as the Performer in the Response namespace, yet the two are
    /// distinct types and neither can be assigned to the other.
    /// </summary>
    public class Performer
    {
        public string name { get; set; }
        public int id { get; set; }
        public string role { get; set; }
        public bool isPerformance { get; set; }
    }

    public class Text7
    {
        public string name { get; set; }
    }

    public class Text8
    {
        public string name { get; set; }
    }

    public class Ancestor
    {
        /// <summary>
        /// An ancestor repeats the path and depth shape of DefaultCategory but carries its own text
        /// type, Text8, and no links.
        /// </summary>
        public string path { get; set; }
        public int depth { get; set; }
        public Text8 text { get; set; }
    }

    public class DefaultCategory
    {
        public string path { get; set; }
        public int depth { get; set; }
        public Text7 text { get; set; }
        public List<Ancestor> ancestors { get; set; }
        public List<Link> _links { get; set; }
    }

    public class Text9
    {
        public string formatted { get; set; }
    }

    public class LowPrice
    {
        /// <summary>
        /// Decimal keeps the amount exact, while text.formatted holds a ready display string that
        /// is not derived from this value here.
        /// </summary>
        public decimal value { get; set; }
        public string currencyCode { get; set; }
        public Text9 text { get; set; }
    }

    public class Result
    {
        public int id { get; set; }
        public Date date { get; set; }
        public bool isTest { get; set; }
        public Text2 text { get; set; }
        public GeoLocation geoLocation { get; set; }
        /// <summary>
        /// A bare number with no units, separate from geoLocation.distance, which pairs its number
        /// with units.
        /// </summary>
        public double distance { get; set; }
        public List<Link> _links { get; set; }
        public Metadata _metadata { get; set; }
        public Country country { get; set; }
        public StateProvince stateProvince { get; set; }
        public City city { get; set; }
        public Venue venue { get; set; }
        public List<Performer> performers { get; set; }
        public int eventPriority { get; set; }
        public DateTime createdAt { get; set; }
        public DateTime updatedAt { get; set; }
        /// <summary>
        /// Typed as object so any JSON value can deserialize here.
        /// </summary>
        public object version { get; set; }
        /// <summary>
        /// Typed as a list of object, so each element keeps whatever shape the JSON gives it, and
        /// callers must cast before use.
        /// </summary>
        public List<object> uriComponentHistory { get; set; }
        public DefaultCategory defaultCategory { get; set; }
        public LowPrice lowPrice { get; set; }
    }

    public class Spellcheck
    {
    }

    /// <summary>
    /// One page of search results: page number, count on this page, total count and links.
    /// </summary>
    public class RootObject
    {
        public int page { get; set; }
        /// <summary>
        /// Count is for this page only. For example, a totalCount of 45 at 20 per page spans three
        /// pages, and the last of them reports a count of 5.
        /// </summary>
        public int count { get; set; }
        public int totalCount { get; set; }
        public List<Link> _links { get; set; }
        /// <summary>
        /// Facets are untyped like uriComponentHistory, so reading them needs casts.
        /// </summary>
        public List<object> facets { get; set; }
        public List<Result> results { get; set; }
        public Spellcheck spellcheck { get; set; }
    }
}
