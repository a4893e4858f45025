/*
 * Handles incoming FCM messages. Each message's "title" and "txt" data fields are saved as a
 * Notificacion through StorageService, and that save is awaited before anything is posted. The
 * message is then shown as a system notification; tapping it reopens MainActivity with the message
 * data as intent extras.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.Util;
using Firebase.Messaging;
using cylaza.Services.Storage;

namespace cylaza.Droid
{
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";
        public async override void OnMessageReceived(RemoteMessage message)
        {
            cylaza.Model.Notificacion notificacionNueva = new cylaza.Model.Notificacion();
            notificacionNueva.title = this.GetDataField(message, "title");
            notificacionNueva.txt = this.GetDataField(message, "txt");
            notificacionNueva.fecha = DateTime.Now;
            var storage = new StorageService();
            await storage.AgregaNotificacionAsync(notificacionNueva);
            Log.Debug(TAG, "From: " + message.From);
            Log.Debug(TAG, "Notification Message Body: " + message.GetNotification()?.Body);
            SendNotification(message.GetNotification(), message.Data);
        }

        // Returns an empty string, never null, when the message, its data or the key is missing,
        // so the Notificacion fields are always set.
        private string GetDataField(RemoteMessage message, string field){
            if (message != null && message.Data != null){
                if (!message.Data.ContainsKey(field)){
                    return string.Empty;
                }

                return message.Data[field];
            }

            return string.Empty;
        }

        void SendNotification(RemoteMessage.Notification notification, System.Collections.Generic.IDictionary<string, string> data)
        {
            var intent = new Intent (this, typeof (MainActivity));
            // ClearTop removes any activities above an existing MainActivity, so the tap returns
            // to it instead of stacking a second copy.
            intent.AddFlags (ActivityFlags.ClearTop);

            // Every data pair becomes an extra; MainActivity.OnCreate reads the "title" and "txt"
            // extras from these.
            foreach (var key in data.Keys){
                intent.PutExtra (key, data [key]);
            }

            PendingIntent pendingIntent ;
            // Above API 30 (Android 12 and later) a pending intent must state its mutability, so
            // Immutable is used there. Older versions use OneShot so the intent fires once.
            if ((int)Build.VERSION.SdkInt > 30){
                pendingIntent = PendingIntent.GetActivity (this, MainActivity.NOTIFICATION_ID, intent, PendingIntentFlags.Immutable);
            } else {
                pendingIntent = PendingIntent.GetActivity (this, MainActivity.NOTIFICATION_ID, intent, PendingIntentFlags.OneShot);
            }

            var bigTextStyle = new NotificationCompat.BigTextStyle ();
            // A data-only message has no notification part: its data's title and txt are shown.
            bigTextStyle.BigText (notification?.Body ?? (data.ContainsKey("txt") ? data["txt"] : ""));

            var notificationBuilder = new NotificationCompat.Builder (this, MainActivity.CHANNEL_ID)
                                                      .SetSmallIcon (Resource.Drawable.ic_stat_ic_notification)
                                                      .SetContentTitle (notification?.Title ?? (data.ContainsKey("title") ? data["title"] : ""))
                                                      .SetAutoCancel (true)
                                                      .SetStyle (bigTextStyle)
                                                      .SetContentIntent(pendingIntent);
            var notificationManager = NotificationManagerCompat.From (this);
            // The fixed id means each new notification replaces the previous one instead of adding
            // another entry.
            notificationManager.Notify (MainActivity.NOTIFICATION_ID, notificationBuilder.Build());
        }
    }
}
