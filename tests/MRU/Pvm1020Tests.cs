/*
 * Runs a PVM-1020 through search, bank config retrieval and a stored-cell read against MeterSide,
 * which answers by each request's first byte and builds every data reply with Record. Search goes
 * through MeterRun.Search. The SearchObject is then swapped for BluetoothLink, which reports a
 * Bluetooth interface but hands back the same FakeLink, before config and read run. One test
 * checks the bank layout and three continuity readings. The other checks that a record also
 * flagged for open-circuit voltage still yields its continuity resistance.
 */
using System;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.MeterDetection;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;

namespace Tests.MRU
{
    /// <summary>
    /// PVM-1020 (BANKSANDCELLS, config read over Bluetooth): last cell and zero-cell flag of its
    /// 99 banks, then one 446-byte record a cell holding the kinds flagged in its first bytes.
    /// </summary>
    public class Pvm1020Tests
    {
        /// <summary>
        /// Search object whose data manager is the given FakeLink, so only the reported interface
        /// type differs from the search.
        /// </summary>
        private class BluetoothLink : SearchObject
        {
            private readonly FakeLink _link;
            public BluetoothLink(FakeLink link) { _link = link; }
            public override Meter.InterfaceType Type { get { return Meter.InterfaceType.Bluetooth; } }
            protected override ICommunicationManager CreateDataManager(Meter.MeterModel model) { return _link; }
        }

        /// <summary>
        /// Packs one reading in 8 bytes: int mantissa at 0, scale byte at 4 and unit byte at 6,
        /// with bytes 5 and 7 left 0.
        /// </summary>
        private static byte[] Reading(int mantissa, byte scale, byte unit)
        {
            byte[] value = new byte[8];
            BitConverter.GetBytes(mantissa).CopyTo(value, 0);
            value[4] = scale;
            value[6] = unit;
            return value;
        }

        private static byte[] Record(byte kinds = 0x20)
        {
            // 444 data bytes plus the 2-byte CRC make the 446-byte record; time and readings sit
            // at the fixed offsets 184, 192, 200 and 208.
            byte[] record = new byte[444];
            record[0] = kinds;                                 // 0x20: continuity only
            BitConverter.GetBytes(1000UL).CopyTo(record, 184); // time
            Reading(1234, 0x70, 3).CopyTo(record, 192);        // R 12.34 Ω
            Reading(5, 0x60, 3).CopyTo(record, 200);           // forward 0.005 Ω
            Reading(1, 0xB0, 3).CopyTo(record, 208);           // reverse 1 × 100
            // the parser skips a record that starts 21 43 34 and ends in 0; its last byte (the CRC's high byte) is kept non-zero
            while (Crc.Add(record)[445] == 0)
            {
                // Only the last data byte changes, so the time and readings stay as asserted while
                // the CRC moves.
                record[443]++;
            }
            return Crc.Add(record);
        }

        /// <summary>
        /// Plays the meter: each request must pass the CRC check, kinds becomes the flag byte of
        /// every record, and unknown commands get null.
        /// </summary>
        private static byte[] MeterSide(byte[] request, byte kinds)
        {
            Assert.True(Crc.Check(request));
            switch ((char)request[0])
            {
                case 'V':
                    return Crc.Add(Encoding.ASCII.GetBytes("PVM-1020 v 1.23 ab"));
                case 'O':
                    // Two-byte reply, 0 then the last cell, which is 1 only when the request's
                    // second byte is 3; the config shows that bank at CellRanges[2].
                    return Crc.Add(0, (byte)(request[1] == 3 ? 1 : 0));
                case 'D':
                    // The one data request expected carries 1, 3 after its command byte; its
                    // record lands in Structure[2][1].
                    Assert.Equal(new byte[] { 1, 3 }, request.Skip(1).Take(2).ToArray());
                    return Record(kinds);
            }
            return null;
        }

        [Fact]
        public void ARecordOfOpenCircuitVoltageAndContinuityKeepsItsContinuity()
        {
            // flag byte 0x21: open-circuit voltage and continuity
            FakeLink link = new FakeLink(r => MeterSide(r, 0x21));
            PVM1020 meter = new PVM1020();
            Assert.True(MeterRun.Search(meter, link));
            // Swapped after search, so config retrieval and the read both go through the
            // Bluetooth-typed link.
            meter.SearchObject = new BluetoothLink(link);
            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.BANKSANDCELLS));
            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config));
            var cell = ((BanksAndCellsStructure)read.Structure).Structure[2][1];
            // Only presence is checked, since the extra flag bit may add other results around it.
            Assert.Contains("RCONT_R=12.34 Ω", cell.Results.Select(r => r.Identificator + "=" + r.Value));
        }

        [Fact]
        public void SearchRetrieveAndReadBanks()
        {
            FakeLink link = new FakeLink(r => MeterSide(r, 0x20));
            PVM1020 meter = new PVM1020();
            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("1.23", meter.BasicInformation.SoftwareVersion);

            meter.SearchObject = new BluetoothLink(link);
            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.BANKSANDCELLS));
            var ranges = ((BanksAndCellsConfig)config.Config).CellRanges;
            // All 99 banks get a range entry, though only CellRanges[2] holds a cell.
            Assert.Equal(99, ranges.Count);
            Assert.Equal(1, ranges[2].LastCellInBank);
            Assert.False(ranges[2].PvmZeroCellIsAvailable);

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config));
            var bank = ((BanksAndCellsStructure)read.Structure).Structure[2];
            // cell 0 is not stored, so it stands empty before cell 1
            Assert.Equal(2, bank.Count);
            Assert.Empty(bank[0].Results);
            // Skip(1) drops the first result; the readings turn 1234 at 0x70 into 12.34, 5 at 0x60
            // into 0.005 and 1 at 0xB0 into 100.
            Assert.Equal(new[] { "RCONT_R=12.34 Ω", "RCONT_RF=0.005 Ω", "RCONT_RR=100 Ω" },
                bank[1].Results.Skip(1).Take(3).Select(r => r.Identificator + "=" + r.Value).ToArray());
        }
    }
}
