/*
 * Code-behind for the About page. Each time the page appears it logs an analytics event, shows the
 * app version, sets the ad unit id, and hides the ad panel once all ads have been removed. The tap
 * handlers pass fixed links to the utility `Device` helpers for sharing, opening social pages or
 * opening a browser. The switch handler picks the dark or light colour mode.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.SfChart.XForms;
using MzansiStats.Helper;

using Xamarin.Forms.Shapes;

using SelraDex.Admob;
using SelraDex.Core;
using SelraDex.Core.Shared.Utility;
using Device = SelraDex.Core.Shared.Utility.Device;

namespace MzansiStats.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class About : ContentPage
    {

        /// <summary>
        /// The setter raises a change notification on every assignment, even when the value is
        /// unchanged, so anything bound to `UnitID` is refreshed.
        /// </summary>
        public string UnitID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                OnPropertyChanged(nameof(UnitID));
            }
        }

        /// <summary>
        /// Backing field for `UnitID`. It stays null until `UpdateAds` first runs.
        /// </summary>
        string id;
        public void UpdateAds()
        {
            Debug.Print("Changing the property");
            UnitID = Common.AboutViewAdUnit;
        }

        public About()
        {
            InitializeComponent();
            this.SetIPhoneSafeArea();
        }

        protected override void OnAppearing()
        {
            CrossCore.Current.TrackEvent("Enetring Ads Page");


            base.OnAppearing();
            
            // Device here is the SelraDex.Core utility (aliased in the usings), not
            // Xamarin.Forms.Device, so AppVersion and the share/open helpers come from that class.
            AppVersionLabel.Text = "V " + Device.AppVersion;
            // The unit id is assigned before the removal check, so it is set even when the panel
            // ends up hidden.
            UpdateAds();
            // This code only ever hides the panel. It never makes it visible again.
            if (AdController.AllAdsRemoved)
            {
                AdsPanel.IsVisible = false;
            }
        }

        private void ShareApp_Tapped(object sender, EventArgs e)
        {
            Device.ShareText("http://onelink.to/exampleapp", "Share App Download link");
        }

        private void FollowFb_Tapped(object sender, EventArgs e)
        {
            Device.OpenFbPage("FACEBOOK_PAGE_ID", "https://www.facebook.com/exampleapps/");
        }

        private void FollowTwitter_Tapped(object sender, EventArgs e)
        {
            Device.OpenTwitter("TWITTER_USER_ID", "https://twitter.com/exampleapps");
        }

        private void FollowInstagram_Tapped(object sender, EventArgs e)
        {
            Device.OpenInsta("exampleapps_", "https://www.instagram.com/exampleapps_/");
        }

        private void DarkModeSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // When `e.Value` is true the switch is on and dark mode is selected. The `return`
            // stops the handler from falling through to light mode.
            if (e.Value)
            {
                CrossCore.Current.SelectMode(SelraDex.Core.Shared.Themes.AppColorMode.DarkMode);

                return;
            }

            CrossCore.Current.SelectMode(SelraDex.Core.Shared.Themes.AppColorMode.LightMode);
        }

        private void datasourcelink_Tapped(object sender, EventArgs e)
        {
            Device.OpenBrowser(new Uri("https://github.com/dsfsi/covid19za"));
        }
    }
}
