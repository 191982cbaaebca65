/*
 * Gives every Xamarin.Forms Entry on Android a rounded light-gray outline with inner padding, by
 * registering a renderer that replaces the native control's background when the control is first
 * created.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using welrerio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EntryRenderer = Xamarin.Forms.Platform.Android.EntryRenderer;

[assembly: ExportRenderer(typeof(Entry), typeof(BorderedEntryAndroid))]
namespace welrerio.Droid
{
    internal class BorderedEntryAndroid : EntryRenderer
    {
        public BorderedEntryAndroid(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e); 

            // OldElement is null only on first attachment, so the drawable and padding are set
            // once per renderer, not on each element swap.
            if (e.OldElement == null)
            {
                var background = new GradientDrawable();
                background.SetStroke(3, Android.Graphics.Color.LightGray);
                background.SetCornerRadius(13);
                Control.SetBackground(background);
                Control.SetPadding(20,10,20,10);
            }
        }
    }
}
