// Stand-in for the Android side of the plugins the head initialises: Plugin.CurrentActivity,
// FFImageLoading.Forms.Platform, CarouselView.FormsPlugin.Android, Openpay's
// Android init and Xamarin.Essentials.Platform. Nothing draws here, so the Init calls have nothing to set up.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        /// <summary>The activity the app set as current.</summary>
        public Activity Activity { get; set; }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public static class CarouselViewRenderer
    {
        public static void Init() { }
    }
}

namespace Openpay.Xamarin
{
    public static class OpenpayAndroidImpl
    {
        public static void Init(Activity activity) { }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle) { }
    }
}
