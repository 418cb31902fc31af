/*
 * Button subclass that adds no behaviour and only provides a separately named control type.
 */
using Xamarin.Forms;

namespace SelraDex.Core.Shared.UI
{
    public class VelronixButton : Button
    {
        public VelronixButton() : base()
        {

        }
    }
}
