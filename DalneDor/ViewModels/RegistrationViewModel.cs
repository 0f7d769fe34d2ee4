/*
 * Backs a registration screen. The validation command checks each UserRegistration field, setting
 * error flags and messages on the fields themselves, and only when none is flagged does it build a
 * RegistrationService request from the form, device tokens and stored settings. A successful
 * registration stores the email and password in settings, logs in with them and replaces the app's
 * main page, while a failed one shows the server's error message. IsBussy is raised around the
 * network work and lowered after either outcome and after exceptions. Property setters notify
 * bindings only when the value changes.
 */
using System;
using System.ComponentModel;
using DalneDor.Models;
using Xamarin.Forms;
using DalneDor.Services;
using DalneDor.Services.Response;
using DalneDor.Views;
using Application = Xamarin.Forms.Application;
using DalneDor.SQLLiteTable;
using DalneDor.Common;

namespace DalneDor.ViewModels
{
    public class RegistrationViewModel : INotifyPropertyChanged
    {

        private UserRegistration userRegistration;
        public UserRegistration UserRegistration
        {
            get { return userRegistration; }
            set
            {
                // Skipping equal values keeps a binding that writes back the same instance from
                // raising a redundant PropertyChanged event.
                if (Equals(userRegistration, value))
                    return;
                userRegistration = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(UserRegistration)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private Command onValidationCommand;
        public Command OnValidationCommand
        {
            get { return onValidationCommand; }
            set
            {
                if (Equals(onValidationCommand, value))
                    return;
                onValidationCommand = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(OnValidationCommand)));
            }
        }

        private bool isBussy;
        public bool IsBussy
        {
            get { return isBussy; }
            set
            {
                if (isBussy == value)
                    return;
                isBussy = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsBussy)));
            }
        }

        public RegistrationViewModel()
        {
            // Gives the form a model to bind to before any command runs.
            UserRegistration = new UserRegistration();
            OnValidationCommand = new Command(async obj =>
            {
                try
                {
                    
                        // IsFormsValidate returns true when some field is invalid, so the request
                        // is sent only when it returns false.
                        if (!IsFormsValidate())
                        {
                            // Set before the awaits so a bound busy indicator shows during both
                            // registration and login.
                            IsBussy = true;
                            Tokens tokens = new Tokens();
                            var devices = tokens.GetDeviceTokens();
                            var service = new RegistrationService
                            {
                                Email = UserRegistration.Email.Name,
                                FirstName = UserRegistration.FirstName.Name,
                                LastName = UserRegistration.LastName.Name,
                                Password = UserRegistration.Password.Name,
                                ConfirmPassword = UserRegistration.ConfirmPassword.Name,
                                DeviceToken = devices.DeviceToken,
                                Platform = devices.Platform,
                                StateName = Helpers.Settings.StateName,
                                DeviceID = Helpers.Settings.DeviceId,
                                DiscountTickets = true,
                                FreeTickets = true,
                                ShowPriceBubbleOnMap = true
                            };
                            var accountManager = new AccountManager();
                            ResponseMessage response = await accountManager.RegistrationAsync(service);
                            if (response.IsValid)
                            {
                            // Credentials are written to settings first and then read back into
                            // the login request, so the login uses exactly what was stored.
                            Helpers.Settings.UserName = service.Email;
                                Helpers.Settings.Password = service.Password;
                                var loginInfo = new LoginInfo
                                {
                                    UserName = Helpers.Settings.UserName,
                                    Password = Helpers.Settings.Password,                                    
                                    DeviceID = service.DeviceID,
                                    DeviceToken = service.DeviceToken,
                                    Platform=service.Platform
                                };
                                await accountManager.LoginAsync(loginInfo);

                            // Replacing MainPage instead of pushing discards the registration
                            // stack, so back navigation cannot return to this form. The root
                            // page's own bar is hidden inside the new NavigationPage.
                            MainRootPage mainRootPage = new MainRootPage();
                                NavigationPage.SetHasNavigationBar(mainRootPage, false);
                                NavigationPage navigationPage = new NavigationPage(mainRootPage);
                                Application.Current.MainPage = navigationPage;
                            }
                            else
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Failed !", response.ErrorMessage, "Ok");
                            // Reached after both the success path and the failure alert; an
                            // exception skips this line, which is why the catch also clears the
                            // flag.
                            IsBussy = false;
                        }
                    
                }
                catch (Exception ex)
                {
                // Exceptions are logged and swallowed, so the user sees no alert and only the busy
                // flag is cleared.
                LogManager.Savelog(ex.StackTrace, ex.Message);
                IsBussy = false;
            }
            });
        }




        /// <summary>
        /// Returns true when at least one field is invalid, despite its name. As a side effect it
        /// sets each field's IsNotValid flag and message so the view can show them. The
        /// intermediate formValid assignments are all replaced by the final OR over the five flags.
        /// </summary>
        private bool IsFormsValidate()
        {
            var formValid = true;
            UserRegistration.FirstName.NotValidMessageError = "First name is required";
            formValid = UserRegistration.FirstName.IsNotValid = string.IsNullOrWhiteSpace(UserRegistration.FirstName.Name);
            UserRegistration.LastName.NotValidMessageError = "Last name is required";
            formValid = UserRegistration.LastName.IsNotValid = string.IsNullOrWhiteSpace(UserRegistration.LastName.Name);
            UserRegistration.Email.NotValidMessageError = "Email is required";
            // Uses IsNullOrEmpty, so an all-space email passes this check, then fails the pattern
            // below once trimmed and gets the "not correct" message.
            formValid = UserRegistration.Email.IsNotValid = string.IsNullOrEmpty(UserRegistration.Email.Name);
            if (!UserRegistration.Email.IsNotValid)
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(UserRegistration.Email.Name.ToLower().Trim(), @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$"))
                {
                    UserRegistration.Email.NotValidMessageError = "Email address is not correct";
                    formValid = UserRegistration.Email.IsNotValid = true;
                }
                else
                    formValid = false;
            }
            if (string.IsNullOrEmpty(UserRegistration.Password.Name))
            {
                UserRegistration.Password.NotValidMessageError = "Password is required";
                formValid = UserRegistration.Password.IsNotValid = true;
            }
            else if (UserRegistration.Password.Name.Length < 5)
            {
                // Fewer than five characters fails: "abcd" is flagged, while "abcde" passes.
                UserRegistration.Password.NotValidMessageError = "Password must have more than 5 charcteres";
                UserRegistration.Password.IsNotValid = true;
            }
            else
                formValid = UserRegistration.Password.IsNotValid = false;
            if (string.IsNullOrEmpty(UserRegistration.ConfirmPassword.Name))
            {
                UserRegistration.ConfirmPassword.NotValidMessageError = "Confirm password is required";
                formValid = UserRegistration.ConfirmPassword.IsNotValid = true;
            }
            else if (!UserRegistration.ConfirmPassword.Name.Equals(UserRegistration.Password.Name))
            {
                // The comparison is exact and case-sensitive, so "Secret1" against "secret1" is
                // reported as a mismatch.
                UserRegistration.ConfirmPassword.NotValidMessageError = "Password didn't match";
                formValid = UserRegistration.ConfirmPassword.IsNotValid = true;
            }
            else
                formValid = UserRegistration.ConfirmPassword.IsNotValid = false;
            // Final result: true if any flag is set. For example, a ConfirmPassword mismatch alone
            // still makes the whole form fail.
            formValid = UserRegistration.FirstName.IsNotValid || UserRegistration.LastName.IsNotValid || UserRegistration.Email.IsNotValid || UserRegistration.Password.IsNotValid || UserRegistration.ConfirmPassword.IsNotValid;
            return formValid;
        }

        /// <summary>
        /// Each read builds a new Command that pushes a LoginPage onto the current main page's
        /// navigation stack.
        /// </summary>
        public Command GotoLoginCommand
        {
            get
            {
                return new Command(async () =>
                   {
                       await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
                   });
            }
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the handler to a local means a subscriber removed on another thread between
            // the null check and the call cannot cause a NullReferenceException.
            var changed = PropertyChanged;
            if (changed != null)
            {
                changed(this, eventArgs);
            }
        }
    }
}
