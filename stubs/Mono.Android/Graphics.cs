// Stand-in for Mono.Android: Android.Graphics (Color, GradientDrawable), Android.Views.View and Android.Widget.EditText.
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
        public static Color LightGray => new Color(0xD3, 0xD3, 0xD3);
        public override string ToString() => $"#{ToArgb():X8}";
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable { }

    public class GradientDrawable : Drawable
    {
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public float CornerRadius { get; private set; }
        /// <summary>
        /// Only stores the width and color to be read back; Android's GradientDrawable also redraws
        /// with the new stroke.
        /// </summary>
        public void SetStroke(int width, Color color) { StrokeWidth = width; StrokeColor = color; }
        public void SetCornerRadius(float radius) => CornerRadius = radius;
    }
}

namespace Android.Views
{
    public class View
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public Drawable Background { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public void SetBackground(Drawable background) => Background = background;
        /// <summary>
        /// Only stores the four values; Android's View.setPadding also requests a new layout.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
    }
}

namespace Android.Widget
{
    /// <summary>The native text field behind Entry and Picker renderers.</summary>
    public class EditText : Android.Views.View
    {
        public EditText(Context context) : base(context) { }
    }
}
