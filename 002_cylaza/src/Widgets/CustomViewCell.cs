/*
 * Adds a bindable ItemSelectedBackgroundColor to ViewCell, defaulting to Color.Default, so each
 * cell can set or bind it from XAML.
 */
using Xamarin.Forms;

namespace cylaza.Widgets
{
    /// <summary>
    /// ViewCell whose selected background colour a platform renderer applies.
    /// </summary>
    public class CustomViewCell : ViewCell
    {
        /// <summary>
        /// Backed by a bindable property, so the value can come from a style or a binding.
        /// </summary>
        public static readonly BindableProperty ItemSelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(ItemSelectedBackgroundColor), typeof(Color), typeof(CustomViewCell), Color.Default);

        public Color ItemSelectedBackgroundColor
        {
            get => (Color)GetValue(ItemSelectedBackgroundColorProperty);
            set => SetValue(ItemSelectedBackgroundColorProperty, value);
        }
    }
}
