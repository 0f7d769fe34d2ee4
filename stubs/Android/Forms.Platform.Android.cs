// Stands in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android.dll): Forms.Init, ExportRenderer,
// FormsAppCompatActivity (loads the app, app links, start/resume/sleep in the platform's order) and the renderer
// bases DalneDor.Droid derives from (views and pages). The screen itself is kept by Android.Host.FormsPlatform.
using System;
using Android.Host;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Both arguments are ignored: Xamarin.Forms' Forms.Init keeps the activity as the
        /// platform's context, while this one only sets up the host's services and renderer
        /// registry.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle) => FormsPlatform.Init();
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        enum State { None, Create, Start, Restart, Resume, Pause, Stop, Destroy }
        State previous, current;
        Application application;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
            // As the platform does when the main page is replaced: the modal pages over the old one go with it.
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    while (application.MainPage?.Navigation.ModalStack.Count > 0) application.MainPage.Navigation.PopModalAsync(false);
            };
            FormsPlatform.Attach(this);
            CheckForAppLink(Intent);
        }

        void CheckForAppLink(global::Android.Content.Intent intent)
        {
            if (intent?.Action == global::Android.Content.Intent.ActionView && !string.IsNullOrWhiteSpace(intent.Data?.ToString()))
                application?.SendOnAppLinkRequestReceived(new Uri(intent.Data.ToString()));
        }

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState) => Move(State.Create);
        protected override void OnStart() => Move(State.Start);
        protected override void OnRestart() => Move(State.Restart);
        protected override void OnResume() => Move(State.Resume);
        protected override void OnPause() => Move(State.Pause);
        protected override void OnStop() => Move(State.Stop);
        protected override void OnDestroy() { Move(State.Destroy); FormsPlatform.Detach(this); }
        protected override void OnNewIntent(global::Android.Content.Intent intent) => CheckForAppLink(intent);

        // As the real platform: start after create, resume after restart, sleep after pause then stop.
        void Move(State next)
        {
            previous = current;
            current = next;
            if (application == null) return;
            if (previous == State.Create && current == State.Start) application.SendStart();
            else if (previous == State.Restart && current == State.Start) application.SendResume();
            else if (previous == State.Pause && current == State.Stop) application.SendSleep();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(global::Android.Content.Context context) : base(context) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.View, IRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(global::Android.Content.Context context) : base(context) { }
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }
        protected void SetNativeControl(TNativeView control) => Control = control;

        /// <summary>
        /// Only OnElementChanged is raised here; Xamarin.Forms' renderers also follow the element's
        /// property changes and lay out the native control, which this stub never does.
        /// </summary>
        void IRenderer.SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }
    }

    public class PageRenderer : global::Android.Views.View, IRenderer
    {
        public PageRenderer(global::Android.Content.Context context) : base(context) { }
        public Page Element { get; private set; }
        protected virtual void OnElementChanged(ElementChangedEventArgs<Page> e) { }

        void IRenderer.SetElement(VisualElement element)
        {
            var old = Element;
            Element = (Page)element;
            OnElementChanged(new ElementChangedEventArgs<Page>(old, Element));
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(global::Android.Content.Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            // Only the native control is made: unlike Xamarin.Forms' EntryRenderer, no text,
            // placeholder or keyboard setting is copied to it, so Control stays blank while the
            // Entry holds the text.
            if (e.NewElement != null && Control == null) SetNativeControl(new FormsEditText(Context));
            base.OnElementChanged(e);
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(global::Android.Content.Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            if (e.NewElement != null && Control == null) SetNativeControl(new global::Android.Widget.EditText(Context));
            base.OnElementChanged(e);
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, global::Android.Widget.EditText>
    {
        public DatePickerRenderer(global::Android.Content.Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            if (e.NewElement != null && Control == null) SetNativeControl(new global::Android.Widget.EditText(Context));
            base.OnElementChanged(e);
        }
    }
}
