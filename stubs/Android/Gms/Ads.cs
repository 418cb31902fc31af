// Stand-in for Google Mobile Ads (Android.Gms.Ads): MobileAds, request configuration, ad
// requests, banners (AdView) with adaptive sizes, listeners and errors, and the native AdLoader.
// Ads load at once and always fill, except that an empty (or null) ad unit id fails with a
// LoadAdError. Each banner loaded prints "Ad: banner {unitId} {width}x{height}".
//
// Adaptive banner sizes: the width is the given width in dp, and the height follows it alone:
// under 400 dp 50, under 720 dp 60, otherwise 90. A width under 1 dp gives an invalid size (0x0),
// with which a banner fails to load.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Ads.Initialization;
using Android.Runtime;
using Android.Views;

namespace Android.Gms.Ads.Initialization
{
    public interface IInitializationStatus
    {
    }

    public interface IOnInitializationCompleteListener
    {
        void OnInitializationComplete(IInitializationStatus p0);
    }

    sealed class InitializationStatus : Java.Lang.Object, IInitializationStatus
    {
    }
}

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        /// <summary>The configuration every later request uses.</summary>
        public static RequestConfiguration RequestConfiguration { get; set; } = new RequestConfiguration.Builder().Build();

        public static void Initialize(Context context, IOnInitializationCompleteListener listener) =>
            listener?.OnInitializationComplete(new InitializationStatus());
    }

    [Register("com/google/android/gms/ads/RequestConfiguration")]
    public class RequestConfiguration : Java.Lang.Object
    {
        RequestConfiguration() { }

        /// <summary>The stand-in serves the same ads to every device, so test device ids change nothing.</summary>
        public class Builder : Java.Lang.Object
        {
            public Builder SetTestDeviceIds(IList<string> ids) => this;

            public RequestConfiguration Build() => new RequestConfiguration();
        }
    }

    [Register("com/google/android/gms/ads/AdRequest")]
    public class AdRequest : Java.Lang.Object
    {
        AdRequest() { }

        /// <summary>The internal request data, reached through JNI by MyAdLoadCallback.</summary>
        [Register("zzds", "()Lcom/google/android/gms/internal/ads/zzzk;")]
        internal Internal.Ads.Zzzk Zzds() => new Internal.Ads.Zzzk(this);

        public class Builder : Java.Lang.Object
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    [Register("com/google/android/gms/ads/AdError")]
    public class AdError : Java.Lang.Object
    {
        internal AdError(string message) { Message = message; }
        public string Message { get; }
    }

    [Register("com/google/android/gms/ads/LoadAdError")]
    public class LoadAdError : AdError
    {
        LoadAdError(string message) : base(message) { }

        internal static LoadAdError EmptyUnitId() => new LoadAdError("Invalid request: the ad unit ID is empty.");

        internal static LoadAdError InvalidSize() => new LoadAdError("Invalid request: the ad size is invalid.");
    }

    [Register("com/google/android/gms/ads/AdListener")]
    public abstract class AdListener : Java.Lang.Object
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdFailedToLoad(LoadAdError p0) { }
        public virtual void OnAdImpression() { }
        public virtual void OnAdClosed() { }
    }

    [Register("com/google/android/gms/ads/AdLoadCallback")]
    public abstract class AdLoadCallback : Java.Lang.Object
    {
        public virtual void OnAdLoaded(Java.Lang.Object p0) { }
        public virtual void OnAdFailedToLoad(LoadAdError p0) { }
    }

    [Register("com/google/android/gms/ads/FullScreenContentCallback")]
    public abstract class FullScreenContentCallback : Java.Lang.Object
    {
        public virtual void OnAdDismissedFullScreenContent() { }
        public virtual void OnAdFailedToShowFullScreenContent(AdError p0) { }
        public virtual void OnAdShowedFullScreenContent() { }
    }

    [Register("com/google/android/gms/ads/AdSize")]
    public class AdSize : Java.Lang.Object
    {
        internal AdSize(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }

        public static AdSize GetPortraitAnchoredAdaptiveBannerAdSize(Context context, int width) => Adaptive(width);

        public static AdSize GetLandscapeAnchoredAdaptiveBannerAdSize(Context context, int width) => Adaptive(width);

        public static AdSize GetCurrentOrientationAnchoredAdaptiveBannerAdSize(Context context, int width) => Adaptive(width);

        static AdSize Adaptive(int width) =>
            width < 1 ? new AdSize(0, 0) : new AdSize(width, width < 400 ? 50 : width < 720 ? 60 : 90);
    }

    /// <summary>A banner view.</summary>
    [Register("com/google/android/gms/ads/AdView")]
    public class AdView : ViewGroup
    {
        public AdView(Context context) : base(context) { }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }

        public void LoadAd(AdRequest request)
        {
            if (AdSize == null) throw new InvalidOperationException("The ad size and ad unit ID must be set before loadAd is called.");
            if (string.IsNullOrEmpty(AdUnitId) || AdSize.Width < 1)
            {
                AdListener?.OnAdFailedToLoad(AdSize.Width < 1 ? LoadAdError.InvalidSize() : LoadAdError.EmptyUnitId());
                return;
            }
            Console.WriteLine($"Ad: banner {AdUnitId} {AdSize.Width}x{AdSize.Height}");
            AdListener?.OnAdLoaded();
        }

        /// <summary>The stand-in banner never refreshes, so pausing changes nothing.</summary>
        public void Pause() { }

        /// <summary>Releases the banner; it prints "Ad: banner {unitId} destroyed".</summary>
        public void Destroy() => Console.WriteLine($"Ad: banner {AdUnitId} destroyed");
    }

    /// <summary>Loads native ads for one ad unit.</summary>
    [Register("com/google/android/gms/ads/AdLoader")]
    public class AdLoader : Java.Lang.Object
    {
        readonly string adUnitId;
        readonly NativeAd.NativeAd.IOnNativeAdLoadedListener nativeListener;
        readonly AdListener adListener;

        AdLoader(string adUnitId, NativeAd.NativeAd.IOnNativeAdLoadedListener nativeListener, AdListener adListener)
        {
            this.adUnitId = adUnitId;
            this.nativeListener = nativeListener;
            this.adListener = adListener;
        }

        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                adListener?.OnAdFailedToLoad(LoadAdError.EmptyUnitId());
                return;
            }
            nativeListener?.OnNativeAdLoaded(new NativeAd.NativeAd(adUnitId, adListener));
        }

        public class Builder : Java.Lang.Object
        {
            readonly string adUnitId;
            NativeAd.NativeAd.IOnNativeAdLoadedListener nativeListener;
            AdListener adListener;

            public Builder(Context context, string adUnitId) { this.adUnitId = adUnitId; }

            public Builder ForNativeAd(NativeAd.NativeAd.IOnNativeAdLoadedListener listener)
            {
                nativeListener = listener;
                return this;
            }

            public Builder WithAdListener(AdListener listener)
            {
                adListener = listener;
                return this;
            }

            public AdLoader Build() => new AdLoader(adUnitId, nativeListener, adListener);
        }
    }
}
