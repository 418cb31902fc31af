// Stand-in for Xamarin.Forms.Platform.Android's renderers: ViewRenderer<,> keeps its element and
// native control and hears the element's property changes until it is disposed;
// SearchBarRenderer builds a SearchView.
using System.ComponentModel;
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Only the new element is carried, unlike Xamarin.Forms, whose ElementChangedEventArgs also
    /// has OldElement.
    /// </summary>
    public class ElementChangedEventArgs<TElement> : System.EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement newElement) { NewElement = newElement; }

        public TElement NewElement { get; }
    }

    public class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IVisualElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        public ViewRenderer(Context context) : base(context) { }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(Element));
            if (Element != null) Element.PropertyChanged += OnElementPropertyChanged;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

        /// <summary>A disposed renderer no longer hears its element.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null) Element.PropertyChanged -= OnElementPropertyChanged;
            base.Dispose(disposing);
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            AddView(control);
        }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, global::Android.Widget.SearchView>
    {
        public SearchBarRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            // This stub only creates the SearchView. Unlike Xamarin.Forms, it copies none of the
            // element's text, placeholder or colors to that view.
            if (e.NewElement != null && Control == null) SetNativeControl(new global::Android.Widget.SearchView(Context));
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color) =>
            new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
    }
}
