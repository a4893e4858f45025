/*
 * Stores four bindable settings on a Grid (border colour and width, corner radius and a circle
 * flag) with no drawing or layout logic of its own; children lay out as in any Grid.
 */
using Xamarin.Forms;

namespace LorvoNo.Widgets
{
    /// <summary>
    /// Grid whose corners and border are drawn by the platform renderer from these properties.
    /// </summary>
    public class RoundedCornerView : Grid
    {
        /// <summary>
        /// Color.Default is the Xamarin.Forms value for an unset colour, distinct from any real
        /// colour.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RoundedCornerView), Color.Default);
        /// <summary>
        /// Defaults are written as 0d because BindableProperty.Create rejects a default whose type
        /// differs from the declared double, and a plain 0 is an int.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(RoundedCornerView), 0d);
        public static readonly BindableProperty RoundedCornerRadiusProperty = BindableProperty.Create(nameof(RoundedCornerRadius), typeof(double), typeof(RoundedCornerView), 0d);
        public static readonly BindableProperty MakeCircleProperty = BindableProperty.Create(nameof(MakeCircle), typeof(bool), typeof(RoundedCornerView), false);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public double RoundedCornerRadius
        {
            get { return (double)GetValue(RoundedCornerRadiusProperty); }
            set { SetValue(RoundedCornerRadiusProperty, value); }
        }

        public bool MakeCircle
        {
            get { return (bool)GetValue(MakeCircleProperty); }
            set { SetValue(MakeCircleProperty, value); }
        }
    }
}
