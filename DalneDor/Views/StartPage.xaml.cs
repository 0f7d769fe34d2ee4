/*
 * Code-behind for a start page that connects its search field to the view model and resets search
 * and state-picker state whenever the page appears. Focusing the search box loads recent view
 * events, and losing focus hides the suggestion list.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalneDor.Controles;
using DalneDor.CustomView;
using DalneDor.ViewModels;
using DalneDor.Helpers;
namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : ContentPage
    {
        public StartPage()
        {
            InitializeComponent();
            searchField.Unfocused += SearchBar_Unfocus;
            AppHeader.BindingContext = new MainAppViewModel(false, new Thickness(10, 0, 0, 0));
        }

        void SearchBar_Unfocus(object sender, FocusEventArgs e)
        {
            viewModel.HideAutoSuggestedEntry();
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        async void OnSearchBoxFocus(object sender, FocusEventArgs focusChangedEventArgs)
        {
            await viewModel.RecentViewEvents();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // If the field had focus, this raises Unfocused, so SearchBar_Unfocus also hides the
            // suggestions.
            searchField.Unfocus();
            viewModel.IsTapped = false;
            viewModel.IsBusy = false;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.AutoSelected = false;
            viewModel.SearchTerm = string.Empty;
            suggestedList.SelectedItem = null;
            App.OpenTikcetCount = 0;

            if (Helper.SelectedState != null)
            {
                var stateId = Helper.SelectedState.StateProvinceID;
                // Matching is by StateProvinceID rather than by reference, so a state object held
                // in Helper still maps to its entry in StateList. With no match, FirstOrDefault
                // returns null and IndexOf gives -1, leaving the picker without a selection.
                var SelectedItemFromDataSource = viewModel.StateList.Where(state => state.StateProvinceID == stateId).FirstOrDefault();
                var index = viewModel.StateList.IndexOf(SelectedItemFromDataSource);
                viewModel.SelectedState = Helper.SelectedState;
                LocationPicker.SelectedIndex = index;
            }
        }
    }
}
