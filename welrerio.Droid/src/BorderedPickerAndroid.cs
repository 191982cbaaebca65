/*
 * Styles every Forms Picker on Android like the Entry renderer does: a 3-pixel light-gray stroke
 * with 13-pixel corners replaces the native background on first attachment.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using welrerio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PickerRenderer = Xamarin.Forms.Platform.Android.PickerRenderer;

[assembly: ExportRenderer(typeof(Picker), typeof(BorderedPickerAndroid))]
namespace welrerio.Droid
{
    internal class BorderedPickerAndroid : PickerRenderer
    {
        public BorderedPickerAndroid(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement == null)
            {
                var background = new GradientDrawable();
                background.SetStroke(3, Android.Graphics.Color.LightGray);
                background.SetCornerRadius(13);
                Control.SetBackground(background);
                // Padding order is left, top, right, bottom, so the picker gets 50 pixels before
                // its text and 30 above and below, more than the Entry's 20 and 10.
                Control.SetPadding(50, 30, 20, 30);


            }
        }
    }
}
