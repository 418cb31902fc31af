/*
 * Starts the Google Mobile Ads SDK and records the settings the ad classes read later. The test
 * device id and debug flag go to AdController. The activity goes into MainActivity, which
 * InterstitialDroid.ShowAd shows ads on, so Init has to run before any interstitial is shown.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Gms.Ads.Initialization;
using Android.Runtime;

using Android.Views;
using Android.Widget;


namespace SelraDex.Admob.droid.Ads
{
    class InitializationListener : Java.Lang.Object, IOnInitializationCompleteListener
    {
        public void OnInitializationComplete(IInitializationStatus p0)
        {
            
        }
    }

    public static class Initialize
    {
        public static Android.App.Activity MainActivity;

        public static void Init(Android.App.Activity mainActivity, bool isDebuging = false, string TestDeviceId = "")
        {
            var listenr = new InitializationListener();
            MobileAds.Initialize(mainActivity, listenr);

            AdController.AndroidTestDeviceId = TestDeviceId;
            AdController.IsDebugMode = isDebuging;

            Initialize.MainActivity = mainActivity;

            Acr.UserDialogs.UserDialogs.Init(mainActivity);


        }

        /// <summary>
        /// Swaps the stored activity so that later interstitials appear on it.
        /// </summary>
        public static void UpdateMainActivity(Android.App.Activity mainActivity)
        {


            Initialize.MainActivity = mainActivity;
        }
    }
}
