/*
 * Upper-cases a bound non-empty string with the current culture's rules; anything else, including
 * null, becomes an empty string, and ConvertBack throws, so only one-way bindings can use it.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace cylaza.Converters
{
    public class StringToUpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string && !string.IsNullOrEmpty((string)value))
            {
                return ((string)value).ToUpper();
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
