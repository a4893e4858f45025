using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace cylaza.Services.GeoLocator
{
    /// <summary>
    /// Device position through Plugin.Geolocator. GetCurrentPosition gives null when location is
    /// switched off, which callers treat as "GPS off".
    /// </summary>
    public class GeoLocatorService : IGeoLocatorService
    {
        public Task<bool> IsLocationAvailable()
        {
            return Task.FromResult(CrossGeolocator.Current.IsGeolocationAvailable && CrossGeolocator.Current.IsGeolocationEnabled);
        }

        public async Task<Position> GetCurrentPosition()
        {
            if (!await IsLocationAvailable())
                return null;
            return await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Asks the user for the location permission; true only when it is granted.
        /// </summary>
        public async Task<bool> PromptForLocationRequest()
        {
            var estados = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
            return estados.TryGetValue(Permission.Location, out var estado) && estado == PermissionStatus.Granted;
        }
    }
}
