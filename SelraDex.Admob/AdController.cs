/*
 * Holds process-wide ad state in static members: unit ids that callers set, purchase codes, and a
 * paused flag. OnSleep and OnResume set AppPaused and then raise AppPauseStateChanged. The handler
 * registered in the static constructor writes the same value back, so subscribers always see the
 * flag already updated. The two ad-removed properties are not cached: each read goes through
 * AppSettings, so they reflect whatever AppSettings currently returns.
 */
using System;
using System.Timers;
using SelraDex.Admob.Settings;

namespace SelraDex.Admob
{
    public static class AdController
    {
        public const string DebugLogTag = "SelraDexAdmob";

        public static event EventHandler ThemeHasChanged;
        public static event EventHandler<bool> AppPauseStateChanged;

        public static string AndroidTestDeviceId { get; set; }
        public static string AndroidNativeUnitId { get; set; }
        public static string AndroidInterstitialUnitId { get; set; }
        public static string AndroidNativeUnitTestId { get; set; }
        public static string IosInterstitialUnitId { get; set; }
        public static string IosInterstitialTestUnitId { get; set; }
        public static string iOSBannerTestId { get; set; }
        public static bool IsDebugMode { get; set; }

        /// <summary>
        /// Runs before any member is first used, so the test ids, the false flags and the empty
        /// purchase codes are in place before any caller assigns its own values.
        /// </summary>
        static AdController()
        {
            AndroidTestDeviceId = "";
            iOSBannerTestId = "";
            iOSBannerTestId = "ca-app-pub-3940256099942544/2934735716";
            AndroidNativeUnitTestId = "ca-app-pub-3940256099942544/2247696110";
            IosInterstitialTestUnitId = "ca-app-pub-3940256099942544/4411468910";

            AppPaused = false;
            IsDebugMode = false;
            AppPauseStateChanged += AdController_AppPauseStateChanged;

            AllAdsStorePurchaseCode = "";
            FullscreenAdsStorePurchaseCode = "";
        }

        private static void AdController_AppPauseStateChanged(object sender, bool e)
        {
            AppPaused = e;
        }

        /// <summary>
        /// Raises ThemeHasChanged with a null sender and null arguments, so handlers must not read
        /// either one.
        /// </summary>
        public static void ThemeChanged()
        {
            ThemeHasChanged?.Invoke(null, null);
        }

        public static void OnSleep()
        {
            AppPaused = true;
            AppPauseStateChanged?.Invoke(null, AppPaused);
        }

        public static void OnResume()
        {
            AppPaused = false;
            AppPauseStateChanged?.Invoke(null, AppPaused);
        }

        /// <summary>
        /// Only stores the two codes. Nothing here validates them or changes the purchased flags,
        /// which live in AppSettings.
        /// </summary>
        public static void SetAdsPurchaseCodes(string allads, string fullscreenads)
        {
            AllAdsStorePurchaseCode = allads;
            FullscreenAdsStorePurchaseCode = fullscreenads;
        }

        public static bool AllAdsRemoved
        {
            get
            {
                return AppSettings.AllAdsPurchased;
            }
        }


        public static bool FullScreenAdsRemoved
        {
            get
            {
                return AppSettings.FullScreenAdsPurchased;
            }
        }

        public static bool AppPaused { get; private set; }


        public static string AllAdsStorePurchaseCode { get; private set; }
        public static string FullscreenAdsStorePurchaseCode { get; private set; }
    }
}
