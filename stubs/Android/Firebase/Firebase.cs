// Stand-in for Firebase for Android (Firebase.FirebaseApp, Firebase.Analytics,
// Firebase.Crashlytics): each event, exception or message is written as one log line
// (I/FirebaseAnalytics: ..., I/FirebaseCrashlytics: ...); before FirebaseApp.InitializeApp
// the instances refuse with InvalidOperationException.
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Firebase
{
    [Register("com/google/firebase/FirebaseApp")]
    public class FirebaseApp : Java.Lang.Object
    {
        static FirebaseApp instance;

        FirebaseApp() { }

        /// <summary>
        /// The context is ignored and an instance is always created, unlike Firebase, which reads
        /// the default app's options from the app's resources and returns null when none are found.
        /// </summary>
        public static FirebaseApp InitializeApp(Context context) => instance ??= new FirebaseApp();

        internal static void EnsureInitialized()
        {
            if (instance == null)
                throw new InvalidOperationException("Default FirebaseApp is not initialized in this process. Call FirebaseApp.InitializeApp(Context) first.");
        }
    }
}

namespace Firebase.Analytics
{
    [Register("com/google/firebase/analytics/FirebaseAnalytics")]
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        FirebaseAnalytics() { }

        public static FirebaseAnalytics GetInstance(Context context)
        {
            FirebaseApp.EnsureInitialized();
            return instance;
        }

        /// <summary>Writes "I/FirebaseAnalytics: event NAME k=v ...".</summary>
        public void LogEvent(string name, Bundle parameters)
        {
            var keys = parameters?.KeySet() ?? Enumerable.Empty<string>();
            // The event is only written to the log, unlike Firebase Analytics, which queues it for
            // upload.
            Android.Util.Log.Info("FirebaseAnalytics", string.Concat(new[] { "event " + name }.Concat(keys.Select(k => $" {k}={parameters.GetString(k)}"))));
        }
    }
}

namespace Firebase.Crashlytics
{
    [Register("com/google/firebase/crashlytics/FirebaseCrashlytics")]
    public class FirebaseCrashlytics : Java.Lang.Object
    {
        static readonly FirebaseCrashlytics instance = new FirebaseCrashlytics();

        FirebaseCrashlytics() { }

        public static FirebaseCrashlytics Instance
        {
            get
            {
                FirebaseApp.EnsureInitialized();
                return instance;
            }
        }

        public void RecordException(Java.Lang.Throwable throwable) =>
            Android.Util.Log.Info("FirebaseCrashlytics", "exception " + throwable);

        public void Log(string message) => Android.Util.Log.Info("FirebaseCrashlytics", "log " + message);
    }
}
