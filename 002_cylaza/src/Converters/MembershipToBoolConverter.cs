/*
 * Turns bound text into a bool by a substring test. It suits only one-way bindings, because
 * ConvertBack throws NotImplementedException; non-string values are not inspected at all.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace cylaza.Converters
{
    /// <summary>
    /// True only for strings containing "CYLAZA ELITE", matched case-sensitively; null, non-strings
    /// and other text give false.
    /// </summary>
    public class MembershipToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                var text = value as string;

                // Empty text returns early; it could not contain the phrase anyway, so the result
                // matches the later test.
                if (string.IsNullOrEmpty(text))
                {
                    return false;
                }
                if (text.Contains("CYLAZA ELITE"))
                {
                    return true;
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
