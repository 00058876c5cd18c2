using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
    /// <summary>
    /// A port with the OR-1 infrared head; the head's settings come from the catalogue defaults.
    /// </summary>
    internal class OR1SearchObject : SearchObject
    {
        private string _portName;

        public string PortName
        {
            get { return _portName; }
            set { _portName = value; }
        }

        public override Meter.InterfaceType Type { get { return Meter.InterfaceType.OR1; } }

        protected override ICommunicationManager CreateDataManager(Meter.MeterModel model)
        {
            return new OR1Manager(_portName);
        }
    }
}
