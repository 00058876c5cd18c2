/*
 * Holds two fetchers built from the same settings: a FetcherSocket behind the
 * ICommunicationManager members and every event, and a FetcherSFTP reached only through the
 * members whose names end in SFTP plus openSFTP. Each side follows the same steps: a Start call
 * begins a broadcast search, Connect opens a TCP client to an address, and Stop aborts the search
 * and then stops the client. Clear and ClearSFTP each replace one fetcher with a new instance;
 * handlers attached through this class's events stay on the replaced FetcherSocket and must be
 * attached again.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;

using System;
using System.Text;
using System.Threading;

namespace NorveLor.CommunicationHandlers.Sockets
{
    class SocketsManager:ICommunicationManager
    {
        /// <summary>
        /// None of this fetcher's events are exposed by this class.
        /// </summary>
        private FetcherSFTP _fetcherSFTP;
        /// <summary>
        /// Target of every event property here and of the unsuffixed Send, Connect and Start
        /// methods.
        /// </summary>
        private FetcherSocket _fetcherSocket;
        private SocketSettings _settings;


        
        public SocketsManager(SocketSettings settings)
        {
            _settings = settings;
            _fetcherSocket = new FetcherSocket(_settings);
            _fetcherSFTP = new FetcherSFTP(_settings);

        }
        public SocketSettings Settings { get { return _settings; } }
  
        public event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured
        {
            add
            {

                _fetcherSocket.CommunicationErrorOccured += value;
            }
            remove
            {
                _fetcherSocket.CommunicationErrorOccured -= value;
            }
        }
        public event EventHandler<SocketDataReceivedEventArgs> BroadcastResposeReceived
        {
            add
            {
                _fetcherSocket.BroadcastResposeReceived += value;
     
            }
            remove
            {
                _fetcherSocket.BroadcastResposeReceived -= value;
            }
        }
        public event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived
        {
            add
            {
                _fetcherSocket.DataFrameReceived += value;
            }
            remove
            {
                _fetcherSocket.DataFrameReceived -= value;
            }
        }
        

        public int BufferSize { get { return _fetcherSocket.BufferSize; } }
        /// <summary>
        /// Replaces only the socket fetcher; handlers attached through this class's events stay on
        /// the old one.
        /// </summary>
        public void Clear()
        {
            _fetcherSocket = new FetcherSocket(_settings);
        }
        /// <summary>
        /// Replaces only the SFTP fetcher, leaving the socket fetcher and its handlers in place.
        /// </summary>
        public void ClearSFTP()
        {
            _fetcherSFTP = new FetcherSFTP(_settings);
        }
        /// <summary>
        /// Has no effect for this connection type.
        /// </summary>
        public void Timeout(int time)
        {
        }
        /// <summary>
        /// IsConnected reports the socket fetcher and IsConnectedSFTP the SFTP fetcher, each as
        /// currently assigned.
        /// </summary>
        public bool IsConnected { get { return _fetcherSocket.IsConnected(); } }
        public bool IsConnectedSFTP { get { return _fetcherSFTP.IsConnected(); } }
        public void StartCommunication()
        {
            _fetcherSocket.StartSearchBroadcast();
        }
        /// <summary>
        /// Only the socket fetcher is stopped; the SFTP side has its own StopCommunicationSFTP.
        /// </summary>
        public void StopCommunication()
        {
            _fetcherSocket.AbortSearch();
            Disconnect();
        }
        public void Connect(string address)
        {
            _fetcherSocket.StartTcpClient(address);
        }
        public void Disconnect()
        {
            _fetcherSocket.StopTcpClient();
        }
        /// <summary>
        /// The frame bytes are decoded as UTF-8 and sent as a string; sequences that are not valid
        /// UTF-8 are replaced during decoding.
        /// </summary>
        public void Send(DataFrame frame)
        {
            _fetcherSocket.Send(Encoding.UTF8.GetString(frame.Data));
        }
        public void Send(string data)
        {
            _fetcherSocket.Send(data);
        }
        public void Send(byte[] data)
        {
            _fetcherSocket.Send(data);
        }
        public void StartCommunicationSFTP()
        {
            _fetcherSFTP.StartSearchBroadcast();
        }
        /// <summary>
        /// After aborting the SFTP search this calls DisconnectSFTP, which stops the SFTP
        /// fetcher's TCP client.
        /// </summary>
        public void StopCommunicationSFTP()
        {
            _fetcherSFTP.AbortSearch();
            DisconnectSFTP();
        }
        public void ConnectSFTP(string address)
        {
            _fetcherSFTP.StartTcpClient(address);
        }
        public void DisconnectSFTP()
        {                      
            _fetcherSFTP.StopTcpClient();
        }
        /// <summary>
        /// Same UTF-8 decoding as Send(DataFrame), but sent through the SFTP fetcher.
        /// </summary>
        public void SendSFTP(DataFrame frame)
        {
            _fetcherSFTP.Send(Encoding.UTF8.GetString(frame.Data));
        }
        public void SendSFTP(string data)
        {
            _fetcherSFTP.Send(data);
        }
        public void openSFTP()
        {
            _fetcherSFTP.Open();
        }
        public void SendSFTP(byte[] data)
        {
            _fetcherSFTP.Send(data);
        }

        /// <summary>
        /// Connect and disconnect notifications come from the socket fetcher only.
        /// </summary>
        public event EventHandler SocketDisconnected
        {
            add
            {

                _fetcherSocket.SocketDisconnected += value;
            }
            remove
            {
               
                _fetcherSocket.SocketDisconnected -= value;
            }
         
        }
        public event EventHandler SocketConnected
        {
            add {
                 
                _fetcherSocket.SocketConnected += value;
            }
            remove {
                _fetcherSocket.SocketConnected -= value; 
            }
        }
        /// <summary>
        /// Always null and false here; use IsConnected or IsConnectedSFTP for link state.
        /// </summary>
        public string PortName { get { return null; } }
        public bool isOpen { get { return false; } }
    }


}
