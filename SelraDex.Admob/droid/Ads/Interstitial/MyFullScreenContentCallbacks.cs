/*
 * Forwards the three full-screen callbacks of a shown ad to static events, passing null arguments.
 * Because the events are static, every instance reports to the same subscribers, so
 * InterstitialDroid subscribes once and assigns a new instance before each show.
 */
using System;

using Android.Gms.Ads;

namespace SelraDex.Admob.droid.Ads.Interstitial
{
    public class MyFullScreenContentCallbacks : FullScreenContentCallback
    {
        public static event EventHandler fullScreenDissmissed;
        public static event EventHandler fullScreenAdShowed;
        public static event EventHandler fullScreenFailedToShow;

        public override void OnAdDismissedFullScreenContent()
        {
            base.OnAdDismissedFullScreenContent();
            fullScreenDissmissed?.Invoke(this, null);
        }

        public override void OnAdFailedToShowFullScreenContent(AdError p0)
        {
            base.OnAdFailedToShowFullScreenContent(p0);
            fullScreenFailedToShow?.Invoke(this, null);
        }

        public override void OnAdShowedFullScreenContent()
        {
            base.OnAdShowedFullScreenContent();
            fullScreenAdShowed?.Invoke(this, null);
        }



    }

}
