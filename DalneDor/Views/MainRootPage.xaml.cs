/*
 * Puts the Android tab bar at the bottom with a fixed selected-item color and no animated swiping.
 * On iOS, when the tab titled "Start" becomes current, it passes that page's binding context to
 * the IGeoLocation service from DependencyService.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DalneDor.Controles;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace DalneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainRootPage : TabPageRenderer
    {
        public MainRootPage()
        {
            InitializeComponent();

            this.On<Xamarin.Forms.PlatformConfiguration.Android>()
                     .SetToolbarPlacement(ToolbarPlacement.Bottom);

            On<Xamarin.Forms.PlatformConfiguration.Android>().SetBarSelectedItemColor(Color.FromHex("#22555c"));

            On<Xamarin.Forms.PlatformConfiguration.Android>().SetIsSmoothScrollEnabled(false);
        }


        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // The tab is matched by an exact, case-sensitive title, so renaming it skips the
                // location call.
                if(base.CurrentPage.Title == "Start")
                {
                    DependencyService.Get<IGeoLocation>().SetLocation(base.CurrentPage.BindingContext);
                }
               
            }
           
        }
    }
}
