/*
 * Builds the request frames for the MPI508 reader. Each method puts a command code and its
 * arguments into a byte array, passes it through Crc.Add and wraps the result in a DataFrame
 * together with a length. Bank, cell and type numbers are cast to one byte each, so values above
 * 255 wrap.
 */
using System;
using System.Threading;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class MPI508CommandBuilder
    {
        /// <summary>
        /// Waits 50 ms before building the frame.
        /// </summary>
        public DataFrame VersionFrame()
        {
            Thread.Sleep(50);
            var vFrame = new byte[] { 0x56 };
            var vLength = 18;
            return new DataFrame(Crc.Add(vFrame), vLength);
        }

        public DataFrame LastinBank(int bank)
        {
            // The length of 3 matches a reply whose first byte ReceivedConfigBanks reads.
            var vFrame = new byte[] { 0x4F, (byte)bank};
            var vLength = 3;
            return new DataFrame(Crc.Add(vFrame), vLength);
        }

        public DataFrame TypyPomiarow(int bank, int cell)
        {
            var vFrame = new byte[] { 0x54, (byte)bank, (byte)cell };
            // The length of 7 covers the 36 bits that ReceivedMesType reads.
            var vLength = 7;
            return new DataFrame(Crc.Add(vFrame), vLength);
        }

        public DataFrame GetData(int bank, int cell, int typ)
        {
            var vFrame = new byte[] { 0x44, (byte)bank, (byte)cell, (byte)typ};
            // The length of 18 is the byte count ReceivedDataFrame waits for.
            var vLength = 18;
            return new DataFrame(Crc.Add(vFrame), vLength, true);
        }

        public DataFrame GetLogger()
        {
            var vFrame = new byte[] { 0x6a, 0x6e};
            var vLength = 22;
            return new DataFrame(Crc.Add(vFrame), vLength);
        }

        public DataFrame GetBlockLogger(ushort block)
        {
            // Puts the block number high byte first on a little-endian machine, so block 258
            // becomes 0x01, 0x02.
            byte[] register = BitConverter.GetBytes(block);
            var vFrame = new byte[] { 0x6a, 0x62, 0x0, 0x0 };
            vFrame[2] = register[1];
            vFrame[3] = register[0];
            var vLength = 18;
            return new DataFrame(Crc.Add(vFrame), vLength);
        }
    }
}
