/*
 * Builds PVM-1020 request frames, each a command letter plus argument bytes passed through
 * Crc.Add, paired with a number matching the reply lengths PVM1020Parser reads, such as 20 and
 * 446.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class PVM1020CommandBuilder
    {
        #region Commands

        public DataFrame VersionFrame() // VersionFrame
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'V' }), 20);
        }

        public DataFrame SerialNumber() // Serial Number
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'Y' }), 8);
        }


        public DataFrame LastCellInBank(int bank) // LastCellInBank
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'O', (byte)bank }), 4);
        }

        public DataFrame GetData(int cell, int bank) // GetData
        {
            // Cell and bank are cast to single bytes, so values above 255 wrap.
            return new DataFrame(Crc.Add(new byte[] { (byte)'D', (byte)cell, (byte)bank, 0 }), 446);
        }


        #endregion
    }
}
