// Stand-in for the Mono.Android members the Android head calls. The phone's side is printed:
// activities and settings screens started (kept in Headless.Shown too), notifications posted, alarms set, permission requests.
// Device state a host may set: PackageManager.InstalledPackages and GrantedPermissions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() { }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Library resource ids need no update here: the designer's ids are final.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Media
{
    /// <summary>Only the namespace is imported; nothing in it is called.</summary>
    public sealed class AudioManager { AudioManager() { } }
}

namespace Android.Content.Res
{
    /// <summary>Only the namespace is imported; nothing in it is called.</summary>
    public sealed class Resources { Resources() { } }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string texto;

        Uri(string texto) => this.texto = texto;

        /// <summary>
        /// The parts are joined as given. Android's Uri.fromParts encodes the scheme-specific part
        /// and the fragment, so a part with reserved characters reads differently here.
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));

        public override string ToString() => texto;
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> valores = new Dictionary<string, object>();

        public string GetString(string key) => valores.TryGetValue(key, out var v) ? v as string : null;

        public override string ToString() => "{" + string.Join(", ", valores.Select(v => v.Key + "=" + v.Value)) + "}";
    }

    public enum BuildVersionCodes { Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This always reports Tiramisu, whatever machine runs it, so code that branches on the
            /// SDK level only ever takes the Tiramisu path.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static void Debug(string tag, string msg) => Console.WriteLine($"[LOG D/{tag}] {msg}");

        public static void Info(string tag, string msg) => Console.WriteLine($"[LOG I/{tag}] {msg}");

        public static void Error(string tag, string format, params object[] args) => Console.WriteLine($"[LOG E/{tag}] " + string.Format(format, args));
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { SingleTop = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    public enum Permission { Denied = -1, Granted = 0 }

    /// <summary>The device's packages and this app's granted permissions, as a host sets them.</summary>
    public class PackageManager : Java.Lang.Object
    {
        public static readonly HashSet<string> InstalledPackages = new HashSet<string>();

        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();

        public Intent GetLaunchIntentForPackage(string packageName)
        {
            lock (InstalledPackages)
                return InstalledPackages.Contains(packageName) ? new Intent("android.intent.action.MAIN") : null;
        }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ClearTop = 67108864, NewTask = 268435456 }

    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string AlarmService = "alarm";

        public PackageManager PackageManager { get; } = new PackageManager();

        /// <summary>
        /// This only prints the intent and records it in Headless.Shown. Unlike Android, nothing is
        /// launched and no activity's OnCreate runs.
        /// </summary>
        public virtual void StartActivity(Intent intent) => HeadlessForms.Headless.Show("[START] " + intent);

        /// <summary>
        /// Each call gives a new manager, and any name other than the notification or alarm service
        /// gives null. Android returns many more system services.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) =>
            name == NotificationService ? new Android.App.NotificationManager()
            : name == AlarmService ? new Android.App.AlarmManager() : (Java.Lang.Object)null;
    }

    public class ContextWrapper : Context
    {
        protected virtual void AttachBaseContext(Context @base) { }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(string action) => Action = action;

        public Intent(Context packageContext, Type type) => Component = type;

        public string Action { get; }

        /// <summary>The activity, service or receiver class the intent names.</summary>
        public Type Component { get; }

        public Android.Net.Uri Data { get; private set; }

        public Bundle Extras { get; private set; }

        /// <summary>
        /// Flags are dropped here, unlike Android, which adds them to the intent. They neither
        /// appear in ToString nor change how anything starts.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent PutExtra(string name, string value) => PutValor(name, value);

        public Intent PutExtra(string name, int value) => PutValor(name, value);

        Intent PutValor(string name, object value)
        {
            (Extras = Extras ?? new Bundle()).valores[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => Extras?.GetString(name);

        public int GetIntExtra(string name, int defaultValue) =>
            Extras != null && Extras.valores.TryGetValue(name, out var v) && v is int i ? i : defaultValue;

        public override string ToString() =>
            (Action ?? Component?.FullName) + (Data != null ? " " + Data : "") + (Extras != null ? " " + Extras : "");
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
    }

    public class Application : ContextWrapper
    {
        public static Context Context { get; } = new Application();
    }

    public class Service : ContextWrapper { }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Activity : ContextWrapper
    {
        public Intent Intent { get; set; }

        public Android.Views.IWindowManager WindowManager { get; } = new Android.Views.WindowManager();

        /// <summary>The permissions of the request waiting for the user, and its code; the host answering it sets null.</summary>
        public string[] RequestedPermissions { get; set; }

        public int PermissionsRequestCode { get; private set; }

        /// <summary>What the system does to start the activity: attach its base context, then OnCreate.</summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            AttachBaseContext(Application.Context);
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        /// <summary>
        /// This only records and prints the request. No dialog appears and, unlike Android,
        /// OnRequestPermissionsResult is never called from here, so a host must answer.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            RequestedPermissions = permissions;
            PermissionsRequestCode = requestCode;
            Console.WriteLine($"[PERMISSIONS] request {requestCode}: {string.Join(", ", permissions)}");
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        /// <summary>
        /// This prints and records only. OnActivityResult is never called back, as Android would do
        /// when the started activity finishes.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) => HeadlessForms.Headless.Show($"[START] {intent} (result {requestCode})");
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) => Id = id;

        public string Id { get; }
        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public int Id { get; internal set; }
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }

        public override string ToString() => $"#{Id} [{ChannelId}] {Title}: {Text}" + (ContentIntent != null ? " -> " + ContentIntent.Intent : "");
    }

    /// <summary>The notification shade: channels by id, and the notifications shown (a test taps one by starting its ContentIntent.Intent).</summary>
    public class NotificationManager : Java.Lang.Object
    {
        public static readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();

        public static readonly List<Notification> Shown = new List<Notification>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (Channels) Channels[channel.Id] = channel;
        }

        public void Notify(int id, Notification notification)
        {
            notification.Id = id;
            lock (Channels)
                if (!Channels.ContainsKey(notification.ChannelId ?? ""))
                {
                    Console.WriteLine($"[NOTIFY] dropped, no channel {notification.ChannelId}: {notification}");
                    return;
                }
            lock (Shown)
            {
                Shown.RemoveAll(n => n.Id == id);
                Shown.Add(notification);
            }
            Console.WriteLine("[NOTIFY] " + notification);
        }

        public void Cancel(int id)
        {
            lock (Shown) Shown.RemoveAll(n => n.Id == id);
        }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, UpdateCurrent = 134217728, Immutable = 67108864 }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(int requestCode, Intent intent, bool broadcast)
        {
            RequestCode = requestCode;
            Intent = intent;
            Broadcast = broadcast;
        }

        public int RequestCode { get; }
        public Intent Intent { get; }
        public bool Broadcast { get; }

        /// <summary>
        /// The context and flags are ignored, so OneShot, UpdateCurrent and Immutable change
        /// nothing in this stub.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(requestCode, intent, false);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(requestCode, intent, true);

        /// <summary>
        /// Two pending intents count as the same when their request code, kind and target class
        /// match. Android also compares action, data and categories, so intents that differ only
        /// there are treated as one here.
        /// </summary>
        internal bool Igual(PendingIntent otro) => otro.RequestCode == RequestCode && otro.Broadcast == Broadcast && otro.Intent.Component == Intent.Component;

        /// <summary>Delivers a broadcast to its receiver on the UI thread, as the system does when an alarm goes off.</summary>
        internal void Send() => HeadlessForms.Headless.Loop.Post(_ =>
            ((BroadcastReceiver)Activator.CreateInstance(Intent.Component)).OnReceive(Application.Context, Intent), null);

        public override string ToString() => Intent.ToString();
    }

    public enum AlarmType { RtcWakeup = 0 }

    /// <summary>Alarms set, by pending intent; one goes off while this process still runs when its time comes.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public static readonly Dictionary<PendingIntent, DateTime> Alarms = new Dictionary<PendingIntent, DateTime>();

        static readonly Dictionary<PendingIntent, Timer> relojes = new Dictionary<PendingIntent, Timer>();

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            var cuando = DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis).LocalDateTime;
            Console.WriteLine($"[ALARM] {cuando:yyyy-MM-dd HH:mm} {operation}");
            var espera = Math.Max(0, (cuando - DateTime.Now).TotalMilliseconds);
            lock (Alarms)
            {
                Alarms[operation] = cuando;
                // A wait of int.MaxValue milliseconds (about 24.8 days) or more is kept in Alarms
                // but never fires here, while Android fires it when the time comes. The alarm type
                // is ignored.
                if (espera < int.MaxValue)
                    relojes[operation] = new Timer(_ =>
                    {
                        lock (Alarms) { Alarms.Remove(operation); relojes.Remove(operation); }
                        operation.Send();
                    }, null, (long)espera, Timeout.Infinite);
            }
        }

        public void Cancel(PendingIntent operation)
        {
            lock (Alarms)
                foreach (var puesta in Alarms.Keys.Where(p => p.Igual(operation)).ToList())
                {
                    Alarms.Remove(puesta);
                    if (relojes.Remove(puesta, out var reloj))
                        reloj.Dispose();
                    Console.WriteLine("[ALARM] cancelled " + puesta);
                }
        }
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public int Width { get; protected set; }
        public int Height { get; protected set; }
        public Drawable Background { get; set; } = new Drawable();

        public void SetPadding(int left, int top, int right, int bottom) { }
    }

    public class ViewGroup : View
    {
        public void SetClipChildren(bool clipChildren) { }

        /// <summary>Nothing is drawn headless.</summary>
        protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime) => false;
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    /// <summary>The headless device's screen (Xamarin.Forms Device.Info, set by Forms.Init).</summary>
    public class Display : Java.Lang.Object
    {
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var tamano = Xamarin.Forms.Device.Info.PixelScreenSize;
            outMetrics.WidthPixels = (int)tamano.Width;
            outMetrics.HeightPixels = (int)tamano.Height;
        }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text) => Text = text;

        public string Text { get; }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        string texto;

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => texto;
            set
            {
                texto = value;
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(value));
            }
        }

        public void SetTextColor(Color color) { }
    }

    public class EditText : TextView { }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        Color(int argb) => this.argb = argb;

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(alpha << 24 | red << 16 | green << 8 | blue);

        public static Color Rgb(int red, int green, int blue) => Argb(255, red, green, blue);

        public static Color Transparent => new Color(0);

        public static Color Black => Rgb(0, 0, 0);

        public static implicit operator int(Color color) => color.argb;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom) { }
    }

    public class Path : Java.Lang.Object
    {
        public enum Direction { Cw, Ccw }

        public void AddRoundRect(RectF rect, float[] radii, Direction dir) { }
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style { Fill, Stroke }

        public bool AntiAlias { get; set; }
        public float StrokeWidth { get; set; }
        public Color Color { get; set; }

        public void SetStyle(Style style) { }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { SrcIn }
    }

    /// <summary>Draws nothing: no screen here.</summary>
    public class Canvas : Java.Lang.Object
    {
        /// <summary>
        /// Save always returns 1 and ClipPath always returns true. On Android, save returns the
        /// save count and clipPath reports whether the clip is non-empty.
        /// </summary>
        public int Save() => 1;

        public bool ClipPath(Path path) => true;

        public void Restore() { }

        public void DrawPath(Path path, Paint paint) { }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Drawable Mutate() => this;

        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    public class GradientDrawable : Drawable
    {
        public void SetCornerRadius(float radius) { }

        public void SetColor(int argb) { }

        public void SetStroke(int width, int color) { }
    }
}
