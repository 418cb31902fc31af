/*
 * Wraps System.Timers.Timer as a one-shot timer. The elapsed handler stops the inner timer before
 * raising Elapsed, and Running follows Start and Stop.
 */
using System;
using System.Timers;

namespace SelraDex.Admob
{
    public class Timer
    {
        System.Timers.Timer timer = new System.Timers.Timer();
        string Name = "timer";
        public Timer(int min, int sec, int millisec, string name = "")
        {
            Name = name;
            timer.Elapsed += OnTimedEvent;
            // The interval is in milliseconds. For example, 1 min, 30 sec and 0 ms gives 60000 +
            // 30000 = 90000. All zeros would make the Interval setter throw.
            timer.Interval = (min * 60 * 1000) + (sec * 1000) + millisec;
            Running = false;
        }

        public void Start()
        {
            timer.Enabled = true;
            timer.Start();
            Running = true;
        }

        public void Stop()
        {
            timer.Stop();
            Running = false;
        }

        private void OnTimedEvent(System.Object source, ElapsedEventArgs e)
        {
            Stop();
            Elapsed?.Invoke(this, null);
            
        }

        public event EventHandler Elapsed;
        public bool Running { get; set; }
    }
}
