// Stand-in for Xamarin.Essentials.Launcher: no app is installed on the stand-in device for
// twitter://, fb:// or instagram://, so nothing opens.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task<bool> TryOpenAsync(Uri uri) => Task.FromResult(false);
    }
}
