/*
 * Signs a user in with email and password and sends them on. The constructor sends a user with a
 * stored access token straight to the welcome page. It then builds LoginCommand, which runs
 * ValidateLoginForm, checks connectivity, sends the credentials with device details through
 * AccountManager, and on success makes a new MainRootPage the application root. ValidateLoginForm
 * returns its result and also writes it into flags and messages on Login.Email and Login.Password.
 * The other commands only open pages: forgot password, sign-up, or a Twitter or Facebook flow that
 * skips the provider page when OAuthConfig.User already holds a user.
 */
namespace DalneDor.ViewModels
{
    using MvvmHelpers;
    using DalneDor.Common;
    using DalneDor.Helpers;
    using DalneDor.Models;
    using DalneDor.Services;
    using DalneDor.Services.Response;
    using DalneDor.SQLLiteTable;
    using DalneDor.Views;
    using System;
    using System.Text.RegularExpressions;
    using Xamarin.Forms;
    using Plugin.Connectivity;

    /// <summary>
    /// Class for login view model
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field of login
        /// </summary>
        private Login login;

        /// <summary>
        /// backing field of login command
        /// </summary>
        private Command loginCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginViewModel" /> class
        /// </summary>
        public LoginViewModel()
        {
            // Login must be non-null before LoginCommand runs, since ValidateLoginForm reads
            // Login.Email and Login.Password without a null check.
            this.Login = new Login();

            // A non-empty stored access token counts as an existing session. The welcome page gets
            // only the stored user name, as its email.
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                var userDetails = new UserInfo
                {
                    Email = Settings.UserName
                };

                // The push is discarded, not awaited, so the constructor goes on to build
                // LoginCommand while navigation is still running.
                _ = Application.Current.MainPage.Navigation.PushAsync(new WelcomePage(userDetails));
            }

            this.LoginCommand = new Command(async () =>
            {
                // ValidateLoginForm returns true when the form has errors, so a request is sent
                // only on false. With errors nothing more happens here, because the field flags
                // and messages were already set by the call.
                if (!this.ValidateLoginForm())
                {
                    try
                    {
                        // The offline check comes before IsBusy is set, so this early return
                        // leaves IsBusy untouched.
                        if (!CrossConnectivity.Current.IsConnected)
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                            return;
                        }

                        this.IsBusy = true;
                        AccountManager accountManager = new AccountManager();
                        Tokens tokens = new Tokens();
                        // Device token and platform come from Tokens and the device id from
                        // Settings; all three travel with the credentials in LoginInfo.
                        var deviceDetails = tokens.GetDeviceTokens();
                        LoginInfo loginInfo = new LoginInfo
                        {
                            UserName = this.Login.Email.Name,
                            Password = this.Login.Password.Name,
                            DeviceID = Settings.DeviceId,
                            DeviceToken = deviceDetails.DeviceToken,
                            Platform = deviceDetails.Platform
                        };

                        ResponseMessage result = await accountManager.LoginAsync(loginInfo);
                        // On success, App.SelectedIconValue is set to 1 before the page is built.
                        // The old navigation stack is then dropped by making a fresh
                        // NavigationPage the root, with its bar hidden on MainRootPage.
                        if (result.IsValid)
                        {
                            App.SelectedIconValue = 1;
                            MainRootPage mainRootPage = new MainRootPage();
                            NavigationPage.SetHasNavigationBar(mainRootPage, false);
                            NavigationPage navigationPage = new NavigationPage(mainRootPage);
                            Application.Current.MainPage = navigationPage;
                        }
                        else
                        {
                            // The server's ErrorMessage is shown as received, and the user stays
                            // on the login page.
                            await Application.Current.MainPage.DisplayAlert("Alert!", result.ErrorMessage, "Ok");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and the user is told; the code continues to clear
                        // IsBusy below.
                        LogManager.Savelog(ex.StackTrace, ex.Message);
                        await Application.Current.MainPage.DisplayAlert("Alert!", Utility.TryAfterSomeTime, "Ok");
                    }

                    // Reached after success, failure or a caught exception, so the busy flag is
                    // cleared on every path except the offline return, which never set it.
                    this.IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Gets or sets the login
        /// </summary>
        public Login Login
        {
            get
            {
                return this.login;
            }

            set
            {
                if (object.Equals(this.login, value))
                {
                    return;
                }

                this.login = value;
                this.OnPropertyChanged("Login");
            }
        }

        /// <summary>
        /// Gets or sets login command
        /// </summary>
        public Command LoginCommand
        {
            get
            {
                return this.loginCommand;
            }

            set
            {
                if (object.Equals(this.loginCommand, value))
                {
                    return;
                }

                this.loginCommand = value;
                this.OnPropertyChanged("LoginCommand");
            }
        }

        /// <summary>
        /// Get forget command
        /// </summary>
        public Command ForgotPasswordCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ForgotPassword());
                });
            }
        }

        /// <summary>
        /// Gets the login twitter command
        /// </summary>
        public Command LoginWithTwitterCommand
        {
            get
            {
                // Each read of this property returns a new Command. When offline, an alert is
                // shown and nothing else happens. Otherwise a null OAuthConfig.User opens the
                // provider page modally with "Twitter", and a held user goes straight to
                // AuthCompletedPage.
                return new Command(async () =>
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                        return;
                    }

                    if (OAuthConfig.User == null)
                    {
                        await Application.Current.MainPage.Navigation.PushModalAsync(new SocialLoginProvider("Twitter")); ;
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PushModalAsync(new AuthCompletedPage(OAuthConfig.User));
                    }
                });
            }
        }


        /// <summary>
        /// Gets the login fb command
        /// </summary>
        public Command LoginWithFacebookCommand
        {
            get
            {
                // Same flow as the Twitter command with "Facebook" as the provider name. Both read
                // the same OAuthConfig.User, so whenever it is set, neither command opens a
                // provider page.
                return new Command(async () =>
                {
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                        return;
                    }

                    if (OAuthConfig.User == null)
                    {
                        await Application.Current.MainPage.Navigation.PushModalAsync(new SocialLoginProvider("Facebook")); ;
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PushModalAsync(new AuthCompletedPage(OAuthConfig.User));
                    }
                });
            }
        }

        /// <summary>
        /// Gets the goto signup command
        /// </summary>
        public Command GotoSignupCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new RegistrationPage());
                });
            }
        }

        /// <summary>
        /// Validate the login form
        /// </summary>
        /// <returns>is login form not valid</returns>
        private bool ValidateLoginForm()
        {
            bool isValidForm = true;
            Login.Email.NotValidMessageError = "Email is required";
            // The "required" message is written before the flag, so it is already in place
            // whenever this assignment sets the flag and the result together.
            isValidForm = Login.Email.IsNotValid = string.IsNullOrEmpty(Login.Email.Name);

            if (!Login.Email.IsNotValid)
            {
                // The pattern is tested against a lowercased, trimmed copy of the email.
                // Login.Email.Name itself is not changed, so the value sent at login keeps its
                // original case and spaces.
                Regex regex = new Regex(@"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$");
                if (!regex.IsMatch(Login.Email.Name.ToLower().Trim()))
                {
                    Login.Email.NotValidMessageError = "Email address is not correct";
                    // A non-matching email swaps in the format message and marks both the field
                    // and the result as invalid.
                    isValidForm = Login.Email.IsNotValid = true;
                }
                else
                {
                    // A matching email resets the result to false, so only the password step can
                    // still make it true.
                    isValidForm = false;
                }
            }

            // An empty password sets the error flag; a password clears one left by an earlier call.
            if (string.IsNullOrEmpty(Login.Password.Name))
            {
                Login.Password.NotValidMessageError = "Password is required";
                isValidForm = Login.Password.IsNotValid = true;
            }
            else
            {
                // When the password check passes, the result is left as the email steps set it.
                Login.Password.IsNotValid = false;
            }

            return isValidForm;
        }
    }
}
