// Stands in for Android's content layer (Mono.Android: Android.Content, .Content.PM, .Content.Res, Android.Util):
// the context the app runs in (package name, system services, shared preferences, started activities), intents
// with action, data and extras, broadcast receivers and resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string KeyguardService = "keyguard";
        public const string ActivityService = "activity";
        public const string AlarmService = "alarm";

        // Every context of the app leads to the one application context, which holds the state.
        public virtual string PackageName => Application.Context.PackageName;
        public virtual ContentResolver ContentResolver => Application.Context.ContentResolver;
        public virtual Resources Resources => Application.Context.Resources;
        public virtual void StartActivity(Intent intent) => Application.Context.StartActivity(intent);
        public virtual Java.Lang.Object GetSystemService(string name) => Application.Context.GetSystemService(name);
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Application.Context.GetSharedPreferences(name, mode);
        /// <summary>
        /// Any id gives a 70 by 70 bitmap that carries only that id, where Android loads the
        /// resource and throws Resources.NotFoundException for an id it lacks.
        /// </summary>
        public Drawable GetDrawable(int id) => new BitmapDrawable(Resources, new Bitmap(70, 70) { ResourceId = id });
        /// <summary>
        /// The theme is ignored here; Android applies it to the context.
        /// </summary>
        public virtual void SetTheme(int resid) { }
    }

    public class ContextWrapper : Context
    {
        public Context BaseContext => Application.Context;
    }

    /// <summary>The application context: the one place the phone keeps the app's state.</summary>
    internal sealed class ApplicationContext : Context
    {
        readonly string packageName;
        readonly ContentResolver resolver = new ContentResolver();
        readonly Resources resources = new Resources();
        readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();
        internal readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>
        {
            [NotificationService] = new NotificationManager(),
            [KeyguardService] = new KeyguardManager(),
            [ActivityService] = new ActivityManager(),
            [AlarmService] = new AlarmManager(),
        };
        internal readonly List<Intent> StartedActivities = new List<Intent>();

        internal ApplicationContext(string packageName) { this.packageName = packageName; }
        public override string PackageName => packageName;
        public override ContentResolver ContentResolver => resolver;
        public override Resources Resources => resources;
        /// <summary>
        /// The intent is only recorded: no activity starts and its flags are not checked, where
        /// Android launches the target activity.
        /// </summary>
        public override void StartActivity(Intent intent) { lock (StartedActivities) StartedActivities.Add(intent); }
        public override Java.Lang.Object GetSystemService(string name) => Services.TryGetValue(name, out var s) ? s : null;
        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            // The mode is ignored and values stay in memory only, so they are lost when the
            // application context is reset, while Android writes each preferences file to storage.
            lock (preferences) return preferences.TryGetValue(name, out var p) ? p : preferences[name] = new SharedPreferences();
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>Settings.Secure values of this install (android_id).</summary>
        internal readonly Dictionary<string, string> Secure = new Dictionary<string, string>
        {
            ["android_id"] = Guid.NewGuid().ToString("N").Substring(0, 16),
        };
    }

    [Flags]
    public enum ActivityFlags
    {
        NewDocument = 0x80000, ClearTop = 0x4000000, MultipleTask = 0x8000000, NewTask = 0x10000000, NoHistory = 0x40000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionCall = "android.intent.action.CALL";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type) { ComponentType = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        /// <summary>The class the intent is addressed to (an activity or a broadcast receiver), if explicit.</summary>
        public Type ComponentType { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { (Extras ??= new Bundle()).PutString(name, value); return this; }
        public string GetStringExtra(string name) => Extras?.GetString(name);
        public override string ToString() =>
            $"Intent {{ act={Action} dat={Data} cmp={ComponentType?.Name} extras={(Extras == null ? "" : string.Join(", ", Extras.KeySet().Select(k => k + "=" + Extras.GetString(k))))} }}";
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public string Label { get; set; }
    }

    public enum FileCreationMode { Private = 0 }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    // Kept in memory per name for the life of the install.
    internal sealed class SharedPreferences : ISharedPreferences
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public string GetString(string key, string defValue) { lock (values) return values.TryGetValue(key, out var v) ? v : defValue; }
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, string> changes = new Dictionary<string, string>();
            public Editor(SharedPreferences owner) { this.owner = owner; }
            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
            public bool Commit()
            {
                lock (owner.values) foreach (var c in changes) owner.values[c.Key] = c.Value;
                // Commit always reports success here; Android's Commit returns false when the
                // write to storage fails.
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
    public enum ScreenOrientation { UserPortrait = 12 }
    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public void SetToDefaults() { }
    }

    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        /// <summary>
        /// The configuration is not applied here, unlike Android, which updates the resources with
        /// it.
        /// </summary>
        public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics) { }

        /// <summary>Looks the name up in the app's generated Resource class (the resource table aapt builds); 0 if absent.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // Only a bare entry name works and defPackage is ignored, and defType must not be
            // empty; Android also accepts names qualified as package:type/entry, with a null
            // defType.
            var field = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes().Where(t => t.Name == "Resource"))
                .Select(t => t.GetNestedType(char.ToUpperInvariant(defType[0]) + defType.Substring(1))?.GetField(name, BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(f => f != null);
            return field == null ? 0 : (int)field.GetValue(null);
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object { }
}
