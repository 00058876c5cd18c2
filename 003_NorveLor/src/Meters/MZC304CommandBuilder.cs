/*
 * Builds MZC-304 request frames: each method lays out a command byte and its arguments, passes
 * them through Crc.Add and wraps the result in a DataFrame with a fixed per-command count.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    internal class MZC304CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 0x56 }), 18);
        }
        
        public DataFrame LastSelectedCellIndex(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x4F, (byte)bank }), 3);
        }

        public DataFrame GetData(int bank, int cell, int wybor)
        {
            // Cell is sent before bank, the reverse of the parameter order; each (byte) cast keeps
            // only the low eight bits, so 257 goes out as 1.
            return new DataFrame(Crc.Add(new byte[] { 0x44, (byte)cell, (byte)bank, (byte)wybor }), 134);
        }


    }
}
