/*
 * Supplies search helpers as static methods: suggestions from a remote catalog, recently viewed
 * picks from local storage, and a fixed category list. GetSuggestedEvents builds a GET query
 * string, parses the JSON reply and merges performer and venue results into one AutoSuggestion
 * list. Any thrown failure is logged through LogManager and yields an empty collection.
 * GetRecenltyViewEvents maps stored history rows to the same AutoSuggestion shape, newest first,
 * so callers can show both lists the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using MvvmHelpers;
using Newtonsoft.Json;
using DalneDor.Models;
using DalneDor.Services;
using DalneDor.Services.Response;
using DalneDor.SQLLiteTable;

namespace DalneDor.Common
{
    public class AutoSuggestedText : BaseViewModel
    {
        /// <summary>
        ///For getting Suggested Event
        /// </summary>
        /// <param name="suggestedText">SuggestedText text</param>
        /// <returns></returns>
        public static async Task<ObservableRangeCollection<AutoSuggestion>> GetSuggestedEvents(string suggestedText)
        {
            // Created up front so that a failed status, null content, a reply without performers,
            // or a caught exception all return an empty collection rather than null.
            var suggestedTexts = new ObservableRangeCollection<AutoSuggestion>();
            try
            {
                var _baseService = new BaseServiceForAPI();

                // The client is disposed when this block exits, including when an exception is
                // thrown inside it.
                using (HttpClient client = _baseService.GetClientService())
                {
                    // Asks for up to 50 performer and 20 venue suggestions; events and cities are
                    // requested with a count of zero.
                    var autoSuggestionParameter = new AutoSuggestionParameter
                    {
                        q = suggestedText,
                        EventsRequested = 0,
                        PerformersRequested = 50,
                        VenuesRequested = 20,
                        CitiesRequested = 0
                    };
                    var url = new StringBuilder();
                    url.Append(TicketAppResource.CatalogURL + "suggest?");
                    // Only the search term needs URL encoding, since the counts are plain
                    // integers; for example "Rock & Roll" becomes q=Rock+%26+Roll, so the
                    // ampersand does not split the query.
                    url.Append(string.Format("q={0}", HttpUtility.UrlEncode(autoSuggestionParameter.q)));
                    url.Append(string.Format("&eventsRequested={0}", autoSuggestionParameter.EventsRequested));
                    url.Append(string.Format("&performersRequested={0}", autoSuggestionParameter.PerformersRequested));
                    url.Append(string.Format("&venuesRequested={0}", autoSuggestionParameter.VenuesRequested));
                    url.Append(string.Format("&citiesRequested={0}", autoSuggestionParameter.CitiesRequested));
                    // Throws UriFormatException if the built string is not a valid absolute URI;
                    // the catch below logs it and the empty collection is returned.
                    var uri = new Uri(url.ToString());
                    HttpResponseMessage response = await client.GetAsync(uri);
                    if (response != null && response.IsSuccessStatusCode)
                    {
                        if (response.Content != null)
                        {
                            var jsonString = await response.Content.ReadAsStringAsync();
                            var categories = JsonConvert.DeserializeObject<Services.Response.RootObject>(jsonString);
                            // Venues are read only when performers came back, so a reply with
                            // venues but no performers leaves the result empty.
                            if (categories.performers != null)
                            {
                                // Each result keeps its service id and name, and SearchBY is
                                // stored as an int, the same form that GetRecenltyViewEvents
                                // copies back from history rows.
                                var performers = categories.performers.results.Select(x => new AutoSuggestion()
                                {
                                    Name = x.name,
                                    SearchBY = (int)Models.SearchBy.VenueName,
                                    Id = x.id
                                }).Distinct().ToList();
                                var venues = categories.venues.results.Select(x => new AutoSuggestion()
                                {
                                    Name = x.name,
                                    SearchBY = (int)Models.SearchBy.Performer,
                                    Id = x.id
                                }).Distinct().ToList();
                                // Union keeps performers first, then venues, and drops duplicates
                                // using AutoSuggestion's default equality; the trailing Distinct
                                // applies the same test again.
                                var suggestedData = performers.Union<AutoSuggestion>(venues).Distinct();
                                suggestedTexts = new ObservableRangeCollection<AutoSuggestion>(suggestedData);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace and message are passed on; Savelog adds the device details
                // before handing the request to AccountManager.
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            return suggestedTexts;
        }


        /// <summary>
        /// For get Recenlty View Events
        /// </summary>
        /// <returns></returns>
        public static async Task<List<AutoSuggestion>> GetRecenltyViewEvents()
        {
            List<AutoSuggestion> recentySelectedEvents = new List<AutoSuggestion>();
            EventsHistoryDB eventsHistoryDB = new EventsHistoryDB();
            // A higher HistoryID is treated as more recent, so the newest pick comes first in the
            // returned list.
            var recentlyViewEvents = eventsHistoryDB.GetRecentlyViewEvents().OrderByDescending(x => x.HistoryID);
            if (recentlyViewEvents != null)
            {
                recentySelectedEvents = recentlyViewEvents.Select(x => new AutoSuggestion()
                {
                    Name = x.SelectedText,
                    SearchBY = x.SearchBy,
                    Id = x.Id
                }).ToList();
            }
           
            return recentySelectedEvents;
        }

        /// <summary>
        /// For get Categroy List
        /// </summary>
        /// <returns></returns>
        public static List<Category> GetCategoryList()
        {
            // The list is built anew on each call, so callers may change it freely. The first
            // entry, id "0", is the all-categories choice; the other ids are kept as the strings
            // shown and are not parsed here.
            List<Category> categories = new List<Category>()
            {
                new Category
                {
                    CategoryId = "0",
                    CategoryName = "All Category",
                },
                new Category
                {
                    CategoryId = "1,.1859.1988.",
                    CategoryName = "Sports",
                },
                new Category
                {
                     CategoryId =  "2,.1859.1986.",
                    CategoryName = "Concerts",
                },
                new Category
                {
                    CategoryId =  "3,.1859.1989.",
                    CategoryName = "Theater",
                },
                new Category
                {
                    CategoryId =  "4,.1859.1987.",
                    CategoryName = "Family",
                }
            };
            return categories;
        }
    }
}
