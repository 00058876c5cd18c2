/*
 * Wraps System.Timers.Timer with AutoReset off, so it fires at most once per Start. TimerElapsed
 * runs on a thread-pool thread, not on the thread that called Start.
 */
using System;
using System.Timers;

namespace NorveLor.CommunicationHandlers.Serial
{
    /// <summary>
    /// One-shot timeout: Start arms it, Reset stops it, TimerElapsed fires once Delay ms after
    /// Start.
    /// </summary>
    class TimerHandler
    {
        private readonly Timer _timer;

        public event EventHandler TimerElapsed;

        public TimerHandler(int delay)
        {
            _timer = new Timer(delay);
            _timer.AutoReset = false;
            _timer.Elapsed += OnElapsed;
        }

        public int Delay
        {
            // A new interval applies from the next Start. Setting it while the timer runs restarts
            // the count.
            set { _timer.Interval = value; }
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Reset()
        {
            _timer.Stop();
        }

        private void OnElapsed(object sender, ElapsedEventArgs e)
        {
            // With no subscriber, the elapsed tick is dropped.
            if (TimerElapsed != null)
            {
                TimerElapsed(this, EventArgs.Empty);
            }
        }
    }
}
