/*
 * Binding converter that shows a single validation message: the first string of a non-empty string
 * collection, otherwise null.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LorvoNo.Converters
{
    public class FirstValidationErrorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ICollection<string> validationErrors && validationErrors.Count > 0)
            {
                return validationErrors.ElementAt(0);
            }

            return null;
        }

        /// <summary>
        /// Returns null for any input, so bindings use this converter one way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
