// Stand-in for Xamarin.Forms.Platform.Android's Platform: keeps track of the shown page and gives
// each element whose type has a registered renderer that renderer, as Android does when a page is
// shown, with the element's Renderer property set. A page that leaves the app (a new main page or
// application) has its renderers disposed.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        static Application application;
        static global::Android.Content.Context context;

        /// <summary>The page on the screen now.</summary>
        public static Page ShownPage { get; private set; }

        public static IVisualElementRenderer GetRenderer(BindableObject bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        public static void SetRenderer(BindableObject bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        internal static void Show(Application app, global::Android.Content.Context ctx)
        {
            application = app;
            context = ctx;
            if (app.MainPage is Shell shell) shell.Navigated += (s, e) => Refresh();
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Refresh(); };
            Refresh();
        }

        /// <summary>Works out the shown page again; a new one gets its renderers and appears.</summary>
        public static void Refresh()
        {
            var page = CurrentPage(application?.MainPage);
            if (page == ShownPage) return;
            var old = ShownPage;
            ShownPage = page;
            old?.SendDisappearing();
            if (old != null && !InApp(old)) DisposeRenderers(old);
            if (page == null) return;
            AttachRenderers(page);
            page.DescendantAdded -= OnDescendantAdded;
            page.DescendantAdded += OnDescendantAdded;
            page.SendAppearing();
        }

        static void OnDescendantAdded(object sender, ElementEventArgs e) => AttachRenderers(e.Element);

        static Page CurrentPage(Page page)
        {
            if (page is Shell shell)
            {
                var section = shell.CurrentItem?.CurrentItem;
                if (section == null) return null;
                var stack = section.Stack;
                if (stack.Count > 1) return stack[stack.Count - 1];
                var content = section.CurrentItem;
                return content == null ? null : ((IShellContentController)content).GetOrCreateContent();
            }
            if (page is NavigationPage navigation) return CurrentPage(navigation.CurrentPage);
            return page;
        }

        /// <summary>Every element of the tree below and including <paramref name="root"/>, in tree order.</summary>
        public static IEnumerable<Element> Descendants(Element root)
        {
            yield return root;
            foreach (var child in ((IElementController)root).LogicalChildren.ToList())
            {
                foreach (var e in Descendants(child)) yield return e;
            }
        }

        static bool InApp(Element element)
        {
            for (; element != null; element = element.Parent)
            {
                if (element == application.MainPage) return true;
            }
            return false;
        }

        static void DisposeRenderers(Element root)
        {
            foreach (var element in Descendants(root))
            {
                (GetRenderer(element) as IDisposable)?.Dispose();
                SetRenderer(element, null);
            }
        }

        static void AttachRenderers(Element root)
        {
            foreach (var element in Descendants(root).OfType<VisualElement>())
            {
                if (GetRenderer(element) != null) continue;
                var type = Registrar.Registered.GetHandlerType(element.GetType());
                if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type)) continue;
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, context);
                renderer.SetElement(element);
                SetRenderer(element, renderer);
            }
        }
    }
}
