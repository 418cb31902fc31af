/*
 * Exercises the CovidData download, the Compare check and the Cases, Deaths and Recoveries
 * timelines directly inside the test process. CovidRoute redirects the timelines' web requests to
 * a local folder, and Timelines writes the CSVs from a cumulative rule. The Timeline record
 * gathers each class's methods, so one theory checks all three classes. The timeline classes and
 * DataStore hold static state, so tests overwrite it through Phone.Boot, DataStore assignments or
 * reflection on Provinces, and the assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MzansiStats.Core.LocalStorage;
using MzansiStats.Core.Server;
using MzansiStats.Core.StatsData;
using MzansiStats.Models;
using Xunit;

namespace MzansiStats.Tests
{
    public class StatsDataTests
    {
        /// <summary>The device's network as the host routes it: covid19za requests go to a folder the test picks.</summary>
        public class CovidRoute : IWebRequestCreate
        {
            const string Prefix = "https://raw.githubusercontent.com/dsfsi/covid19za/master/data/";
            /// <summary>
            /// RegisterPrefix runs once, when the class is first used, and returns false if another
            /// creator already holds the prefix. Serve reports that case through its assertion.
            /// </summary>
            static readonly bool registered = WebRequest.RegisterPrefix(Prefix, new CovidRoute());
            /// <summary>
            /// Shared by every request. Serve swaps it so later downloads read another folder.
            /// </summary>
            static string folder;

            public static void Serve(string dataFolder)
            {
                Assert.True(registered, "another creator holds the covid19za prefix");
                folder = dataFolder;
            }

            /// <summary>
            /// The part of the URL after the prefix is appended to the folder, so a request for
            /// .../data/x.csv reads folder/x.csv. A file missing there makes the download fail.
            /// </summary>
            public WebRequest Create(Uri uri) => WebRequest.Create(new Uri(Path.Combine(folder, uri.AbsoluteUri.Substring(Prefix.Length))));
        }

        /// <summary>
        /// Method groups fill the delegates, so the overload of DailyProvincialData and
        /// DailyCountryData is chosen by each field's delegate type. GetData is null for Cases, and
        /// the theory checks for that before calling it.
        /// </summary>
        record Timeline(Func<Task<bool>> DownloadNew, Func<List<string>> GetProvinces, Func<List<string>> Provinces,
            Func<int, int, int, string, float> GetData, Func<string, Dictionary<DateTime, float>> Daily,
            Func<string, int, Dictionary<DateTime, float>> DailyLast, Func<Dictionary<DateTime, float>> Country,
            Func<int, Dictionary<DateTime, float>> CountryLast, Func<DataTable> Stored);

        /// <summary>
        /// Any name other than Cases or Deaths gives Recoveries.
        /// </summary>
        static Timeline Of(string name) => name switch
        {
            "Cases" => new Timeline(Cases.DownloadNew, Cases.GetProvinces, () => Cases.Provinces, null, Cases.DailyProvincialData,
                Cases.DailyProvincialData, Cases.DailyCountryData, Cases.DailyCountryData, () => DataStore.LocalCases),
            "Deaths" => new Timeline(Deaths.DownloadNew, Deaths.GetProvinces, () => Deaths.Provinces, Deaths.GetData, Deaths.DailyProvincialData,
                Deaths.DailyProvincialData, Deaths.DailyCountryData, Deaths.DailyCountryData, () => DataStore.LocalDeath),
            _ => new Timeline(Recoveries.DownloadNew, Recoveries.GetProvinces, () => Recoveries.Provinces, Recoveries.GetData, Recoveries.DailyProvincialData,
                Recoveries.DailyProvincialData, Recoveries.DailyCountryData, Recoveries.DailyCountryData, () => DataStore.LocalRecovery),
        };

        /// <summary>Cumulative total k*(province+1)*(day+1)^2, so a day's increase is k*(province+1)*(2*day+1).</summary>
        static Func<int, int, string> Rule(int k) => (d, p) => (k * (p + 1) * (d + 1) * (d + 1)).ToString();

        /// <summary>
        /// Cases, deaths and recoveries scale by 1, 2 and 3, the k each theory case passes.
        /// </summary>
        static string Folder(int days) => Timelines.Folder(days, Rule(1), Rule(2), Rule(3));

        static DateTime June(int day) => new DateTime(2020, 6, day);

        /// <summary>
        /// Writing the CSV to a file and passing its file URI lets CovidData.Download read it
        /// without a server.
        /// </summary>
        static string FileUrl(string csv)
        {
            var file = Path.Combine(Phone.NewFolder(), "t.csv");
            File.WriteAllText(file, csv);
            return new Uri(file).AbsoluteUri;
        }

        static DataTable Table(string csv) => CovidData.Download(FileUrl(csv));

        static string[] Columns(DataTable table) => table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();

        [Fact]
        public void DownloadReadsCsvOverHttpIntoStringColumns()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            string agent = null;
            // Only one request is answered. The body has a quoted cell holding a comma and a
            // second row one cell longer than the header.
            var serve = listener.GetContextAsync().ContinueWith(c =>
            {
                agent = c.Result.Request.UserAgent;
                var body = Encoding.UTF8.GetBytes("date,GP,source\n01-06-2020,12,\"a, b\"\n02-06-2020,15,c,extra\n");
                c.Result.Response.OutputStream.Write(body);
                c.Result.Response.Close();
            });

            var table = CovidData.Download(url + "confirmed.csv");

            // Waiting for the handler makes sure agent has been set before it is read.
            Assert.True(serve.Wait(5000));
            Assert.Equal("Anything", agent);
            Assert.Equal(new[] { "date", "GP", "source" }, Columns(table));
            Assert.All(table.Columns.Cast<DataColumn>(), c => Assert.Equal(typeof(string), c.DataType));
            Assert.Equal(new object[] { "01-06-2020", "12", "a, b" }, table.Rows[0].ItemArray);
            // a longer row is cut to the header
            Assert.Equal(new object[] { "02-06-2020", "15", "c" }, table.Rows[1].ItemArray);
        }

        [Fact]
        public void DownloadGivesAnEmptyTableOnFailureOrAShortRow()
        {
            var missing = CovidData.Download(new Uri(Path.Combine(Phone.NewFolder(), "none.csv")).AbsoluteUri);
            // The second row is one cell short of the header, and that empties the whole table.
            var shortRow = Table("date,GP,WC\n01-06-2020,1,2\n02-06-2020,3\n");

            foreach (var table in new[] { missing, shortRow })
            {
                Assert.Empty(table.Columns);
                Assert.Empty(table.Rows);
            }
        }

        [Fact]
        public void CompareFindsNewColumnNamesRowsOrCells()
        {
            var a = Table("date,GP\n01-06-2020,1\n");
            // Each call changes one thing against a: a column name, a cell, or an added row.
            Assert.True(Compare.DataTables(a, Table("date,WC\n01-06-2020,1\n")));
            Assert.True(Compare.DataTables(a, Table("date,GP\n01-06-2020,2\n")));
            Assert.True(Compare.DataTables(a, Table("date,GP\n01-06-2020,1\n02-06-2020,1\n")));
        }

        [Theory]
        [InlineData("Cases", 1)]
        [InlineData("Deaths", 2)]
        [InlineData("Recoveries", 3)]
        public void TimelineDownloadsAndGivesDailyFigures(string name, int k)
        {
            Phone.Boot();
            CovidRoute.Serve(Folder(5));
            var timeline = Of(name);

            Assert.True(timeline.DownloadNew().Result); // differs from the empty kept table
            Assert.False(timeline.DownloadNew().Result); // same as the kept table
            Assert.Equal(5, timeline.Stored().Rows.Count);
            Assert.Equal(Timelines.Provinces, timeline.Provinces());
            Assert.Equal(Timelines.Provinces, timeline.GetProvinces());

            // GP is province 2, so its day increase is 3k(2d + 1). On June 3 (d = 2) that is 15k.
            if (timeline.GetData != null) Assert.Equal(15 * k, timeline.GetData(2020, 6, 3, "GP")); // Cases has no GetData
            Assert.Equal(Enumerable.Range(1, 5).Select(June), timeline.Daily("GP").Keys);
            // The first row counts from 0, so June 1 gives the whole total 3k, and later days give
            // 9k, 15k, 21k and 27k.
            Assert.Equal(new float[] { 3, 9, 15, 21, 27 }.Select(v => v * k), timeline.Daily("GP").Values);
            Assert.Equal(new Dictionary<DateTime, float> { [June(4)] = 21 * k, [June(5)] = 27 * k }, timeline.DailyLast("GP", 2));
            // The p + 1 factors of the nine provinces sum to 45, so the country's increase is
            // 45k(2d + 1): 45k, 135k and so on up to 405k.
            Assert.Equal(new float[] { 1, 3, 5, 7, 9 }.Select(v => v * 45 * k), timeline.Country().Values);
            Assert.Equal(new Dictionary<DateTime, float> { [June(4)] = 315 * k, [June(5)] = 405 * k }, timeline.CountryLast(2));

            // An empty folder keeps the route working but has no file to read.
            CovidRoute.Serve(Phone.NewFolder()); // online, but the download fails
            Assert.False(timeline.DownloadNew().Result);
            Assert.Equal(5, timeline.Stored().Rows.Count);
        }

        [Fact]
        public void ProvincesFollowTheHeaderAndStayWhenATableHasNone()
        {
            Phone.Boot();
            var folder = Phone.NewFolder();
            var file = Path.Combine(folder, "covid19za_provincial_cumulative_timeline_confirmed.csv");
            // The province list keeps the header order and leaves out date, UNKNOWN and total.
            File.WriteAllText(file, "date,WC,KZN,UNKNOWN,GP,total\n01-06-2020,1,2,0,3,6\n");
            CovidRoute.Serve(folder);
            Cases.DownloadNew().Wait();
            Assert.Equal(new[] { "WC", "KZN", "GP" }, Cases.Provinces);

            // A table with no columns yields no provinces, yet the list from the last download
            // stays.
            DataStore.LocalCases = new DataTable();
            Assert.Empty(Cases.GetProvinces());
            Assert.Equal(new[] { "WC", "KZN", "GP" }, Cases.Provinces);
        }

        [Fact]
        public void GetDataWalksBackToTheLastTotalAndFlagsWhatItCannotFind()
        {
            Phone.Boot();
            // The list is empty when the app starts; earlier tests in this process have filled it.
            typeof(Deaths).GetProperty(nameof(Deaths.Provinces)).SetValue(null, new List<string>());
            // With the province list emptied, GetData gives -1 even for GP.
            Assert.Equal(-1, Deaths.GetData(2020, 6, 1, "GP"));

            // GP is blank on June 2 and June 3 has no row, so the June 4 figure 25 is measured
            // against 10 from June 1.
            DataStore.LocalDeath = Table("date,GP,WC\n01-06-2020,10,7\n02-06-2020,,9\n04-06-2020,25,6\n");
            Assert.Equal(15, Deaths.GetData(2020, 6, 4, "GP")); // past a blank total and a missing day
            // WC falls from 9 to 6, and the -3 is clamped to 0.
            Assert.Equal(0, Deaths.GetData(2020, 6, 4, "WC")); // the total fell
            Assert.Equal(-1, Deaths.GetData(2020, 6, 4, "KZN"));
            // KZN is not a column and June 3 has no row, so both give -1.
            Assert.Equal(-1, Deaths.GetData(2020, 6, 3, "GP"));
            // The first row has no earlier total, so it counts from 0.
            DataStore.LocalRecovery = DataStore.LocalDeath;
            // GetProvinces reads the newly assigned table's header before Recoveries.GetData is
            // asked.
            Recoveries.GetProvinces();
            Assert.Equal((10f, 10f), (Deaths.GetData(2020, 6, 1, "GP"), Recoveries.GetData(2020, 6, 1, "GP")));
        }

        [Fact]
        public void DailyFiguresClampFallsAndFindTheBaselinePastBlanks()
        {
            Phone.Boot();
            // WC is blank on June 3 and 4, and NC is blank until June 5.
            DataStore.LocalRecovery = Table("date,GP,WC,NC\n01-06-2020,10,4,\n02-06-2020,12,6,\n03-06-2020,11,,\n04-06-2020,15,,\n05-06-2020,18,9,7\n");

            // GP gives 10 counted from 0, then 12 - 10, then 11 - 12 clamped to 0, then 15 - 11
            // and 18 - 15.
            Assert.Equal(new float[] { 10, 2, 0, 4, 3 }, Recoveries.DailyProvincialData("GP").Values);
            Assert.Equal(new float[] { 0, 4, 3 }, Recoveries.DailyProvincialData("GP", 3).Values);
            // WC's June 5 value 9 is compared with 6 from June 2, past the two blanks.
            Assert.Equal(new Dictionary<DateTime, float> { [June(5)] = 3 }, Recoveries.DailyProvincialData("WC", 1));
            Assert.Equal(new Dictionary<DateTime, float> { [June(5)] = 7 }, Recoveries.DailyProvincialData("NC", 1)); // no baseline: 0
            Assert.Empty(Recoveries.DailyProvincialData("GP", 0));
            // The country's last day sums GP 3, WC 3 and NC 7.
            Assert.Equal(new Dictionary<DateTime, float> { [June(5)] = 13 }, Recoveries.DailyCountryData(1));
        }
    }
}
