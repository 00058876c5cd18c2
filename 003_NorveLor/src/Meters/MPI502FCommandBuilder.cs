/*
 * Builds the version request: byte 0x56, then the 16-bit value 5 in platform byte order (05 00 on
 * little-endian), with a CRC appended and a 28-byte reply expected.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorveLor.Meters
{
    class MPI502FCommandBuilder
    {
        public DataFrame VersionFrame()
        {
            List<byte> msg = new List<byte>() { 0x56 }; // 'V'
            msg.AddRange(System.BitConverter.GetBytes((Int16)5));
            return new DataFrame(Crc.Add(msg.ToArray()), 28);
        }
    }
}
