/*
 * Shows a line chart of daily death figures for the whole country or one of nine provinces, over
 * the last 7 days, the last 30 days or all time. Two fields hold the current choice:
 * CurrentSelectedButton holds the location and CurrentSpanButton the span, and each click handler
 * reads the field it does not set to pick which StatsData.Deaths series to fetch. Every fetch goes
 * through GetDeaths, which turns the date-to-value dictionary into chart points and has
 * LoadInformation fill the latest value, date range and percentage-change labels. OnAppearing may
 * show an interstitial ad, refreshes the ad unit and location captions, then reloads the current
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MzansiStats.Core;
using MzansiStats.Helper;
using MzansiStats.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelraDex.Admob;
using SelraDex.Core;
using SelraDex.Core.Shared.Helper;
using StatsData = MzansiStats.Core.StatsData;

namespace MzansiStats.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Deathes : ContentPage
    {
        /// <summary>
        /// CurrentSelectedButton is the highlighted location button and CurrentSpanButton the
        /// highlighted span button. Both must be set before any handler runs, because every handler
        /// dereferences the one it does not assign.
        /// </summary>
        Button CurrentSelectedButton, CurrentSpanButton;
        string id;

        /// <summary>
        /// The setter raises a change notification on every assignment, even when the value is the
        /// same, so anything bound to UnitID re-reads it each time.
        /// </summary>
        public string UnitID
        {
            get => id;
            set
            {
                id = value;
                OnPropertyChanged(nameof(UnitID));
            }
        }

        /// <summary>
        /// OnAppearing calls this on every appearance, so UnitID is reassigned from
        /// Common.DeathsViewAdUnit each time the page is shown.
        /// </summary>
        public void UpdateAds()
        {
            Debug.Print("Changing the property");
            UnitID = Common.DeathsViewAdUnit;
        }

        public Deathes()
        {
            InitializeComponent();
            this.SetIPhoneSafeArea();
            ResetAllLocationBttnColors();
            ResetSpanButtons();
            // This must come before CountryBttn_Clicked, which reads CurrentSpanButton.Text to
            // choose the span.
            CurrentSpanButton = allTimeBttn;
            // Passing null is harmless here because CountryBttn_Clicked never reads its sender. It
            // also sets CurrentSelectedButton, which allTimeBttn_Clicked reads next. Swapping
            // these two calls would leave that field null when it is read.
            CountryBttn_Clicked(null, null);
            // Colors the all-time span button, which ResetSpanButtons left in the secondary color.
            allTimeBttn_Clicked(null, null);
        }

        protected override void OnAppearing()
        {
            CrossCore.Current.TrackEvent("Entering Deaths Page");
            // The count is tested before it is incremented. Starting from 0, the ad shows on the
            // 1st, 5th, 9th and later appearances, because 0, 4 and 8 are the values divisible by
            // 4 at those points.
            if(Common.AdShowCount % 4 == 0)
            {
                CrossCore.Current.TrackEvent("Showing Interstitial Ad");
                CrossAdmob.Current.ShowIntersrtitial();
            }
            Common.AdShowCount++;
            base.OnAppearing();
            UpdateAds();
            // The handlers called below show and hide the loading dialog themselves as well.
            UserDiologs.ShowLoading("Updating data");
            // The span handlers recognise the country selection only by this exact text. Changing
            // it here means changing their "SA" comparisons too.
            CountryBttn.Text = "SA";
            // Provinces needs at least nine names, with indexes 0 to 8 feeding Prov1Bttn to
            // Prov9Bttn. These captions are later passed as keys to DailyProvincialData and appear
            // in the chart title.
            Prov1Bttn.Text = StatsData.Deaths.Provinces[0];
            Prov2Bttn.Text = StatsData.Deaths.Provinces[1];
            Prov3Bttn.Text = StatsData.Deaths.Provinces[2];
            Prov4Bttn.Text = StatsData.Deaths.Provinces[3];
            Prov5Bttn.Text = StatsData.Deaths.Provinces[4];
            Prov6Bttn.Text = StatsData.Deaths.Provinces[5];
            Prov7Bttn.Text = StatsData.Deaths.Provinces[6];
            Prov8Bttn.Text = StatsData.Deaths.Provinces[7];
            Prov9Bttn.Text = StatsData.Deaths.Provinces[8];
            // OnAppearing reloads the series of the location and span highlighted before. The
            // province handlers work from their sender.
            if (CurrentSelectedButton == CountryBttn) CountryBttn_Clicked(null, null);
            else Prov1Bttn_Clicked(CurrentSelectedButton, null);
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Converts one series into chart points and refreshes both labels and chart. All work is
        /// synchronous and the returned task is already complete, so callers do not await it.
        /// isSpan is true for the 7- and 30-day windows and false for the full series.
        /// </summary>
        Task GetDeaths(Dictionary<DateTime, float> diction, bool isSpan = false)
        {
            var datasets = new List<GraphDataset>();
            // Points are added in the order diction.Keys yields them. LoadInformation takes the
            // latest value from the end of that list, so the series must be ordered by date.
            foreach (var date in diction.Keys)
            {
                var ds = new GraphDataset()
                {
                    Date = date,
                    Value = diction[date]
                };
                datasets.Add(ds);
            }
            // The labels are filled from the same list the chart is then given, so both describe
            // the same data.
            LoadInformation(datasets, isSpan);
            TheLineSeries.ItemsSource = null;
            TheLineSeries.ItemsSource = datasets;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Fills the headline labels from the last point and a comparison point. Without a span, it
        /// compares the last point to the one before it, giving a day-over-day change. With a span,
        /// it compares the last point to the first point of the window, giving the change across
        /// the whole span.
        /// </summary>
        void LoadInformation(List<GraphDataset> datasets, bool span = false)
        {
            if(span == false)
            {
                var current = datasets.Last();
                // This branch needs at least two points. For a single point, Count - 2 is -1 and
                // the indexer throws.
                var previous = datasets[datasets.Count - 2];
                // The "#,0" format groups thousands with a comma under the invariant culture, so
                // 30125 shows as "30,125", and 5 shows as "5".
                LatestCasesLabel.Text = current.Value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
                // In a custom format, "/" is replaced by the current culture's date separator, so
                // the separator may not be a slash on every device.
                LatestDateLabel.Text = current.Date.ToString("dd/MM/yyyy");
                DateSpanLabel.Text = $"{previous.Date:dd/MM/yyyy} - {current.Date:dd/MM/yyyy}";
                // Relative change as a fraction of the earlier value. For previous 200 and current
                // 250, this gives (250 - 200) / 200 = 0.25, and times 100 that is 25.
                var change = (current.Value - previous.Value) / previous.Value;
                change = change * 100;
                // Only a strictly positive change counts as an increase. A change of exactly 0
                // falls to the else branch and shows "0 % decrease" in the interactive color.
                if (change > 0)
                {
                    // Rounds to one decimal. For previous 300 and current 400, the change is
                    // 33.333… and shows as "+33.3 % increase".
                    ChangeLabel.Text = $"+{Math.Round(change, 1)} % increase";
                    // Each color resource is read as an object, turned into text and parsed as
                    // hex. The key must exist in the application resources, and its ToString must
                    // yield a hex color string.
                    ChangeLabel.TextColor = (Color.FromHex(Application.Current.Resources["ErrorColor"].ToString()));
                }
                else
                {
                    // A negative change already carries its minus sign. For previous 250 and
                    // current 200, the change is -20 and shows as "-20 % decrease".
                    ChangeLabel.Text = $"{Math.Round(change, 1)} % decrease";
                    ChangeLabel.TextColor = (Color.FromHex(Application.Current.Resources["InteractiveColor"].ToString()));
                }
            }
            else
            {
                var current = datasets.Last();
                // The first point of the 7- or 30-day window is the baseline. For a window running
                // from 1,000 to 1,100, the label reads "+10 % increase".
                var previous = datasets.First();
                LatestCasesLabel.Text = current.Value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
                LatestDateLabel.Text = current.Date.ToString("dd/MM/yyyy");
                // The range spans the whole window here, not just the last two days.
                DateSpanLabel.Text = $"{previous.Date:dd/MM/yyyy} - {current.Date:dd/MM/yyyy}";
                var change = (current.Value - previous.Value) / previous.Value;
                change = change * 100;
                if (change > 0)
                {
                    ChangeLabel.Text = $"+{Math.Round(change, 1)} % increase";
                    ChangeLabel.TextColor = (Color.FromHex(Application.Current.Resources["ErrorColor"].ToString()));
                }
                else
                {
                    ChangeLabel.Text = $"{Math.Round(change, 1)} % decrease";
                    ChangeLabel.TextColor = (Color.FromHex(Application.Current.Resources["InteractiveColor"].ToString()));
                }
            }
            
        }

        /// <summary>
        /// Puts every location button back to the unselected look: secondary color and normal
        /// scale. The click handlers call this before enlarging and coloring the one they select.
        /// </summary>
        void ResetAllLocationBttnColors()
        {
            CountryBttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            Prov1Bttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            Prov2Bttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            Prov3Bttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            Prov4Bttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            Prov5Bttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            Prov6Bttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            Prov7Bttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            Prov8Bttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            Prov9Bttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            CountryBttn.Scale = 1;
            Prov1Bttn.Scale = 1;
            Prov2Bttn.Scale = 1;
            Prov3Bttn.Scale = 1;
            Prov4Bttn.Scale = 1;
            Prov5Bttn.Scale = 1;
            Prov6Bttn.Scale = 1;
            Prov7Bttn.Scale = 1;
            Prov8Bttn.Scale = 1;
            Prov9Bttn.Scale = 1;
        }

        /// <summary>
        /// Only the text color marks the selected span; span buttons are never rescaled.
        /// </summary>
        void ResetSpanButtons()
        {
            sevenDaysBttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            thirthydaysBttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
            allTimeBttn.TextColor = (Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString()));
        }

        /// <summary>
        /// Loads the country series for the current span. The span is chosen from
        /// CurrentSpanButton's text: a '7' anywhere picks 7 days, otherwise "30" picks 30 days, and
        /// anything else loads the full series.
        /// </summary>
        void CountryBttn_Clicked(object sender, EventArgs e)
        {
            CurrentSelectedButton = CountryBttn;
            UserDiologs.ShowLoading("Updating data");
            ChartTitleLabel.Text = "Daily Confirmed Lives lost in " + CountryBttn.Text;
            ResetAllLocationBttnColors();
            CountryBttn.Scale = 1.5;
            CountryBttn.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            // The '7' test runs first, so a span caption containing both '7' and "30" would be
            // treated as the 7-day window.
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetDeaths(StatsData.Deaths.DailyCountryData(7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetDeaths(StatsData.Deaths.DailyCountryData(30), true);
            }
            else
            {
                GetDeaths(StatsData.Deaths.DailyCountryData());
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Shared logic for any province button. Because it uses its sender rather than Prov1Bttn,
        /// OnAppearing can call it with whichever province is selected.
        /// </summary>
        void Prov1Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            // The sender must be a Button. Its text is used both as the title and as the province
            // key passed to DailyProvincialData.
            var button = (Button)sender;
            CurrentSelectedButton = button;
            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Deaths in " + button.Text;
            // The 1.5 scale and primary color mark the selected location until the next
            // ResetAllLocationBttnColors call.
            button.Scale = 1.5;
            button.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 30), true);
            }
            else
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Same as Prov1Bttn_Clicked; the province comes from the sender's text.
        /// </summary>
        void Prov2Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            var button = (Button)sender;
            CurrentSelectedButton = button;
            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Deaths in " + button.Text;
            button.Scale = 1.5;
            button.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 30), true);
            }
            else
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Same as Prov1Bttn_Clicked, keyed by the sender's text.
        /// </summary>
        void Prov3Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            var button = (Button)sender;
            CurrentSelectedButton = button;
            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Deaths in " + button.Text;
            button.Scale = 1.5;
            button.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 30), true);
            }
            else
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Same as Prov1Bttn_Clicked, keyed by the sender's text.
        /// </summary>
        void Prov4Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            var button = (Button)sender;
            CurrentSelectedButton = button;
            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Deaths in " + button.Text;
            button.Scale = 1.5;
            button.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 30), true);
            }
            else
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Same as Prov1Bttn_Clicked, keyed by the sender's text.
        /// </summary>
        void Prov5Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            var button = (Button)sender;
            CurrentSelectedButton = button;
            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Deaths in " + button.Text;
            button.Scale = 1.5;
            button.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 30), true);
            }
            else
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Same as Prov1Bttn_Clicked, keyed by the sender's text.
        /// </summary>
        void Prov6Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            var button = (Button)sender;
            CurrentSelectedButton = button;
            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Deaths in " + button.Text;
            button.Scale = 1.5;
            button.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 30), true);
            }
            else
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Same as Prov1Bttn_Clicked, keyed by the sender's text.
        /// </summary>
        void Prov7Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            var button = (Button)sender;
            CurrentSelectedButton = button;
            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Deaths in " + button.Text;
            button.Scale = 1.5;
            button.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 30), true);
            }
            else
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Same as Prov1Bttn_Clicked, keyed by the sender's text.
        /// </summary>
        void Prov8Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            var button = (Button)sender;
            CurrentSelectedButton = button;
            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Deaths in " + button.Text;
            button.Scale = 1.5;
            button.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 30), true);
            }
            else
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Same as Prov1Bttn_Clicked, keyed by the sender's text.
        /// </summary>
        void Prov9Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            var button = (Button)sender;
            CurrentSelectedButton = button;
            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Deaths in " + button.Text;
            button.Scale = 1.5;
            button.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text, 30), true);
            }
            else
            {
                GetDeaths(StatsData.Deaths.DailyProvincialData(button.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Switches to the full series for the selected location. Span data is loaded without
        /// isSpan, so the change label compares the last two days.
        /// </summary>
        void allTimeBttn_Clicked(object sender, EventArgs e)
        {
            CrossCore.Current.TrackEvent("Loading All time Deaths");
            UserDiologs.ShowLoading("Updating data");
            // Stored before any reload, so location clicks that follow pick the all-time branch.
            CurrentSpanButton = allTimeBttn;
            ResetSpanButtons();
            allTimeBttn.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            // Any location whose text is not exactly "SA" is treated as a province and its text
            // passed as the province key.
            if (CurrentSelectedButton.Text != "SA")
                GetDeaths(StatsData.Deaths.DailyProvincialData(CurrentSelectedButton.Text));
            else
                GetDeaths(StatsData.Deaths.DailyCountryData());
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Switches to a 7-day window with isSpan set, so the change label compares the last day
        /// with the first day of the window.
        /// </summary>
        void sevenDaysBttn_Clicked(object sender, EventArgs e)
        {
            CrossCore.Current.TrackEvent("Loading 7 days Deaths");
            UserDiologs.ShowLoading("Updating data");
            CurrentSpanButton = sevenDaysBttn;
            ResetSpanButtons();
            sevenDaysBttn.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSelectedButton.Text != "SA")
                GetDeaths(StatsData.Deaths.DailyProvincialData(CurrentSelectedButton.Text, 7), true);
            else
                GetDeaths(StatsData.Deaths.DailyCountryData(7), true);
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Switches to a 30-day window with isSpan set, so the change label compares the last day
        /// with the first day of the window.
        /// </summary>
        void thirthydaysBttn_Clicked(object sender, EventArgs e)
        {
            CrossCore.Current.TrackEvent("Loading 30 days deaths");
            UserDiologs.ShowLoading("Updating data");
            CurrentSpanButton = thirthydaysBttn;
            ResetSpanButtons();
            thirthydaysBttn.TextColor = (Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString()));
            if (CurrentSelectedButton.Text != "SA")
                GetDeaths(StatsData.Deaths.DailyProvincialData(CurrentSelectedButton.Text, 30), true);
            else
                GetDeaths(StatsData.Deaths.DailyCountryData(30), true);
            UserDiologs.HideLoading();
        }
    }
}
