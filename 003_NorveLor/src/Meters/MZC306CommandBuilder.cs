/*
 * Builds request frames from a command letter and byte arguments run through Crc.Add, each wrapped
 * in a DataFrame with its own number.
 */
using System;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    internal class MZC306CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { Convert.ToByte('V') }), 18);
        }
        public DataFrame LastSelectedCellIndex(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { Convert.ToByte('O'), (byte)bank }), 3, true);
        }

        public DataFrame FetchCellContentFlags(int bank, int cell)
        {
            return new DataFrame(Crc.Add(new byte[] { Convert.ToByte('T'), (byte)bank, (byte)cell }), 34);
        }

        public DataFrame Data(int bank, int cell, int typ_pomiaru)
        {
            // The (byte) casts keep only the low eight bits, so bank, cell and type must lie in 0
            // to 255.
            return new DataFrame(Crc.Add(new byte[] { Convert.ToByte('D'), (byte)bank, (byte)cell, (byte)typ_pomiaru }), 16, true);
        }
    }
}
