using System;
using System.Threading;
using NorveLor.CommunicationHandlers.Serial;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Meters;

namespace NorveLor.CommunicationHandlers.OR1
{
    /// <summary>
    /// Class for handling communication with OR-1 optical infrared head.
    /// </summary>
    class OR1Manager : ICommunicationManager
    {
        /// <summary>
        /// Created once in the constructor and reused for every open and close.
        /// </summary>
        private OR1FetcherSerialPort _OR1SerialPort;
        /// <summary>
        /// Set only by StatusCheckResponse or the Status setter; starts as Unknown.
        /// </summary>
        private OR1Status _status;
        /// <summary>
        /// Carries the frames to and from the head: the OR-1 port, or the link given to the second
        /// constructor (which has no DTR, RTS or CD lines).
        /// </summary>
        private ICommunicationManager _link;
        /// <summary>
        /// Reply timeout last given to Timeout, in ms; Send waits no longer for carrier detect.
        /// The port's own default is 1000.
        /// </summary>
        private int _timeout = 1000;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="portComName">COM port name.</param>
        public OR1Manager(string portComName)
        {
            // Port settings come from the meters XML configuration, not from the caller.
            MetersXmlHandler metersXmlHandler = new MetersXmlHandler();
            SerialPortSettings settings = metersXmlHandler.RetrieveOR1Settings();

            _OR1SerialPort = new OR1FetcherSerialPort(portComName, settings);
            _link = new SerialPortManager(_OR1SerialPort);
        }

        internal OR1Manager(ICommunicationManager link)
        {
            _link = link;
        }

        #region Methods
        /// <summary>
        /// Controls COM port DTR pin.
        /// </summary>
        public bool DTR
        {
            set
            {
                _OR1SerialPort.DtrEnable = value;
            }
        }

        /// <summary>
        /// Controls COM port RTS pin.
        /// </summary>
        public bool RTS
        {
            set
            {
                _OR1SerialPort.RtsEnable = value;
            }
        }

        /// <summary>
        /// Controls COM port RTS and DTR pins.
        /// </summary>
        public bool Reset
        {
            // Drives RTS and DTR together to the same level.
            set
            {
                _OR1SerialPort.RtsEnable = value;
                _OR1SerialPort.DtrEnable = value;
            }
        }

        /// <summary>
        /// Gets COM port CD pin status.
        /// </summary>
        public bool DCD
        {
            get
            {
                return _OR1SerialPort.CDHolding;
            }
        }

        /// <summary>
        /// Status of OR1 head.
        /// </summary>
        public OR1Status Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        /// <summary>
        /// Checks actual status of OR1 head.
        /// </summary>
        public void CheckStatus()
        {
            // Opens the port first, since the status reply needs it open.
            StartCommunication();
            DataFrame frame = new DataFrame(new byte[]
                    {
                        (byte)'s',
                    }, 1);
            // The one byte 's' request is sent without CRC, and the one byte reply carries none
            // either.
            frame.IsCrcCheckEnabled = false;
            // The handler removes itself after the first frame, so each CheckStatus reads exactly
            // one reply.
            DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(StatusCheckResponse);
            _link.Send(frame);
        }

        private void StatusCheckResponse(object sender, FetcherDataReceivedEventArgs e)
        {
            DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(StatusCheckResponse);
            // The first reply byte is the status character, e.g. 'G' maps to Connected.
            _status = (OR1Status)e.Data[0];
        }
        #endregion

        #region ICommunicationManager Members
        /// <summary>
        /// Opens serial port.
        /// </summary>
        public void StartCommunication()
        {
            _link.StartCommunication();
        }

        /// <summary>
        /// Closes serial port.
        /// </summary>
        public void StopCommunication()
        {
            _link.StopCommunication();
        }

        public void Clear()
        {
        }

        public void Timeout(int time)
        {
            _timeout = time;
            _link.Timeout(time);
        }

        /// <summary>
        /// Sends a request for OR1 version.
        /// </summary>
        internal void SendOR1VersionRequest()
        {
            // The version request carries a CRC and expects an 18 byte reply.
            DataFrame frame = new DataFrame(Crc.Add(new byte[]
                    {
                        (byte)'V',
                    }), 18);
            _link.Send(frame);
        }

        /// <summary>
        /// Sends a BRUC request.
        /// </summary>
        internal void SendOR1SearchRequest()
        {
            // Expects 8 frames of 7 bytes each, without CRC.
            DataFrame frame = new DataFrame(new byte[]
                    {
                        (byte) 'n',
                    }, 7, 8);
            frame.IsCrcCheckEnabled = false;
            _link.Send(frame);
        }

        /// <summary>
        /// Tries to estabilish communication link with meter.
        /// </summary>
        /// <param name="address">Meter's address to connect to.</param>
        /// <param name="pinCode">Meter's pin code.</param>
        public void Connect(string address, string pinCode)
        {
            // Uses the cached status; no new query is made when already connected.
            if (_status == OR1Status.Connected)
            {
                return;
            }
            // A link is still being set up, so only the status is refreshed instead of sending a
            // second pairing request.
            if (_status == OR1Status.Connecting)
            {
                CheckStatus();
                return;
            }

            // A three digit PIN is left padded with '0' to four digits, e.g. "123" becomes "0123".
            if (pinCode != null && pinCode.Length == 3)
            {
                pinCode = pinCode.Insert(0, "0");
            }

            StartCommunication();

            // Layout is 'l', address, then PIN, in 11 bytes; address plus PIN longer than 10
            // characters throws.
            byte[] command = new byte[11];
            command[0] = (byte)'l';
            for (int index = 0; index < address.ToCharArray().Length; index++)
            {
                command[index + 1] = (byte)address.ToCharArray()[index];
            }
            for (int index = 0; index < pinCode.ToCharArray().Length; index++)
            {
                command[index + 1 + address.ToCharArray().Length] = (byte)pinCode.ToCharArray()[index];
            }
            // No response is expected; the reply is read later by CheckStatus.
            DataFrame frame = new DataFrame(command, 0, 0);
            frame.IsCrcCheckEnabled = false;
            _link.Send(frame);

            // The pauses let the head take the command before the port is closed and reopened for
            // the status check.
            Thread.Sleep(100);

            _link.StopCommunication();

            Thread.Sleep(100);

            CheckStatus();
        }

        /// <summary>
        /// Breaks down the communication link with currently connected meter.
        /// </summary>
        public void Disconnect()
        {
            StopCommunication();
            _status = OR1Status.Unknown;
        }

        /// <summary>
        /// Sends data.
        /// </summary>
        public void Send(DataFrame frame)
        {
            // Sends only while DTR is low; otherwise the frame is dropped silently.
            if (!_OR1SerialPort.DtrEnable)
            {
                _OR1SerialPort.DiscardOutBuffer();
                _OR1SerialPort.DiscardInBuffer();
                // Waits until carrier detect goes high, at most the reply timeout; a head that
                // never raises CD gets the frame anyway and the port reports it as not responding.
                DateTime timeout = DateTime.Now.AddMilliseconds(_timeout);
                do
                {
                    Thread.Sleep(5);
                }
                while (!DCD && DateTime.Now < timeout);
                Thread.Sleep(10);
                _link.Send(frame);
            }
        }

        public void DiscardBuffer()
        {
            if (isOpen)
            {
                _OR1SerialPort.DiscardOutBuffer();
                _OR1SerialPort.DiscardInBuffer();
            }
        }

        /// <summary>
        /// COM port name.
        /// </summary>
        public string PortName
        {
            get
            {
                return _link.PortName;
            }
        }

        /// <summary>
        /// Gets if COM port is open.
        /// </summary>
        public bool isOpen
        {
            get
            {
                return _link.isOpen;
            }
        }

        /// <summary>
        /// Subscriptions go straight to the serial port, so handlers attach to the port object
        /// itself.
        /// </summary>
        public event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured
        {
            add { _link.CommunicationErrorOccured += value; }
            remove { _link.CommunicationErrorOccured -= value; }
        }

        public event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived
        {
            add { _link.DataFrameReceived += value; }
            remove { _link.DataFrameReceived -= value; }
        }

        public event EventHandler<SocketDataReceivedEventArgs> BroadcastResposeReceived;
        #endregion

        /// <summary>
        /// OR1 version.
        /// </summary>
        public enum OR1Version
        {
            None = 0,
            Version_102,
            Version_103
        }

        /// <summary>
        /// OR1 status.
        /// </summary>
        public enum OR1Status
        {
            Unknown = 0x00,
            /// <summary>
            /// Status values are the ASCII characters the head sends as its status byte.
            /// </summary>
            Scanning = (int)'_',
            Connecting = (int)'?',
            Disconnecting = (int)'!',
            InvalidPin = (int)'I',
            Locked = (int)'L',
            Connected = (int)'G'
        }
    }
}
