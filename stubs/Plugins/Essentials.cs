// Stand-in for Xamarin.Essentials (Preferences, DeviceInfo, VersionTracking) as called by the app:
// Preferences live in the Plugin.Settings stand-in's file; DeviceInfo describes the stand-in device;
// the app version is "1.0" or env DALNEDOR_APP_VERSION.
using System;
using Plugin.Settings;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        public static void Set(string key, string value) => CrossSettings.Current.AddOrUpdateValue(key, value);
    }

    public enum DeviceType { Unknown, Physical, Virtual }

    public static class DeviceInfo
    {
        public static string Manufacturer => "Stand-in";
        public static string Name => "Stand-in device";
        public static string VersionString => Environment.OSVersion.VersionString;
        public static string Platform => "Android";
        public static string Idiom => "Phone";
        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public static class VersionTracking
    {
        public static void Track() { }

        public static string CurrentVersion =>
            Environment.GetEnvironmentVariable("DALNEDOR_APP_VERSION") is string value && value.Length > 0 ? value : "1.0";
    }
}
