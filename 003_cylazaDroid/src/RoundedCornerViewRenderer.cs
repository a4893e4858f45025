/*
 * Clips the children of a RoundedCornerView to a rounded rectangle the size of the view. When
 * BorderWidth is positive, it also strokes that same outline in BorderColor over them. MakeCircle
 * swaps the set radius for half the shorter side. If building or drawing the clip throws, the
 * message goes to the console and the child is drawn unclipped.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Views;
using LorvoNo.Widgets;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;



[assembly: ExportRenderer (typeof (RoundedCornerView), typeof (cylaza.Droid.RoundedCornerViewRenderer))]
namespace cylaza.Droid{
    /// <summary>
    /// Provides renderer for Rounded corners
    /// </summary>
    public class RoundedCornerViewRenderer : ViewRenderer{
        protected override void OnElementChanged (ElementChangedEventArgs<Xamarin.Forms.View> e) {
            base.OnElementChanged (e);
        }

        /// <summary>
        /// Called for each child on each draw; with no Element, the child is not drawn at all.
        /// </summary>
        protected override bool DrawChild (Android.Graphics.Canvas canvas, Android.Views.View child, long drawingTime){
            if (Element == null)
                return false;

            var roundedCornerView = Element as RoundedCornerView;
            SetClipChildren (true);//We need that
            roundedCornerView.Padding = new Xamarin.Forms.Thickness (0, 0, 0, 0);//We need that 2

            int radius =(int)roundedCornerView.RoundedCornerRadius;

            if (roundedCornerView.MakeCircle){
                // Example: a 200 by 100 view gives 50 by integer division, which is doubled below
                // to 100.
                radius = Math.Min (Width, Height) /2;
            }
            radius *= 2;// Don´t know why but the radius seems dived by 2 so I multiply by 2 for a correct radius.

            try{
                Path newPath = new Path ();
                // The eight values are the x and y radii for each of the four corners, all equal
                // here.
                newPath.AddRoundRect(new RectF (0, 0, Width, Height), new float[]{ radius, radius, radius, radius, radius, radius, radius, radius }, Path.Direction.Ccw);
                
                // Save and Restore confine the clip to the child's drawing, so the border drawn
                // next is not clipped by it.
                canvas.Save ();
                canvas.ClipPath (newPath);
                bool ret = base.DrawChild (canvas, child, drawingTime);
                canvas.Restore();

                // Check to draw border
                if (roundedCornerView.BorderWidth > 0){
                    var paintBorder = new Paint {
                        AntiAlias = true,
                        StrokeWidth = (float)roundedCornerView.BorderWidth
                    };
                    paintBorder.SetStyle (Paint.Style.Stroke);
                    paintBorder.Color = roundedCornerView.BorderColor.ToAndroid ();

                    canvas.DrawPath (newPath, paintBorder);
                    paintBorder.Dispose ();
                }
                
                newPath.Dispose ();

                return ret;

            } catch (Exception ex){
                System.Console.Write (ex.Message);
            }

            return base.DrawChild (canvas, child, drawingTime);
        }
    }
}
