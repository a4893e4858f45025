// Stand-in for Xamarin.Essentials (whose netstandard build only throws): device facts of this machine
// reported as the Android device, secure storage in a JSON file, and URIs opened printed as "[OPEN] <uri>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.name == b.name;

        public static bool operator !=(DevicePlatform a, DevicePlatform b) => a.name != b.name;

        public override bool Equals(object obj) => obj is DevicePlatform p && p == this;

        public override int GetHashCode() => (name ?? "").GetHashCode();

        public override string ToString() => name ?? "Unknown";
    }

    public readonly struct DeviceIdiom
    {
        readonly string name;

        DeviceIdiom(string name) => this.name = name;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public override string ToString() => name ?? "Unknown";
    }

    public static class DeviceInfo
    {
        static string Read(string path) => File.Exists(path) ? File.ReadAllText(path).Trim() : null;

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static string VersionString => Environment.OSVersion.Version.ToString();

        public static string Model => Read("/sys/class/dmi/id/product_name") ?? Environment.MachineName;

        public static string Manufacturer => Read("/sys/class/dmi/id/sys_vendor") ?? "Unknown";
    }

    public static class AppInfo
    {
        // No package name appears in the app's code; this follows its namespace.
        public static string PackageName => "com.cylaza";
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double density)
        {
            Width = width;
            Density = density;
        }

        public double Width { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>This machine has no screen: a 1080 px, 360 dp wide phone display.</summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 3);
    }

    public static class Launcher
    {
        public static List<string> Opened { get; } = new List<string>();

        public static Task OpenAsync(Uri uri) => Open(Opened, uri.OriginalString);

        internal static Task Open(List<string> opened, string uri)
        {
            lock (opened) opened.Add(uri);
            Console.WriteLine("[OPEN] " + uri);
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode { SystemPreferred }

    public static class Browser
    {
        public static List<string> Opened { get; } = new List<string>();

        public static Task OpenAsync(Uri uri) => Launcher.Open(Opened, uri.OriginalString);

        /// <summary>
        /// The library's Browser opens the URI in a browser as the launch mode asks; this stub
        /// ignores the mode and only records and prints the URI.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => Launcher.Open(Opened, uri);
    }

    public static class SecureStorage
    {
        static readonly object gate = new object();

        /// <summary>The JSON file holding the stored values; a host or test may point it elsewhere.</summary>
        public static string FilePath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) is string d && d.Length > 0 ? d : Path.GetTempPath(),
            AppInfo.PackageName, "securestorage.json");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static Task<string> GetAsync(string key)
        {
            lock (gate)
                return Task.FromResult(Load().TryGetValue(key, out string value) ? value : null);
        }

        /// <summary>
        /// Nothing is checked here, so a null value is stored; the library's SetAsync throws
        /// ArgumentNullException for a null value or a blank key.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
            return Task.CompletedTask;
        }
    }
}
