/*
 * Builds the version request by passing the single byte 0x56 through Crc.Add and wrapping the
 * result in a DataFrame together with the value 16.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters;

namespace NorveLor.Meters
{
    class MRU12CommandBuilder
    {


        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x56 }), 16);
        }

    }
}
