// Stand-in for Xamarin.Essentials.Browser: prints one line saying what was opened.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"Browser: opened {uri.OriginalString}");
            return Task.CompletedTask;
        }
    }
}
