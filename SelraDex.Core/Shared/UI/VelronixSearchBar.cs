/*
 * SearchBar subclass that the Android renderer targets to clear its search plate background.
 */
using Xamarin.Forms;

namespace SelraDex.Core.Shared.UI
{
    public class VelronixSearchBar : SearchBar
    {
        public VelronixSearchBar() : base()
        {

        }
    }
}
