/*
 * Loads the embedded LiveChat.html page into a web-view source for binding and shows a busy state
 * for a fixed ten seconds after that. The back command pops the current page, or, when it is the
 * only page, replaces the app's main page with a fresh root navigation page.
 */
using DalneDor.Common;
using DalneDor.Views;
using MvvmHelpers;
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;
using System.Threading.Tasks;
using DalneDor.Effects;

namespace DalneDor.ViewModels
{
    public class ZendDeskViewModel : BaseViewModel
    {
        public ZendDeskViewModel()
        {
            try
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    DependencyService.Get<IWebViewSetting>().WebViewUserSetting();
                }
                App.IsChatFromFreeTicket = false;
                IsBusy = true;
                var assembly = GetType().GetTypeInfo().Assembly;
                // If the resource name does not match, stream is null and the StreamReader throws;
                // the catch logs the error and IsBusy stays true.
                Stream stream = assembly.GetManifestResourceStream("DalneDor." + "LiveChat.html");
                var text = "";

                using (var reader = new System.IO.StreamReader(stream))
                {
                    text = reader.ReadToEnd();
                }

                var liveChat = new HtmlWebViewSource();
                liveChat.Html = text;
                Source = liveChat;
                LoaderHide();
            }
            catch (Exception ex)
            {
                LogManager.Savelog(ex.StackTrace, ex.Message);
            }
        }

        public Command BackNavigationCommand { get => new Command(async () =>
        {
            // With a single page there is nothing to pop, so a new NavigationPage around
            // MainRootPage, with its bar hidden, becomes the main page.
            if (Application.Current.MainPage.Navigation.NavigationStack.Count == 1)
            {
                var rootpage = new MainRootPage();
                NavigationPage.SetHasNavigationBar(rootpage, false);
                var navPage = new NavigationPage(rootpage);
                Application.Current.MainPage = navPage;
            }
            else
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }); }

        private void LoaderHide()
        {
            // The delay waits on the main thread without blocking it; IsBusy clears ten seconds
            // after the page text is set, however far loading has got.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(10000);
                IsBusy = false;
            });
        }

        private HtmlWebViewSource source;
        public HtmlWebViewSource Source
        {
            get => source; set
            {
                if (object.Equals(source, value))
                    return;
                source = value;
                OnPropertyChanged("Source");
            }
        }
    }
}
