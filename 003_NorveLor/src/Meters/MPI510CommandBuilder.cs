/*
 * Builds meter request frames: each method writes an ASCII command letter or two plus parameter
 * bytes, passes them through Crc.Add and wraps the result in a DataFrame. The class keeps no
 * state, so calls may come in any order.
 */
using System;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class MPI510CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            // Blocks the calling thread for 50 ms before building the frame.
            System.Threading.Thread.Sleep(50);
            return new DataFrame(Crc.Add(new byte[] { (byte)'V' }), 18);
        }

        public DataFrame LastinBank(int bank)
        {
            // The (byte) casts keep only the low 8 bits, so bank 300 is sent as 44.
            return new DataFrame(Crc.Add(new byte[] { (byte)'O', (byte)bank }), 3);
        }

        public DataFrame TypyPomiarow(int bank, int cell)
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'T', (byte)bank, (byte)cell }), 7);
        }

        public DataFrame GetData(int bank, int cell, int typ)
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'D', (byte)bank, (byte)cell, (byte)typ }), 18, true);
        }

        public DataFrame GetLogger()
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'j', (byte)'n' }), 22);
        }

        public DataFrame GetBlockLogger(ushort block)
        {
            byte[] blockAsBytes = BitConverter.GetBytes(block);
            // On little-endian hosts index 1 holds the high byte, so block 0x1234 is sent as 0x12
            // then 0x34.
            return new DataFrame(Crc.Add(new byte[] { (byte)'j', (byte)'b', blockAsBytes[1], blockAsBytes[0] }), 18);
        }
    }
}
