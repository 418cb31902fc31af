/*
 * Declares the ad operations a platform supplies: startup with usage count and purchase codes,
 * interstitial loading and showing, native ad preloading, and purchase flags for removing ads.
 */
using System.Threading.Tasks;

namespace SelraDex.Admob
{
    public interface IAdmob
    {
        Task<bool> OnStart(long AppUsageCount, string AllAdsRemoveCode,string fullScreenAdsCode);
        Task LoadInterstitial(string adUnitId);
        Task ShowIntersrtitial();
        void LoadNativeAdOnStartUp(string RealUnitId);
        bool IsAllAdsPurchase();
        bool IsFullScreenAdsPurchased();
        void PurchaseAllAds(bool purchased);
        void PurchaseFullScreenAds(bool purchased);
    }

}
