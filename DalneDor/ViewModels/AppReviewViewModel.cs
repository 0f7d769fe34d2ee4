/*
 * Drives the app rating popup. The title and description are bindable text, and RateYourAppCommand
 * passes a button's parameter to RateYourApp, which records the choice in AppReviewSettings and
 * closes the popup through the popup navigation service.
 */
using MvvmHelpers;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using DalneDor.DependencyInjection;
using DalneDor.Helpers;
using DalneDor.Services;
using System;
using Xamarin.Forms;


namespace DalneDor.ViewModels
{
    public class AppReviewViewModel : BaseViewModel
    {
        private string reviewTitle;

        public string ReviewTitle
        {
            get
            {
                return reviewTitle;
            }

            set
            {
                // Ordinal comparison skips the change notification when the same text is set
                // again.
                if (string.Equals(reviewTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                else
                {
                    reviewTitle = value;
                    OnPropertyChanged("ReviewTitle");
                }
            }
        }

        private string reviewDescription = "if you enjoy using Select-A-Ticket app,would you mind taking a moment to rate it? It won't take more than a minute. Thanks for your support.";

        public string ReviewDescription
        {
            get
            {
                return reviewDescription;
            }

            set
            {
                if (string.Equals(reviewDescription, value,
                    StringComparison.Ordinal))
                {
                    return;
                }
                else
                {
                    reviewDescription = value;
                    OnPropertyChanged("ReviewDescription");
                }
            }

        }

        /// <summary>
        /// Setting the title through the property, not the field, raises a change notification for
        /// it.
        /// </summary>
        public AppReviewViewModel()
        {
            ReviewTitle = "Rate Select-A-Ticket App";
        }

        public Command RateYourAppCommand
        {
            get
            {
                return new Command((param) => RateYourApp(param));
            }
        }

        private async void RateYourApp(object parameter)
        {
            // Once answered, the popup does not ask again this session; the next stop decides.
            AppReviewSettings.IsReviewPopupOpen = false;
            // Convert.ToInt32 accepts either a boxed int or a numeric string from XAML, and a null
            // parameter becomes 0.
            switch (Convert.ToInt32(parameter))
            {
                case (int)Decision.Review_Don:
                    // Only this choice opens the store, through the platform-specific IAppReview
                    // service, before the decision is stored.
                    DependencyService.Get<IAppReview>().OpenAppStore();
                    AppReviewSettings.ReviewDecision = (int)Decision.Review_Don;
                    break;
                case (int)Decision.Remind_Me_Later:
                    AppReviewSettings.ReviewDecision = (int)Decision.Remind_Me_Later;
                    break;
                case (int)Decision.No_Thnks:
                    AppReviewSettings.ReviewDecision = (int)Decision.No_Thnks;
                    break;
                // An unrecognised value closes the popup without touching ReviewDecision, so any
                // earlier decision stays in place.
                default:
                    await PopupNavigation.Instance.PopAsync();
                    return;

            }
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
