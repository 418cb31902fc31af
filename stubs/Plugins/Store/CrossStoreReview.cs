// Stand-in for Plugin.StoreReview: a review request prints one line.
using System;
using System.Threading.Tasks;

namespace Plugin.StoreReview
{
    public interface IStoreReview
    {
        Task RequestReview(bool testMode);
    }

    public static class CrossStoreReview
    {
        /// <summary>
        /// Fixed true; the plugin reports whether the platform supports reviews.
        /// </summary>
        public static bool IsSupported => true;

        public static IStoreReview Current { get; } = new StandInStoreReview();
    }

    class StandInStoreReview : IStoreReview
    {
        public Task RequestReview(bool testMode)
        {
            Console.WriteLine($"Store: review requested (test mode: {testMode})");
            return Task.CompletedTask;
        }
    }
}
