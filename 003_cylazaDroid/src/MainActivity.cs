/*
 * Hosts the Xamarin.Forms app on Android and sets up the platform services it uses. OnCreate
 * initialises dialogs, image loading, carousel, Forms, Openpay, Essentials and Firebase, then
 * creates the notification channel. It then loads App, passing a Notificacion when the launching
 * intent carries a "txt" extra, as intents built by MyFirebaseMessagingService do. Finally it
 * records the screen size on App and asks for location, camera and storage permissions.
 * OnRequestPermissionsResult turns the answer into a saved "LocationGranted" application property.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Acr.UserDialogs;
using CarouselView.FormsPlugin.Android;
using Firebase;
using Android.Gms.Common;
using Android.Util;
using cylaza.Services.Storage;
using cylaza.Model;
using Xamarin.Forms;
using Xamarin.Essentials;
using FFImageLoading.Forms.Platform;
using Plugin.CurrentActivity;
using Plugin.Permissions;
using Xamarin.Forms.Platform.Android;
using Android.Media;
using AndroidX.Core.Content;
using AndroidAlertView = AndroidX.AppCompat.App.AlertDialog;
using AndroidApplication = Android.App.Application;
using Openpay.Xamarin;

namespace cylaza.Droid
{
    [Activity(Label = "CYLAZA", Icon = "@drawable/appicon", Theme = "@style/MainTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        public static MainActivity Instance;
        private string appid = "appID";
        private string token = string.Empty;
        
        /// <summary>
        /// Requested together at the end of OnCreate under RequestId; when the result comes back,
        /// only the two location entries are inspected.
        /// </summary>
        readonly string[] Permissions = new string[] {
            Android.Manifest.Permission.AccessFineLocation,
            Android.Manifest.Permission.AccessCoarseLocation,
            Android.Manifest.Permission.Camera,
            Android.Manifest.Permission.ReadExternalStorage
        };
        const int RequestId = 0;
        /// <summary>
        /// Shared with MyFirebaseMessagingService. Its notifications are posted to the channel
        /// created here, and it uses NOTIFICATION_ID as both the pending-intent request code and
        /// the notification id.
        /// </summary>
        internal static readonly string CHANNEL_ID = "CYLAZA";
        internal static readonly int NOTIFICATION_ID = 100;
        
        protected override void AttachBaseContext(Context context) 
        {
            base.AttachBaseContext(context);
        }
        
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate and LoadApplication, so Forms builds its tab bars and
            // toolbars from these layouts.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);

            UserDialogs.Init(this);

            CachedImageRenderer.Init(true);
            CarouselViewRenderer.Init();
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            OpenpayAndroidImpl.Init(this);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            FirebaseApp.InitializeApp(this);
            CreateNotificationChannel();
            
            CrossCurrentActivity.Current.Activity = this;
            
            // Extras hold the FCM data fields that MyFirebaseMessagingService copies into the
            // intent; a non-null "txt" starts the app with that notification, timed now rather
            // than at receipt. Because of SingleTop, a tap while this activity is already on top
            // goes to OnNewIntent and skips this path.
            if(this.Intent.Extras != null){
                if (this.Intent.Extras.GetString("txt") != null){
                    Notificacion notificacionInicia = new Notificacion();
                    notificacionInicia.title =  this.Intent.Extras.GetString("title");
                    notificacionInicia.txt =  this.Intent.Extras.GetString("txt");
                    notificacionInicia.fecha =  DateTime.Now;
                    LoadApplication (new App(notificacionInicia));
                }else{
                    LoadApplication (new App());
                }
            }else{
                LoadApplication (new App());
            }

            // Measured in physical pixels, not device-independent units.
            DisplayMetrics metrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(metrics);
            App.ScreenWidth = metrics.WidthPixels;
            App.ScreenHeight = metrics.HeightPixels;
            
            RequestPermissions(Permissions, RequestId);
            
        }


        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) 
        {
            // Starts false. Each location permission in the result then overwrites it with its
            // current grant state and saves it, so the last one listed decides. For example, fine
            // denied and then coarse granted gives true. The check uses CheckSelfPermission, not
            // grantResults.
            Xamarin.Forms.Application.Current.Properties["LocationGranted"] = false;
            foreach (var permission in permissions)
            {
                if (permission == Android.Manifest.Permission.AccessFineLocation || permission == Android.Manifest.Permission.AccessCoarseLocation) 
                {
                    if (ContextCompat.CheckSelfPermission(this, permission) == Android.Content.PM.Permission.Granted) 
                    {
                        Xamarin.Forms.Application.Current.Properties["LocationGranted"] = true; 
                    }
                    else { 
                        Xamarin.Forms.Application.Current.Properties["LocationGranted"] = false; 
                    }
                    await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                }
            }

            // Forwarded so Plugin.Permissions can complete any permission request it has pending.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26 (Android 8.0); older versions post
            // notifications without one.
            if ((int)Build.VERSION.SdkInt < 26){
                return;
            }

            var channel = new NotificationChannel (CHANNEL_ID, 
                                                   "FCM Notifications",
                                                   NotificationImportance.Default) {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            var notificationManager = (NotificationManager)GetSystemService (Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel (channel); 
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) 
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Returns true only when Play Services report Success. For any other result it returns
        /// false, first logging the error text if the user can resolve the problem.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> IsGooglePlayServicesInstalled()
        {
            var queryResult = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (queryResult == ConnectionResult.Success)
            {
                Log.Info("MainActivity", "Google Play Services is installed on this device.");
                return true;
            }

            if (GoogleApiAvailability.Instance.IsUserResolvableError(queryResult))
            {
                string errorString = GoogleApiAvailability.Instance.GetErrorString(queryResult);
                Log.Error("MainActivity", "There is a problem with Google Play Services on this device: {0} - {1}", queryResult, errorString);
            }
            
           return false;
        }

    }
}
