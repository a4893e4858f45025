/*
 * Maps a bound value to true only when it is a non-empty string; null, empty strings and every
 * non-string value give false, and ConvertBack throws, so it suits one-way bindings only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace cylaza.Converters 
{
    public class StringToBoolenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                if (string.IsNullOrEmpty((string)value))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
