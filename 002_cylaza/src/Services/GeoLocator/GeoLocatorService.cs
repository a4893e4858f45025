using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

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
        /// No permission plugin is referenced here; the answer is whether the device offers
        /// location at all.
        /// </summary>
        public Task<bool> PromptForLocationRequest()
        {
            return Task.FromResult(CrossGeolocator.Current.IsGeolocationAvailable);
        }
    }
}
