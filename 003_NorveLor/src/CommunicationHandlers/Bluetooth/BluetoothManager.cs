/*
 * Wraps a BluetoothFetcherSerialPort so it can be used through ICommunicationManager. The
 * constructor creates the port from the given name and settings, and most members pass straight
 * through to it: open, close, timeout, queue clearing, sending and the state queries. The error
 * and data events keep no handlers of their own. Their add and remove accessors attach the
 * delegate directly to the port's events.
 */
using System;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.Serial;

namespace NorveLor.CommunicationHandlers.Bluetooth
{
    class BluetoothManager:ICommunicationManager
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every call and subscription acts
        /// on the same port.
        /// </summary>
        private BluetoothFetcherSerialPort _BluetoothSerialPort;
        public BluetoothManager(String portComName, SerialPortSettings settings)
        {
            _BluetoothSerialPort = new BluetoothFetcherSerialPort(portComName, settings);
        }

        #region ICommunicationManager Members

        public void StartCommunication()
        {
            _BluetoothSerialPort.OpenPort();
        }

        public void StopCommunication()
        {
            _BluetoothSerialPort.ClosePort();
        }

        public void Timeout(int time)
        {
            // Replaces the 1000 that the BluetoothFetcherSerialPort constructor assigns to this
            // same member.
            _BluetoothSerialPort.possibleTimeout = time;
        }

        public void Clear()
        {
            _BluetoothSerialPort.ClearQueue();

        }

        public void Send(DataFrame frame)
        {
            
            _BluetoothSerialPort.SendMessageFrame(frame);
        }

        public String PortName
        {
            get { return _BluetoothSerialPort.PortName; }
        }

        public bool isOpen
        {
            get { return _BluetoothSerialPort.IsOpen; }
        }

        #endregion

        #region ICommunicationManager Members


        /// <summary>
        /// The manager stores no delegate list: handlers live on the port's event, so a handler is
        /// detached only by removing the same delegate instance through this property.
        /// </summary>
        public event EventHandler<FetcherEventArgs.FetcherCommunicationErrorEventArgs> CommunicationErrorOccured
        {
            add
            {
                _BluetoothSerialPort.CommunicationErrorOccured +=value;
            }
            remove
            {
                _BluetoothSerialPort.CommunicationErrorOccured -= value;
            }
        }

        public event EventHandler<FetcherEventArgs.FetcherDataReceivedEventArgs> DataFrameReceived
        {
                    add
                    {
                        _BluetoothSerialPort.DataFrameReceived += value;
                    }
                    remove
                    {
                        _BluetoothSerialPort.DataFrameReceived-= value;
                    }
        }
        #endregion

        #region ICommunicationManager Members


        public event EventHandler<FetcherEventArgs.SocketDataReceivedEventArgs> BroadcastResposeReceived;

        #endregion
    }
}
