/*
 * Replaces the renderer for every Xamarin.Forms DatePicker, not just a subclass. After the base
 * renderer creates the native date field, it gets start-aligned text and the cornerBorder
 * background.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DatePicker), typeof(DalneDor.Droid.DatePickerRender))]
namespace DalneDor.Droid
{
    public class DatePickerRender : DatePickerRenderer
    {
        public DatePickerRender(Context ctx) : base(ctx)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
           
            base.OnElementChanged(e);
            Control.Gravity = GravityFlags.Start;
            Control.Background = Android.App.Application.Context.GetDrawable(Resource.Drawable.cornerBorder); 
        }
    }
}
