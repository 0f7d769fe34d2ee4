// Stand-in for Plugin.Geolocator: the stand-in device's position and its address come from env DALNEDOR_POSITION
// ("latitude,longitude,AdminArea"), by default Austin, Texas.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Address
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string AdminArea { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public class GeolocatorImplementation
    {
        static string[] Setting() =>
            (Environment.GetEnvironmentVariable("DALNEDOR_POSITION") is string value && value.Length > 0 ? value : "30.2672,-97.7431,Texas").Split(',');

        public bool IsGeolocationEnabled => true;

        /// <summary>
        /// The timeout is ignored; no device fix is taken, unlike Plugin.Geolocator.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan timeout)
        {
            var parts = Setting();
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }

        /// <summary>
        /// mapKey is ignored and nothing is geocoded: the one address echoes the given position
        /// plus the configured AdminArea.
        /// </summary>
        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey)
        {
            var parts = Setting();
            IEnumerable<Address> addresses = new[]
            {
                new Address { Latitude = position.Latitude, Longitude = position.Longitude, AdminArea = parts.Length > 2 ? parts[2].Trim() : null }
            };
            return Task.FromResult(addresses);
        }
    }

    public static class CrossGeolocator
    {
        public static bool IsSupported => true;

        public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
    }
}
