using System;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    /// <summary>
    /// Each request is the command bytes with a CRC added by Crc.Add. The second DataFrame argument
    /// is the expected reply length in bytes: a 124-byte cell record (MIC5010Parser.CELL_SIZE) or a
    /// one-byte cell index, each followed by its 2-byte CRC.
    /// </summary>
    class MIC5010CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new Byte[] { 0x56 }), 18);
        }

        public DataFrame ReadSelectedCellFrame(int bank, int cell)
        {
            // The cell comes before the bank in this command.
            return new DataFrame(Crc.Add(new byte[] { 0x44, (byte)cell, (byte)bank }), 126);
        }

        public DataFrame LastSelectedCellIndex(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { 0x4F, (byte)bank }), 3);
        }
    }
}
