/*
 * Code-behind for a XAML page that, each time the page appears, replaces its carousel layout's
 * content with the result of an awaited call.
 */
using CarouselView.FormsPlugin.Abstractions;
using DalneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ShowAppInstructionPage : ContentPage
	{
        public ShowAppInstructionPage ()
		{
			InitializeComponent ();
		}
        protected override async void OnAppearing()
        {
            // The old content is cleared first, so the layout stays empty while the new content is
            // awaited.
            carouselLayout.Content = null;
            carouselLayout.Content = await vm.Layout();
            base.OnAppearing();
        }
    }
}
