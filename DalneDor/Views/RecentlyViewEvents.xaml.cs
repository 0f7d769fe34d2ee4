/*
 * Page whose header gets its own view model at construction and whose stack is rebuilt, on each
 * appearance, from one view returned by an awaited call.
 */
using DalneDor.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecentlyViewEvents : ContentPage
    {
        public RecentlyViewEvents()
        {
            InitializeComponent();
            AppHeader.BindingContext = new MainAppViewModel(false, new Thickness(10, 0, 0, 0));
        }
        protected override async void OnAppearing()
        {
            // Clearing first stops repeated appearances from piling up copies of the history view.
            recentlyEventsStack.Children.Clear();
            recentlyEventsStack.Children.Add(await vm.BindRecentHistory());
            // This base call runs only after the awaited call finishes.
            base.OnAppearing();
        }
    }
}
