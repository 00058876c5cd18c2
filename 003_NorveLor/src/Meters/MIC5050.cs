/*
 * Defines a meter that inherits MIC10k1 but sets its own model value, plus a builder whose
 * VersionFrame returns a frame built from a constant two-byte payload.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    internal class MIC5050: MIC10k1
    {
        public MIC5050()
        {
            _model = MeterModel.MIC5050;
        }
    }


    internal class MIC5050CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            byte[] data = new byte[] { 0x01, 0x56 };
            return new DataFrame(Crc.Add(data), 18);
        }
    }
}
