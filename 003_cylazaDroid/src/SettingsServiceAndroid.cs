/*
 * Implements ISettingsService for Android, registered with the Forms DependencyService. It opens
 * system settings screens: either the location source page or this app's own details page.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using cylaza.Services.Settings;
using Xamarin.Essentials;
using Plugin.CurrentActivity;
using AndroidApp = Android.App.Application;

[assembly: Xamarin.Forms.Dependency(typeof(cylaza.Droid.SettingsServiceAndroid))]
namespace cylaza.Droid
{
    public class SettingsServiceAndroid : ISettingsService
    {
        public void OpenGPSSettings()
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            // Started from the application context rather than an activity, which Android only
            // allows with the NewTask flag.
            intent.AddFlags(ActivityFlags.NewTask);
            AndroidApp.Context.StartActivity(intent);
        }

        public void OpenSettings()
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
            string PackageId = AppInfo.PackageName;
            // Builds a "package:<id>" URI so the details screen opens for this app. It is launched
            // from the current activity with request code 10001.
            Android.Net.Uri uri = Android.Net.Uri.FromParts("package", PackageId, null);
            intent.SetData(uri);
            CrossCurrentActivity.Current.Activity.StartActivityForResult(intent, 10001);
        }
    }
}
