/*
 * Compiled-XAML page code-behind that builds the markup's controls, then gives the AppHeader
 * element its own binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalneDor.ViewModels;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates AppHeader; Thickness(0, 0, 5, 0)
            // means 5 units on the right only.
            AppHeader.BindingContext = new MainAppViewModel(true, new Thickness(0, 0, 5, 0));
        }
    }
}
