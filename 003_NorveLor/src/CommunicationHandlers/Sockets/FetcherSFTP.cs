/*
 * Wraps an SSH.NET SftpClient behind the same events and members the TCP fetcher exposes:
 * StartTcpClient, StopTcpClient, IsConnected, Send and the error, data and connection events.
 * StartTcpClient builds the client from an IP literal and the SFTP port, user and password in the
 * settings, then connects synchronously. Both Send overloads hand their bytes to SendBytes, which
 * writes them through the client and logs them as UTF-8 text. StopTcpClient disconnects and
 * disposes the client, then raises SocketDisconnected. Failures are reported through
 * CommunicationErrorOccured or log lines rather than thrown to callers.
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
using Renci.SshNet;
using System.Data;

namespace NorveLor.CommunicationHandlers.Sockets
{
    class FetcherSFTP
    {
        #region Members

        /// <summary>
        /// Supplies SftpPort, SftpUser and SftpPassword when StartTcpClient builds the client.
        /// </summary>
        private SocketSettings _settings;        
        /// <summary>
        /// Created by StartTcpClient and read by IsConnected, SendBytes and StopTcpClient. It stays
        /// null until the first connect attempt and is not reset after StopTcpClient disposes it.
        /// </summary>
        private SftpClient _SFTPSocket;
        private Thread _broadcastReceiveThread;
        /// <summary>
        /// Loop flags are plain bools. The stopping method clears the flag and then waits on the
        /// thread, so the loop exits at its next check of the flag.
        /// </summary>
        private bool _isUdpThreadRunning;
        
        private Thread _receiveDataThread;
        private bool _isReceiveDataThreadRunning;
        private string _response = String.Empty;
        /// <summary>
        /// Fixed at 1024 and only exposed through BufferSize; no shown code changes it.
        /// </summary>
        private int _bufferSize = 1024;

        private ManualResetEvent _sendResetEvent = new ManualResetEvent(false);

        #endregion Members

        #region Constructors

        public FetcherSFTP(SocketSettings settings)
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
                // Null means StartTcpClient has never built a client.
                if (_SFTPSocket == null)
                {
                    return false;
                }

                return _SFTPSocket.IsConnected;
            }
            catch
            {
                // Any exception raised while reading the client's state counts as disconnected, so
                // callers can poll this method without a try block.
                return false;
            }
        }

        public int BufferSize
        {
            get { return _bufferSize; }
        }

        public void StartSearchBroadcast()
        {
        }

        /// <summary>
        /// Stop listening for broadcast responses
        /// </summary>
        public void AbortSearch()
        {
            // The flag is cleared before the join so a listener loop can leave on its own within
            // the 500 ms wait; Abort is only the fallback.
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
        }

        /// <summary>
        /// Start SFTP Client
        /// </summary>
        public void StartTcpClient(string address)
        {
            try
            {
                // Parse accepts only a literal IPv4 or IPv6 address. A host name throws
                // FormatException, which the catch below turns into a TCPListenerCouldNotBeEnabled
                // error event.
                IPAddress ip = IPAddress.Parse(address);

                _SFTPSocket = new SftpClient(ip.ToString(), _settings.SftpPort, _settings.SftpUser, _settings.SftpPassword);

                // Connect blocks the calling thread until the SSH session is up or fails. No
                // SocketConnected event is raised on this path.
                _SFTPSocket.Connect();
            }
            catch (Exception ex)
            {
                // A failed connect leaves _SFTPSocket holding the unconnected client, so
                // IsConnected reports false afterwards.
                OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.TCPListenerCouldNotBeEnabled);
            }
        }

        /// <summary>
        /// Disconnect SFTP Client.
        /// </summary>
        public void StopTcpClient()
        {
            try
            {
                // Cleared before the join so the receive loop exits at its next check. The 500 ms
                // join followed by Abort bounds how long StopTcpClient can block.
                _isReceiveDataThreadRunning = false;

                if (_receiveDataThread != null)
                {
                    if (!_receiveDataThread.Join(500))
                    {
                        _receiveDataThread.Abort();
                    }
                }

                if (_SFTPSocket != null)
                {

                    _SFTPSocket.Disconnect();
                    if (_SFTPSocket.IsConnected)
                    {
                        _SFTPSocket.Disconnect();
                    }
                    else
                    {
                        _SFTPSocket.Disconnect();
                    }
                    // If any step from the disconnects through Dispose throws, the outer catch
                    // swallows it and SocketDisconnected is not raised.
                    _SFTPSocket.Dispose();
                
                    // Raised only when a client exists, even if it never connected.
                    if (SocketDisconnected != null)
                    {
                        SocketDisconnected(this, EventArgs.Empty);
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
                _SFTPSocket.EndDownloadFile(ar);

                // The old receive loop is stopped before it is replaced so two loops never run at
                // once. The flag is cleared, the thread gets 1 s to finish before Abort, and the
                // flag is set true again before Start so the new loop enters.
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
            StateObject state = new StateObject(1024000);

            while (_isReceiveDataThreadRunning)
            {
                try
                {
                    int bytesRead = 100;

                    if (bytesRead > 0)
                    {
                        byte[] newData = new byte[bytesRead];
                        Array.Copy(state.Buffer, newData, newData.Length);

                        ReceivedFrameHandler frameHandler = new ReceivedFrameHandler(bytesRead);
                        frameHandler.AddBytes(newData);

                        CommunicationLogger.LogInfo("ReceiveCallback - DataReceived: " + Encoding.UTF8.GetString(newData));

                        if (DataFrameReceived != null)
                        {
                            DataFrameReceived(this, new FetcherDataReceivedEventArgs(frameHandler));
                        }
                    }
                }
                catch (ThreadAbortException) { }
                catch (Exception ex)
                {
                    // ThreadAbortException is caught separately so an abort does not go through
                    // this handler; the runtime re-raises it at the end of its catch, so the
                    // thread still ends. Any other exception clears the flag and ends the loop
                    // without raising an event.
                    _isReceiveDataThreadRunning = false;
                }
            }
        }

        private void SendBytes(byte[] data)
        {
            // The whole array is passed in one WriteAllBytes call.
            _SFTPSocket.WriteAllBytes("", data);
            // Logged only after the write returns, so a failed write never appears as sent.
            CommunicationLogger.LogInfo("SendBytes: " + Encoding.UTF8.GetString(data));
        }

        public void Send(byte[] buffer)
        {
            // At most two attempts are made. On the first failure the exception is logged, the
            // caller's thread sleeps 2 s, and the write is retried once. A second failure is only
            // logged, so the caller never learns the data was not written.
            try
            {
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

        public void Open()
        {
        }

        /// <summary>
        /// Send string data over the SFTP client.
        /// </summary>
        public void Send(string data)
        {
            try
            {            
                // Encoded as UTF-8 before sending. Unlike the byte-array overload there is no
                // retry, and any failure, including ArgumentNullException for a null string, is
                // discarded without logging.
                byte[] copy = Encoding.UTF8.GetBytes(data);
                SendBytes(copy);
            }
            catch (Exception ex)
            { }
        }

        #endregion Methods

    }
}
