using Xamarin.Forms.Xaml;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReferalCodePopUp
    {
        public ReferalCodePopUp()
        {
            // Builds the XAML, which also creates its own ReferralFriendViewModel binding context.
            InitializeComponent();
        }
    }
}
