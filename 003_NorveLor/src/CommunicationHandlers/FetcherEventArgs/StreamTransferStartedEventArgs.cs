/*
 * Announces the start of a stream transfer with the frame type expected. It reuses the
 * SocketFrameType enum of StreamTransferFinishedEventArgs, so start and finish events classify
 * frames the same way.
 */
using System;

namespace NorveLor.CommunicationHandlers.FetcherEventArgs
{
    class StreamTransferStartedEventArgs:EventArgs
    {
        
        private StreamTransferFinishedEventArgs.SocketFrameType _frameType;

        

        public StreamTransferFinishedEventArgs.SocketFrameType FrameType
        {
            get { return _frameType; }
            set { _frameType = value; }
        }

        public StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType frameType)
            : base()
        {
            _frameType = frameType;
        }
    }
}
