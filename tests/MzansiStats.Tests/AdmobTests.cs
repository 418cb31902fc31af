/*
 * Exercises the ad library through the Phone helper, which boots an activity, shows pages and
 * returns what an action writes as text. The tests cover banner sizing and loading, interstitial
 * retries, the native ad layout and its theme colours, the start-up prompt about removing ads, the
 * remove-ads page and the purchases API. Assertions match output lines such as "Ad: banner …",
 * "Confirm: …" or "Alert: …". The remove-ads flags, reload timer and billing store outlive a
 * single test, so each test that changes them sets them back, mostly in finally blocks.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using SelraDex.Admob;
using SelraDex.Admob.droid.Ads;
using SelraDex.Admob.droid.Ads.Interstitial;
using SelraDex.Admob.droid.Ads.Native;
using SelraDex.Admob.IAP;
using SelraDex.Admob.UI;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AW = Android.Widget;
using VS = Android.Views.ViewStates;
using Ids = MzansiStats.Tests.Resource.Id;

namespace MzansiStats.Tests
{
    public class AdmobTests
    {
        /// <summary>
        /// One library instance shared by every test, so a removal flag set through it stays set
        /// until a test turns it off again.
        /// </summary>
        static readonly IAdmob Ads = CrossAdmob.Current;

        /// <summary>Shows the page as Phone.Show does, but keeps the device's data folder.</summary>
        static T Show<T>(T page, Application app = null) where T : Page
        {
            // The variable is read before Boot and written back after it, so whatever folder Boot
            // points it at is replaced and the loaded app reads data stored by earlier calls, such
            // as purchase flags.
            var device = Environment.GetEnvironmentVariable("DEVICE_DATA_DIR");
            var activity = Phone.Boot();
            Environment.SetEnvironmentVariable("DEVICE_DATA_DIR", device);
            // A caller can pass an app that carries its own Resources, as the native ad test does
            // for its theme colours; otherwise a bare Application is used.
            app = app ?? new Application();
            app.MainPage = page;
            activity.Load(app);
            // Runs queued main-loop work so renderers exist and ad requests have been made before
            // the caller inspects the page.
            MainLooper.RunPending();
            return page;
        }

        /// <summary>
        /// Clicks through IButtonController.SendClicked, the path a real tap takes, and returns
        /// what the click handler wrote.
        /// </summary>
        static string Tap(Element view, string name) =>
            Phone.Capture(() => ((IButtonController)view.FindByName<Button>(name)).SendClicked());

        /// <summary>
        /// The remove-ads panels are Grids, so a panel counts as shown when its Grid is visible.
        /// </summary>
        static bool Shown(Element view, string name) => view.FindByName<Grid>(name).IsVisible;

        /// <summary>
        /// Converts a Forms hex colour to an Android colour so it can be compared with colours read
        /// off native views.
        /// </summary>
        static Android.Graphics.Color Hex(string hex) => Color.FromHex(hex).ToAndroid();

        [Fact]
        public void BannerWaitsForItsUnitIdAndStaysCollapsedOnceAllAdsAreRemoved()
        {
            Phone.Boot();
            // A banner with no unit id has not been sized yet, which shows as a HeightRequest of
            // -1.
            var late = (BannerAd)Show(new ContentPage { Content = new BannerAd() }).Content;
            Assert.Equal(-1, late.HeightRequest);
            // Setting the unit id starts the load, which reports the unit and the 392x50 size it
            // requested.
            Assert.Contains("Ad: banner banner-late 392x50", Phone.Capture(() => late.AdUnitId = "banner-late"));
            try
            {
                // With all ads removed, a sleep and resume cycle must not reload the banner, and
                // the banner collapses to height 0.
                Ads.PurchaseAllAds(true);
                var output = Phone.Capture(() => { AdController.OnSleep(); AdController.OnResume(); });
                Assert.DoesNotContain("Ad: banner banner-late", output);
                Assert.Equal(0, late.HeightRequest);
                // A banner built while ads are removed never loads, even with a unit id, and
                // starts collapsed.
                var removed = new BannerAd { AdUnitId = "banner-removed" };
                Assert.DoesNotContain("banner-removed", Phone.Capture(() => Show(new ContentPage { Content = removed })));
                Assert.Equal(0, removed.HeightRequest);
            }
            finally
            {
                // Turns ads back on even if an assertion failed, so later tests start with ads
                // enabled.
                Ads.PurchaseAllAds(false);
            }
            // The late banner's page has left the app: its renderer no longer hears a resume.
            var resumed = Phone.Capture(AdController.OnResume);
            Assert.DoesNotContain("Ad: banner banner-late", resumed);
            // Only the banner still on the shown page reloads once ads are back on.
            Assert.Contains("Ad: banner banner-removed 392x50", resumed);
        }

        [Fact]
        public void InterstitialRetriesOnceAfterAFailedLoadAndStopsOnceAdsAreRemoved()
        {
            Phone.Boot();
            // An empty unit id gives a failed load; the failure is reported when queued work runs
            // during the next resume.
            Phone.Capture(() => Ads.LoadInterstitial(""));
            // Showing an interstitial that is still loaded from an earlier load clears it, so the
            // next show finds nothing loaded.
            if (InterstitialDroid.IsLoaded()) Phone.Capture(() => Ads.ShowIntersrtitial());
            Assert.Contains("Interstitial ad failed to load: error = Invalid request", Phone.Capture(AdController.OnResume));
            Task shown = null;
            var output = Phone.Capture(() => shown = Ads.ShowIntersrtitial());
            // With nothing loaded, the show returns an already completed task and only writes a
            // message.
            Assert.True(shown.IsCompleted);
            Assert.Contains("Interstitial ad not laoded/ is null", output);
            output = Phone.Capture(() =>
            {
                // Runs the main loop for four seconds in 100 ms steps; exactly one "Attempting to
                // load" match means the failed load was retried once and not repeatedly.
                var end = DateTime.Now.AddSeconds(4);
                while (DateTime.Now < end) MainLooper.RunPending(100);
            });
            Assert.Single(Regex.Matches(output, "Attempting to load"));

            // Each way of removing ads is checked on its own, and each is turned off straight
            // after its case so the next case starts clean.
            foreach (var remove in new Action<bool>[] { Ads.PurchaseAllAds, Ads.PurchaseFullScreenAds })
            {
                remove(true);
                output = Phone.Capture(() => { Ads.LoadInterstitial("inter-2"); AdController.OnResume(); shown = Ads.ShowIntersrtitial(); });
                remove(false);
                Assert.DoesNotContain("Interstitial", output);
                Assert.True(shown.IsCompleted);
            }
            // With both flags off again, a resume loads an interstitial, so removal only held
            // loading back while it was set.
            Assert.Contains("Interstitial ad has been loaded", Phone.Capture(AdController.OnResume));
        }

        [Fact]
        public void NativeAdFillsTheAppLayoutFromTheThemeAndRestylesOnThemeChange()
        {
            var activity = Phone.Boot();
            // The private static reload timer is read by reflection so the test can check it runs
            // and stop it afterwards.
            var reload = (SelraDex.Admob.Timer)typeof(NativeAdLoaderDroid).GetField("ReloadTimer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // As the app does at its start: its layout and ids.
            NativeAdResources.AdViewXmlLayout = Resource.Layout.native_ad;
            NativeAdResources.Ad_Media = Ids.ad_media;
            NativeAdResources.Ad_Headline = Ids.ad_headline;
            NativeAdResources.Ad_body = Ids.ad_body;
            NativeAdResources.Ad_Call_to_action = Ids.ad_call_to_action;
            NativeAdResources.Ad_Icon = Ids.ad_icon;
            NativeAdResources.Ad_Price = Ids.ad_price;
            NativeAdResources.Ad_Rating = Ids.ad_stars;
            NativeAdResources.Ad_Store = Ids.ad_store;
            NativeAdResources.Ad_Advertiser = Ids.ad_advertiser;
            // The renderer takes the headline colour from PrimaryColor, the view background from
            // BackgroundColor, and the call-to-action text and background from the two colour
            // keys, as the assertions below show.
            var app = new Application();
            app.Resources["PrimaryColor"] = "#102030";
            app.Resources["BackgroundColor"] = "#F0F0F0";
            app.Resources["SelectedColorKey"] = Color.FromHex("#FF6600");
            app.Resources["UnselectedColorKey"] = Color.FromHex("#003366");
            try
            {
                // Init is called again without the second argument in the finally block, which
                // sets the library back for later tests.
                Initialize.Init(activity, true);
                Assert.Contains("native ad has been loaded", Phone.Capture(() => Ads.LoadNativeAdOnStartUp("native-real")));
                Assert.Equal("YOUR_TEST_DEVICE_ID", AdController.AndroidTestDeviceId);

                var native = new VelronixNativeAd();
                var output = Phone.Capture(() => Show(new ContentPage { Content = native }, app));
                // The shown ad uses the library's test unit id, not the "native-real" id passed at
                // start-up.
                var unit = AdController.AndroidNativeUnitTestId;
                Assert.Contains($"Ad: native {unit} shown", output);
                // Showing a native ad starts the reload timer.
                Assert.True(reload.Running);
                var view = ((VelronixNativeDroid)Platform.GetRenderer(native)).Control;
                var headline = view.FindViewById<AW.TextView>(Ids.ad_headline);
                Assert.Equal(($"Test ad {unit}", Hex("#102030")), (headline.Text, headline.TextColor));
                Assert.Equal(Hex("#F0F0F0"), view.BackgroundColor);
                var action = view.FindViewById<AW.Button>(Ids.ad_call_to_action);
                Assert.Equal(("Install", Hex("#FF6600"), Hex("#003366")), (action.Text, action.TextColor, action.BackgroundColor));
                // The media view's first child is an image that adjusts its bounds.
                Assert.True(((AW.ImageView)view.FindViewById<Android.Views.ViewGroup>(Ids.ad_media).GetChildAt(0)).AdjustViewBounds);
                // The stand-in's ad has a body, an icon and a rating, but no price, store or advertiser.
                var assets = new[] { Ids.ad_body, Ids.ad_icon, Ids.ad_stars, Ids.ad_price, Ids.ad_store, Ids.ad_advertiser };
                // The expected states follow the order of the ids array: assets the ad has are
                // Visible and the rest are Gone.
                Assert.Equal(new[] { VS.Visible, VS.Visible, VS.Visible, VS.Gone, VS.Gone, VS.Gone }, assets.Select(id => view.FindViewById(id).Visibility));

                app.Resources["PrimaryColor"] = "#A0B0C0";
                Phone.Capture(AdController.ThemeChanged);
                // The control is fetched again after the theme change instead of reusing the
                // earlier view, since the redraw may have replaced it.
                view = ((VelronixNativeDroid)Platform.GetRenderer(native)).Control;
                Assert.Equal(Hex("#A0B0C0"), view.FindViewById<AW.TextView>(Ids.ad_headline).TextColor);

                // The reload after an impression releases the ad it replaces.
                var elapsed = typeof(NativeAdLoaderDroid).GetMethod("ReloadTimer_Elapsed", BindingFlags.NonPublic | BindingFlags.Static);
                // The handler is static, so it is invoked with a null target and null sender and
                // event arguments.
                output = Phone.Capture(() => elapsed.Invoke(null, new object[] { null, null }));
                // The pattern spans newlines and requires the old ad to be destroyed before the
                // new one is shown.
                Assert.Matches($"Ad: native {unit} destroyed[\\s\\S]*Ad: native {unit} shown", output);
                // Once its page has left the app, the renderer no longer redraws.
                Show(new ContentPage(), app);
                Assert.DoesNotContain("Ad: native", Phone.Capture(AdController.ThemeChanged));
            }
            finally
            {
                // Stops the timer so a reload cannot fire into later tests.
                reload.Stop();
                Initialize.Init(activity);
            }
        }

        [Fact]
        public void OnStartAsksAboutAdsOnlyOnItsCounts()
        {
            Phone.Boot();
            bool Start(long count, string answer, string asks)
            {
                bool result = true;
                // Runs OnStart with a session count, answers its dialog with the given button, and
                // returns OnStart's result.
                var output = Phone.Capture(() => result = Ads.OnStart(count, "all-code", "full-code").Result, answer);
                // The regex takes a dialog title up to the next colon; a null asks means no
                // confirm dialog may appear at all.
                Assert.Equal(asks == null ? "" : "Confirm: " + asks, Regex.Match(output, "Confirm: [^:]*").Value);
                return result;
            }
            // With ads on, counts 0 and 8 ask about "Use of Ads", count 5 asks nothing, and only
            // "Remove Ads Now" returns true.
            Assert.True(Start(0, "Remove Ads Now", "Use of Ads"));
            // OnStart stores the two purchase codes it is given for later purchases.
            Assert.Equal(("all-code", "full-code"), (AdController.AllAdsStorePurchaseCode, AdController.FullscreenAdsStorePurchaseCode));
            Assert.False(Start(8, "Keep Ads", "Use of Ads"));
            Assert.False(Start(5, "yes", null));
            // With all ads removed, counts 5 and 15 ask "You can remove Ads" while 0 and 8 ask
            // nothing.
            Ads.PurchaseAllAds(true);
            Assert.True(Start(5, "Remove Ads Now", "You can remove Ads"));
            Assert.False(Start(15, "Not Now", "You can remove Ads"));
            Assert.False(Start(0, "yes", null));
            Assert.False(Start(8, "yes", null));
            Ads.PurchaseAllAds(false);
        }

        [Fact]
        public void RemoveAdsShowsPricesStaysWhileUnpaidAndHidesWhatIsBoughtOrRestored()
        {
            Phone.Boot();
            InAppBillingStore.Clear();
            try
            {
                AdController.SetAdsPurchaseCodes("ms.all", "ms.full");
                // Only the all-ads product is listed, so its label shows price and currency while
                // the full-screen label keeps its default text.
                InAppBillingStore.ListProduct("ms.all", "R 29.99", "ZAR");
                var view = Show(new ContentPage { Content = new RemoveAds() }).Content;
                Assert.Equal("All Ads: R 29.99 ZAR", view.FindByName<Label>("AllAdsPriceLabel").Text);
                Assert.Equal("Remove Full-Screen Ads", view.FindByName<Label>("FullScreenAdsPriceLabel").Text);
                // With no purchase recorded, both buying and restoring fail, and both panels stay
                // visible.
                Assert.Contains("Alert: Purchase Unsuccessful", Tap(view, "RmveAllAdsButton"));
                Assert.Contains("Alert: No Purchases found", Tap(view, "RestoreFullScreenBttn"));
                Assert.True(Shown(view, "AllAdsPanel") && Shown(view, "FullscreenPanel"));
                Assert.False(Ads.IsAllAdsPurchase() || Ads.IsFullScreenAdsPurchased());

                // Once the store holds a purchase, buying succeeds, hides the panel and stores the
                // flag, so a newly built page starts with the panel hidden.
                InAppBillingStore.RecordPurchase("ms.full", ItemType.InAppPurchase, PurchaseState.Purchased);
                Assert.Contains("Alert: Purchase Successful", Tap(view, "RmveFullScreenButton"));
                Assert.False(Shown(view, "FullscreenPanel"));
                Assert.True(Ads.IsFullScreenAdsPurchased());
                var again = new RemoveAds();
                Assert.False(Shown(again, "FullscreenPanel"));
                Assert.Equal("All Ads: R 29.99 ZAR", again.FindByName<Label>("AllAdsPriceLabel").Text);

                // Restoring a recorded all-ads purchase hides the all-ads panel here and on any
                // page built afterwards.
                InAppBillingStore.RecordPurchase("ms.all", ItemType.InAppPurchase, PurchaseState.Purchased);
                Assert.Contains("Alert: Purchase result Success", Tap(view, "RestoreAllAdsBttn"));
                Assert.False(Shown(view, "AllAdsPanel"));
                Assert.True(Ads.IsAllAdsPurchase());
                Assert.False(Shown(new RemoveAds(), "AllAdsPanel"));
            }
            finally
            {
                InAppBillingStore.Clear();
            }
        }

        [Fact]
        public void LibraryConsumesAPurchaseSeesASubscriptionAndWaitsOnAPendingOne()
        {
            Phone.Boot();
            InAppBillingStore.Clear();
            try
            {
                InAppBillingStore.RecordPurchase("coins", ItemType.InAppPurchase, PurchaseState.Purchased);
                // Consuming a purchase succeeds and then clears it, so the item no longer counts
                // as purchased.
                var info = Purchases.PurchaseConsumable("coins").Result;
                Assert.Equal((true, PurchasedStatus.Purchased), (info.PurchaseStatus, info.PurchaseState));
                Assert.False(Purchases.WasItemPurchased("coins").Result);

                InAppBillingStore.RecordPurchase("monthly", ItemType.Subscription, PurchaseState.Purchased, true);
                Assert.True(Purchases.IsSubscribed("monthly").Result);
                InAppBillingStore.RecordPurchase("later", ItemType.InAppPurchase, PurchaseState.Pending);
                var status = PurchasedStatus.Unknown;
                // A pending purchase returns Pending and tells the user it is still processing.
                var output = Phone.Capture(() => status = Purchases.Purchase("later").Result);
                Assert.Equal(PurchasedStatus.Pending, status);
                Assert.Contains("Alert: Purchase Currently Processing", output);
            }
            finally
            {
                InAppBillingStore.Clear();
            }
        }

    }

    /// <summary>The ids of the app's Resources/layout/native_ad.xml, as Xamarin.Android makes them.</summary>
    public partial class Resource
    {
        public partial class Layout
        {
            public static int native_ad = 2131427328;
        }

        public partial class Id
        {
            /// <summary>
            /// The native ad test assigns these ids to NativeAdResources, and the renderer looks up
            /// each asset view in the inflated layout by them.
            /// </summary>
            public static int ad_advertiser = 2131296256;
            public static int ad_body = 2131296257;
            public static int ad_call_to_action = 2131296258;
            public static int ad_headline = 2131296259;
            public static int ad_icon = 2131296260;
            public static int ad_media = 2131296261;
            public static int ad_price = 2131296262;
            public static int ad_stars = 2131296263;
            public static int ad_store = 2131296264;
        }
    }
}
