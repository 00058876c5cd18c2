/*
 * Adapts FetcherSerialPort to ICommunicationManager: StartCommunication and StopCommunication open
 * and close the port, Send queues a frame, Timeout sets the reply timeout, and the two events
 * forward handlers straight onto the port's own events. Clear and Discard catch exceptions, so on
 * a closed or never opened port they do nothing visible.
 */
using System;

using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.CommunicationHandlers.Serial
{
    class SerialPortManager : ICommunicationManager
    {
        private FetcherSerialPort _serialPort;

        public SerialPortManager(string portComName, SerialPortSettings serialPortSettings)
        {
            _serialPort = new FetcherSerialPort(portComName, serialPortSettings);
            _serialPort.Disposed += _serialPort_Disposed;
        }
        /// <summary>
        /// Wraps a port the caller made (the OR-1 head's).
        /// </summary>
        public SerialPortManager(FetcherSerialPort serialPort)
        {
            // Unlike the other constructor, no Disposed handler is attached here.
            _serialPort = serialPort;
        }
        private void _serialPort_Disposed(object sender, EventArgs e)
        {
          }

        public void Timeout(int time)
        {
            // Changes the delay of the port's existing timeout timer as well as the pin-change
            // wait.
            _serialPort.possibleTimeout = time;
        }
        public void StartCommunication()
        {
            // OpenPort's result is dropped; read isOpen afterwards to know whether the port
            // opened.
            _serialPort.OpenPort();
        }
        public void StopCommunication()
        {
            _serialPort.ClosePort();
        }
        public void Send(DataFrame frame)
        {
            _serialPort.SendMessageFrame(frame);
        }
        public string PortName { get { return _serialPort.PortName; } }
        public bool isOpen { get { return _serialPort.IsOpen; } }

        public void Clear()
        {
            try
            {
                _serialPort.ClearQueue();
            }
            catch(Exception)
            {
                
            }
        }
        public void Discard()
        {
            try
            {
                _serialPort.DiscardInBuffer();
                _serialPort.DiscardOutBuffer();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Handlers are stored on the port itself, so removing one needs the same delegate that was
        /// added.
        /// </summary>
        public event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured
        {
            add
            {
                _serialPort.CommunicationErrorOccured += value;
            }
            remove
            {
                _serialPort.CommunicationErrorOccured -= value;
            }
        }

        public event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived
        {
            add
            {
                _serialPort.DataFrameReceived += value;
            }
            remove
            {
                _serialPort.DataFrameReceived -= value;
            }
        }
        
    }

}
