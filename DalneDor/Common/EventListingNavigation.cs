using DalneDor.Services.Response;
using DalneDor.ViewModels;
using DalneDor.Views;
using Xamarin.Forms;

namespace DalneDor.Common
{
    public static class EventListingNavigation
    {
        /// <summary>
        /// Opens the event list for a suggestion (an event-listing notification). The app has no
        /// main page yet at that point, so the root tabs are set first; StartPageViewModel's
        /// suggestion navigation then pushes the HomePage onto them.
        /// </summary>
        public static void GoToEventListingPage(AutoSuggestion autoSuggestion)
        {
            var mainRootPage = new MainRootPage();
            NavigationPage.SetHasNavigationBar(mainRootPage, false);
            Application.Current.MainPage = new NavigationPage(mainRootPage);
            new StartPageViewModel(autoSuggestion);
        }
    }
}
