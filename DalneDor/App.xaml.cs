/*
 * Runs the Xamarin.Forms application. On start it turns on App Center analytics and crash
 * reporting, then picks the first page from the static notification state. A venue-map,
 * event-listing or free-ticket notification opens its page directly. Any other start creates the
 * SQLite tables, renews an expired login token and shows MainRootPage. Incoming app links are
 * matched against a resource URL and turned into a page by type name, and a link that arrives
 * before MainPage exists waits in linkedPage until OnAppStart has set it. Resuming clears the
 * local-notification flag.
 */
using CarouselView.FormsPlugin.Abstractions;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using DalneDor.Common;
using DalneDor.DependencyInjection;
using DalneDor.Models;
using DalneDor.Services;
using DalneDor.Services.Response;
using DalneDor.SQLLiteTable;
using DalneDor.Views;
using System;
using System.Linq;
using Xamarin.Forms;
using Settings = DalneDor.Helpers.Settings;

[assembly: Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]

namespace DalneDor
{
    public partial class App : Application
    {
        public static bool IsLocationSet { get; set; }
        public static bool SelectState { get; set; }
        public static bool LocalEvents { get; set; }
        public static bool NationalEvents { get; set; }
        public static string StateName { get; set; }
        public static int SelectedIconValue { get; set; }
        public static int OpenTikcetCount { get; set; }
        public static string EventId { get; set; }
        public static string NoOfTicket { get; set; }
        public static int PriceAlertId { get; set; }
        public static NotificationPopupModel NotificationPopupModel { get; set; }
        public static AutoSuggestion AutoSuggestion { get; set; }
        public static bool IsLocalNotification { get; set; }
        public static bool IsMapPageVisited { get; set; }
        public static bool IsChatFromFreeTicket { get; set; }
        /// <summary>
        /// Compared against NotificationType values in OnAppStart; it routes only when the matching
        /// data (EventId, AutoSuggestion or IsChatFromFreeTicket) is also set.
        /// </summary>
        public static int TypeOfNotification { get; set; }
        public static int NotificationBunchId { get; set; }
        public static string Thanks25PromoCode { get; set; }

        /// <summary>
        /// App-wide state of the event list.
        /// </summary>
        public static class AppEvent
        {
            /// <summary>
            /// True while the shown event list comes from the advance filter (set by HomePageViewModel.SetParameterInfo).
            /// </summary>
            public static bool HasAdvanceFilter { get; set; }
        }

        public static class CrashAnalytics
        {
            /// <summary>
            /// Reports a caught exception through the error log.
            /// </summary>
            public static void TrackCrashes(Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }

        public App()
        {
            InitializeComponent();
        }

        private async void CheckInternetConnection(object sender, ConnectivityChangedEventArgs e)
        {
            // The alert shows only when the event and a fresh CrossConnectivity check both report
            // no connection, so a drop that has already recovered stays silent.
            if (!e.IsConnected)
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                }
        }

        private async System.Threading.Tasks.Task LoginTokenValidate()
        {
            // With no stored access token nothing is renewed.
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                // Convert.ToDateTime turns a null expiry into DateTime.MinValue, so a missing date
                // counts as expired and forces a new login; an unparsable one throws and is logged
                // below.
                try
                {
                    // Check Token expired or Not
                    var TokenDate = Convert.ToDateTime(Settings.TokenExpiryDate);
                    //Check Token time is expired or not
                    if (TokenDate <= DateTime.Now)
                    {
                        AccountManager accountManager = new AccountManager();
                        Tokens tokens = new Tokens();
                        SQLLiteTable.DeviceDetails deviceDetails = tokens.GetDeviceTokens();
                        DependencyService.Get<IDevice>().GetIdentifier();
                        // The renewed login reuses the saved user name, password and device id
                        // together with the device token and platform read through Tokens.
                        LoginInfo loginInfo = new LoginInfo
                        {
                            UserName = Settings.UserName,
                            Password = Settings.Password,
                            DeviceID = Settings.DeviceId,
                            DeviceToken = deviceDetails.DeviceToken,
                            Platform = deviceDetails.Platform
                        };
                        // Accounts from an external provider also send the pass key from
                        // TicketAppResource.
                        if (Settings.LoginProvider)
                        {
                            loginInfo.ExternalLoginByPassKey = TicketAppResource.ExternalLoginByPassKey;
                        }
                        await accountManager.LoginAsync(loginInfo);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as missing device details or a failed login, is only
                    // logged, so start-up goes on to MainRootPage.
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }
            }
        }
        protected override void OnStart()
        {

            // App Center starts before the first page is chosen, so crashes during that navigation
            // are reported.
            AppCenter.Start("ios={ios-app-secret};" +
                  " android={android-app-secret}" ,
            typeof(Analytics), typeof(Crashes));
            OnAppStart();
        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {
            // Cleared on every resume; id 1 is the only local notification this code cancels.
            IsLocalNotification = false;
            // Cancel local notification from Notification tray
            DependencyService.Get<ILocalNotifications>().Cancel(1);
        }
        private async void OnAppStart()
        {
            // The notification branches replace MainPage directly and skip table creation and the
            // token check.
            if (!string.IsNullOrEmpty(EventId) && EventId != null && TypeOfNotification == (int)NotificationType.VenueMap)
            {
                MapUrlPage mapUrlPage = new MapUrlPage();
                NavigationPage.SetHasNavigationBar(mapUrlPage, false);
                var navigationPage = new NavigationPage(mapUrlPage);
                MainPage = navigationPage;
            }
            else if (AutoSuggestion != null && TypeOfNotification == (int)NotificationType.EventListing)
            {
                EventListingNavigation.GoToEventListingPage(AutoSuggestion);
            }
            else if (IsChatFromFreeTicket && TypeOfNotification == (int)NotificationType.FreeTicket)
            {
                ZendDeskChat zendDeskChat = new ZendDeskChat();
                NavigationPage.SetHasNavigationBar(zendDeskChat, false);
                var navigationPage = new NavigationPage(zendDeskChat);
                MainPage = navigationPage;
            }
            else
            {
                // Tables are created and the token renewed before MainRootPage is built, so the
                // page opens only after the login call has finished.
                new CreateSQLiteTable();
                await LoginTokenValidate();

                MainRootPage mainRootPage = new MainRootPage();
                NavigationPage.SetHasNavigationBar(mainRootPage, false);
                var navigationPage = new NavigationPage(mainRootPage);
                this.MainPage = navigationPage;
                // Every Push message shows the same fixed alert; this subscription is made only on
                // the default start path.
                MessagingCenter.Subscribe<Object, string>(this, "Push", (sender, favID) =>
                {
                    Current.MainPage.DisplayAlert("Alert!", "Message", "Ok");

                });
            }
            // A link that started the app came before MainPage was set; its page shows now.
            await ShowLinkedPage();


        }

        protected override async void OnAppLinkRequestReceived(Uri uri)
        {
            string url = TicketAppResource.NotificationConvertedResponseURL;
            // The URI is lowercased only for the ordinal prefix test. For the prefix followed by
            // DalneDor.Views.MapUrlPage?id=42, cPage is DalneDor.Views.MapUrlPage and id is 42;
            // with no question mark, id is null.
            if (uri.ToString().ToLowerInvariant().StartsWith(url, StringComparison.Ordinal))
            {
                // The prefix is cut whatever its case, as it was checked.
                string[] strarray = uri.ToString().Substring(url.Length).Trim().Split('?');
                string cPage = strarray[0];
                string id = strarray.Length > 1 ? strarray[1].Replace("id=", string.Empty) : null;

                // A link with no page name (such as ?EventId=) is MainActivity's deep link.
                Type pageType = cPage.Length > 0 ? typeof(App).Assembly.GetType(cPage) : null;
                // Only concrete Page types from this assembly, found by full type name, are
                // created, and Activator.CreateInstance needs them to have a parameterless
                // constructor; unknown names are ignored.
                if (pageType != null && !pageType.IsAbstract && typeof(Page).IsAssignableFrom(pageType))
                {
                    // MapUrlPage() loads the event App.EventId names.
                    EventId = id;
                    linkedPage = (Page)Activator.CreateInstance(pageType);
                    // Before OnAppStart sets MainPage, the page waits in linkedPage and OnAppStart
                    // shows it.
                    if (MainPage != null)
                    {
                        await ShowLinkedPage();
                    }
                }

                // Only links that start with the prefix reach the base handler.
                base.OnAppLinkRequestReceived(uri);
            }
        }

        /// <summary>
        /// Holds at most one pending linked page; a newer link replaces one not yet shown.
        /// </summary>
        private Page linkedPage;

        /// <summary>
        /// Shows the page a link named: a popup through PopupNavigation, any other page on the
        /// app's navigation.
        /// </summary>
        private async System.Threading.Tasks.Task ShowLinkedPage()
        {
            Page page = linkedPage;
            // Cleared before pushing, so the page is shown once even though both OnAppStart and
            // the link handler call this.
            linkedPage = null;
            if (page is PopupPage popupPage)
            {
                await PopupNavigation.Instance.PushAsync(popupPage);
            }
            else if (page != null)
            {
                await MainPage.Navigation.PushAsync(page);
            }
        }
    }
}
