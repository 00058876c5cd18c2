/*
 * Drives an MZC-306 through search, bank config retrieval and one stored-cell read against a
 * FakeLink whose answers come from Meter, chosen by each request's first byte. The test checks the
 * version taken from the version reply and the last cell of bank index 4. It also checks three
 * loop results derived from one 16-byte record.
 */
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
    /// MZC-306 (BANKSANDCELLS): last cell of the 10 banks, the measurement kinds stored in each
    /// cell (a bit field), then one 16-byte record per kind.
    /// </summary>
    public class Mzc306Tests
    {
        /// <summary>
        /// Plays the meter: every request must pass the CRC check, and any command other than V, O,
        /// T or D gets null.
        /// </summary>
        private static byte[] Meter(byte[] request)
        {
            Assert.True(Crc.Check(request));
            switch ((char)request[0])
            {
                case 'V':
                    return Crc.Add(Encoding.ASCII.GetBytes("MZC306 1.02 abcd"));
                case 'O':
                    // Only the query whose second byte is 4 reports a last cell of 1; every other
                    // bank reports 0, so CellRanges[4] holds the single cell read below.
                    return Crc.Add((byte)(request[1] == 4 ? 1 : 0));
                case 'T':
                    byte[] kinds = new byte[32];
                    // Only the lowest bit of the first kind byte is set, so the cell stores one
                    // measurement kind.
                    kinds[0] = 0x01;
                    return Crc.Add(kinds);
                case 'D':
                    // The one data request expected carries 4, 1, 0 after its command byte.
                    Assert.Equal(new byte[] { 4, 1, 0 }, request.Skip(1).Take(3).ToArray());
                    // L-N loop: Z 0.5 Ω at angle 0, measured voltage 230.0 V
                    byte[] record = new byte[16];
                    record[1] = 0x08;
                    BitConverter.GetBytes(0.5f).CopyTo(record, 2);
                    BitConverter.GetBytes((ushort)2300).CopyTo(record, 10);
                    // Unlike the other replies, the record goes back without Crc.Add.
                    return record;
            }
            return null;
        }

        [Fact]
        public void SearchRetrieveAndReadBanks()
        {
            FakeLink link = new FakeLink(Meter);
            MZC306 meter = new MZC306();
            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("1.02", meter.BasicInformation.SoftwareVersion);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.BANKSANDCELLS));
            Assert.Equal(1, ((BanksAndCellsConfig)config.Config).CellRanges[4].LastCellInBank);

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config));
            // Worked: 230.0 V over 0.5 Ω gives 460 A, and with angle 0 the resistance equals Z;
            // Skip(1) drops the first result before the three loop results.
            var cell = ((BanksAndCellsStructure)read.Structure).Structure[4].Single();
            // fault current 230 V / 0.5 Ω, resistance Z·cos 0
            Assert.Equal(new[] { "ZLN_ZLN=0.50 Ω", "ZLN_IK=460 A", "ZLN_R=0.50 Ω" },
                cell.Results.Skip(1).Take(3).Select(r => r.Identificator + "=" + r.Value).ToArray());
        }
    }
}
