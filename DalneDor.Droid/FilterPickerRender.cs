/*
 * Styles FilterPicker controls that have a non-empty Image with centered text, black hint text and
 * the rectangularProfileBorder background. The Image value only switches this styling on and is
 * not drawn here. Pickers without an image keep the default renderer look.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DalneDor.Controles;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FilterPicker), typeof(DalneDor.Droid.FilterPickerRender))]
namespace DalneDor.Droid
{
    public class FilterPickerRender : PickerRenderer
    {
        FilterPicker element;
        public FilterPickerRender(Context context) : base(context)
        {

        }
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            element = (FilterPicker)Element;
            if (Control != null && Element != null && !string.IsNullOrEmpty(element.Image))
            {
                Control.Gravity = GravityFlags.Center;
                Control.Background = Android.App.Application.Context.GetDrawable(Resource.Drawable.rectangularProfileBorder);
                Control.SetHintTextColor(Android.Graphics.Color.Black);
            }
           
        }      
    }
}
