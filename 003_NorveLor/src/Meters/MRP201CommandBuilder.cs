/*
 * Builds MRP201 request frames: a command byte and its arguments, run through Crc.Add and wrapped
 * in a DataFrame with a per-command length.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    internal class MRP201CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            byte[] bytes = Crc.Add(new byte[] { (byte)0x56 });
            return new DataFrame(bytes, 18);
        }
        public DataFrame LastSelectedCellIndex(int bank)
        {
            byte[] bytes = Crc.Add(new byte[] { (byte)0x4f, (byte)bank });
            return new DataFrame(bytes, 3);
        }
        /// <summary>
        /// Wire order is cell, bank, part; each is cast to byte, so values above 255 wrap.
        /// </summary>
        public DataFrame GetData(int bank, int cell, int X)
        {
            byte[] bytes = Crc.Add(new byte[] { (byte)0x44, (byte)cell, (byte)bank, (byte)X });
            return new DataFrame(bytes, 134);


        }
    }
}
