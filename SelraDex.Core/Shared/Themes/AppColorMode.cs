/*
 * Names the two colour modes the app can switch between.
 */
namespace SelraDex.Core.Shared.Themes
{
    public enum AppColorMode
    { 
        DarkMode,
        LightMode
    }
    
}
