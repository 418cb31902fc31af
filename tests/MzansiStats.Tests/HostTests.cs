/*
 * Each test launches the app as its own process through Host.Run, feeds it a script of commands on
 * standard input and checks the printed output and the files left in the device folder. The shared
 * Data folder holds 35 days of generated cases, deaths and recoveries timelines, so every expected
 * label and chart value can be worked out from the three rules in Folder. The refresh test serves
 * the timelines over a local HTTP listener that switches to a 36-day folder after the launch
 * downloads. Passing the same device folder to several runs carries preferences from one session
 * to the next.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Xunit;

namespace MzansiStats.Tests
{
    /// <summary>The app started the way the host starts it and driven with the host's commands.</summary>
    public class HostTests
    {
        // Province p (0..8) has 100 * (p + 1) cases on day 0 and gains p + 1 more each day.
        static string Folder(int days) => Timelines.Folder(days,
            (d, p) => (100 * (p + 1) + (p + 1) * d).ToString(),
            (d, p) => (10 + d * d).ToString(),
            (d, p) => (50 * d).ToString());

        /// <summary>
        /// 35 days run from 01/06/2020 (day 0) to 05/07/2020 (day 34). On day 34 province p has (p
        /// + 1) * 134 cases, so the country total is 45 * 134 = 6,030, and each province has 10 +
        /// 34 * 34 = 1166 deaths.
        /// </summary>
        static readonly string Data = Folder(35);

        /// <summary>An http source on this machine: the launch's three downloads get Data, later ones a day more.</summary>
        static HttpListener ServeThenANewDay(out string url)
        {
            // Binding a TcpListener to port 0 lets the system pick a free port, and stopping it
            // frees that port for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // served counts requests across the loop. The first three (0, 1, 2) are answered from
            // Data and every later one from the 36-day folder, which adds 06/07/2020.
            var (later, served) = (Folder(36), 0);
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    // Only the last URL segment picks the file, so any path the app requests maps
                    // onto the folder's file names.
                    var file = Path.Combine(served++ < 3 ? Data : later, context.Request.Url.Segments.Last());
                    context.Response.OutputStream.Write(File.ReadAllBytes(file));
                    context.Response.Close();
                }
            });
            // The caller disposes the listener, which ends the serving loop.
            return listener;
        }

        /// <summary>
        /// Escaping makes the text match literally, so dots, plus signs and brackets in expected
        /// lines count as themselves.
        /// </summary>
        static int Count(string output, string text) => Regex.Matches(output, Regex.Escape(text)).Count;

        [Fact]
        public void LaunchDownloadsAsksAboutAdsOpensAboutAndRatesEveryThirdSession()
        {
            var device = Phone.NewFolder();
            // The first session on a fresh device folder shows the ads question, and the dark mode
            // tap is saved and checked after the second run.
            var first = Host.Run("Remove Ads Now\nshow\ntap DarkModeSwitch\n", Data, device);
            Assert.Equal(3, Count(first, "Network: GET"));
            Assert.Contains("Confirm: Use of Ads", first);
            Assert.Contains("Interstitial ad has been loaded", first);
            Assert.Contains("Label AppVersionLabel: V 1.0", first);
            Assert.DoesNotContain("review requested", first);

            var second = Host.Run("", Data, device);
            Assert.DoesNotContain("Use of Ads", second);
            Assert.DoesNotContain("review requested", second);
            Assert.Contains("\"SavedTheme\": \"DarkTheme\"", File.ReadAllText(Path.Combine(device, "preferences.json")));

            // The third run on the same folder is the first to request a review, with the session
            // count saved as 3.
            var third = Host.Run("", Data, device);
            Assert.Contains("Store: review requested", third);
            Assert.Contains("\"AppSessionCount\": 3", File.ReadAllText(Path.Combine(device, "preferences.json")));
        }

        [Fact]
        public void TotalShowsLatestFiguresAndRefreshes()
        {
            using var source = ServeThenANewDay(out var url);
            var output = Host.Run("Keep Ads\nshow\ntap RefreshButton\nshow\ntap RefreshButton\noffline\ntap RefreshButton\n", url);
            // Last day: each province gained p + 1, 45 in all; the day before too, so no change.
            Assert.Contains("Label NewCasesLabel: 45", output);
            Assert.Contains("Label LatestCasesDateLabel: 05/07/2020", output);
            Assert.Contains("Label AllCasesLabel: 6,030", output);
            Assert.Contains("Label CaseChangeLabel: 0 % decrease from previous day", output);
            // Deaths per province rise 1166 - 1099 = 67 on the last day and 1099 - 1034 = 65 the
            // day before. That makes 603 against 585 across the country, a 3.1 % increase.
            Assert.Contains("Label NewDeathsLabel: 603", output);
            Assert.Contains("Label DeathsChangeLabel: +3.1 % increase from previous day", output);
            // Recoveries rise 50 per province each day, 450 across nine provinces.
            Assert.Contains("Label NewRecoveryLabel: 450", output);
            // A new day is loaded; a second refresh and one offline find nothing new.
            Assert.Equal(1, Count(output, "Toast: New information updated"));
            // The text after the last show is the page after the first refresh loaded the new day.
            Assert.Contains("Label LatestCasesDateLabel: 06/07/2020", output.Split("> show").Last());
            Assert.Equal(2, Count(output, "Toast: No new information"));
            Assert.Equal(3, Count(output, "because you are not connected to the internet"));
        }

        [Fact]
        public void CasesChartFollowsProvinceAndSpanAndShowsInterstitialEveryFourthVisit()
        {
            // The script visits Cases six times, and two of those visits are expected to show the
            // interstitial.
            var output = Host.Run("Keep Ads\ngo //Cases\nshow\ntap Prov3Bttn\ntap sevenDaysBttn\ngo //Total\ngo //Cases\nshow\ntap thirthydaysBttn\ntap allTimeBttn\n" +
                "go //Total\ngo //Cases\ngo //Total\ngo //Cases\ngo //Total\ngo //Cases\ngo //Total\ngo //Cases\n", Data);
            Assert.Contains("Chart: Confirmed +Ve Cases per day in SA", output);
            // The first row counts from 0, so 01/06/2020 shows the whole day-0 total, 100 * 45 =
            // 4500.
            Assert.Contains("  01/06/2020 = 4500", output);
            Assert.Contains("Button Prov9Bttn: WC", output);
            Assert.Contains("Chart: Daily Confirmed Stats Cases in GP", output);
            Assert.Contains("Label ChangeTitleLabel: Weekly Change:", output);
            Assert.Contains("Label DateSpanLabel: 29/06/2020 - 05/07/2020", output);
            var week = output.Split("> show").Last();
            // GP (Prov3Bttn) gains 3 a day, so the seven-day chart, still selected after leaving
            // and coming back, has seven lines of 3.
            Assert.Equal(7, Regex.Matches(week, @"^  \d\d/\d\d/2020 = 3$", RegexOptions.Multiline).Count);
            Assert.Equal(2, Count(output, "Ad: interstitial ca-app-pub-3940256099942544/1033173712 shown"));
        }

        [Fact]
        public void DeathsChartUsesTheDeathsTimeline()
        {
            var output = Host.Run("Keep Ads\ngo //Deathes\nshow\ntap Prov1Bttn\ntap sevenDaysBttn\ngo //Total\ngo //Deathes\nshow\n", Data);
            Assert.Contains("Chart: Daily Confirmed Lives lost in SA", output);
            Assert.Contains("  05/07/2020 = 603", output);
            Assert.Contains("Label DateSpanLabel: 29/06/2020 - 05/07/2020", output.Split("> show").Last());
            // Prov1Bttn is EC, whose deaths rise 67 on 05/07/2020 while the country's rise 603.
            Assert.Contains("  05/07/2020 = 67", output.Split("> show").Last());
        }

        [Fact]
        public void AboutPageLinksTheSourceSellsAdsAndSendsFeedback()
        {
            var device = Phone.NewFolder();
            var output = Host.Run("Keep Ads\ngo //About\nshow\ntap datasourcelink\ntap RmveAllAdsButton\ntap RestoreAllAdsBttn\n" +
                "tap IssueCheck\ntap SendButton\ntype EntryComment Please add Limpopo\ntap SendButton\n", Data, device);
            Assert.Contains("Label AllAdsPriceLabel: Remove All Ads", output);
            Assert.Contains("Browser: opened https://github.com/dsfsi/covid19za", output);
            Assert.Contains("Alert: Purchase Unsuccessful", output);
            Assert.Contains("Alert: No Purchases found", output);
            // The first SendButton tap is expected to be refused as not visible. The tap after
            // typing a comment sends it, and the comment lands in firestore.json in the device
            // folder.
            Assert.Contains("tap: SendButton is not visible", output);
            Assert.Contains("Toast: Message Sent Successfully", output);
            Assert.Contains("Please add Limpopo", File.ReadAllText(Path.Combine(device, "firestore.json")));
        }

        [Fact]
        public void AboutPageOpensTheQuickstartAndDownloadsData()
        {
            var output = Host.Run("Keep Ads\ngo //AboutPage\ntap Learn more\ntap DownladDataBttn\n", Data);
            Assert.Contains("Browser: opened https://aka.ms/xamarin-quickstart", output);
            // The confirmed timeline is fetched once at launch and once more by the download
            // button.
            Assert.Equal(2, Count(output, "timeline_confirmed.csv ->"));
        }

        [Fact]
        public void BannerTakesTheAdsHeightCollapsesAsleepAndReloadsOnRotation()
        {
            var output = Host.Run("Keep Ads\nshow\nsleep\nshow\nresume\nshow\nrotate\n", Data);
            // Skip(1) drops the output before the first show, so shows[i] is the page after the
            // i-th show: awake, asleep, then resumed.
            var shows = output.Split("> show").Skip(1).ToArray();
            Assert.Contains("Banner: ca-app-pub-3940256099942544/9214589741 height 50", shows[0]);
            Assert.Contains("height 0", shows[1]);
            Assert.Contains("height 50", shows[2]);
            Assert.Contains("Ad: banner ca-app-pub-3940256099942544/9214589741 698x60", output);
        }
    }
}
