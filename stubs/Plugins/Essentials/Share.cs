// Stand-in for Xamarin.Essentials.Share: prints one line saying what was shared.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only Title and Uri exist here; Xamarin.Essentials ShareTextRequest also has Text and
    /// Subject.
    /// </summary>
    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Uri { get; set; }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        internal string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"Share: text \"{request.Title}\" {request.Uri}");
            return Task.CompletedTask;
        }

        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"Share: file \"{request.Title}\" {request.File?.FullPath}");
            return Task.CompletedTask;
        }
    }
}
