/*
 * Renders every CustomEntry on Android as a native entry with start-aligned text and the
 * cornerBorder drawable as its background.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using DalneDor.Controles;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomEntry), typeof(DalneDor.Droid.CustomEntryRender))]
namespace DalneDor.Droid
{
    public class CustomEntryRender : EntryRenderer
    {
        CustomEntry element;

        public CustomEntryRender(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            element = (CustomEntry)Element;

            // Styling is applied only when both the native control and the Forms element exist.
            if (Control != null && Element != null)
            {
                Control.Gravity = GravityFlags.Start;
                Control.Background = Android.App.Application.Context.GetDrawable(Resource.Drawable.cornerBorder);

            }
        }
    }
}
