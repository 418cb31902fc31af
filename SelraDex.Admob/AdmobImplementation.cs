/*
 * Android implementation of IAdmob. It records unit ids in AdController and then delegates loading
 * and showing to InterstitialDroid and NativeAdLoaderDroid. Purchase flags are read from and
 * written to AppSettings. OnStart stores the purchase codes and, depending on a usage counter, may
 * show a confirmation dialog offering ad removal, returning the user's choice.
 */
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Threading.Tasks;
using SelraDex.Admob.droid.Ads.Interstitial;
using SelraDex.Admob.droid.Ads.Native;
using SelraDex.Admob.Settings;

namespace SelraDex.Admob
{
    public class AdmobImplementation : IAdmob
    {


        public bool IsAllAdsPurchase()
        {
            return AppSettings.AllAdsPurchased;
        }

        /// <summary>
        /// Load the Interstitial ad
        /// </summary>
        public async Task LoadInterstitial(string adUnitId)
        {
            AdController.AndroidInterstitialUnitId = adUnitId;
            await InterstitialDroid.Load(adUnitId);
        }

        /// <summary>
        /// Instantiate and load the native ad on the APP start
        /// </summary>
        public void LoadNativeAdOnStartUp(string UnitId)
        {
            // NativeAdLoaderDroid.LoadAd receives no id argument. Storing the id in AdController
            // is the only place this method puts it.
            AdController.AndroidNativeUnitId = UnitId;
            NativeAdLoaderDroid.LoadAd();
        }

        /// <summary>
        /// Should this run, we ask user to remove ads
        ///  on App first start or 
        ///  after X app usage
        /// </summary>
        public async Task<bool> OnStart(long AppUsageCount, string alladsCode , string fullscreenadscode)
        {
            AdController.SetAdsPurchaseCodes(alladsCode, fullscreenadscode);
            
            // While all ads are not removed, the prompt appears only when the count is 0 or 8. For
            // example, a count of 5 falls through and returns false.
            if (!AdController.AllAdsRemoved)
            {
                if (AppUsageCount == 0 || AppUsageCount == 8)
                {
                    var purchase = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(
                        "We use Ads on this App to generate funds, which supports & maintains this App.\n" +
                        "We try our best to bring you Ads that are relevant to you.\n\n" +
                        "If you do not want to see Ads, please navigate to Settings to purchase the Ad-free version.", "Use of Ads", "Remove Ads Now", "Keep Ads");
                    // ConfirmAsync gives true for the OK button, labelled Remove Ads Now, so true
                    // means the user asked to remove ads.
                    return purchase;
                }
            }
            else
            {
                // Reached only when all ads are removed. The modulo and positive tests select
                // counts 5, 10, 15 and so on, and skip 0.
                if ( AdController.AllAdsRemoved && AppUsageCount % 5 == 0 && AppUsageCount > 0)
                {
                    var purchase = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(
                    "Take it from us, the App looks and feels much more great without Ads.You can easily remove Ads anytime.", "You can remove Ads", "Remove Ads Now", "Not Now");
                    return purchase;
                }


            }
            return false;





        }

        /// <summary>
        /// Returns wether FullScreen ads are removed or not
        /// </summary>
        public bool IsFullScreenAdsPurchased()
        {
            return AppSettings.FullScreenAdsPurchased;
        }

        /// <summary>
        /// Writes the flag straight to AppSettings. AdController.AllAdsRemoved reads the same
        /// setting, so the next OnStart sees the change.
        /// </summary>
        public void PurchaseAllAds(bool purchased)
        {
            AppSettings.AllAdsPurchased = purchased;

        }

        public void PurchaseFullScreenAds(bool purchased)
        {
            AppSettings.FullScreenAdsPurchased = purchased;
        }

        /// <summary>
        /// Show Loaded interstial
        /// </summary>
        public async Task ShowIntersrtitial()
        {
            await InterstitialDroid.ShowAd();
        }
    }
}
