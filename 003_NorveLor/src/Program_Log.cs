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
        private static readonly Queue<string> _queue = new Queue<string>();
        private static Thread _dequeueThread;
        private static bool _isDequeuing;

        public static void LogError(string text)
        {
            Enqueue("ERROR: " + text);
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
            Enqueue("ERROR: " + prefix + " " + (data == null ? "" : BitConverter.ToString(data).Replace("-", " ")));
        }

        public static void LogInfo(string text)
        {
            Enqueue("INFO: " + text);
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

        private static void Enqueue(string record)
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
            CommunicationLogger.WriteError(record);
        }

        private static void Dequeue()
        {
            while (true)
            {
                string record;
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
                CommunicationLogger.WriteError(record);
            }
        }
    }
}
