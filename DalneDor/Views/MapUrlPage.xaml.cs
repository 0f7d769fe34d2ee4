/*
 * Shows an event's map in a web view, building its address from the event ID, a ticket count,
 * stored device and user settings, and app-wide notification and promo values. The constructor
 * taking an event and a ticket count does this only when online. The parameterless constructor
 * first awaits the push-notification handling and builds the address only when App.EventId is set.
 * The busy flag set at construction is cleared once the web view finishes navigating. While the
 * page is visible, a connectivity handler warns when the connection drops, and the back button
 * asks before leaving.
 */
using System;
using DalneDor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalneDor.ViewModels;
using Plugin.Connectivity;
using DalneDor.Common;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapUrlPage : ContentPage
    {
        Events currentEvent;
        public Events Event
        {
            get => currentEvent;
            set
            {
                // Skips the change notification when the same event is assigned again.
                if (Equals(currentEvent, value)) return;
                currentEvent = value;
                OnPropertyChanged(nameof(Event));
            }
        }
        public MapUrlPage()
        {
            InitializeComponent();

            // Runs on the UI thread once construction is done, as it sets bound values; failures
            // are only logged.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await vm.OnPushNotificationReceived();
                    if (App.EventId != null)
                    {
                        // The alert's ticket count (two when it has none) and the signed-in
                        // user's email, as in the other constructor.
                        vm.MapUrl = $"{TicketAppResource.MapUrlPath}/{vm.Event.ID}/{App.NoOfTicket ?? "2"}?deviceId={Helpers.Settings.DeviceId}&emailId={Helpers.Settings.UserName}&showBubbleonMap={Helpers.Settings.IsShowBubbleOnMap}&notificationId={App.NotificationBunchId}&promoCode={App.Thanks25PromoCode}";
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }
            });
        }

        void Vm_eventMapUrlNavigation()
        {
        }

        public MapUrlPage(Events eventInfo, int numberOfTickets)
        {
            InitializeComponent();
            vm.IsBusy = true;
            Event = eventInfo;
            // When offline, neither the URL nor vm.Event is assigned, and IsBusy stays true.
            if (CrossConnectivity.Current.IsConnected)
            {
                string emailId = Helpers.Settings.UserName;
                // For example, event ID 42 with 3 tickets gives "{MapUrlPath}/42/3?deviceId=…"
                // followed by the remaining query values, inserted as they are.
                string mapUrl = $"{TicketAppResource.MapUrlPath}/{Event.ID}/{numberOfTickets}?deviceId={Helpers.Settings.DeviceId}&emailId={emailId}&showBubbleonMap={Helpers.Settings.IsShowBubbleOnMap}&notificationId={App.NotificationBunchId}&promoCode={App.Thanks25PromoCode}";
                vm.MapUrl = mapUrl;
                vm.Event = Event;
            }
        }

        async void webviewMap_Navigating(object sender, WebNavigatingEventArgs e)
        {
        }

        void webviewMap_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Clears the busy flag this page sets, after each completed navigation.
            vm.IsBusy = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed here and removed in OnDisappearing, so the handler is attached once per
            // appearance and stops firing after the page leaves.
            CrossConnectivity.Current.ConnectivityTypeChanged += CheckConnection;
        }

        void CheckConnection(object sender, Plugin.Connectivity.Abstractions.ConnectivityTypeChangedEventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The alert is shown through the application's main page, not this page.
                Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CrossConnectivity.Current.ConnectivityTypeChanged -= CheckConnection;
        }

        protected override bool OnBackButtonPressed()
        {
            // The confirmation is awaited inside a queued action, because this method must return
            // at once; returning true blocks the default back navigation.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool action = await DisplayAlert("Alert!", "Do you really want to exit?", "Yes", "No");
                if (action)
                {
                    // Later map addresses then carry notificationId=0.
                    App.NotificationBunchId = 0;
                    // With only one page on the stack there is nothing to pop, so the root is
                    // replaced by a new MainRootPage with its bar hidden.
                    if (Application.Current.MainPage.Navigation.NavigationStack.Count == 1)
                    {
                        MainRootPage mainpage = new MainRootPage();
                        NavigationPage.SetHasNavigationBar(mainpage, false);
                        NavigationPage page = new NavigationPage(mainpage);
                        Application.Current.MainPage = page;
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }                    
                }
            });
            return true;
        }
    }
}
