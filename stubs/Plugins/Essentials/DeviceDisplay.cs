// Stand-in for Xamarin.Essentials.DeviceDisplay: a 1080 x 1920 portrait screen at density 2.75,
// which the host can turn (raising MainDisplayInfoChanged).
using System;

namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Portrait,
        Landscape
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
        }

        /// <summary>Width in pixels.</summary>
        public double Width { get; }

        /// <summary>Height in pixels.</summary>
        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }
    }

    public class DisplayInfoChangedEventArgs : EventArgs
    {
    }

    public static class DeviceDisplay
    {
        static DisplayInfo mainDisplayInfo = new DisplayInfo(1080, 1920, 2.75, DisplayOrientation.Portrait);

        /// <summary>The screen; the host sets a new one to turn it, which raises MainDisplayInfoChanged.</summary>
        public static DisplayInfo MainDisplayInfo
        {
            get => mainDisplayInfo;
            set
            {
                mainDisplayInfo = value;
                MainDisplayInfoChanged?.Invoke(null, new DisplayInfoChangedEventArgs());
            }
        }

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
    }
}
