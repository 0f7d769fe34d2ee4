/*
 * Renders CustomPicker controls that name an image. The native picker gets centered text and a
 * layered background: a gray stroked shape, with the named drawable scaled to 70 by 70 pixels
 * drawn at its right edge. Pickers with a null or empty Image keep the default look.
 * AddPickerStyles builds the layers, and GetDrawable resolves the image name against the app's
 * drawable resources.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using DalneDor.Controles;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Graphics.Paint;

[assembly: ExportRenderer(typeof(CustomPicker), typeof(DalneDor.Droid.CustomPickerRender))]
namespace DalneDor.Droid
{
    public class CustomPickerRender : PickerRenderer
    {
        CustomPicker element;
        public CustomPickerRender(Android.Content.Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);
            element = (CustomPicker)Element;
            if (Control != null && Element != null && !string.IsNullOrEmpty(element.Image))
            {
                Control.Background = AddPickerStyles(element.Image);
                Control.Gravity = GravityFlags.Center;
            }


        }
        public LayerDrawable AddPickerStyles(string imagePath)
        {

            ShapeDrawable shape = new ShapeDrawable();
            shape.Paint.Color = Android.Graphics.Color.Gray;
            shape.SetPadding(0, 0, 10, 0);
            shape.Paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
            // Layer order sets drawing order, so the outline is drawn first and the image is drawn
            // on top of it.
            Drawable[] layer = { shape, GetDrawable(imagePath) };
            LayerDrawable layerDrawable = new LayerDrawable(layer);
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);
            return layerDrawable;
        }

        private BitmapDrawable GetDrawable(string imagePath)
        {
            // The name must match a drawable resource in this package, and that drawable must be a
            // BitmapDrawable for the cast below to succeed.
            var resourceId = Resources.GetIdentifier(imagePath, "drawable", Context.PackageName);
            var drawable = ContextCompat.GetDrawable(Context, resourceId);
            var bitmap = ((BitmapDrawable)drawable).Bitmap;
            var bitmapdrawble = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, 70, 70, true));
            // Right gravity keeps the scaled 70-pixel bitmap at its own size on the right side
            // instead of stretching it across the whole picker.
            bitmapdrawble.Gravity = GravityFlags.Right;

            return bitmapdrawble;
        }

    }
}
