/*
 * A login page that keeps the chosen provider name in a property that raises change notifications,
 * so bindings on the page can follow it.
 */
using Rg.Plugins.Popup.Services;
using DalneDor.Common;
using DalneDor.Controles;
using DalneDor.Models;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialLoginProvider : ContentPage
    {
        private string providerName;
        public string ProviderName
        {
            get { return providerName; }
            set
            {
                // An equal value returns early, so no PropertyChanged event is raised.
                if (String.Equals(providerName, value, StringComparison.Ordinal))
                    return;

                providerName = value;
                OnPropertyChanged("ProviderName");
            }
        }
        string backButtonPressed = "";
        public SocialLoginProvider(string providername)
        {
            backButtonPressed = "LoginClose";
            InitializeComponent();
            // Set after InitializeComponent, so the page's bindings exist to receive the change.
            ProviderName = providername;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

        }


    }
}
