/*
 * Cross-platform banner view whose only state is the ad unit ID; a platform renderer reads that
 * value to build, size and load the real banner.
 */
using Xamarin.Forms;

namespace SelraDex.Admob.UI
{
    public class BannerAd : View
    {
        public BannerAd()
        {

        }


        #region Bindable Properties

        public static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(BannerAd), string.Empty);
        public string AdUnitId
        {
            get => (string)GetValue(AdUnitIdProperty);
            set => SetValue(AdUnitIdProperty, value);
        }

        #endregion
    }
}
