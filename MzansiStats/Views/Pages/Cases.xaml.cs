/*
 * Drives a page that charts daily confirmed case counts for the whole country or one of nine
 * provinces, over the last 7 days, the last 30 days or all recorded dates. Two fields hold the
 * selection: the highlighted location button and the highlighted span button. Each location or
 * span handler reads the other field to decide which CasesData query to run. Every query's
 * date-to-value dictionary goes through GetCases, which turns it into chart points, has
 * LoadInformation fill the latest-value, date-range and percent-change labels, and then rebinds
 * the line series. OnAppearing also counts visits to pace interstitial ads, reassigns the ad unit
 * id, relabels the buttons and replays the current selection.
 */
using MzansiStats.Core;
using MzansiStats.Core.StatsData;
using MzansiStats.Helper;
using MzansiStats.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelraDex.Admob;
using SelraDex.Core;
using SelraDex.Core.Shared.Helper;
using CasesData = MzansiStats.Core.StatsData.Cases;

namespace MzansiStats.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cases : ContentPage
    {
        /// <summary>
        /// Location button currently highlighted: CountryBttn or one of the nine province buttons.
        /// Span handlers read its Text to pick the query, and OnAppearing compares it with
        /// CountryBttn to replay the selection. It stays null until the constructor's
        /// CountryBttn_Clicked call sets it.
        /// </summary>
        private Button CurrentSelectedButton;
        /// <summary>
        /// Span button currently highlighted (sevenDaysBttn, thirthydaysBttn or allTimeBttn).
        /// Location handlers look for '7' or "30" in its Text to choose the 7-day, 30-day or full
        /// series, so those digits must stay in the button labels.
        /// </summary>
        private Button CurrentSpanButton;

        private string id;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, so anything bound
        /// to UnitID is notified each time UpdateAds runs.
        /// </summary>
        public string UnitID { get => id; set { id = value; OnPropertyChanged(nameof(UnitID)); } }

        #region Ads
        /// <summary>
        /// Called from OnAppearing, so the bound ad unit id is reassigned from
        /// Common.CasesViewAdUnit on each visit.
        /// </summary>
        public void UpdateAds()
        {
            Debug.Print("Changing the property");
            UnitID = Common.CasesViewAdUnit;
        }
        #endregion

        public Cases()
        {
            InitializeComponent();
            this.SetIPhoneSafeArea();
            ResetAllLocationBttnColors();
            ResetSpanButtons();

            //Setting default values
            CurrentSpanButton = allTimeBttn;
            // Order matters here. CurrentSpanButton must be set before CountryBttn_Clicked reads
            // its Text. CountryBttn_Clicked must run before allTimeBttn_Clicked, which reads
            // CurrentSelectedButton.Text and would throw on a null field.
            CountryBttn_Clicked(null, null);
            // Applies the all-time span highlight and the ChangeTitleLabel text, and loads the
            // series a second time.
            allTimeBttn_Clicked(null, null);
        }

        protected override void OnAppearing()
        {
            CrossCore.Current.TrackEvent("Entering Cases Page");
            // AdShowCount is tested before it is incremented. If the count starts at 0, the
            // interstitial shows on the 1st, 5th and 9th appearance (counts 0, 4 and 8).
            if (Common.AdShowCount % 4 == 0)
            {
                CrossCore.Current.TrackEvent("Showing Interstitial Ad");
                CrossAdmob.Current.ShowIntersrtitial();
            }
            Common.AdShowCount++;

            base.OnAppearing();
            UpdateAds();
            UserDiologs.ShowLoading("Updating data");
            // Labels are reassigned on every appearance. "SA" is the value the span handlers test
            // for to tell the country button apart from the provinces. CasesData.Provinces needs
            // at least nine entries, or the indexing below throws.
            CountryBttn.Text = "SA";
            Prov1Bttn.Text = CasesData.Provinces[0];
            Prov2Bttn.Text = CasesData.Provinces[1];
            Prov3Bttn.Text = CasesData.Provinces[2];
            Prov4Bttn.Text = CasesData.Provinces[3];
            Prov5Bttn.Text = CasesData.Provinces[4];
            Prov6Bttn.Text = CasesData.Provinces[5];
            Prov7Bttn.Text = CasesData.Provinces[6];
            Prov8Bttn.Text = CasesData.Provinces[7];
            Prov9Bttn.Text = CasesData.Provinces[8];
            // Reloads the series of the location and span selected before, so the chart matches
            // the highlighted buttons and title. The province handlers work from their sender.
            if (CurrentSelectedButton == CountryBttn) CountryBttn_Clicked(null, null);
            else Prov1Bttn_Clicked(CurrentSelectedButton, null);
            // Closes the dialog opened earlier in OnAppearing; the replayed handler shows and
            // hides its own dialog in between.
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Loads If the first time, latest date and data.
        /// </summary>
        /// <param name="datasets">List of date and value dataset</param>
        private void LoadInformation(List<GraphDataset> datasets, bool span = false)
        {
            // Works in two modes. Without span it compares the last two points (day over day);
            // with span it compares the first and last point of the window. Both branches return
            // right after setting ChangeLabel, so only one text and colour is applied.
            if (!span)
            {
                // Get latest cases count
                GraphDataset latest = datasets.Last();
                // Requires at least two points. With fewer, Count - 2 is negative and the indexer
                // throws.
                GraphDataset second = datasets[datasets.Count - 2];
                // "#,0" with the invariant culture prints a whole number with comma group
                // separators, so 12345 becomes "12,345".
                LatestCasesLabel.Text = latest.Value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
                LatestDateLabel.Text = latest.Date.ToString("dd/MM/yyyy");
                DateSpanLabel.Text = $"{second.Date:dd/MM/yyyy} - {latest.Date:dd/MM/yyyy}";

                // Get the change

                float result = (latest.Value - second.Value) / (second.Value);
                // Percent change relative to the earlier point, computed in float. With second 200
                // and latest 250: (250 - 200) / 200 = 0.25, times 100 = 25. A zero earlier value
                // makes the float division produce infinity or NaN rather than throw.
                result *= 100;

                // Only a strictly positive change counts as an increase and uses ErrorColor. Zero
                // falls through and is shown as "0 % decrease" in InteractiveColor.
                if (result > 0)
                {
                    // The percentage is formatted with the current culture, unlike the invariant
                    // count above, and Math.Round works on the float widened to double.
                    ChangeLabel.Text = $"+{Math.Round(result, 1)} % increase";
                    ChangeLabel.TextColor = Color.FromHex(Application.Current.Resources["ErrorColor"].ToString());
                    return;
                }


                // No sign is added here because a negative result already carries its minus. For
                // example, -12.34 rounds to -12.3 and reads "-12.3 % decrease".
                ChangeLabel.Text = $"{Math.Round(result, 1)} % decrease";
                ChangeLabel.TextColor = Color.FromHex(Application.Current.Resources["InteractiveColor"].ToString());
                return;
            }

            // Is a span of dates

            GraphDataset last = datasets.Last();
            // For a span, the window's first point is the baseline. An empty list makes Last()
            // throw, but a single nonzero point works and gives a change of 0.
            GraphDataset first = datasets.First();

            LatestCasesLabel.Text = last.Value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
            LatestDateLabel.Text = last.Date.ToString("dd/MM/yyyy");
            DateSpanLabel.Text = $"{first.Date:dd/MM/yyyy} - {last.Date:dd/MM/yyyy}";

            // Get the change

            float change = (last.Value - first.Value) / (first.Value);
            // For example, first 1,000 and last 1,100 gives 0.1, shown as "+10 % increase".
            change *= 100;

            if (change > 0)
            {
                ChangeLabel.Text = $"+{Math.Round(change, 1)} % increase";
                ChangeLabel.TextColor = Color.FromHex(Application.Current.Resources["ErrorColor"].ToString());
                return;
            }


            ChangeLabel.Text = $"{Math.Round(change, 1)} % decrease";
            ChangeLabel.TextColor = Color.FromHex(Application.Current.Resources["InteractiveColor"].ToString());
        }

        /// <summary>
        /// Loads the list of cases and populates the chart
        /// </summary>
        /// <param name="diction"></param>
        /// <param name="IsSpan"></param>
        private void GetCases(Dictionary<DateTime, float> diction, bool IsSpan = false)
        {
            // Points keep the dictionary's key enumeration order; the keys are not sorted here. So
            // the latest and first values that LoadInformation picks are whatever the dictionary
            // yields last and first.
            List<GraphDataset> Points = new List<GraphDataset>();
            foreach (DateTime item in diction.Keys)
            {
                var p = new GraphDataset
                {
                    Date = item,
                    Value = diction[item]
                };

                Points.Add(p);
            }
            // Labels are filled before the chart is rebound. An empty or too-short dictionary
            // throws inside LoadInformation before the series is touched.
            LoadInformation(Points, IsSpan);
            // Setting ItemsSource to null first detaches the previous list, so the series rebinds
            // to the new one.
            TheLineSeries.ItemsSource = null;
            TheLineSeries.ItemsSource = Points;
        }

        #region Selection Events
        /// <summary>
        /// Returns all ten location buttons to the unselected look (SecondaryColor, scale 1), so
        /// only the button a handler enlarges afterwards looks selected. The colour resource's
        /// ToString must give a string that Color.FromHex can parse.
        /// </summary>
        private void ResetAllLocationBttnColors()
        {
            CountryBttn.TextColor =
                Prov1Bttn.TextColor =
                Prov2Bttn.TextColor =
                Prov3Bttn.TextColor =
                Prov4Bttn.TextColor =
                Prov5Bttn.TextColor =
                Prov6Bttn.TextColor =
                Prov7Bttn.TextColor =
                Prov8Bttn.TextColor =
                Prov9Bttn.TextColor =
                Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString());

            CountryBttn.Scale =
                Prov1Bttn.Scale =
                Prov2Bttn.Scale =
                Prov3Bttn.Scale =
                Prov4Bttn.Scale =
                Prov5Bttn.Scale =
                Prov6Bttn.Scale =
                Prov7Bttn.Scale =
                Prov8Bttn.Scale =
                Prov9Bttn.Scale =
                1;
        }

        /// <summary>
        /// Deselected span buttons only change colour, not scale.
        /// </summary>
        private void ResetSpanButtons()
        {
            sevenDaysBttn.TextColor =
                thirthydaysBttn.TextColor =
                allTimeBttn.TextColor =
                Color.FromHex(Application.Current.Resources["SecondaryColor"].ToString());
        }
        #endregion

        #region Location Selections
        /// <summary>
        /// Also called directly with null arguments from the constructor and OnAppearing; it never
        /// reads sender, so those calls work.
        /// </summary>
        private void CountryBttn_Clicked(object sender, EventArgs e)
        {
            CurrentSelectedButton = CountryBttn;
            UserDiologs.ShowLoading("Updating data");
            ChartTitleLabel.Text = "Confirmed +Ve Cases per day in " + CountryBttn.Text;
            ResetAllLocationBttnColors();
            CountryBttn.Scale = 1.5;
            CountryBttn.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            // '7' is checked first. A label with "30" has no 7, so the 30-day test is reached only
            // by the other span buttons, and a label with neither goes to the full series. Span
            // results pass true so LoadInformation compares the first and last points.
            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetCases(CasesData.DailyCountryData(7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetCases(CasesData.DailyCountryData(30), true);
            }
            else
            {
                // The full series uses the default argument and the day-over-day comparison.
                GetCases(CasesData.DailyCountryData());
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Shared logic for any province: everything comes from the sender's Text, which
        /// OnAppearing sets from CasesData.Provinces, so OnAppearing can replay any province
        /// selection through this one handler. sender must be a Button. A null sender makes b null,
        /// and the first read of b.Text throws.
        /// </summary>
        private void Prov1Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            Button b = (Button)sender;
            CurrentSelectedButton = b;

            ResetAllLocationBttnColors();
            // b.Text also serves as the province key for DailyProvincialData, so whatever the
            // button shows is what gets queried.
            ChartTitleLabel.Text = "Daily Confirmed Stats Cases in " + b.Text;
            b.Scale = 1.5;
            b.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 30), true);
            }
            else
            {
                GetCases(CasesData.DailyProvincialData(b.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Same steps as Prov1Bttn_Clicked. Because it reads only the sender, the result depends on
        /// which button raised the event, not on this handler's name.
        /// </summary>
        private void Prov2Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            Button b = (Button)sender;
            CurrentSelectedButton = b;

            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Cases in " + b.Text;
            b.Scale = 1.5;
            b.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 30), true);
            }
            else
            {
                GetCases(CasesData.DailyProvincialData(b.Text));
            }
            UserDiologs.HideLoading();
        }

        private void Prov3Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            Button b = (Button)sender;
            CurrentSelectedButton = b;

            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Cases in " + b.Text;
            b.Scale = 1.5;
            b.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 30), true);
            }
            else
            {
                GetCases(CasesData.DailyProvincialData(b.Text));
            }
            UserDiologs.HideLoading();
        }

        private void Prov4Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            Button b = (Button)sender;
            CurrentSelectedButton = b;

            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Cases in " + b.Text;
            b.Scale = 1.5;
            b.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 30), true);
            }
            else
            {
                GetCases(CasesData.DailyProvincialData(b.Text));
            }
            UserDiologs.HideLoading();
        }

        private void Prov5Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            Button b = (Button)sender;
            CurrentSelectedButton = b;

            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Cases in " + b.Text;
            b.Scale = 1.5;
            b.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 30), true);
            }
            else
            {
                GetCases(CasesData.DailyProvincialData(b.Text));
            }
            UserDiologs.HideLoading();
        }

        private void Prov6Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            Button b = (Button)sender;
            CurrentSelectedButton = b;

            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Cases in " + b.Text;
            b.Scale = 1.5;
            b.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 30), true);
            }
            else
            {
                GetCases(CasesData.DailyProvincialData(b.Text));
            }
            UserDiologs.HideLoading();
        }

        private void Prov7Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            Button b = (Button)sender;
            CurrentSelectedButton = b;

            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Cases in " + b.Text;
            b.Scale = 1.5;
            b.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 30), true);
            }
            else
            {
                GetCases(CasesData.DailyProvincialData(b.Text));
            }
            UserDiologs.HideLoading();
        }

        private void Prov8Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            Button b = (Button)sender;
            CurrentSelectedButton = b;

            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Cases in " + b.Text;
            b.Scale = 1.5;
            b.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 30), true);
            }
            else
            {
                GetCases(CasesData.DailyProvincialData(b.Text));
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Identical to the other province handlers; a change to one must be copied to all nine to
        /// keep them consistent.
        /// </summary>
        private void Prov9Bttn_Clicked(object sender, EventArgs e)
        {
            UserDiologs.ShowLoading("Updating data");
            Button b = (Button)sender;
            CurrentSelectedButton = b;

            ResetAllLocationBttnColors();
            ChartTitleLabel.Text = "Daily Confirmed Stats Cases in " + b.Text;
            b.Scale = 1.5;
            b.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSpanButton.Text.Contains('7'))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 7), true);
            }
            else if (CurrentSpanButton.Text.Contains("30"))
            {
                GetCases(CasesData.DailyProvincialData(b.Text, 30), true);
            }
            else
            {
                GetCases(CasesData.DailyProvincialData(b.Text));
            }
            UserDiologs.HideLoading();
        }
        #endregion

        #region Time Span Selections
        /// <summary>
        /// Also runs for the initial selection from the constructor with null arguments, and tracks
        /// an analytics event each time.
        /// </summary>
        private void allTimeBttn_Clicked(object sender, EventArgs e)
        {
            CrossCore.Current.TrackEvent("Loading All Time Cases");
            ChangeTitleLabel.Text = "Daily Change:";
            UserDiologs.ShowLoading("Updating data");
            CurrentSpanButton = allTimeBttn;

            ResetSpanButtons();
            allTimeBttn.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            // Location is told apart by Text rather than by reference. This branch depends on
            // CountryBttn showing "SA" as set in OnAppearing; any other text is sent to
            // DailyProvincialData as a province name.
            if (CurrentSelectedButton.Text != "SA")
            {
                GetCases(CasesData.DailyProvincialData(CurrentSelectedButton.Text));
            }
            else
            {
                GetCases(CasesData.DailyCountryData());
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Weekly view: the 7-day window is loaded with span set, so the change runs from the
        /// window's first day to its last.
        /// </summary>
        private void sevenDaysBttn_Clicked(object sender, EventArgs e)
        {
            CrossCore.Current.TrackEvent("Loading 7 days Cases");
            ChangeTitleLabel.Text = "Weekly Change:";
            UserDiologs.ShowLoading("Updating data");
            CurrentSpanButton = sevenDaysBttn;

            ResetSpanButtons();
            sevenDaysBttn.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSelectedButton.Text != "SA")
            {
                GetCases(CasesData.DailyProvincialData(CurrentSelectedButton.Text, 7), true);
            }
            else
            {
                GetCases(CasesData.DailyCountryData(7), true);
            }
            UserDiologs.HideLoading();
        }

        /// <summary>
        /// Monthly view, same pattern with a 30-day window. ChangeTitleLabel is the only title
        /// these span handlers set; ChartTitleLabel keeps the location handler's text.
        /// </summary>
        private void thirthydaysBttn_Clicked(object sender, EventArgs e)
        {
            CrossCore.Current.TrackEvent("Loading 30 days Cases");
            ChangeTitleLabel.Text = "Monthly Change:";
            UserDiologs.ShowLoading("Updating data");
            CurrentSpanButton = thirthydaysBttn;

            ResetSpanButtons();
            thirthydaysBttn.TextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            if (CurrentSelectedButton.Text != "SA")
            {
                GetCases(CasesData.DailyProvincialData(CurrentSelectedButton.Text, 30), true);
            }
            else
            {
                GetCases(CasesData.DailyCountryData(30), true);
            }
            UserDiologs.HideLoading();
        }
        #endregion
    }
}
