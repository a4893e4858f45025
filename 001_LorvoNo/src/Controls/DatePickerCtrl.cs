using Xamarin.Forms;

namespace LorvoNo.Controls
{
    public class DatePickerCtrl : DatePicker
    {
        #region BindableProperties
        /// <summary>
        /// Registered under the name Placeholder, but the CLR property below keeps its own value
        /// and never calls GetValue or SetValue.
        /// </summary>
        public static readonly BindableProperty EnterTextProperty = BindableProperty.Create(
        nameof(Placeholder), typeof(string), typeof(DatePickerCtrl), null, BindingMode.TwoWay);
        #endregion
        public string Placeholder
        {
            get;
            set;
        }
        public DatePickerCtrl()
        {

        }

    }
}
