// Stand-in for Plugin.LatestVersion: the store lists the installed version as the latest, unless
// a test's own call (SetLatestVersion) sets another.
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Plugin.LatestVersion
{
    public interface ILatestVersion
    {
        string InstalledVersionNumber { get; }

        Task<string> GetLatestVersionNumber();

        Task OpenAppInStore();
    }

    public static class CrossLatestVersion
    {
        public static bool IsSupported => true;

        public static ILatestVersion Current { get; } = new StandInLatestVersion();

        /// <summary>The version the store lists; null lists the installed one.</summary>
        internal static string LatestVersion { get; private set; }

        /// <summary>For tests: makes the store list this version (null: the installed one again).</summary>
        internal static void SetLatestVersion(string version)
        {
            LatestVersion = version;
        }
    }

    class StandInLatestVersion : ILatestVersion
    {
        public string InstalledVersionNumber => AppInfo.VersionString;

        public Task<string> GetLatestVersionNumber() =>
            Task.FromResult(CrossLatestVersion.LatestVersion ?? InstalledVersionNumber);

        public Task OpenAppInStore()
        {
            Console.WriteLine("Store: opened app page");
            return Task.CompletedTask;
        }
    }
}
