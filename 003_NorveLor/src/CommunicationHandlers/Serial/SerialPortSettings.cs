/*
 * Plain holder of line settings that FetcherSerialPort's constructor copies onto the port; nothing
 * is validated.
 */
using System.IO.Ports;

namespace NorveLor.CommunicationHandlers.Serial
{
    internal class SerialPortSettings
    {
        /// <summary>
        /// NackByte defaults to 33 unless set; every other value keeps its type's default until
        /// assigned.
        /// </summary>
        private int _nackByte = 33;
        private int _baudRate;
        private int _dataBits;
        private Parity _parity;
        private StopBits _stopBits;
        private Handshake _handshake;

        public int BaudRate { get { return _baudRate; } set { _baudRate = value; } }
        public int DataBits { get { return _dataBits; } set { _dataBits = value; } }
        public Parity Parity { get { return _parity; } set { _parity = value; } }
        public StopBits StopBits { get { return _stopBits; } set { _stopBits = value; } }
        public Handshake Handshake { get { return _handshake; } set { _handshake = value; } }
        public int NackByte { get { return _nackByte; } set { _nackByte = value; } }

    }
}
