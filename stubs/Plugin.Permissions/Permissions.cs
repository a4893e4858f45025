// Stand-in for Plugin.Permissions: only the members the app calls. On the Android build a request
// reaches the current activity as a permission request, and the user's answer comes back through
// PermissionsImplementation.OnRequestPermissionsResult, which MainActivity forwards. The netstandard
// build only gives the shared app something to compile against.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Location }

    public enum PermissionStatus { Denied, Granted }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
#if NET
        const int CodigoSolicitud = 24;

        TaskCompletionSource<Dictionary<Permission, PermissionStatus>> pendiente;

        /// <summary>Asks the user, through the current activity, for the location permissions.</summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            pendiente = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.RequestPermissions(
                new[] { Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.AccessCoarseLocation }, CodigoSolicitud);
            return pendiente.Task;
        }

        /// <summary>The user's answer: location is granted when either location permission is.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode != CodigoSolicitud)
                return;
            var estado = grantResults.Contains(Android.Content.PM.Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;
            pendiente?.TrySetResult(new Dictionary<Permission, PermissionStatus> { [Permission.Location] = estado });
        }
#else
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) =>
            throw new NotImplementedException("Only the platform's build of Plugin.Permissions asks for permissions.");
#endif
    }
}
