using System;
using DalneDor.Services;

namespace DalneDor
{
    /// <summary>
    /// One event row of the lists and the map page, built from a catalog search result.
    /// Not DalneDor.Services.Response.Events, which is the autosuggest JSON.
    /// </summary>
    public class Events
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string City { get; set; }

        public string StateProvince { get; set; }

        public string StateName { get; set; }

        public string Venue { get; set; }

        public string VenueName { get; set; }

        public string EventDescriptions { get; set; }

        public DateTime DisplayDate { get; set; }

        public string WeekDay { get; set; }

        public string Day { get; set; }

        public string Time { get; set; }

        public int? RemaningTicket { get; set; }

        public string LowPrice { get; set; }

        public decimal price { get; set; }

        public DefaultCategory DefaultCategory { get; set; }
    }
}
