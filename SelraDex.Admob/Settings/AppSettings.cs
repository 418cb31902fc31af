/*
 * Keeps two ad-removal purchase flags in device preferences, each stored under its own property
 * name and read as false until first set.
 */
using Xamarin.Essentials;
using Application = Xamarin.Forms.Application;

namespace SelraDex.Admob.Settings
{
    public static class AppSettings
    {
        public static bool AllAdsPurchased
        {
            // The key comes from nameof, so renaming this property would make any previously
            // stored flag read as false.
            get => Preferences.Get(nameof(AllAdsPurchased), false);
            set => Preferences.Set(nameof(AllAdsPurchased), value);
        }


        public static bool FullScreenAdsPurchased
        {
            get => Preferences.Get(nameof(FullScreenAdsPurchased), false);
            set
            {
                Preferences.Set(nameof(FullScreenAdsPurchased), value);
            }
        }
    }
}
