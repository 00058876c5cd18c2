/*
 * Describes the BLE link to a search: it reports InterfaceType.BLE and hands each model a new
 * BLEManager.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.BLE;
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

        protected override ICommunicationManager CreateDataManager(Meter.MeterModel model)
        {
            // The model is ignored, so every model gets the same kind of manager.
            return new BLEManager();
        }
    }
}
