/*
 * Turns the Google Mobile Ads AdListener load callbacks into two .NET events that BannerDroid
 * subscribes to.
 */
using System;
using Android.Gms.Ads;
using Android.Runtime;


namespace SelraDex.Admob.droid.Ads.Banner
{
    public class BannerListener : AdListener
    {
        #region Events
        public event EventHandler Adloaded;
        public event EventHandler AdFailedLoad;
        #endregion
        #region Methods
        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
            Adloaded?.Invoke(null, null);
        }

        public override void OnAdFailedToLoad(LoadAdError p0)
        {
            base.OnAdFailedToLoad(p0);
            // The LoadAdError travels as the event sender, and the event args stay null.
            AdFailedLoad?.Invoke(p0, null);
        }

        #endregion

    }
}
