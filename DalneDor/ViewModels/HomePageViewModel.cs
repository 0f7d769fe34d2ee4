/*
 * Drives the home page's event search: it holds the search text, chosen state, category, date and
 * price filters, turns them into catalog query parameters, and loads and groups the matching
 * events. Each user action (typing and picking a suggestion, a category tab, the advance filter, a
 * typed search, or a plain list-all) fills the shared paramterInfo object and sets the static
 * App.LocalEvents and App.NationalEvents flags before calling SetParameterInfo. SetParameterInfo
 * runs GetEvents once or twice, and GetEvents appends each mapped and price-filtered result to
 * EventsList. SetParameterInfo then splits EventsList into local and national groups by comparing
 * each event's state with the stateName field. That field is written by SelectedState and by the
 * search paths, so grouping depends on which one ran last. MessagingCenter messages tell the page
 * when to redraw the tabs, unfocus the search bar and clear the suggestion selection.
 */
using Plugin.Connectivity;
using MvvmHelpers;
using DalneDor.Common;
using DalneDor.Helpers;
using DalneDor.Models;
using DalneDor.Services;
using DalneDor.Services.Response;
using DalneDor.SQLLiteTable;
using DalneDor.Views;
using Newtonsoft.Json;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalneDor.ViewModels
{
    public class HomePageViewModel : BaseViewModel
    {
        #region Private Member.
        private ObservableRangeCollection<Events> eventsList;
        private ObservableRangeCollection<GroupEvents> groupEventsList;
        private DateTime startDate;
        private DateTime endDate;
        private ObservableRangeCollection<States> stateList;
        private ObservableRangeCollection<AutoSuggestion> suggestedEvents;
        private List<Category> categoryList;
        private bool isSportVisible;
        private bool isConcertVisible;
        private bool isFamilyVisible;
        private bool isTheatreVisible;
        private bool isLoading;
        private bool isAutoSuggestion;
        private string searchTerm;
        /// <summary>
        /// The GeoFilter of the last query passed to SetParameterInfo; SearchCommand sends it again
        /// when the chosen state is the one the page opened with.
        /// </summary>
        private string nearMeEvents;
        private string noRecordFoundMessage = string.Empty;
        /// <summary>
        /// State name used for the local/national split and for the history row; written by
        /// SelectedState, SelectedName, SetSuggestedEventParameter and TabTappedCommand.
        /// </summary>
        private string stateName;
        private int deafultState;
        private bool isOpenAdvanceFilter = true;
        /// <summary>
        /// Image name shown on the filter toggle; this is the value the property starts with.
        /// </summary>
        private string filterImageSource = "drop_up";
        private int page;
        private States selectedState;
        private AutoSuggestion selectedName;
        private Category category;
        private string maxPriceRange;
        private string minPriceRange;
        private List<AutoSuggestion> recenltyViewEvents;
        private double imageRotation;
        private bool isTapped;
        /// <summary>
        /// While true, SearchTerm skips the suggestion lookup, so writing a picked suggestion's
        /// name into the box does not start another request.
        /// </summary>
        private bool isSelect;
        /// <summary>
        /// Query object shared by every search path; most paths replace it, but OnApplyFilter edits
        /// the existing one in place.
        /// </summary>
        private UrlParameter paramterInfo;
        /// <summary>
        /// Counts every change of SelectedState, the first one included; TabTappedCommand checks
        /// whether it is above 1.
        /// </summary>
        private int statePickerCount;
        private HomeInfo homeInfo;
        private ICommand searchCommand;
        private Command penidngFindTicketCommand;
        private Services.RootObject result;
        private bool isClicked;
        private bool isNoRecordFound;
        /// <summary>
        /// Copy of the last query SetParameterInfo ran, taken before any national rewrite;
        /// LoadEventList runs it again.
        /// </summary>
        private UrlParameter lastQuery;
        #endregion

       
        #region Constructor.

        public HomePageViewModel()
        {
            this.IsAutoSuggestion = false;
            // Starts empty so OnApplyFilter can fill it even when no search has run yet.
            this.paramterInfo = new UrlParameter();
            // States and categories load here, before the page reads them.
            this.GetStates();
            // CategoryList has to be filled before HomeInfo is set, because the HomeInfo setter
            // looks the selected category up in it.
            this.GetCategoryList();
        }
        #endregion.
        #region Properties.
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
        /// Fills StateList from USStateList; on an exception it logs and returns whatever StateList
        /// held before, which is null when called from the constructor.
        /// </summary>
        ObservableRangeCollection<States> GetStates()
        {
            try
            {
                USStateList usState = new USStateList();
                StateList = new ObservableRangeCollection<States>(usState.StatesList);
            }
            catch (Exception ex)
            {

                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            return StateList;
        }
        public bool IsTapped
        {
            get => isTapped;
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

        public bool IsSelected
        {
            get => isSelect;
            set
            {
                if (isSelect == value)
                {
                    return;
                }
                isSelect = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsSportsVisible
        {
            get
            {
                return this.isSportVisible;
            }

            set
            {
                if (this.isSportVisible == value)
                    return;
                this.isSportVisible = value;
                this.OnPropertyChanged(nameof(IsSportsVisible));
            }
        }

        public bool IsConcertsVisible
        {
            get
            {
                return this.isConcertVisible;
            }

            set
            {
                if (this.isConcertVisible == value)
                    return;
                this.isConcertVisible = value;
                this.OnPropertyChanged(nameof(IsConcertsVisible));
            }
        }
        public bool IsFamilyVisible
        {
            get
            {
                return this.isFamilyVisible;
            }

            set
            {
                if (this.isFamilyVisible == value)
                    return;

                this.isFamilyVisible = value;
                this.OnPropertyChanged(nameof(IsFamilyVisible));
            }
        }

        public bool IsTheatreVisible
        {
            get
            {
                return this.isTheatreVisible;
            }

            set
            {
                if (this.isTheatreVisible == value)
                    return;

                this.isTheatreVisible = value;
                this.OnPropertyChanged(nameof(IsTheatreVisible));
            }
        }

        public bool IsOpenAdvanceFilter
        {
            get => isOpenAdvanceFilter;
            set
            {
                if (isOpenAdvanceFilter == value)
                {
                    return;
                }
                isOpenAdvanceFilter = value;
                // OpenAdvanceFilterCommand's getter returns a new Command on each read, so raising
                // a change for it makes bindings fetch a fresh one.
                OnPropertyChanged(nameof(OpenAdvanceFilterCommand));
                OnPropertyChanged(nameof(IsOpenAdvanceFilter));
            }
        }

        public string FilterImageSource
        {
            get
            {
                return this.filterImageSource;
            }

            set
            {
                if (string.Equals(this.filterImageSource, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.filterImageSource = value;
                this.OnPropertyChanged(nameof(FilterImageSource));
            }
        }
        public double ImageRotation
        {
            get => imageRotation;
            set
            {
                if (imageRotation == value)
                {
                    return;
                }
                imageRotation = value;
                OnPropertyChanged(nameof(ImageRotation));
            }
        }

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
                this.OnPropertyChanged(nameof(IsAutoSuggestion));
            }
        }
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                if (isLoading == value)
                {
                    return;
                }
                isLoading = value;
                this.OnPropertyChanged(nameof(IsLoading));
            }
        }
        /// <summary>
        /// Picker index taken from HomeInfo.StateIndex.
        /// </summary>
        public int DeafultState
        {
            get
            {
                return this.deafultState;
            }

            set
            {
                if (this.deafultState == value)
                {
                    return;
                }

                SetProperty(ref this.deafultState, value);
                OnPropertyChanged(nameof(this.DeafultState));
            }
        }

        public Category SelectedCategory
        {
            get
            {
                return this.category;
            }
            set
            {
                if (Equals(this.category, value))
                {
                    return;
                }
                this.category = value;
                OnPropertyChanged(nameof(SelectedCategory));
            }
        }

        /// <summary>
        /// Setting a non-null HomeInfo copies its state index, dates, price range and category into
        /// the filter properties in one step.
        /// </summary>
        public HomeInfo HomeInfo
        {
            get
            {
                return this.homeInfo;
            }

            set
            {
                if (Equals(this.homeInfo, value))
                {
                    return;
                }
                this.homeInfo = value;
                OnPropertyChanged(nameof(HomeInfo));
                if (value != null)
                {
                    this.DeafultState = value.StateIndex;
                    // StartDate must be set before EndDate, because the StartDate setter resets
                    // EndDate to 30 days later and would otherwise overwrite the saved end date.
                    this.StartDate = value.StartDate;
                    this.EndDate = value.EndDate;
                    this.MaxPriceRange = value.MaxPriceRange;
                    this.MinPriceRange = value.MinPriceRange;

                    // Throws if two categories share the id.
                    this.SelectedCategory = this.CategoryList.SingleOrDefault(_ => _.CategoryId.Equals(value.SelectedCategory?.CategoryId));
                }

                // Raised even when value is null and SelectedCategory is left as it was.
                this.OnPropertyChanged(nameof(SelectedCategory));
            }
        }

       

        public string SearchTerm
        {
            get => this.searchTerm;
            set
            {
                if (string.Equals(this.searchTerm, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.searchTerm = value;
                OnPropertyChanged(nameof(SearchTerm));
                // Suggestions are asked for only at two or more characters; e.g. "a" fetches
                // nothing, "ab" starts a request.
                if (value.Length >= 2 && !this.IsSelected)
                {
                    this.GetSuggestedEvents(value);
                }
            }
        }
        public int CurrentPage
        {
            get => page;
            set
            {
                if (page == value)
                {
                    return;
                }

                SetProperty(ref page, value);
                OnPropertyChanged(nameof(CurrentPage));
            }
        }
        /// <summary>
        /// Read again from the clock on every get and never raises a change, so a binding sees the
        /// time of its last read.
        /// </summary>
        public DateTime CurentDate
        {
            get => DateTime.Now;
        }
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
                // Every new start date moves the end date to 30 days after it, so a saved or
                // picked end date has to be set after the start date.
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

        public string MaxPriceRange
        {
            get => this.maxPriceRange;
            set
            {
                if (string.Equals(this.maxPriceRange, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.maxPriceRange = value;
                OnPropertyChanged(nameof(MaxPriceRange));
            }
        }

        public string MinPriceRange
        {
            get => this.minPriceRange;
            set
            {
                if (string.Equals(this.minPriceRange, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.minPriceRange = value;
                OnPropertyChanged(nameof(MinPriceRange));
            }
        }

        public ObservableRangeCollection<AutoSuggestion> AutoSuggestEvent
        {
            get => suggestedEvents;
            set
            {
                if (Equals(this.AutoSuggestEvent, value))
                {
                    return;
                }

                SetProperty(ref suggestedEvents, value);
                OnPropertyChanged(nameof(this.AutoSuggestEvent));
            }
        }
        /// <summary>
        /// Asks the suggest endpoint for up to 50 performers and 20 venues, and no events or
        /// cities. SearchBY is tagged 2 for performers and 3 for venues, and
        /// SetSuggestedEventParameter depends on those codes. The method is async void, so callers
        /// cannot await it and a fast typist can get overlapping requests; only the answer for the
        /// text still in the box is shown.
        /// </summary>
        async void GetSuggestedEvents(string suggestedText)
        {
            try
            {
                BaseServiceForAPI parserService = new BaseServiceForAPI();
                using (var client = parserService.GetClientService())
                {
                    AutoSuggestionParameter parameter = new AutoSuggestionParameter
                    {
                        q = suggestedText,
                        EventsRequested = 0,
                        PerformersRequested = 50,
                        VenuesRequested = 20,
                        CitiesRequested = 0
                    };
                    StringBuilder parameterInfo = new StringBuilder();
                    parameterInfo.Append(TicketAppResource.CatalogURL + "suggest?");
                    parameterInfo.Append(string.Format("q={0}", System.Web.HttpUtility.UrlEncode(parameter.q)));
                    parameterInfo.Append(string.Format("&eventsRequested={0}", parameter.EventsRequested));
                    parameterInfo.Append(string.Format("&performersRequested={0}", parameter.PerformersRequested));
                    parameterInfo.Append(string.Format("&venuesRequested={0}", parameter.VenuesRequested));
                    parameterInfo.Append(string.Format("&citiesRequested={0}", parameter.CitiesRequested));
                    // The typed text is encoded, so a "+", "&" or "#" in it is sent as typed.
                    var uri = new Uri(parameterInfo.ToString());
                    HttpResponseMessage response = await client.GetAsync(uri);
                    if (response != null && response.IsSuccessStatusCode && response.Content != null)
                    {
                        Services.Response.RootObject event_ = JsonConvert.DeserializeObject<Services.Response.RootObject>(await response.Content.ReadAsStringAsync());
                        if (event_.performers!=null)
                        {
                            // Each performer is tagged 2 and each venue 3; Distinct and Union
                            // compare with AutoSuggestion's own equality.
                            List<AutoSuggestion> performers = event_.performers.results.Select(x => new AutoSuggestion { Name = x.name, SearchBY = 2, Id = x.id }).Distinct().ToList();
                            List<AutoSuggestion> venues = event_.venues.results.Select(x => new AutoSuggestion { Name = x.name, SearchBY = 3, Id = x.id }).Distinct().ToList();
                            var results = performers.Union(venues).Distinct();
                            // The comparison is ordinal: a response for "ab" is dropped once the
                            // box reads "abc" or "Ab".
                            if (!string.Equals(suggestedText, this.SearchTerm, StringComparison.Ordinal))
                            {
                                return;
                            }
                            AutoSuggestEvent = new ObservableRangeCollection<AutoSuggestion>(results);
                            // The suggestion popup opens only when at least one name came back.
                            if (AutoSuggestEvent.Count > 0)
                            {
                                IsAutoSuggestion = true;
                            }
                            else
                            {
                                IsAutoSuggestion = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while fetching or reading the response hides the popup.
                IsAutoSuggestion = false;
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }
        public AutoSuggestion SelectedName
        {
            get => selectedName;
            set
            {
                if (Equals(this.selectedName, value))
                {
                    return;
                }
                // A null value, as when the list's selection is cleared, is ignored.
                if (value != null)
                {
                    this.IsSelected = true;
                    this.SearchTerm = value.Name;
                    this.IsAutoSuggestion = false;
                    // Code 0 falls to the default case, so every tab highlight is turned off for a
                    // name search.
                    SetTabColor(0);
                    // The change is raised only when a state is chosen. Once the pick is handled
                    // the field and the list's selection are cleared, so the same suggestion can
                    // be picked again.
                    if (this.SelectedState!=null)
                    {
                        selectedName = value;
                    OnPropertyChanged(nameof(SelectedName));
                    stateName = this.SelectedState.StateProvinceLongDesc;
                }
               
                    MessagingCenter.Send(this, "UnFocusedSearhBar");
                    // SetSuggestedEventParameter is not awaited; its work runs until its first
                    // real await before the next two lines.
                    SetSuggestedEventParameter(value);
                    selectedName = null;
                    MessagingCenter.Send(this, "ClearSuggestedListItem");

                }

            }
        }
        async void SetSuggestedEventParameter(AutoSuggestion value)
        {
            try
            {
                EventsHistoryDB eventsHistoryDB = new EventsHistoryDB();
                // Allows suggestion lookups again now that the picked name has been written into
                // SearchTerm.
                IsSelected = false;
                // The history row is written only when IsEventNotViewed returns true for this name,
                // and Settings.IsNewSerchedEvent is set in the same branch.
                if (eventsHistoryDB.IsEventNotViewed(value.Name))
                {
                    Settings.IsNewSerchedEvent = true;
                    eventsHistoryDB.AddViewEventsHitsory(new ViewEventsHistory { SelectedText = value.Name, StateName = stateName, SearchBy = value.SearchBY, Id = value.Id });
                }
                // Page 1, sorted by date, with the picked name as the text query.
                paramterInfo = new UrlParameter() { Q = value.Name, PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents), Page = 1, Sort = "date/datetime" };

                string venueFilter = string.Empty;
                // Only codes 2 and 3 add an id filter; other codes, such as those of history or
                // event-name entries, leave just the name query.
                if (value.SearchBY == 2)
                {
                    paramterInfo.PerformerFilter = string.Format("id eq {0}",value.Id);
                }
                else if (value.SearchBY == 3)
                {
                    venueFilter = string.Format("venue/id eq {0}",value.Id);
                }
                // With a state, both passes run: the state's own events first, then those outside
                // it.
                if (this.SelectedState != null)
                {
                    App.LocalEvents = true;
                    App.NationalEvents = true;
                    stateName = this.SelectedState.StateProvinceLongDesc;
                    // For a venue this gives "venue/id eq 7 and stateProvince/text/name eq 'X'".
                    // For a performer, venueFilter is empty and the filter starts with a space.
                    paramterInfo.Filter = (venueFilter.Length > 0 ? venueFilter + " and" : venueFilter) + string.Format(" stateProvince/text/name eq '{0}'", this.SelectedState.StateProvinceLongDesc);

                }
                else
                {
                    // Without a state only one pass runs, and grouping compares against whatever
                    // stateName was last set to.
                    App.LocalEvents = true;
                    App.NationalEvents = false;
                    paramterInfo.Filter = venueFilter;
                }
                 await SetParameterInfo(paramterInfo);
               
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }
        public void HideAutoSuggestedEntry()
        {
            this.IsAutoSuggestion = false;
        }

        /// <summary>
        /// 1 shows sports, 2 concerts, 3 theatre and 4 family; any other value, null included,
        /// clears all four.
        /// </summary>
        public void SetTabColor(int? value)
        {
            switch (value)
            {
                case 1:
                    this.IsSportsVisible = true;
                    this.IsConcertsVisible = this.IsFamilyVisible = this.IsTheatreVisible = false;
                    break;
                case 2:
                    this.IsConcertsVisible = true;
                    this.IsSportsVisible = this.IsFamilyVisible = this.IsTheatreVisible = false;
                    break;
                case 3:
                    this.IsTheatreVisible = true;
                    this.IsSportsVisible = this.IsFamilyVisible = this.IsConcertsVisible = false;
                    break;
                case 4:
                    this.IsFamilyVisible = true;
                    this.IsSportsVisible = this.IsTheatreVisible = this.IsConcertsVisible = false;
                    break;
                default:
                    this.IsSportsVisible = this.IsFamilyVisible = this.IsTheatreVisible = this.IsConcertsVisible = false;
                    break;
            }
            // Sent on every call, even when no flag changed, so the page always redraws the tab
            // frame.
            MessagingCenter.Send(this, "UpdateFrameLayout");
        }
        public List<Category> CategoryList
        {
            get => categoryList;
            set
            {
                if (Equals(this.categoryList, value))
                {
                    return;
                }

                SetProperty(ref categoryList, value);
                OnPropertyChanged(nameof(this.CategoryList));
            }
        }
        void GetCategoryList()
        {
            this.CategoryList = DalneDor.Common.AutoSuggestedText.GetCategoryList();
        }

        public Command TabTappedCommand
        {
            get {
                // The getter builds a new Command on each read; the tap parameter is "index,path",
                // e.g. "2,P" highlights tab 2 and filters on category path P.
                return new Command(async parameter =>
                {
                    try
                    {
                        // The connectivity check comes first, so an offline tap changes no search
                        // state.
                        if (!CrossConnectivity.Current.IsConnected)
                        {
                            await App.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                            return;
                        }
                        paramterInfo = new UrlParameter();
                        // An empty term is below the two-character limit, so clearing it starts no
                        // suggestion lookup.
                        SearchTerm = string.Empty;
                        string[] values = Convert.ToString(parameter).Split(',');
                        // A parameter with no comma throws on values[1]; the catch logs it and no
                        // search runs.
                        var index = Convert.ToInt16(values[0]);
                        SetTabColor(index);
                        this.CurrentPage = 1;
                        paramterInfo.Q = "*";
                        paramterInfo.PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents);
                        // Opening a tab closes the advance filter panel and turns its arrow back
                        // to 0 degrees.
                        this.OpenAdvanceFilter(false);
                        // A tab lists only its category, so no national pass runs.
                        App.LocalEvents = true;
                        App.NationalEvents = false;
                        
                        if (this.SelectedState == null)
                        {
                            /*In case multiple country scenario*/
                            if (this.statePickerCount > 1)
                            {
                                paramterInfo.GeoFilter = string.Empty;
                                paramterInfo.Filter = string.Empty;
                            }
                            else
                            {
                                paramterInfo.Filter = string.Empty;
                            }
                            // Index 4 and the other tabs send the same Filter; only the other tabs
                            // also set CategoryFilter to empty.
                            if (index == 4)
                            {
                                paramterInfo.Filter = string.Format("startswith(defaultCategory/path, '{0}')", values[1]);
                                await SetParameterInfo(paramterInfo);
                            }
                            else
                            {
                                paramterInfo.CategoryFilter = string.Empty;
                                paramterInfo.Filter = string.Format("startswith(defaultCategory/path, '{0}')", values[1]);
                                await SetParameterInfo(paramterInfo);
                            }



                        }
                        else
                        {
                            stateName = this.SelectedState.StateProvinceLongDesc;
                            if (this.statePickerCount > 1)
                            {
                                paramterInfo.GeoFilter = string.Empty;
                                paramterInfo.Filter = string.Format("stateProvince/text/name eq '{0}'", stateName);
                            }
                            else
                            {
                                paramterInfo.Filter = string.Format("stateProvince/text/name eq '{0}'", stateName);
                            }
                            if (index == 4)
                            {
                                // With state X and path P this gives "stateProvince/text/name eq
                                // 'X' and startswith(defaultCategory/path, 'P')", replacing the
                                // state-only filter set just above.
                                paramterInfo.Filter = string.Format("stateProvince/text/name eq '{0}' and startswith(defaultCategory/path, '{1}')", stateName, values[1]);
                                await SetParameterInfo(paramterInfo);
                            }
                            else
                            {
                                paramterInfo.CategoryFilter = string.Empty;
                                paramterInfo.Filter = string.Format("stateProvince/text/name eq '{0}' and startswith(defaultCategory/path, '{1}')", stateName, values[1]);
                                await SetParameterInfo(paramterInfo);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.Savelog(ex.StackTrace, ex.Message);
                    }
                });
                   
              
            }
        }
        public Command OpenAdvanceFilterCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Flips the flag; OpenAdvanceFilter then sets the arrow to match.
                    this.IsOpenAdvanceFilter = this.IsOpenAdvanceFilter ? false : true;
                    this.OpenAdvanceFilter(this.IsOpenAdvanceFilter);
                });
            }
        }

        void OpenAdvanceFilter(bool isOpen)
        {
            this.IsOpenAdvanceFilter = isOpen;
            // The arrow turns 180 degrees while the panel is open and back to 0 when closed.
            this.ImageRotation = this.IsOpenAdvanceFilter == true ? 180 : 0;
            // The setters skip unchanged values, so these raise the changes anyway and bindings
            // re-read both.
            this.OnPropertyChanged(nameof(this.IsOpenAdvanceFilter));
            this.OnPropertyChanged(nameof(this.ImageRotation));
        }
        public void RecentViewEvents()
        {
            this.recenltyViewEvents = new List<AutoSuggestion>();
            EventsHistoryDB eventsHistoryDB = new EventsHistoryDB();
            // Newest first: history rows are ordered by HistoryID, highest first.
            var recentlyViewed = eventsHistoryDB.GetRecentlyViewEvents().OrderByDescending(x => x.HistoryID);
           
            if (recentlyViewed!=null)
            {
               this.recenltyViewEvents = recentlyViewed.Select(x => new AutoSuggestion { Name = x.SelectedText, SearchBY = x.SearchBy, Id = x.Id }).ToList();
            }
            // The history is shown through the same list and popup as the typed suggestions.
            this.AutoSuggestEvent = new ObservableRangeCollection<AutoSuggestion>(this.recenltyViewEvents);
            if (AutoSuggestEvent.Count == 0)
            {
                IsAutoSuggestion = false;
            }
            else
            {
                IsAutoSuggestion = true;
            }
        }

        public ObservableRangeCollection<GroupEvents> GroupEventsList
        {
            get => groupEventsList;
            set
            {
                if (Equals(groupEventsList, value))
                {
                    return;
                }

                SetProperty(ref groupEventsList, value);
                OnPropertyChanged(nameof(GroupEventsList));
            }
        }
        public States SelectedState
        {
            get => this.selectedState;
            set
            {
                if (Equals(this.selectedState, value))
                {
                    return;
                }
                this.selectedState = value;
                // Keeps stateName in step with the picker, so the grouping in SetParameterInfo
                // uses the newly chosen state.
                stateName = value.StateProvinceLongDesc;
                this.statePickerCount++;
                OnPropertyChanged(nameof(SelectedState));
            }
        }
        /// <summary>
        /// Clears EventsList, then loads it in up to two passes. Pass one uses the caller's filter.
        /// If App.NationalEvents is set, pass two turns urlParameter.Filter's state clause into
        /// "state ne stateName" and clears GeoFilter, so the caller's object is changed after this
        /// returns.
        /// Nothing is fetched unless App.LocalEvents is true.
        /// </summary>
        public async Task SetParameterInfo(UrlParameter urlParameter)
        {
            // EventsList is replaced before the flag check, so the list is emptied even when
            // nothing is fetched.
            EventsList = new ObservableRangeCollection<Events>();
            try
            {
                if (App.LocalEvents)
                {
                    this.IsLoading = true;
                    // A copy, since the national pass below rewrites the filter; only the advance
                    // filter adds a date clause.
                    lastQuery = JsonConvert.DeserializeObject<UrlParameter>(JsonConvert.SerializeObject(urlParameter));
                    // Only OnApplyFilter builds a filter with "date/datetime ge", so this flag
                    // marks advance-filter searches.
                    App.AppEvent.HasAdvanceFilter = urlParameter.Filter?.Contains("date/datetime ge") == true;
                    nearMeEvents = urlParameter.GeoFilter;
                    await GetEvents(urlParameter);
                    if (App.NationalEvents)
                    {
                        // Only the state clause turns to "ne"; a venue, category or date clause
                        // of the first pass stays. A radius search had no state clause.
                        var nationalFilter = string.Format("stateProvince/text/name ne '{0}'", this.stateName);
                        // E.g. "venue/id eq 7 and stateProvince/text/name eq 'X'" becomes
                        // "venue/id eq 7 and stateProvince/text/name ne 'X'"; an empty filter
                        // becomes just the ne clause; any other filter gets " and " plus the ne
                        // clause. The replacement uses stateName, not the name found in the
                        // clause.
                        urlParameter.Filter = urlParameter.Filter?.Contains("stateProvince/text/name eq") == true
                            ? System.Text.RegularExpressions.Regex.Replace(urlParameter.Filter, "stateProvince/text/name eq '[^']*'", nationalFilter)
                            : string.IsNullOrWhiteSpace(urlParameter.Filter) ? nationalFilter : urlParameter.Filter + " and " + nationalFilter;
                        urlParameter.GeoFilter = string.Empty;
                        await GetEvents(urlParameter);
                    }

                    // Both passes have appended to EventsList by now; grouping is done once over
                    // the whole list.
                    if (EventsList.Count != 0)
                    {
                        NoRecordFoundMessage = string.Empty;
                        GroupEvents localEvents = new GroupEvents("Local Events") { };
                        // Local means an event's StateName equals stateName exactly; national is
                        // every other event, so every event lands in exactly one group.
                        localEvents.AddRange(EventsList.Where(obj => obj.StateName == stateName), NotifyCollectionChangedAction.Add);
                        GroupEvents nationalevents = new GroupEvents("National Events") { };
                        nationalevents.AddRange(EventsList.Where(obj => obj.StateName != stateName), NotifyCollectionChangedAction.Add);

                        // Only non-empty groups are added, local first; because the two groups
                        // split a non-empty list, GroupEventsList is always replaced here.
                        if (localEvents.Count > 0 && nationalevents.Count > 0)
                        {
                            ObservableRangeCollection<GroupEvents> events = new ObservableRangeCollection<GroupEvents>();
                            events.Add(localEvents);
                            events.Add(nationalevents);
                            this.GroupEventsList = events;

                        }
                        else if (localEvents.Count > 0)
                        {
                            ObservableRangeCollection<GroupEvents> events = new ObservableRangeCollection<GroupEvents>();
                            events.Add(localEvents);
                            this.GroupEventsList = events;

                        }
                        else if (nationalevents.Count > 0)
                        {
                            ObservableRangeCollection<GroupEvents> events = new ObservableRangeCollection<GroupEvents>();
                            events.Add(nationalevents);
                            this.GroupEventsList = events;

                        }
                    }
                    else
                    {
                        // The old groups are cleared in place, and setting the message also turns
                        // IsNoRecordFound on.
                        GroupEventsList?.Clear();
                        NoRecordFoundMessage = "No listing found. Please call";
                    }
                    // Any popup left open is closed once a search finishes.
                    this.IsAutoSuggestion = false;
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            // Runs after success or a logged exception, so the loading indicator is always turned
            // off.
            this.IsLoading = false;
           
        }

        public ObservableRangeCollection<Events> EventsList
        {
            get => eventsList;
            set
            {
                if (Equals(eventsList, value))
                {
                    return;
                }

                SetProperty(ref eventsList, value);
                OnPropertyChanged(nameof(EventsList));
            }
        }

       
        public async Task GetEvents(UrlParameter parameter)
        {
            try
            {
                result = new Services.RootObject();
                BaseServiceForAPI parserService = new BaseServiceForAPI();
                // BuildParameter.UrlParameter turns the query object into the request address.
                var uri = new Uri(BuildParameter.UrlParameter(parameter));
                HttpResponseMessage response = await parserService.GetClientService().GetAsync(uri);
                if (response != null && response.IsSuccessStatusCode && response.Content != null)
                {
                    Services.RootObject event_ = JsonConvert.DeserializeObject<Services.RootObject>(await response.Content.ReadAsStringAsync());

                    // A response with no results adds nothing, so events from an earlier pass stay
                    // in the list.
                    if (event_.results != null && event_.results.Count > 0)
                    {
                        // Events are sorted by date within this pass; a second pass is appended
                        // after the first, not merged into it.
                        var events = event_.results.Select(x => new Events
                        {
                            Name = x.text.name,
                            ID = x.id.ToString(),
                            City = x.city.text.name,
                            StateProvince = x.stateProvince.text.abbr,
                            Venue = x.venue.text.name,
                            DisplayDate = x.date.datetime,
                            StateName = x.stateProvince.text.name,
                            EventDescriptions = x.city.text.name + ", " + x.stateProvince.text.abbr,
                            VenueName = x.venue.text.name,
                            RemaningTicket = x._metadata.ticketCount,
                            LowPrice = x.lowPrice == null ? "" : x.lowPrice.text.formatted,
                            DefaultCategory = x.defaultCategory,
                            price = x.lowPrice != null ? x.lowPrice.value : 0,
                            WeekDay = x.date.datetime.ToString("ddd"),
                            Day = x.date.datetime.ToString("dd MMM"),
                            Time = x.date.datetime.ToString("h:mm tt")
                        }).OrderBy(x => x.DisplayDate).ToList();

                        // The price filter applies only when both bounds are set; e.g. min "20"
                        // and max "50" keeps prices 20 to 50 inclusive, and any event with no low
                        // price (price 0) drops out whenever min is above 0.
                        if (!string.IsNullOrEmpty(this.MinPriceRange) && !string.IsNullOrEmpty(this.MaxPriceRange))
                        {
                            // Convert.ToDecimal reads the text with the current culture; text that
                            // is not a number throws, the catch logs it and this pass adds
                            // nothing.
                            decimal minPrice = Convert.ToDecimal(this.MinPriceRange);
                            decimal maxPrice = Convert.ToDecimal(this.MaxPriceRange);
                            if (events != null && events.Count > 0)
                            {
                                events = events.Where(x => x.price >= minPrice && x.price <= maxPrice).ToList();
                            }
                        }
                        // Appends to the list SetParameterInfo created, so both passes of one
                        // search collect in the same list.
                        this.EventsList.AddRange(events, NotifyCollectionChangedAction.Add);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
                // GroupEventsList is null until the first successful grouping.
                this.GroupEventsList?.Clear();
            }
        }
        

        public bool IsClicked
        {
            get => isClicked;
            set
            {
                if (isClicked == value)
                {
                    return;
                }
                isClicked = value;
                
                OnPropertyChanged(nameof(IsClicked));
            }
        }
        public Command OnApplyFilter
        {
            get
            {
                // Builds a date-bounded search from the panel's state, category and dates, reusing
                // the shared paramterInfo.
                return new Command(async() =>
                {
                    try
                    {
                        if (!CrossConnectivity.Current.IsConnected)
                        {
                            await App.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                            return;
                        }
                        SearchTerm = string.Empty;
                        // Fields not set here, such as Sort or PerformerFilter, keep whatever the
                        // previous search left in paramterInfo.
                        paramterInfo.Q = "*";
                        paramterInfo.Page = 1;
                        paramterInfo.PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents);
                        paramterInfo.GeoFilter = string.Empty;
                        paramterInfo.CategoryFilter = string.Empty;
                        // Dates are formatted with a literal Z and are not converted to UTC, so
                        // local times are sent as if they were UTC. The end date is included whole.
                        var dateParameter = string.Format(" and date/datetime ge {0} and date/datetime le {1}", this.StartDate.ToString("yyyy-MM-ddTHH\\:mm\\:ssZ"), this.EndDate.ToString("yyyy-MM-ddT23\\:59\\:59Z"));
                        this.CurrentPage = 1;
                        if (this.SelectedState != null)
                        {
                           
                            paramterInfo.Filter = string.Format("stateProvince/text/name eq '{0}'", this.SelectedState.StateProvinceLongDesc) + dateParameter;
                        }
                        else
                        {
                            // With no state, the leading " and" has to go.
                            paramterInfo.Filter = dateParameter.Substring(" and".Length);
                        }
                        // A chosen category with index 1 or more replaces the filter built above;
                        // a lower index keeps the state and date filter.
                        if (SelectedCategory != null)
                        {
                            // CategoryId has the same "index,path" shape as the tab parameter.
                            string[] values = SelectedCategory.CategoryId.Split(',');
                            var index = Convert.ToInt32(values[0]);
                            // The highlighted tab follows the chosen category.
                            SetTabColor(index);
                            if (index >= 1 && SelectedState != null)
                            {
                                // With state X and path P: "stateProvince/text/name eq 'X' and
                                // startswith(defaultCategory/path, 'P') and date/datetime ge … and
                                // date/datetime le …".
                                paramterInfo.Filter = string.Format("stateProvince/text/name eq '{0}' and startswith(defaultCategory/path, '{1}')", this.SelectedState.StateProvinceLongDesc, values[1]) + dateParameter;
                            }
                            else if (index >= 1)
                            {
                                paramterInfo.Filter = string.Format("startswith(defaultCategory/path, '{0}')", values[1]) + dateParameter;
                            }
                        }
                        this.OpenAdvanceFilter(false);
                        // Only one pass runs; App.LocalEvents is not set here, so this search
                        // relies on an earlier search having left it true.
                        App.NationalEvents = false;
                        await SetParameterInfo(paramterInfo);
                       
                    }
                    catch (Exception ex)
                    {
                        LogManager.Savelog(ex.StackTrace, ex.Message);
                    }
                });
            }
        }

        public Events SelectedEvents
        {
            set
            {
                // Binding a null value, as when the list selection clears, does nothing.
                if (value != null)
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        // The alert is not awaited; the setter returns while it is still showing.
                        App.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                        return;
                    }

                    // Pushing runs on the main thread, since a property setter can be called from
                    // anywhere.
                    Device.BeginInvokeOnMainThread(async () => await App.Current.MainPage.Navigation.PushAsync(new MapUrlPage(value, 2)));
                }
                
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                // The command is built once and kept in searchCommand, unlike the other commands,
                // which are rebuilt on each read.
                return this.searchCommand ?? (this.searchCommand = new Command<string>(async (text) =>
                {
                    // Null text or fewer than two characters starts no search.
                    if (text?.Length >= 2)
                    {
                        paramterInfo = new UrlParameter { Page = 1, PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents), Sort = "date/datetime", Q = text, CategoryFilter = string.Empty };
                        // Without a state the App flags are left as the last search set them, and
                        // no state or geo filter is added.
                        if (selectedState != null)
                        {
                            App.LocalEvents = true;
                            App.NationalEvents = true;
                            // A geo filter remembered from the last SetParameterInfo call is the
                            // radius taken for the state the page opened with; any other state is
                            // searched by name.
                            if (string.IsNullOrEmpty(this.nearMeEvents) || this.HomeInfo?.StateName != this.selectedState.StateProvinceLongDesc)
                            {
                                paramterInfo.Filter = string.Format("stateProvince/text/name eq '{0}'", this.selectedState.StateProvinceLongDesc);
                            }
                            else
                            {
                                paramterInfo.GeoFilter = nearMeEvents;
                            }
                            
                        }
                        // The popup is closed before the search starts, so it does not cover the
                        // loading list.
                        this.IsAutoSuggestion = false;
                        await SetParameterInfo(paramterInfo);
                    }
                }));
            }
        }

       public string NoRecordFoundMessage
        {
            get => noRecordFoundMessage;
            set
            {
                if (string.Equals(noRecordFoundMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                noRecordFoundMessage = value;
                // IsNoRecordFound follows the message: set for any text, cleared for null or
                // empty.
                if (string.IsNullOrEmpty(value))
                {
                    IsNoRecordFound = false;
                }
                else
                {
                    IsNoRecordFound = true;
                }
                // Raised here as well, so the view re-reads the flag along with the new message.
                OnPropertyChanged(nameof(IsNoRecordFound));
                OnPropertyChanged(nameof(NoRecordFoundMessage));
            }
        }

        public bool IsNoRecordFound
        {
            get => isNoRecordFound;
            set
            {
                if (isNoRecordFound == value)
                {
                    return;
                }
                isNoRecordFound = value;

                OnPropertyChanged(nameof(IsNoRecordFound));
            }
        }
        public Command HelplineCommand
        {
            get
            {
                // Dials a fixed helpline number through the platform's IPhoneCall service.
                return new Command(() => {
                    
              DependencyService.Get<IPhoneCall>().MakeACall("5550100100");
            });
            }
        }

        /// <summary>
        /// Set when the home page was left through a menu; its next appearance then loads the
        /// list again instead of keeping the shown events.
        /// </summary>
        public bool IsMenuTappedFromHome { get; set; }

        public string FilledFilterImage => "drop_up_filled";

        /// <summary>
        /// Image name taken from Utility.DropUpArrow.
        /// </summary>
        public string DefaultFilterImage => Utility.DropUpArrow;

        /// <summary>
        /// Lists all events ("*"), date-sorted from page 1, without a state.
        /// </summary>
        public async void LoadData(ListAll data)
        {
            App.LocalEvents = true;
            App.NationalEvents = false;
            // Replaces the shared query, so a later OnApplyFilter starts from this plain list-all
            // query.
            paramterInfo = new UrlParameter { Q = "*", Page = 1, PerPage = Convert.ToInt16(TicketAppResource.PerPageEvents), Sort = "date/datetime" };
            await SetParameterInfo(paramterInfo);
        }

        /// <summary>
        /// Fills EventsList again after the page cleared it. With fromShownEvents the events come
        /// back from the groups on screen; otherwise, or when none are shown and reloadIfNone is
        /// set, the last query runs again (not while one is still running).
        /// </summary>
        public async void LoadEventList(bool fromShownEvents, bool reloadIfNone = false)
        {
            // With fromShownEvents and groups on screen, the grouped events are flattened back
            // into EventsList and no request is made.
            if (fromShownEvents && GroupEventsList?.Count > 0)
            {
                EventsList = new ObservableRangeCollection<Events>(GroupEventsList.SelectMany(x => x.Events));
                return;
            }

            // Cases: (true, false) with no groups returns; (true, true) with no groups reruns;
            // (false, any) reruns; every rerun needs a saved query and no load already running.
            if ((fromShownEvents && !reloadIfNone) || lastQuery == null || IsLoading)
            {
                return;
            }

            // SetParameterInfo copies lastQuery again before any national rewrite, so the saved
            // query keeps its first-pass form; the App flags used are the current ones.
            await SetParameterInfo(lastQuery);
        }

        /// <summary>
        /// Sends the recently viewed (watched) searches to the server when new ones were added.
        /// </summary>
        public void UpdateWatchList()
        {
            AccountManager.SaveRecentlyViewEvents();
        }

        /// <summary>
        /// Suggestions from the events already loaded: each event name that contains the text.
        /// </summary>
        public IEnumerable<AutoSuggestion> GetAutoSuggestEvent(string text)
        {
            // A case-insensitive substring match, e.g. "ball" matches "Big Ball Night"; empty text
            // matches every named event and null text throws.
            return EventsList.Where(x => x.Name != null && x.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(x => new AutoSuggestion { Name = x.Name, SearchBY = (int)SearchBy.EventName })
                .Distinct();
        }
        #endregion
    }
}
