using NorveLor.CommunicationHandlers;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
    /// <summary>
    /// Bluetooth Low Energy.
    /// </summary>
    internal class BLESearchObject : SearchObject
    {
        public BLESearchObject()
        {
            Description = "BLE";
        }

        public override Meter.InterfaceType Type { get { return Meter.InterfaceType.BLE; } }

        // BLEManager is not in the build yet (its other half and the WinRT stand-in are missing).
        protected override ICommunicationManager CreateDataManager(Meter.MeterModel model)
        {
            return null;
        }
    }
}
