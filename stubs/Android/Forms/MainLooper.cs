// Stand-in for Android's main looper: the one thread that runs UI work. Device.BeginInvokeOnMainThread,
// timers and awaited continuations on the main thread are queued here and run by the host's loop.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public static class MainLooper
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public static Thread MainThread { get; private set; }

        /// <summary>Makes the calling thread the main thread; awaits on it resume through the queue.</summary>
        public static void Prepare()
        {
            MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
        }

        public static void Post(Action action) => queue.Add(action);

        /// <summary>
        /// Runs queued work until none is left, waiting up to <paramref name="wait"/> ms for more; after
        /// the work the screen is brought up to date, as Android lays out after its messages.
        /// </summary>
        public static void RunPending(int wait = 0)
        {
            do
            {
                while (queue.TryTake(out var action, wait))
                {
                    action();
                }
                Platform.Refresh();
            }
            while (queue.Count > 0);
        }

        class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLooper.Post(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
