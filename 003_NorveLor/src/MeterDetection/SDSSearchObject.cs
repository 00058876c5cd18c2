using NorveLor.CommunicationHandlers;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
    /// <summary>
    /// The SDS disc. Meters read it through the SDS classes, not through a DataManager.
    /// </summary>
    internal class SDSSearchObject : SearchObject
    {
        public SDSSearchObject()
        {
            Description = "SDS";
        }

        public override Meter.InterfaceType Type { get { return Meter.InterfaceType.SDS; } }

        protected override ICommunicationManager CreateDataManager(Meter.MeterModel model)
        {
            return null;
        }
    }
}
