// Stand-in for Google Mobile Ads interstitials (Android.Gms.Ads.Interstitial) and the internal
// SDK classes that MyAdLoadCallback.LoadInterstitial reaches through JNI: the request data zzzk
// (from AdRequest.zzds) and the loader zzakj, whose zza loads an interstitial for its ad unit id
// (an empty id fails with a LoadAdError). Show prints "Ad: interstitial {unitId} shown" and
// reports shown, then dismissed.
using System;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Android.Runtime;

namespace Android.Gms.Ads.Interstitial
{
    [Register("com/google/android/gms/ads/interstitial/InterstitialAd")]
    public class InterstitialAd : Java.Lang.Object
    {
        internal InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }

        public string AdUnitId { get; }
        public FullScreenContentCallback FullScreenContentCallback { get; set; }

        public void Show(Activity activity)
        {
            if (activity == null)
            {
                FullScreenContentCallback?.OnAdFailedToShowFullScreenContent(new AdError("The ad cannot be shown without an activity."));
                return;
            }
            Console.WriteLine($"Ad: interstitial {AdUnitId} shown");
            FullScreenContentCallback?.OnAdShowedFullScreenContent();
            FullScreenContentCallback?.OnAdDismissedFullScreenContent();
        }
    }
}

namespace Android.Gms.Internal.Ads
{
    /// <summary>The data of an ad request, as the internal loaders take it.</summary>
    [Register("com/google/android/gms/internal/ads/zzzk")]
    sealed class Zzzk : Java.Lang.Object
    {
        internal Zzzk(AdRequest request) { Request = request; }
        internal AdRequest Request { get; }
    }

    /// <summary>The internal interstitial loader for one ad unit.</summary>
    [Register("com/google/android/gms/internal/ads/zzakj")]
    sealed class Zzakj : Java.Lang.Object
    {
        readonly string adUnitId;

        [Register("<init>", "(Landroid/content/Context;Ljava/lang/String;)V")]
        public Zzakj(Context context, string adUnitId) { this.adUnitId = adUnitId; }

        [Register("zza", "(Lcom/google/android/gms/internal/ads/zzzk;Lcom/google/android/gms/ads/AdLoadCallback;)V")]
        public void Zza(Zzzk request, AdLoadCallback callback)
        {
            if (string.IsNullOrEmpty(adUnitId))
                callback.OnAdFailedToLoad(LoadAdError.EmptyUnitId());
            else
                callback.OnAdLoaded(new InterstitialAd(adUnitId));
        }
    }
}
