/*
 * Defines the contract for a meter transport: starting and stopping communication, sending
 * `DataFrame`s, port details and a timeout, with received frames and errors delivered through
 * events.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using System;

namespace NorveLor.CommunicationHandlers
{
    interface ICommunicationManager
    {
        void StartCommunication();
        void StopCommunication();
        string PortName { get; }
        bool isOpen { get; }
        void Clear();
        void Timeout(int time);

        void Send(DataFrame frame);

        event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured;
        event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived;
    }
}
