/*
 * Shows a DateTime as day, full month name and year in the current culture. It shows nothing when
 * the date falls on today's calendar day at any time, or when the value is not a DateTime.
 * ConvertBack returns strings as they are and anything else as empty text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace cylaza.Converters
{
    public class DateNowVoidConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                if (date.ToString("dd/MM/yyyy") == DateTime.Now.ToString("dd/MM/yyyy"))
                {
                    return string.Empty;
                }
                return date.ToString("dd MMMM yyyy");
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string date = value as string;
            if (date != null)
            {
                return date;
            }
            return string.Empty;
        }
    }
}
