// Stands in for Mono.Android's Android.Views, Android.Widget, Android.Graphics and Android.Graphics.Drawables
// pieces DalneDor.Droid's renderers touch: native views with background, gravity and hint colour, and simple drawables.
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    [System.Flags]
    public enum SoftInput { StateVisible = 4, AdjustPan = 32 }

    [System.Flags]
    public enum GravityFlags { Right = 5, Center = 17, Start = 8388611 }

    public class ContextThemeWrapper : ContextWrapper { }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public Drawable Background { get; set; }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context) { }
        public Android.Views.GravityFlags Gravity { get; set; }
        public Color HintTextColor { get; private set; }
        public void SetHintTextColor(Color color) => HintTextColor = color;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) { R = (byte)r; G = (byte)g; B = (byte)b; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public static Color Black => new Color(0, 0, 0);
        public static Color Gray => new Color(0x88, 0x88, 0x88);
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public Style PaintStyle { get; private set; } = Style.Fill;
        public void SetStyle(Style style) => PaintStyle = style;

        public sealed class Style : Java.Lang.Object
        {
            Style() { }
            public static Style Fill { get; } = new Style();
            public static Style Stroke { get; } = new Style();
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        internal int ResourceId { get; set; }
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight) { ResourceId = src.ResourceId };
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object { }

    public class ShapeDrawable : Drawable
    {
        public Paint Paint { get; } = new Paint();
        /// <summary>
        /// Padding is ignored here, where Android's ShapeDrawable applies it.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }
    }

    public class LayerDrawable : Drawable
    {
        public LayerDrawable(Drawable[] layers) { Layers = layers; }
        public Drawable[] Layers { get; }
        /// <summary>
        /// The inset is ignored, so layers keep no offsets, where Android's LayerDrawable draws
        /// each layer inset by the given amounts.
        /// </summary>
        public void SetLayerInset(int index, int l, int t, int r, int b) { }
    }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// The resources are ignored here, where Android uses them to set the bitmap's target
        /// density.
        /// </summary>
        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public Android.Views.GravityFlags Gravity { get; set; }
    }
}
