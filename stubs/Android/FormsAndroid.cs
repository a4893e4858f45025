// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init installs the headless platform
// (HeadlessForms), the activity loads the application on it, and renderers never draw.
using System;
using System.Linq;
using System.Reflection;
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
        public ExportRendererAttribute(Type handler, Type target)
        {
            HandlerType = target;
            TargetType = handler;
        }

        /// <summary>The renderer's type (the attribute's second argument) and the element type it renders.</summary>
        public Type HandlerType { get; }
        public Type TargetType { get; }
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

    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer() { }

        protected VisualElementRenderer(Context context) { }

        public TElement Element { get; private set; }

        public void SetElement(VisualElement element)
        {
            Element = (TElement)element;
            OnElementChanged(new ElementChangedEventArgs<TElement>());
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer() { }

        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }
    }

    public static class Platform
    {
        /// <summary>What Forms does for an element on a page: the renderer exported for its type, created with the context and given the element.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var exportado = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>()).First(e => e.TargetType == element.GetType());
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(exportado.HandlerType, context);
            renderer.SetElement(element);
            return renderer;
        }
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
