// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init installs the headless platform
// (HeadlessForms), the activity loads the application on it, and renderers never draw.
using System;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using HeadlessForms;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>Installs the headless platform for the activity's assembly and the assemblies it references.</summary>
        public static void Init(Context activity, Bundle bundle) => Headless.Install(activity.GetType().Assembly);
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application) => Headless.LoadApplication(application);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element { }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup where TElement : VisualElement
    {
        public TElement Element { get; private set; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        public TNativeView Control { get; private set; }
    }

    public class ViewRenderer : ViewRenderer<View, global::Android.Views.View> { }

    public class DatePickerRenderer : ViewRenderer<DatePicker, global::Android.Widget.EditText> { }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            global::Android.Graphics.Color.Argb(Canal(self.A), Canal(self.R), Canal(self.G), Canal(self.B));

        static int Canal(double valor) => (int)(Math.Max(0, valor) * 255);
    }
}
