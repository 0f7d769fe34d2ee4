using Xamarin.Forms;

namespace DalneDor.Controles
{
    /// <summary>
    /// Entry of the filter panels; the Android CustomEntryRender gives it a rounded border.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
