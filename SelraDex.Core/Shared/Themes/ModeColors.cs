/*
 * Supplies hex color strings for the dark and light modes. ThemeManager copies them into the
 * application resources under keys such as BackgroundColor when a theme is applied. The properties
 * are settable, so a changed value only shows after the next theme selection.
 */
using Xamarin.Forms;

namespace SelraDex.Core.Shared.Themes
{
    /// <summary>
    /// Holds the list of colors that can be used for each mode - Light, Dark
    /// </summary>
    public static class ModeColors
    {
        public static string DarkBackgroundColor { get; set; } = "#243447";
        public static string DarkPrimaryColor { get; set; } = "#BDBDBD";
        /// <summary>
        /// Framework colors are converted with ToHex so every entry is stored as a string, like the
        /// literal values.
        /// </summary>
        public static string DarkSecondaryColor { get; set; } = Color.Gray.ToHex();
        public static string DarkInteractiveColor { get; set; } = "#c51f5d";
        public static string DarkDisabledColor { get; set; } = Color.LightGray.ToHex();
        public static string DarkErrorColor { get; set; } = Color.Orange.ToHex();
        
        public static string LightBackgroundColor { get; set; } = "#DEE4E7";
        public static string LightPrimaryColor { get; set; } = "#243447";
        public static string LightSecondaryColor { get; set; } = Color.Gray.ToHex();
        public static string LightInteractiveColor { get; set; } = Color.Green.ToHex();
        public static string LightDisabledColor { get; set; } = Color.LightGray.ToHex();
        public static string LightErrorColor { get; set; } = Color.Red.ToHex();
    }
}
