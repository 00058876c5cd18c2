/*
 * Builds the version request: a one-byte command with its CRC appended, wrapped with 16 in a
 * DataFrame.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class TE30CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x56 }), 16);
        }
    }
}
