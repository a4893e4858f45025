// Stand-in for Plugin.Geolocator: the device position is the one a host or test sets (none = location off).
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public interface IGeolocator
    {
        bool IsGeolocationAvailable { get; }

        bool IsGeolocationEnabled { get; }

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        /// <summary>The device's position, set by a host or test; null means location is off.</summary>
        public static Position DevicePosition { get; set; }

        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    internal class GeolocatorImplementation : IGeolocator
    {
        public bool IsGeolocationAvailable => true;

        public bool IsGeolocationEnabled => CrossGeolocator.DevicePosition != null;

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            var p = CrossGeolocator.DevicePosition;
            return Task.FromResult(p == null ? null : new Position(p.Latitude, p.Longitude));
        }
    }
}
