/*
 * Wraps one FetcherSFTP behind ICommunicationManager, forwarding its error, data,
 * broadcast-response and connect and disconnect events and its send calls. StartCommunication
 * starts a broadcast search, Connect opens a TCP client to a given address, and StopCommunication
 * aborts the search and then stops that client. Clear replaces the fetcher with a new one built
 * from the same settings.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;

using System;
using System.Text;
using System.Threading;

namespace NorveLor.CommunicationHandlers.Sockets
{
    class SFTPManager : ICommunicationManager
    {
        private FetcherSFTP _fetcherSFTP;
        private SocketSettings _settings;


        public SFTPManager(SocketSettings settings)
        {
            _settings = settings;
            _fetcherSFTP = new FetcherSFTP(_settings);

        }
        public SocketSettings Settings { get { return _settings; } }
   
        public event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured
        {
            add
            {

                _fetcherSFTP.CommunicationErrorOccured += value;
            }
            remove
            {
                _fetcherSFTP.CommunicationErrorOccured -= value;
            }
        }
        public event EventHandler<SocketDataReceivedEventArgs> BroadcastResposeReceived
        {
            add
            {
                _fetcherSFTP.BroadcastResposeReceived += value;    
            }
            remove
            {
                _fetcherSFTP.BroadcastResposeReceived -= value;
            }
        }
        public event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived
        {
            add
            {
                _fetcherSFTP.DataFrameReceived += value;
            }
            remove
            {
                _fetcherSFTP.DataFrameReceived -= value;
            }
        }
       

        public int BufferSize { get { return _fetcherSFTP.BufferSize; } }
        public void Clear()
        {
            // Handlers added through this class's events stay on the old fetcher, so they must be
            // attached again after this call.
            _fetcherSFTP = new FetcherSFTP(_settings);
        }
        /// <summary>
        /// Has no effect for this connection type.
        /// </summary>
        public void Timeout(int time)
        {
        }
        /// <summary>
        /// Asks whichever fetcher is current, so after Clear it reports the new one.
        /// </summary>
        public bool IsConnected { get { return _fetcherSFTP.IsConnected(); } }
        public void StartCommunication()
        {
            _fetcherSFTP.StartSearchBroadcast();
        }
        public void StopCommunication()
        {
            _fetcherSFTP.AbortSearch();
            Disconnect();
        }
        public void Connect(string address)
        {
            _fetcherSFTP.StartTcpClient(address);
        }
        public void Disconnect()
        {
            _fetcherSFTP.StopTcpClient();
        }
        public void Send(DataFrame frame)
        {
            // The frame bytes are decoded as UTF-8 and sent as a string; sequences that are not
            // valid UTF-8 are replaced during decoding.
            _fetcherSFTP.Send(Encoding.UTF8.GetString(frame.Data));
        }
        public void Send(string data)
        {
            _fetcherSFTP.Send(data);
        }
        public void Send(byte[] data)
        {
            _fetcherSFTP.Send(data);
        }

        public event EventHandler SocketDisconnected
        {
            add
            {

                _fetcherSFTP.SocketDisconnected += value;
            }
            remove
            {
               
                _fetcherSFTP.SocketDisconnected -= value;
            }
         
        }
        public event EventHandler SocketConnected
        {
            add {
               
                _fetcherSFTP.SocketConnected += value;
            }
            remove {
                _fetcherSFTP.SocketConnected -= value; 
            }
        }
        /// <summary>
        /// Always null and false here; IsConnected reports the link state.
        /// </summary>
        public string PortName { get { return null; } }
        public bool isOpen { get { return false; } }
    }


}
