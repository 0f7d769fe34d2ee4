/*
 * Code-behind for a compiled-XAML page that builds its layout, then gives its header element its
 * own MainAppViewModel.
 */
using DalneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPassword : ContentPage
    {
        public ForgotPassword()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates AppHeader; the Thickness sets a
            // right-side value of 5 only.
            AppHeader.BindingContext = new MainAppViewModel(true, new Thickness(0, 0, 5, 0));
        }
    }
}
