/*
 * Shows the latest daily figure, its date and the running total for cases, deaths and recoveries,
 * plus a day-over-day percentage change for cases and deaths. Each time the page appears it
 * refreshes the ad unit and rebuilds every label from the series in StatsData. The refresh button
 * asks each series to download new data and rebuilds the labels only if at least one download
 * reports new data. A loading overlay is shown around each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MenuItem = Xamarin.Forms.MenuItem;

using MzansiStats.Helper;
using SelraDex.Core;
using MzansiStats.Core;
using SelraDex.Core.Shared.Helper;
using StatsData = MzansiStats.Core.StatsData;

namespace MzansiStats.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Total : ContentPage
    {
        string id;
        /// <summary>
        /// The setter raises a property change so anything bound to UnitID picks up the new ad
        /// unit.
        /// </summary>
        public string UnitID
        {
            get => id;
            set
            {
                id = value;
                OnPropertyChanged();
            }
        }

        public void UpdateAds()
        {
            Debug.Print("Changing the property");
            UnitID = Common.LatestInfoViewAdUnit;
        }
        public Total()
        {
            InitializeComponent();

            this.SetIPhoneSafeArea();
        }

        /// <summary>
        /// Fills the three sections in turn between showing and hiding the loading overlay.
        /// </summary>
        void LoadAllInformation()
        {
            UserDiologs.ShowLoading("Loading information...");
            InitialiseCasesInfo();
            InitialiseDeathsInfo();
            InitialiseRecoveryInfo();

            UserDiologs.HideLoading();
        }

        void InitialiseCasesInfo()
        {
            Dictionary<DateTime, float> DailyCases = StatsData.Cases.DailyCountryData();
            // The final entry in enumeration order is treated as the latest day; Last throws on an
            // empty dictionary.
            KeyValuePair<DateTime, float> LatestCase = DailyCases.Last();

            // The invariant culture makes the "#,0" format use commas as group separators whatever
            // the device locale.
            NewCasesLabel.Text = LatestCase.Value.ToString("#,0", CultureInfo.InvariantCulture);
            LatestCasesDateLabel.Text = LatestCase.Key.ToString("dd/MM/yyyy");
            // The overall total is the sum of every daily value in the series.
            AllCasesLabel.Text = DailyCases.Sum(x => x.Value).ToString("#,0", CultureInfo.InvariantCulture);

            //Previous date
            List<DateTime> keys = DailyCases.Keys.ToList();
            // Takes the second-to-last key as the previous day, so the series needs at least two
            // entries or the index is out of range.
            var previousValue = DailyCases[keys[keys.Count - 2]];
            // Example: latest 120 and previous 100 give (120 - 100) / 100 = 0.2, times 100 is 20,
            // shown as "+20 % increase from previous day". A previous value of 0 yields Infinity
            // or NaN from float division, and NaN takes the decrease branch.
            var diff = (LatestCase.Value - previousValue) / previousValue;
            diff *= 100;
            // A change of exactly zero falls to the else branch and reads as a 0 % decrease.
            if (diff > 0)
            {
                CaseChangeLabel.Text = $"+{Math.Round(diff, 1)} % increase from previous day";
                // The colour is looked up by resource key and its string form is parsed as hex.
                CaseChangeLabel.TextColor = Color.FromHex(Application.Current.Resources["ErrorColor"].ToString());
            } else
            {
                CaseChangeLabel.Text = $"{Math.Round(diff, 1)} % decrease from previous day";
                CaseChangeLabel.TextColor = Color.FromHex(Application.Current.Resources["InteractiveColor"].ToString());
            }
        }

        void InitialiseDeathsInfo()
        {
            Dictionary<DateTime, float> DailyDeaths = StatsData.Deaths.DailyCountryData();
            KeyValuePair<DateTime, float> LatestDeath = DailyDeaths.Last();

            NewDeathsLabel.Text = LatestDeath.Value.ToString("#,0", CultureInfo.InvariantCulture);
            LatestDeathDateLabel.Text = LatestDeath.Key.ToString("dd/MM/yyyy");
            AllDeathsLabel.Text = DailyDeaths.Sum(x => x.Value).ToString("#,0", CultureInfo.InvariantCulture);

            //Previous date
            List<DateTime> keys = DailyDeaths.Select(x => x.Key).ToList();
            // Same previous-day lookup and percentage calculation as for cases.
            var previousValue = DailyDeaths[keys[keys.Count - 2]];
            var diff = (LatestDeath.Value - previousValue) / previousValue;
            diff *= 100;
            if (diff > 0)
            {
                DeathsChangeLabel.Text = $"+{Math.Round(diff, 1)} % increase from previous day";
                DeathsChangeLabel.TextColor = Color.FromHex(Application.Current.Resources["ErrorColor"].ToString());
            }
            else
            {
                DeathsChangeLabel.Text = $"{Math.Round(diff, 1)} % decrease from previous day";
                DeathsChangeLabel.TextColor = Color.FromHex(Application.Current.Resources["InteractiveColor"].ToString());
            }
        }

        /// <summary>
        /// Recoveries show only the latest value, its date and the total, with no change label.
        /// </summary>
        void InitialiseRecoveryInfo()
        {
            Dictionary<DateTime, float> DailyRecoveries = StatsData.Recoveries.DailyCountryData();
            KeyValuePair<DateTime, float> LatestRecovery = DailyRecoveries.Last();

            NewRecoveryLabel.Text = LatestRecovery.Value.ToString("#,0", CultureInfo.InvariantCulture);
            LatestRecoveryDateLabel.Text = LatestRecovery.Key.ToString("dd/MM/yyyy");
            AllRecoveryLabel.Text = DailyRecoveries.Sum(x => x.Value).ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs on every appearance, so the labels are rebuilt from current data each time the page
        /// is shown.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            UpdateAds();
            LoadAllInformation();
        }

        async void RefreshButton_Clicked(System.Object sender, System.EventArgs e)
        {
            CrossCore.Current.TrackEvent("User Pressing Refresh");
            //Check if more information is needed and download
            UserDiologs.ShowLoading("Checking for new information...");
            

            // The three downloads are awaited one after another, and all three run before any
            // result is checked.
            bool gotNewCases = await StatsData.Cases.DownloadNew();
            bool gotNewRecoveries = await StatsData.Recoveries.DownloadNew();
            bool gotNewDeaths = await StatsData.Deaths.DownloadNew();

            // This branch runs when any one of the three downloads brought new data.
            if (gotNewCases || gotNewDeaths || gotNewRecoveries)
            {
                UserDiologs.ToastNotification("New information updated", new TimeSpan(0,0,2));
                
                LoadAllInformation();
            }
            else
            {
                // The toast stays up for two seconds, matching the success case.
                UserDiologs.ToastNotification("No new information", new TimeSpan(0, 0, 2));
            }

            UserDiologs.HideLoading();
        }
    }
}
