using Xamarin.Forms;

namespace DalneDor.Controles
{
    /// <summary>
    /// The app's search box; a SearchBar the pages and TextChangedBehavior name by this type.
    /// </summary>
    public class SearchEntry : SearchBar
    {
    }
}
