/*
 * Builds MZC305 request frames, each starting with one ASCII command letter followed by bank, cell
 * and type bytes as needed. The bytes are passed through Crc.Add and wrapped in a DataFrame with a
 * per-command number. The (byte) casts keep only the low eight bits, so 256 becomes 0.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers;
using NorveLor.Meters;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Structures;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    internal class MZC305CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'V' }), 18);
        }

        public DataFrame LastSelectedCellIndex(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'O', (byte)bank }), 3);
        }

        public DataFrame FetchCellContentFlags(int bank, int cell)
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'T', (byte)bank, (byte)cell }), 34);
        }

        public DataFrame Data(int bank, int cell, int typ_pomiaru)
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'D', (byte)bank, (byte)cell, (byte)typ_pomiaru }),16,true);
        }

    }
}
