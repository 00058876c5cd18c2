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
    /// MRP-201 (BANKSANDCELLS on a serial link): last cell of the 10 banks, then each cell as four
    /// 132-byte parts joined into one RCD record; a cell whose first 48 bytes are 255 is empty.
    /// </summary>
    public class Mrp201Tests
    {
        private static byte[] Record()
        {
            // 528 = 4 × 132, the four parts of one cell. Clearing the first 50 bytes keeps the
            // first 48 from all being 255, which would mark the cell empty.
            byte[] record = Enumerable.Repeat((byte)0xFF, 528).ToArray();
            Array.Clear(record, 0, 50);
            // auto mode, UL 25 V, general purpose, kind A, no overflow, verdict good
            BitConverter.GetBytes((ushort)((1 << 7) | (1 << 5) | (1 << 1) | (1 << 9) | 1)).CopyTo(record, 50);
            BitConverter.GetBytes(12.3f).CopyTo(record, 52);
            // RE of 150 Ω shows as "0.15 kΩ". The 30 at offset 62 shows as "30 mA", and 12.3 at
            // offset 52 shows as "12.3 V".
            BitConverter.GetBytes(150f).CopyTo(record, 56);
            BitConverter.GetBytes((ushort)30).CopyTo(record, 62);
            return record;
        }

        private static byte[] Meter(byte[] request)
        {
            Assert.True(Crc.Check(request));
            switch (request[0])
            {
                case 0x56:
                    return Crc.Add(Encoding.ASCII.GetBytes("MRP-201 v 2.11 a"));
                case 0x4F:
                    // Query byte 1 equal to 1 answers 2, which lands at index 1 of CellRanges.
                    return Crc.Add((byte)(request[1] == 1 ? 2 : 0));
                case 0x44:
                    // Byte 2 is always 1 here. Byte 1 selects which cell gets the record, and byte
                    // 3 is the part.
                    Assert.Equal(1, request[2]);
                    // Cell 1 gets its 132-byte slice. Any other cell gets all 0xFF, so its first
                    // part alone marks it empty.
                    byte[] part = request[1] == 1 ? Record().Skip(132 * request[3]).Take(132).ToArray() : Enumerable.Repeat((byte)0xFF, 132).ToArray();
                    return Crc.Add(part);
            }
            return null;
        }

        [Fact]
        public void SearchRetrieveAndReadBanks()
        {
            FakeLink link = new FakeLink(Meter);
            MRP201 meter = new MRP201();
            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("2.11", meter.BasicInformation.SoftwareVersion);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.BANKSANDCELLS));
            Assert.Equal(new[] { 0, 2, 0, 0, 0, 0, 0, 0, 0, 0 }, ((BanksAndCellsConfig)config.Config).CellRanges.Select(r => r.LastCellInBank).ToArray());

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config));
            var bank = ((BanksAndCellsStructure)read.Structure).Structure[1];
            Assert.Equal(2, bank.Count);
            Assert.Equal(
                new[] { "RCD_AUTORESULT=GOOD", "RCD_TYPE=[]", "RCD_IDN=30 mA", "RCD_UL=25 V", "RCD_UB=12.3 V", "RCD_RE=0.15 kΩ", "RCD_KIND=A" },
                bank[0].Results.Skip(1).Select(r => r.Identificator + "=" + r.Value).ToArray());
            Assert.Empty(bank[1].Results);
            // the four parts of cell 1, then the first part of the empty cell 2
            Assert.Equal(new[] { 0, 1, 2, 3, 0 }, link.Sent.Where(s => s[0] == 0x44).Select(s => (int)s[3]).ToArray());
        }
    }
}
