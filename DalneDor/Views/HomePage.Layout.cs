/*
 * Builds the events page entirely in code and binds every control to one view model, which holds
 * the search, filter, tab and list state. Search text, picker choices, price and date ranges, and
 * tab taps flow to the view model through bindings and commands. The view model's flags decide
 * which parts show: the suggestion panel, the main content, the event list or the no-record
 * message, and the loading overlay. A separate routine compares the installed Android version with
 * the server and prompts for an update.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalneDor.Models;
using DalneDor.Popup;
using DalneDor.Views;
using DalneDor.ViewModels;
using DalneDor.Helpers;
using DalneDor.CustomView;
using DalneDor.Controles;
using YesOrNoPopup = DalneDor.Popup.YesOrNoPopup;
using Xamarin.Essentials;

namespace DalneDor.Views
{
    public partial class HomePage : ContentPage
    {
        private HomePageViewModel vm;
        private MainApp AppHeader;
        private SearchEntry SearchBar;
        private ListView suggestedList;
        private Frame frameSports;
        private Frame frameConcerts;
        private Frame frameTheater;
        private Frame frameFamily;
        private ListView EventList;

        public HomePage()
        {
            InitializeComponent();
        }

        public HomePage(string page, string titleDescription)
        {
            InitializeComponent();
        }

        public HomePage(string page, string titleDescription,string search,string date,string city,string buyzip) : this()
        {
        }

        public HomePage(string page, string titleDescription, string search, string date, string city, string buyzip,string groupId) : this()
        {
        }

        public HomePage(string page, string titleDescription, string search, string date, string city, string buyzip, string sport, string concert, string theater, string family) : this()
        {
        }

        public HomePage(string page, string titleDescription, string search, string date, string city, string buyzip, string sport, string concert, string theater, string family,string groupId) : this()
        {
        }

        /// <summary>
        /// Chaining to this() builds the layout and creates vm first, so the data loads into the
        /// model the controls are already bound to.
        /// </summary>
        public HomePage(ListAll Data) : this()
        {
            if (vm != null)
                vm.LoadData(Data);
        }

        /// <summary>
        /// vm and the resource dictionary must exist first, because the binding context and the
        /// converters fetched from the resources below depend on them.
        /// </summary>
        private void InitializeComponent()
        {
            vm = new HomePageViewModel();

            var labelFilterHeader = new Style(typeof(Label));
            labelFilterHeader.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            var labelDeSelected = new Style(typeof(Label));
            labelDeSelected.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });

            var resources = new ResourceDictionary();
            resources.Add("LabelFilterHeader", labelFilterHeader);
            resources.Add("LableDeSelected", labelDeSelected);
            resources.Add("focus", new LabelFocus());
            resources.Add("boolConvt", new BoolConveter());
            Resources = resources;

            NavigationPage.SetHasNavigationBar(this, false);
            Title = "Events";
            BindingContext = vm;
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0) : default(Thickness);

            var focusConverter = (IValueConverter)resources["focus"];
            var boolConverter = (IValueConverter)resources["boolConvt"];
            var tabColor = Color.FromHex("#22555C");
            var listColor = Color.FromHex("#E5E5E5");

            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            AppHeader = new MainApp();
            Grid.SetRow(AppHeader, 0);
            mainGrid.Children.Add(AppHeader);

            // Search box
            var searchLayout = new StackLayout { Padding = new Thickness(0, 5, 0, 0) };
            Grid.SetRow(searchLayout, 1);
            SearchBar = new SearchEntry
            {
                Margin = new Thickness(15, 2, 15, 0),
                FontSize = 14,
                HeightRequest = 40,
                Placeholder = "Artist, Team,  Venue or City",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            SearchBar.SetBinding(Xamarin.Forms.SearchBar.SearchCommandParameterProperty, new Binding("Text", source: SearchBar));
            SearchBar.SetBinding(Xamarin.Forms.SearchBar.SearchCommandProperty, new Binding("SearchCommand", BindingMode.TwoWay));
            SearchBar.TextChanged += SearchBar_TextChanged;
            SearchBar.Focused += onSearchBoxFocus;
            SearchBar.SetBinding(Xamarin.Forms.SearchBar.TextProperty, new Binding("SearchTerm", BindingMode.TwoWay));
            searchLayout.Children.Add(SearchBar);
            mainGrid.Children.Add(searchLayout);

            // Suggestions
            var suggestionHost = new StackLayout { Padding = new Thickness(0) };
            Grid.SetRow(suggestionHost, 2);
            var suggestionPanel = new StackLayout { HeightRequest = 300, BackgroundColor = Color.White };
            suggestionPanel.SetBinding(VisualElement.IsVisibleProperty, "IsAutoSuggestion");
            suggestedList = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default
            };
            suggestedList.SetBinding(ListView.SelectedItemProperty, "SelectedName");
            suggestedList.SetBinding(ListView.ItemsSourceProperty, "AutoSuggestEvent");
            suggestedList.ItemTemplate = CreateSuggestionTemplate();
            suggestionPanel.Children.Add(suggestedList);
            suggestionHost.Children.Add(suggestionPanel);
            mainGrid.Children.Add(suggestionHost);

            var contentGrid = new Grid { Margin = new Thickness(0, 3, 0, 0), RowSpacing = 0 };
            contentGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAutoSuggestion", converter: boolConverter));
            Grid.SetRow(contentGrid, 3);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Location and dates
            var locationLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(locationLayout, 0);
            var locationGrid = new Grid();
            locationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            locationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.5, GridUnitType.Star) });
            locationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.5, GridUnitType.Star) });

            var locationPicker = new FilterPicker
            {
                WidthRequest = 200,
                FontAttributes = FontAttributes.Bold,
                FontSize = 13,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Title = "Select Location"
            };
            locationPicker.SetValue(FilterPicker.ImageProperty, "downarrow");
            Grid.SetRow(locationPicker, 0);
            Grid.SetColumn(locationPicker, 0);
            locationPicker.SetBinding(Picker.ItemsSourceProperty, "StateList");
            locationPicker.SetBinding(Picker.SelectedItemProperty, "SelectedState");
            locationPicker.ItemDisplayBinding = new Binding("StateProvinceLongDesc");
            locationGrid.Children.Add(locationPicker);

            var datesFrame = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                Margin = new Thickness(5, 0, 5, 0),
                CornerRadius = 10
            };
            Grid.SetRow(datesFrame, 0);
            Grid.SetColumn(datesFrame, 1);
            var datesLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var datesTap = new TapGestureRecognizer();
            datesTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenAdvanceFilterCommand");
            datesLayout.GestureRecognizers.Add(datesTap);
            datesLayout.Children.Add(new BoxView
            {
                WidthRequest = 1,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Gray
            });
            datesLayout.Children.Add(new Label
            {
                FontSize = 12,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = "All Dates"
            });
            datesFrame.Content = datesLayout;
            locationGrid.Children.Add(datesFrame);
            locationLayout.Children.Add(locationGrid);
            contentGrid.Children.Add(locationLayout);

            // Category tabs
            var tabBar = new StackLayout { BackgroundColor = tabColor, Margin = new Thickness(0, 3, 0, 0) };
            Grid.SetRow(tabBar, 1);
            var tabLayout = new StackLayout
            {
                Padding = new Thickness(5, 0, 5, -1),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var tabGrid = new Grid();
            tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });

            frameSports = CreateTab("SPORTS", 0, "IsSportsVisible");
            tabGrid.Children.Add(frameSports);
            frameConcerts = CreateTab("CONCERTS", 1, "IsConcertsVisible");
            tabGrid.Children.Add(frameConcerts);
            frameTheater = CreateTab("THEATER", 2, "IsTheatreVisible");
            tabGrid.Children.Add(frameTheater);
            frameFamily = CreateTab("FAMILY", 3, "IsFamilyVisible");
            tabGrid.Children.Add(frameFamily);

            tabGrid.Children.Add(CreateTabTap(0, "1,.1859.1988"));
            tabGrid.Children.Add(CreateTabTap(1, "2,.1859.1986."));
            tabGrid.Children.Add(CreateTabTap(2, "3,.1859.1989."));
            tabGrid.Children.Add(CreateTabTap(3, "4,.1859.1987."));

            tabLayout.Children.Add(tabGrid);
            tabBar.Children.Add(tabLayout);
            contentGrid.Children.Add(tabBar);

            // Filter and events
            var listLayout = new StackLayout { BackgroundColor = listColor };
            Grid.SetRow(listLayout, 2);
            var listGrid = new Grid { RowSpacing = 0 };
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var filterToggle = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(filterToggle, 0);
            var filterTap = new TapGestureRecognizer();
            filterTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenAdvanceFilterCommand");
            filterToggle.GestureRecognizers.Add(filterTap);
            var filterImage = new Image
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, -8, 0, 0),
                Aspect = Aspect.AspectFit,
                HeightRequest = 35,
                WidthRequest = 35
            };
            filterImage.SetBinding(VisualElement.RotationProperty, "ImageRotation");
            filterImage.SetBinding(Image.SourceProperty, "FilterImageSource");
            filterToggle.Children.Add(filterImage);
            filterToggle.Children.Add(new Label
            {
                Margin = new Thickness(-5, 0, 5, 0),
                TextColor = Color.Black,
                Text = "Filter Results"
            });
            listGrid.Children.Add(filterToggle);

            var filterLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, -4, 5, 0)
            };
            Grid.SetRow(filterLayout, 1);
            filterLayout.SetBinding(VisualElement.IsVisibleProperty, "IsOpenAdvanceFilter");
            var filterGrid = new Grid();
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.2, GridUnitType.Star) });
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.4, GridUnitType.Star) });
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.4, GridUnitType.Star) });

            filterGrid.Children.Add(CreateFilterHeader("State", 0));
            var statePicker = CreateFilterPicker(0, "-- select state --");
            statePicker.SetBinding(Picker.ItemsSourceProperty, "StateList");
            statePicker.SetBinding(Picker.SelectedItemProperty, "SelectedState");
            statePicker.ItemDisplayBinding = new Binding("StateProvinceLongDesc");
            filterGrid.Children.Add(statePicker);

            filterGrid.Children.Add(CreateFilterHeader("Category", 1));
            var categoryPicker = CreateFilterPicker(1, "-- select category --");
            categoryPicker.SetBinding(Picker.SelectedItemProperty, "SelectedCategory");
            categoryPicker.SetBinding(Picker.ItemsSourceProperty, "CategoryList");
            categoryPicker.ItemDisplayBinding = new Binding("CategoryName");
            filterGrid.Children.Add(categoryPicker);

            filterGrid.Children.Add(CreateFilterHeader("Price", 2));
            var minPrice = new CustomEntry
            {
                HeightRequest = 40,
                Keyboard = Keyboard.Numeric,
                Placeholder = "$0",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            minPrice.SetBinding(Entry.TextProperty, "MinPriceRange");
            var maxPrice = new CustomEntry
            {
                HeightRequest = 40,
                Keyboard = Keyboard.Numeric,
                Placeholder = "$20",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            maxPrice.SetBinding(Entry.TextProperty, "MaxPriceRange");
            filterGrid.Children.Add(CreateRange(2, minPrice, maxPrice));

            filterGrid.Children.Add(CreateFilterHeader("Date", 3));
            var startDate = new CustomDatePicker
            {
                HeightRequest = 40,
                Format = "MM/dd/yy",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            startDate.SetBinding(DatePicker.DateProperty, "StartDate");
            startDate.SetBinding(DatePicker.MinimumDateProperty, "CurentDate");
            var endDate = new CustomDatePicker
            {
                HeightRequest = 40,
                Format = "MM/dd/yy",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            endDate.SetBinding(DatePicker.DateProperty, "EndDate");
            endDate.SetBinding(DatePicker.MinimumDateProperty, "StartDate");
            filterGrid.Children.Add(CreateRange(3, startDate, endDate));

            var applyButton = new Button
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "APPLY FILTER",
                HeightRequest = 30,
                TextColor = Color.White,
                BackgroundColor = tabColor
            };
            applyButton.SetValue(Button.BorderRadiusProperty, 10);
            applyButton.SetBinding(Button.CommandProperty, "OnApplyFilter");
            Grid.SetRow(applyButton, 4);
            Grid.SetColumnSpan(applyButton, 3);
            filterGrid.Children.Add(applyButton);

            filterLayout.Children.Add(filterGrid);
            listGrid.Children.Add(filterLayout);

            var eventLayout = new StackLayout { Margin = new Thickness(0, 0, 0, 2) };
            Grid.SetRow(eventLayout, 2);
            EventList = new ListView
            {
                BackgroundColor = listColor,
                Margin = new Thickness(0, 5, 0, 8),
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                GroupDisplayBinding = new Binding("GroupName")
            };
            EventList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNoRecordFound", converter: boolConverter));
            EventList.SetBinding(ListView.SelectedItemProperty, "SelectedEvents");
            EventList.SetBinding(ListView.ItemsSourceProperty, "GroupEventsList");
            EventList.GroupHeaderTemplate = CreateGroupHeaderTemplate();
            EventList.ItemTemplate = new DataTemplate(LoadEventTemplate);
            eventLayout.Children.Add(EventList);
            listGrid.Children.Add(eventLayout);

            // No records
            var noRecordLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 2)
            };
            noRecordLayout.SetBinding(VisualElement.IsVisibleProperty, "IsNoRecordFound");
            Grid.SetRow(noRecordLayout, 2);
            var noRecordHost = new StackLayout { HeightRequest = 400 };
            var noRecordContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var noRecordLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 14
            };
            noRecordLabel.SetBinding(Label.TextProperty, "NoRecordFoundMessage");
            noRecordContent.Children.Add(noRecordLabel);

            var helplineLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var helplineTap = new TapGestureRecognizer();
            helplineTap.SetBinding(TapGestureRecognizer.CommandProperty, "HelplineCommand");
            helplineLayout.GestureRecognizers.Add(helplineTap);
            helplineLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = "(555) 010-0100",
                TextColor = Color.Blue
            });
            helplineLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = Color.Blue });
            noRecordContent.Children.Add(helplineLayout);
            noRecordHost.Children.Add(noRecordContent);
            noRecordLayout.Children.Add(noRecordHost);
            listGrid.Children.Add(noRecordLayout);

            listLayout.Children.Add(listGrid);
            contentGrid.Children.Add(listLayout);
            mainGrid.Children.Add(contentGrid);

            var rootGrid = new Grid();
            rootGrid.Children.Add(mainGrid);
            var loader = new ActivityLoader();
            loader.SetBinding(ActivityLoader.IsVisibleAndIsRunningProperty, "IsLoading");
            rootGrid.Children.Add(loader);
            Content = rootGrid;

            Frame CreateTab(string text, int column, string selectedPath)
            {
                var label = new Label
                {
                    Text = text,
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                label.SetBinding(Label.TextColorProperty, new Binding(selectedPath, converter: focusConverter));
                var frame = new Frame
                {
                    HeightRequest = 35,
                    IsClippedToBounds = true,
                    HasShadow = false,
                    Padding = new Thickness(0),
                    BackgroundColor = tabColor,
                    Content = label
                };
                Grid.SetColumn(frame, column);
                return frame;
            }

            ContentView CreateTabTap(int column, string parameter)
            {
                var view = new ContentView { BackgroundColor = Color.Transparent };
                Grid.SetColumn(view, column);
                var tap = new TapGestureRecognizer { CommandParameter = parameter };
                tap.SetBinding(TapGestureRecognizer.CommandProperty, "TabTappedCommand");
                view.GestureRecognizers.Add(tap);
                return view;
            }

            Label CreateFilterHeader(string text, int row)
            {
                var label = new Label
                {
                    Style = (Style)resources["LabelFilterHeader"],
                    Text = text,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                return label;
            }

            FilterPicker CreateFilterPicker(int row, string title)
            {
                var picker = new FilterPicker
                {
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Title = title
                };
                picker.SetValue(FilterPicker.BorderStyleProperty, FilterPicker.PickerBorderStyle.RoundedRect);
                picker.SetValue(FilterPicker.ImageProperty, "downarrow");
                Grid.SetColumn(picker, 1);
                Grid.SetColumnSpan(picker, 2);
                Grid.SetRow(picker, row);
                return picker;
            }

            StackLayout CreateRange(int row, View start, View end)
            {
                var grid = new Grid { ColumnSpacing = 0 };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.45, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(.45, GridUnitType.Star) });
                Grid.SetColumn(start, 0);
                grid.Children.Add(start);
                var dash = new BoxView
                {
                    BackgroundColor = Color.Black,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 10,
                    HeightRequest = 2,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(dash, 1);
                grid.Children.Add(dash);
                Grid.SetColumn(end, 2);
                grid.Children.Add(end);

                var layout = new StackLayout();
                Grid.SetRow(layout, row);
                Grid.SetColumn(layout, 1);
                Grid.SetColumnSpan(layout, 2);
                layout.Children.Add(grid);
                return layout;
            }
        }

        private async void CheckAppVersion()
        {
            // An exception escaping an async void method reaches no caller, so it is sent to crash
            // analytics here instead.
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    var currentVersion = VersionTracking.CurrentVersion;
                    // An empty or null version skips the server check.
                    if (!string.IsNullOrEmpty(currentVersion))
                    {
                        var serverStatus = await Helpers.ConnectionHelper.CheckVersion(currentVersion);
                        switch (serverStatus)
                        {
                            case ConnectionStatus.Success:
                                break;
                            // Informative makes the update optional and starts it only on Yes,
                            // while ServerError shows an alert with just Close.
                            case ConnectionStatus.Informative:
                                if (await ShowYesNoAlert("New version is available, Do you want to update?", "APP UPDATE!!", "Yes", "No")) DependencyService.Get<DependencyInjection.IApplicationUpdate>().ApplicationUpdate();
                                break;
                            case ConnectionStatus.ServerError:
                                await DisplayAlert("App Update!!", "New version available, need to upgrade", "Close");
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.CrashAnalytics.TrackCrashes(ex);
            }
        }
    }
}
