using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalneDor.Helpers
{
    /// <summary>
    /// Inverts a bool, so a view shows while the bound flag is false.
    /// </summary>
    public class BoolConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }
    }
}
