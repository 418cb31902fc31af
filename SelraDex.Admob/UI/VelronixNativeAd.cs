/*
 * Native ad content view that exposes an ad unit ID plus text and background colors read from the
 * app's PrimaryColor and BackgroundColor resources. The colors are read at construction and read
 * again whenever AdController raises ThemeHasChanged, after which the static UpdateNativeAdView
 * event fires so listeners can redraw. The static OnAppearing and OnDisappearing methods report
 * visibility to every AppearingStatusChanged subscriber.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SelraDex.Admob.UI
{
    public class VelronixNativeAd : ContentView
    {
        #region Constructors

        public VelronixNativeAd()
        {
            SetPlaceholderContent();

            // Subscribing to a static event keeps this instance reachable from AdController for as
            // long as the subscription exists.
            AdController.ThemeHasChanged += AdController_ThemeHasChanged;

            // Color.FromHex parses the resource's ToString() output, so the resource must hold a
            // hex color string such as #1E88E5.
            MyTextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            MyBackgroundColor = Color.FromHex(Application.Current.Resources["BackgroundColor"].ToString());


        }

        private void AdController_ThemeHasChanged(object sender, EventArgs e)
        {
            MyTextColor = Color.FromHex(Application.Current.Resources["PrimaryColor"].ToString());

            MyBackgroundColor = Color.FromHex(Application.Current.Resources["BackgroundColor"].ToString());
            
            // UpdateNativeAdView is static, so each instance that sees a theme change raises it
            // once, passing itself as the sender, and every subscriber hears each of those calls.
            UpdateNativeAdView?.Invoke(this, null);
        }

        #endregion
        #region Bindable Properties

        #region Ad Unit ID Properties

        public static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(VelronixNativeAd), string.Empty);
        public string AdUnitId
        {
            get => (string)GetValue(AdUnitIdProperty);
            set => SetValue(AdUnitIdProperty, value);
        }

        ColorTypeConverter converter = new ColorTypeConverter();
        public static readonly BindableProperty MyTextColorProperty = BindableProperty.Create(nameof(MyTextColor), typeof(Color), typeof(VelronixNativeAd), Color.White);
        public Color MyTextColor
        {
            get => (Color)GetValue(MyTextColorProperty);
            set => SetValue(MyTextColorProperty, value);
        }

        public static readonly BindableProperty MyBackgroundColorProperty = BindableProperty.Create(nameof(MyBackgroundColor), typeof(Color), typeof(VelronixNativeAd), Color.Black);
        public Color MyBackgroundColor
        {
            get => (Color)GetValue(MyBackgroundColorProperty);
            set => SetValue(MyBackgroundColorProperty, value);
        }

        #endregion

        #endregion
        #region Methods
        private void SetPlaceholderContent()
        {
            // An empty, top-aligned grid with zero padding becomes the initial Content.
            Grid placeholderGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness()
                {
                    Bottom = 0,
                    Left = 0,
                    Right = 0,
                    Top = 0
                }
            };
            //Content
            Content = placeholderGrid;
        }
        #endregion

        #region Events

        /// <summary>
        /// The argument is true for appearing and false for disappearing; the sender is always null
        /// because the event is static.
        /// </summary>
        public static event EventHandler<bool> AppearingStatusChanged;

        public static void OnAppearing()
        {
            AppearingStatusChanged?.Invoke(null,true);
        }

        public static void OnDisappearing()
        {
            AppearingStatusChanged?.Invoke(null, false);
        }

        public static event EventHandler UpdateNativeAdView;

        #endregion
    }
}
