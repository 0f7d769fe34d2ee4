/*
 * Drives a forgot-password screen as three steps plus a final message. The email step requests a
 * one-time code, the OTP step accepts it, and the password step sends the code, the email and the
 * new password to reset the account. Four flags say which panel is shown. Each transition sets one
 * of them to true and the rest to its negation, so exactly one is true after every step. The email
 * step's response is kept in a field because the final reset call reads its ResetId.
 * GoToLoginCommand replaces the app's main page with the login page.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using DalneDor.Models;
using DalneDor.Services;
using Xamarin.Forms;

namespace DalneDor.ViewModels
{
    public class ForgotPasswordViewModel : MvvmHelpers.BaseViewModel
    {

        /// <summary>
        /// Backing fields for the panel flags; the assignments below keep exactly one of them true
        /// after each step.
        /// </summary>
        bool isEmailStackOpen;
        bool isOTPStack;
        bool isPasswordChangeStack;
        bool isResetPasswordSuccess;
        /// <summary>
        /// Set by ResetCommand; its ResetId is read later by ResetPasswordCommand.
        /// </summary>
        private ResetPasswordResponse forgotPasswordResponse;
        private string errorMessage;
        private ForgotPasswordModel forgotPasswordModel;
        public ForgotPasswordViewModel()
        {
            ForgotPasswordModel = new ForgotPasswordModel();
            IsEmailStackOpen = true;
            // Starts on the email step with every other panel hidden.
            IsPasswordChangeStack = IsOTPStack = !IsEmailStackOpen;
            IsResetPasswordSuccess = IsOTPStack;

        }
        /// <summary>
        /// Also raises a change for VerifyOtpCommand, so bindings re-read that property and get a
        /// new command object.
        /// </summary>
        public ForgotPasswordModel ForgotPasswordModel { get { return forgotPasswordModel; } set { if (Equals(forgotPasswordModel, value)) return; forgotPasswordModel = value; OnPropertyChanged("VerifyOtpCommand"); OnPropertyChanged("ForgotPasswordModel"); } }

        private bool IsEmailValidation()
        {
            bool ok=true;
            ForgotPasswordModel.EmailId.NotValidMessageError = "Email is required";
            ok = ForgotPasswordModel.EmailId.IsNotValid = string.IsNullOrEmpty(ForgotPasswordModel.EmailId.Name);
            if (!ForgotPasswordModel.EmailId.IsNotValid)
            {
                if (!Regex.IsMatch(ForgotPasswordModel.EmailId.Name.ToLower().Trim(), "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$"))
                {
                    ForgotPasswordModel.EmailId.NotValidMessageError = "Email address is not correct";
                    ForgotPasswordModel.EmailId.IsNotValid = true;
                    ok = true;
                }
                else ok = false;
            }
            return ok;
        }
        public bool IsEmailStackOpen
        {
            get { return isEmailStackOpen; }
            set
            {
                if (isEmailStackOpen == value)
                    return;

                isEmailStackOpen = value;
                OnPropertyChanged(nameof(IsEmailStackOpen));
            }
        }
        public bool IsOTPStack
        {
            get { return isOTPStack; }
            set
            {
                if (isOTPStack == value)
                    return;

                isOTPStack = value;
                OnPropertyChanged(nameof(IsOTPStack));
            }
        }
        public bool IsPasswordChangeStack
        {
            get { return isPasswordChangeStack; }
            set
            {
                if (isPasswordChangeStack == value)
                    return;

                isPasswordChangeStack = value;
                // Like the model setter, this also raises a change for VerifyOtpCommand so that
                // binding is refreshed.
                OnPropertyChanged("VerifyOtpCommand");
                OnPropertyChanged(nameof(IsPasswordChangeStack));
            }
        }
        public bool IsResetPasswordSuccess
        {
            get { return isResetPasswordSuccess; }
            set
            {
                if (isResetPasswordSuccess == value)
                    return;

                isResetPasswordSuccess = value;
                OnPropertyChanged(nameof(IsResetPasswordSuccess));
            }
        }
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                if (string.Equals(errorMessage, value, StringComparison.Ordinal))
                    return;

                errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        /// <summary>
        /// Each read builds a new command. It clears the previous message, and only a valid email
        /// is sent, together with the stored device id. A refused request keeps the email step with
        /// the server's message, while an accepted one moves to the OTP step. Exceptions are logged
        /// and replaced by a fixed try-later message.
        /// </summary>
        public Command ResetCommand
        {
            get
            {
                return new Command(async () =>
                {
                    ErrorMessage = "";
                    if (!IsEmailValidation())
                    {
                        try
                        {
                            IsBusy = true;
                            AccountManager accountManager = new AccountManager();
                            this.forgotPasswordResponse = await accountManager.ForgotPassword(new ForgotPasswordService
                            {
                                Email = ForgotPasswordModel.EmailId.Name,
                                DeviceId = Helpers.Settings.DeviceId
                            });
                            if (forgotPasswordResponse != null)
                            {
                                IsBusy = false;
                                if (!forgotPasswordResponse.IsValid)
                                {
                                    ErrorMessage = forgotPasswordResponse.ErrorMessage;
                                }
                                else
                                {
                                    // Moves to the OTP step; the other three flags take its
                                    // negation, false.
                                    IsOTPStack = true;
                                    IsResetPasswordSuccess = IsPasswordChangeStack = IsEmailStackOpen = !IsOTPStack;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Common.LogManager.Savelog(ex.StackTrace, ex.Message);
                            ErrorMessage = Common.Utility.TryAfterSomeTime;
                            IsBusy = false;
                        }

                    }
                });
            }
        }

        public Command VerifyOtpCommand {
            get {
                // Synchronous: it only requires a non-empty code, then shows the password step. An
                // empty code marks the field invalid and sets a message instead.
                return new Command(
                      () =>
                      {
                          try
                          {
                              IsBusy = true;
                              // The server checks the code when the password is reset; it never sends it here.
                              if (!string.IsNullOrEmpty(ForgotPasswordModel.OTP.Name))
                              {
                                  this.IsPasswordChangeStack = true;
                                  this.IsResetPasswordSuccess = IsOTPStack = IsEmailStackOpen = !IsPasswordChangeStack;
                              }
                              else
                              {
                                  ForgotPasswordModel.OTP.IsNotValid = true;
                                  this.ErrorMessage = "OTP didn't match";
                              }
                          }
                          catch (Exception ex)
                          {
                              Common.LogManager.Savelog(ex.StackTrace, ex.Message);
                          }
                          IsBusy = false;
                      });
            }
        }

        public Command ResetPasswordCommand
        {
            get
            {
                // Each read builds a new command, and nothing is sent unless both password fields
                // pass validation.
                return new Command(async () =>
                {
                    if (!IsValidatePassword())
                    {
                        AccountManager accountManager = new AccountManager();
                        try
                        {
                            IsBusy = true;
                            // The code is encrypted with CryptoEngine before sending. ResetOtpId
                            // comes from the response kept by ResetCommand, so this depends on
                            // that earlier step having stored a response; without one, reading
                            // ResetId throws and the exception is only logged.
                            var result = await accountManager.ResetPassword(new ResetPasswordService
                            {
                                Email = ForgotPasswordModel.EmailId.Name,
                                NewPassword = ForgotPasswordModel.NewPassword.Name,
                                OTP = Helpers.CryptoEngine.Encrypt(ForgotPasswordModel.OTP.Name),
                                ResetOtpId = this.forgotPasswordResponse.ResetId,
                            });
                            if (!result.IsValid)
                            {
                                await Application.Current.MainPage.DisplayAlert("Alert!", result.ErrorMessage, "Ok");
                                // A wrong code is entered again.
                                IsOTPStack = true;
                                IsResetPasswordSuccess = IsPasswordChangeStack = IsEmailStackOpen = !IsOTPStack;
                            }
                            else
                            {
                                // The success text goes into ErrorMessage, and the flags switch to
                                // the final panel.
                                this.ErrorMessage = "Your password has been reset succesfully. Please go to login page";
                                IsResetPasswordSuccess = true;
                                IsPasswordChangeStack = IsOTPStack = IsEmailStackOpen = !IsResetPasswordSuccess;
                            }
                        }
                        catch (Exception ex)
                        {
                            Common.LogManager.Savelog(ex.StackTrace, ex.Message);
                        }
                        // Reached after success, failure or a logged exception, so the busy flag
                        // clears whenever validation passed.
                        IsBusy = false;
                    }

                });

            }
        }

        /// <summary>
        /// Returns true when the form is not acceptable. Lengths under 5 are refused, so "abcd"
        /// fails and "abcde" passes, and the confirmation must equal the new password exactly. By
        /// the end, ok holds only the confirmation result. NewPassword.IsNotValid is ORed in
        /// because the too-short branch does not touch ok: new "abc" with confirm "abc" leaves ok
        /// false, yet the result is true through the new-password flag.
        /// </summary>
        private bool IsValidatePassword()
        {
            bool ok = true;
            if (string.IsNullOrEmpty(ForgotPasswordModel.NewPassword.Name))
            {
                ForgotPasswordModel.NewPassword.NotValidMessageError = "Password is required";
                ok = ForgotPasswordModel.NewPassword.IsNotValid = true;
            }
            else if (ForgotPasswordModel.NewPassword.Name.Length < 5)
            {
                ForgotPasswordModel.NewPassword.NotValidMessageError = "Password must have more than 5 charcteres";
                ForgotPasswordModel.NewPassword.IsNotValid = true;
            }
            else ok = ForgotPasswordModel.NewPassword.IsNotValid = false;

            if (string.IsNullOrEmpty(ForgotPasswordModel.ConfirmPassword.Name))
            {
                ForgotPasswordModel.ConfirmPassword.NotValidMessageError = "Confirm password is required";
                ok = ForgotPasswordModel.ConfirmPassword.IsNotValid = true;
            }
            else if (!ForgotPasswordModel.ConfirmPassword.Name.Equals(ForgotPasswordModel.NewPassword.Name))
            {
                ForgotPasswordModel.ConfirmPassword.NotValidMessageError = "Password didn't match";
                ok = ForgotPasswordModel.ConfirmPassword.IsNotValid = true;
            }
            else
                ok = ForgotPasswordModel.ConfirmPassword.IsNotValid = false;

            return ok || ForgotPasswordModel.NewPassword.IsNotValid;
        }

        /// <summary>
        /// Default instruction text for the OTP step; the setter raises a change only when the text
        /// differs by ordinal comparison.
        /// </summary>
        string noteResult = "OTP has been sent to your registered email address. Please enter OTP to reset password";
        public string OTPNotes
        {
            get { return noteResult; }
            set
            {
                if (string.Equals(noteResult, value, StringComparison.Ordinal))
                    return;

                noteResult = value;
                OnPropertyChanged(nameof(OTPNotes));
            }
        }

        /// <summary>
        /// Replaces the whole main page with a new NavigationPage rooted at a fresh LoginPage whose
        /// bar is hidden, so the current navigation stack is dropped rather than popped.
        /// </summary>
        public Command GoToLoginCommand { get {
                return new Command(() => {
                    var loginPage = new Views.LoginPage();
                    NavigationPage.SetHasNavigationBar(loginPage, false);
                    var navigationPage = new NavigationPage(loginPage);
                    Application.Current.MainPage = navigationPage;
                });
            } }
    }
}
