/*
 * Builds the three MIC2510 request frames: a version query, a last-cell-index query for one bank,
 * and a read of one cell. Crc.Add extends each payload before it is wrapped in a DataFrame.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class MIC2510CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[]
            {
                0x56
            }), 18);
        }
        public DataFrame LastSelectedCellIndex(int bank)
        {
            return new DataFrame(Crc.Add(new byte[]
            {
                0x4F,
                (byte)bank
            }), 3);
        }
        /// <summary>
        /// The cell byte comes before the bank byte.
        /// </summary>
        public DataFrame ReadSelectedCellFrame(int bank, int cell)
        {
            return new DataFrame(Crc.Add(new byte[]
            {
                0x44,
                (byte)cell,
                (byte)bank
            }), 496);
        }
    }
}
