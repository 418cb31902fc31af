namespace MzansiStats.Helper
{
    /// <summary>
    /// Ad unit ids (Google's published test ids) and the page-visit counter that paces the
    /// interstitial.
    /// </summary>
    public static class Common
    {
        public static string LatestInfoViewAdUnit = "ca-app-pub-3940256099942544/9214589741";
        public static string CasesViewAdUnit = "ca-app-pub-3940256099942544/9214589741";
        public static string DeathsViewAdUnit = "ca-app-pub-3940256099942544/9214589741";
        public static string AboutViewAdUnit = "ca-app-pub-3940256099942544/9214589741";
        public static string InterstitialUnitId = "ca-app-pub-3940256099942544/1033173712";

        /// <summary>
        /// Visits to the chart pages so far; each visit checks it before adding one.
        /// </summary>
        public static int AdShowCount = 0;
    }
}
