using Xamarin.Forms;

namespace DalneDor.Controles
{
    /// <summary>
    /// DatePicker of the filter and best-price forms.
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
    }
}
