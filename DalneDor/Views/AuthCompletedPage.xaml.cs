/*
 * Page whose constructor gives the supplied external registration service to vm, first through a
 * call and then as a property.
 */
using DalneDor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthCompletedPage : ContentPage
    {
        public ExternalRegistrationService ExternalRegistration;
        public AuthCompletedPage(ExternalRegistrationService externalRegistration)
        {
            InitializeComponent();
            vm.ExternalLoginRegistration(externalRegistration);
            // This runs after the call above, so during that call the property still holds its
            // earlier value.
            vm.ExternalRegistration = externalRegistration;
        }

    }
}
