/*
 * Builds request frames for a meter. Each method packs an opcode byte and any arguments, appends a
 * checksum through Crc.Add, and wraps the bytes with a second per-command value in a DataFrame.
 * The builder holds no state, so calls can come in any order.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NorveLor.Meters
{
    class PAT806CommandBuilder
    {
        public DataFrame VersionFrame() => new DataFrame(Crc.Add(new byte[] { 0x56 }), 0x12);
        public DataFrame LastSelectedCellIndex(int bank) => new DataFrame(Crc.Add(new byte[] { 0x4F, (byte)bank }), 0x03);
        /// <summary>
        /// Cell goes before bank, and each cast keeps only the low 8 bits, so 256 becomes 0.
        /// </summary>
        public DataFrame FetchData(int bank, int cell) => new DataFrame(Crc.Add(new byte[] { 0x44, (byte)cell, (byte)bank }), 0x8C);
        public DataFrame GetTime() => new DataFrame(Crc.Add(new byte[] { 0x54 }), 0x08);
        public DataFrame GetConfigMeter() => new DataFrame(Crc.Add(new byte[] { 0x47 }), 0x03);
        public DataFrame GetManualSettings() => new DataFrame(Crc.Add(new byte[] { 0x48 }), 0x62);
        public DataFrame GetAutoSettings(int nrsekwencji) => new DataFrame(Crc.Add(new byte[] { 0x51, (byte)nrsekwencji }), 0xD0);

        public DataFrame GetPrinterText(int nr)
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write((byte)0x52);
            // BinaryWriter writes little-endian, so nr 300 (0x012C) adds bytes 0x2C, 0x01 after
            // the opcode.
            bw.Write((ushort)nr);
            return new DataFrame(Crc.Add(ms.ToArray()), 0x102);
        }
        public DataFrame SendConfiguration(List<byte> data)
        {
            // The list is sent as given, with only the checksum added, so the caller supplies any
            // opcode byte itself.
            return new DataFrame(Crc.Add(data.ToArray()), 0x03);
        }
    }
}
