/*
 * Keeps one interstitial ad loaded and shows it on request. The static constructor hooks the
 * shared load and full-screen events, a retry timer and the app pause event, so all state lives in
 * static fields: the ad, the Adloaded flag and the pending display task. Load only sends a
 * request, and the result arrives later through OnLoaded or OnFailedLoad, which set the flag.
 * ShowAd returns a task that finishes when the ad is dismissed or fails to show, and both of those
 * paths start loading the next ad.
 */
using System;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Android.Runtime;
using Java.Lang;

using System.Threading.Tasks;

using Android.App;


namespace SelraDex.Admob.droid.Ads.Interstitial
{
    public static class InterstitialDroid
    {
        private static InterstitialAd interstitialAd;
        /// <summary>
        /// True from a successful load until the ad is dismissed or fails to show; Load and ShowAd
        /// both check it.
        /// </summary>
        private static bool Adloaded;

        private static Timer adreloadtimer;
        /// <summary>
        /// Lets the retry timer start only once per run of failures; it is cleared again only when
        /// the app resumes.
        /// </summary>
        static bool triedTimer;

        /// <summary>
        /// Replaced on every ShowAd call; completing it releases the caller awaiting that call.
        /// </summary>
        private static TaskCompletionSource<bool> displayTask;

        static InterstitialDroid()
        {
            Adloaded = false;
            adreloadtimer = new Timer(0, 3, 0, "");
            triedTimer = false;

            MyFullScreenContentCallbacks.fullScreenDissmissed += MyFullScreenContentCallbacks_fullScreenDissmissed;
            MyFullScreenContentCallbacks.fullScreenFailedToShow += MyFullScreenContentCallbacks_fullScreenFailedToShow;
            MyFullScreenContentCallbacks.fullScreenAdShowed += MyFullScreenContentCallbacks_fullScreenAdShowed;

            MyAdLoadCallback.OnFailedLoad += MyAdLoadCallback_OnFailedLoad;
            MyAdLoadCallback.OnLoaded += MyAdLoadCallback_OnLoaded;



            adreloadtimer.Elapsed += Adreloadtimer_Elapsed;

            AdController.AppPauseStateChanged += AdController_AppPauseStateChanged;

        }


        /// <summary>
        /// Load the if the app is not paused if it is not already been loaded
        /// </summary>
        private static void AdController_AppPauseStateChanged(object sender, bool AppPaused)
        {
            // On resume the retry allowance is reset and a load is tried; Load itself skips the
            // request if an ad is already held.
            if (!AppPaused)
            {
                triedTimer = false;
                Load(AdController.AndroidInterstitialUnitId);
            }

        }


        /// <summary>
        /// Returns an already completed task right away, whether or not a request was sent, so
        /// awaiting it does not wait for the ad. The request is built and sent on the main thread.
        /// </summary>
        public static Task Load(string interstitialUnitId)
        {

            if (AdController.AllAdsRemoved || AdController.FullScreenAdsRemoved)
                return Task.FromResult(true);
                     
            

            if (!Adloaded && !AdController.AppPaused)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {

                    Android.Util.Log.Info(AdController.DebugLogTag, "Interstitial ad: Attempting to load");

                    var adRequest = new AdRequest.Builder().Build();
                     
                    
                    MyAdLoadCallback.LoadInterstitial(Android.App.Application.Context, interstitialUnitId, adRequest, new MyAdLoadCallback());

                });
            }



            return Task.FromResult(true);
        }

        
        /// <summary>
        /// Stopping first makes the timer fire once per Start.
        /// </summary>
        private static void Adreloadtimer_Elapsed(object sender, EventArgs e)
        {
            adreloadtimer.Stop();
            Load(AdController.AndroidInterstitialUnitId);



        }

        private static void MyAdLoadCallback_OnLoaded(object sender, EventArgs e)
        {

            Android.Util.Log.Info(AdController.DebugLogTag, "Interstitial ad has been loaded");
            interstitialAd = ((MyEventArgs)e).interstitialAd;

            Adloaded = true;

        }

        /// <summary>
        /// Example: the first failure starts the timer, which loads again when it elapses; if that
        /// load fails too, triedTimer is already true and no further retry happens until the app
        /// resumes.
        /// </summary>
        private static void MyAdLoadCallback_OnFailedLoad(object sender, EventArgs e)
        {
           
            Android.Util.Log.Info(AdController.DebugLogTag, "Interstitial ad failed to load: error = " + ((MyEventArgs)e).TheLoadError.Message);
            Adloaded = false;

            if (!triedTimer)
            {
                adreloadtimer.Start();
                triedTimer = true;
            }

        }

        private static void MyFullScreenContentCallbacks_fullScreenAdShowed(object sender, EventArgs e)
        {
            Android.Util.Log.Info(AdController.DebugLogTag, "Interstitial ad is shown on screen");

        }

        private static void MyFullScreenContentCallbacks_fullScreenFailedToShow(object sender, EventArgs e)
        {

            Android.Util.Log.Info(AdController.DebugLogTag, "Interstitial ad failed to show");
            Adloaded = false;
            // The ad cannot be shown again, so the next one is fetched at once.
            Load(AdController.AndroidInterstitialUnitId);


            if (displayTask != null)
                displayTask.TrySetResult(true);

        }


        private static void MyFullScreenContentCallbacks_fullScreenDissmissed(object sender, EventArgs e)
        {
            Android.Util.Log.Info(AdController.DebugLogTag, "Interstitial ad dissmissed");

            // Same handling as a failed show: clear the flag, fetch the next ad, then complete the
            // pending task so the ShowAd caller continues.
            Adloaded = false;
            Load(AdController.AndroidInterstitialUnitId);

            if (displayTask != null)
                displayTask.TrySetResult(true);

        }


        public static Task ShowAd()
        {
            if (AdController.AllAdsRemoved || AdController.FullScreenAdsRemoved)
                return Task.FromResult(true);
                     



            // When the ad is actually shown, this task completes only from the dismissed or
            // failed-to-show handler; on every other path below it completes before returning.
            displayTask = new TaskCompletionSource<bool>();

            if (Adloaded && interstitialAd != null)
            {
                try
                {
                    // A fresh callback object is set for each show; its events are static, so it
                    // still reaches the handlers hooked in the static constructor.
                    interstitialAd.FullScreenContentCallback = new MyFullScreenContentCallbacks();
                    interstitialAd.Show(Ads.Initialize.MainActivity);
                }
                catch (System.Exception e)
                {
                    Android.Util.Log.Info(AdController.DebugLogTag, "Interstitial ad: error occured while showing");
                    Android.Util.Log.Info(AdController.DebugLogTag, e.Message);
                    displayTask.TrySetResult(true);
                }

            }
            else
            {
                Android.Util.Log.Info(AdController.DebugLogTag, "Interstitial ad not laoded/ is null");
                displayTask.TrySetResult(true);
            }




            return Task.WhenAll(displayTask.Task);
        }




        public static bool IsLoaded()
        {
            return Adloaded;
        }



    }
}
