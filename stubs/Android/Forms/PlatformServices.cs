// Stand-in for Xamarin.Forms' Android platform services: what Forms asks of the device (main
// thread, timers, named sizes, assemblies, device info, system resources), answered off a device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => Thread.CurrentThread != MainLooper.MainThread;

        /// <summary>
        /// This stub always gives Light, unlike Xamarin.Forms on Android, which follows the
        /// device's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainLooper.Post(action);

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies()
        {
            var found = new Dictionary<string, Assembly>();
            var pending = new Stack<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (pending.Count > 0)
            {
                var assembly = pending.Pop();
                if (assembly.IsDynamic || found.ContainsKey(assembly.FullName)) continue;
                found[assembly.FullName] = assembly;
                foreach (var name in assembly.GetReferencedAssemblies())
                {
                    if (name.Name.StartsWith("System") || name.Name.StartsWith("Microsoft") || found.ContainsKey(name.FullName)) continue;
                    try { pending.Push(Assembly.Load(name)); } catch (Exception) { }
                }
            }
            return found.Values.ToArray();
        }

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 14;
                default: return 14;
            }
        }

        /// <summary>
        /// The element is not measured: every element's native size is the constraint capped at 100
        /// by 20. Xamarin.Forms instead measures the renderer's native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new HttpClient().GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// This stub always throws, unlike Xamarin.Forms, which returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// The URI is only printed, unlike Xamarin.Forms on Android, which starts an activity to
        /// open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"Browser: opened {uri}");

        public void QuitApplication() { }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainLooper.Post(() =>
            {
                if (!callback()) timer.Dispose();
            }), null, interval, interval);
        }

        class LooperTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer() =>
                timer = new Timer(_ => MainLooper.Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() => timer?.Dispose();
        }
    }

    /// <summary>The stand-in phone's screen: 1080 x 1920 pixels at density 2.75.</summary>
    class FormsDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(1080 / 2.75, 1920 / 2.75);
        public override double ScalingFactor => 2.75;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
