using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class TM5001CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            // Version request: the single byte 0x56 plus CRC, expecting an 18-byte reply, as for
            // MIC5001.
            return new DataFrame(Crc.Add(new byte[] { 0x56 }), 18);
        }
    }
}
