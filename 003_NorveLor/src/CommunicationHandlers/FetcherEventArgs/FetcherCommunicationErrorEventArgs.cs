/*
 * Carries one error category to subscribers of communication error events. The category covers
 * CRC, meter, serial port, sending, TCP, UDP, abort and parser failures.
 */
using System;

namespace NorveLor.CommunicationHandlers.FetcherEventArgs
{
    class FetcherCommunicationErrorEventArgs:EventArgs
    {
        public enum FetcherCommunicationErrorType
        {
            CRCIsNotCorrect,
            MeterIsNotResponding,
            SerialPortError,
            SerialPortCouldNotBeOpened,
            SendingError,
            TCPConnectionLost,
            TCPTimeout,
            TCPListenerCouldNotBeEnabled,
            TCPConnectionCouldNotBeEstablised,
            UDPBroadcastError,
            OperationAborted,
            ParserError
        }
        /// <summary>
        /// Assigned only by the constructor and exposed without a setter, so handlers cannot change
        /// the reported category.
        /// </summary>
        private FetcherCommunicationErrorType _errorType;

        public FetcherCommunicationErrorType ErrorType
        {
            get { return _errorType; }
        }

        public FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorType errorType)
        {
            _errorType = errorType;
        }
    }
}
