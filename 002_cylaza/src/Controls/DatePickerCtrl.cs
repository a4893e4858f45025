using Xamarin.Forms;

namespace cylaza.Controls
{
    /// <summary>
    /// The Placeholder property is a plain CLR property, separate from EnterTextProperty, even
    /// though that property is registered under the same name.
    /// </summary>
    public class DatePickerCtrl : DatePicker
    {
        public string Placeholder { get; set; }

        public static readonly BindableProperty EnterTextProperty = BindableProperty.Create(
            propertyName: "Placeholder",
            returnType: typeof(string),
            declaringType: typeof(DatePickerCtrl),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);
    }
}
