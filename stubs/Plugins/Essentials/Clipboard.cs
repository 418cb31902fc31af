// Stand-in for Xamarin.Essentials.Clipboard: keeps the copied text in memory.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        /// <summary>The last text copied.</summary>
        internal static string Text { get; private set; }

        public static Task SetTextAsync(string text)
        {
            Text = text;
            return Task.CompletedTask;
        }
    }
}
