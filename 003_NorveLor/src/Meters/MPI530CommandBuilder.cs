/*
 * Wraps a fixed two-byte command, passed through Crc.Add, in a DataFrame.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    internal class MPI530CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            // Each call builds a new frame, so callers never share one instance.
            return new DataFrame(Crc.Add(new byte[] { 0x1, 0x56 }), 18);
        }
    }
}
