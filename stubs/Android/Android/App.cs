// Stand-in for Android.App, Android.Content and Android.OS (the Android OS): the application
// context, activities with the lifecycle the host drives, and bundles.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";

        public virtual Res.Resources Resources { get; } = new Res.Resources();

        public virtual object GetSystemService(string name) =>
            name == LayoutInflaterService ? new Views.LayoutInflater(this) : null;
    }
}

namespace Android.App
{
    /// <summary>Marks an activity; the host launches the one with MainLauncher set.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Content.Context
    {
        /// <summary>The application context of the launched app.</summary>
        public static Content.Context Context { get; } = new Application();

        /// <summary>The launched app's assembly (set by Forms.Init); its Resource class names the
        /// layouts and ids that LayoutInflater resolves.</summary>
        public static System.Reflection.Assembly LaunchedAssembly { get; set; }
    }

    /// <summary>An activity; the host calls its lifecycle methods in Android's order.</summary>
    public class Activity : Content.Context
    {
        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }

        public void PerformCreate(OS.Bundle bundle) => OnCreate(bundle);
        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v : null;
        public IEnumerable<string> KeySet() => values.Keys;
    }
}

namespace Android.Util
{
    /// <summary>Writes each log call as one line: I/tag: message or D/tag: message.</summary>
    public static class Log
    {
        public static int Info(string tag, string msg) { Console.WriteLine($"I/{tag}: {msg}"); return 0; }
        public static int Debug(string tag, string msg) { Console.WriteLine($"D/{tag}: {msg}"); return 0; }
    }
}
