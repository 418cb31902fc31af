// Stand-in for Xamarin.CommunityToolkit's IconTintColorEffect: the TintColor attached property,
// under the XML namespace http://xamarin.com/schemas/2020/toolkit. It keeps the colour and tints
// nothing.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]

namespace Xamarin.CommunityToolkit.Effects
{
    public static class IconTintColorEffect
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.CreateAttached("TintColor", typeof(Color), typeof(IconTintColorEffect), default(Color));
    }
}
