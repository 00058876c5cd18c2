/*
 * Serial or USB search object whose data manager is a SerialPortManager on the set port name,
 * opened with the serial settings the catalogue gives for whichever model Initialize is called
 * with.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.Serial;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
    /// <summary>
    /// A serial or USB port.
    /// </summary>
    internal class SerialPortSearchObject : SearchObject
    {
        private string _portName;

        public string PortName
        {
            get { return _portName; }
            set { _portName = value; }
        }

        public override Meter.InterfaceType Type { get { return Meter.InterfaceType.SerialPort; } }

        /// <summary>
        /// Runs on each Initialize, so PortName must be set first; each model probed gets a new
        /// manager on the same port.
        /// </summary>
        protected override ICommunicationManager CreateDataManager(Meter.MeterModel model)
        {
            return new SerialPortManager(_portName, new MetersXmlHandler().RetrieveSerialPortSettings(model));
        }
    }
}
