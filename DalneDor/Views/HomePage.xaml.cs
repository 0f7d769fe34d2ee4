using DalneDor.Services;
using DalneDor.ViewModels;
using DalneDor.CustomView;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage(UrlParameter searchTearms, Models.HomeInfo homeInfo)
        {
            InitializeComponent();

            // The header gets its own view model; the rest of the page binds to vm, which is
            // created by InitializeComponent (HomePage.Layout.cs).
            AppHeader.BindingContext = new MainAppViewModel(true, new Thickness(0, 0, 5, 0));

            // The view model cannot reach page controls, so it asks for tab borders, list
            // selection and search focus through these messages. The subscriptions are never
            // removed in the shown code.
            MessagingCenter.Subscribe<HomePageViewModel>(this, "UpdateFrameLayout", (sender) =>
            {
                ChangeFrameLayout();
            });

            MessagingCenter.Subscribe<HomePageViewModel>(this, "ClearSuggestedListItem", (sender) =>
            {
                ClearSelectedItem();
            });

            MessagingCenter.Subscribe<HomePageViewModel>(this, "UnFocusedSearhBar", (sender) =>
            {
                SearchBar.Unfocus();
            });

            SearchBar.Unfocused += SearchBar_Unfocus;

            // These view model fields are set before the query parameters run, so SetParameterInfo
            // sees the incoming search term and home info.
            vm.IsSelected = true;
            vm.IsOpenAdvanceFilter = false;
            vm.SearchTerm = homeInfo.Q;
            vm.HomeInfo = homeInfo;

            // Execute query parameters
            Task.Run(async () =>
            {
                // Runs on a worker thread and is not awaited, so the constructor returns before
                // the tab color and parameters are applied.
                await ExecuteQueryParameter(searchTearms, homeInfo);
            });

            // Set selected state provice pin
            vm.SelectedState = vm.StateList.SingleOrDefault(x => x.StateProvinceLongDesc.Equals(homeInfo.StateName));
        }

        /// <summary>
        /// Execute the query paramters
        /// </summary>
        /// <param name="parameterInfo">The query parameters</param>
        /// <param name="homeInfo">The Home info.</param>
        /// <returns></returns>
        private async Task ExecuteQueryParameter(UrlParameter parameterInfo, Models.HomeInfo homeInfo)
        {
            // Set header color
            vm.SetTabColor(homeInfo.CategoryValue);

            // Set paramter
            await vm.SetParameterInfo(parameterInfo);
        }

        /// <summary>
        /// Handles the Unfocus event of the SearchBar control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FocusEventArgs"/> instance containing the event data.</param>
        private void SearchBar_Unfocus(object sender, FocusEventArgs e)
        {
            vm.HideAutoSuggestedEntry();
        }

        /// <summary>
        /// Runs every time the page shows again, so focus, tap and busy flags left over from a
        /// previous visit are reset here.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Remove focus from search bar
            SearchBar.Unfocus();

            // Reset the tapped state
            vm.IsTapped = false;

            vm.IsBusy = false;

            try
            {
                if (EventList != null)
                    EventList.SelectedItem = null;
                if(vm != null)
                {
                    if (vm.EventsList != null)
                        vm.EventsList.Clear();
                    vm.SelectedEvents = null;
                    vm.IsAutoSuggestion = false;
                    // Clears the previous list, selection and suggestion state first so a return
                    // to the page never shows stale rows or a stuck suggestion panel.
                    vm.LoadEventList(!vm.IsMenuTappedFromHome, true);

                    // Falls back to a plain reload when the first load leaves no groups, no
                    // events, or fewer than two events in total; the null check comes after the ?.
                    // checks, so a null list still reaches it.
                    if (vm.GroupEventsList?.Count == 0 || vm.GroupEventsList == null || vm.GroupEventsList?.SelectMany(y => y.Events).Count() == 0 || vm.GroupEventsList.SelectMany(y => y.Events).Count() < 2)
                        vm.LoadEventList(false);

                    vm.UpdateWatchList();

                    // The filled icon marks that an advanced filter is still applied app-wide.
                    vm.FilterImageSource = (App.AppEvent.HasAdvanceFilter) ? vm.FilledFilterImage : vm.DefaultFilterImage;
                }

                // Tracking must run before CheckAppVersion reads CurrentVersion.
                VersionTracking.Track();
                CheckAppVersion();
            }
            catch (Exception ex)
            {
                App.CrashAnalytics.TrackCrashes(ex);
            }
        }

        /// <summary>
        /// Asks a yes/no question; true when the user answers yes.
        /// </summary>
        private Task<bool> ShowYesNoAlert(string message, string title, string yes, string no)
        {
            return DisplayAlert(title, message, yes, no);
        }

        /// <summary>
        /// Changes the frame layout.
        /// </summary>
        public void ChangeFrameLayout()
        {
            // The visibility flags are checked in a fixed order: if more than one is true, the
            // first match (sports, then concerts, theater, family) gets the border.
            if (vm.IsSportsVisible)
            {
                // border around tab (sports)
                SelectedFrame(frameSports);

                // Every other tab is explicitly cleared so that only one frame ever shows the
                // selected style.
                DeSelectedFrame(frameConcerts);
                DeSelectedFrame(frameTheater);
                DeSelectedFrame(frameFamily);
            }
            else if (vm.IsConcertsVisible)
            {
                // border around tab (concerts)
                SelectedFrame(frameConcerts);

                DeSelectedFrame(frameSports);
                DeSelectedFrame(frameTheater);
                DeSelectedFrame(frameFamily);
            }
            else if (vm.IsTheatreVisible)
            {
                // border around tab (theater)
                SelectedFrame(frameTheater);

                DeSelectedFrame(frameSports);
                DeSelectedFrame(frameConcerts);
                DeSelectedFrame(frameFamily);
            }
            else if (vm.IsFamilyVisible)
            {
                // border around tab (family)
                SelectedFrame(frameFamily);

                DeSelectedFrame(frameSports);
                DeSelectedFrame(frameConcerts);
                DeSelectedFrame(frameTheater);
            }
            else
            {
                // no border the tab (all events)
                DeSelectedFrame(frameSports);
                // No category flag set means all events, so no tab is highlighted.
                DeSelectedFrame(frameConcerts);
                DeSelectedFrame(frameTheater);
                DeSelectedFrame(frameFamily);
            }
        }

        /// <summary>
        /// Apply the selected property of the frame
        /// </summary>
        /// <param name="frame">The selected frame.</param>
        private void SelectedFrame(Frame frame)
        {
            frame.HasShadow = true;
            frame.Padding = 5;
            frame.CornerRadius = 15;
            frame.BorderColor = Color.FromHex("#eacc6e");
        }

        /// <summary>
        /// Apply the deselect property of the frame
        /// </summary>
        /// <param name="frame">The deselected frame.</param>
        private void DeSelectedFrame(Frame frame)
        {
            // These values undo every property SelectedFrame sets, so a frame can switch between
            // the two styles any number of times.
            frame.HasShadow = false;
            frame.Padding = 0;
            frame.CornerRadius = 0;
            frame.BorderColor = Color.FromHex("#22555c");
        }

        /// <summary>
        /// Handles the Focused event of the SearchBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="focusChangedEventArgs">The <see cref="FocusEventArgs"/> instance containing the event data.</param>
        private void onSearchBoxFocus(object sender, FocusEventArgs focusChangedEventArgs)
        {
            vm.RecentViewEvents();

            try
            {
                // Refocusing reopens the panel only when text remains and earlier suggestions are
                // still held.
                if (!string.IsNullOrEmpty(SearchBar?.Text) && vm.AutoSuggestEvent != null && vm.AutoSuggestEvent.Count > 0)
                    vm.IsAutoSuggestion = true;
            }
            catch (Exception ex)
            {
                App.CrashAnalytics.TrackCrashes(ex);
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only a fully emptied box clears IsSelected; typing or partial deletion leaves it
            // unchanged.
            if (e.NewTextValue == string.Empty)
            {
                vm.IsSelected = false;
            }

            try
            {
                if(vm != null)
                {
                    // When the old text was empty (first keystroke or text set from the view
                    // model) nothing changes here; when the new text is empty the panel is hidden
                    // below.
                    if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue))
                    {
                        // Suggestions appear only from the third character; with one or two
                        // characters the panel is hidden.
                        vm.IsAutoSuggestion = e.NewTextValue.Length > 2 ? true : false;
                        vm.SelectedEvents = null;
                        if (vm.AutoSuggestEvent != null)
                            vm.AutoSuggestEvent.Clear();
                        // Suggestions are drawn only from events already loaded, so an empty event
                        // list gives an empty panel rather than a search.
                        if (e.NewTextValue.Length > 2 && vm.EventsList != null && vm.EventsList.Count > 0)
                            vm.AutoSuggestEvent = new MvvmHelpers.ObservableRangeCollection<Services.Response.AutoSuggestion>(vm.GetAutoSuggestEvent(e.NewTextValue));
                    }
                    else if (string.IsNullOrEmpty(e.NewTextValue))
                        vm.IsAutoSuggestion = false;
                }
            }
            catch (Exception ex)
            {
                App.CrashAnalytics.TrackCrashes(ex);
                // Hides the panel on any failure so the event list below becomes visible again.
                vm.IsAutoSuggestion = false;
            }
        }

        /// <summary>
        /// Clears the selected item.
        /// </summary>
        public void ClearSelectedItem()
        {
            // Clearing the selection lets the same suggestion be tapped again, since the list only
            // fires on a change of selection.
            suggestedList.SelectedItem = null;
        }

        protected override void OnDisappearing()
        {
            // Clear item selection
            EventList.SelectedItem = null;
            base.OnDisappearing();
        }
    }
}
