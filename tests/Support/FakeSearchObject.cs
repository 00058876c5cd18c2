using NorveLor.CommunicationHandlers;
using NorveLor.MeterDetection;
using NorveLor.Meters;

namespace Tests.Support
{
    /// <summary>
    /// A search object (a serial port unless another link type is given) whose Initialize keeps
    /// handing out the same link (a FakeLink, or an OR1Manager on one).
    /// </summary>
    internal class FakeSearchObject : SearchObject
    {
        private readonly ICommunicationManager _link;
        private readonly Meter.InterfaceType _type;

        public FakeSearchObject(ICommunicationManager link, Meter.InterfaceType type = Meter.InterfaceType.SerialPort)
        {
            _link = link;
            _type = type;
            Description = "fake serial port";
        }

        public override Meter.InterfaceType Type { get { return _type; } }

        protected override ICommunicationManager CreateDataManager(Meter.MeterModel model)
        {
            return _link;
        }
    }
}
