/*
 * Timing works out the milliseconds until a time of day, wrapping past midnight. Timer wraps
 * System.Timers.Timer as a one-shot countdown that stops itself and then raises Elapsed.
 */
using System;

namespace SelraDex.Core.Shared.Helper
{
    public static class Timing
    {
        public static long GetTimeBetween(TimeSpan currentTime, TimeSpan desired)
        {
            // Example: at 22:00 with 01:00 desired, (24:00 − 22:00) + 01:00 = 3 h = 10,800,000 ms.
            // Equal times take the else branch and return 0.
            if (currentTime > desired)
            {
                var initDif = new TimeSpan(24, 0, 0) - currentTime;
                var result = initDif + desired;
                return (long)result.TotalMilliseconds;
            }
            else
            {
                var result = desired - currentTime;
                return (long)result.TotalMilliseconds;
            }
        }
    }
    public class Timer
    {
        public event EventHandler Elapsed;
        public bool IsRunning {get;set;}
         System.Timers.Timer aTimer = new System.Timers.Timer();
        string Name = "timer";
        public Timer(int min, int sec, int millisec, string name = "")
        {
            Name = name;
            aTimer.Elapsed +=  OnTimedEvent;
            // Example: (1, 30, 500) gives 60,000 + 30,000 + 500 = 90,500 ms.
            aTimer.Interval = min * 60 * 1000 + sec * 1000 + millisec;
            IsRunning = false;

        }
        public void start()
        {
            aTimer.Enabled = true;
            aTimer.Start();
            IsRunning = true;
        }
        public void Stop()
        {
            aTimer.Stop();
            IsRunning = false;
        }
         /// <summary>
         /// Runs on a System.Timers pool thread, not the UI thread. Stopping first keeps the timer
         /// from repeating, and handlers already see IsRunning as false.
         /// </summary>
         void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            Stop();
            Elapsed?.Invoke(this, null);
        }
        
    }
}
