using NorveLor.CommunicationHandlers;
using NorveLor.MeterDetection;
using NorveLor.Meters;

namespace Tests.Support
{
    /// <summary>
    /// A serial-port search object whose Initialize keeps handing out the same FakeLink.
    /// </summary>
    internal class FakeSearchObject : SearchObject
    {
        private readonly FakeLink _link;

        public FakeSearchObject(FakeLink link)
        {
            _link = link;
            Description = "fake serial port";
        }

        public override Meter.InterfaceType Type { get { return Meter.InterfaceType.SerialPort; } }

        protected override ICommunicationManager CreateDataManager(Meter.MeterModel model)
        {
            return _link;
        }
    }
}
