// Stand-in for Android.Widget and Android.Graphics.Drawables: text views, buttons, image views,
// rating bars and the search view (whose search plate child can be found by its android id),
// kept as plain views that remember what was set on them.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;

namespace Android.Graphics.Drawables
{
    /// <summary>An image that a view can show.</summary>
    public class Drawable : Java.Lang.Object
    {
    }
}

namespace Android.Widget
{
    [Register("android/widget/TextView")]
    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; }
        public Graphics.Color? TextColor { get; private set; }

        public void SetTextColor(Graphics.Color color) => TextColor = color;
    }

    [Register("android/widget/Button")]
    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    [Register("android/widget/ImageView")]
    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public bool AdjustViewBounds { get; private set; }

        public void SetImageDrawable(Drawable drawable) { }
        public void SetAdjustViewBounds(bool adjustViewBounds) => AdjustViewBounds = adjustViewBounds;
    }

    [Register("android/widget/RatingBar")]
    public class RatingBar : View
    {
        public RatingBar(Context context) : base(context) { }

        public float Rating { get; set; }
    }

    /// <summary>A search view; like Android's it holds a search plate with the id
    /// android:id/search_plate.</summary>
    [Register("android/widget/SearchView")]
    public class SearchView : ViewGroup
    {
        public SearchView(Context context) : base(context)
        {
            AddView(new ViewGroup(context) { Id = Resources.GetIdentifier("android:id/search_plate", null, null) });
        }
    }
}
