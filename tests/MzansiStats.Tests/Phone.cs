using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MzansiStats.Tests
{
    /// <summary>The test plays the app: an activity of its own, started the way MainActivity starts.</summary>
    public class TestActivity : FormsAppCompatActivity
    {
        public void Load(Application application) => LoadApplication(application);
    }

    /// <summary>In-process phone for the libraries' tests; each Boot gives a fresh device data folder.</summary>
    public static class Phone
    {
        static TestActivity activity;

        public static TestActivity Boot()
        {
            Environment.SetEnvironmentVariable("DEVICE_DATA_DIR", NewFolder());
            if (activity == null)
            {
                activity = new TestActivity();
                Forms.Init(activity, null);
                SelraDex.Core.Droid.Initialise.Init(activity);
                SelraDex.Admob.droid.Ads.Initialize.Init(activity);
            }
            return activity;
        }

        /// <summary>Shows the page in a new app, as LoadApplication does, and lets queued work run.</summary>
        public static T Show<T>(T page, Application application = null) where T : Page
        {
            var activity = Boot();
            application = application ?? new Application();
            application.MainPage = page;
            activity.Load(application);
            MainLooper.RunPending();
            return page;
        }

        /// <summary>Runs the action with the given dialog answers on standard input and returns what it printed.</summary>
        public static string Capture(Action action, params string[] answers)
        {
            var output = new StringWriter();
            var (oldOut, oldIn) = (Console.Out, Console.In);
            Console.SetOut(output);
            Console.SetIn(new StringReader(string.Join("\n", answers)));
            try
            {
                action();
                MainLooper.RunPending();
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetIn(oldIn);
            }
            return output.ToString();
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "mzansistats-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>Runs the stand-in phone (stubs/AndroidHost) as its own process, as the README starts it.</summary>
    public static class Host
    {
        public static string Run(string commands, string covidData, string deviceData = null)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["DEVICE_DATA_DIR"] = deviceData ?? Phone.NewFolder();
            start.Environment["COVID19ZA_DATA"] = covidData;
            using var process = Process.Start(start);
            process.StandardInput.Write(commands.Replace("\r", ""));
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    /// <summary>Writes covid19za timelines: 9 provinces, days from 01-06-2020, cells from a rule.</summary>
    public static class Timelines
    {
        public static readonly string[] Provinces = { "EC", "FS", "GP", "KZN", "LP", "MP", "NC", "NW", "WC" };

        public static string Csv(int days, Func<int, int, string> cell)
        {
            var csv = new StringBuilder("date,YYYYMMDD,EC,FS,GP,KZN,LP,MP,NC,NW,WC,UNKNOWN,total,source\n");
            for (int d = 0; d < days; d++)
            {
                var date = new DateTime(2020, 6, 1).AddDays(d);
                var cells = Enumerable.Range(0, 9).Select(p => cell(d, p)).ToList();
                var total = cells.Sum(c => int.TryParse(c, out var n) ? n : 0);
                csv.Append($"{date:dd-MM-yyyy},{date:yyyyMMdd},{string.Join(",", cells)},0,{total},test\n");
            }
            return csv.ToString();
        }

        /// <summary>A folder holding the three timelines, each from its own rule.</summary>
        public static string Folder(int days, Func<int, int, string> cases, Func<int, int, string> deaths, Func<int, int, string> recoveries)
        {
            var folder = Phone.NewFolder();
            File.WriteAllText(Path.Combine(folder, "covid19za_provincial_cumulative_timeline_confirmed.csv"), Csv(days, cases));
            File.WriteAllText(Path.Combine(folder, "covid19za_provincial_cumulative_timeline_deaths.csv"), Csv(days, deaths));
            File.WriteAllText(Path.Combine(folder, "covid19za_provincial_cumulative_timeline_recoveries.csv"), Csv(days, recoveries));
            return folder;
        }
    }
}
