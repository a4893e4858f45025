using Xamarin.Forms;

namespace cylaza.Controls
{
    /// <summary>
    /// The Placeholder property is kept in PlaceholderProperty, so a view can bind it.
    /// </summary>
    public class DatePickerCtrl : DatePicker
    {
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(
            propertyName: "Placeholder",
            returnType: typeof(string),
            declaringType: typeof(DatePickerCtrl),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);
    }
}
