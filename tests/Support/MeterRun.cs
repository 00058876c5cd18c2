using System;
using System.Threading;
using NorveLor.MeterDetection;
using NorveLor.Meters;

namespace Tests.Support
{
    /// <summary>
    /// Runs a meter's asynchronous operation and waits for its finishing event.
    /// </summary>
    internal static class MeterRun
    {
        /// <summary>
        /// Subscribes, starts, and waits until the finishing event comes (its args are returned),
        /// the meter reports OperationError (throws with the error type) or the timeout passes
        /// (throws TimeoutException). Example:
        /// MeterRun.Until&lt;StructureReadEventArgs&gt;(meter, h =&gt; meter.StructureReadingFinished += h,
        /// h =&gt; meter.StructureReadingFinished -= h, () =&gt; meter.ReadStructure(config));
        /// </summary>
        public static TArgs Until<TArgs>(Meter meter, Action<EventHandler<TArgs>> subscribe, Action<EventHandler<TArgs>> unsubscribe, Action start, int timeoutMs = 10000) where TArgs : EventArgs
        {
            TArgs result = null;
            OperationErrorEventArgs error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            EventHandler<TArgs> finished = (s, e) => { result = e; done.Set(); };
            EventHandler<OperationErrorEventArgs> failed = (s, e) => { error = e; done.Set(); };
            subscribe(finished);
            meter.OperationError += failed;
            try
            {
                start();
                if (!done.WaitOne(timeoutMs))
                {
                    throw new TimeoutException(typeof(TArgs).Name + " did not come within " + timeoutMs + " ms");
                }
            }
            finally
            {
                unsubscribe(finished);
                meter.OperationError -= failed;
            }
            if (error != null)
            {
                throw new InvalidOperationException("OperationError: " + error.ErrorType);
            }
            return result;
        }

        /// <summary>
        /// Same for events of plain EventHandler (SendingStructureFinished).
        /// </summary>
        public static void Until(Meter meter, Action<EventHandler> subscribe, Action<EventHandler> unsubscribe, Action start, int timeoutMs = 10000)
        {
            Until<EventArgs>(meter, h => subscribe(new EventHandler(h)), h => unsubscribe(new EventHandler(h)), start, timeoutMs);
        }

        /// <summary>
        /// Puts the meter on the link and runs its search (SearchForMeter); returns whether it
        /// was found. The meter's identity is then in meter.BasicInformation.
        /// </summary>
        public static bool Search(Meter meter, FakeLink link, int timeoutMs = 10000)
        {
            meter.SearchObject = new FakeSearchObject(link);
            SearchFinishedEventArgs e = Until<SearchFinishedEventArgs>(meter, h => meter.SearchFinished += h, h => meter.SearchFinished -= h, () => meter.SearchForMeter(), timeoutMs);
            return e.IsMeterFound;
        }
    }
}
