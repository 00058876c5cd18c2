using System;
using System.Collections.Generic;
using System.Threading;

namespace NorveLor
{
    /// <summary>
    /// Queued log in front of CommunicationLogger. While a search runs (StartDequeue to
    /// StopDequeue) records are queued and written by a background thread, so the detection
    /// threads never wait on the log file; outside a search they are written at once.
    /// </summary>
    static class Program_Log
    {
        private static readonly Queue<Action> _queue = new Queue<Action>();
        private static Thread _dequeueThread;
        private static bool _isDequeuing;

        public static void LogError(string text)
        {
            Enqueue(() => CommunicationLogger.WriteError(text));
        }

        public static void LogError(byte[] data)
        {
            LogError(data, "");
        }

        /// <summary>
        /// Logs the prefix followed by the bytes in hex, e.g. "Search: 56 1A 2B".
        /// </summary>
        public static void LogError(byte[] data, string prefix)
        {
            string text = prefix + " " + (data == null ? "" : BitConverter.ToString(data).Replace("-", " "));
            Enqueue(() => CommunicationLogger.WriteError(text));
        }

        public static void LogInfo(string text)
        {
            Enqueue(() => CommunicationLogger.LogInfo(text));
        }

        public static void StartDequeue()
        {
            lock (_queue)
            {
                if (_isDequeuing)
                {
                    return;
                }
                _isDequeuing = true;
                _dequeueThread = new Thread(Dequeue);
                _dequeueThread.IsBackground = true;
                _dequeueThread.Start();
            }
        }

        /// <summary>
        /// Stops the background writer; what is still queued is written first.
        /// </summary>
        public static void StopDequeue()
        {
            lock (_queue)
            {
                _isDequeuing = false;
                Monitor.PulseAll(_queue);
            }
        }

        private static void Enqueue(Action record)
        {
            lock (_queue)
            {
                if (_isDequeuing)
                {
                    _queue.Enqueue(record);
                    Monitor.PulseAll(_queue);
                    return;
                }
            }
            record();
        }

        private static void Dequeue()
        {
            while (true)
            {
                Action record;
                lock (_queue)
                {
                    while (_queue.Count == 0 && _isDequeuing)
                    {
                        Monitor.Wait(_queue);
                    }
                    if (_queue.Count == 0)
                    {
                        return;
                    }
                    record = _queue.Dequeue();
                }
                record();
            }
        }
    }
}
