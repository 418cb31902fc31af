// Stand-in for the phone: boots the stand-in device, launches the app's MainLauncher activity and
// passes the user's typed commands (one a line on standard input) to the shown page.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    public static class Program
    {
        const string DataPrefix = "https://raw.githubusercontent.com/dsfsi/covid19za/master/data/";

        public static int Main(string[] args)
        {
            var lines = new BlockingCollection<string>();
            var stdin = Console.In;
            new Thread(() =>
            {
                string line;
                while ((line = stdin.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            // Dialogs read their answer as the next input line, from the same queue as the commands.
            Console.SetIn(new QueueReader(lines));

            var data = Environment.GetEnvironmentVariable("COVID19ZA_DATA");
            if (string.IsNullOrEmpty(data)) data = Path.Combine(AppContext.BaseDirectory, "data");
            WebRequest.RegisterPrefix(DataPrefix, new DataRoute(data));

            MainLooper.Prepare();
            var activity = Launch();
            MainLooper.RunPending();

            var commands = new Commands(activity);
            while (true)
            {
                MainLooper.RunPending();
                if (!lines.TryTake(out var line, 20))
                {
                    if (lines.IsCompleted) break;
                    continue;
                }
                if (string.IsNullOrWhiteSpace(line)) continue;
                Console.WriteLine("> " + line);
                if (line.Trim() == "quit") break;
                try
                {
                    commands.Run(line.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine($"error: {e.GetType().Name}: {e.Message}");
                }
                MainLooper.RunPending();
            }
            MainLooper.RunPending();
            return 0;
        }

        /// <summary>Finds the activity marked MainLauncher and takes it through OnCreate, OnStart, OnResume.</summary>
        static Android.App.Activity Launch()
        {
            var type = Directory.GetFiles(AppContext.BaseDirectory, "*.dll")
                .SelectMany(Types)
                .First(t => t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
            var activity = (Android.App.Activity)Activator.CreateInstance(type);
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            return activity;
        }

        static Type[] Types(string file)
        {
            try
            {
                return Assembly.Load(AssemblyName.GetAssemblyName(file)).GetTypes();
            }
            catch (Exception)
            {
                return Type.EmptyTypes;
            }
        }

        /// <summary>The device's network: covid19za requests go to COVID19ZA_DATA, a folder or an http URL.</summary>
        class DataRoute : IWebRequestCreate
        {
            readonly string target;
            public DataRoute(string target) { this.target = target; }

            public WebRequest Create(Uri uri)
            {
                // Being offline fails here as soon as the request is created; the real
                // WebRequest.Create touches no network yet, and the failure comes only when the
                // response is fetched.
                if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet) throw new WebException("The device is offline");
                var file = uri.AbsoluteUri.Substring(DataPrefix.Length);
                var routed = target.StartsWith("http") ? new Uri(target.TrimEnd('/') + "/" + file) : new Uri(Path.GetFullPath(Path.Combine(target, file)));
                Console.WriteLine($"Network: GET {uri} -> {routed}");
                return WebRequest.Create(routed);
            }
        }

        class QueueReader : TextReader
        {
            readonly BlockingCollection<string> lines;
            public QueueReader(BlockingCollection<string> lines) { this.lines = lines; }

            public override string ReadLine()
            {
                try
                {
                    var line = lines.Take();
                    Console.WriteLine("< " + line);
                    return line;
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
        }
    }
}
