/*
 * Lifts the received bytes and the request frame that produced them out of a ReceivedFrameHandler,
 * so data-received subscribers get both.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;

namespace NorveLor.CommunicationHandlers.FetcherEventArgs
{
    class FetcherDataReceivedEventArgs:EventArgs
    {
        private DataFrame _requestFrame;
        private byte[] _data;

        public DataFrame RequestFrame
        {
            get { return _requestFrame; }
            set { _requestFrame = value; }
        }


        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }
        public FetcherDataReceivedEventArgs(ReceivedFrameHandler receivedFrame):base()
        {
            // Copies the array reference, not its contents, so these args and the handler share
            // one buffer; RequestFrame is null when the handler was built from a byte count.
            _data = receivedFrame.Data;
            _requestFrame = receivedFrame.RequestFrame;
        }
    }
}
