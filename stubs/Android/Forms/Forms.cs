// Stand-in for Xamarin.Forms.Platform.Android's Forms and FormsAppCompatActivity: sets Xamarin.Forms
// up off a device, registers every [ExportRenderer], and runs the app through the activity lifecycle.
using System;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        /// <summary>As in Xamarin.Forms, "handler" names the element type and "target" its renderer.</summary>
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
            ElementType = handler;
            RendererType = target;
        }

        internal Type ElementType { get; }
        internal Type RendererType { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }

        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            global::Android.App.Application.LaunchedAssembly = activity.GetType().Assembly;
            if (MainLooper.MainThread == null) MainLooper.Prepare();
            Device.PlatformServices = new PlatformServices();
            Device.Info = new FormsDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            foreach (var assembly in Device.GetAssemblies())
            {
                foreach (var attribute in assembly.GetCustomAttributes(typeof(ExportRendererAttribute), false).Cast<ExportRendererAttribute>())
                {
                    Registrar.Registered.Register(attribute.ElementType, attribute.RendererType);
                }
            }
        }
    }

    /// <summary>
    /// Runs the loaded app as Android does: start on the first start, sleep on pause, resume on
    /// resume; the shown page appears once the app is loaded.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started, paused;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Platform.Show(application, Forms.Context);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application != null && !started)
            {
                started = true;
                application.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (application != null && paused)
            {
                paused = false;
                application.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (application != null)
            {
                paused = true;
                application.SendSleep();
            }
        }
    }
}
