/*
 * Sets up a page compiled from XAML and gives its header element its own view model.
 */
namespace DalneDor.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MyTickets : global::Xamarin.Forms.ContentPage {
        
        public MyTickets() {
            InitializeComponent();
            // This must follow InitializeComponent, which creates AppHeader. The Thickness is 10
            // on the left and 0 on the other sides.
            AppHeader.BindingContext = new DalneDor.ViewModels.MainAppViewModel(false, new global::Xamarin.Forms.Thickness(10, 0, 0, 0));
        }
    }
}
