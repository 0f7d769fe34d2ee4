/*
 * Builds the event search URL from a UrlParameter. BuildParameter.UrlParameter appends the catalog
 * base address, the events/search path and ten query pairs in fixed order. Text values go through
 * HttpUtility.UrlEncode, while the bool and the two ints are written as they are.
 */
using System;
using System.Text;
using System.Web;

namespace DalneDor.Services
{
    public class UrlParameter
    {
        public string Q { get; set; }
        public string Sort { get; set; }
        public bool ExpandSearch { get; set; }
        public int Page { get; set; }
        public int PerPage { get; set; }
        public string Filter { get; set; }
        public string PerformerFilter { get; set; }
        public string EventSeriesFilter { get; set; }
        public string CategoryFilter { get; set; }
        public string GeoFilter { get; set; }
        public string SalesRankOptions { get; set; }
    }

    public class BuildParameter
    {
        public static string UrlParameter(UrlParameter parameter)
        {
            StringBuilder url = new StringBuilder();

            //String builder append method use for append url coponent
            url.Append(string.Format(TicketAppResource.CatalogURL + "events/search"));
            // For example, Q = "rock & roll" gives ?q=rock+%26+roll; a null value encodes to null
            // and formats as empty, leaving q= with nothing after it.
            url.Append(string.Format("?q={0}", HttpUtility.UrlEncode(parameter.Q)));
            url.Append(string.Format("&sort={0}", HttpUtility.UrlEncode(parameter.Sort)));
            // A bool formats as True or False, and a Page of 0 is still sent as page=0.
            url.Append(string.Format("&expandSearch={0}", parameter.ExpandSearch));
            url.Append(string.Format("&page={0}", parameter.Page));
            url.Append(string.Format("&perPage={0}", parameter.PerPage));
            url.Append(string.Format("&filter={0}", HttpUtility.UrlEncode(parameter.Filter)));
            url.Append(string.Format("&performerFilter={0}", HttpUtility.UrlEncode(parameter.PerformerFilter))); // performer id
            url.Append(string.Format("&eventSeriesFilter={0}", HttpUtility.UrlEncode(parameter.EventSeriesFilter)));
            url.Append(string.Format("&categoryFilter={0}", HttpUtility.UrlEncode(parameter.CategoryFilter)));
            url.Append(string.Format("&geoFilter={0}", HttpUtility.UrlEncode(parameter.GeoFilter)));

            // Each value is encoded, so a '&', '#', '+' or '%' in it stays part of that value.
            return url.ToString();
        
        }
    }
}
