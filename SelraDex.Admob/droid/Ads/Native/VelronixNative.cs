/*
 * Renders the shared native ad inside a Xamarin.Forms VelronixNativeAd element. Show is the single
 * drawing path. When the loader holds an ad and the element is visible, Show inflates the app's
 * layout into a new NativeAdView, fills it with the ad's assets and the element's colours, and
 * makes it the native control. With no ad, it asks the loader for one and draws again when
 * ReloadTimerAdDelivered fires. MyNativeAdloadedListener relays the SDK's native callbacks to the
 * loader's handlers.
 */
using System;

using System.ComponentModel;

using Android.Content;

using Android.Gms.Ads.NativeAd;
using SelraDex.Admob.UI;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SelraDex.Admob;

using Xamarin.Essentials;
using Android.Graphics;
using Android.Widget;


using SelraDex.Admob.droid.Ads.Native;
using Color = Xamarin.Forms.Color;
using Android.Gms.Ads;
using Android.Util;

[assembly: ExportRenderer(typeof(VelronixNativeAd), typeof(SelraDex.Admob.droid.Ads.Native.VelronixNativeDroid))]
namespace SelraDex.Admob.droid.Ads.Native
{
    /// <summary>
    /// Renderer that draws the shared native ad into the app's layout. Each instance subscribes to
    /// static events, so the loader and controller keep it reachable until Dispose unsubscribes it.
    /// </summary>
    public class VelronixNativeDroid : ViewRenderer<VelronixNativeAd, NativeAdView>
    {
              
        /// <summary>
        /// The ad last drawn by this renderer.
        /// </summary>
        private NativeAd _nativeAd;

        /// <summary>
        /// Set only by AppearingStatusChanged; while it is false, Show returns without drawing,
        /// even when an ad is loaded.
        /// </summary>
        private bool ViewIsVisivle = true;

        /// <summary>
        /// The VelronixNativeAd events are static, so an appearing or update signal from any
        /// element reaches every live renderer.
        /// </summary>
        public VelronixNativeDroid(Context context) : base(context)
        {
            AdController.AppPauseStateChanged += AdController_AppPauseStateChanged;

            VelronixNativeAd.UpdateNativeAdView += VelronixNativeAd_UpdateNativeAdView;

            VelronixNativeAd.AppearingStatusChanged += VelronixNativeAd_AppearingStatusChanged;

            NativeAdLoaderDroid.ReloadTimerAdDelivered += NativeAdLoaderDroid_ReloadTimerAdDelivered;
        }

            

        /// <summary>
        /// Hiding asks the loader for an ad, which starts a request only when none is held;
        /// appearing draws at once.
        /// </summary>
        private void VelronixNativeAd_AppearingStatusChanged(object sender, bool appearing)
        {
            if (appearing)
            {
                ViewIsVisivle = true;
                Show();
            }
            else
            {
                ViewIsVisivle = false;
                NativeAdLoaderDroid.LoadAd();
            }

        }

        /// <summary>
        /// On resume, LoadAd requests an ad only if the loader holds none.
        /// </summary>
        private void AdController_AppPauseStateChanged(object sender, bool e)
        {
            if (e)  //that is if the app paused
                NativeAdLoaderDroid.ReleaseResources();
            else
             NativeAdLoaderDroid.LoadAd();


        }

        private void VelronixNativeAd_UpdateNativeAdView(object sender, EventArgs e)
        {
            Show();
        }

        /// <summary>
        /// Each call builds a fresh view and replaces the native control; the previous control is
        /// not reused.
        /// </summary>
        public void Show()
        {
            if (NativeAdLoaderDroid.IsLoaded)
            {
                if (!ViewIsVisivle)
                    return;


                // Any failure while inflating or populating is logged, and the previous control
                // stays in place.
                try
                {

                    // Inflating with nativeAdView as root attaches the layout to it and returns
                    // that root, so view is nativeAdView itself.
                    var nativeAdView = new NativeAdView(Android.App.Application.Context);
                    var inflater = (Android.Views.LayoutInflater)Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService);
                    var view = (Android.Gms.Ads.NativeAd.NativeAdView)inflater.Inflate(NativeAdResources.AdViewXmlLayout, nativeAdView);

                    // Read at draw time, so every renderer shows the ad the loader holds now.
                    _nativeAd = NativeAdLoaderDroid.GetAd();

                    PopulateNativeAdview(_nativeAd, view);

                    SetNativeControl(view);
                    Log.Debug(AdController.DebugLogTag, "NativeAd shown");
                }
                catch (Exception ex)
                {
                    Log.Debug(AdController.DebugLogTag, "NativeAd failed to show: " + ex.Message);
                }
            }
            else
            {
                // No ad yet: request one; the loader's delivery event calls Show again once it
                // arrives.
                NativeAdLoaderDroid.LoadAd();

            }
        }

        /// <summary>
        /// Fires after every successful load, so this renderer shows each new ad as soon as it
        /// arrives.
        /// </summary>
        private void NativeAdLoaderDroid_ReloadTimerAdDelivered(object sender, EventArgs e)
        {
            Show();
        }
        /// <summary>
        /// Binds each asset view found by the NativeAdResources ids and fills in the headline. It
        /// then shows or hides (Gone) every optional asset, depending on whether the ad has it, and
        /// finally registers the ad with the view. A missing id or a view type mismatch throws
        /// here, and Show catches it.
        /// </summary>
        void PopulateNativeAdview(NativeAd nativeAd, NativeAdView adView)
        {
            // Set other ad assets.
            adView.MediaView = adView.FindViewById<MediaView>(NativeAdResources.Ad_Media);

            adView.HeadlineView = adView.FindViewById<TextView>(NativeAdResources.Ad_Headline);

            adView.BodyView = adView.FindViewById<TextView>(NativeAdResources.Ad_body);

            adView.CallToActionView = adView.FindViewById<TextView>(NativeAdResources.Ad_Call_to_action);

            adView.IconView = adView.FindViewById<ImageView>(NativeAdResources.Ad_Icon);

            adView.PriceView = adView.FindViewById<TextView>(NativeAdResources.Ad_Price);

            adView.StarRatingView = adView.FindViewById<RatingBar>(NativeAdResources.Ad_Rating);

            adView.StoreView = adView.FindViewById<TextView>(NativeAdResources.Ad_Store);

            adView.AdvertiserView = adView.FindViewById<TextView>(NativeAdResources.Ad_Advertiser);


            //The headline is guaranteed to be in every UnifiedNativeAd.
            var headlineView = (TextView)adView.HeadlineView;
            // The layout must contain the headline view; a null lookup throws here.
            headlineView.Text = nativeAd.Headline;
            headlineView.SetTextColor(Element.MyTextColor.ToAndroid());

            var mediaView = adView.MediaView;
            mediaView.SetBackgroundColor(Element.MyBackgroundColor.ToAndroid());
            // Images the media view adds keep their aspect ratio.
            mediaView.SetOnHierarchyChangeListener(new MyHierarchyChangeListener());

            adView.SetBackgroundColor(Element.MyBackgroundColor.ToAndroid());

            //These assets aren't guaranteed to be in every UnifiedNativeAd, so it's important to
            // check before trying to display them.
            if (nativeAd.Body == null)
            {
                adView.BodyView.Visibility=Android.Views.ViewStates.Gone;
            }
            else
            {
                adView.BodyView.Visibility = Android.Views.ViewStates.Visible;
                var bodyView = (TextView)adView.BodyView;
                bodyView.Text = nativeAd.Body;
                bodyView.SetTextColor(Element.MyTextColor.ToAndroid());
            }

            if (nativeAd.CallToAction == null)
            {
                adView.CallToActionView.Visibility= Android.Views.ViewStates.Gone;
            }
            else
            {
                adView.CallToActionView.Visibility = Android.Views.ViewStates.Visible;
                // Found as a TextView but cast to Button, so the layout's call-to-action view must
                // be a Button. Its colours come from the app's SelectedColorKey and
                // UnselectedColorKey resources, and a missing key throws.
                var callToAction = (Android.Widget.Button)adView.CallToActionView;
                callToAction.Text = nativeAd.CallToAction;
                callToAction.SetTextColor(((Color)Xamarin.Forms.Application.Current.Resources["SelectedColorKey"]).ToAndroid());
                callToAction.SetBackgroundColor(((Color)Xamarin.Forms.Application.Current.Resources["UnselectedColorKey"]).ToAndroid());
            }


            if (nativeAd.Icon == null)
            {
                adView.IconView.Visibility= Android.Views.ViewStates.Gone;
            }
            else
            {
                ((ImageView)adView.IconView).SetImageDrawable(nativeAd.Icon.Drawable);
                adView.IconView.Visibility = Android.Views.ViewStates.Visible;
            }

            // An empty price is hidden as well; the other text assets are hidden only when null.
            if (string.IsNullOrEmpty(nativeAd.Price))
            {
                adView.PriceView.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                adView.PriceView.Visibility = Android.Views.ViewStates.Visible;
                var priceView = (TextView)adView.PriceView;
                priceView.Text = nativeAd.Price;
                priceView.SetTextColor(Element.MyTextColor.ToAndroid());
            }

            if (nativeAd.Store == null)
            {
                adView.StoreView.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                adView.StoreView.Visibility = Android.Views.ViewStates.Visible;
                var storeView = (TextView)adView.StoreView;
                storeView.Text = nativeAd.Store;
                storeView.SetTextColor(Element.MyTextColor.ToAndroid());
            }

            if (nativeAd.StarRating == null)
            {
                adView.StarRatingView.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
               
                ((RatingBar)adView.StarRatingView).Rating = nativeAd.StarRating.FloatValue();
                adView.StarRatingView.Visibility = Android.Views.ViewStates.Visible;
            }

            if (nativeAd.Advertiser == null)
            {
                adView.AdvertiserView.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                adView.AdvertiserView.Visibility = Android.Views.ViewStates.Visible;
                var advView = (TextView)adView.AdvertiserView;
                advView.Text = nativeAd.Advertiser;
                advView.SetTextColor(Element.MyTextColor.ToAndroid());
            }

            // Registered last, after all asset views are set and filled.
            adView.SetNativeAd(nativeAd);
        }




        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Redraws when the element's Renderer property changes.
            if (e.PropertyName == "Renderer")
                Show();


        }

        private void TheListener_AdClosed(object sender, EventArgs e)
        {
            Log.Debug(AdController.DebugLogTag, "Native ad has been closed");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                AdController.AppPauseStateChanged -= AdController_AppPauseStateChanged;
                VelronixNativeAd.UpdateNativeAdView -= VelronixNativeAd_UpdateNativeAdView;
                VelronixNativeAd.AppearingStatusChanged -= VelronixNativeAd_AppearingStatusChanged;
                NativeAdLoaderDroid.ReloadTimerAdDelivered -= NativeAdLoaderDroid_ReloadTimerAdDelivered;
            }
            base.Dispose(disposing);
        }
    }

   
}
namespace SelraDex.Admob.droid.Ads.Native
{
    /// <summary>
    /// One object serves as both the native-ad-loaded listener and the ad listener.
    /// OnMyNativeLoaded and OnLoadError are delegate properties, so += on them combines handlers
    /// just as it does for an event.
    /// </summary>
    public class MyNativeAdloadedListener : AdListener, NativeAd.IOnNativeAdLoadedListener
    {
        public EventHandler<Android.Gms.Ads.NativeAd.NativeAd> OnMyNativeLoaded { get; set; }

        public EventHandler<LoadAdError> OnLoadError { get; set; }

        public event EventHandler OnImpression;

        public event EventHandler AdClosed;

        /// <summary>
        /// Passes the ad to OnMyNativeLoaded, where the loader stores it.
        /// </summary>
        public void OnNativeAdLoaded(Android.Gms.Ads.NativeAd.NativeAd p0)
        {
            OnMyNativeLoaded?.Invoke(this, p0);
        }


        /// <summary>
        /// Impressions reach NativeAdLoaderDroid, which starts its reload timer.
        /// </summary>
        public override void OnAdImpression()
        {
            base.OnAdImpression();
            OnImpression?.Invoke(this, null);
        }

        public override void OnAdClosed()
        {
            base.OnAdClosed();
            AdClosed?.Invoke(this, null);
        }

        /// <summary>
        /// Forwards the error to OnLoadError, which clears the loader's flag.
        /// </summary>
        public override void OnAdFailedToLoad(LoadAdError p0)
        {
            base.OnAdFailedToLoad(p0);
            OnLoadError?.Invoke(this, p0);
        }
    }
}
