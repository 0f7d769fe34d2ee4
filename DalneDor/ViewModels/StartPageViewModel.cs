/*
 * Backs a start page for finding events: it holds the list of US states, works out the device's
 * state from its position, offers suggestions as the user types, and turns a suggestion, a
 * free-text search, a category tap or the advanced filter into a UrlParameter request (query,
 * filters, sort, paging) plus a HomeInfo, then pushes a HomePage with them. The fields
 * selectedState, defaultstateName and addrres are shared by every search path: when the selected
 * state is the detected one, a 50-mile nearby filter around addrres is used, otherwise a filter on
 * the state's long name. The state list must be filled before GetAddressbyGEO runs, because the
 * state lookup reads StateList. After any suggestion-driven navigation, AutoSelected stays true
 * and suggestion lookups stop. Most navigation paths first check connectivity and show an alert
 * instead of navigating when offline.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Rg.Plugins.Popup.Services;
using DalneDor.Common;
using DalneDor.Helpers;
using DalneDor.Models;
using DalneDor.Services;
using DalneDor.Services.Response;
using DalneDor.SQLLiteTable;
using DalneDor.Views;
using Xamarin.Forms;

namespace DalneDor.ViewModels
{
    public class StartPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Incremented each time SelectedState changes to a different value; equal assignments do
        /// not count.
        /// </summary>
        int CountPickerChange;
        States selectedState;
        UrlParameter searchTearms;
        /// <summary>
        /// Index of the detected state within StateList, written by GetAddressbyGEO; when no state
        /// matches, IndexOf on the null lookup result gives -1.
        /// </summary>
        int locationArea;
        ObservableRangeCollection<States> stateList;
        /// <summary>
        /// First reverse-geocoded address of the device; its latitude and longitude feed the nearby
        /// filters and the location update, and it is only set by GetAddressbyGEO.
        /// </summary>
        Address addrres;
        /// <summary>
        /// Short name of the state found from the device position; a search uses the nearby filter
        /// only when the selected state's short name equals this value.
        /// </summary>
        string defaultstateName;
        string searchTerm;
        bool isAutoSuggestion;
        DateTime startDate;
        DateTime endDate;
        List<AutoSuggestion> recenltyViewEvents;
        ObservableRangeCollection<AutoSuggestion> suggestedEvents;
        string sportsImage;
        string concertsImage;
        string theatreImage;
        string familyImage;
        /// <summary>
        /// Set to true by the GoToEvents methods and never set back to false after the constructor,
        /// so once set it turns off GetSuggestedEvents for the rest of this instance.
        /// </summary>
        public bool AutoSelected;
        /// <summary>
        /// Guards OnTapCategories so only the first tap navigates; it is set to true there and not
        /// reset anywhere in this class.
        /// </summary>
        bool isTapped;
        bool isOpenAdvanceFilter;
        bool isReferalCodeAccept;
        ICommand searchCommand;
        /// <summary>
        /// Filled once when the instance is created, before any constructor body runs.
        /// </summary>
        List<Category> categoryList = AutoSuggestedText.GetCategoryList();
        Category selectedCategory;
        string maxPriceRange;
        string minPriceRange;

        /// <summary>
        /// Main constructor: fills the states, starts location detection, resets the suggestion
        /// state and category image names, then queues any pending popups.
        /// </summary>
        public StartPageViewModel()
        {
            try
            {
                App.NotificationBunchId = 0;
                // The state list is filled before the location code reads it.
                GetStates();
                InIt();
                AutoSelected = IsAutoSuggestion = false;
                SportsImage = "sports";
                ConcertsImage = "concert";
                TheatreImage = "theatre";
                FamilyImage = "family";

                // The popups are pushed later on the UI thread; each push is awaited, so the
                // review popup opens before the local-notification popup when both apply.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (AppReviewSettings.IsReviewPopupOpen)
                    {
                        await PopupNavigation.Instance.PushAsync(new AppReViewPopupPage());
                    }

                    if (App.NotificationPopupModel != null && App.NotificationPopupModel.NotificationType == NotificationType.LocalNotification)
                    {
                        await PopupNavigation.Instance.PushAsync(new NotificationPopupPage(App.NotificationPopupModel));
                    }
                });

            }
            catch (Exception e)
            {
                // Failures are only logged, so the instance is still created even if a later step
                // was skipped.
                LogManager.Savelog(e.StackTrace, e.Message);
            }
        }

        /// <summary>
        /// Navigates at once for the given suggestion without filling the states or detecting
        /// location, so SelectedState is null and GoToEvents takes its no-state branch: national
        /// events off and the filter is only the venue filter.
        /// </summary>
        public StartPageViewModel(AutoSuggestion autoSuggestion)
        {
            GoToEvents(autoSuggestion);
        }

        /// <summary>
        /// Starts location detection: on Android it runs GetAddressbyGEO on the thread pool; on
        /// other platforms it hands this view model to the platform IGeoLocation service, but only
        /// while App.IsLocationSet is true.
        /// </summary>
        void InIt()
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    Task.Run(() =>
                    {
                        // GetAddressbyGEO is async void, so Task.Run finishes at its first await
                        // and does not wait for the lookup or see its exceptions; the method logs
                        // its own errors.
                        GetAddressbyGEO();
                    });
                }
                else if (App.IsLocationSet)
                {
                    // The flag is cleared before the call, so one set of App.IsLocationSet leads
                    // to at most one SetLocation call.
                    App.IsLocationSet = false;
                    DependencyService.Get<IGeoLocation>().SetLocation(this);
                }
            }
            catch (Exception e)
            {
                LogManager.Savelog(e.StackTrace, e.Message);
            }
        }

        /// <summary>
        /// Index of the detected state in StateList, set together with SelectedState in
        /// GetAddressbyGEO.
        /// </summary>
        public int LocationArea
        {
            get => locationArea;

            set
            {
                if (locationArea == value)
                {
                    return;
                }

                SetProperty(ref locationArea, value);

                OnPropertyChanged(nameof(LocationArea));
            }
        }

        /// <summary>
        /// The state the searches are built for; null means no state, which switches every search
        /// path to its no-state branch.
        /// </summary>
        public States SelectedState
        {
            get => selectedState;
            set
            {
                if (Equals(selectedState, value))
                {
                    return;
                }

                SetProperty(ref selectedState, value);
                // Counted only after the equality check, so an unchanged assignment does not
                // increase CountPickerChange.
                CountPickerChange++;

                OnPropertyChanged(nameof(SelectedState));
            }
        }

        public ObservableRangeCollection<States> StateList
        {
            get => stateList;
            set
            {
                if (Equals(stateList, value))
                {
                    return;
                }

                SetProperty(ref stateList, value);
                OnPropertyChanged(nameof(StateList));
            }
        }

        /// <summary>
        /// Sends the device position to the server once: Settings.IsGeoLocationUpdated remembers a
        /// success, so later calls do nothing, while a failed call leaves it false and the next
        /// call tries again.
        /// </summary>
        private async Task UpdateLocaionAtDatabase()
        {
            if (!Settings.IsGeoLocationUpdated)
            {
                // LatLog joins latitude and longitude with a comma, e.g. 12.5 and -3.25 give
                // "12.5,-3.25"; addrres must already be set, which holds because the only caller
                // runs after it is assigned.
                var model = new UpdateLocationModel
                {
                    LatLog = addrres.Latitude + "," + addrres.Longitude,
                    StateName = Settings.StateName,
                    DeviceId = Settings.DeviceId ?? DependencyService.Get<DependencyInjection.IDevice>().GetIdentifier() // the token callback may not have set it yet
                };

                var accountManager = new AccountManager();
                if (await accountManager.UpdateDeviceLocation(model))
                {
                    Settings.IsGeoLocationUpdated = true;
                }
                else
                {
                    Settings.IsGeoLocationUpdated = false;
                }
            }
        }
        /// <summary>
        /// Finds the device's state: checks that geolocation is supported and enabled, waits up to
        /// 10 seconds for a position, reverse-geocodes it, and matches the first address's
        /// AdminArea against StateList to set SelectedState, LocationArea, defaultstateName and
        /// Settings.StateName.
        /// </summary>
        public async void GetAddressbyGEO()
        {
            IsBusy = false;
            try
            {
                // Without geolocator support or with location turned off, nothing is detected and
                // defaultstateName and addrres stay unset.
                if (!CrossGeolocator.IsSupported)
                {
                    IsBusy = false;
                    return;
                }

                if (!CrossGeolocator.Current.IsGeolocationEnabled)
                {
                    IsBusy = false;
                    return;
                }
                Position position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));

                // The reverse-geocoding task is waited on synchronously through Result rather than
                // awaited.
                var addresss = CrossGeolocator.Current.GetAddressesForPositionAsync(position, null).Result;
                if (addresss != null)
                {
                    if (addresss.ToList().Count > 0)
                    {
                        addrres = addresss.ToList()[0];
                        // The raw AdminArea is stored first; when a state matches below it is
                        // replaced by that state's short name.
                        Settings.StateName =addrres.AdminArea;
                        // iOS matches AdminArea against the short state name and other platforms
                        // against the long name; either way defaultstateName ends up as the short
                        // name, e.g. a long-name match on "Ohio" stores that entry's short name.
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            // SingleOrDefault gives null when no state matches, and throws if more
                            // than one entry matches; any exception here is caught and logged
                            // below.
                            SelectedState = StateList.SingleOrDefault(x => x.StateProvinceShortDesc == addrres.AdminArea);
                            Helper.SelectedState = SelectedState;
                            LocationArea = StateList.IndexOf(StateList.SingleOrDefault(x => x.StateProvinceShortDesc == addrres.AdminArea));
                            defaultstateName = StateList.SingleOrDefault(x => x.StateProvinceShortDesc == addrres.AdminArea).StateProvinceShortDesc;
                            Settings.StateName = defaultstateName;
                        }
                        else
                        {
                            SelectedState = StateList.SingleOrDefault(x => x.StateProvinceLongDesc == addrres.AdminArea);
                            Helper.SelectedState = SelectedState;
                            LocationArea = StateList.IndexOf(StateList.SingleOrDefault(x => x.StateProvinceLongDesc == addrres.AdminArea));
                            defaultstateName = StateList.SingleOrDefault(x => x.StateProvinceLongDesc == addrres.AdminArea).StateProvinceShortDesc;
                            Settings.StateName = defaultstateName;
                        }

                        IsBusy = false;
                        // The server update is queued on the UI thread after the state values are
                        // written.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await UpdateLocaionAtDatabase();
                        });
                    }
                }


            }
            catch (Exception e)
            {
                // A position timeout, a geocoding failure or a failed state lookup all end here
                // and are only logged.
                LogManager.Savelog(e.StackTrace, e.Message);
                IsBusy = false;
            }
        }
        /// <summary>
        /// Builds StateList from USStateList and returns it; if building throws, the error is
        /// logged and the previous StateList, null on first use, is returned.
        /// </summary>
        private ObservableRangeCollection<States> GetStates()
        {
            try
            {
                var states = new USStateList();
                StateList = new ObservableRangeCollection<States>(states.StatesList);
            }
            catch (Exception e)
            {
                LogManager.Savelog(e.StackTrace, e.Message);
            }

            return StateList;
        }

        /// <summary>
        /// Loads the recently viewed entries into the suggestion list and shows the list only when
        /// it has at least one entry.
        /// </summary>
        public async Task RecentViewEvents()
        {
            recenltyViewEvents = await AutoSuggestedText.GetRecenltyViewEvents();

            AutoSuggestEvent = new ObservableRangeCollection<AutoSuggestion>(recenltyViewEvents);

            if (AutoSuggestEvent.Count == 0)
            {
                IsAutoSuggestion = false;
            }
            else
            {
                IsAutoSuggestion = true;
            }

        }
        /// <summary>
        /// Text of the search box; setting it to a new value of two or more characters starts a
        /// suggestion lookup without waiting for it.
        /// </summary>
        public string SearchTerm
        {
            get => searchTerm;
            set
            {
                // Ordinal comparison, so a change only in letter case still counts as a new value.
                if (string.Equals(searchTerm, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref searchTerm, value);
                if (value.Length >= 2)
                {
                    GetSuggestedEvents(value);
                }

                OnPropertyChanged(nameof(SearchTerm));
            }
        }

        public void HideAutoSuggestedEntry()
        {
            IsAutoSuggestion = false;
        }

        /// <summary>
        /// Changing the start date always resets the end date to 30 days later at the same time of
        /// day, e.g. a start at 10:00 gives an end 30 days on at 10:00, which the filter then
        /// widens to 23:59:59 of that day.
        /// </summary>
        public DateTime StartDate
        {
            get => startDate;
            set
            {
                if (DateTime.Equals(startDate, value))
                {
                    return;
                }

                startDate = value;
                EndDate = startDate.AddDays(30);
                OnPropertyChanged(nameof(StartDate));
            }
        }

        public DateTime EndDate
        {
            get => endDate;
            set
            {
                if (DateTime.Equals(endDate, value))
                {
                    return;
                }

                endDate = value;
                OnPropertyChanged(nameof(EndDate));
            }
        }

        /// <summary>
        /// Read anew on each access, so it gives the local time at the moment of the read.
        /// </summary>
        public DateTime CurentDate => DateTime.Now;

        async void GetSuggestedEvents(string suggestedText)
        {
            // Once a result has been picked or searched, AutoSelected stays true in this class, so
            // later typing gets no suggestions from this method. Only the answer for the text
            // still in the box is shown.
            if (!AutoSelected)
            {
                try
                {
                    var suggestions = await AutoSuggestedText.GetSuggestedEvents(suggestedText);
                    // Example: typing "ab" then "abc" starts two lookups; if the reply for "ab"
                    // arrives after SearchTerm became "abc", that reply is thrown away.
                    if (!string.Equals(suggestedText, SearchTerm, StringComparison.Ordinal))
                    {
                        return;
                    }
                    // The returned collection is used as it is and replaces the current suggestion
                    // list.
                    AutoSuggestEvent = suggestions;

                    if (AutoSuggestEvent.Count > 0)
                    {
                        IsAutoSuggestion = true;
                    }
                    else
                    {
                        IsAutoSuggestion = false;
                    }
                }
                catch (Exception e)
                {
                    LogManager.Savelog(e.StackTrace, e.Message);
                }
            }
        }

        /// <summary>
        /// True while the suggestion list has entries; set false on empty results, on
        /// HideAutoSuggestedEntry and whenever a search navigates.
        /// </summary>
        public bool IsAutoSuggestion
        {
            get => isAutoSuggestion;
            set
            {
                if (isAutoSuggestion == value)
                {
                    return;
                }

                isAutoSuggestion = value;
                OnPropertyChanged(nameof(IsAutoSuggestion));
            }
        }

        /// <summary>
        /// Write-only: assigning a suggestion records it in the view history in the background and
        /// navigates to its events; assigning null does nothing.
        /// </summary>
        public AutoSuggestion SelectedName
        {
            set
            {
                if (value != null)
                {
                    // The state name is read from the field before the background task starts;
                    // with no state selected the history entry gets an empty state name.
                    var stateName = string.Empty;
                    if (selectedState != null)
                    {
                        stateName = selectedState.StateProvinceLongDesc;
                    }

                    Task.Run(() =>
                    {
                        try
                        {
                            var eventsHistoryDb = new EventsHistoryDB();
                            // A history entry is written only when IsEventNotViewed returns true for
                            // the name, and the write runs in the background alongside the
                            // navigation below.
                            if (eventsHistoryDb.IsEventNotViewed(value.Name))
                            {
                                Settings.IsNewSerchedEvent = true;
                                var viewEventsHistory = new ViewEventsHistory
                                {
                                    SelectedText = value.Name,
                                    StateName = stateName,
                                    SearchBy = value.SearchBY,
                                    Id = value.Id
                                };
                                eventsHistoryDb.AddViewEventsHitsory(viewEventsHistory);
                            }
                        }
                        catch (Exception e)
                        {
                            LogManager.Savelog(e.StackTrace, e.Message);
                        }
                    });
                    // Navigation starts right away and does not wait for the history write.
                    GoToEvents(value);
                }
            }
        }

        /// <summary>
        /// Opens the results for a chosen suggestion: SearchBY 2 adds a performer id filter,
        /// SearchBY 3 a venue id filter, and any other value searches by the name alone; the state
        /// decides between the nearby filter and the state-name filter.
        /// </summary>
        public void GoToEvents(AutoSuggestion autoSuggestion)
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    // The alert is not awaited; the method returns at once without navigating.
                    Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                    return;
                }

                searchTearms = new UrlParameter();
                searchTearms.Q = autoSuggestion.Name;
                // PerPage comes from a resource string; a value Int16 cannot hold or a non-numeric
                // text throws here and is logged by the catch.
                searchTearms.PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents);
                searchTearms.Page = 1;
                searchTearms.Sort = "date/datetime";
                var venueFilter = string.Empty;

                // Example: SearchBY 3 with Id 42 and a selected state that is not the detected one
                // gives the filter "venue/id eq 42 and stateProvince/text/name eq '<long name>'".
                if (autoSuggestion.SearchBY == 2)
                {
                    searchTearms.PerformerFilter = string.Format("id eq {0}", autoSuggestion.Id);
                }
                else if (autoSuggestion.SearchBY == 3)
                {
                    venueFilter = string.Format("venue/id eq {0}", autoSuggestion.Id);
                }

                var stateName = string.Empty;
                var statevalue = 0;
                if (SelectedState != null)
                {
                    // With a state selected both local and national events are on; without one
                    // only local events are on.
                    App.LocalEvents = true;
                    App.NationalEvents = true;
                    stateName = selectedState.StateProvinceLongDesc;
                    // StateIndex is the state id minus one, e.g. id 5 gives 4.
                    statevalue = selectedState.StateProvinceID - 1;
                    // Same rule as in the search command: the detected state searches by radius
                    // around the device position, with the venue filter; any other state filters
                    // by the state's long name added after the venue filter.
                    if (defaultstateName == selectedState.StateProvinceShortDesc)
                    {
                        // With latitude 12.5 and longitude -3.25 this gives
                        // "nearby(12.5,-3.25,50mi)".
                        searchTearms.GeoFilter = string.Format("nearby({0},{1},{2}mi)", addrres.Latitude, addrres.Longitude, 50);
                        searchTearms.Filter = venueFilter;
                    }
                    else
                    {
                        // The state clause starts with a space so it can follow venueFilter and "and";
                        // when venueFilter is empty the filter keeps that leading space.
                        searchTearms.Filter = (venueFilter.Length > 0 ? venueFilter + " and" : venueFilter) + string.Format(" stateProvince/text/name eq '{0}'", selectedState.StateProvinceLongDesc);
                    }

                }
                else
                {
                    App.LocalEvents = true;
                    App.NationalEvents = false;
                    searchTearms.Filter = venueFilter;
                }

                var homeInfo = new HomeInfo
                {
                    Distance = 0,
                    Page = 1,
                    StateIndex = statevalue,
                    CategoryValue = 0,
                    StateName = stateName,
                    Q = autoSuggestion.Name
                };

                // AutoSelected is set before SearchTerm so that assigning the name below does not
                // start another suggestion lookup.
                AutoSelected = true;
                AutoSuggestEvent = new ObservableRangeCollection<AutoSuggestion>();
                IsAutoSuggestion = false;
                SearchTerm = autoSuggestion.Name;
                // The page push is queued on the UI thread, with the selected icon reset to 0 just
                // before it.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    App.SelectedIconValue = 0;
                    await Application.Current.MainPage.Navigation.PushAsync(new HomePage(searchTearms, homeInfo));
                });
            }
            catch (Exception e)
            {
                LogManager.Savelog(e.StackTrace, e.Message);
            }
        }

        /// <summary>
        /// Builds the same request as GoToEvents for a suggestion but returns it in a
        /// FacebookRedirection instead of navigating; it skips the connectivity check, and with a
        /// state selected it always uses the state-name filter, never the nearby filter.
        /// </summary>
        public FacebookRedirection GoToEventsByFacebook(AutoSuggestion autoSuggestion)
        {
            FacebookRedirection facebookRedirection = new FacebookRedirection();
            try
            {
                searchTearms = new UrlParameter();
                searchTearms.Q = autoSuggestion.Name;
                searchTearms.PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents);
                searchTearms.Page = 1;
                searchTearms.Sort = "date/datetime";
                var venueFilter = string.Empty;

                if (autoSuggestion.SearchBY == 2)
                {
                    searchTearms.PerformerFilter = string.Format("id eq {0}", autoSuggestion.Id);
                }
                else if (autoSuggestion.SearchBY == 3)
                {
                    venueFilter = string.Format("venue/id eq {0}", autoSuggestion.Id);
                }

                var stateName = string.Empty;
                var statevalue = 0;
                if (SelectedState != null)
                {
                    App.LocalEvents = true;
                    App.NationalEvents = true;
                    stateName = selectedState.StateProvinceLongDesc;
                    statevalue = selectedState.StateProvinceID - 1;
                    searchTearms.Filter = (venueFilter.Length > 0 ? venueFilter + " and" : venueFilter) + string.Format(" stateProvince/text/name eq '{0}'", selectedState.StateProvinceLongDesc);
                }
                else
                {
                    App.LocalEvents = true;
                    App.NationalEvents = false;
                    searchTearms.Filter = venueFilter;
                }

                var homeInfo = new HomeInfo
                {
                    Distance = 0,
                    Page = 1,
                    StateIndex = statevalue,
                    CategoryValue = 0,
                    StateName = stateName,
                    Q = autoSuggestion.Name
                };

                AutoSelected = true;
                AutoSuggestEvent = new ObservableRangeCollection<AutoSuggestion>();
                IsAutoSuggestion = false;
                SearchTerm = autoSuggestion.Name;
                facebookRedirection.HomeInfo = homeInfo;
                facebookRedirection.UrlParameter = searchTearms;
                App.SelectedIconValue = 0;
            }
            catch (Exception e)
            {
                // On an exception the returned object keeps only what was set on it before the
                // failure.
                LogManager.Savelog(e.StackTrace, e.Message);
            }
            return facebookRedirection;
        }

        /// <summary>
        /// Free-text search used by SearchCommand when no state is selected; with a state it would
        /// filter only by state name, and without one Filter is left unset.
        /// </summary>
        void GoToEvents(string value)
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                    return;
                }

                searchTearms = new UrlParameter();
                searchTearms.Q = value;
                searchTearms.PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents);
                searchTearms.Page = 1;
                searchTearms.Sort = "date/datetime";
                var stateName = string.Empty;
                var statevalue = 0;
                if (SelectedState != null)
                {
                    App.LocalEvents = true;
                    App.NationalEvents = true;
                    stateName = selectedState.StateProvinceLongDesc;
                    statevalue = selectedState.StateProvinceID - 1;
                    searchTearms.Filter = string.Format("stateProvince/text/name eq '{0}'", selectedState.StateProvinceLongDesc);
                }
                else
                {
                    App.LocalEvents = true;
                    App.NationalEvents = false;
                }

                var homeInfo = new HomeInfo
                {
                    Distance = 0,
                    Page = 1,
                    StateIndex = statevalue,
                    CategoryValue = 0,
                    StateName = stateName,
                    Q = value
                };

                AutoSelected = true;
                AutoSuggestEvent = new ObservableRangeCollection<AutoSuggestion>();
                IsAutoSuggestion = false;
                // AutoSelected is already true here, so this assignment does not start a
                // suggestion lookup.
                SearchTerm = value;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    App.SelectedIconValue = 0;
                    await Application.Current.MainPage.Navigation.PushAsync(new HomePage(searchTearms, homeInfo));
                });
            }
            catch (Exception e)
            {
                LogManager.Savelog(e.StackTrace, e.Message);
            }
        }

        /// <summary>
        /// Current suggestion list; replaced with a new empty collection whenever a search
        /// navigates.
        /// </summary>
        public ObservableRangeCollection<AutoSuggestion> AutoSuggestEvent
        {
            get => suggestedEvents;
            set
            {
                if (Equals(AutoSuggestEvent, value))
                {
                    return;
                }

                SetProperty(ref suggestedEvents, value);
                OnPropertyChanged(nameof(AutoSuggestEvent));
            }
        }

        /// <summary>
        /// Set to "sports" by the constructor; the other category image properties follow the same
        /// pattern.
        /// </summary>
        public string SportsImage
        {
            get => sportsImage;
            set
            {
                if (string.Equals(sportsImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                sportsImage = value;
                OnPropertyChanged(nameof(SportsImage));
            }
        }

        public string ConcertsImage
        {
            get => concertsImage;
            set
            {
                if (string.Equals(concertsImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                concertsImage = value;
                OnPropertyChanged(nameof(ConcertsImage));
            }
        }

        public string TheatreImage
        {
            get => theatreImage;
            set
            {
                if (string.Equals(theatreImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                theatreImage = value;
                OnPropertyChanged(nameof(TheatreImage));
            }
        }

        public string FamilyImage
        {
            get => familyImage;
            set
            {
                if (string.Equals(familyImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                familyImage = value;
                OnPropertyChanged(nameof(FamilyImage));
            }
        }

        public bool IsTapped
        {
            get { return isTapped; }
            set
            {
                if (isTapped == value)
                {
                    return;
                }

                isTapped = value;
                OnPropertyChanged(nameof(IsTapped));
            }
        }

        /// <summary>
        /// Also raises a change for OpenAdvanceFilterCommand, whose getter builds a new Command on
        /// every read, so bound views get a fresh command.
        /// </summary>
        public bool IsOpenAdvanceFilter
        {
            get { return isOpenAdvanceFilter; }
            set
            {
                if (isOpenAdvanceFilter == value)
                {
                    return;
                }

                isOpenAdvanceFilter = value;
                OnPropertyChanged(nameof(OpenAdvanceFilterCommand));
                OnPropertyChanged(nameof(IsOpenAdvanceFilter));
            }
        }

        /// <summary>
        /// Flips the panel state, then passes the new value to OpenAdvanceFilter, which sets it
        /// again and raises one more change notification.
        /// </summary>
        public Command OpenAdvanceFilterCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsOpenAdvanceFilter = IsOpenAdvanceFilter == false;
                    OpenAdvanceFilter(IsOpenAdvanceFilter);
                });
            }
        }
        /// <summary>
        /// Used by OnApplyFilter to close the panel before navigating.
        /// </summary>
        void OpenAdvanceFilter(bool isOpen)
        {
            IsOpenAdvanceFilter = isOpen;
            OnPropertyChanged(nameof(IsOpenAdvanceFilter));
        }
        /// <summary>
        /// The parameter must be text of the form "id,path", e.g. "3,abc" gives CategoryValue 3 and
        /// the filter "startswith(defaultCategory/path, 'abc')"; national events are always off for
        /// this search.
        /// </summary>
        public Command OnTapCategories =>
            new Command(async (parameter) =>
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    // The alert is not awaited and no navigation happens.
                    Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                    return;
                }

                if (!IsTapped)
                {
                    // IsBusy is set here but not cleared in this command.
                    IsBusy = true;
                    App.SelectedIconValue = 0;
                    IsTapped = true;
                    var state = string.Empty;
                    var stateValue = 0;
                    var catValues = Convert.ToString(parameter).Split(',');
                    var value = Convert.ToInt16(catValues[0]);
                    App.LocalEvents = true;
                    App.NationalEvents = false;
                    searchTearms = new UrlParameter();
                    searchTearms.Q = "*";
                    searchTearms.Page = 1;
                    searchTearms.PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents);
                    searchTearms.Sort = "date/datetime";
                    searchTearms.CategoryFilter = string.Empty;
                    searchTearms.Filter = string.Format("startswith(defaultCategory/path, '{0}')", catValues[1]);
                    if (SelectedState != null)
                    {
                        stateValue = selectedState.StateProvinceID - 1;
                        state = selectedState.StateProvinceLongDesc;
                        // For the detected state the category filter stays and the nearby filter
                        // is added; for any other state the filter is replaced by the state name
                        // joined to the category clause.
                        if (defaultstateName == selectedState.StateProvinceShortDesc)
                        {
                            searchTearms.GeoFilter = string.Format("nearby({0},{1},{2}mi)", addrres.Latitude, addrres.Longitude, 50);
                        }
                        else
                        {
                            searchTearms.Filter = string.Format("stateProvince/text/name eq '{0}' and startswith(defaultCategory/path, '{1}')", selectedState.StateProvinceLongDesc, catValues[1]);
                        }
                    }

                    var homeInfo = new HomeInfo
                    {
                        Distance = 0,
                        Page = 1,
                        StateIndex = stateValue,
                        CategoryValue = value,
                        StateName = state,
                    };
                    await Application.Current.MainPage.Navigation.PushAsync(new HomePage(searchTearms, homeInfo));
                }
            });

        public bool IsReferalCodeAccept
        {

            get { return isReferalCodeAccept; }
            set
            {
                if (isReferalCodeAccept == value)
                {
                    return;
                }

                isReferalCodeAccept = value;
                OnPropertyChanged(nameof(IsReferalCodeAccept));
            }
        }

        /// <summary>
        /// Created once on first read and then reused; text shorter than two characters is ignored,
        /// and with no state selected the search goes through GoToEvents(string).
        /// </summary>
        public ICommand SearchCommand => searchCommand ?? (searchCommand = new Command<string>(async (string text) =>
        {
            if (text.Length >= 2)
            {
                if (selectedState != null)
                {

                    try
                    {

                        App.LocalEvents = true;
                        App.NationalEvents = true;
                        var catvalue = 0;

                        searchTearms = new UrlParameter();
                        searchTearms.Page = 1;
                        searchTearms.PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents);
                        searchTearms.Sort = "date/datetime";
                        searchTearms.Q = text;
                        searchTearms.CategoryFilter = string.Empty;

                        // Same state rule as the other paths: the detected state searches within
                        // 50 miles, any other state by its long name.
                        if (defaultstateName == selectedState.StateProvinceShortDesc)
                        {
                            searchTearms.GeoFilter = string.Format("nearby({0},{1},{2}mi)", addrres.Latitude, addrres.Longitude, 50);
                        }
                        else
                        {
                            searchTearms.Filter = string.Format("stateProvince/text/name eq '{0}'", selectedState.StateProvinceLongDesc);
                        }

                        // Connectivity is checked only after the parameters are built; when
                        // offline nothing is navigated to.
                        if (!CrossConnectivity.Current.IsConnected)
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                            return;
                        }

                        // Unlike the other paths, Distance here is 50 to match the nearby radius.
                        var homeInfo = new HomeInfo
                        {
                            Distance = 50,
                            Page = 1,
                            StateIndex = selectedState.StateProvinceID - 1,
                            CategoryValue = catvalue,
                            Q = text,
                            StateName = selectedState.StateProvinceLongDesc
                        };

                        await Application.Current.MainPage.Navigation.PushAsync(new HomePage(searchTearms, homeInfo));
                    }
                    catch (Exception e)
                    {
                        LogManager.Savelog(e.StackTrace, e.Message);
                        IsBusy = false;
                    }
                }
                else
                {
                    GoToEvents(text);
                }
            }
        }));

        public List<Category> CategoryList
        {
            get { return categoryList; }
            set
            {
                if (Equals(categoryList, value))
                {
                    return;
                }

                categoryList = value;
                OnPropertyChanged(nameof(CategoryList));
            }
        }

        public Category SelectedCategory
        {
            get { return selectedCategory; }
            set
            {
                if (Equals(selectedCategory, value))
                {
                    return;
                }

                selectedCategory = value;
                OnPropertyChanged(nameof(SelectedCategory));
            }
        }

        /// <summary>
        /// Passed on to HomePage through HomeInfo only; neither price range is added to the filter
        /// built in this class.
        /// </summary>
        public string MaxPriceRange
        {
            get { return maxPriceRange; }
            set
            {
                if (string.Equals(maxPriceRange, value, StringComparison.Ordinal))
                {
                    return;
                }

                maxPriceRange = value;
                OnPropertyChanged(nameof(MaxPriceRange));
            }
        }

        public string MinPriceRange
        {
            get { return minPriceRange; }
            set
            {
                if (string.Equals(minPriceRange, value, StringComparison.Ordinal))
                {
                    return;
                }

                minPriceRange = value;
                OnPropertyChanged(nameof(MinPriceRange));
            }
        }

        /// <summary>
        /// Applies the advanced filter: searches every event ("*") in the date range, optionally
        /// narrowed by state and by a category with id 1 or more, then closes the panel and
        /// navigates.
        /// </summary>
        public Command OnApplyFilter =>
            new Command(async () =>
            {
                try
                {
                    var catvalue = 0;
                    var stateValue = 0;
                    var stateName = string.Empty;

                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                        return;
                    }

                    // Clearing the search box sets it to an empty string, which is shorter than
                    // two characters, so no lookup starts.
                    SearchTerm = string.Empty;

                    searchTearms = new UrlParameter();
                    searchTearms.Q = "*";
                    searchTearms.Page = 1;
                    searchTearms.PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents);
                    // The nearby filter is cleared, so this path uses the state name even for the
                    // detected state.
                    searchTearms.GeoFilter = string.Empty;
                    searchTearms.CategoryFilter = string.Empty;
                    // Dates are written in ISO form with a literal Z suffix, but local time is
                    // formatted as-is and not converted to UTC. The end date is included whole.
                    var date = string.Format(" and date/datetime ge {0} and date/datetime le {1}", StartDate.ToString("yyyy-MM-ddTHH\\:mm\\:ssZ"), EndDate.ToString("yyyy-MM-ddT23\\:59\\:59Z"));

                    if (SelectedState != null)
                    {
                        stateValue = selectedState.StateProvinceID - 1;
                        stateName = SelectedState.StateProvinceLongDesc;
                        searchTearms.Filter = string.Format("stateProvince/text/name eq '{0}'", SelectedState.StateProvinceLongDesc) + date;
                    }
                    else
                    {
                        // Without a state, removing the leading " and" leaves the date clause,
                        // e.g. " date/datetime ge <start> and date/datetime le <end>", still with
                        // its leading space.
                        searchTearms.Filter = date.Substring(" and".Length);
                    }

                    if (SelectedCategory != null)
                    {
                        // CategoryId has the form "id,path"; an id below 1, e.g. "0,x", leaves the
                        // state and date filter from above in place.
                        var categoryId = SelectedCategory.CategoryId.Split(',');
                        catvalue = Convert.ToInt32(categoryId[0]);
                        // For a category id of 1 or more, the category filter (with the state's
                        // clause when a state is selected) replaces the one built above.
                        if (catvalue >= 1 && SelectedState != null)
                        {
                            searchTearms.Filter = string.Format("stateProvince/text/name eq '{0}' and startswith(defaultCategory/path, '{1}')", SelectedState.StateProvinceLongDesc, categoryId[1]) + date;
                        }
                        else if (catvalue >= 1)
                        {
                            searchTearms.Filter = string.Format("startswith(defaultCategory/path, '{0}')", categoryId[1]) + date;
                        }
                    }

                    OpenAdvanceFilter(false);

                    var homeInfo = new HomeInfo
                    {
                        Distance = 0,
                        Page = 1,
                        StateIndex = stateValue,
                        CategoryValue = catvalue,
                        StateName = stateName,
                        StartDate = StartDate,
                        EndDate = EndDate,
                        SelectedCategory = SelectedCategory ?? new Category(),
                        MaxPriceRange = MaxPriceRange,
                        MinPriceRange = MinPriceRange
                    };

                    // Local events are on and national events off for every filtered search, with
                    // or without a state.
                    App.LocalEvents = true;
                    App.NationalEvents = false;
                    await Application.Current.MainPage.Navigation.PushAsync(new HomePage(searchTearms, homeInfo));

                }
                catch (Exception e)
                {
                    LogManager.Savelog(e.StackTrace, e.Message);
                }
            });

        /// <summary>
        /// Opens the discount tickets page; when offline it shows an alert, not awaited, and stays
        /// on this page.
        /// </summary>
        public Command DiscountTicketsCommand => new Command(async () =>
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                return;
            }

            await Application.Current.MainPage.Navigation.PushAsync(new DiscountTicketsPage());
        });
    }
}
