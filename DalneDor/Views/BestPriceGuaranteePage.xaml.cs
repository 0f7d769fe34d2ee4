/*
 * Declares a popup page, displayed through Rg.Plugins.Popup, whose content comes from its compiled
 * XAML markup.
 */
using Rg.Plugins.Popup.Pages;
using DalneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BestPriceGuaranteePage : PopupPage
    {
        public BestPriceGuaranteePage()
        {
            // Builds the XAML-declared layout; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
