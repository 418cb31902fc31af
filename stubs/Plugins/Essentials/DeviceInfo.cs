// Stand-in for Xamarin.Essentials.DeviceInfo: describes the stand-in device (an Android 11 phone).
using System;

namespace Xamarin.Essentials
{
    public enum DevicePlatform
    {
        Android
    }

    public static class DeviceInfo
    {
        public static Version Version { get; } = new Version(11, 0);

        public static string Manufacturer => "Stand-in";

        public static string Model => "Phone";

        public static DevicePlatform Platform => DevicePlatform.Android;
    }
}
