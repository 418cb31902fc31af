/*
 * Code-behind for a reusable content view whose layout is loaded from its compiled XAML when it is
 * constructed.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraDex.Core.Shared.UI
{
#pragma warning disable XA0012
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FollowSocialMedia : ContentView
    {
        public FollowSocialMedia()
        {
            InitializeComponent();
        }
    }
}
