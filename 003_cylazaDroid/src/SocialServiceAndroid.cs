using cylaza.Services.Social;
using AndroidApp = Android.App.Application;

[assembly: Xamarin.Forms.Dependency(typeof(cylaza.Droid.SocialServiceAndroid))]
namespace cylaza.Droid
{
    /// <summary>
    /// Whether each sharing app is installed: the package manager gives a launch intent only for an
    /// installed package (the manifest's queries make them visible).
    /// </summary>
    public class SocialServiceAndroid : ISocialService
    {
        public bool isFacebook()
        {
            return Instalada("com.facebook.katana");
        }

        public bool isTwitter()
        {
            return Instalada("com.twitter.android");
        }

        public bool isWhatsapp()
        {
            return Instalada("com.whatsapp");
        }

        static bool Instalada(string paquete)
        {
            return AndroidApp.Context.PackageManager.GetLaunchIntentForPackage(paquete) != null;
        }
    }
}
