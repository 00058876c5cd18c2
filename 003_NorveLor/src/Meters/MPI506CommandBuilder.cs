/*
 * Builds MPI506 request frames from a one-byte command code, a 16-bit value written by
 * BitConverter in the machine's byte order and any bank or cell bytes. Crc.Add is applied to these
 * bytes, and the result is wrapped in a DataFrame with the reply length to expect.
 */
using System;
using System.Collections.Generic;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor;

namespace NorveLor.Meters
{
    internal class MPI506CommandBuilder
    {
        /// <exclude />
        public DataFrame VersionFrame()
        {
            var header = new List<byte> { 0x56 };
            header.AddRange(BitConverter.GetBytes((short)5));

            return new DataFrame(Crc.Add(header.ToArray()), 28);
        }
        /// <exclude />
        public DataFrame LastCell(int bank)
        {
            var header = new List<byte> { 0x4F };
            header.AddRange(BitConverter.GetBytes((short)6));
            header.Add((byte)bank);

            return new DataFrame(Crc.Add(header.ToArray()), 6);
        }
        /// <exclude />
        public DataFrame ReadData(int bank, int cell)
        {
            var header = new List<byte> { 0x44 }; //44
            header.AddRange(BitConverter.GetBytes((short)7)); //07
            // The cell goes before the bank, and each is cast to a byte, so values above 255 wrap.
            header.Add((byte)cell);
            header.Add((byte)bank);

            return new DataFrame(Crc.Add(header.ToArray()), 531, true);
        }
    }
}
