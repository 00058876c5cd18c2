/*
 * Builds meter request frames: each payload is split into nibble bytes by
 * ConvertToDoubleByteFormat, mostly after Crc.Add, and wrapped in a DataFrame. For GetData,
 * LastSelectedCellIndex and the second EnableMeter, the number given matches the reply byte count
 * the MZC303E handlers wait for: 40, 8 and 2.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;

namespace NorveLor.Meters
{
    class MZC303ECommandBuilder
    {
        public DataFrame VersionFrame()
        {
            byte[] df = { (byte)'V' };
            df = Crc.Add(df);
            df = ConvertToDoubleByteFormat(df);
            return new DataFrame(df, 36);
        }

        public DataFrame EnableMeter()
        {
            byte[] df = { (byte)'o', (byte)0x04, (byte)0xFA, (byte)0x1F };
            df = Crc.Add(df);
            df = ConvertToDoubleByteFormat(df);
            return new DataFrame(df, 12);
        }

        public DataFrame EnableMeter(byte[] command)
        {
            command = ConvertToDoubleByteFormat(command);
            return new DataFrame(command, 2, true);
        }

        /// <summary>
        /// Splits each byte into a high-nibble byte and a low-nibble byte, doubling the length, and
        /// only the first high byte carries 0x80. Example: {0x41, 0x3C} becomes {0x84, 0x01, 0x03,
        /// 0x0C}.
        /// </summary>
        private byte[] ConvertToDoubleByteFormat(byte[] data)
        {
            byte[] ret = new byte[data.Length << 1];
            for (int i = 0; i < data.Length; ++i)
            {
                ret[(i << 1)] = (byte)((data[i] >> 4) | (i == 0 ? 0x80 : 0x00));
                ret[(i << 1) + 1] = (byte)(data[i] & 0x0F);
            }
            return ret;
        }

        public DataFrame LastSelectedCellIndex(int bank)
        {
            byte[] df = { (byte)'O', (byte)bank , (byte)0x00};
            df = Crc.Add(df);
            df = ConvertToDoubleByteFormat(df);
            return new DataFrame(df, 8, true);
        }

        public DataFrame GetData(int bank, int cell)
        {
            // Sent low byte first: bank 2, cell 5 gives 0x8000 + 205 = 0x80CD, sent as 0xCD then
            // 0x80.
            int adr = 0x8000 + 100 * bank + cell;
            byte[] df = { (byte)'D', (byte)(adr), (byte)(adr >> 8) };
            df = Crc.Add(df);
            df = ConvertToDoubleByteFormat(df);
            return new DataFrame(df, 40, true);
        }

    }
}
