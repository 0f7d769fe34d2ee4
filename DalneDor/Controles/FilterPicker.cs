/*
 * Picker with two bindable properties, an Image string and a BorderStyle enum; each setter ignores
 * unchanged values and otherwise stores the value, then raises a notification under its own
 * property name.
 */
using Xamarin.Forms;

namespace DalneDor.Controles
{
    public class FilterPicker : Picker
    {
        public string Image
        {
            get
            {
                return (string)GetValue(ImageProperty);
            }
            set
            {
                if (string.Equals(Image, value))
                    return;

                SetValue(ImageProperty, value);

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reading Image before any set returns an empty string rather than null.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
    BindableProperty.Create(
        nameof(Image),
        typeof(string),
        typeof(FilterPicker),
        string.Empty);

        public PickerBorderStyle BorderStyle
        {
            get
            {
                return (PickerBorderStyle)GetValue(BorderStyleProperty);
            }
            set
            {
                if (BorderStyle == value) return;

                SetValue(BorderStyleProperty, value);

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to None and binds one way, from source to picker.
        /// </summary>
        public static BindableProperty BorderStyleProperty =
            BindableProperty.Create(nameof(BorderStyle), typeof(PickerBorderStyle), typeof(FilterPicker), PickerBorderStyle.None, BindingMode.OneWay);

        public enum PickerBorderStyle
        {
            None,

            Line,

            RoundedRect = 3
        }
    }
}
