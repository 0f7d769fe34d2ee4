// Stands in for Mono.Android's Android.OS, Android.Net, Android.Provider, Android.Media and Android.Webkit
// pieces DalneDor.Droid calls: bundles, the SDK level, URIs, the device id and the default ringtone.
using System.Collections.Generic;
using Android.Content;

namespace Android.OS
{
    public enum BuildVersionCodes { O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at API 28 here, so any check against O or P always takes the newer branch,
            /// where a device reports its own SDK level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        /// <summary>
        /// Only string values can be stored, while Android's Bundle holds many value types.
        /// </summary>
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v : null;
        public ICollection<string> KeySet() => values.Keys;
        public Java.Lang.Object Get(string key) => values.TryGetValue(key, out var v) ? new Java.Lang.Object(v) : null;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public string GetQueryParameter(string key)
        {
            int q = text.IndexOf('?');
            if (q < 0) return null;
            foreach (var pair in text.Substring(q + 1).Split('#')[0].Split('&'))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                if (System.Uri.UnescapeDataString(kv[0]) == key) return kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
            }
            return null;
        }
        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name) => resolver.Secure.TryGetValue(name, out var v) ? v : null;
        }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
    }
}

namespace Android.Webkit
{
    public static class WebView
    {
        public static void SetWebContentsDebuggingEnabled(bool enabled) { }
    }
}
