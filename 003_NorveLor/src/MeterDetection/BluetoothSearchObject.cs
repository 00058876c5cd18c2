using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.Bluetooth;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
    /// <summary>
    /// A Bluetooth serial (SPP) port. The line settings are the model's serial settings; a model
    /// listed without a serial link gets the catalogue's default line settings.
    /// </summary>
    internal class BluetoothSearchObject : SearchObject
    {
        private string _portName;

        public string PortName
        {
            get { return _portName; }
            set { _portName = value; }
        }

        public override Meter.InterfaceType Type { get { return Meter.InterfaceType.Bluetooth; } }

        protected override ICommunicationManager CreateDataManager(Meter.MeterModel model)
        {
            MetersXmlHandler xmlHandler = new MetersXmlHandler();
            if (xmlHandler.ListOfInterfacesForMeterModel(model).Contains(Meter.InterfaceType.SerialPort))
            {
                return new BluetoothManager(_portName, xmlHandler.RetrieveSerialPortSettings(model));
            }
            return new BluetoothManager(_portName, xmlHandler.RetrieveOR1Settings());
        }
    }
}
