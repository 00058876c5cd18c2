/*
 * Reads each kind of memory of the MIC family end to end: a search, then RetrieveStructureConfig,
 * then ReadStructure, all through a FakeLink. The FakeLink is driven by a responder that maps each
 * request's bytes to a reply, or to null for no answer. Config and Read both go through
 * MeterRun.Until, which takes a subscribe and unsubscribe for the meter's finished event and the
 * call that starts the work, then returns that event's arguments. The MIC-5010 responder is
 * internal, so MicParserRuleTests reuses it. Tests that read twice check that the first read
 * leaves nothing behind that changes the second.
 */
using System;
using System.Collections.Generic;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;
using static Tests.MIC.MicFrames;
using Id = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator;

namespace Tests.MIC
{
    /// <summary>
    /// One read per memory kind of the family: search, RetrieveStructureConfig and ReadStructure
    /// through the test double of the link, checked against the frames it played.
    /// </summary>
    public class MicReadTests
    {
        internal static StructureConfig Config(Meter meter, MemoryStructure.MemoryType type)
        {
            // The config that comes back is the one carried by the ConfigRetrievedEventArgs that
            // MeterRun.Until returns.
            return MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(type)).Config;
        }

        internal static MemoryStructure Read(Meter meter, StructureConfig config)
        {
            return MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config)).Structure;
        }

        /// <summary>
        /// MIC-5010: bank 1 holds two cells (an insulation and a continuity record), the other
        /// banks none.
        /// </summary>
        internal static byte[] Mic5010(byte[] request)
        {
            if (Is(request, 0x56))
            {
                // Command 0x56 asks for identification: a 16-character ASCII text, from which the
                // search takes MeterName "MIC-5010" and SoftwareVersion "1.07".
                return Reply(Ascii("MIC-5010  1.07  "));
            }
            if (Is(request, 0x4F))
            {
                // Command 0x4F asks for a bank's cell count; byte 1 holds the bank, and bank 1
                // reports 2 cells while any other reports 0.
                return Reply(new byte[] { (byte)(request[1] == 1 ? 2 : 0) });
            }
            // Cell requests are answered only when byte 2 is 1; then byte 1 equal to 1 gets the
            // insulation cell, and any other value gets the continuity cell.
            if (Is(request, 0x44) && request[2] == 1)
            {
                return Reply(request[1] == 1 ? Mic5010RisoCell(false, 1e8f, 1.5e8f, 3e8f) : Mic5010RcontCell(1.23f, 2f));
            }
            // Null means the request goes unanswered, which the link reports as an error.
            return null;
        }

        [Fact]
        public void Mic5010ReadsBanksAndCells()
        {
            MIC5010 meter = new MIC5010();
            Assert.True(MeterRun.Search(meter, new FakeLink(Mic5010)));
            Assert.Equal("1.07", meter.BasicInformation.SoftwareVersion);
            Assert.Equal("MIC-5010", meter.BasicInformation.MeterName);

            BanksAndCellsConfig config = (BanksAndCellsConfig)Config(meter, MemoryStructure.MemoryType.BANKSANDCELLS);
            // The 0x4F replies become the cell ranges: bank 1 ends at cell 2, and bank 2 has none.
            Assert.Equal(2, config.CellRanges[0].LastCellInBank);
            Assert.Equal(0, config.CellRanges[1].LastCellInBank);

            List<List<ResultSet>> banks = ((BanksAndCellsStructure)Read(meter, config)).Structure;
            // The structure keeps all 10 banks even though only the first holds cells.
            Assert.Equal(10, banks.Count);
            Assert.Equal(2, banks[0].Count);
            Assert.Empty(banks[1]);
            ResultSet riso = banks[0][0];
            Assert.Equal("function", Value(riso, Id.RISO));
            Assert.Equal("1000 V", Value(riso, Id.RISO_UN));
            Assert.Equal("1.500 ", Value(riso, Id.RISO_AB1));
            Assert.Equal("2.000 ", Value(riso, Id.RISO_AB2));
            ResultSet rcont = banks[0][1];
            // Both floats are shown with two decimals; 1.23 Ω is under the 2 Ω limit, so the
            // verdict is GOOD.
            Assert.Equal("1.23 Ω", Value(rcont, Id.RCONT_R));
            Assert.Equal("2.00 Ω", Value(rcont, Id.RCONT_RESISTANCE_LIMIT));
            Assert.Equal("GOOD", Value(rcont, Id.RCONT_VERDICT));
        }

        [Fact]
        public void Mic5010ReadsTheSameCellsAgainOnASecondRead()
        {
            MIC5010 meter = new MIC5010();
            Assert.True(MeterRun.Search(meter, new FakeLink(Mic5010)));
            BanksAndCellsConfig config = (BanksAndCellsConfig)Config(meter, MemoryStructure.MemoryType.BANKSANDCELLS);
            // The first read's result is thrown away; the second read, made with the same config,
            // must still find both cells.
            Read(meter, config);

            List<List<ResultSet>> banks = ((BanksAndCellsStructure)Read(meter, config)).Structure;
            Assert.Equal(10, banks.Count);
            Assert.Equal(2, banks[0].Count);
            Assert.Equal("function", Value(banks[0][0], Id.RISO));
            Assert.Equal("1.23 Ω", Value(banks[0][1], Id.RCONT_R));
        }

        /// <summary>
        /// MIC-5001 with one insulation cell in bank 1: the first config request and the cell
        /// request each go unanswered until the link reports the error, and the read still ends.
        /// </summary>
        [Fact]
        public void Mic5001ReadsTheCellAfterAConfigRequestWentUnanswered()
        {
            // Each counter is tested with a postfix decrement, so it answers null while it is 4,
            // 3, 2 and 1; the fifth request of that kind gets a real reply.
            int configLost = 4, cellLost = 4;
            // A 526-byte cell with flags 0x0040 at offset 0 and 1000 at offset 2, which the read
            // shows as an insulation result at 1000 V.
            byte[] cell = new byte[526];
            Put(cell, 0, (ushort)0x0040);
            Put(cell, 2, (ushort)1000);
            MIC5001 meter = new MIC5001();
            Assert.True(MeterRun.Search(meter, new FakeLink(request =>
            {
                if (Is(request, 0x56)) return Reply(Ascii("MIC-5001  1.07  "));
                if (Is(request, 0x4F)) return configLost-- > 0 ? null : Reply(new byte[] { (byte)(request[1] == 1 ? 1 : 0) });
                // Because of the short-circuit &&, only cell requests use up cellLost; any other
                // request gets the cell bytes straight away.
                return Is(request, 0x44) && cellLost-- > 0 ? null : Reply(cell);
            })));
            BanksAndCellsConfig config = (BanksAndCellsConfig)Config(meter, MemoryStructure.MemoryType.BANKSANDCELLS);

            List<List<ResultSet>> banks = ((BanksAndCellsStructure)Read(meter, config)).Structure;
            Assert.Single(banks[0]);
            Assert.Equal("function", Value(banks[0][0], Id.RISO));
            Assert.Equal("1000 V", Value(banks[0][0], Id.RISO_UN));
        }

        /// <summary>
        /// Every IRM-1 timestamp is set relative to this fixed moment.
        /// </summary>
        private static readonly DateTime First = new DateTime(2024, 5, 6, 7, 8, 9);

        /// <summary>
        /// IRM-1 with serial number AB1234: two cells and a logger of two records before the
        /// end marker (record number -1).
        /// </summary>
        private static byte[] Irm1(byte[] request)
        {
            if (Is(request, 0x06, 0x00, (byte)'V'))
            {
                // The 27-byte identification reply holds the serial number at byte 3, the version
                // at byte 9 and the name at byte 13.
                byte[] version = new byte[27];
                Ascii("AB1234").CopyTo(version, 3);
                Ascii("1.2").CopyTo(version, 9);
                Ascii("IRM-1     ").CopyTo(version, 13);
                return Reply(version);
            }
            // Page requests carry the serial number: "AB" as text, 1234 as a number.
            if (request[3] != 'A' || request[4] != 'B' || BitConverter.ToInt16(request, 5) != 1234)
            {
                return null;
            }
            if (Is(request, 0x0C, 0x00, (byte)'U'))
            {
                // Cell requests carry the page number at byte 8; page 0xFFFF asks for the config,
                // which holds a cell count of 2 at byte 55.
                ushort page = BitConverter.ToUInt16(request, 8);
                if (page == 0xFFFF)
                {
                    byte[] config = new byte[57];
                    BitConverter.GetBytes((ushort)2).CopyTo(config, 55);
                    return Reply(config);
                }
                // Cell 2 was measured before cell 1, so the read must put it first.
                return IrmPage(false, page == 1 ? First : First.AddHours(-1), 500000 + page, 0);
            }
            if (Is(request, 0x0B, 0x00, (byte)'J'))
            {
                // Logger requests carry the page at byte 7. Pages 1 and 2 carry their own record
                // number and irradiance 700000 + page; page 3 and any later page carry -1, the end
                // marker.
                ushort page = BitConverter.ToUInt16(request, 7);
                return IrmPage(true, First.AddMinutes(page), 700000 + page, (short)(page < 3 ? page : -1));
            }
            return null;
        }

        [Fact]
        public void Irm1ReadsCells()
        {
            IRM1 meter = new IRM1();
            FakeLink link = new FakeLink(Irm1);
            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("AB1234", meter.BasicInformation.SerialNumber);
            Assert.Equal("1.2", meter.BasicInformation.SoftwareVersion);

            CellsConfig config = (CellsConfig)Config(meter, MemoryStructure.MemoryType.CELLS);
            // LastCellInBank is the cell count from the 0xFFFF config page.
            Assert.Equal(2, config.Range.LastCellInBank);

            List<ResultSet> cells = ((CellsStructure)Read(meter, config)).Structure;
            Assert.Equal(2, cells.Count);
            // cells[0] is page 2 because its timestamp is an hour earlier than page 1's.
            Assert.Equal("500.002 ", Value(cells[0], Id.IRM_IRRADIANCE));
            Assert.Equal("500.001 ", Value(cells[1], Id.IRM_IRRADIANCE));
            Assert.Equal(First.ToString(), Value(cells[1], Id.IRM_TIME));
        }

        [Fact]
        public void Irm1ReadsTheSameCellsAgainOnASecondRead()
        {
            IRM1 meter = new IRM1();
            Assert.True(MeterRun.Search(meter, new FakeLink(Irm1)));
            CellsConfig config = (CellsConfig)Config(meter, MemoryStructure.MemoryType.CELLS);
            Read(meter, config);

            List<ResultSet> cells = ((CellsStructure)Read(meter, config)).Structure;
            Assert.Equal(2, cells.Count);
            Assert.Equal("500.002 ", Value(cells[0], Id.IRM_IRRADIANCE));
        }

        [Fact]
        public void Irm1ReadsTheLoggerUpToItsEndMarker()
        {
            IRM1 meter = new IRM1();
            FakeLink link = new FakeLink(Irm1);
            Assert.True(MeterRun.Search(meter, link));

            LoggerConfig config = (LoggerConfig)Config(meter, MemoryStructure.MemoryType.LOGGER);
            List<ResultSet> records = ((LoggerStructure)Read(meter, config)).Structure;

            // The record that carries the end marker is not included, which leaves pages 1 and 2.
            Assert.Equal(2, records.Count);
            Assert.Equal("1", Value(records[0], Id.IRM_MEASUREMENT_RECORDING_NUMBER));
            Assert.Equal("700.002 ", Value(records[1], Id.IRM_IRRADIANCE));
            // Pages 1 to 3 were asked for: the third answered with the end marker.
            Assert.Equal(3, link.Sent.FindAll(f => f[2] == (byte)'J').Count);
        }
    }
}
