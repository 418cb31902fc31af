// Stand-in for Xamarin.Essentials.Connectivity: the stand-in device starts online; the host can
// take its network away and back.
namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>Internet while the device is online; the host sets None to take it offline.</summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }
}
