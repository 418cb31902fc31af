/*
 * Code-behind for a page whose content comes entirely from its compiled XAML, loaded by the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelraDex.Core.Shared.UI
{
#pragma warning disable XA0012
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherApps : ContentPage
    {
        public OtherApps()
        {
            InitializeComponent();
        }
    }
}
