/*
 * Completes sign-in for an account from an external provider. ExternalLoginRegistration fills in
 * device, platform and default credential fields, registers the account through AccountManager
 * and, if that succeeds, logs in with the same credentials. On success the app's main page is
 * replaced with MainRootPage, opened on its settings tab. On failure the progress label is hidden
 * and a button is shown. LoginFailedCommand then hides the button, shows the label and runs the
 * same flow again with the registration held in ExternalRegistration, so that property must be set
 * before the command is used.
 */
using MvvmHelpers;
using DalneDor.Common;
using DalneDor.Helpers;
using DalneDor.Models;
using DalneDor.Services;
using DalneDor.SQLLiteTable;
using DalneDor.Views;
using System;
using System.Linq;
using Xamarin.Forms;

namespace DalneDor.ViewModels
{
    public class AuthenticationPageViewModel : BaseViewModel
    {
        public AuthenticationPageViewModel()
        {
        }

        private string _progressText = "Your login is in progress. Please Wait...................";

        ExternalRegistrationService _externalRegistration;

        public ExternalRegistrationService ExternalRegistration
        {
            get => _externalRegistration;
            set
            {
                // Also notifies LoginFailedCommand, so bindings re-read it after the registration
                // they will retry has changed.
                if (Equals(_externalRegistration, value))
                    return;
                _externalRegistration = value;
                OnPropertyChanged(nameof(LoginFailedCommand));
                OnPropertyChanged(nameof(ExternalRegistration));
            }
        }

        public string ProgressText
        {
            get
            {
                return _progressText;
            }
            set
            {
                if (string.Equals(_progressText, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                else
                {
                    _progressText = value;
                    OnPropertyChanged("ProgressText");
                }
            }
        }

        private bool _isLblVisible;
        /// <summary>
        /// Set true by LoginFailedCommand when a retry starts and set false on failure, the reverse
        /// of IsBtnVisible.
        /// </summary>
        public bool IsLblVisible
        {
            get => _isLblVisible;
            set
            {
                if (_isLblVisible == value)
                    return;
                _isLblVisible = value;
                OnPropertyChanged(nameof(IsLblVisible));
            }
        }

        private bool _isBtnVisible;
        public bool IsBtnVisible
        {
            get => _isBtnVisible;
            set
            {
                if (_isBtnVisible == value)
                    return;
                _isBtnVisible = value;
                OnPropertyChanged(nameof(IsBtnVisible));
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it, and control returns to them at the
        /// first await.
        /// </summary>
        public async void ExternalLoginRegistration(ExternalRegistrationService externalRegistration)
        {
            this.IsBusy = true;
            Tokens tokens = new Tokens();
            DeviceDetails tokenDetails = tokens.GetDeviceTokens();
            DependencyInjection.IDevice device = Xamarin.Forms.DependencyService.Get<DalneDor.DependencyInjection.IDevice>();
            string deviceid = device.GetIdentifier();
            externalRegistration.Password = TicketAppResource.DefaultPassword;
            externalRegistration.ConfirmPassword = TicketAppResource.DefaultPassword;
            // Device token and platform come from Tokens.GetDeviceTokens, while state name and
            // device ID come from the stored Settings.
            externalRegistration.DeviceToken = tokenDetails.DeviceToken;
            externalRegistration.Platform = tokenDetails.Platform;
            externalRegistration.StateName = Settings.StateName;
            externalRegistration.DeviceID = Settings.DeviceId;
            externalRegistration.DiscountTickets = false;
            externalRegistration.FreeTickets = false;
            // For Facebook the email doubles as the user name, and other providers keep the
            // supplied UserName. The login below uses the same rule, so both calls name the same
            // account.
            externalRegistration.UserName = externalRegistration.LoginProvider == "Facebook" ? externalRegistration.Email : externalRegistration.UserName;

           
            AccountManager accountManager = new AccountManager();
            var externalRegisterResult = await accountManager.ExternalRegistrationAsync(externalRegistration);

            if (externalRegisterResult.IsValid)
            {
                // Set as soon as registration succeeds, before the login result is known.
                Settings.LoginProvider = true;
                LoginInfo objLogin = new LoginInfo()
                {
                    UserName = externalRegistration.LoginProvider == "Facebook" ? externalRegistration.Email : externalRegistration.UserName,
                    Password = externalRegistration.Password,
                    DeviceID = externalRegistration.DeviceID,
                    Platform = externalRegistration.Platform,
                    ExternalLoginByPassKey = TicketAppResource.ExternalLoginByPassKey,
                    DeviceToken = externalRegistration.DeviceToken
                };
                var identityResult = await accountManager.LoginAsync(objLogin);
                if (identityResult.IsValid)
                {
                    this.IsBusy = false;
                    
                    MainRootPage main = new MainRootPage();
                    // First throws if MainRootPage has no SettingsPage child.
                    main.CurrentPage = main.Children.First(page => page is SettingsPage);
                    // The navigation bar is hidden on the tabbed page itself, so only the tabs
                    // show inside the new NavigationPage.
                    NavigationPage.SetHasNavigationBar(main, false);
                    NavigationPage navigationPage = new NavigationPage(main);                   
                    App.Current.MainPage = navigationPage;
                }
                else
                {
                    // The chained assignment sets both IsBusy and IsLblVisible to false.
                    this.IsBusy = IsLblVisible = false;
                    IsBtnVisible = true;                   
                }
            }
            else
            {
                this.IsBusy = IsLblVisible = false;
                IsBtnVisible = true;                
            }
        }
        
        /// <summary>
        /// Expression-bodied, so each read creates a new Command.
        /// </summary>
        public Command LoginFailedCommand => new Command(() =>
        {
            IsLblVisible = true;
            IsBtnVisible = false;
            ExternalLoginRegistration(ExternalRegistration);
        });

    }
}
