/*
 * A popup page that, each time it appears, fills helpInstruction with the app instruction images
 * from AppImage.
 */
using CarouselView.FormsPlugin.Abstractions;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using DalneDor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppInstructionPage : PopupPage
    {
        public AppInstructionPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (AppImage.AppInstructionsImages != null)
            {
                // Setting ItemsSource to null first makes the view reload even when the same
                // collection instance is assigned again; a null image list leaves the previous
                // items in place.
                helpInstruction.ItemsSource = null;
                helpInstruction.ItemsSource = AppImage.AppInstructionsImages;

            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

        }

    }
}
