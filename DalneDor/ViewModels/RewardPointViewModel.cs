/*
 * Loads the signed-in user's reward point balance, turns it into a list of redeemable 250-point
 * tiers, redeems the chosen tier, and shares a referral code. The constructor creates empty
 * collections and calls RedeemPoints, which fetches the balance into BtnRedeemPoint and has
 * SetRewardPoints rebuild RewardPointList and RewardPoints together. RedeemSubmitCommand runs
 * SaveRedeemDetail, which reads that balance back from BtnRedeemPoint, redeems
 * RewardPointList[SelectedPoint], then fetches the balance again and rebuilds the tiers. IsBusy is
 * set at the start of each network path and cleared at its end.
 */
using MvvmHelpers;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Share;
using Plugin.Share.Abstractions;
using DalneDor.Common;
using DalneDor.Helpers;
using DalneDor.Models;
using DalneDor.Services;
using DalneDor.Services.Response;
using DalneDor.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalneDor.ViewModels
{
    class RewardPointViewModel : BaseViewModel
    {
        #region Variable declaration
        string rewardMessage;
        /// <summary>
        /// Holds the balance as text; SaveRedeemDetail parses it back with Convert.ToDecimal to
        /// check the 250-point minimum.
        /// </summary>
        string btnRedeemPoint;
        bool isRewardPointShow;
        bool isRewardNotFound;
        /// <summary>
        /// An index into rewardPointList, not a point amount; index 0 is the 250-point tier.
        /// </summary>
        int selectedPoint;
        string selectedRewardPoint;
        /// <summary>
        /// Built in step with rewardPoints by SetRewardPoints, so the same index names the same
        /// tier in both collections.
        /// </summary>
        ObservableRangeCollection<RewardPoint> rewardPointList;
        ObservableRangeCollection<string> rewardPoints;
        #endregion Variable declaration

        #region Properties

        public bool IsRewardPointShow
        {
            get { return isRewardPointShow; }
            set
            {
                if (isRewardPointShow == value)
                    return;
                isRewardPointShow = value;
                OnPropertyChanged(nameof(IsRewardPointShow));
            }
        }

        public bool IsRewardNotFound
        {
            get { return isRewardNotFound; }
            set
            {
                if (isRewardNotFound == value)
                    return;
                isRewardNotFound = value;
                OnPropertyChanged(nameof(IsRewardNotFound));
            }
        }

        /// <summary>
        /// SaveRedeemDetail redeems RewardPointList at this index and resets it to 0 after a
        /// successful redeem.
        /// </summary>
        public int SelectedPoint
        {
            get { return selectedPoint; }
            set
            {
                if (selectedPoint == value)
                    return;
                SetProperty(ref selectedPoint, value);
                OnPropertyChanged();
            }

        }
        #endregion

        #region Constructor
        public RewardPointViewModel()
        {
            // Only exceptions thrown before RedeemPoints first yields reach this catch.
            try
            {
                // The collections are created before RedeemPoints runs, so bindings see empty
                // lists rather than null while the balance loads.
                RewardPoints = new ObservableRangeCollection<string>();
                RewardPointList = new ObservableRangeCollection<RewardPoint>();
                RedeemPoints();
            }
            catch(Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }
        #endregion Consrtuctor

        public string BtnRedeemPoint
        {
            get { return btnRedeemPoint; }
            set
            {
                // Ordinal comparison, so only an exact text change raises the notification.
                if (String.Equals(btnRedeemPoint, value, StringComparison.Ordinal))
                {
                    return;
                }
                btnRedeemPoint = value;
                OnPropertyChanged(nameof(BtnRedeemPoint));
            }

        }
        public ObservableRangeCollection<RewardPoint> RewardPointList
        {
            get { return rewardPointList; }
            set
            {
                if (Equals(rewardPointList, value))
                {
                    return;
                }
                SetProperty(ref rewardPointList, value);
                OnPropertyChanged(nameof(RewardPointList));
            }

        }
        public ObservableRangeCollection<string> RewardPoints
        {
            get { return rewardPoints; }
            set
            {
                if (Equals(rewardPoints, value))
                {
                    return;
                }
                SetProperty(ref rewardPoints, value);
                OnPropertyChanged(nameof(RewardPoints));
            }

        }
        public string SelectedRewardPoint
        {
            get { return selectedRewardPoint; }
            set
            {
                if (String.Equals(selectedRewardPoint, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref selectedRewardPoint, value);
                OnPropertyChanged(nameof(SelectedRewardPoint));
            }

        }
        public string RewardMessage
        {
            get { return rewardMessage; }
            set
            {
                if (String.Equals(rewardMessage, value, StringComparison.Ordinal))
                {
                    return;
                }
                rewardMessage = value;
                OnPropertyChanged(nameof(RewardMessage));
            }

        }



        /// <summary>
        /// async void, called from the constructor, so the constructor finishes before the balance
        /// arrives. Exceptions after the first await are logged here and do not reach the caller.
        /// </summary>
        public async void RedeemPoints()
        {
            IsBusy = true;
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    // When offline, neither IsRewardPointShow nor IsRewardNotFound is set, so both
                    // panels stay hidden.
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                    IsBusy = false;
                    return;
                }
                // An empty Settings.UserName is treated as not logged in.
                var emailId = Settings.UserName;
                if (!string.IsNullOrEmpty(emailId))
                {
                    var accountManager = new AccountManager();
                    var customerResponse = await accountManager.GetRewardPoints(emailId);
                    // A null response and an invalid one both show the same error text.
                    if (customerResponse != null && customerResponse.IsValid)
                    {
                        // Convert.ToString of the double total, e.g. 1300 becomes "1300"; this
                        // text is what the redeem check later parses.
                        BtnRedeemPoint = Convert.ToString(customerResponse.TotalAmount);
                        SetRewardPoints(customerResponse.TotalAmount);
                        IsRewardPointShow = true;
                    }
                    else
                    {
                        IsRewardNotFound = true;
                        RewardMessage = "There is some internal error, or network problem.";
                    }
                }
                else
                {
                    IsRewardNotFound = true;
                    RewardMessage = "Please login.";
                }

            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }

            IsBusy = false;
        }
        /// <summary>
        /// Each read creates a new Command around SaveRedeemDetail; the returned ResponseMessage is
        /// discarded.
        /// </summary>
        public Command RedeemSubmitCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await SaveRedeemDetail();

                });
            }
        }

        /// <summary>
        /// Returns a default ResponseMessage when offline or under the minimum, a marked-invalid
        /// one on an exception, and otherwise the server's response.
        /// </summary>
        private async Task<ResponseMessage> SaveRedeemDetail()
        {
            IsBusy = true;
            ResponseMessage response = new ResponseMessage();
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                    IsBusy = false;
                    return response;
                }
                // If the balance has not loaded, BtnRedeemPoint is null, Convert.ToDecimal gives
                // 0, and the under-250 alert is shown.
                if (Convert.ToDecimal(BtnRedeemPoint) >= 250)
                {
                    // Throws if the list is empty or the index is out of range; the catch then
                    // marks the response invalid.
                    RewardPoint rewardPoint = RewardPointList[SelectedPoint];
                    // Sends only the tier's Value, e.g. 500, not the full balance.
                    RedeemDetail detail = new RedeemDetail { DeviceId = Settings.DeviceId, EmailId = Settings.UserName, RedeemPoint = rewardPoint.Value };
                    var accountManager = new AccountManager();
                    response = await accountManager.SaveRedeemDetail(detail);
                    if (response.IsValid)
                    {
                        // Reloads the balance so the tier list shrinks after spending; if this
                        // call fails, the old balance and tiers stay on screen.
                        var customerResponse = await accountManager.GetRewardPoints(Settings.UserName);
                        if (customerResponse != null && customerResponse.IsValid)
                        {
                            BtnRedeemPoint = Convert.ToString(customerResponse.TotalAmount);
                            SetRewardPoints(customerResponse.TotalAmount);
                        }
                        SelectedPoint = 0;
                        // The server's success text comes back in ErrorMessage; this alert is not
                        // awaited.
                        Application.Current.MainPage.DisplayAlert("Success!", response.ErrorMessage, "Ok");
                    }
                    else
                        Application.Current.MainPage.DisplayAlert("Alert!", "Please try after some time.", "Ok");
                }
                else
                    Application.Current.MainPage.DisplayAlert("Alert!", "You must have atleast 250 reward points to redeem.", "Ok");
            }
            catch (Exception ex)
            {
                // Marks the response invalid so callers can tell an exception from a normal
                // refusal.
                response.IsValid = false;
                response.ErrorMessage = "Application error";
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }

            IsBusy = false;
            return response;
        }

        /// <summary>
        /// Example: 1300 becomes 1300/250 = 5.2, so i runs 1 to 5, giving tiers 250 to 1250 worth
        /// $10 to $50; balances above 2500 are capped, so at most 10 tiers appear, and under 250
        /// none do.
        /// </summary>
        private void SetRewardPoints(double posApiAmount)
        {
            // New instances are assigned rather than cleared, so the setters raise
            // property-changed for bound views.
            RewardPointList = new ObservableRangeCollection<RewardPoint>();
            RewardPoints = new ObservableRangeCollection<string>();
            if (posApiAmount > 2500.00)
                posApiAmount = 2500.00;
            posApiAmount = posApiAmount / 250;
            for (int i = 1; i <= posApiAmount; i++)
            {
                RewardPoint rewardPoint = new RewardPoint();
                rewardPoint.Text = (i*250).ToString() + " (Get $" + (10 * i).ToString() + " Coupon Code)";
                rewardPoint.Value = (i*250);
                RewardPointList.Add(rewardPoint);
                // The same text as rewardPoint.Text, keeping the two collections aligned by index.
                RewardPoints.Add((i * 250).ToString() + " (Get $" + (10 * i).ToString() + " Coupon Code)");
            }
            // With no tiers, SelectedRewardPoint keeps its previous value; SelectedPoint is never
            // changed here.
            if (RewardPoints.Count > 0)
                SelectedRewardPoint = RewardPoints[0];
        }

        /// <summary>
        /// Makes sure a referral code exists, picks a store link by platform, and opens the share
        /// sheet with the code.
        /// </summary>
        public Command CommandReferAFreinds
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    // A referral code is generated only once and then cached in Settings.
                    if (Settings.RefferalCode == null)
                    {
                        var accountManager = new AccountManager();
                        var customerResponse = await accountManager.GenerateRefferalCode();
                        if (customerResponse.IsValid)
                        {
                            // The generated code is read from the response's ErrorMessage field.
                            Settings.RefferalCode = customerResponse.ErrorMessage;
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert!", "Unable to generate promo code", "Ok");
                            IsBusy = false;
                            return;
                        }
                    }
                    string url = string.Empty;
                    // Android gets one store link; every other platform gets the second.
                    if ("Android" == Device.RuntimePlatform)
                    {
                        url = "https://play.google.com/store/apps/details?id=com.ZallaNix.eventPrice";
                    }
                    else
                    {
                        url = "https://itunes.apple.com/us/app/select-a-ticket/id1367943283?mt=8";
                    }
                    // Cleared before the share sheet opens, so busy does not cover the user's time
                    // in the sheet.
                    IsBusy = false;
                    await CrossShare.Current.Share(new ShareMessage
                    {
                        Title = "ZallaNix",
                        Text = "Referral Code = " + Settings.RefferalCode,
                        Url = url
                    });
                });
            }
        }


    }
}
