/*
 * Switches the app between a dark and a light theme. It swaps the theme resource dictionary in the
 * application's merged dictionaries and writes the matching color strings into the application
 * resources. Initialise reads the theme name stored in Preferences and applies dark when it
 * contains "Dark", light otherwise. It then replaces any CommonTheme with a fresh one.
 * SelectDarkMode and SelectLightTheme both apply and persist their theme, so CurrentTheme and the
 * stored name stay equal. Application.Current must exist before any method here runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Collections.Generic;
using System.Linq;

namespace SelraDex.Core.Shared.Themes
{
    public static class ThemeManager
    {
        private static string darkTheme = "DarkTheme";
        private static string lightTheme = "LightTheme";

        /// <summary>
        /// Stays empty until Initialise or one of the Select methods runs.
        /// </summary>
        public static string CurrentTheme { get; private set; } = "";
        public static string SavedTheme
        {
            // Yields an empty string when nothing has been saved, which Initialise treats as
            // light.
            get => Preferences.Get("SavedTheme", "");
            set => Preferences.Set("SavedTheme", value);
        }

        public static void Initialise()
        {
            try
            {
                CurrentTheme = SavedTheme;
            }
            catch (Exception)
            {
                // If reading the preference throws, the light theme is used.
                CurrentTheme = lightTheme;
            }

            // The match is case-sensitive, so an empty or unknown saved name selects light. Either
            // branch also saves the name again.
            if(CurrentTheme.Contains("Dark"))
                SelectDarkMode();
            else
                SelectLightTheme();

            // Replacing rather than only adding keeps repeated Initialise calls from stacking
            // extra CommonTheme dictionaries.
            if (Application.Current.Resources.MergedDictionaries.Any(d => d is CommonTheme))
                Application.Current.Resources.MergedDictionaries.Remove(Application.Current.Resources.MergedDictionaries.First(d => d is CommonTheme));
            Application.Current.Resources.MergedDictionaries.Add(new CommonTheme());
        }

        public static void SelectDarkMode()
        {
            SelectTheme(darkTheme);
            SaveTheme(darkTheme);
        }
        public static void SelectLightTheme()
        {
            SelectTheme(lightTheme);
            SaveTheme(lightTheme);
        }
        private static void SaveTheme(string _themeName)
        {
            CurrentTheme = _themeName;
            SavedTheme = _themeName;
        }
        public static bool IsDarkMode()
        {
            // Also true when only the saved preference says dark, for example before Initialise
            // has set CurrentTheme.
            return CurrentTheme.Contains("Dark") || SavedTheme.Contains("Dark");
        }
        /// <summary>
        /// Both branches overwrite the same six resource keys, so anything bound to them
        /// dynamically picks up the new mode.
        /// </summary>
        private static void UpdateColors(AppColorMode colorMode)
        {
            if (colorMode == AppColorMode.DarkMode)
            {
                Application.Current.Resources["BackgroundColor"] = ModeColors.DarkBackgroundColor;
                Application.Current.Resources["PrimaryColor"] = ModeColors.DarkPrimaryColor;
                Application.Current.Resources["SecondaryColor"] = ModeColors.DarkSecondaryColor;
                Application.Current.Resources["InteractiveColor"] = ModeColors.DarkInteractiveColor;
                Application.Current.Resources["DisabledColor"] = ModeColors.DarkDisabledColor;
                Application.Current.Resources["ErrorColor"] = ModeColors.DarkErrorColor;
            }
            else
            {
                Application.Current.Resources["BackgroundColor"] = ModeColors.LightBackgroundColor;
                Application.Current.Resources["PrimaryColor"] = ModeColors.LightPrimaryColor;
                Application.Current.Resources["SecondaryColor"] = ModeColors.LightSecondaryColor;
                Application.Current.Resources["InteractiveColor"] = ModeColors.LightInteractiveColor;
                Application.Current.Resources["DisabledColor"] = ModeColors.LightDisabledColor;
                Application.Current.Resources["ErrorColor"] = ModeColors.LightErrorColor;
            }
        }
        private static void SelectTheme(string _themeName)
        {
            // Removes at most one theme dictionary, a DarkTheme if present and otherwise a
            // LightTheme, so the old theme is not left beside the new one.
            if (Application.Current.Resources.MergedDictionaries.Any(d => d is DarkTheme))
                Application.Current.Resources.MergedDictionaries.Remove(Application.Current.Resources.MergedDictionaries.First(d => d is DarkTheme));
            else if (Application.Current.Resources.MergedDictionaries.Any(d => d is LightTheme))
                Application.Current.Resources.MergedDictionaries.Remove(Application.Current.Resources.MergedDictionaries.First(d => d is LightTheme));

            // A name containing neither "Dark" nor "Light" would only remove the old dictionary
            // and leave the colors unchanged.
            if (_themeName.Contains("Dark"))
            {
                Application.Current.Resources.MergedDictionaries.Add(new DarkTheme());
                UpdateColors(AppColorMode.DarkMode);
            }
            else if (_themeName.Contains("Light"))
            {
                Application.Current.Resources.MergedDictionaries.Add(new LightTheme());
                UpdateColors(AppColorMode.LightMode);
            }
        }
    }
}
