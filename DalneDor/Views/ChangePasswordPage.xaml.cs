/*
 * Code-behind for a Xamarin.Forms page with compiled XAML; the constructor only loads its markup.
 */
using DalneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage 
    {
        public ChangePasswordPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
