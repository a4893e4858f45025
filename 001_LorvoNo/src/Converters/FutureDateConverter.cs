/*
 * Binding converter that reports whether a DateTime falls today or later, comparing only the date
 * parts against the local date.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorvoNo.Converters
{
    public class FutureDateConverter : IValueConverter
    {
        public FutureDateConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if the bound value is null or not a DateTime.
            var dateScheduled = (DateTime)value;

            // Today compares equal, so it yields true.
            return (dateScheduled.Date.CompareTo(DateTime.Now.Date) >= 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var dateScheduled = (DateTime)value;

            // Returns the opposite test, true only for dates before today.
            return (dateScheduled.Date.CompareTo(DateTime.Now.Date) < 0);
        }
    }
}
