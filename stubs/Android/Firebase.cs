// Stands in for the Firebase bindings (Xamarin.Firebase.Analytics, .Iid, .Messaging): analytics events are kept in a
// list, the instance id issues a token, and the messaging service turns an intent's extras into a RemoteMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        public static class Event
        {
            public const string SelectContent = "select_content";
        }

        static FirebaseAnalytics instance;
        public static FirebaseAnalytics GetInstance(Context context) => instance ??= new FirebaseAnalytics();
        internal static void Reset() => instance = null;

        /// <summary>Events logged while collection was enabled: name and parameters.</summary>
        public List<(string Name, Dictionary<string, string> Parameters)> Events { get; } = new List<(string, Dictionary<string, string>)>();
        public bool CollectionEnabled { get; private set; } = true;
        public void SetAnalyticsCollectionEnabled(bool enabled) => CollectionEnabled = enabled;
        public void LogEvent(string name, Bundle parameters)
        {
            if (CollectionEnabled)
                lock (Events) Events.Add((name, parameters?.KeySet().ToDictionary(k => k, k => parameters.GetString(k)) ?? new Dictionary<string, string>()));
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Android.App.Service
    {
        public virtual void OnTokenRefresh() { }
    }

    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; private set; } = new FirebaseInstanceId();
        /// <summary>Null until the token is issued (at the app's first start).</summary>
        public string Token { get; private set; }
        internal static void Reset() => Instance = new FirebaseInstanceId();
        internal string Issue() => Token = "stand-in-fcm-token-" + Guid.NewGuid().ToString("N");
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }

        public virtual void HandleIntent(Intent intent)
        {
            var builder = new RemoteMessage.Builder("");
            // Every extra becomes a Data entry and To stays empty; Firebase also handles
            // notification and other intent kinds and keeps its own reserved keys out of Data.
            foreach (var key in intent.Extras?.KeySet() ?? new string[0]) builder.AddData(key, intent.Extras.GetString(key));
            OnMessageReceived(builder.Build());
        }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public string To { get; private set; }
        public IDictionary<string, string> Data { get; } = new Dictionary<string, string>();

        public class Builder : Java.Lang.Object
        {
            readonly RemoteMessage m = new RemoteMessage();
            public Builder(string to) { m.To = to; }
            public Builder AddData(string key, string value) { m.Data[key] = value; return this; }
            public RemoteMessage Build() => m;
        }
    }
}
