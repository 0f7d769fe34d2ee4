namespace DalneDor.ViewModels
{
    using MvvmHelpers;
    using Rg.Plugins.Popup.Services;
    using DalneDor.Common;
    using DalneDor.DependencyInjection;
    using DalneDor.Models;
    using Xamarin.Forms;

    /// <summary>
    /// Class for notification popup view model
    /// </summary>
    public class NotificationPopupViewModel:BaseViewModel
    {

        /// <summary>
        /// Backing field fro notification popup model
        /// </summary>
        NotificationPopupModel notificationPopupModel;

        /// <summary>
        /// Backing field for update button visibility
        /// </summary>
        bool isUpdateButtonVisible = false;

        /// <summary>
        /// Backing field for help line button visibility
        /// </summary>
        bool isHelpLineVisible = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationPopupViewModel" /> class
        /// </summary>
        public NotificationPopupViewModel()
        {
            // Reads the model placed in App.NotificationPopupModel; it must be set before the
            // popup is built or the type check below throws.
            this.NotificationPopupModel = App.NotificationPopupModel;
            // Only the two known types change the buttons; any other type leaves both hidden.
            if(NotificationPopupModel.NotificationType== NotificationType.AppUpdateNotification)
            {
                IsUpdateButtonVisible = true;
            }
            else if(NotificationPopupModel.NotificationType== NotificationType.LocalNotification)
            {
                IsUpdateButtonVisible = false;
                IsHelplineButton = true;
            }
            // Raised again because the setter skips notification when the same instance is
            // assigned twice.
            OnPropertyChanged("NotificationPopupModel");
        }

        /// <summary>
        /// Gets or sets notification popup model
        /// </summary>
        public NotificationPopupModel NotificationPopupModel
        {
            get
            {
                return this.notificationPopupModel;
            }

            set
            {
                if (object.Equals(this.notificationPopupModel, value))
                {
                    return;
                }

                this.notificationPopupModel = value;
                this.OnPropertyChanged("NotificationPopupModel");
            }
        }

        /// <summary>
        /// Gets or sets the value update button visibility
        /// </summary>
        public bool IsUpdateButtonVisible
        {
            get
            {
                return this.isUpdateButtonVisible;
            }

            set
            {
                if (this.isUpdateButtonVisible == value)
                {
                    return;
                }

                isUpdateButtonVisible = value;
                OnPropertyChanged("IsUpdateButtonVisible");
            }
        }

        /// <summary>
        /// Gets or sets the value help line button visibility
        /// </summary>
        public bool IsHelplineButton
        {
            get
            {
                return this.isHelpLineVisible;
            }

            set
            {
                if (this.isHelpLineVisible == value)
                {
                    return;
                }

                isHelpLineVisible = value;
                OnPropertyChanged("IsHelplineButton");
            }
        }

        /// <summary>
        /// Gets close popup command
        /// </summary>
        public Command CloseCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await PopupNavigation.Instance.PopAsync();
                });
            }
        }

        /// <summary>
        /// Gets action command
        /// </summary>
        public Command ActionCommand
        {
            get
            {
                return new Command<string>(async (paramter) =>
                {
                    // The popup closes before acting, so the update or call starts with it already
                    // gone.
                    await PopupNavigation.Instance.PopAsync();
                    // The view passes "1" for update and "2" for help line; any other value only
                    // closes the popup.
                    if (paramter == "1")
                    {
                        DependencyService.Get<IApplicationUpdate>().ApplicationUpdate();
                    }
                    else if(paramter=="2")
                    {

                        DependencyService.Get<IPhoneCall>().MakeACall("5550100100");
                    }
                });
            }
        }
    }
}
