using Xamarin.Forms;

namespace DalneDor.Controles
{
    /// <summary>
    /// The tabbed root page (MainRootPage) of the app.
    /// </summary>
    public class TabPageRenderer : TabbedPage
    {
    }
}
