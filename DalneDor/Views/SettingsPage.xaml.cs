/*
 * Settings screen page that builds the header's view model on construction, warns when there is no
 * network on appearing, and saves notification settings on leaving if an access token is stored.
 */
using System;
using DalneDor.Controles;
using DalneDor.ViewModels;
using DalneDor.Common;
using DalneDor.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;


namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            try
            {
                InitializeComponent();
                // The header gets its own binding context, created with false and a 10-unit left
                // margin.
                AppHeader.BindingContext = new MainAppViewModel(false,new Thickness(10,0,0,0));
            }
            catch(Exception ex)
            {
                // Construction errors are logged rather than rethrown, so the constructor still
                // returns.
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The alert is not awaited, so the page stays shown.
                Application.Current.MainPage.DisplayAlert("Alert!", "Check your internet connection", "Ok");
                return;
            }
        }

        protected async override void OnDisappearing()
        {
            base.OnDisappearing();
            // With no stored access token, the update is skipped.
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                await vm.UpdateNotificationSettings();
            }
        }
    }
}
