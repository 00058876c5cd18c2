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
    /// MRP-200 (CELLS): its own timed search, the unlock with a security code from the meter's
    /// challenge, the last-cell query and one 8-byte record a cell.
    /// </summary>
    public class Mrp200Tests
    {
        /// <summary>
        /// Only the first three bytes enter the code, and the fourth is ignored.
        /// </summary>
        private static readonly byte[] Challenge = { 0x21, 0x43, 0x65, 0x00 };

        private static byte[] Meter(byte[] request)
        {
            Assert.True(Crc.Check(request));
            switch (request[0])
            {
                case 0x56:
                    return Crc.Add(Encoding.ASCII.GetBytes("MRP-200 v1.10 ab"));
                case 0x6F:
                    return Crc.Add(Challenge);
                case (byte)'N':
                    // The code is the CRC of the first three challenge bytes, sent low byte then
                    // high byte and followed by those three bytes. Any other answer gets NAK 0x15.
                    uint crc = Crc.Calculate(Challenge, 0, 3);
                    bool codeOk = request[1] == (byte)(crc & 0xFF) && request[2] == (byte)(crc >> 8) && request.Skip(3).Take(3).SequenceEqual(Challenge.Take(3));
                    return new byte[] { (byte)(codeOk ? 6 : 0x15) };
                case 0x4F:
                    return Crc.Add(2, 0);
                case 0x44:
                    if (request[1] == 2)
                    {
                        // Zero values with flag word 0xFFFF mark cell 2 as empty.
                        return Crc.Add(0, 0, 0, 0, 0xFF, 0xFF);
                    }
                    // short-circuit loop: RS 1234 with the /100 flag, IK 185 with the /10 flag;
                    // flag word 0x0001 = RS, factors 1
                    byte[] rs = BitConverter.GetBytes((ushort)(0x2000 | 1234));
                    byte[] ik = BitConverter.GetBytes((ushort)(0x4000 | 185));
                    return Crc.Add(rs[0], rs[1], ik[0], ik[1], 0x01, 0x00);
            }
            return null;
        }

        [Fact]
        public void SearchRetrieveAndReadCells()
        {
            FakeLink link = new FakeLink(Meter);
            MRP200 meter = new MRP200();
            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("1.10", meter.BasicInformation.SoftwareVersion);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.CELLS));
            Assert.Equal(2, ((CellsConfig)config.Config).Range.LastCellInBank);

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config));
            var cells = ((CellsStructure)read.Structure).Structure;
            // The empty cell is still counted.
            Assert.Equal(2, cells.Count);
            // 1234 / 100 = 12.34, shown as "12.3 Ω", and 185 / 10 = 18.5 A.
            Assert.Equal(new[] { "RS_RS=12.3 Ω", "RS_IK=18.5 A" },
                cells[0].Results.Skip(1).Select(r => r.Identificator + "=" + r.Value).ToArray());
            Assert.Empty(cells[1].Results);
        }
    }
}
