/*
 * Static helpers over Xamarin.Essentials and plugins for app-wide device tasks: opening social
 * profiles, the clipboard, sharing, network status, store version checks and review prompts. A
 * debug flag set through Initialise decides the argument passed to review requests. The session
 * counter and rating flag are kept in Preferences, so they survive restarts. Several helpers catch
 * every exception and report success as a bool instead. The social openers go through OpenApp,
 * which falls back to the browser when no app handles the deep link.
 */
using Acr.UserDialogs;
using Plugin.LatestVersion;
using Plugin.StoreReview;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SelraDex.Core.Shared.Utility
{
    public static class Device
    {
        /// <summary>
        /// Stays false until Initialise is called, and ShowRatePopup reads it.
        /// </summary>
        public static bool IsDebugMode { get; private set; }

        static Device()
        {
            IsDebugMode = false;
        }

        public static void Initialise(bool isDebug)
        {
            IsDebugMode = isDebug;
        }


        /// <summary>
        /// Callers cannot await this launch. The id builds the app deep link, and the URL is used
        /// only if no app opens it.
        /// </summary>
        public static async void OpenTwitter(string twitterUserId, string TwitterUserUrl)
        {
            await OpenApp(new Uri("twitter://user?user_id=" + twitterUserId), TwitterUserUrl);
        }

        public static async void OpenInsta(string InstaUserId, string InstaUserUrl)
        {
            await OpenApp(new Uri("instagram://user?username=" + InstaUserId), InstaUserUrl);
        }

        public static async void OpenFbPage(string FbUserId, string FbUserUrl)
        {
            await OpenApp(new Uri("fb://page/" + FbUserId), FbUserUrl);
        }

        /// <summary>
        /// Returns false instead of throwing when the platform clipboard call fails.
        /// </summary>
        public static async Task<bool> CopyToClipBoard(string text)
        {
            try
            {
                await Clipboard.SetTextAsync(text);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stored under the "AppSessionCount" key and reads as 0 before the first write, so the
        /// count carries across app launches.
        /// </summary>
        public static long AppSessionCount
        {
            set
            {
                Preferences.Set("AppSessionCount", value);
            }
            get
            {
                return Preferences.Get("AppSessionCount", (long)0);
            }
        }

        public static void UpdateAppSession()
        {
            // Reads the stored value and writes it back plus one, so a stored 4 becomes 5.
            AppSessionCount++;
        }

        public static async void ChecklatestVersion()
        {
            if (CrossLatestVersion.IsSupported)
            {
                try
                {
                    // Version compares components numerically, so a latest "1.10" beats an
                    // installed "1.9". An unparsable string throws and is swallowed below, so no
                    // prompt appears.
                    Version latestVersion = new Version(await CrossLatestVersion.Current.GetLatestVersionNumber());
                    Version installedVersion = new Version(CrossLatestVersion.Current.InstalledVersionNumber);

                    if (latestVersion.CompareTo(installedVersion) > 0)
                    {
                        // The store opens only if the user picks "Update Now". Declining is not
                        // remembered, so the next call asks again.
                        if (await UserDialogs.Instance.ConfirmAsync("There's a new update for this app in the store that brings new features. Would you like to Update Now?", "New Version Available", "Update Now", "Not Now"))
                        {
                            await CrossLatestVersion.Current.OpenAppInStore();
                        }
                    }
                }
                catch
                {
                }
            }
        }

        public static async Task<bool> ShowRatePopup()
        {
            try
            {
                // True means a request was made, not that the user rated. False means the platform
                // is unsupported or the request threw.
                if (CrossStoreReview.IsSupported)
                {
                    // The debug flag is passed straight through as RequestReview's argument.
                    if (IsDebugMode)
                    {
                        await CrossStoreReview.Current.RequestReview(true);
                    }
                    else
                    {
                        await CrossStoreReview.Current.RequestReview(false);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        static bool UserHasRated
        {
            get
            {
                return Preferences.Get("UserHasRated", false);
            }
            set
            {
                Preferences.Set("UserHasRated", value);
            }
        }

        public static string AppVersion
        {
            get
            {
                return AppInfo.VersionString;
            }
        }

        public static async Task<bool> ShareText(string uri, string title)
        {
            try
            {
                var shareRequest = new ShareTextRequest
                {
                    Uri = uri,
                    Title = title
                };

                await Share.RequestAsync(shareRequest);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only full internet access counts, so local-only or constrained connections return false.
        /// </summary>
        public static bool IsNetworkConnected()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// The path is wrapped as given, and any exception while building or sending the share
        /// request yields false.
        /// </summary>
        public static async Task<bool> ShareFile(string FilePath, string title)
        {
            try
            {
                var shareRequest = new ShareFileRequest
                {
                    Title = title,
                    File = new ShareFile(FilePath)
                };

                await Share.RequestAsync(shareRequest);
                return true;
            }
            catch
            {
                return false;
            }
        }

        static async Task OpenApp(Uri uri, string link)
        {
            if (!await Launcher.TryOpenAsync(uri))
                await OpenBrowser(new Uri(link));
        }

        public static async Task OpenBrowser(Uri uri)
        {
            await Browser.OpenAsync(uri);
        }
    }
}
