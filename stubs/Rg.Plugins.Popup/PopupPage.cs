// Stand-in for Rg.Plugins.Popup's PopupPage: a ContentPage shown over the current page.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; }
    }
}
