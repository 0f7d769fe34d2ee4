/*
 * Data classes for an auto-suggestion reply: RootObject holds events, performers and venues, each
 * with a total result count and a results list. Performers and venues share Result2, an id and a
 * name; Performer is a separate shape that adds a role and a performance flag.
 */
using System.Collections.Generic;

namespace DalneDor.Services.Response
{
    /// <summary>
    /// These types share names with ones in DalneDor.Services, so code that imports both namespaces
    /// must qualify them.
    /// </summary>
    public class Performer
    {
        public string name { get; set; }
        public int id { get; set; }
        public string role { get; set; }
        public bool isPerformance { get; set; }
    }
    public class Events
    {
        public int totalResultCount { get; set; }
        public List<Result> results { get; set; }
    }

    public class Result2
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    public class Performers
    {
        public int totalResultCount { get; set; }
        public List<Result2> results { get; set; }
    }



    public class Venues
    {
        public int totalResultCount { get; set; }
        public List<Result2> results { get; set; }
    }





    public class RootObject
    {
        public Events events { get; set; }
        public Performers performers { get; set; }
        public Venues venues { get; set; }

    }
}
