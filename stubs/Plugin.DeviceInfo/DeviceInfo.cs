// Stand-in for Plugin.DeviceInfo: facts of this machine, reported as the Android device the app runs on.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    /// <summary>
    /// The plugin's enum also lists Windows platforms, but only three values exist here.
    /// </summary>
    public enum Platform { Unknown, Android, iOS }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static bool IsSupported => true;

        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation
    {
        static string Read(string path) => File.Exists(path) ? File.ReadAllText(path).Trim() : null;

        static readonly Version appVersion = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);

        /// <summary>/etc/machine-id, or a hash of the machine name where there is none.</summary>
        public string Id { get; } = Read("/etc/machine-id") ??
            new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).ToString("N");

        public Platform Platform => Platform.Android;

        public string Manufacturer => Read("/sys/class/dmi/id/sys_vendor") ?? "Unknown";

        public string Model => Read("/sys/class/dmi/id/product_name") ?? Environment.MachineName;

        public string Version => Environment.OSVersion.Version.ToString();

        public Version VersionNumber => Environment.OSVersion.Version;

        public string AppVersion => appVersion.ToString();

        /// <summary>
        /// This is the assembly version's build part, where the plugin on Android gives the
        /// package's version code.
        /// </summary>
        public string AppBuild => appVersion.Build.ToString();

        public string DeviceName => Environment.MachineName;
    }
}
