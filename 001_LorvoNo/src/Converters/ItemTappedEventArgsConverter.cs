/*
 * Binding converter that turns a ListView ItemTapped event argument into the tapped item, so a
 * command can receive the item directly.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorvoNo.Converters
{
    /// <summary>
    /// The converter will return the Item tapped for a listview
    /// </summary>
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var eventArgs = value as ItemTappedEventArgs;

            // Null input also fails this check and throws, rather than returning null.
            if (!(value is ItemTappedEventArgs))
            {
                throw new ArgumentException("Expected TappedEventArgs as value", "value");
            }

            return eventArgs.Item;
        }

        /// <summary>
        /// Throws for any input, since the converter only works from event argument to item.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
