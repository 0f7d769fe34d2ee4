using DalneDor.Common;
using DalneDor.DependencyInjection;
using DalneDor.Helpers;
using DalneDor.Models;
using DalneDor.Services;
using DalneDor.SQLLiteTable;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace DalneDor.Views
{
    partial class SplashScreen : ContentPage
    {
        public SplashScreen()
        {
            InitializeComponent();
            new CreateSQLiteTable();

            LoginTokenValidate();
            // Go runs on the main thread once the constructor has returned, as it builds pages and
            // sets MainPage. LoginTokenValidate is async void, so the page switch does not wait for
            // the re-login to finish.
            Device.BeginInvokeOnMainThread(() => Go());
        }

        private async Task Go()
        {
            //Main
            MainRootPage mainRootPage = new MainRootPage();

            //Create navigation page here.
            NavigationPage.SetHasNavigationBar(mainRootPage, false);

            // The NavigationPage lets later pages be pushed, while its bar stays hidden on this
            // root page.
            NavigationPage navigationPage = new NavigationPage(mainRootPage);

            //Set the root page into your MainPage
            Xamarin.Forms.Application.Current.MainPage = navigationPage;
        }

        /// <summary>
        /// This method for login token is validate,renew the token if expired
        /// </summary>
        private async void LoginTokenValidate()
        {
            // Without a saved token there is no session to renew.
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                try
                {
                    // A null expiry converts to DateTime.MinValue and counts as expired. A string
                    // that cannot be parsed throws and goes to the catch below.
                    if (Convert.ToDateTime(Settings.TokenExpiryDate) <= DateTime.Now)
                    {
                        AccountManager accountManager = new AccountManager();
                        Tokens objTokens = new Tokens();
                        var deviceDetails = objTokens.GetDeviceTokens();
                        DependencyService.Get<IDevice>().GetIdentifier();

                        LoginInfo login = new LoginInfo();
                        login.UserName = Settings.UserName;
                        login.Password = Settings.Password;
                        login.DeviceID = Settings.DeviceId;
                        login.DeviceToken = deviceDetails.DeviceToken;
                        login.Platform = deviceDetails.Platform;
                        // The pass key is sent only for external-provider logins.
                        if (Settings.LoginProvider)
                        {
                            login.ExternalLoginByPassKey = TicketAppResource.ExternalLoginByPassKey;
                        }
                        await accountManager.LoginAsync(login);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged and swallowed, so startup still reaches the main page.
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }
            }

        }
    }
}
