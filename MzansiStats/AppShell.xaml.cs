/*
 * Application shell whose content InitializeComponent loads from its paired XAML.
 */
using Xamarin.Forms;

namespace MzansiStats
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
