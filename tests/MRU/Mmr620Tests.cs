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
    /// MMR-620 (BANKSANDCELLS): enable (ACK), last cell of banks 1 to 10, then one 18-byte record
    /// a cell with three big-endian floats; an empty cell answers with 255.
    /// </summary>
    public class Mmr620Tests
    {
        /// <summary>
        /// Reverses the host-order bytes, which gives big-endian on a little-endian host.
        /// </summary>
        private static byte[] BigEndian(float value)
        {
            return BitConverter.GetBytes(value).Reverse().ToArray();
        }

        private static byte[] Meter(byte[] request)
        {
            // Every request the meter class sends must carry a valid CRC.
            Assert.True(Crc.Check(request));
            switch ((char)request[0])
            {
                case 'V':
                    return Crc.Add(Encoding.ASCII.GetBytes("MMR-620 v1.04 ab"));
                case 's':
                    // The enable command gets a bare ACK with no CRC.
                    return new byte[] { 6 };
                case 'O':
                    // Only bank 2 reports a last cell (2). The other nine report 0, as asserted
                    // below.
                    return Crc.Add((byte)(request[1] == 2 ? 2 : 0));
                case 'D':
                    // Only bank 2 has cells to read.
                    Assert.Equal(2, request[1]);
                    if (request[2] == 2)
                    {
                        // Cell 2 answers 255 and is read as empty. These 3 bytes carry no CRC.
                        return new byte[] { 255, 0, 0 };
                    }
                    // resistance object, 0.1 A, R 0.5 Ω, RF 1.2 Ω, RR 0.5 Ω
                    byte[] record = new byte[18];
                    record[1] = 0x03;
                    BigEndian(0.5f).CopyTo(record, 4);
                    BigEndian(1.2f).CopyTo(record, 8);
                    BigEndian(0.5f).CopyTo(record, 12);
                    return record;
            }
            return null;
        }

        [Fact]
        public void SearchRetrieveAndReadBanks()
        {
            FakeLink link = new FakeLink(Meter);
            MMR620 meter = new MMR620();
            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("1.04", meter.BasicInformation.SoftwareVersion);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.BANKSANDCELLS));
            // Bank 2 sits at index 1.
            Assert.Equal(new[] { 0, 2, 0, 0, 0, 0, 0, 0, 0, 0 }, ((BanksAndCellsConfig)config.Config).CellRanges.Select(r => r.LastCellInBank).ToArray());

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config));
            var bank = ((BanksAndCellsStructure)read.Structure).Structure[1];
            Assert.Equal(2, bank.Count);
            // The first result is skipped. 0.5 Ω shows as "500 mΩ" but 1.2 Ω as "1.200 Ω".
            Assert.Equal(
                new[] { "R_NOISE=NO", "R_R=500 mΩ", "R_RF=1.200 Ω", "R_RR=500 mΩ", "R_I=0.1 A", "R_OBJECTTYPE=R", "R_CABLEORDER=GOOD", "LIMIT=NO", "R_BAT=OK" },
                bank[0].Results.Skip(1).Select(r => r.Identificator + "=" + r.Value).ToArray());
            // An empty cell still counts, with no results.
            Assert.Empty(bank[1].Results);
        }

        [Fact]
        public void SecondRetrieveAndReadStartAfresh()
        {
            // bank 2 holds 2 cells at the first run and 3 at the second
            int lastInBank2 = 2;
            // The lambda reads lastInBank2 when called, so the second run sees 3.
            FakeLink link = new FakeLink(request => (char)request[0] == 'O' && request[1] == 2 ? Crc.Add((byte)lastInBank2) : Meter(request));
            MMR620 meter = new MMR620();
            Assert.True(MeterRun.Search(meter, link));

            for (int run = 0; run < 2; run++)
            {
                ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                    h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.BANKSANDCELLS));
                Assert.Equal(new[] { 0, lastInBank2, 0, 0, 0, 0, 0, 0, 0, 0 }, ((BanksAndCellsConfig)config.Config).CellRanges.Select(r => r.LastCellInBank).ToArray());

                StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                    h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config));
                // The second read lists 3 cells, so nothing from the first run is carried over.
                Assert.Equal(lastInBank2, ((BanksAndCellsStructure)read.Structure).Structure[1].Count);
                lastInBank2 = 3;
            }
        }
    }
}
