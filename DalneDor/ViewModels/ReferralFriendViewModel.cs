/*
 * Backs a popup where a referral code is entered. CommandJoinWithCode sends the code with the
 * stored device id through AccountManager. On success it closes the popup; otherwise it shows the
 * server's message through ErrorMessage. CommandCancelReferalCode only closes the popup. Each
 * command is created anew every time its property is read.
 */
namespace DalneDor.ViewModels
{
    using MvvmHelpers;
    using Rg.Plugins.Popup.Services;
    using DalneDor.Common;
    using DalneDor.Helpers;
    using DalneDor.Services;
    using DalneDor.Services.Response;
    using System;
    using Xamarin.Forms;

    /// <summary>
    /// Class for referral code view model
    /// </summary>
    public class ReferralFriendViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for error messages
        /// </summary>
        private string errorMessage;

        /// <summary>
        /// Backing field for referal code
        /// </summary>
        private string referalCode;

        /// <summary>
        /// Get cancel referal command
        /// </summary>
        public Command CommandCancelReferalCode
        {
            get
            {
                return new Command(async (req) =>
                {
                    // close the popup in the current page
                    await PopupNavigation.PopAsync();
                });
            }
        }

        /// <summary>
        /// Gets or sets ErrorMessage
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }

            set
            {
                if (string.Equals(this.errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.errorMessage = value;
                this.OnPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Gets command for join with referal code
        /// </summary>
        public Command CommandJoinWithCode
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // A null or whitespace-only code sends nothing. The trim is used only for
                        // this check, so the code is sent exactly as typed.
                        if (ReferalCode != null && ReferalCode.Trim() != string.Empty)
                        {
                            this.IsBusy = true;
                            AccountManager accountManager = new AccountManager();
                            JoinWithReferalCode joinWithReferalCode = new JoinWithReferalCode
                            {
                                DeviceId = Settings.DeviceId,
                                ReferalCode = this.ReferalCode
                            };

                            ResponseMessage result = await accountManager.JoinWithReferalCode(joinWithReferalCode);
                            // An invalid result keeps the popup open with the server message, so
                            // the user can correct the code and try again. ErrorMessage is not
                            // cleared on success, because the popup closes.
                            if (!result.IsValid)
                            {
                                this.ErrorMessage = result.ErrorMessage;
                            }
                            else
                            {
                                await PopupNavigation.Instance.PopAsync();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are only logged. No alert is shown and ErrorMessage is not
                        // changed, so the popup gives no sign of the failure.
                        LogManager.Savelog(ex.StackTrace, ex.Message);
                    }

                    // Cleared on every path, including when no code was entered and IsBusy was
                    // never set.
                    this.IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Gets or sets referal code
        /// </summary>
        public string ReferalCode
        {
            get
            {
                return this.referalCode;
            }

            set
            {
                if (string.Equals(this.referalCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.referalCode = value;
                this.OnPropertyChanged("ReferalCode");
            }
        }
    }
}
