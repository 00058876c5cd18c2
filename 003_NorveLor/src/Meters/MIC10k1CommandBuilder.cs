/*
 * Builds the data frame that carries a checksummed version request to a MIC10k1 meter.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    internal class MIC10k1CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(CommunicationHandlers.Crc.Add(new byte[] { 0x01, 0x56 }), 18);
        }
    }
}
