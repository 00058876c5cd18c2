using System;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;

namespace Tests.MRU
{
    /// <summary>
    /// MRU-105 (CELLS, double-byte format: every byte goes as two nibbles): search, the enable
    /// handshake with its security code, the last-cell query and one frame per cell.
    /// </summary>
    public class Mru105Tests
    {
        internal static byte[] Nibbles(params byte[] data)
        {
            return data.SelectMany(b => new[] { (byte)(b >> 4), (byte)(b & 0x0F) }).ToArray();
        }

        /// <summary>The meter's float: IEEE with the exponent moved up one bit and the sign in byte 2.</summary>
        internal static byte[] Msp430(float value)
        {
            byte[] t = BitConverter.GetBytes(value);
            int exponent = ((t[3] & 0x7F) << 1) | (t[2] >> 7);
            return new[] { t[0], t[1], (byte)((t[2] & 0x7F) | (t[3] & 0x80)), (byte)(exponent == 0 ? 0 : exponent + 1) };
        }

        private static byte[] Cell(float value, byte function, byte distance)
        {
            return Nibbles(Msp430(value).Concat(new byte[] { function, distance, 0, 0 }).ToArray());
        }

        private byte[] _challenge = { 0x12, 0x34, 0x56, 0x00, 0x00, 0x00 };

        private byte[] Meter(byte[] request)
        {
            byte[] r = new byte[request.Length / 2];
            for (int i = 0; i < r.Length; i++)
            {
                r[i] = (byte)(((request[2 * i] & 0x7F) << 4) | request[2 * i + 1]);
            }
            Assert.True(Crc.Check(r));
            switch (r[0])
            {
                case 0x56:
                    return Crc.Add(Nibbles(Encoding.ASCII.GetBytes("MRU-105 v2.05 xxx")));
                case 0x6F:
                    return Nibbles(_challenge);
                case 0x4E:
                    uint crc = Crc.Calculate(_challenge, 0, 3);
                    bool codeOk = r[1] == (byte)(crc & 0xFF) && r[2] == (byte)(crc >> 8) && r[3] == 0x12 && r[4] == 0x34 && r[5] == 0x56;
                    return Nibbles(codeOk ? (byte)6 : (byte)0x15);
                case 0x4F:
                    return Crc.Add(Nibbles(3, 0, 0));
                case 0x44:
                    switch (r[1])
                    {
                        case 1: return Cell(12.5f, 6, 0);
                        case 2: return Nibbles(0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 0);
                        default: return Cell(2.0f, 47, 4);
                    }
            }
            return null;
        }

        [Fact]
        public void SearchRetrieveAndReadCells()
        {
            FakeLink link = new FakeLink(Meter);
            MRU105 meter = new MRU105();
            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("MRU-105", meter.BasicInformation.MeterName);
            Assert.Equal("2.05", meter.BasicInformation.SoftwareVersion);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.CELLS));
            Assert.Equal(3, ((CellsConfig)config.Config).Range.LastCellInBank);

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config));
            var cells = ((CellsStructure)read.Structure).Structure;
            Assert.Equal(3, cells.Count);
            Assert.Equal(MemoryStructure.ResultIdentificator.RE2P_RE2P, cells[0].Results[1].Identificator);
            Assert.Equal("12.5 Ω", cells[0].Results[1].Value);
            Assert.Empty(cells[1].Results);
            // resistivity 2·π·5 m·2 Ω and the distance byte 4 read as 5 m
            Assert.Equal("62.8 Ωm", cells[2].Results[1].Value);
            Assert.Equal("5 m", cells[2].Results[2].Value);
        }

        [Fact]
        public void SecondReadOnTheSameMeterGivesTheSameCells()
        {
            MRU105 meter = new MRU105();
            Assert.True(MeterRun.Search(meter, new FakeLink(Meter)));
            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.CELLS));
            for (int read = 0; read < 2; read++)
            {
                StructureReadEventArgs e = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                    h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config));
                Assert.Equal(3, ((CellsStructure)e.Structure).Structure.Count);
            }
        }
    }
}
