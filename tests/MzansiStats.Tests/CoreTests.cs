/*
 * Exercises the core library through the Phone helper: theme dictionaries and the saved colour
 * mode, analytics and crash logging, the feedback form writing to Firestore, the Firestore
 * helpers, device helpers, the rate prompt and version check, in-app purchases, the saved list,
 * time spans, the timer, dialogs and custom controls. The DEVICE_DATA_DIR variable chooses where
 * device data is kept. A test saves and restores it to act out a restart that keeps stored data,
 * or points it below a file so that writes fail. Captured output is compared line by line or
 * searched for marker text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Plugin.Firebase.Common;
using Plugin.Firebase.Firestore;
using Plugin.InAppBilling;
using Plugin.LatestVersion;
using SelraDex.Core;
using SelraDex.Core.Shared.Helper;
using SelraDex.Core.Shared.IAP;
using SelraDex.Core.Shared.Server;
using SelraDex.Core.Shared.Themes;
using SelraDex.Core.Shared.UI;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using AndroidPlatform = Xamarin.Forms.Platform.Android.Platform;
using SearchRenderer = Xamarin.Forms.Platform.Android.ViewRenderer<Xamarin.Forms.SearchBar, Android.Widget.SearchView>;
using Device = SelraDex.Core.Shared.Utility.Device;
using Timer = SelraDex.Core.Shared.Helper.Timer;

namespace MzansiStats.Tests
{
    /// <summary>
    /// A Firestore document type whose attributes map each property to a field name; the Firestore
    /// test reads LatestTime back as the cut-off for newer documents.
    /// </summary>
    public class CoreScore : IFirestoreObject
    {
        [FirestoreProperty("Name")] public string Name { get; set; }
        [FirestoreProperty("Points")] public long Points { get; set; }
        [FirestoreProperty("LatestTime")] public DateTimeOffset LatestTime { get; set; }
    }

    /// <summary>The SelraDex.Core library (issue 2): one test a job, then the rules they rest on.</summary>
    public class CoreTests
    {
        /// <summary>
        /// Read from CrossCore.Current on each access.
        /// </summary>
        static ICore Core => CrossCore.Current;

        /// <summary>
        /// Setting this chooses the data folder used by every following call that reads or writes
        /// device data.
        /// </summary>
        static string DataDir
        {
            get => Environment.GetEnvironmentVariable("DEVICE_DATA_DIR");
            set => Environment.SetEnvironmentVariable("DEVICE_DATA_DIR", value);
        }

        /// <summary>Runs the action with a device data folder that cannot be written.</summary>
        static string Unwritable(Func<string> action)
        {
            // A directory cannot be created below a regular file, so every write under the data
            // folder fails while it points there.
            var file = Path.Combine(Phone.NewFolder(), "file");
            File.WriteAllText(file, "");
            DataDir = Path.Combine(file, "device");
            try
            {
                return action();
            }
            finally
            {
                // Afterwards the folder is a new one and not the earlier one, so anything written
                // before the call is no longer visible.
                DataDir = Phone.NewFolder();
            }
        }

        /// <summary>
        /// Splits output into lines, drops empty ones and trims a trailing carriage return, so LF
        /// and CRLF output compare alike.
        /// </summary>
        static IEnumerable<string> Lines(string output) => output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r'));

        /// <summary>
        /// Counts the merged dictionaries of type T, which shows whether a theme is merged exactly
        /// once or not at all.
        /// </summary>
        static int Count<T>() => Application.Current.Resources.MergedDictionaries.OfType<T>().Count();

        static FeedbackView ShowFeedback()
        {
            var view = new FeedbackView();
            // The view is placed on a shown page so its handlers run as they would in the app.
            Phone.Show(new ContentPage { Content = view });
            return view;
        }

        static string Click(ImageButton button) => Phone.Capture(() => ((IButtonController)button).SendClicked());

        [Fact]
        public void ThemeAppliedSwappedAndKeptAcrossRestart()
        {
            var label = new Label { Text = "x" };
            Phone.Show(new ContentPage { Content = label });
            // The folder is saved before Initialise stores the mode and put back after the next
            // Show, which acts out a restart with kept data.
            var device = DataDir;
            Core.Initialise();
            // A first Initialise merges the light and common themes, leaves out the dark one and
            // counts one session.
            Assert.Equal((1, 1, 0), (Count<LightTheme>(), Count<CommonTheme>(), Count<DarkTheme>()));
            Assert.Equal(AppColorMode.LightMode, Core.GetAppColorMode());
            Assert.Equal(1, Device.AppSessionCount);

            // Switching to dark swaps the light dictionary for the dark one; the label's colour
            // changes without being set, so it follows the resource.
            Core.SelectMode(AppColorMode.DarkMode);
            Assert.Equal((0, 1), (Count<LightTheme>(), Count<DarkTheme>()));
            Assert.Equal(ModeColors.DarkBackgroundColor, Application.Current.Resources["BackgroundColor"]);
            Assert.Equal(Color.FromHex(ModeColors.DarkPrimaryColor), label.TextColor);
            Assert.Equal(AppColorMode.DarkMode, Core.GetAppColorMode());

            Phone.Show(new ContentPage());
            DataDir = device;
            // After the restart the stored dark mode is applied again, and the session count, kept
            // in stored data, rises to 2.
            Core.Initialise();
            Assert.Equal((0, 1), (Count<LightTheme>(), Count<DarkTheme>()));
            Assert.Equal(AppColorMode.DarkMode, Core.GetAppColorMode());
            Assert.Equal(2, Device.AppSessionCount);

            // Another Initialise, then a repeated dark selection and a switch to light, leaves
            // exactly one light and one common dictionary and no dark one.
            Core.Initialise();
            Core.SelectMode(AppColorMode.DarkMode);
            Core.SelectMode(AppColorMode.LightMode);
            Assert.Equal((1, 1, 0), (Count<LightTheme>(), Count<CommonTheme>(), Count<DarkTheme>()));
            Assert.Equal(AppColorMode.LightMode, Core.GetAppColorMode());
        }

        [Fact]
        public void AnalyticsAndCrashesReachFirebaseAndNullValuesDropTheEvent()
        {
            Phone.Boot();
            var output = Phone.Capture(() =>
            {
                Core.TrackEvent("app opened");
                Core.TrackEvent("buy item", "price", 12);
                // Parameters are logged as key=value in insertion order.
                Core.TrackEvent("share done", new Dictionary<string, object> { ["where"] = "twitter", ["count"] = 2 });
                Core.TrackScreen("Main Page");
                Core.TrackCrash(new InvalidOperationException("boom"));
                Core.TrackCrashLog("chart failed");
                // A null parameter value, a null value in a dictionary and a null event name each
                // drop their event and write one debug line.
                Core.TrackEvent("a", "price", null);
                Core.TrackEvent("b", new Dictionary<string, object> { ["ok"] = 1, ["bad"] = null });
                Core.TrackEvent(null);
                // An empty dictionary still logs the event, with no parameters.
                Core.TrackEvent("c", new Dictionary<string, object>());
            });
            var dropped = "D/SelraDexCore: could not log event";
            // Spaces in event and screen names become underscores; a screen is logged as
            // screen_view with the same name as both screen_name and screen_class.
            Assert.Equal(new[]
            {
                "I/FirebaseAnalytics: event app_opened",
                "I/FirebaseAnalytics: event buy_item price=12",
                "I/FirebaseAnalytics: event share_done where=twitter count=2",
                "I/FirebaseAnalytics: event screen_view screen_name=Main_Page screen_class=Main_Page",
                "I/FirebaseCrashlytics: exception System.InvalidOperationException: boom",
                "I/FirebaseCrashlytics: log chart failed",
                dropped, dropped, dropped,
                "I/FirebaseAnalytics: event c",
            }, Lines(output));
        }

        [Fact]
        public void FeedbackShowsSendWhenCompleteStoresToastsAndResets()
        {
            var view = ShowFeedback();
            var send = view.FindByName<ImageButton>("SendButton");
            var issue = view.FindByName<CheckBox>("IssueCheck");
            var otherRow = (Grid)view.FindByName<CheckBox>("OtherCheck").Parent;
            var comment = view.FindByName<Entry>("EntryComment");
            var contact = view.FindByName<Entry>("EntryContactUs");
            comment.Text = "Slow";
            // A comment alone does not show Send while no message type is checked, but the contact
            // entry is visible.
            Assert.Equal((false, true), (send.IsVisible, contact.IsVisible));
            issue.IsChecked = true;
            // Checking a type with a comment present shows Send and hides the "Other" row.
            Assert.Equal((true, false), (send.IsVisible, otherRow.IsVisible));
            comment.Text = "";
            Assert.Equal((false, false), (send.IsVisible, contact.IsVisible));
            comment.Text = "Charts load slowly";
            contact.Text = "me@example.com";
            Assert.True(send.IsVisible);
            // One second is taken off to allow for clock granularity when checking the stored
            // time.
            var before = DateTimeOffset.UtcNow.AddSeconds(-1);

            Assert.Contains("Toast: Message Sent Successfully", Click(send));
            // Sending stores exactly one Feedback document holding the app, version, OS and device
            // details, the message, the contact and the checked type.
            var stored = Assert.Single(Connect.GetAlldocumentsServer<Feedback>("Feedback").Result);
            Assert.Equal(
                ("Mzansi Stats", "1.0", "11.0", "Stand-in Phone Android", "Charts load slowly", "me@example.com", "Issue"),
                (stored.AppName, stored.AppVersion, stored.OSVersion, stored.DeviceInfo, stored.Message, stored.ContactInfo, stored.MessageType));
            Assert.InRange(stored.LatestTime, before, DateTimeOffset.UtcNow);
            // After a successful send the form resets: type unchecked, comment empty, Send hidden
            // and the "Other" row shown again.
            Assert.Equal((false, "", false, true), (issue.IsChecked, comment.Text, send.IsVisible, otherRow.IsVisible));
        }

        [Fact]
        public void FeedbackWhenTheStoreFailsAlertsAndKeepsTheForm()
        {
            var view = ShowFeedback();
            var send = view.FindByName<ImageButton>("SendButton");
            view.FindByName<CheckBox>("IssueCheck").IsChecked = true;
            view.FindByName<Entry>("EntryComment").Text = "Lost";
            // The Firestore write fails in an unwritable data folder, so the user gets an alert
            // with no toast and keeps what they typed.
            var output = Unwritable(() => Click(send));
            Assert.Contains("Alert: Message not Sent:", output);
            Assert.DoesNotContain("Toast:", output);
            Assert.Equal((true, "Lost"), (send.IsVisible, view.FindByName<Entry>("EntryComment").Text));
        }

        [Fact]
        public void FirestoreAddsUpdatesIncrementsAndReads()
        {
            Phone.Boot();
            var auto = Connect.AddDocumentToCollectionAutoId("Scores", new CoreScore { Name = "auto", Points = 1 }).Result;
            // Generated document ids are 20 characters long.
            Assert.Equal(20, auto.Length);
            Connect.AddDocumentToCollectionCustomId("Scores", "given", new CoreScore { Name = "given", Points = 5 }).Wait();
            Connect.UpdateDocument("Scores", "given", new { Name = "renamed" }).Wait();
            // The update changes only Name, and the increment adds 3 to the stored 5, giving the 8
            // read back below.
            Connect.WriteIncreament<CoreScore>("Scores", "given", "Points", 3).Wait();
            // The dictionary overload adds 10 to the auto document's 1, giving 11, which the cache
            // also returns.
            Connect.WriteIncreament("Scores", auto, new Dictionary<string, long> { ["Points"] = 10 }).Wait();

            var given = Connect.GetDocumentServer<CoreScore>("Scores", "given").Result;
            Assert.Equal(("renamed", 8L), (given.Name, given.Points));
            Assert.Equal(11, Connect.GetDocumentCache<CoreScore>("Scores", auto).Result.Points);
            var cache = Connect.GetAlldocumentsCache<CoreScore>("Scores").Result;
            Assert.Equal((2, 2), (cache.Count, Connect.GetAlldocumentsServer<CoreScore>("Scores").Result.Count));
            var byIds = Connect.GetDocumentsWithIdsServer<CoreScore>("Scores", new List<string> { auto, "given" }).Result;
            // Documents come back in the order their ids were given.
            Assert.Equal(new[] { "auto", "renamed" }, byIds.Select(s => s.Name));

            // The short pause makes the next update's LatestTime later than the given document's,
            // so only the updated document passes the cut-off.
            Thread.Sleep(20);
            Connect.UpdateDocument("Scores", auto, "Name", "newer").Wait();
            var newer = Connect.GetAllLatestdocumentsServer<CoreScore>("Scores", given.LatestTime).Result;
            Assert.Equal("newer", Assert.Single(newer).Name);

            // A write that fails, on a missing document or an unwritable store, reaches the caller.
            Assert.ThrowsAny<Exception>(() => Connect.UpdateDocument("Scores", "missing", "Name", "x").Wait());
            Assert.ThrowsAny<Exception>(() => Connect.WriteIncreament<CoreScore>("Scores", "missing", "Points", 1).Wait());
            Assert.ThrowsAny<Exception>(() => Connect.WriteIncreament("Scores", "missing", new Dictionary<string, long> { ["Points"] = 1 }).Wait());
            Unwritable(() =>
            {
                Assert.ThrowsAny<Exception>(() => Connect.AddDocumentToCollectionCustomId("Scores", "given", new CoreScore()).Wait());
                Assert.ThrowsAny<Exception>(() => Connect.UpdateDocument("Scores", "given", new { Name = "lost" }).Wait());
                // Unwritable takes a Func<string>, so the lambda returns an empty string.
                return "";
            });
        }

        [Fact]
        public void DeviceHelpersCountRateShareOpenCopyAndReportNetwork()
        {
            Phone.Boot();
            Device.UpdateAppSession();
            Device.UpdateAppSession();
            // Boot starts the count at zero, so two updates give 2.
            Assert.Equal(2, Device.AppSessionCount);
            Assert.Equal("1.0", Device.AppVersion);
            // Each helper writes one line; the social helpers end by opening the web address they
            // were given in the browser.
            var output = Phone.Capture(() =>
            {
                Assert.True(Device.ShowRatePopup().Result);
                Assert.True(Device.ShareText("https://m.za", "Stats").Result);
                Assert.True(Device.ShareFile("/d/c.csv", "Cases").Result);
                Device.OpenTwitter("42", "https://twitter.com/v");
                Device.OpenInsta("velronix", "https://instagram.com/v");
                Device.OpenFbPage("7", "https://facebook.com/v");
                Device.OpenBrowser(new Uri("https://sa.za")).Wait();
                // Copying writes no output line; its effect is checked on Clipboard.Text below.
                Assert.True(Device.CopyToClipBoard("GP 1200").Result);
            });
            Assert.Equal(new[]
            {
                "Store: review requested (test mode: False)",
                "Share: text \"Stats\" https://m.za",
                "Share: file \"Cases\" /d/c.csv",
                "Browser: opened https://twitter.com/v",
                "Browser: opened https://instagram.com/v",
                "Browser: opened https://facebook.com/v",
                "Browser: opened https://sa.za",
            }, Lines(output));
            Assert.Equal("GP 1200", Clipboard.Text);

            Connectivity.NetworkAccess = NetworkAccess.None;
            var offline = Device.IsNetworkConnected();
            // Network access is restored before the assertion so a failing assertion cannot leave
            // later tests offline.
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Assert.Equal((false, true), (offline, Device.IsNetworkConnected()));
        }

        [Fact]
        public void OnStartShowsTheRatePromptOnSessionsThreeSixAndNineOnly()
        {
            Phone.Boot();
            // With no latest version set, OnStart adds no update prompt to the output.
            CrossLatestVersion.SetLatestVersion(null);
            var rated = new List<long>();
            for (long session = 0; session <= 10; session++)
            {
                Device.AppSessionCount = session;
                if (Phone.Capture(AppInstance.OnStart).Contains("review requested")) rated.Add(session);
            }
            // Of sessions 0 to 10, the review is requested only at 3, 6 and 9; session 0 gets none
            // even though it is a multiple of three.
            Assert.Equal(new long[] { 3, 6, 9 }, rated);
        }

        [Fact]
        public void VersionCheckOpensTheStoreOnlyForANewerVersionAndUpdateNow()
        {
            Phone.Boot();
            try
            {
                CrossLatestVersion.SetLatestVersion("9.9");
                // Version 9.9 is newer than the app's 1.0, so a confirm dialog appears and "Update
                // Now" opens the store page.
                var output = Phone.Capture(Device.ChecklatestVersion, "Update Now");
                Assert.Contains("Confirm: New Version Available:", output);
                Assert.Contains("Store: opened app page", output);
                Assert.DoesNotContain("Store:", Phone.Capture(Device.ChecklatestVersion, "Not Now"));
                foreach (var latest in new[] { null, "x" })
                {
                    // A missing or unparsable latest version produces no output at all.
                    CrossLatestVersion.SetLatestVersion(latest);
                    Assert.Equal("", Phone.Capture(Device.ChecklatestVersion, "Update Now"));
                }
            }
            finally
            {
                CrossLatestVersion.SetLatestVersion(null);
            }
        }

        [Fact]
        public void PurchasesAgainstTheUnpaidStoreAndWhenTheStoreIsSet()
        {
            Phone.Boot();
            InAppBillingStore.Clear();
            var output = Phone.Capture(() => Assert.Equal(PurchasedStatus.Unknown, Purchases.Purchase("coffee").Result));
            // With an empty store the purchase is Unknown and the alert carries the store's
            // ItemUnavailable reason.
            Assert.Contains("Alert: Purchase Unsuccessful: A purchase could not be completed.\nItemUnavailable", output);
            Assert.False(Purchases.WasItemPurchased("coffee").Result);
            Assert.False(Purchases.IsSubscribed("monthly").Result);
            Assert.Equal("", Purchases.GetPurchaseItemPrice("coffee").Result);

            InAppBillingStore.ListProduct("coffee", "R 15.00", "ZAR");
            InAppBillingStore.ListProduct("monthly", "R 30.00", "ZAR");
            // A listed price is returned as the price and currency code joined by a space.
            Assert.Equal("R 15.00 ZAR", Purchases.GetPurchaseItemPrice("coffee").Result);
            Assert.Equal("R 30.00 ZAR", Purchases.GetSubscriptionItemPrice("monthly").Result);

            var bought = InAppBillingStore.RecordPurchase("coffee", ItemType.InAppPurchase, PurchaseState.Purchased);
            output = Phone.Capture(() => Assert.Equal(PurchasedStatus.Purchased, Purchases.Purchase("coffee").Result));
            Assert.Contains("Alert: Purchase Success:", output);
            Assert.True(Purchases.WasItemPurchased("coffee").Result);
            var consumed = Purchases.PurchaseConsumable("coffee").Result;
            // Consuming returns the id of the recorded purchase, after which the item is no longer
            // purchased.
            Assert.Equal((true, PurchasedStatus.Purchased, bought.Id), (consumed.PurchaseStatus, consumed.PurchaseState, consumed.PurchaseId));
            Assert.False(Purchases.WasItemPurchased("coffee").Result);

            InAppBillingStore.RecordPurchase("monthly", ItemType.Subscription, PurchaseState.Purchased, true);
            Assert.True(Purchases.Subscribe("monthly").Result.PurchaseStatus);
            Assert.True(Purchases.IsSubscribed("monthly").Result);
            // Empties the store so later tests start without these purchases.
            InAppBillingStore.Clear();
        }

        [Fact]
        public void PurchaseStatesAndUnpaidSubscriptionMapToTheirOutcomes()
        {
            Phone.Boot();
            InAppBillingStore.Clear();
            var states = new[] { PurchaseState.PaymentPending, PurchaseState.Purchasing, PurchaseState.Restored, PurchaseState.Failed };
            // Select is lazy, so each state is recorded just before its own Purchase call, while
            // Assert.Equal walks the results.
            var results = states.Select(state =>
            {
                InAppBillingStore.RecordPurchase("tip", ItemType.InAppPurchase, state);
                return Purchases.Purchase("tip").Result;
            });
            // Purchase maps PaymentPending to Pending, Purchasing to Unknown, Restored to
            // Purchased and Failed to Failed.
            Assert.Equal(new[] { PurchasedStatus.Pending, PurchasedStatus.Unknown, PurchasedStatus.Purchased, PurchasedStatus.Failed }, results);

            InAppBillingStore.ListProduct("yearly", "R 300.00", "ZAR");
            var info = Purchases.Subscribe("yearly").Result;
            InAppBillingStore.Clear();
            // A listed subscription with no recorded purchase fails with the PaymentInvalid error.
            Assert.Equal((false, "PaymentInvalid"), (info.PurchaseStatus, info.ErrorMessage));
        }

        [Fact]
        public void SavedListSurvivesRestartAndEmptiesTimingWrapsAndTimerFiresOnce()
        {
            Phone.Boot();
            var device = DataDir;
            JsonSerialize.SavedList = new List<string> { "GP", "WC" };
            // The list is stored in the data folder: a new boot changes folders and shows it
            // empty, and restoring the folder brings it back.
            Phone.Boot();
            Assert.Empty(JsonSerialize.SavedList);
            DataDir = device;
            Assert.Equal(new[] { "GP", "WC" }, JsonSerialize.SavedList);
            JsonSerialize.DeleteSavedList();
            Assert.Empty(JsonSerialize.SavedList);
            JsonSerialize.SavedList = null;
            // Assigning null reads back as an empty list, not null.
            Assert.Empty(JsonSerialize.SavedList);

            long Between(int from, int to) => Timing.GetTimeBetween(TimeSpan.FromHours(from), TimeSpan.FromHours(to));
            // Results are in milliseconds and wrap past midnight: 01:00 to 23:00 is 22 hours,
            // 79,200,000; 23:00 to 01:00 is 2 hours, 7,200,000; equal times give 0.
            Assert.Equal((79_200_000L, 7_200_000L, 0L), (Between(1, 23), Between(23, 1), Between(8, 8)));

            int fired = 0;
            var timer = new Timer(0, 0, 30);
            // The handler may run off the test thread, so the count is changed and read with
            // Interlocked and Volatile.
            timer.Elapsed += (s, e) => Interlocked.Increment(ref fired);
            timer.start();
            Assert.True(timer.IsRunning);
            SpinWait.SpinUntil(() => Volatile.Read(ref fired) > 0, 3000);
            // Waits up to three seconds for the first tick, then 150 ms more, to show the timer
            // fired once and stopped.
            Thread.Sleep(150);
            Assert.Equal((1, false), (fired, timer.IsRunning));
        }

        [Fact]
        public void BothLibrariesDialogsTellACancelledPromptAndListTheActionSheetsButtons()
        {
            Phone.Boot();
            var prompts = new Func<System.Threading.Tasks.Task<string>>[]
            {
                () => UserDiologs.PromptMessage("Name", "Your name?", "name"),
                () => SelraDex.Admob.Helper.UserDiologs.PromptMessage("Name", "Your name?", "name"),
            };
            foreach (var prompt in prompts)
            {
                // The cancelled result starts as an empty string so a null from the prompt is told
                // apart from an unset value.
                string sent = null, cancelled = "";
                // The prompt is answered with the text first and the button second; Send returns
                // the text and Cancel returns null.
                Phone.Capture(() => sent = prompt().Result, "Thandi", "Send");
                Phone.Capture(() => cancelled = prompt().Result, "Thandi", "Cancel");
                Assert.Equal(("Thandi", null), (sent, cancelled));
            }
            // The buttons first, the cancel button last, and no destructive one.
            Assert.Contains("ActionSheet: Share [OK/Twitter/Cancel]", Phone.Capture(() => UserDiologs.ActionSheet("Share", "OK", "Cancel", "Twitter").Wait()));
            Assert.Contains("ActionSheet: Share [OK/Twitter/Cancel]", Phone.Capture(() => SelraDex.Admob.Helper.UserDiologs.ActionSheet("Share", "OK", "Cancel", "Twitter").Wait()));
        }

        [Fact]
        public void ControlsBuildAndShowAndTheSearchPlateIsClear()
        {
            var search = new VelronixSearchBar();
            var social = new FollowSocialMedia();
            Phone.Show(new ContentPage { Content = new StackLayout { Children = { search, new VelronixButton(), new VelronixEntry(), social } } });
            var shown = AndroidPlatform.Descendants(AndroidPlatform.ShownPage).ToList();
            // Each custom control is found once among the descendants of the shown page.
            Assert.Equal((1, 1), (shown.OfType<VelronixButton>().Count(), shown.OfType<VelronixEntry>().Count()));
            Assert.Contains(AndroidPlatform.Descendants(social).OfType<Label>(), l => l.Text == "Hello Xamarin.Forms!");

            var renderer = (SearchRenderer)AndroidPlatform.GetRenderer(search);
            // The search view's plate is looked up by its Android system id, and its background
            // must be transparent.
            var plate = renderer.Control.FindViewById(renderer.Resources.GetIdentifier("android:id/search_plate", null, null));
            Assert.Equal(Android.Graphics.Color.Transparent, plate.BackgroundColor);

            var other = Phone.Show(new OtherApps());
            // OtherApps is a page of its own and becomes the shown page.
            Assert.Same(other, AndroidPlatform.ShownPage);
            Assert.Contains(AndroidPlatform.Descendants(other).OfType<Label>(), l => l.Text == "Welcome to Xamarin.Forms!");
        }
    }
}
