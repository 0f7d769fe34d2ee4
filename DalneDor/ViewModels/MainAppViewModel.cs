namespace DalneDor.ViewModels
{
    using MvvmHelpers;
    using DalneDor.Common;
    using DalneDor.DependencyInjection;
    using DalneDor.Views;
    using System;
    using Xamarin.Forms;

    /// <summary>
    /// Class for main app view model
    /// </summary>
    public class MainAppViewModel : BaseViewModel
    {
        /// <summary>
        /// Boolean property will be True if navigate from Events page 
        /// </summary>
        private bool isNavigation = false;

        /// <summary>
        /// Backing field of padding
        /// </summary>
        private Thickness margin;

        private string _chekOutMessage = "GUARANTEED BEST PRICE. NO FEES AT CHECKOUT";
        /// <summary>
        /// Initializes a new instance of the <see cref="MainAppViewModel" /> class.
        /// </summary>
        public MainAppViewModel(bool isNavigation, Thickness padding)
        {
            this.IsNavigation = isNavigation;
            this.Margin = padding;
        }


        /// <summary>
        /// Gets or sets model property for back button
        /// </summary>
        public bool IsNavigation
        {
            get
            {
                return this.isNavigation;
            }

            set
            {
                if (isNavigation == value)
                {
                    return;
                }

                this.isNavigation = value;
                this.OnPropertyChanged("IsNavigation");
            }
        }


        /// <summary>
        /// Gets or sets padding for navigation bar 
        /// </summary>
        public Thickness Margin
        {
            get
            {
                return this.margin;
            }

            set
            {
                if (margin == value)
                {
                    return;
                }

                this.margin = value;
                this.OnPropertyChanged("Margin");
            }
        }

        /// <summary>
        /// Gets go back command
        /// </summary>
        public Command GotoBackCommand
        {
            get
            {
                return new Command(() =>
                {

                    // With a modal page shown, that page is closed; the pop is not awaited.
                    if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                    {
                        Application.Current.MainPage.Navigation.PopModalAsync();
                        return;
                    }
                    // With no modal pages, the app root is rebuilt as a fresh MainRootPage without
                    // a navigation bar, dropping the whole history.
                    var mainRootPage = new MainRootPage();
                    NavigationPage.SetHasNavigationBar(mainRootPage, false);
                    var navigationPage = new NavigationPage(mainRootPage);
                    Application.Current.MainPage = navigationPage;
                });
            }
        }

        /// <summary>
        /// Gets help line command
        /// </summary>
        public Command HelpLineCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The help-line number is fixed here and must match the one in
                    // NotificationPopupViewModel.ActionCommand.
                    DependencyService.Get<IPhoneCall>().MakeACall("5550100100");
                });
            }
        }

        /// <summary>
        /// Gets livechat command
        /// </summary>
        public Command LiveChatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ZendDeskChat());
                });
            }
        }


        /// <summary>
        /// Gets or sets the checkout message
        /// </summary>
        public string ChekOutMessage
        {
            get
            {
                return this._chekOutMessage;
            }

            set
            {
                if (string.Equals(this._chekOutMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._chekOutMessage = value;
                this.OnPropertyChanged("ChekOutMessage");
            }
        }
    }
}
