using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalneDor.Helpers
{
    /// <summary>
    /// Text colour of a tab label: highlighted while its flag is true.
    /// </summary>
    public class LabelFocus : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? Color.FromHex("#eacc6e") : Color.LightGray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
