/*
 * Picker with a bindable string Image property that defaults to an empty string, for whatever XAML
 * or renderer reads it.
 */
using Xamarin.Forms;

namespace DalneDor.Controles
{
    public class CustomPicker : Picker
    {
        public string Image
        {
            get
            {
                return (string)GetValue(ImageProperty);
            }
            set
            {
                // Skips storing and notifying when unchanged; string.Equals treats null and empty
                // as different values.
                if (string.Equals(Image, value))
                    return;

                SetValue(ImageProperty, value);

                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty ImageProperty =
    BindableProperty.Create(
        nameof(Image),
        typeof(string),
        typeof(CustomPicker),
        string.Empty);
    }
}
