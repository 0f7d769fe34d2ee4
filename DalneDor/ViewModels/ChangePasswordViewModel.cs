/*
 * Handles a change-password popup. CommandChangePassword runs ChangPassword, which validates the
 * three entered passwords and sends them through AccountManager. When the server accepts, it
 * stores the new password in Settings and logs in again with it. The relogin uses the stored user
 * name, a device identifier from the platform service and the locally saved device token. The
 * popup closes only when both the change and the relogin succeed. A refused change or relogin
 * shows an alert, and an exception is only logged; in either case the popup stays open.
 */
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Plugin.Settings.Abstractions;
using Rg.Plugins.Popup.Services;
using DalneDor.Common;
using DalneDor.DependencyInjection;
using DalneDor.Helpers;
using DalneDor.Models;
using DalneDor.Services;
using DalneDor.Services.Response;
using DalneDor.SQLLiteTable;
using System;
using Xamarin.Forms;

namespace DalneDor.ViewModels
{
    public class ChangePasswordViewModel : MvvmHelpers.BaseViewModel
    {
        private ChangePasswordModel changePassword;
        public ChangePasswordModel ChangePassword { get { return changePassword; } set { if (Equals(changePassword, value)) return; changePassword = value; OnPropertyChanged("ChangePassword"); } }
        private Command commandChangePassword;
        public Command CommandChangePassword { get { return commandChangePassword; } set { if (Equals(commandChangePassword, value)) return; commandChangePassword = value; OnPropertyChanged("CommandChangePassword"); } }

        public ChangePasswordViewModel()
        {
            ChangePassword = new ChangePasswordModel();
            CommandChangePassword = new Command(() => {
                ChangPassword();
            });
        }

        /// <summary>
        /// Declared async void, so the command does not await it; exceptions from the calls are
        /// caught below and logged, and IsBusy is cleared afterwards whenever validation passed.
        /// </summary>
        private async void ChangPassword()
        {
            if (!IsValidateChangePassword())
            {
                IsBusy = true;
                try
                {
                    AccountManager accountManager = new AccountManager();
                    ChangePasswordResponse model = new ChangePasswordResponse()
                    {
                        OldPassword = this.ChangePassword.OldPassword.Name,
                        NewPassword = this.ChangePassword.NewPassword.Name,
                        ConfirmPassword=this.ChangePassword.ConfirmPassword.Name
                    };
                    var response = await accountManager.ChangePasswordAsync(model);
                    if (response.IsValid)
                    {
                        // Saved before LoginInfo is built below, which reads Settings.Password, so
                        // the relogin uses the new password.
                        Settings.Password = this.ChangePassword.NewPassword.Name;
                        await Application.Current.MainPage.DisplayAlert("Success!", response.ErrorMessage, "Ok");

                        // The device token and platform come from the locally stored tokens, while
                        // the identifier comes from the IDevice implementation resolved through
                        // DependencyService.
                        Tokens tokens = new Tokens();
                        var localToken = tokens.GetDeviceTokens();
                        string deviceId = DependencyService.Get<IDevice>().GetIdentifier();
                        var loginInfo = new LoginInfo
                        {
                            UserName = Settings.UserName,
                            Password = Settings.Password,
                            DeviceID = deviceId,
                            DeviceToken = localToken.DeviceToken,
                            Platform = localToken.Platform,
                        };
                        var loginResponse = await accountManager.LoginAsync(loginInfo);
                        // If the relogin is refused, the password change has already been saved,
                        // so the user is only told to log in again and the popup stays open.
                        if (loginResponse.IsValid)
                        {
                            await PopupNavigation.PopAsync();
                        }
                        else
                            await Application.Current.MainPage.DisplayAlert("Alert!", "Go to login again", "Ok");
                    }
                    else
                        await Application.Current.MainPage.DisplayAlert("Alert!", response.ErrorMessage, "Ok");
                }
                catch (Exception ex)
                {
                    LogManager.Savelog(ex.StackTrace, ex.Message);
                }
                IsBusy = false;
            }
           
        }

        /// <summary>
        /// Returns true when the form is not acceptable. Old and new passwords are checked only for
        /// emptiness with IsNullOrEmpty, so spaces pass. The confirmation must equal the new
        /// password exactly, case included: new "Abc1" with confirm "abc1" gives "Password didn't
        /// match". By the end, ok holds only the confirmation result, so the other two flags are
        /// ORed in.
        /// </summary>
        private bool IsValidateChangePassword()
        {
            bool ok = true;


            this.ChangePassword.OldPassword.NotValidMessageError = "Old password is required";
            ok = this.ChangePassword.OldPassword.IsNotValid = string.IsNullOrEmpty(this.ChangePassword.OldPassword.Name);


           
            this.ChangePassword.NewPassword.NotValidMessageError = "New password is required";
           ok= this.ChangePassword.NewPassword.IsNotValid = string.IsNullOrEmpty(this.ChangePassword.NewPassword.Name);
            if (string.IsNullOrEmpty(this.ChangePassword.ConfirmPassword.Name))
            {
                this.ChangePassword.ConfirmPassword.NotValidMessageError = "Confirm password is required";
                ok = this.ChangePassword.ConfirmPassword.IsNotValid = true;
            }
            else if (!this.ChangePassword.ConfirmPassword.Name.Equals(this.ChangePassword.NewPassword.Name))
            {
                this.ChangePassword.ConfirmPassword.NotValidMessageError = "Password didn't match";
                ok = this.ChangePassword.ConfirmPassword.IsNotValid = true;
            }
            else
                ok = this.ChangePassword.ConfirmPassword.IsNotValid = false;

            return ok || this.ChangePassword.OldPassword.IsNotValid || this.ChangePassword.NewPassword.IsNotValid;
        }

        /// <summary>
        /// Builds a new command on each read; it closes the top popup without changing anything.
        /// </summary>
        public Command CommandClosePopup
        {
            get
            {
                return new Command(async () =>
                {
                    await PopupNavigation.PopAsync();
                });
            }
        }

    }
}
