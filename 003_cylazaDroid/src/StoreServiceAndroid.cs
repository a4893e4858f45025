using cylaza.Services.Store;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(cylaza.Droid.StoreServiceAndroid))]
namespace cylaza.Droid
{
    /// <summary>
    /// The app's page in the Play Store.
    /// </summary>
    public class StoreServiceAndroid : IStoreService
    {
        public string GetStoreURL()
        {
            return "https://play.google.com/store/apps/details?id=" + AppInfo.PackageName;
        }
    }
}
