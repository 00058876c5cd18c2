/*
 * Checks parser rules one by one: how MRU-105 range tables format a value, and how the MRU-200 GPS
 * parser turns packed degrees and minutes into signed decimal degrees. It also checks how an
 * MRP-200 ends a config retrieval after its unlock is refused. That last test runs a FakeLink
 * behind a FakeSearchObject through MeterRun.Until with a 20000 limit.
 */
using System;
using System.Globalization;
using System.Linq;
using NorveLor.CommunicationHandlers;
using NorveLor.Meters;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;

namespace Tests.MRU
{
    /// <summary>
    /// The rules the reads rest on: range tables, the GPS position of the MRU-200 GPS records,
    /// and what a refused reply does.
    /// </summary>
    public class ParserRuleTests
    {
        [Fact]
        public void RangesPickTheBandAndMarkUnderAndOverflow()
        {
            var ranges = NorveLor.Meters.MRU.MRU105.Ranges.EarthResistanceRanges;
            // a band's upper edge belongs to the next band
            Assert.Equal("10.0 Ω", Text(MRU105Parser.Format(ranges, 9.995f)));
            // Just below the edge the value stays in the lower band with two decimals; 1500 is
            // shown scaled to kΩ.
            Assert.Equal("9.99 Ω", Text(MRU105Parser.Format(ranges, 9.99f)));
            Assert.Equal("1.50 kΩ", Text(MRU105Parser.Format(ranges, 1500f)));
            // A negative value is underflow: UFL with an empty unit, hence the trailing space that
            // Text adds.
            Assert.Equal("UFL ", Text(MRU105Parser.Format(ranges, -1f)));
            // above the top band: its limit less half a step
            Assert.Equal(">20.0 kΩ", Text(MRU105Parser.Format(ranges, 30000f)));
            // NaN yields the error text instead of a number.
            Assert.Equal("error unknown", Text(MRU105Parser.Format(ranges, float.NaN)));
        }

        /// <summary>
        /// Joins value and unit with one space, so both halves are checked in one string.
        /// </summary>
        private static string Text(NorveLor.Meters.MRU.MRU105.NumericResultFormat f)
        {
            return f.Value + " " + f.Unit;
        }

        [Fact]
        public void GpsPositionTurnsDegreesAndMinutesIntoSignedDecimalDegrees()
        {
            byte[] record = new byte[40];
            record[0] = 0x07;                                   // continuity
            BitConverter.GetBytes(1.5f).CopyTo(record, 8);
            record[32] = 0x01;                                  // position present, N
            record[33] = 52;
            // Minutes pack into a ushort with whole minutes in the low 6 bits and thousandths
            // above them; (500 << 6) | 30 is 32030.
            BitConverter.GetBytes((ushort)((500 << 6) | 30)).CopyTo(record, 34); // 30.500'
            record[36] = 0xC0;                                  // W
            record[37] = 21;
            BitConverter.GetBytes((ushort)((250 << 6) | 3)).CopyTo(record, 38);  // 3.250'

            ResultSet set = new MRU200GPSParser().ParseData(record, "", "2.10", new DateTime(2020, 1, 1));
            string[] position = set.Results.Single(r => r.Identificator == MemoryStructure.ResultIdentificator.COORDINATES_DDD).Value.Split(',');
            // Worked: 52 + 30.5/60 ≈ 52.50833 north stays positive, and 21 + 3.25/60 ≈ 21.05417
            // west turns negative; both are compared to 4 decimal places.
            Assert.Equal(52 + 30.5 / 60, double.Parse(position[0], CultureInfo.InvariantCulture), 4);
            Assert.Equal(-(21 + 3.25 / 60), double.Parse(position[1], CultureInfo.InvariantCulture), 4);

            // With the flag byte cleared, the same coordinate bytes read back as ---.
            record[32] = 0x00;                                  // no fix
            set = new MRU200GPSParser().ParseData(record, "", "2.10", new DateTime(2020, 1, 1));
            Assert.Equal("---", set.Results.Single(r => r.Identificator == MemoryStructure.ResultIdentificator.COORDINATES_DDD).Value);
        }

        [Fact]
        public void RefusedSecurityCodeEndsInConnectionLost()
        {
            int unlocks = 0;
            FakeLink link = new FakeLink(request =>
            {
                switch (request[0])
                {
                    case 0x6F: return Crc.Add(0x21, 0x43, 0x65, 0x00);
                    // Each unlock attempt is counted and refused with the single byte 0x15, sent
                    // without a CRC.
                    case (byte)'N': unlocks++; return new byte[] { 0x15 };
                }
                return null;
            });
            MRP200 meter = new MRP200 { SearchObject = new FakeSearchObject(link) };
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() =>
                MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                    h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.CELLS), 20000));
            Assert.Contains("ConnectionLost", error.Message);
            // The meter gives up after exactly five refused unlocks, and the in-progress flag must
            // be cleared even though the operation failed.
            Assert.Equal(5, unlocks);
            Assert.False(meter.IsOperationInProgress);
        }
    }
}
