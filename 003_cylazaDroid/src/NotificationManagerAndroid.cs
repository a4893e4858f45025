using System;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using cylaza.Services.Storage;
using AndroidApp = Android.App.Application;

[assembly: Xamarin.Forms.Dependency(typeof(cylaza.Droid.NotificationManagerAndroid))]
namespace cylaza.Droid
{
    /// <summary>
    /// Local notifications: an alarm per id goes off at the given time and posts the notification on
    /// the app's channel. A cancel removes both the pending alarm and a notification already shown.
    /// </summary>
    public class NotificationManagerAndroid : INotificationManager
    {
        public void SendNotification(string title, string message, DateTime when, int id)
        {
            SendNotification(title, message, when, id, false);
        }

        public void SendNotification(string title, string message, DateTime when, int id, bool cancel)
        {
            var context = AndroidApp.Context;
            var intent = new Intent(context, typeof(AlarmHandler));
            intent.PutExtra("title", title);
            intent.PutExtra("txt", message);
            intent.PutExtra("id", id);
            var pendingIntent = PendingIntent.GetBroadcast(context, id, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            if (cancel)
            {
                alarmManager.Cancel(pendingIntent);
                NotificationManagerCompat.From(context).Cancel(id);
                return;
            }
            alarmManager.Set(AlarmType.RtcWakeup, new DateTimeOffset(when).ToUnixTimeMilliseconds(), pendingIntent);
        }
    }

    /// <summary>
    /// Posts the notification when its alarm goes off. Tapping it opens the app with its title and text,
    /// the extras MainActivity reads.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class AlarmHandler : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var id = intent.GetIntExtra("id", 0);
            var abrir = new Intent(context, typeof(MainActivity));
            abrir.AddFlags(ActivityFlags.ClearTop);
            abrir.PutExtra("title", intent.GetStringExtra("title"));
            abrir.PutExtra("txt", intent.GetStringExtra("txt"));
            var pendingIntent = PendingIntent.GetActivity(context, id, abrir, PendingIntentFlags.Immutable);
            var builder = new NotificationCompat.Builder(context, MainActivity.CHANNEL_ID)
                .SetSmallIcon(Resource.Drawable.ic_stat_ic_notification)
                .SetContentTitle(intent.GetStringExtra("title"))
                .SetContentText(intent.GetStringExtra("txt"))
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);
            NotificationManagerCompat.From(context).Notify(id, builder.Build());
        }
    }
}
