// Stand-in for Xamarin.Forms.Platform.Android: the renderer base types (ViewRenderer, EntryRenderer, PickerRenderer).
using System;
using Android.Content;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    /// <summary>A renderer is itself the native view holding its Control.</summary>
    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.View, IVisualElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }

        /// <summary>Makes the native control when the first element comes.</summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            // The base creates the control itself here, whereas in Xamarin.Forms the base does
            // not, and each renderer calls SetNativeControl in its own OnElementChanged.
            if (e.NewElement != null && Control == null) SetNativeControl(CreateNativeControl());
        }
        protected virtual TNativeView CreateNativeControl() => null;
        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        public EntryRenderer(Context context) : base(context) { }
        protected override EditText CreateNativeControl() => new EditText(Context);
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context) { }
        protected override EditText CreateNativeControl() => new EditText(Context);
    }
}
