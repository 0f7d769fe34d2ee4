/*
 * Shows an alert on the app's main page when the device has no internet connection: once at
 * construction, and again on each connectivity change while the page is on screen.
 */
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]    
    public partial class ZendDeskChat : ContentPage
    {
        public ZendDeskChat()
        {
            InitializeComponent();
            if (!CrossConnectivity.Current.IsConnected)
            {
                Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and removing the handler in OnDisappearing keeps it attached only
            // while the page is visible and avoids stacking a duplicate subscription each time the
            // page returns.
            CrossConnectivity.Current.ConnectivityChanged += CheckConnection;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CrossConnectivity.Current.ConnectivityChanged -= CheckConnection;
        }

        void CheckConnection(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // The current state is read directly rather than from the event arguments.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
            }
        }

        
    }
}
