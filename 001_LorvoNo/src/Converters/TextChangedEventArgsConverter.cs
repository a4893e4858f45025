/*
 * Binding converter that turns a TextChanged event argument into a two-element array holding the
 * new text followed by the old text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorvoNo.Converters
{
    public class TextChangedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var eventArgs = value as TextChangedEventArgs;

            // Any other type, or null, throws instead of passing a partial value on.
            if (eventArgs == null)
            {
                throw new ArgumentException("Expected TextChangedEventArgs as value", "value");
            }

            // Index 0 is the new text and index 1 the old text.
            return new[] { eventArgs.NewTextValue, eventArgs.OldTextValue };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
