/*
 * Styles the Android date field behind DatePickerCtrl. It adds left padding, grey text and a
 * black-tinted background, and shows the control's Placeholder until a date replaces it. Once real
 * text appears, the text turns black.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using cylaza;
using cylaza.Controls;
using cylaza.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DatePickerCtrl), typeof(DatePickerCtrlRenderer))]
namespace cylaza.Droid.Controls
{
    public class DatePickerCtrlRenderer : DatePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);
            Control.SetPadding(20, 0, 0, 0);
            Control.SetTextColor(Android.Graphics.Color.Rgb(161, 161, 161));
            //Border.
            Android.Graphics.Drawables.GradientDrawable border = new Android.Graphics.Drawables.GradientDrawable();
            border.SetCornerRadius(25);
            border.SetColor(Android.Graphics.Color.Transparent); //surrounding color
            border.SetStroke(3, Android.Graphics.Color.Black);//color which u want to display  
            // Mutate gives this view its own copy of the background drawable, so the black SrcIn
            // tint does not reach other views that share the same drawable state.
            Control.Background.Mutate().SetColorFilter(Android.Graphics.Color.Black, PorterDuff.Mode.SrcIn);

            var element = Element as DatePickerCtrl;
            if (!string.IsNullOrWhiteSpace(element.Placeholder))
            {
                Control.Text = element.Placeholder;
            }

            // Attached after the placeholder is set, so that first assignment does not trigger it.
            // If the text later equals the placeholder, it is replaced by today's date as
            // day/month/year; that fires this handler again, and the new text turns black.
            Control.TextChanged += (sender, arg) => {
                var text = arg.Text.ToString();
                if (text == element.Placeholder) {
                    Control.Text = DateTime.Now.ToString("dd/MM/yyyy");
                } else {
                    Control.SetTextColor(Android.Graphics.Color.Black);
                }
            };
        }
    }
}
