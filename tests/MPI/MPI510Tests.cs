/*
 * Runs MPI-510 and MPI-505 reads against a link double that answers each request from in-memory
 * banks, a logger status and logger blocks. All of these are built here, with numbers most
 * significant byte first and a CRC appended. Each test gets its link through a search or a
 * FakeSearchObject, retrieves a structure config, then reads with it, waiting on the finished
 * events through MeterRun.Until. Record and Records are also used by the parser tests. The tests
 * check bank and cell positions, that repeated config and read calls give fresh results, and how
 * logger samples are picked and stamped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;
using static NorveLor.Structures.Base.MemoryStructure;

namespace Tests.MPI
{
    /// <summary>
    /// The MPI-510 over the serial link double: 'V' version, 'O' last cell of a bank, 'T' type
    /// mask of a cell, 'D' one record, 'jn' logger status, 'jb' one logger block. Numbers in the
    /// records are sent most significant byte first.
    /// </summary>
    public class MPI510Tests
    {
        /// <summary>
        /// BitConverter gives host byte order; reversing it yields most significant byte first on a
        /// little-endian host, which is the order the records use.
        /// </summary>
        internal static byte[] Be(float value)
        {
            byte[] b = BitConverter.GetBytes(value);
            Array.Reverse(b);
            return b;
        }

        /// <summary>A 16-byte record: code, flags, a 16-bit word and three floats.</summary>
        internal static byte[] Record(byte code, byte flags, ushort word, float a, float b, float c)
        {
            // Byte 0 is the code, byte 1 the flags, bytes 2-3 the word (high byte first), then
            // three big-endian floats at 4, 8 and 12. For example, Record(1, 0x08, 230, ...)
            // starts 01 08 00 E6.
            return new byte[] { code, flags, (byte)(word >> 8), (byte)word }.Concat(Be(a)).Concat(Be(b)).Concat(Be(c)).ToArray();
        }

        internal static List<List<byte>> Records(params byte[][] records)
        {
            // Each record gets its CRC appended and becomes a byte list, the reply-list shape the
            // parsers take.
            return records.Select(r => Crc.Add(r).ToList()).ToList();
        }

        private static string Value(ResultSet set, ResultIdentificator id)
        {
            // Single throws when the set holds no result, or more than one, with that
            // identificator, so a missing or duplicated result fails the test.
            return set.Results.Single(r => r.Identificator == id).Value;
        }

        /// <summary>
        /// Cells: bank -> cell -> records (each record's first byte is its type code).
        /// </summary>
        private static Func<byte[], byte[]> Meter510(Dictionary<int, Dictionary<int, byte[][]>> banks, byte[] loggerStatus, List<byte[]> loggerBlocks)
        {
            // The first request byte picks the command; the bytes after it address the bank, the
            // cell and the record code.
            return request =>
            {
                switch ((char)request[0])
                {
                    case 'V':
                        return Crc.Add(Encoding.ASCII.GetBytes("MPI510 1.07 0000"));
                    case 'O':
                        {
                            Dictionary<int, byte[][]> cells;
                            // Answers with the highest cell key of the requested bank, or 0 when
                            // the bank has no entry; bank 2, with cells 1 and 2, answers 2.
                            return Crc.Add((byte)(banks.TryGetValue(request[1], out cells) ? cells.Keys.Max() : 0));
                        }
                    case 'T':
                        {
                            // Five bytes give 40 bits, one for each record code from 1 to 40: code
                            // c sets bit (c-1)%8 of byte (c-1)/8. So code 27 sets bit 2 of byte 3
                            // (0x04), and code 1 sets bit 0 of byte 0.
                            byte[] mask = new byte[5];
                            foreach (byte[] record in banks[request[1]][request[2]])
                            {
                                mask[(record[0] - 1) / 8] |= (byte)(1 << ((record[0] - 1) % 8));
                            }
                            return Crc.Add(mask);
                        }
                    case 'D':
                        // Returns the record in the cell whose code equals request[3]; Single
                        // throws if the cell holds no such code.
                        return Crc.Add(banks[request[1]][request[2]].Single(r => r[0] == request[3]));
                    case 'j':
                        // 'jn' returns the status; any other 'j' request fetches the block whose
                        // index is bytes 2 and 3, high byte first.
                        if (request[1] == 'n')
                            return Crc.Add(loggerStatus);
                        return Crc.Add(loggerBlocks[(request[2] << 8) | request[3]]);
                }
                return null;
            };
        }

        /// <summary>
        /// Builds a 20-byte status: a zero byte, the status, the period in 32 bits, the sample
        /// count in 16 bits and the start in 64 bits, all high byte first, then the nominal voltage
        /// as a big-endian float.
        /// </summary>
        private static byte[] LoggerStatus(int status, int period, int samples, long start, float un)
        {
            List<byte> b = new List<byte> { 0, (byte)status };
            b.AddRange(new byte[] { (byte)(period >> 24), (byte)(period >> 16), (byte)(period >> 8), (byte)period });
            b.AddRange(new byte[] { (byte)(samples >> 8), (byte)samples });
            for (int i = 7; i >= 0; i--)
                b.Add((byte)(start >> (8 * i)));
            b.AddRange(Be(un));
            return b.ToArray();
        }

        [Fact]
        public void BanksAndCellsAreSearchedConfiguredAndRead()
        {
            // Only bank 2 exists. Its first cell holds two records, which the read must merge into
            // one result set.
            var banks = new Dictionary<int, Dictionary<int, byte[][]>>
            {
                [2] = new Dictionary<int, byte[][]>
                {
                    // cell 1: an L-N loop (type bit 3 = LN; UN 230 V, Z 0.5 Ω, φ 0, U 229 V) and continuity
                    [1] = new[] { Record(1, 0x08, 230, 0.5f, 0f, 229f), Record(4, 0x00, 0, 1.25f, 1.2f, 1.3f) },
                    // cell 2: insulation L1-PE at 500 V, 25 MΩ
                    [2] = new[] { Record(27, 0x80, 500, 25e6f, 520f, 0f) },
                },
            };
            FakeLink link = new FakeLink(Meter510(banks, null, null));
            MPI510 meter = new MPI510();

            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("1.07", meter.BasicInformation.SoftwareVersion);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h, h => meter.ConfigRetrievingFinished -= h,
                () => meter.RetrieveStructureConfig(MemoryType.BANKSANDCELLS));
            BanksAndCellsConfig cells = (BanksAndCellsConfig)config.Config;
            // Ten ranges, one per bank. The last cell of bank 2 (2) lands at position 1; banks the
            // double lacks answer 0.
            Assert.Equal(new[] { 0, 2, 0, 0, 0, 0, 0, 0, 0, 0 }, cells.CellRanges.Select(r => r.LastCellInBank));

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h, h => meter.StructureReadingFinished -= h,
                () => meter.ReadStructure(cells));
            List<List<ResultSet>> structure = ((BanksAndCellsStructure)read.Structure).Structure;
            // Every bank gets a list, empty ones included, and position 1 holds one result set per
            // cell.
            Assert.Equal(10, structure.Count);
            Assert.Equal(2, structure[1].Count);
            ResultSet first = structure[1][0];
            Assert.Equal("0.50 Ω", Value(first, ResultIdentificator.ZLN_ZLN));
            // Ik = UN / Z
            Assert.Equal("460 A", Value(first, ResultIdentificator.ZLN_IK));
            Assert.Equal("1.25 Ω", Value(first, ResultIdentificator.RCONT_R));
            ResultSet second = structure[1][1];
            Assert.Equal("25.0 MΩ", Value(second, ResultIdentificator.AUTOISO_RL1PE_RISO));
            Assert.Equal("500 V", Value(second, ResultIdentificator.AUTOISO_RL1PE_UN));
        }

        [Fact]
        public void BanksAndCellsReadTwiceGiveTheSameResults()
        {
            var banks = new Dictionary<int, Dictionary<int, byte[][]>>
            {
                [2] = new Dictionary<int, byte[][]>
                {
                    [1] = new[] { Record(4, 0x00, 0, 1.25f, 1.2f, 1.3f) },
                    [2] = new[] { Record(27, 0x80, 500, 25e6f, 520f, 0f) },
                },
            };
            FakeLink link = new FakeLink(Meter510(banks, null, null));
            MPI510 meter = new MPI510();
            // No search happens here; the meter gets its link through a FakeSearchObject.
            meter.SearchObject = new FakeSearchObject(link);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h, h => meter.ConfigRetrievingFinished -= h,
                () => meter.RetrieveStructureConfig(MemoryType.BANKSANDCELLS));
            BanksAndCellsConfig cells = (BanksAndCellsConfig)config.Config;
            // The same config is read twice on one meter. Both runs must give the same two result
            // sets, so nothing left from the first read may add to or change the second.
            for (int run = 0; run < 2; run++)
            {
                StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h, h => meter.StructureReadingFinished -= h,
                    () => meter.ReadStructure(cells));
                List<List<ResultSet>> structure = ((BanksAndCellsStructure)read.Structure).Structure;
                Assert.Equal(10, structure.Count);
                Assert.Equal(2, structure[1].Count);
                Assert.Equal("1.25 Ω", Value(structure[1][0], ResultIdentificator.RCONT_R));
                Assert.Equal("25.0 MΩ", Value(structure[1][1], ResultIdentificator.AUTOISO_RL1PE_RISO));
            }
        }

        [Fact]
        public void ShortTermLoggerIsReadFromAMultipleOfFour()
        {
            // Ten samples in blocks of four; sample n is 200 + n volts.
            List<byte[]> blocks = new List<byte[]>();
            // Three blocks of four floats hold samples 1 to 12. Block b carries samples 4b+1 to
            // 4b+4, so the ten samples of the meter end inside block 2.
            for (int block = 0; block < 3; block++)
                blocks.Add(Enumerable.Range(block * 4 + 1, 4).SelectMany(n => Be(200f + n)).ToArray());
            // Status 1, a period of 60 s and 10 samples; the 64-bit start value is what the sample
            // stamps are derived from.
            FakeLink link = new FakeLink(Meter510(new Dictionary<int, Dictionary<int, byte[][]>>(), LoggerStatus(1, 60, 10, 1577836800, 230f), blocks));
            MPI510 meter = new MPI510();
            meter.SearchObject = new FakeSearchObject(link);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h, h => meter.ConfigRetrievingFinished -= h,
                () => meter.RetrieveStructureConfig(MemoryType.LOGGER));
            LoggerConfig logger = (LoggerConfig)config.Config;
            // ReadTo starts at the sample count from the status.
            Assert.Equal(10, logger.ReadTo);
            // Reading from sample 4 to sample 10 gives seven samples, 204 V to 210 V; sample 4
            // lies in block 0, which holds samples 1 to 4.
            logger.ReadFrom = 4;

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h, h => meter.StructureReadingFinished -= h,
                () => meter.ReadStructure(logger));
            List<ResultSet> samples = ((LoggerStructure)read.Structure).Structure;
            Assert.Equal(7, samples.Count);
            Assert.Equal("204 V", Value(samples[0], ResultIdentificator.LOGGER_U));
            Assert.Equal("210 V", Value(samples[6], ResultIdentificator.LOGGER_U));
            // Sample 10 is stamped nine 60 s periods (540 s) after the start, so sample n sits at
            // start + (n-1) × period.
            Assert.Equal("2020-01-01 00:09:00", Value(samples[6], ResultIdentificator.LOGGER_DATETIME));
        }

        [Fact]
        public void PeriodicLoggerIsConfiguredAndRead()
        {
            // Two samples, 60 s apart, from 2020-01-01 00:00:00 UTC.
            List<byte[]> blocks = new List<byte[]>
            {
                Be(230f).Concat(Be(2f)).Concat(Be(50f)).Concat(Be(0f)).ToArray(),
                Be(200f).Concat(Be(5f)).Concat(Be(49.9f)).Concat(Be((float)Math.PI / 3)).ToArray(),
            };
            // Status 0 with two samples. Here each block is one sample of four floats: voltage,
            // current, a third value and the phase angle in radians.
            FakeLink link = new FakeLink(Meter510(new Dictionary<int, Dictionary<int, byte[][]>>(), LoggerStatus(0, 60, 2, 1577836800, 230f), blocks));
            MPI510 meter = new MPI510();
            meter.SearchObject = new FakeSearchObject(link);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h, h => meter.ConfigRetrievingFinished -= h,
                () => meter.RetrieveStructureConfig(MemoryType.LOGGER));
            LoggerConfig logger = (LoggerConfig)config.Config;
            Assert.Equal(2, logger.ReadTo);

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h, h => meter.StructureReadingFinished -= h,
                () => meter.ReadStructure(logger));
            List<ResultSet> samples = ((LoggerStructure)read.Structure).Structure;
            Assert.Equal(2, samples.Count);
            // The second sample is stamped one 60 s period after the start.
            Assert.Equal("2020-01-01 00:01:00", Value(samples[1], ResultIdentificator.LOGGER_DATETIME));
            Assert.Equal("200 V", Value(samples[1], ResultIdentificator.LOGGER_U));
            // P = U I cos φ, S = U I, cos 60° = 0.5
            Assert.Equal("500 W", Value(samples[1], ResultIdentificator.LOGGER_P));
            Assert.Equal("1.00 kVA", Value(samples[1], ResultIdentificator.LOGGER_S));
            // Trim lets the check ignore any padding around the formatted value.
            Assert.Equal("0.50", Value(samples[1], ResultIdentificator.LOGGER_COS_FI).Trim());
        }

        [Fact]
        public void Mpi505ConfigIsRetrievedTwiceOnOneMeter()
        {
            // MPI-505: 'O' gives the last cell of a bank; bank 1 holds 2 cells at the first run and 3 at the second
            int lastInBank1 = 2;
            // The lambda reads lastInBank1 each time it is called, so changing the value between
            // runs changes what the meter sees; every command other than 'O' gets null.
            FakeLink link = new FakeLink(request => (char)request[0] == 'O' ? Crc.Add((byte)(request[1] == 1 ? lastInBank1 : 0)) : null);
            MPI505 meter = new MPI505();
            meter.SearchObject = new FakeSearchObject(link);

            for (int run = 0; run < 2; run++)
            {
                ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h, h => meter.ConfigRetrievingFinished -= h,
                    () => meter.RetrieveStructureConfig(MemoryType.BANKSANDCELLS));
                // The last cell of bank 1 appears at position 1 here, while the MPI-510 test puts
                // bank 2 at position 1.
                Assert.Equal(new[] { 0, lastInBank1, 0, 0, 0, 0, 0, 0, 0, 0 }, ((BanksAndCellsConfig)config.Config).CellRanges.Select(r => r.LastCellInBank));
                // Raising the count to 3 before the second run checks that the second retrieval
                // asks the meter again rather than reusing the first config.
                lastInBank1 = 3;
            }
        }
    }
}
