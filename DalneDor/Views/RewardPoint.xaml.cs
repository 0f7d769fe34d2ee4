/*
 * Code-behind for a page: its header gets a MainAppViewModel, and each appearance builds a new
 * RewardPointViewModel as the page's binding context.
 */
using DalneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardPoint : ContentPage
    {
        public RewardPoint()
        {
            InitializeComponent();
            // Setting this explicitly keeps the header from inheriting the page's
            // RewardPointViewModel.
            AppHeader.BindingContext =new MainAppViewModel(false, new Thickness(10.0, 0.0, 0.0, 0.0));
        }
        protected  override void OnAppearing()
        {
            base.OnAppearing();
            BindingContext = new RewardPointViewModel();
        }
    }
}
