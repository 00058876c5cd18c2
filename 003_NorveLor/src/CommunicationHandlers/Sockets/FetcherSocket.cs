/*
 * Runs a TCP client and a UDP discovery search for a fetcher device. StartSearchBroadcast binds a
 * UDP socket, sends an XML BROADCAST command to the broadcast address, and a polling thread raises
 * BroadcastResposeReceived for each reply until AbortSearch clears its flag. StartTcpClient begins
 * an asynchronous connect. ConnectCallback completes it, starts ReceiveThread and raises
 * SocketConnected. ReceiveThread raises DataFrameReceived for each chunk read and
 * SocketDisconnected when the peer closes. StopTcpClient shuts down and closes the socket, raises
 * SocketDisconnected and joins the receive thread. Errors are reported through
 * CommunicationErrorOccured rather than thrown.
 */
using System;
using System.Net;
using System.Text;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using SocketXmlServices;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.IO;

namespace NorveLor.CommunicationHandlers.Sockets
{
    /// <summary>
    /// The constructor allocates the array to exactly bufferSize bytes. The setters change buffer
    /// and size independently, so after either is set the two need not match.
    /// </summary>
    class StateObject
    {
        byte[] _buffer;
        int _bufferSize;

        public byte[] Buffer
        {
            get { return _buffer; }
            set { _buffer = value; }
        }

        public int BufferSize
        {
            get { return _bufferSize; }
            set { _bufferSize = value; }
        }

        public StateObject(int bufferSize)
        {
            _bufferSize = bufferSize;
            _buffer = new byte[_bufferSize];
        }
    }

    class FetcherSocket
    {
        #region Members

        private SocketSettings _settings;

        /// <summary>
        /// Created by StartTcpClient and shared with the receive thread, the send methods and
        /// StopTcpClient. Each new connect replaces it.
        /// </summary>
        private Socket _tcpSocket;

        private Thread _broadcastReceiveThread; 
        /// <summary>
        /// Each search binds a new socket here, and the listener thread closes it when its loop
        /// ends.
        /// </summary>
        private Socket _broadcastSocket;
        /// <summary>
        /// Polled by the broadcast listener every 10 ms; AbortSearch clears it.
        /// </summary>
        private bool _isUdpThreadRunning;

        private Thread _receiveDataThread;
        /// <summary>
        /// Set true in ConnectCallback just before the receive thread starts. StopTcpClient, a
        /// zero-byte read, or a receive exception clears it.
        /// </summary>
        private bool _isReceiveDataThreadRunning;

        private string _response = String.Empty;

        private int _bufferSize = 1024;

        private ManualResetEvent _sendResetEvent = new ManualResetEvent(false);

        #endregion Members

        #region Constructors

        public FetcherSocket(SocketSettings settings)
        {
            _settings = settings;
        }

        #endregion Constructors

        #region Handlers
        public event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured;
        public event EventHandler<SocketDataReceivedEventArgs> BroadcastResposeReceived;
        public event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived;
        public event EventHandler SocketDisconnected;
        public event EventHandler SocketConnected;
        #endregion Handlers

        #region Handler Invocation
        /// <summary>
        /// Raises the CommunicationErrorOccured event.
        /// </summary>
        private void OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType errorType)
        {
            if (CommunicationErrorOccured != null)
            {
                CommunicationErrorOccured(this, new FetcherCommunicationErrorEventArgs(errorType));
            }
        }
        #endregion Handler Invocation

        #region Methods

        public bool IsConnected()
        {
            try
            {
                if (_tcpSocket == null)
                {
                    return false;
                }

                // Poll with SelectRead returns true when data is waiting or when the connection
                // has closed or reset; Available tells the two apart. Idle and open: Poll false,
                // so true. Data pending: Poll true, Available > 0, so true. Peer closed: Poll
                // true, Available 0, so false.
                return !(_tcpSocket.Poll(1, SelectMode.SelectRead) && _tcpSocket.Available == 0);
            }
            catch (SocketException) { return false; }            
        }

        public int BufferSize
        {
            get { return _bufferSize; }
        }

        /// <summary>
        /// Send a broadcast and start listening for responses
        /// </summary>
        public void StartSearchBroadcast()
        {
            try
            {
                // UDP Port
                Socket broadcastSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Bound to UdpPort on the chosen interface, so replies addressed to the sender's
                // port arrive on this socket.
                broadcastSocket.Bind(new IPEndPoint(_settings.InterfaceAddress, _settings.UdpPort));
                _broadcastSocket = broadcastSocket;

                IPEndPoint _ipEndPoint = new IPEndPoint(_settings.BroadcastAddress, _settings.UdpPort);
                // Broadcast message
                XmlBuilder xmlBuilder = new XmlBuilder();
                xmlBuilder.Command = "BROADCAST";
                // The payload is the serialized XML stream produced by setting Command to
                // BROADCAST.
                byte[] buffer = xmlBuilder.Stream.ToArray();

                // Without the Broadcast option, sending to a broadcast address fails with a
                // SocketException.
                _broadcastSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                
                // The socket is bound and the listener is running before the send, so no reply
                // arrives before anything is reading.
                _broadcastReceiveThread = new Thread(new ThreadStart(BroadcastResponseThreadHandler));
                _isUdpThreadRunning = true;
                _broadcastReceiveThread.Start();
                

                _broadcastSocket.SendTo(buffer, _ipEndPoint);
            }
            catch (Exception ex)
            {
                // Reports failures in binding, building the message, starting the thread or
                // sending. A socket already bound stays in _broadcastSocket.
                OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.UDPBroadcastError);
            }
        }

        /// <summary>
        /// Stop listening for broadcast responses
        /// </summary>
        public void AbortSearch()
        {
            _isUdpThreadRunning = false;

            if (_broadcastReceiveThread != null)
            {
                if (!_broadcastReceiveThread.Join(500))
                {
                    _broadcastReceiveThread.Abort();
                }
            }
        }

        private void BroadcastResponseThreadHandler()
        {
            try
            {
                // Replies larger than 256 bytes do not fit this buffer, and ReceiveFrom then
                // throws; the catch below reports that as UDPBroadcastError.
                byte[] data = new byte[256];

                EndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);

                while (_isUdpThreadRunning)
                {
                    // Checking Available instead of blocking in ReceiveFrom lets the loop notice
                    // the cleared flag within about 10 ms and close the socket on this same
                    // thread.
                    if (_broadcastSocket.Available > 0)
                    {
                        int size = _broadcastSocket.ReceiveFrom(data, ref endPoint);
                        // Each reply is copied into an exact-size array so handlers keep their
                        // data after the shared 256-byte buffer is reused.
                        byte[] buffer = new byte[size];
                        Array.Copy(data, buffer, size);

                        if (BroadcastResposeReceived != null)
                        {
                            SocketDataReceivedEventArgs eventArgs = new SocketDataReceivedEventArgs();
                            eventArgs.Data = buffer;
                            // ReceiveFrom overwrites endPoint with the sender of this datagram, so
                            // subscribers learn which device answered.
                            eventArgs.Ip = (IPEndPoint)endPoint;
                            BroadcastResposeReceived(this, eventArgs);
                        }
                    }

                    Thread.Sleep(10);
                }

                if (_broadcastSocket.Connected)
                {
                    _broadcastSocket.Shutdown(SocketShutdown.Both);
                }
                // The socket is closed here, so the socket a search uses cannot be reused once
                // AbortSearch has stopped that search.
                _broadcastSocket.Close();
            }
            catch (Exception ex)
            {
                OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.UDPBroadcastError);
            }
        }

        /// <summary>
        /// Start TCP Client
        /// </summary>
        public void StartTcpClient(string address)
        {
            try
            {
                // Parse throws FormatException for anything but an IP literal. The catch turns
                // that into TCPListenerCouldNotBeEnabled.
                IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Parse(address), _settings.TcpPort);                
                
                _tcpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                _tcpSocket.SendBufferSize = 1024;
                // 1024000 matches the StateObject buffer in ReceiveThread, so one Receive can
                // return up to that many bytes.
                _tcpSocket.ReceiveBufferSize = 1024000;
                // Disables Nagle's algorithm so short commands go out at once instead of waiting
                // to be combined.
                _tcpSocket.NoDelay = true;
                // Linger disabled, so Close returns immediately and the OS finishes sending any
                // queued data in the background.
                _tcpSocket.LingerState = new LingerOption(false, 0);

                // Returns at once. The outcome arrives in ConnectCallback on a thread-pool thread,
                // so the catch below only sees setup errors, not refused or timed-out connects.
                _tcpSocket.BeginConnect(ipEndPoint, new AsyncCallback(ConnectCallback), _tcpSocket);
            }
            catch (Exception ex)
            {
                OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.TCPListenerCouldNotBeEnabled);
            }
        }

        /// <summary>
        /// Disconnect TCP Client.
        /// </summary>
        public void StopTcpClient()
        {
            try
            {
                // The receive loop's flag is cleared first, so the 0-byte read that Shutdown
                // causes ends the loop without a second SocketDisconnected.
                _isReceiveDataThreadRunning = false;

                if (_tcpSocket != null)
                {
                    try
                    {
                        // A SocketException from a socket that never connected, or has already
                        // dropped, is ignored so Close still runs.
                        _tcpSocket.Shutdown(SocketShutdown.Both);
                        if (_tcpSocket.Connected)
                        {
                            _tcpSocket.Disconnect(true);
                        }
                        else
                        {
                            _tcpSocket.Disconnect(false);
                        }
                    }
                    catch (SocketException) { }
                    _tcpSocket.Close();
                
                    // Raised whenever a socket object exists, even if it never connected.
                    if (SocketDisconnected != null)
                    {
                        SocketDisconnected(this, EventArgs.Empty);
                    }
                }

                // The receive thread is joined after Close. Closing makes the blocking Receive
                // return or throw, which ends the loop, so the join normally succeeds without Abort.
                if (_receiveDataThread != null)
                {
                    if (!_receiveDataThread.Join(2000))
                    {
                        _receiveDataThread.Abort();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Connect client.
        /// </summary>
        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                // EndConnect rethrows any connect failure, which the catch turns into
                // TCPConnectionCouldNotBeEstablised.
                _tcpSocket.EndConnect(ar);

                // A receive thread left from an earlier connection is stopped first. If it is
                // blocked in Receive, the flag alone cannot stop it, so after 1 s Abort ends it.
                _isReceiveDataThreadRunning = false;

                if (_receiveDataThread != null)
                {
                    if (!_receiveDataThread.Join(1000))
                    {
                        _receiveDataThread.Abort();
                    }
                }

                _receiveDataThread = new Thread(new ThreadStart(ReceiveThread));
                _isReceiveDataThreadRunning = true;
                _receiveDataThread.Start();


                // Raised on the callback thread after the receive thread has started, so data can
                // arrive before handlers for this event finish.
                if (SocketConnected != null)
                {
                    SocketConnected(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.TCPConnectionCouldNotBeEstablised);
            }
        }

        private void ReceiveThread()
        {
            // Allocated once per thread and reused for every Receive call.
            StateObject state = new StateObject(1024000);

            while (_isReceiveDataThreadRunning)
            {
                try
                {
                    // Blocks until data arrives, the peer closes (0 bytes) or the socket is
                    // closed. TCP keeps no message boundaries, so a chunk may hold part of a frame
                    // or several frames.
                    int bytesRead = _tcpSocket.Receive(state.Buffer);

                    if (bytesRead > 0)
                    {
                        // Copied out because the shared buffer is overwritten by the next Receive.
                        byte[] newData = new byte[bytesRead];
                        Array.Copy(state.Buffer, newData, newData.Length);

                        // Each event gets a new handler sized to exactly this chunk; no bytes
                        // carry over between chunks here.
                        ReceivedFrameHandler frameHandler = new ReceivedFrameHandler(bytesRead);
                        frameHandler.AddBytes(newData);

                        CommunicationLogger.LogInfo("ReceiveCallback - DataReceived: " + Encoding.UTF8.GetString(newData));

                        if (DataFrameReceived != null)
                        {
                            DataFrameReceived(this, new FetcherDataReceivedEventArgs(frameHandler));
                        }
                    }
                    else if (_isReceiveDataThreadRunning)
                    {
                        // The meter closed the connection.
                        _isReceiveDataThreadRunning = false;
                        if (SocketDisconnected != null)
                        {
                            SocketDisconnected(this, EventArgs.Empty);
                        }
                    }
                }
                catch (ThreadAbortException) { }
                catch (Exception ex)
                {
                    // Reached when StopTcpClient closes the socket or the connection resets. The
                    // loop then ends without raising SocketDisconnected.
                    _isReceiveDataThreadRunning = false;
                }
            }
        }

        private void SendBytes(byte[] data)
        {
            // A blocking Send normally returns only after the whole array is queued; the log line
            // is written only if it does not throw.
            _tcpSocket.Send(data);
            CommunicationLogger.LogInfo("SendBytes: " + Encoding.UTF8.GetString(data));
        }

        public void Send(byte[] buffer)
        {
            try
            {
                // On failure the exception is logged, the caller's thread sleeps 2 s and the send
                // is tried once more. A second failure is only logged, so callers are never told
                // the data was not sent.
                SendBytes(buffer);
            }
            catch (Exception ex)
            {
                CommunicationLogger.LogInfo("SendException: " + ex.Message + ex.StackTrace.ToString());
                CommunicationLogger.LogInfo("Retransmitting");
                Thread.Sleep(2000);
                try
                {
                    SendBytes(buffer);
                }
                catch (Exception ex2)
                {
                    CommunicationLogger.LogInfo("SendException: " + ex2.Message + ex2.StackTrace.ToString());
                }
            }
        }

        /// <summary>
        /// Send string data over tcp socket.
        /// </summary>
        public void Send(string data)
        {
            try
            {            
                // Encoded as UTF-8. Unlike the byte-array overload there is no retry, and every
                // failure, including ArgumentNullException for a null string, is silently
                // discarded.
                byte[] copy = Encoding.UTF8.GetBytes(data);
                SendBytes(copy);
            }
            catch (Exception ex)
            { }
        }

        #endregion Methods

    }
}
