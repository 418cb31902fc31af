/*
 * Loads and holds the app's single native ad, lets the app supply the layout and view ids used to
 * draw it, and keeps ad images at their aspect ratio. NativeAdLoaderDroid builds a new listener
 * per request. A successful load replaces the stored ad and raises ReloadTimerAdDelivered so that
 * renderers redraw. An impression starts a timer that clears the flag and loads a fresh ad.
 */
using System;
using System.Collections.Generic;
using Android.Gms.Ads;
using Android.Gms.Ads.NativeAd;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Xamarin.Forms.Platform.Android;

namespace SelraDex.Admob.droid.Ads.Native
{
    /// <summary>
    /// Attached to the ad's media view: each ImageView that view adds gets adjust-view-bounds, so
    /// the image keeps its aspect ratio when resized.
    /// </summary>
    public class MyHierarchyChangeListener : Java.Lang.Object, ViewGroup.IOnHierarchyChangeListener
    {
        public void OnChildViewAdded(View parent, View child)
        {
            if (child is ImageView imageView)
                imageView.SetAdjustViewBounds(true);

        }

        public void OnChildViewRemoved(View parent, View child)
        {

        }
    }

    /// <summary>
    /// Holds at most one native ad for the whole app. Every renderer shows this same ad, and a new
    /// load destroys and replaces it.
    /// </summary>
    public static class NativeAdLoaderDroid
    {
        private static NativeAd MyNativeAd;

        /// <summary>
        /// While this is true, LoadAd does nothing. A load error or the reload timer elapsing
        /// clears it.
        /// </summary>
        private static bool _isLoaded;
        public static bool IsLoaded
        {
            get { return _isLoaded; }
        }

        private static Timer ReloadTimer;

        /// <summary>
        /// Raised with null sender and arguments after every successful load, not only those the
        /// timer starts.
        /// </summary>
        public static event EventHandler ReloadTimerAdDelivered;

        static NativeAdLoaderDroid()
        {
            _isLoaded = false;
            ReloadTimer = new Timer(0, 31, 0, "relaodTimer");
            ReloadTimer.Elapsed += ReloadTimer_Elapsed;
        }

        private static void ReloadTimer_Elapsed(object sender, EventArgs e)
        {
            ReloadTimer.Stop();
            _isLoaded = false;
            LoadAd();
        }

        public static void ReleaseResources()
        {
        }

        public static void LoadAd()
        {

            if (AdController.AllAdsRemoved)
                return;

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {

                if (_isLoaded)
                    return;

                ReloadTimer.Stop();
                var nativeUnitId = AdController.AndroidNativeUnitId;
                // Debug mode sets the global request configuration with the test device id,
                // falling back to the literal id below when none was passed to Init, and switches
                // to the test unit id.
                if (AdController.IsDebugMode)
                {

                    var id = "YOUR_TEST_DEVICE_ID";
                    if(AdController.AndroidTestDeviceId==null || AdController.AndroidTestDeviceId=="")
                        AdController.AndroidTestDeviceId = id;
                    

                    var deviceIds_List = new List<string> { AdController.AndroidTestDeviceId };
                    var configuration = new Android.Gms.Ads.RequestConfiguration.Builder().SetTestDeviceIds(deviceIds_List).Build();
                    MobileAds.RequestConfiguration = configuration;

                    nativeUnitId = AdController.AndroidNativeUnitTestId;
                }

                AdLoader.Builder builder = new AdLoader.Builder(Android.App.Application.Context, nativeUnitId);
                   

                // ad event handler
                var TheListener = new MyNativeAdloadedListener();

                // The previous ad is destroyed before the new one is stored, so only one ad is
                // ever held.
                TheListener.OnMyNativeLoaded += (s, ad) =>
                {
                    try
                    {
                        Android.Util.Log.Debug(AdController.DebugLogTag, "native ad has been loaded");
                        MyNativeAd?.Destroy();
                        MyNativeAd = ad;
                        _isLoaded = true;

                        ReloadTimerAdDelivered?.Invoke(null, null);
                    }
                    catch { }
                };
                // No automatic retry: the next LoadAd call, for example from a renderer showing
                // without an ad, tries again.
                TheListener.OnLoadError += (s, error) =>
                {
                    _isLoaded = false;
                    Android.Util.Log.Debug(AdController.DebugLogTag, "native failed to load, message = " + error.Message);

                };
                TheListener.OnImpression += (s, e) =>
                {

                    ReloadTimer.Start();
                };
                TheListener.AdClosed += TheListener_AdClosed;

                // The same listener gets the loaded ad and the impression, closed and error
                // callbacks.
                builder.ForNativeAd(TheListener);
                builder.WithAdListener(TheListener);

                AdRequest.Builder adRequestBuilder = new AdRequest.Builder();

                builder.Build().LoadAd(adRequestBuilder.Build());



            });
        }

        private static void TheListener_AdClosed(object sender, EventArgs e)
        {

        }

        public static NativeAd GetAd()
        {
            return MyNativeAd;
        }
    }



    /// <summary>
    /// Layout and view ids the app must set before a renderer shows an ad. If they are left at 0,
    /// inflating the layout fails and Show logs the error.
    /// </summary>
    public static class NativeAdResources
    {
        public static int AdViewXmlLayout { get; set; }


        public static int Ad_Media { get; set; }
        public static int Ad_Headline { get; set; }
        public static int Ad_body { get; set; }
        public static int Ad_Call_to_action { get; set; }
        public static int Ad_Icon { get; set; }
        public static int Ad_Price { get; set; }
        public static int Ad_Rating { get; set; }
        public static int Ad_Store { get; set; }
        public static int Ad_Advertiser { get; set; }

    }



}
