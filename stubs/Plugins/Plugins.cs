// Stand-in for Plugin.Permissions and Plugin.Geolocator: the device's user and its GPS. The
// Device's setting DEVICE_LOCATION ("lat,lon") is where the phone is; with it set the location
// permission is granted, without it denied.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Camera,
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        internal static string DeviceLocation => Environment.GetEnvironmentVariable("DEVICE_LOCATION");

        /// <summary>
        /// No prompt is shown, unlike the plugin: Location is granted only while DEVICE_LOCATION is
        /// set, and every other permission, Camera included, is denied.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p,
                p => p == Permission.Location && !string.IsNullOrWhiteSpace(DeviceLocation) ? PermissionStatus.Granted : PermissionStatus.Denied));
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;
    using Plugin.Permissions;

    public class CrossGeolocator
    {
        public static CrossGeolocator Current { get; } = new CrossGeolocator();

        /// <summary>
        /// The timeout is ignored, and the position is parsed from DEVICE_LOCATION instead of
        /// coming from a GPS.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var parts = (PermissionsImplementation.DeviceLocation ?? throw new InvalidOperationException("The location permission is denied")).Split(',');
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }
    }
}
