/*
 * Builds DataFrame objects for a meter's commands. Each method lays out a one-letter command byte
 * and any arguments, runs the bytes through Crc.Add, and pairs the result with a fixed integer;
 * some methods also pass true. The methods share no state, so they can be called in any order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class PAT805CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'V' }), 18);
        }

        public DataFrame SerialNumber()
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'R', 0x03, 0x00 }), 258);
        }

        public DataFrame LastSelectedCellIndex(int bank)
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'O', (byte)bank }), 3);
        }

        public DataFrame FetchData(int bank, int cell)
        {
            // Cell is written before bank, the reverse of the parameter order. Both are cast to
            // byte, so a value of 260 keeps only its low eight bits and becomes 4.
            return new DataFrame(Crc.Add(new byte[] { (byte)'D', (byte)cell, (byte)bank }), 90);
        }

        public DataFrame GetTime()
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'T' }), 8, true);
        }

        public DataFrame GetConfigMeter()
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'G' }), 3, true);
        }

        public DataFrame GetPrinterText(int nr)
        {
            var ms = new MemoryStream();

            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write((byte)'R');
                // BinaryWriter writes the ushort little-endian, so nr 3 gives 0x03 0x00, the same
                // bytes SerialNumber lays out by hand.
                bw.Write((ushort)nr);

                return new DataFrame(Crc.Add(ms.ToArray()), 258, true);
            }
        }

        public DataFrame GetManualSettings()
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'H' }), 58, true);
        }

        public DataFrame GetAutoSettings(int nrsekwencji)
        {
            return new DataFrame(Crc.Add(new byte[] { (byte)'Q', (byte)nrsekwencji }), 109, true);
        }

        public DataFrame SendConfiguration(List<byte> data)
        {
            // No command byte is added here, unlike the other methods, so the list goes through
            // Crc.Add exactly as given. An empty list becomes an empty array.
            return new DataFrame(Crc.Add(data.ToArray()), 3);
        }
    }
}
