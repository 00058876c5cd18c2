using System;
using NorveLor.CommunicationHandlers.Serial;

namespace NorveLor.CommunicationHandlers.Bluetooth
{
    /// <summary>
    /// Serial port variant for Bluetooth links that starts with a possible timeout of 1000.
    /// </summary>
    class BluetoothFetcherSerialPort:FetcherSerialPort
    {
        public BluetoothFetcherSerialPort(String portName, SerialPortSettings settings)
            : base(portName, settings)
        {
            // Overrides the base value (and the timer's delay) after the base constructor has run;
            // Timeout can change it later.
            possibleTimeout = 1000;
            
        }
                
    }
}
