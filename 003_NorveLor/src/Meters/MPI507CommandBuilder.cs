/*
 * Builds the version request: one command byte plus the short 5, passed through Crc.Add and
 * wrapped in a DataFrame with 28, the length ParseVersionFrame requires.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Collections.Generic;

namespace NorveLor.Meters
{
    class MPI507CommandBuilder 
    {
        public DataFrame VersionFrame()
        {
            List<byte> data = new List<byte> { 0x56 };
            data.AddRange(System.BitConverter.GetBytes((short)5));
            var b = Crc.Add(data.ToArray());

            return new DataFrame(b, 28);
        }
    }
}
