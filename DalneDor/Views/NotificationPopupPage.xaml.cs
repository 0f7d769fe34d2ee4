/*
 * Popup page built from compiled XAML that clears the shared App.NotificationPopupModel whenever
 * it leaves the screen.
 */
using Plugin.Settings.Abstractions;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using DalneDor.Models;
using DalneDor.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public NotificationPopupPage (NotificationPopupModel notificationPopupModel)
		{
			InitializeComponent ();

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs after the base teardown, so any later read of App.NotificationPopupModel sees
            // null once this popup has disappeared.
            App.NotificationPopupModel=null;
          
        }
    }
}
