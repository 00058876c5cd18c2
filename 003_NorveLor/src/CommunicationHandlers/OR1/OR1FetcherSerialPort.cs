using NorveLor.CommunicationHandlers.Serial;

namespace NorveLor.CommunicationHandlers.OR1
{
    /// <summary>
    /// Ordinary serialport communication implementation for Actaris meter readout.
    /// </summary>
    class OR1FetcherSerialPort : FetcherSerialPort
    {
        public OR1FetcherSerialPort(string portName, SerialPortSettings settings)
            : base(portName, settings)
        {
            // Response timeout of 1000, set before any call to Timeout can change it; the setter
            // also moves the timeout timer the base constructor made.
            possibleTimeout = 1000;
        }
    }
}
