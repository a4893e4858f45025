/*
 * A DatePicker that adds a bindable Placeholder string, defaulting to null and binding two-way
 * unless a binding says otherwise.
 */
using Xamarin.Forms;

namespace LorvoNo.Controls
{
    public class DatePickerCtrl : DatePicker
    {
        #region BindableProperties
        /// <summary>
        /// Backs the Placeholder property, so a view can bind it.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(
        nameof(Placeholder), typeof(string), typeof(DatePickerCtrl), null, BindingMode.TwoWay);
        #endregion
        public string Placeholder
        {
            // Reads and writes go through the BindableProperty so bindings and styles see each
            // change.
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }
        public DatePickerCtrl()
        {

        }

    }
}
