// Stand-in for Android.Views.LayoutInflater: inflates a layout XML file from the launched app's
// Resources/layout folder (next to the app's binaries), finding the file name and the
// "@+id/x" / "@id/x" ids through the app's Resource class (nested classes Layout and Id, as
// Xamarin.Android generates them). Element names: LinearLayout, FrameLayout and RelativeLayout
// become a ViewGroup; other plain names are looked up as android/widget/NAME, then
// android/view/NAME; full names such as com.google.android.gms.ads.nativead.NativeAdView by
// their [Register] name.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public LayoutInflater(Content.Context context) { Context = context; }
        public Content.Context Context { get; }

        /// <summary>Inflates the layout; with a root the tree is added to it and the root is returned.</summary>
        public View Inflate(int resource, ViewGroup root)
        {
            var resourceClass = FindResourceClass();
            var name = FieldNamed(resourceClass.GetNestedType("Layout"), resource)
                ?? throw new InvalidOperationException($"Resource ID #0x{resource:x} is not a layout of {resourceClass.FullName}");
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml");
            var view = Create(XDocument.Load(path).Root, resourceClass.GetNestedType("Id"));
            if (root == null) return view;
            root.AddView(view);
            return root;
        }

        static Type FindResourceClass()
        {
            var app = App.Application.LaunchedAssembly
                ?? throw new InvalidOperationException("No launched app: Application.LaunchedAssembly is not set");
            return app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null)
                ?? throw new InvalidOperationException($"{app.GetName().Name} has no Resource class with layouts");
        }

        static string FieldNamed(Type resourceKind, int value) =>
            resourceKind?.GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == value)?.Name;

        View Create(XElement element, Type ids)
        {
            var name = element.Name.LocalName;
            var type = name == "LinearLayout" || name == "FrameLayout" || name == "RelativeLayout" ? typeof(ViewGroup)
                : name.Contains('.') ? Runtime.JNIEnv.FindType(name.Replace('.', '/'))
                : Runtime.JNIEnv.FindType("android/widget/" + name) ?? Runtime.JNIEnv.FindType("android/view/" + name);
            if (type == null || !typeof(View).IsAssignableFrom(type))
                throw new InvalidOperationException($"Binary XML file: Error inflating class {name}");
            var view = (View)Activator.CreateInstance(type, Context);

            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null) view.Id = ResolveId(id, ids);
            var text = (string)element.Attribute(AndroidNs + "text");
            if (text != null && !text.StartsWith("@") && view is Widget.TextView textView) textView.Text = text;

            foreach (var child in element.Elements())
            {
                var group = view as ViewGroup ?? throw new InvalidOperationException($"Binary XML file: {name} cannot have children");
                group.AddView(Create(child, ids));
            }
            return view;
        }

        int ResolveId(string reference, Type ids)
        {
            if (reference.StartsWith("@android:id/"))
                return Context.Resources.GetIdentifier(reference.Substring(1), null, null);
            var name = reference.StartsWith("@+id/") ? reference.Substring(5)
                : reference.StartsWith("@id/") ? reference.Substring(4)
                : throw new InvalidOperationException($"Binary XML file: bad id {reference}");
            var field = ids?.GetField(name, BindingFlags.Public | BindingFlags.Static)
                ?? throw new InvalidOperationException($"Binary XML file: no Resource.Id.{name}");
            return (int)field.GetValue(null);
        }
    }
}
