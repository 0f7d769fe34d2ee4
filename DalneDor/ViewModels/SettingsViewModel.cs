/*
 * Backs the settings screen: with no Settings.AccessToken it shows only a login prompt, otherwise
 * it shows the settings content and loads the user's profile in the background. GetUserInfo
 * creates the shared accountManager field and fills UserInfo; UpdateNotificationSettings and the
 * IsLogOut setter then reuse that field, so they depend on GetUserInfo having run. Setting
 * IsLogOut to true logs out and replaces the app's root page. Commands cover clearing search
 * history, changing the password, sharing a referral code and opening the login page.
 */
using MvvmHelpers;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using DalneDor.Helpers;
using System;
using System.Threading.Tasks;
using DalneDor.Services;
using DalneDor.Views;
using DalneDor.SQLLiteTable;
using DalneDor.Common;
using Xamarin.Essentials;
using DalneDor.Services.Response;

namespace DalneDor.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        #region Fields
        private bool isLogOut;
        private bool isVisibleContent;
        private bool isLoginVisible;
        bool isDiscountNotification;
        bool isFreeTicketNotifications;
        private bool isDiscountTickets, isFreeTickets;
        private UserInfo userInfo;
        /// <summary>
        /// Null until GetUserInfo assigns it; the commands create their own AccountManager
        /// instances instead.
        /// </summary>
        private AccountManager accountManager;
        /// <summary>
        /// Colour of the clear-history label; it turns dark red while the confirmation prompt is
        /// open.
        /// </summary>
        Color lblColor;
        #endregion

        public SettingsViewModel()
        {
            // Stays true on the logged-in path until UserInfo is set or GetUserInfo finishes.
            IsBusy = true;
            if(string.IsNullOrEmpty(Settings.AccessToken))
            {
                // Without a token, only the login panel shows and no profile request is made.
                IsVisibleContent = false;
                IsLoginVisible = true;
                IsBusy = false;
            }
            else
            {
                // GetUserInfo runs on a worker thread, so the UserInfo setter, its
                // property-changed event and IsBusy = false are raised off the UI thread.
                Task.Run(() =>
                {
                    GetUserInfo();
                });
                // The content panel appears at once, before the profile has arrived.
                IsVisibleContent = true;
                IsLoginVisible = false;
            }
        }

        #region Properties
        public bool IsVisibleContent
        {
            get { return isVisibleContent; }
            set
            {
                if (isVisibleContent == value)
                    return;

                isVisibleContent = value;
                OnPropertyChanged(nameof(IsVisibleContent));
            }
        }

        public bool IsLoginVisible
        {
            get { return isLoginVisible; }
            set
            {
                if (isLoginVisible == value)
                    return;

                isLoginVisible = value;
                OnPropertyChanged(nameof(IsLoginVisible));
            }
        }
        public bool IsDiscountNotification
        {
            get { return isDiscountNotification; }
            set
            {
                if (isDiscountNotification == value)
                    return;

                isDiscountNotification = value;
                OnPropertyChanged(nameof(IsDiscountNotification));
            }
        }

        public bool IsFreeTicketNotifications
        {
            get { return isFreeTicketNotifications; }
            set
            {
                if (isFreeTicketNotifications == value)
                    return;

                isFreeTicketNotifications = value;
                OnPropertyChanged(nameof(IsFreeTicketNotifications));
            }
        }

        public bool IsLogOut
        {
            get { return isLogOut; }
            set
            {
                if (isLogOut == value)
                    return;

                isLogOut = value;
                OnPropertyChanged(nameof(IsLogOut));
                // Logging out is a side effect of the setter; setting false only raises the
                // notification.
                if (value)
                {

                    // With no token the flag is still stored, but nothing is logged out and the
                    // page is not replaced.
                    if (!string.IsNullOrEmpty(Settings.AccessToken))
                    {
                        accountManager.LogOut();
                        OAuthConfig.User = null;

                        // A new navigation root without a navigation bar replaces MainPage,
                        // discarding the current page stack.
                        MainRootPage mrp = new MainRootPage();
                        NavigationPage.SetHasNavigationBar(mrp, false);
                        NavigationPage nav = new NavigationPage(mrp);
                        Application.Current.MainPage = nav;
                    }
                        
                }
            }
        }

        public UserInfo UserInfo
        {
            get { return userInfo; }
            set
            {
                if (Equals(userInfo, value))
                    return;

                userInfo = value;
                // Clears busy as soon as a profile is assigned, before GetUserInfo returns.
                IsBusy = false;
                OnPropertyChanged(nameof(UserInfo));
            }
        }

        public bool IsDiscountTickets
        {
            get { return isDiscountTickets; }
            set
            {
                if(isDiscountTickets != value)
                {
                    isDiscountTickets = value;                    
                    OnPropertyChanged(nameof(IsDiscountTickets));
                }                
            }
        }

        public bool IsFreeTickets
        {
            get { return isFreeTickets; }
            set
            {
                if (isFreeTickets != value)
                {
                    isFreeTickets = value;
                    OnPropertyChanged(nameof(IsFreeTickets));
                }
            }
        }
        #endregion

        private async void GetUserInfo()
        {
            try
            {
                accountManager = new AccountManager();
                UserInfo = await accountManager.GetUserInfo(Settings.AccessToken);
                if (UserInfo != null)
                {
                    // Copies the map bubble preference into Settings so other screens can read it
                    // without the profile.
                    Settings.IsShowBubbleOnMap = UserInfo.MapBubbleShow;
                }
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
            // Also when no user info came back or the call threw, so the screen is not left busy.
            IsBusy = false;
        }

        /// <summary>
        /// Sends only when UserInfo reports a UI change; requires UserInfo and accountManager to be
        /// set already.
        /// </summary>
        public async Task UpdateNotificationSettings()
        {
            if (UserInfo.IsUIChanged)
            {
                // The request carries the discount, free-ticket and map-bubble flags from
                // UserInfo.
                NotificationResponse response = new NotificationResponse { DiscountTickets = UserInfo.DiscountTickets, FreeTickets = UserInfo.FreeTickets, ShowPriceBubbleOnMap = UserInfo.MapBubbleShow };
                // Settings is updated before the server call, so the local preference changes even
                // if that call fails.
                Settings.IsShowBubbleOnMap = UserInfo.MapBubbleShow;
                await accountManager.UpdateNotificationSettings(response);
            }
        }

        public Color LblColor
        {
            get { return lblColor; }
            set
            {
                if (lblColor == value)
                    return;

                lblColor = value;
                OnPropertyChanged(nameof(LblColor));
            }
        }

        public Command CommandClearHistory
        {
            get
            {
                return new Command(() =>
                {
                    // Runs on the main thread because it shows an alert and changes the label
                    // colour.
                    Device.BeginInvokeOnMainThread(async() =>
                    {
                        LblColor = Color.DarkRed;
                        var response = await Application.Current.MainPage.DisplayAlert("Alert!", "Do you want to clear recent search history?", "Yes", "No");
                        if (response)
                        {
                            EventsHistoryDB eventsHistoryDB = new EventsHistoryDB();
                            eventsHistoryDB.ClearHistory();
                            // Set after clearing the local history table.
                            Settings.IsNewSerchedEvent = true;

                            var accountManager = new AccountManager();
                            // Also deletes recently viewed events on the server; the response is
                            // not checked.
                            var customerResponse = await accountManager.DeleteRecentlyViewEvents();
                            IsBusy = false;
                            // Both answers restore the label colour.
                            LblColor = Color.Default;
                        }
                        else
                        {
                            LblColor = Color.Default;
                        }
                    });
                    
                });
            }
        }

        public Command CommandChangPassword
        {
            get
            {
                return new Command(async () =>
                {
                    // Shows the change-password page as a popup through Rg.Plugins.Popup rather
                    // than pushing it on the stack.
                    await Application.Current.MainPage.Navigation.PushPopupAsync(new ChangePasswordPage());
                });
            }
        }

        public Command CommandReferAFreinds
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    // Same cached-code flow as the reward screen: the code is generated once and
                    // stored in Settings.
                    if (Settings.RefferalCode == null)
                    {
                        var accountManager = new AccountManager();
                        var customerResponse = await accountManager.GenerateRefferalCode();
                        if (customerResponse.IsValid)
                        {
                            Settings.RefferalCode = customerResponse.ErrorMessage;                            
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert!", "Unable to generate promo code", "Ok");
                            IsBusy = false;
                            return;
                        }
                    }
                    string uri = string.Empty;
                    // Android gets the Play Store link; every other platform gets the App Store
                    // link.
                    if ("Android" == Device.RuntimePlatform)
                    {
                        uri = "https://play.google.com/store/apps/details?id=com.ZallaNix.eventPrice";
                    }
                    else
                    {
                        uri = "https://itunes.apple.com/us/app/select-a-ticket/id1367943283?mt=8";
                    }
                    // Cleared before sharing so the busy state does not stay on while the share
                    // sheet is open.
                    IsBusy = false;
                    await CrossShare.Current.Share(new ShareMessage
                    {
                        Title = "ZallaNix",
                        Text = "Referral Code = " + Settings.RefferalCode,
                        Url = uri
                    });
                });
            }
        }

        public Command GotoLoginCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Pushes the login page onto the current navigation stack.
                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
                });
            }
        }
    }
}
