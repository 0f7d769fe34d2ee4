// Not a package stand-in: the phone around the app, doing Android's part for the host program and tests. It installs
// and launches the app's [Activity(MainLauncher = true)] with an intent, runs the activity lifecycle, lets the user
// allow permissions, issues the first FCM token to the app's [Service], delivers FCM messages, due alarms and taps
// on notifications, and drives the screen (tap, type, back) as a user would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V4.App;
using Firebase.Analytics;
using Firebase.Iid;
using Firebase.Messaging;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace Android.Host
{
    public sealed class Phone
    {
        static List<Assembly> appAssemblies;
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<InputView, object> focusable = new();
        bool stopped;
        int crashesBefore;

        /// <summary>The activity on screen (null once the app was closed with back).</summary>
        public Activity Activity { get; private set; }
        public int SettleMs { get; set; } = 200;
        public int TimeoutMs { get; set; } = 30000;

        /// <summary>Installs the app afresh (new context, device id, FCM instance) and launches it with
        /// <paramref name="intent"/> (default: from the launcher); then Firebase issues the first token.</summary>
        public static Phone Start(Intent intent = null, string packageName = "com.ZallaNix.eventPrice")
        {
            var phone = new Phone();
            lock (MainLoop.Crashes) phone.crashesBefore = MainLoop.Crashes.Count;
            MainLoop.Invoke(() =>
            {
                Application.Reset(packageName);
                FirebaseAnalytics.Reset();
                FirebaseInstanceId.Reset();
                FormsPlatform.Reset();
                lock (ActivityCompat.Requests) ActivityCompat.Requests.Clear();
            });
            phone.Launch(intent);
            phone.RefreshToken();
            return phone;
        }

        /// <summary>An intent as a launcher icon, a link or a notification would send it.</summary>
        public static Intent LaunchIntent(string action = null, string link = null, IEnumerable<KeyValuePair<string, string>> extras = null)
        {
            var intent = new Intent(action ?? (link != null ? Intent.ActionView : Intent.ActionMain));
            if (link != null) intent.Data = Android.Net.Uri.Parse(link);
            foreach (var e in extras ?? Enumerable.Empty<KeyValuePair<string, string>>()) intent.PutExtra(e.Key, e.Value);
            return intent;
        }

        /// <summary>Starts the intent's activity (default: the launcher activity) anew, as a tap on the icon, a link or a
        /// notification does: the old activity is paused, the new one created, started and resumed, the old one stopped
        /// and destroyed. The user then allows the permissions asked for.</summary>
        public void Launch(Intent intent = null)
        {
            intent ??= LaunchIntent();
            var type = intent.ComponentType ?? LauncherActivity();
            MainLoop.Invoke(() =>
            {
                var old = Activity;
                if (old != null && !stopped) old.PerformPause();
                var activity = (Activity)Activator.CreateInstance(type);
                activity.Intent = intent;
                Activity = activity;
                activity.PerformCreate(null);
                activity.PerformStart();
                activity.PerformResume();
                if (old != null)
                {
                    if (!stopped) old.PerformStop();
                    old.PerformDestroy();
                }
                stopped = false;
                ActivityManager.ProcessImportance = Importance.Foreground;
            });
            Pump();
            List<(Activity Activity, string[] Permissions, int RequestCode)> asked;
            lock (ActivityCompat.Requests) { asked = ActivityCompat.Requests.ToList(); ActivityCompat.Requests.Clear(); }
            foreach (var r in asked)
                MainLoop.Invoke(() => r.Activity.OnRequestPermissionsResult(r.RequestCode, r.Permissions, r.Permissions.Select(_ => Permission.Granted).ToArray()));
            Pump();
        }

        /// <summary>The home button: the activity is paused and stopped (the app sleeps).</summary>
        public void Stop()
        {
            MainLoop.Invoke(() => { Activity.PerformPause(); Activity.PerformStop(); });
            stopped = true;
            ActivityManager.ProcessImportance = Importance.Background;
            Pump();
        }

        /// <summary>Back to the app from the recent apps: restart, start (the app resumes), resume.</summary>
        public void Resume()
        {
            MainLoop.Invoke(() => { Activity.PerformRestart(); Activity.PerformStart(); Activity.PerformResume(); });
            stopped = false;
            ActivityManager.ProcessImportance = Importance.Foreground;
            Pump();
        }

        /// <summary>The back button: closes an alert, then the top popup, then a modal page, then lets the page handle
        /// it (a navigation page pops); else the activity finishes.</summary>
        public void Back()
        {
            MainLoop.Invoke(() =>
            {
                var alert = FormsPlatform.Alerts.LastOrDefault();
                var popup = FormsPlatform.Popups().LastOrDefault();
                var main = Xamarin.Forms.Application.Current?.MainPage;
                if (alert != null) alert.Answer(alert.Buttons.LastOrDefault());
                else if (popup != null) { if (!popup.SendBackButtonPressed()) Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(); }
                else if (main?.Navigation.ModalStack.Count > 0) { if (!main.Navigation.ModalStack.Last().SendBackButtonPressed()) main.Navigation.PopModalAsync(); }
                else if (main == null || !main.SendBackButtonPressed())
                {
                    Activity.PerformPause(); Activity.PerformStop(); Activity.PerformDestroy();
                    Activity = null;
                    ActivityManager.ProcessImportance = Importance.Background;
                }
            });
            Pump();
        }

        /// <summary>Taps what shows <paramref name="text"/> (see Screen.Find).</summary>
        public void Tap(string text)
        {
            MainLoop.Invoke(() => (Screen.Find(text) ?? throw new InvalidOperationException($"Nothing to tap shows \"{text}\".\n{Screen.Text()}")).Tap());
            Pump();
        }

        /// <summary>Focuses the entry with that placeholder (or number on screen) and types <paramref name="text"/> into it.</summary>
        public void Type(string entry, string text)
        {
            MainLoop.Invoke(() =>
            {
                var e = (InputView)FindNumbered("Entry", entry).Element;
                foreach (var other in FormsPlatform.VisiblePages().SelectMany(Screen.Elements).OfType<VisualElement>().Where(v => v.IsFocused && v != e))
                    other.SetValue(VisualElement.IsFocusedPropertyKey, false);
                if (focusable.TryAdd(e, null)) // Unfocus()/Focus() reach the entry as its renderer would pass them on
                    e.FocusChangeRequested += (_, r) => { e.SetValue(VisualElement.IsFocusedPropertyKey, r.Focus); r.Result = true; };
                e.SetValue(VisualElement.IsFocusedPropertyKey, true);
                e.Text = text;
            });
            Pump();
        }

        /// <summary>The keyboard's done/search key in that entry.</summary>
        public void Submit(string entry)
        {
            MainLoop.Invoke(() =>
            {
                var e = FindNumbered("Entry", entry).Element;
                if (e is SearchBar s) ((ISearchBarController)s).OnSearchButtonPressed();
                else ((IEntryController)e).SendCompleted();
            });
            Pump();
        }

        /// <summary>Picks <paramref name="option"/> in the picker with that title (or number on screen).</summary>
        public void Pick(string picker, string option)
        {
            MainLoop.Invoke(() =>
            {
                var p = (Picker)FindNumbered("Picker", picker).Element;
                int i = p.Items.IndexOf(p.Items.FirstOrDefault(x => string.Equals(x, option, StringComparison.OrdinalIgnoreCase)) ?? throw new InvalidOperationException($"No option \"{option}\" in {string.Join(", ", p.Items)}"));
                p.SelectedIndex = i;
            });
            Pump();
        }

        /// <summary>Sets the date picker with that number on screen to <paramref name="date"/>.</summary>
        public void PickDate(int index, DateTime date)
        {
            MainLoop.Invoke(() => ((DatePicker)FindNumbered("DatePicker", index.ToString()).Element).Date = date);
            Pump();
        }

        /// <summary>Flips the switch with that number on screen.</summary>
        public void Toggle(int index)
        {
            MainLoop.Invoke(() => FindNumbered("Switch", index.ToString()).Tap());
            Pump();
        }

        static Screen.Item FindNumbered(string kind, string key) =>
            (int.TryParse(key, out var n) ? Screen.Items().FirstOrDefault(i => i.Kind == kind && i.Index == n) : Screen.Find(key, i => i.Kind == kind))
            ?? throw new InvalidOperationException($"No {kind} \"{key}\" on screen.\n{Screen.Text()}");

        /// <summary>The screen as text (after the main thread settles).</summary>
        public string ScreenText()
        {
            var text = MainLoop.Invoke(() => Screen.Text());
            return Activity == null ? "(the app is closed)" : text;
        }

        /// <summary>Runs <paramref name="func"/> on the main thread.</summary>
        public T OnMain<T>(Func<T> func) => MainLoop.Invoke(func);

        /// <summary>Lets the app run until its main thread and HTTP calls are idle.</summary>
        public bool Pump() => MainLoop.WaitIdle(SettleMs, TimeoutMs);

        /// <summary>Pumps until <paramref name="condition"/> (checked on the main thread) holds.</summary>
        public bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!MainLoop.Invoke(condition))
            {
                if (DateTime.UtcNow > until) return false;
                MainLoop.WaitIdle(50, 500);
            }
            return true;
        }

        #region - What the OS and Firebase deliver -
        /// <summary>Issues the FCM token if this install has none yet and calls the app's token-refresh [Service]
        /// (on a worker thread, as Firebase does).</summary>
        public void RefreshToken()
        {
            if (FirebaseInstanceId.Instance.Token == null) FirebaseInstanceId.Instance.Issue();
            var service = CreateService<FirebaseInstanceIdService>();
            Task.Run(() => service?.OnTokenRefresh()).GetAwaiter().GetResult();
            Pump();
        }

        /// <summary>An FCM data message for the app's messaging [Service] (on a worker thread, as Firebase does).</summary>
        public void Fcm(IEnumerable<KeyValuePair<string, string>> data)
        {
            var intent = LaunchIntent("com.google.firebase.MESSAGING_EVENT", extras: data);
            var service = CreateService<FirebaseMessagingService>() ?? throw new InvalidOperationException("The app has no messaging [Service].");
            Task.Run(() => service.HandleIntent(intent)).GetAwaiter().GetResult();
            Pump();
        }

        /// <summary>Fires the alarms that are due (all set alarms with <paramref name="all"/>): each one's broadcast goes
        /// to the [BroadcastReceiver] it names, on the main thread. Returns how many fired.</summary>
        public int FireAlarms(bool all = false)
        {
            List<AlarmManager.Alarm> due;
            lock (AlarmManager.Alarms)
            {
                due = AlarmManager.Alarms.Where(a => all || a.TriggerAt <= DateTime.Now).ToList();
                AlarmManager.Alarms.RemoveAll(due.Contains);
            }
            foreach (var alarm in due) Send(alarm.Operation);
            Pump();
            return due.Count;
        }

        /// <summary>Taps the posted notification at <paramref name="index"/> (oldest first): its pending intent starts the
        /// activity anew (or is broadcast), and an auto-cancel notification leaves the tray.</summary>
        public void TapNotification(int index)
        {
            var n = Notifications[index];
            if (n.AutoCancel) NotificationManager.Cancel(n.Id);
            if (n.ContentIntent != null) Send(n.ContentIntent);
        }

        void Send(PendingIntent operation)
        {
            if (!operation.IsBroadcast) { Launch(operation.Intent); return; }
            var receiver = (BroadcastReceiver)Activator.CreateInstance(operation.Intent.ComponentType);
            MainLoop.Invoke(() => receiver.OnReceive(Context, operation.Intent));
            Pump();
        }

        T CreateService<T>() where T : Service
        {
            var type = AppTypes().FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && t.GetCustomAttribute<ServiceAttribute>() != null);
            return type == null ? null : (T)Activator.CreateInstance(type);
        }
        #endregion

        #region - What the phone keeps -
        public Context Context => Application.Context;
        public NotificationManager NotificationManager => (NotificationManager)Context.GetSystemService(Context.NotificationService);
        public List<Notification> Notifications { get { lock (NotificationManager.Posted) return NotificationManager.Posted.ToList(); } }
        AlarmManager AlarmManager => (AlarmManager)Context.GetSystemService(Context.AlarmService);
        public List<AlarmManager.Alarm> Alarms { get { lock (AlarmManager.Alarms) return AlarmManager.Alarms.ToList(); } }
        ActivityManager ActivityManager => (ActivityManager)Context.GetSystemService(Context.ActivityService);
        /// <summary>Intents the app started (a call, a store page, a browser link).</summary>
        public List<Intent> StartedActivities { get { var c = (ApplicationContext)Context; lock (c.StartedActivities) return c.StartedActivities.ToList(); } }
        public List<(string Name, Dictionary<string, string> Parameters)> AnalyticsEvents => FirebaseAnalytics.GetInstance(Context).Events.ToList();
        public string FcmToken => FirebaseInstanceId.Instance.Token;
        public string DeviceId => Android.Provider.Settings.Secure.GetString(Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
        public List<string> AlertLog => FormsPlatform.Log.ToList();
        /// <summary>Exceptions nothing in the app caught on the main thread since this install.</summary>
        public List<Exception> Crashes { get { lock (MainLoop.Crashes) return MainLoop.Crashes.Skip(crashesBefore).ToList(); } }
        #endregion

        #region - The installed app -
        static Type LauncherActivity() =>
            AppTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
            ?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)].");

        /// <summary>Types of the assemblies built against this stand-in (the app's package), loading them if needed.</summary>
        static IEnumerable<Type> AppTypes()
        {
            if (appAssemblies == null)
            {
                foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try
                    {
                        using var pe = new PEReader(File.OpenRead(file));
                        var md = pe.GetMetadataReader();
                        if (md.IsAssembly && md.AssemblyReferences.Any(h => md.GetString(md.GetAssemblyReference(h).Name) == "Android.Stubs"))
                            Assembly.Load(AssemblyName.GetAssemblyName(file));
                    }
                    catch (Exception) { }
                }
                appAssemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Android.Stubs")).ToList();
            }
            return appAssemblies.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } });
        }
        #endregion
    }
}
