// Stand-in for the AndroidX, Google Play services and Firebase (App, Iid, Messaging) members the
// Android head calls. This machine has no Play services: no token unless a host sets one, topics
// subscribed are printed and kept, and messages arrive only when a host delivers them.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity { }

    /// <summary>Named by an alias only; nothing in it is called.</summary>
    public sealed class AlertDialog { AlertDialog() { } }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// This reads only the host-set GrantedPermissions, and the context is ignored.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            lock (PackageManager.GrantedPermissions)
                return PackageManager.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class BigTextStyle
        {
            internal string Texto;

            public BigTextStyle BigText(string cs)
            {
                Texto = cs;
                return this;
            }
        }

        public class Builder
        {
            readonly Notification notificacion = new Notification();

            public Builder(Context context, string channelId) => notificacion.ChannelId = channelId;

            /// <summary>
            /// The icon is ignored and SetAutoCancel does nothing. A notification whose
            /// ContentIntent a test starts therefore stays in NotificationManager.Shown, whereas
            /// Android's auto-cancel removes it.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title) { notificacion.Title = title; return this; }

            public Builder SetContentText(string text) { notificacion.Text = text; return this; }

            public Builder SetAutoCancel(bool autoCancel) => this;

            /// <summary>
            /// This replaces the content text with the big text. Android keeps the content text for
            /// the collapsed view and shows the big text when the notification is expanded. A style
            /// whose BigText has not been called yet gives null text here.
            /// </summary>
            public Builder SetStyle(BigTextStyle style) { notificacion.Text = style.Texto; return this; }

            public Builder SetContentIntent(PendingIntent intent) { notificacion.ContentIntent = intent; return this; }

            public Notification Build() => notificacion;
        }
    }

    public class NotificationManagerCompat
    {
        readonly NotificationManager manager;

        NotificationManagerCompat(NotificationManager manager) => this.manager = manager;

        public static NotificationManagerCompat From(Context context) =>
            new NotificationManagerCompat((NotificationManager)context.GetSystemService(Context.NotificationService));

        public void Notify(int id, Notification notification) => manager.Notify(id, notification);

        public void Cancel(int id) => manager.Cancel(id);
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    /// <summary>Play services are missing on this machine.</summary>
    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.ServiceMissing;

        public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing;

        public string GetErrorString(int errorCode) => errorCode == ConnectionResult.ServiceMissing ? "SERVICE_MISSING" : "UNKNOWN_ERROR_CODE";
    }
}

namespace Firebase
{
    public class FirebaseApp
    {
        static readonly FirebaseApp instancia = new FirebaseApp();

        public static FirebaseApp InitializeApp(Context context) => instancia;
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The registration token; none without Play services unless a host sets it.</summary>
        public string Token { get; set; }
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        public static readonly List<string> Topics = new List<string>();

        public void SubscribeToTopic(string topic)
        {
            lock (Topics)
                if (!Topics.Contains(topic))
                    Topics.Add(topic);
            Console.WriteLine("[FCM] subscribed to topic " + topic);
        }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    /// <summary>A push message, as a host delivers it to FirebaseMessagingService.OnMessageReceived.</summary>
    public class RemoteMessage
    {
        readonly Notification notificacion;

        public RemoteMessage(string from, IDictionary<string, string> data, Notification notification)
        {
            From = from;
            Data = data;
            notificacion = notification;
        }

        public string From { get; }

        public IDictionary<string, string> Data { get; }

        public Notification GetNotification() => notificacion;

        public class Notification
        {
            public Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }

            public string Body { get; }
        }
    }
}
