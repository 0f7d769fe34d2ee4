/*
 * Page compiled from XAML whose code-behind only gives its header element its own view model once
 * the markup has loaded.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalneDor.ViewModels;
using System.CodeDom.Compiler;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiscountTicketsPage : ContentPage
    {        
        public DiscountTicketsPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates AppHeader; only the header gets
            // this binding context, not the page.
            AppHeader.BindingContext = new MainAppViewModel(true,new Thickness(0,0,5,0));
        }
    }
}
