// Stands in for the Android support library (Xamarin.Android.Support.v4/Compat): notification builder, permission
// requests and drawable lookup.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        /// <summary>Asks the user; the host answers (it allows) through Activity.OnRequestPermissionsResult.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            lock (Requests) Requests.Add((activity, permissions, requestCode));
        }
        internal static readonly List<(Activity Activity, string[] Permissions, int RequestCode)> Requests = new List<(Activity, string[], int)>();
    }

    public static class NotificationCompat
    {
        public class Style : Java.Lang.Object
        {
            internal string Text;
        }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string text) { Text = text; return this; }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            public Builder(Context context, string channelId) { n.ChannelId = channelId; }
            /// <summary>
            /// The icon, ticker, defaults and sound are dropped, so the built Notification holds
            /// none of them; Android rejects a notification posted without a valid small icon,
            /// which this stub cannot show.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetTicker(string ticker) => this;
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetStyle(Style style) { n.BigText = style?.Text; return this; }
            public Builder SetDefaults(int defaults) => this;
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Notification Build() => n;
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
    }
}
