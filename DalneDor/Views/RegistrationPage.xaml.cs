/*
 * Builds the registration page from its XAML and gives the header its own view model.
 */
using DalneDor.CustomView;
using DalneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationPage : ContentPage
    {
        public RegistrationPage()
        {
            InitializeComponent();
            // AppHeader exists only after InitializeComponent; the Thickness sets a right-side
            // margin of 5 only.
            AppHeader.BindingContext = new MainAppViewModel(true, new Thickness(0, 0, 5, 0));
        }
    }
}
