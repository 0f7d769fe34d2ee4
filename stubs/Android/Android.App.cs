// Stands in for Android's app framework (Mono.Android: Android.App, Android.Manifest, Android.Runtime): activities,
// services, the application context, notifications, alarms and dialogs, keeping what a phone would show or schedule.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPathPrefix { get; set; }
    }

    public class Application : ContextWrapper
    {
        static ApplicationContext context;
        /// <summary>The running app's context; the host makes a fresh one for each install (<see cref="Reset"/>).</summary>
        public static Context Context => context ??= new ApplicationContext("com.ZallaNix.eventPrice");
        internal static ApplicationContext Reset(string packageName) => context = new ApplicationContext(packageName);
    }

    public class Activity : ContextThemeWrapper
    {
        public virtual Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        /// <summary>
        /// These lifecycle bases are empty, so a subclass that skips the base call runs unchanged
        /// here, while Android throws SuperNotCalledException when an override of these calls does
        /// not reach the base.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        /// <summary>
        /// Only IsFinishing changes: the activity stays and no pause, stop or destroy follows,
        /// unlike Android, where Finish closes the activity and runs those callbacks.
        /// </summary>
        public void Finish() => IsFinishing = true;

        // What the OS calls (ActivityThread/Instrumentation); the host drives the lifecycle through these.
        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
    }

    public class Service : ContextWrapper { }

    public class Dialog : Java.Lang.Object
    {
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public void Show() => Android.Host.FormsPlatform.Open(new Android.Host.Alert(Title, Message, new string[0], _ => { }));
        public override string ToString() => $"{Title}: {Message}";
    }

    public class AlertDialog : Dialog
    {
        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Context context) { }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public AlertDialog Create() => dialog;
        }
    }

    public class KeyguardManager : Java.Lang.Object
    {
        /// <summary>Whether the screen lock shows; tests may set it.</summary>
        public bool IsKeyguardLocked { get; set; }
    }

    public enum Importance { Foreground = 100, Background = 400 }

    public class ActivityManager : Java.Lang.Object
    {
        internal Importance ProcessImportance = Importance.Background;
        public IList<RunningAppProcessInfo> RunningAppProcesses =>
            new List<RunningAppProcessInfo> { new RunningAppProcessInfo { ProcessName = Application.Context.PackageName, Importance = ProcessImportance } };

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public Importance Importance { get; set; }
            public string ProcessName { get; set; }
        }
    }

    public enum NotificationImportance { High = 4 }

    [Flags]
    public enum NotificationDefaults { Sound = 1 }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The importance argument is dropped and not kept on the channel, while Android's
        /// NotificationChannel stores it.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public int Id { get; internal set; }
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public string BigText { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public override string ToString() => $"{Title}: {BigText ?? Text}";
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>The notifications in the tray, oldest first.</summary>
        public List<Notification> Posted { get; } = new List<Notification>();
        public List<NotificationChannel> Channels { get; } = new List<NotificationChannel>();
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            // A second channel with an existing id is ignored here; Android instead updates the
            // existing channel's name and description.
            if (!Channels.Any(c => c.Id == channel.Id)) Channels.Add(channel);
        }
        public void Notify(int id, Notification notification)
        {
            lock (Posted) { Cancel(id); notification.Id = id; Posted.Add(notification); }
        }
        public void Cancel(int id)
        {
            lock (Posted) Posted.RemoveAll(n => n.Id == id);
        }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, UpdateCurrent = 0x8000000, CancelCurrent = 0x10000000 }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(int requestCode, Intent intent, bool broadcast) { RequestCode = requestCode; Intent = intent; IsBroadcast = broadcast; }
        /// <summary>The intent the system sends when this fires (a tap on a notification, a due alarm).</summary>
        public Intent Intent { get; }
        public int RequestCode { get; }
        public bool IsBroadcast { get; }
        /// <summary>
        /// Context and flags are ignored and each call makes a new object, so UpdateCurrent,
        /// CancelCurrent and OneShot have no effect here; Android returns or replaces a matching
        /// existing PendingIntent according to these flags.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(requestCode, intent, false);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(requestCode, intent, true);
        // Android matches pending intents by request code and the intent's action, data and component, not extras.
        internal bool Matches(PendingIntent o) => o.RequestCode == RequestCode && o.IsBroadcast == IsBroadcast
            && o.Intent.Action == Intent.Action && o.Intent.ComponentType == Intent.ComponentType && o.Intent.Data?.ToString() == Intent.Data?.ToString();
    }

    public enum AlarmType { RtcWakeup = 0 }

    public class AlarmManager : Java.Lang.Object
    {
        public class Alarm
        {
            public AlarmType Type { get; internal set; }
            public long TriggerAtMillis { get; internal set; }
            public PendingIntent Operation { get; internal set; }
            public DateTime TriggerAt => DateTimeOffset.FromUnixTimeMilliseconds(TriggerAtMillis).LocalDateTime;
        }

        /// <summary>The alarms set and not yet fired or cancelled.</summary>
        public List<Alarm> Alarms { get; } = new List<Alarm>();
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            lock (Alarms) { Cancel(operation); Alarms.Add(new Alarm { Type = type, TriggerAtMillis = triggerAtMillis, Operation = operation }); }
        }
        public void Cancel(PendingIntent operation)
        {
            lock (Alarms) Alarms.RemoveAll(a => a.Operation.Matches(operation));
        }
    }
}
