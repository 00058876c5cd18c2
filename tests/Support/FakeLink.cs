/*
 * Fakes the meter end of a serial link. Send records each frame and queues it; a background thread
 * takes the frames in order, asks the responder for the reply bytes, parses them with
 * ReceivedFrameHandler and raises DataFrameReceived on that thread. The layout used for parsing
 * comes from the last frame that expected a response, which is kept in _lastFrame between calls. A
 * failure resends the same frame through the queue, and _errorRepeatCount, shared across frames,
 * is cleared whenever a frame is delivered to a subscriber.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace Tests.Support
{
    /// <summary>
    /// Test double of a serial link: plays the meter's side. Each frame sent is handed to the
    /// responder (request bytes -> reply bytes, or null for no reply); the reply is cut into
    /// frames and checked the way FetcherSerialPort does it (ReceivedFrameHandler: expected
    /// length, frame count, NACK, CRC, fixed length) and raised on another thread. A missing or
    /// short reply and a bad CRC are retried three times, as the real link resends, then reported
    /// through CommunicationErrorOccured (MeterIsNotResponding / CRCIsNotCorrect).
    /// </summary>
    internal class FakeLink : ICommunicationManager
    {
        private readonly Func<byte[], byte[]> _responder;
        /// <summary>
        /// Holds frames waiting for the meter thread; GetConsumingEnumerable blocks on it, so the
        /// thread idles between requests.
        /// </summary>
        private readonly BlockingCollection<DataFrame> _pending = new BlockingCollection<DataFrame>();
        private readonly Thread _meterThread;
        private DataFrame _lastFrame;
        private int _errorRepeatCount;
        private bool _isOpen;

        public FakeLink(Func<byte[], byte[]> responder)
        {
            _responder = responder;
            // As a background thread it does not keep the test process alive after the tests end.
            _meterThread = new Thread(MeterSide) { IsBackground = true, Name = "FakeLink meter side" };
            _meterThread.Start();
        }

        /// <summary>Every request frame's bytes, in the order sent.</summary>
        public List<byte[]> Sent { get; } = new List<byte[]>();
        private const int NackByte = 0x21;

        public event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured;
        public event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived;

        public string PortName { get { return "FAKE"; } }
        public bool isOpen { get { return _isOpen; } }
        /// <summary>
        /// Opening and closing only flip the flag; Timeout does nothing.
        /// </summary>
        public void StartCommunication() { _isOpen = true; }
        public void StopCommunication() { _isOpen = false; }
        public void Timeout(int time) { }

        public void Clear()
        {
            // Drops queued frames not yet taken; a frame already being answered still gets its
            // reply.
            DataFrame dropped;
            while (_pending.TryTake(out dropped)) { }
        }

        public void Send(DataFrame frame)
        {
            // Locked because Send is called from the test thread and, for resends, from the meter
            // thread.
            lock (Sent) { Sent.Add(frame.Data); }
            _pending.Add(frame);
        }

        private void MeterSide()
        {
            foreach (DataFrame frame in _pending.GetConsumingEnumerable())
            {
                Answer(frame);
            }
        }

        private void Answer(DataFrame frame)
        {
            byte[] reply = _responder(frame.Data);
            // A frame that expects responses becomes the parsing layout. One that expects none and
            // gets no reply ends quietly, while one that expects none but gets a reply is parsed
            // with the previous layout.
            if (frame.ExpectedResponseFrames > 0)
            {
                _lastFrame = frame;
            }
            else if (reply == null)
            {
                return;
            }
            if (reply == null)
            {
                Error(frame, FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.MeterIsNotResponding);
                return;
            }
            // With no layout yet, or a fixed-length one, the whole reply becomes one frame of its
            // own length.
            if (_lastFrame == null || _lastFrame.FixedLenght)
            {
                ReceivedFrameHandler whole = new ReceivedFrameHandler(reply.Length, true);
                whole.AddBytes(reply);
                Deliver(whole, frame);
                return;
            }
            int index = 0;
            // Loops while bytes remain or expected frames are still owed, at least one. For
            // example, with two frames expected and a reply holding only one, the first frame is
            // delivered, the second pass gets no bytes, stays InProgress and counts as no
            // response.
            int framesLeft = Math.Max(frame.ExpectedResponseFrames, 1);
            while (index < reply.Length || framesLeft > 0)
            {
                ReceivedFrameHandler received = new ReceivedFrameHandler(_lastFrame);
                received.NackByte = NackByte;
                while (index < reply.Length && received.Status == ReceivedFrameHandler.MessageStatus.InProgress)
                {
                    received.Add(reply[index++]);
                }
                if (received.Status == ReceivedFrameHandler.MessageStatus.InProgress)
                {
                    Error(frame, FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.MeterIsNotResponding);
                    return;
                }
                // A rejected frame stops the rest of the reply, since the whole request is sent
                // again.
                if (!Deliver(received, frame))
                {
                    return;
                }
                framesLeft--;
            }
        }

        private bool Deliver(ReceivedFrameHandler received, DataFrame frame)
        {
            if (!received.IsFrameCorrect)
            {
                Error(frame, FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.CRCIsNotCorrect);
                return false;
            }
            EventHandler<FetcherDataReceivedEventArgs> handler = DataFrameReceived;
            if (handler != null)
            {
                // Only a delivered frame resets the retry count; with no subscriber the count
                // stays as it is.
                _errorRepeatCount = 0;
                try
                {
                    handler(this, new FetcherDataReceivedEventArgs(received));
                }
                catch (Exception)
                {
                    // The real link swallows what a handler throws.
                }
            }
            return true;
        }

        private void Error(DataFrame frame, FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType errorType)
        {
            // Counts 0, 1 and 2 resend the frame, so the fourth failure in a row raises the event.
            // The count is not cleared there, so later failures are reported without a resend
            // until a frame gets through.
            if (_errorRepeatCount < 3)
            {
                _errorRepeatCount++;
                Send(frame);
                return;
            }
            EventHandler<FetcherCommunicationErrorEventArgs> handler = CommunicationErrorOccured;
            if (handler != null)
            {
                handler(this, new FetcherCommunicationErrorEventArgs(errorType));
            }
        }
    }
}
