/*
 * Starts the app: registers licensing and the mock data store, begins the case, death and recovery
 * downloads without waiting, sets the shell as main page and preloads an interstitial. Lifecycle
 * events go to the ad code, and start can open the About page.
 */
using Xamarin.Forms;

using MzansiStats.Services;
using Syncfusion.Licensing;
using MzansiStats.Core.StatsData;
using System.Threading.Tasks;
using SelraDex.Core;
using MzansiStats.Helper;
using SelraDex.Admob;
using MzansiStats.Core;
using SelraDex.Admob.UI;

namespace MzansiStats
{
    public partial class App : Application
    {

        public App()
        {
            InitializeComponent();

            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            DependencyService.Register<MockDataStore>();
            // These downloads are not awaited, so the shell is built while data may still be
            // loading.
            Cases.DownloadNew().ConfigureAwait(false);
            Deaths.DownloadNew().ConfigureAwait(false);
            Recoveries.DownloadNew().ConfigureAwait(false);
            MainPage = new AppShell();

            CrossCore.Current.Initialise();

            CrossAdmob.Current.LoadInterstitial(MzansiStats.Helper.Common.InterstitialUnitId);
        }

        /// <summary>
        /// Start App, also call the Admob OnStart as well and the analytics "Chose Remove Ads" if the intersttial force close button is clicked
        /// </summary>
        protected async override void OnStart()
        {
            AppInstance.OnStart();

            // A true result is treated as the user choosing ad removal, so the event is logged and
            // the shell opens the About route.
            if (await CrossAdmob.Current.OnStart(SelraDex.Core.Shared.Utility.Device.AppSessionCount - 1, "msremoveallads", "msremovefullscreenads"))
            {
                CrossCore.Current.TrackEvent("Chose Remove Ads");
                await Shell.Current.GoToAsync("//About");
            }
        }

        protected override void OnSleep()
        {
            AdController.OnSleep();
        }

        protected override void OnResume()
        {
            AdController.OnResume();
        }
    }

    /// <summary>
    /// Extentions to set the page save area for the iPhone X and greater
    /// </summary>
    public static class Extensions
    {
        public static void SetIPhoneSafeArea(this ContentPage page)
        {
            string model = Xamarin.Essentials.DeviceInfo.Model;

            try
            {
                model = model.ToLower();
                // Lowercasing, stripping "iphone" and turning the comma into a point makes
                // "iPhone12,1" into 12.1, which is above 10; "iPhone9,1" gives 9.1 and leaves the
                // setting unchanged.
                if (System.Convert.ToDouble(model.Replace("iphone", "").Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) > 10)
                {
                    Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(page.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
                }
            }
            catch
            {
                // Models that fail to parse also get the safe area: "iPad8,1" becomes "ipad8.1",
                // which throws.
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(page.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            }
        }
    }
}
