// Stand-in for Android.Views and Android.Content.Res: views kept as a plain tree with ids,
// visibility and background colour (a group tells its hierarchy listener about
// children added and removed), and resources that hand out identifiers by name.
using System.Collections.Generic;

namespace Android.Content.Res
{
    public class Resources
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>Gives each fully qualified name ("package:type/entry") its own stable id.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            lock (ids)
            {
                // Any name gets a new id here, and defType and defPackage are ignored; Android's
                // getIdentifier returns 0 for a name with no matching resource.
                if (!ids.TryGetValue(name, out var id)) ids[name] = id = 0x01020000 + ids.Count + 1;
                return id;
            }
        }
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Gone = 8 }

    public enum LayerType { Software = 1 }

    [Android.Runtime.Register("android/view/View")]
    public class View : Java.Lang.Object
    {
        public View(Content.Context context) { Context = context; }
        public Content.Context Context { get; }
        public Content.Res.Resources Resources => Context?.Resources ?? new Content.Res.Resources();
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public Graphics.Color? BackgroundColor { get; private set; }
        public ViewGroup Parent { get; internal set; }

        public virtual void SetBackgroundColor(Graphics.Color color) => BackgroundColor = color;

        /// <summary>
        /// Ignored in this stub, whereas on Android it changes the layer the view is drawn with.
        /// </summary>
        public void SetLayerType(LayerType layerType, Graphics.Paint paint) { }

        public View FindViewById(int id) => FindViewById<View>(id);

        public virtual T FindViewById<T>(int id) where T : View => Id == id ? this as T : null;
    }

    [Android.Runtime.Register("android/view/ViewGroup")]
    public class ViewGroup : View
    {
        /// <summary>Told each time a child is added to or removed from the group.</summary>
        public interface IOnHierarchyChangeListener
        {
            void OnChildViewAdded(View parent, View child);
            void OnChildViewRemoved(View parent, View child);
        }

        readonly List<View> children = new List<View>();
        IOnHierarchyChangeListener hierarchyListener;
        public ViewGroup(Content.Context context) : base(context) { }

        public void SetOnHierarchyChangeListener(IOnHierarchyChangeListener listener) => hierarchyListener = listener;

        public View GetChildAt(int index) => children[index];

        public virtual void AddView(View child)
        {
            // A child that already has a parent is moved here, whereas Android's addView throws an
            // IllegalStateException until the child is removed from that parent.
            child.Parent?.RemoveView(child);
            children.Add(child);
            child.Parent = this;
            hierarchyListener?.OnChildViewAdded(this, child);
        }

        public virtual void RemoveView(View child)
        {
            if (children.Remove(child))
            {
                child.Parent = null;
                hierarchyListener?.OnChildViewRemoved(this, child);
            }
        }

        public void RemoveAllViews()
        {
            foreach (var c in children.ToArray()) RemoveView(c);
        }

        public override T FindViewById<T>(int id)
        {
            if (Id == id && this is T self) return self;
            foreach (var c in children)
            {
                var found = c.FindViewById<T>(id);
                if (found != null) return found;
            }
            return null;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
        public static Color Transparent => new Color(0, 0, 0, 0);
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    /// <summary>Drawing settings for a view's layer; kept only to be passed along.</summary>
    public class Paint : Java.Lang.Object
    {
    }
}
