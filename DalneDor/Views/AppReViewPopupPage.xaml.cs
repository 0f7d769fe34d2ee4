/*
 * Code-behind whose only work is loading this class's compiled XAML markup.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalneDor.ViewModels;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppReViewPopupPage
    {
        public AppReViewPopupPage()
        {
            // Creates the XAML-declared elements, which stay null until this call runs.
            InitializeComponent();
        }

    }

}
