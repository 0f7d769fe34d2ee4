// Stands in for what Xamarin.Forms' Android platform does at run time: the platform services (main thread, timers,
// assemblies, sizes), showing pages (Appearing/Disappearing, IsPlatformEnabled, the exported renderers for the
// elements on screen) and showing alerts and action sheets, which the host answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Activity = Android.App.Activity;

namespace Android.Host
{
    internal interface IRenderer
    {
        void SetElement(VisualElement element);
    }

    /// <summary>An alert, action sheet or native dialog on screen.</summary>
    public sealed class Alert
    {
        readonly Action<string> answer;
        internal Alert(string title, string message, IEnumerable<string> buttons, Action<string> answer)
        {
            Title = title; Message = message; Buttons = buttons.Where(b => b != null).ToList(); this.answer = answer;
        }
        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }
        public override string ToString() => $"{Title}: {Message} {string.Concat(Buttons.Select(b => "[" + b + "]"))}".Trim();

        /// <summary>Closes it as a tap on <paramref name="button"/> would (null: dismissed).</summary>
        public void Answer(string button)
        {
            lock (FormsPlatform.Alerts) FormsPlatform.Alerts.Remove(this);
            FormsPlatform.Log.Add($"{this} -> {button ?? "dismissed"}");
            answer(button);
        }
    }

    public static class FormsPlatform
    {
        static bool registered;
        static Activity activity;
        static readonly HashSet<Page> shown = new HashSet<Page>();
        static readonly ConditionalWeakTable<Element, object> rendered = new ConditionalWeakTable<Element, object>();
        static readonly ConditionalWeakTable<NavigationPage, object> navigations = new ConditionalWeakTable<NavigationPage, object>();

        /// <summary>Alerts on screen now, oldest first.</summary>
        public static List<Alert> Alerts { get; } = new List<Alert>();
        /// <summary>Every alert shown and how it was answered.</summary>
        public static List<string> Log { get; } = new List<string>();
        /// <summary>When on, an alert gets its first button (accept), else it stays open for a tap.</summary>
        public static bool AutoAnswer { get; set; } = true;
        /// <summary>The open popups (Rg.Plugins.Popup) of the running app, bottom first (an earlier activity's went with it).</summary>
        internal static IEnumerable<Page> Popups() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Where(p => p.Parent == Application.Current);

        internal static void Init()
        {
            Device.PlatformServices = new Services();
            // Every run is a phone, whereas the Android platform picks phone or tablet from the
            // screen's size.
            Device.SetIdiom(TargetIdiom.Phone);
            if (registered) return;
            registered = true;
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            MainLoop.Idle = Render;
        }

        internal static void Attach(Activity a)
        {
            activity = a;
            MessagingCenter.Subscribe<Page, AlertArguments>(a, Page.AlertSignalName, (page, args) =>
            {
                if (activity == a) Open(new Alert(args.Title, args.Message, new[] { args.Accept, args.Cancel }, b => args.SetResult(b != null && b == args.Accept)));
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(a, Page.ActionSheetSignalName, (page, args) =>
            {
                if (activity == a) Open(new Alert(args.Title, null, (args.Buttons ?? new string[0]).Concat(new[] { args.Destruction, args.Cancel }), b => args.SetResult(b)));
            });
        }

        internal static void Detach(Activity a)
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(a, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(a, Page.ActionSheetSignalName);
            if (activity == a) activity = null;
        }

        internal static void Reset()
        {
            activity = null;
            shown.Clear();
            lock (Alerts) Alerts.Clear();
            Log.Clear();
        }

        internal static void Open(Alert alert)
        {
            lock (Alerts) Alerts.Add(alert);
            // With AutoAnswer on, the alert closes at once with its first button, where a real
            // dialog waits for a tap. For an action sheet, that button is its first option, or
            // destruction, then cancel, when it has no options.
            if (AutoAnswer) alert.Answer(alert.Buttons.FirstOrDefault());
        }

        /// <summary>The pages on screen: the top modal page (or MainPage) down to the current tab or pushed page,
        /// then the popups.</summary>
        public static List<Page> VisiblePages()
        {
            var pages = new List<Page>();
            var main = Application.Current?.MainPage;
            if (main == null) return pages;
            pages.AddRange(Chain(main.Navigation.ModalStack.LastOrDefault() ?? main));
            foreach (var popup in Popups()) pages.AddRange(Chain(popup));
            return pages;
        }

        static IEnumerable<Page> Chain(Page page)
        {
            for (; page != null; page = (page as NavigationPage)?.CurrentPage ?? (page as MultiPage<Page>)?.CurrentPage)
                yield return page;
        }

        // After each batch of main-thread work, as the platform lays out the screen.
        static void Render()
        {
            if (activity == null) return;
            var pages = VisiblePages();
            foreach (var gone in shown.Where(p => !pages.Contains(p)).ToList())
            {
                shown.Remove(gone);
                gone.SendDisappearing();
            }
            foreach (var page in pages)
            {
                // As Android's navigation renderer, a pushed page shows (appears) at once, within PushAsync.
                if (page is NavigationPage nav && navigations.TryAdd(nav, null)) ((INavigationPageController)nav).PushRequested += (_, __) => Render();
                if (!page.IsPlatformEnabled) page.IsPlatformEnabled = true;
                if (shown.Add(page)) page.SendAppearing();
            }
            foreach (var element in pages.SelectMany(Screen.Elements).OfType<VisualElement>())
            {
                if (rendered.TryGetValue(element, out _)) continue;
                rendered.Add(element, null);
                if (element is WebView web) Browse(web);
                var type = Registrar.Registered.GetHandlerType(element.GetType());
                if (type != null && typeof(IRenderer).IsAssignableFrom(type))
                    ((IRenderer)Activator.CreateInstance(type, activity)).SetElement(element);
            }
        }

        static readonly HttpClient browser = new HttpClient();
        static readonly ConditionalWeakTable<WebView, string> titles = new ConditionalWeakTable<WebView, string>();

        /// <summary>The title of the page a WebView shows (null until loaded or when it failed).</summary>
        public static string PageTitle(WebView web) => titles.TryGetValue(web, out var t) ? t : null;

        // A WebView loads its address as Android's does (over HTTP), then reports Navigated.
        static void Browse(WebView web)
        {
            void Load()
            {
                if (!(web.Source is UrlWebViewSource source) || string.IsNullOrEmpty(source.Url)) return;
                var url = source.Url;
                Task.Run(async () =>
                {
                    string title = null;
                    try { title = System.Text.RegularExpressions.Regex.Match(await browser.GetStringAsync(url), "<title>(.*?)</title>").Groups[1].Value; } catch (Exception) { }
                    MainLoop.Post(() =>
                    {
                        titles.AddOrUpdate(web, title);
                        ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url,
                            title != null ? WebNavigationResult.Success : WebNavigationResult.Failure));
                    });
                });
            }
            web.PropertyChanged += (_, e) => { if (e.PropertyName == WebView.SourceProperty.PropertyName) Load(); };
            Load();
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// This dictionary is empty, so the Device.Styles keys resolve to nothing, unlike the
            /// Android platform, which fills it with its text styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        sealed class FrameTicker : Ticker
        {
            Timer timer;
            /// <summary>
            /// It ticks every 16 ms on a timer and posts each frame to the main loop, instead of
            /// following the display's frames.
            /// </summary>
            protected override void EnableTimer() => timer = new Timer(_ => MainLoop.Post(() => SendSignals(-1)), null, 16, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        sealed class Services : IPlatformServices
        {
            static readonly string frameworkDir = Path.GetDirectoryName(typeof(object).Assembly.Location);
            public bool IsInvokeRequired => !MainLoop.IsMainThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Always Light, whatever the system's dark mode, unlike the Android platform.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);
            public Ticker CreateTicker() => new FrameTicker();
            public Assembly[] GetAssemblies() =>
                AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && Path.GetDirectoryName(a.Location) != frameworkDir).ToArray();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            /// <summary>
            /// Fixed sizes per NamedSize that ignore the element type and useOldSizes, both of
            /// which the Android platform takes into account.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16,
                NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, _ => 14,
            };
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => browser.GetStreamAsync(uri, cancellationToken);
            /// <summary>
            /// Isolated storage is not available here, while the Android platform returns a store
            /// for the app's files.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => global::Android.App.Application.Context.StartActivity(
                new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));
            public void StartTimer(TimeSpan interval, Func<bool> callback) =>
                Task.Delay(interval).ContinueWith(_ => MainLoop.Post(() => { if (callback()) StartTimer(interval, callback); }));
            public void QuitApplication() => activity?.Finish();
            /// <summary>
            /// Every view measures 100 by 40 whatever the constraints, where the platform measures
            /// the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
        }
    }
}
