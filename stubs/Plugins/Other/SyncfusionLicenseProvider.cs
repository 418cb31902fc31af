// Stand-in for Syncfusion.Licensing.SyncfusionLicenseProvider: validates no key; the stand-in is
// never licensed.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
