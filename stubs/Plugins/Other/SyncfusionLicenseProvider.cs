// Stand-in for Syncfusion.Licensing.SyncfusionLicenseProvider: keeps the key and validates none;
// the stand-in is never licensed.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>The last key registered; it unlocks nothing.</summary>
        internal static string RegisteredKey { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            RegisteredKey = licenseKey;
        }
    }
}
