// Stand-in for Google Mobile Ads native ads (Android.Gms.Ads.NativeAd): the ad with its assets
// (filled the same way from the ad unit id every time), NativeAdView and MediaView. SetNativeAd
// prints "Ad: native {unitId} shown", puts the ad's image into the media view and reports the
// ad's first impression to its AdListener.
using Android.Content;
using Android.Gms.Ads;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Ads.NativeAd
{
    [Register("com/google/android/gms/ads/nativead/NativeAd")]
    public class NativeAd : Java.Lang.Object
    {
        public interface IOnNativeAdLoadedListener
        {
            void OnNativeAdLoaded(NativeAd p0);
        }

        public class Image : Java.Lang.Object
        {
            internal Image(Drawable drawable) { Drawable = drawable; }
            public Drawable Drawable { get; }
        }

        /// <summary>
        /// The assets are fixed values built from the ad unit id, with Store and Advertiser left
        /// null; the Google Mobile Ads SDK fills them from the served ad.
        /// </summary>
        internal NativeAd(string adUnitId, AdListener adListener)
        {
            AdUnitId = adUnitId;
            AdListener = adListener;
            Headline = $"Test ad {adUnitId}";
            Body = $"Test ad body for {adUnitId}";
            CallToAction = "Install";
            Icon = new Image(new Drawable());
            Price = "";
            StarRating = new Java.Lang.Double(4.5);
        }

        internal string AdUnitId { get; }
        internal AdListener AdListener { get; }
        internal Drawable MediaImage { get; } = new Drawable();
        internal bool ImpressionReported { get; set; }

        public string Headline { get; }
        public string Body { get; }
        public string CallToAction { get; }
        public Image Icon { get; }
        public string Price { get; }
        public string Store { get; }
        public Java.Lang.Double StarRating { get; }
        public string Advertiser { get; }

        /// <summary>Releases the ad; it prints "Ad: native {unitId} destroyed".</summary>
        public void Destroy() => System.Console.WriteLine($"Ad: native {AdUnitId} destroyed");
    }

    [Register("com/google/android/gms/ads/nativead/MediaView")]
    public class MediaView : ViewGroup
    {
        public MediaView(Context context) : base(context) { }
    }

    [Register("com/google/android/gms/ads/nativead/NativeAdView")]
    public class NativeAdView : ViewGroup
    {
        public NativeAdView(Context context) : base(context) { }

        public MediaView MediaView { get; set; }
        public View HeadlineView { get; set; }
        public View BodyView { get; set; }
        public View CallToActionView { get; set; }
        public View IconView { get; set; }
        public View PriceView { get; set; }
        public View StarRatingView { get; set; }
        public View StoreView { get; set; }
        public View AdvertiserView { get; set; }

        public void SetNativeAd(NativeAd ad)
        {
            if (MediaView != null)
            {
                MediaView.RemoveAllViews();
                var image = new ImageView(Context);
                image.SetImageDrawable(ad.MediaImage);
                MediaView.AddView(image);
            }
            System.Console.WriteLine($"Ad: native {ad.AdUnitId} shown");
            // The impression is reported once, as soon as SetNativeAd runs; the real SDK records
            // it when the ad view is shown on screen.
            if (!ad.ImpressionReported)
            {
                ad.ImpressionReported = true;
                ad.AdListener?.OnAdImpression();
            }
        }
    }
}
