/*
 * Android renderer that turns a BannerAd into a Google Mobile Ads AdView. The first request
 * happens once per new element, when the Renderer or AdUnitId property changes and the ID is
 * non-empty; after that the banner is rebuilt on each orientation change and on app resume, and
 * paused with zero height when the app pauses. Each request destroys the previous AdView and
 * builds an adaptive anchored banner sized to the screen width in density-independent units. The
 * element's height is then set to the ad height, or to zero when AdController reports that all ads
 * are removed.
 */
using System.ComponentModel;
using System.Collections.Generic;
using Android.Gms.Ads;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SelraDex.Admob.droid.Ads.Banner;
using SelraDex.Admob.UI;

[assembly: ExportRenderer(typeof(BannerAd), typeof(SelraDex.Admob.droid.Ads.Banner.BannerDroid))]
namespace SelraDex.Admob.droid.Ads.Banner
{
    public class BannerDroid : ViewRenderer<BannerAd, AdView>
    {
        #region Constructors

        public BannerDroid(Android.Content.Context context) : base(context)
        {
            orientation = DeviceDisplay.MainDisplayInfo.Orientation;

            DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;

            // Subscribes to a static event; the handler keeps this renderer reachable until Dispose
            // unsubscribes it.
            AdController.AppPauseStateChanged += AdController_AppPauseStateChanged;

        }
        #endregion

        #region Methods

        /// <summary>
        /// A value of true means the app paused; false builds a fresh banner instead of resuming
        /// the paused one.
        /// </summary>
        private void AdController_AppPauseStateChanged(object sender, bool appPaused)
        {
            if (appPaused)
            {
                UnLoadAd();
            }
            else
            {
                LoadAd();
            }
        }

        private void LoadAd()
        {
            // Runs on the main thread because RequestBannerAd replaces the native control and
            // changes HeightRequest.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Element != null && Element.AdUnitId != null && Element.AdUnitId != "")
                {
                    RequestBannerAd();
                }
            });
        }

        private void RequestBannerAd()
        {
            if (!AdController.AllAdsRemoved)
            {
                Log.Info(AdController.DebugLogTag, "Requesting banner Ad");

                // Destroys the previous AdView before building its replacement, so the renderer
                // holds one banner at a time.
                adview?.Destroy();
                adview = CreateNativeAdControl();

                SetNativeControl(adview);

                // AdSize.Height is in dp, the same unit Forms uses for layout on Android, so the
                // view reserves exactly the banner's height.
                Element.HeightRequest = adview.AdSize.Height;
            }
            else
            {
                // Collapses the view so no empty band remains once ads are removed.
                Element.HeightRequest = 0;
            }
        }

        private AdView CreateNativeAdControl()
        {
            string adUnitID = Element.AdUnitId;


            BannerListener adListener = new BannerListener();
            adListener.AdFailedLoad += BannerListener_AdFailedLoad;
            adListener.Adloaded += BannerListener_Adloaded;

            AdSize adSize = GetAdSize();

            adview = new AdView(Context)
            {
                AdSize = adSize,
                AdUnitId = adUnitID,

                AdListener = adListener,
            };
            adview.SetLayerType(Android.Views.LayerType.Software, null);

            // In debug mode the configured test device ID is registered globally through MobileAds
            // before the request, so that device is served test ads.
            if (AdController.IsDebugMode)
            {
                List<string> testAdDevices = new List<string>();

                testAdDevices.Add(AdController.AndroidTestDeviceId);

                RequestConfiguration configuration = new RequestConfiguration.Builder().SetTestDeviceIds(testAdDevices).Build();

                MobileAds.RequestConfiguration = configuration;
            }


            AdRequest.Builder adRequestBuilder = new AdRequest.Builder();

            adview.LoadAd(adRequestBuilder.Build());


            return adview;
        }

        private AdSize GetAdSize()
        {
            double screenWidth = DeviceDisplay.MainDisplayInfo.Width;
            double density = DeviceDisplay.MainDisplayInfo.Density;
            // Dividing pixels by density gives dp; for example, 1080 px at density 2.625 gives
            // 411.43, which truncates to 411.
            int adWidth = (int)(screenWidth / density);
            if (DeviceDisplay.MainDisplayInfo.Orientation == Xamarin.Essentials.DisplayOrientation.Portrait)
            {
                return AdSize.GetPortraitAnchoredAdaptiveBannerAdSize(Context, adWidth);
            }
            else if (DeviceDisplay.MainDisplayInfo.Orientation == Xamarin.Essentials.DisplayOrientation.Landscape)
            {
                return AdSize.GetLandscapeAnchoredAdaptiveBannerAdSize(Context, adWidth);
            }
            else
            {
                // Unknown or Square orientations fall through to the size for whatever orientation
                // is current.
                return AdSize.GetCurrentOrientationAnchoredAdaptiveBannerAdSize(Context, adWidth);
            }
        }

        private void BannerListener_Adloaded(object sender, System.EventArgs e)
        {

            Log.Info(AdController.DebugLogTag, "Banner Ad successfully loaded");
        }

        private void BannerListener_AdFailedLoad(object sender, System.EventArgs e)
        {
            // BannerListener passes the LoadAdError as the sender, so this cast depends on that
            // convention.
            LoadAdError error = (LoadAdError)sender;
            var msg = error.Message;

            Log.Info(AdController.DebugLogTag, $"Banner Ad failed load, Message = {msg}");
        }

        private void UnLoadAd()
        {
            if (adview != null)
            {
                try
                {
                    adview.Pause();
                    // Zeroing the height hides the paused banner, and the AdView stays attached
                    // until a later request replaces it.
                    Element.HeightRequest = 0;
                }
                catch
                {

                }
            }
        }

        #endregion

        private AdView adview;

        /// <summary>
        /// The last orientation that was acted on, used to ignore display changes that keep the
        /// same orientation.
        /// </summary>
        private Xamarin.Essentials.DisplayOrientation orientation;

        private void DeviceDisplay_MainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            // Display-info changes that keep the same orientation, such as a density change, would
            // otherwise rebuild the banner needlessly.
            if (DeviceDisplay.MainDisplayInfo.Orientation == orientation)
            {
                return;
            }
            orientation = DeviceDisplay.MainDisplayInfo.Orientation;
            if (Element == null)
            {
                return;
            }
            if (Element.AdUnitId == null)
            {
                return;
            }
            if (Element.AdUnitId != "")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    RequestBannerAd();
                });
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            var banner = (BannerAd)sender;


            // "Renderer" is raised when this renderer attaches to the element, which covers an ad
            // unit ID that was already set before attachment.
            if (e.PropertyName == "Renderer" || e.PropertyName == BannerAd.AdUnitIdProperty.PropertyName)
            {
                Device.BeginInvokeOnMainThread(() =>
                {


                    try
                    {
                        // Clearing IsOnNewElement limits this path to one request per new element,
                        // so a later AdUnitId change does not reload the ad.
                        if (banner.AdUnitId != null && banner.AdUnitId != "" && IsOnNewElement)
                        {
                            IsOnNewElement = false;
                            RequestBannerAd();
                        }


                    }
                    catch (System.Exception)
                    {

                    }
                });

            }
        }

        private bool IsOnNewElement;
        protected override void OnElementChanged(ElementChangedEventArgs<BannerAd> e)
        {

            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // Arms the one-time first request made in OnElementPropertyChanged.
                IsOnNewElement = true;
            }
            

        }

        /// <summary>
        /// Detaching from both static events lets the renderer be collected, and destroying the
        /// AdView releases the native ad.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChanged;
                AdController.AppPauseStateChanged -= AdController_AppPauseStateChanged;
                adview?.Destroy();
            }
            base.Dispose(disposing);
        }

    }
}
