/*
 * Builds, in code, a wrapping row of tappable tags, one for each recently viewed search read from
 * the local EventsHistoryDB, highest HistoryID first. Tapping a tag rebuilds the search it stands
 * for from the stored text, search type, id and state. It then sets the App local and national
 * flags and pushes a HomePage with that query and a HomeInfo carrying the same text and state.
 */
namespace DalneDor.ViewModels
{
    using DalneDor.Common;
    using DalneDor.Models;
    using DalneDor.Services;
    using DalneDor.SQLLiteTable;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class RecenltyViewEventsViewModel
    {
        /// <summary>
        /// Method to bind recent history
        /// </summary>
        /// <returns>Recent view histories</returns>
        public async Task<FlexLayout> BindRecentHistory()
        {
            EventsHistoryDB eventsHistoryDB = new EventsHistoryDB();
            FlexLayout flexLayout = new FlexLayout();
            flexLayout.JustifyContent = FlexJustify.Start;
            flexLayout.Wrap = FlexWrap.Wrap;
            flexLayout.FlowDirection = FlowDirection.LeftToRight;
            flexLayout.Direction = FlexDirection.Row;
            try
            {
                // Sorting by HistoryID descending puts the highest id first in the layout. A
                // failure while reading or building is logged, and the layout is returned with the
                // tags added before the failure.
                var RecentEvent = eventsHistoryDB.GetRecentlyViewEvents().OrderByDescending(x => x.HistoryID);

                foreach (var item in RecentEvent)
                {
                    StackLayout stackLayout_button = new StackLayout();
                    stackLayout_button.Padding = 5;
                    Frame framEvents = new Frame() { Padding = new Thickness(5), CornerRadius = 5 };
                    framEvents.Content = new Label() { FontSize = 14, TextColor = Color.Blue, Text = item.SelectedText, FontAttributes = FontAttributes.Bold };
                    stackLayout_button.Children.Add(framEvents);
                    var tap = new TapGestureRecognizer();
                    // The handler runs on each tap, after this method has returned, so the
                    // surrounding try does not cover it; it reads item through the closure. Each
                    // tap starts a new search at page 1, sorted by date, with the page size parsed
                    // from PerPageEvents.
                    tap.Tapped += (s, e) =>
                    {

                        UrlParameter searchTerms = new UrlParameter()
                        {
                            Q = item.SelectedText,
                            PerPage = Convert.ToInt32(TicketAppResource.PerPageEvents),
                            Page = 1,
                            Sort = "date/datetime"

                        };

                        string venueFilter = string.Empty;
                        // SearchBy 2 filters by performer id through PerformerFilter, and 3 builds
                        // a venue clause for Filter. Any other value searches by text and state
                        // only.
                        if (item.SearchBy == 2)
                        {
                            searchTerms.PerformerFilter = string.Format("id eq {0}", item.Id);
                        }
                        if (item.SearchBy == 3)
                        {
                            venueFilter = string.Format("venue/id eq {0}", item.Id);
                        }

                        // No state name means local-only results; with a state, the state clause
                        // is appended after any venue filter and "and", with a leading space.
                        if (item.StateName == string.Empty)
                        {
                            App.LocalEvents = true;
                            App.NationalEvents = false;
                            searchTerms.Filter = venueFilter;
                        }
                        else
                        {
                            App.LocalEvents = true;
                            App.NationalEvents = true;
                            // A venue id of 42 with state "Ohio" gives "venue/id eq 42 and
                            // stateProvince/text/name eq 'Ohio'". A null StateName is not equal to
                            // string.Empty, so it takes this branch and produces an empty quoted
                            // name.
                            searchTerms.Filter = (venueFilter.Length > 0 ? venueFilter + " and" : venueFilter) + string.Format(" stateProvince/text/name eq '{0}'", item.StateName);
                        }
                        var homeInfoModel = new HomeInfo
                        {
                            Distance = 0,
                            Page = 1,
                            StateIndex = 0,
                            CategoryValue = 0,
                            StateName = item.StateName,
                            Q = item.SelectedText
                        };

                        // The push is discarded, not awaited, so the handler returns at once.
                        _ = Application.Current.MainPage.Navigation.PushAsync(new Views.HomePage(searchTerms, homeInfoModel));
                    };
                    stackLayout_button.GestureRecognizers.Add(tap);
                    tap.CommandParameter = item;

                    flexLayout.Children.Add(stackLayout_button);
                    
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }

            return flexLayout;
        }
    }
}
