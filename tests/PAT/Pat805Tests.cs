/*
 * Runs a PAT-805 against FakeLink handlers that play the tester: Results answers search, bank
 * config and cell reads, and Settings answers the settings read and acknowledges every write. The
 * result tests check the version, serial number, bank layout and one decoded insulation record.
 * They then check that a cell reply with a corrupted checksum ends the read in ConnectionLost. The
 * settings test reads the whole set, sends it back and compares each written frame, CRC stripped,
 * with what was read, using Capture, HeaderPage, Manual, AutoClass and Sequence to build both
 * sides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;

namespace Tests.PAT
{
    /// <summary>
    /// PAT-805 on a serial link, through the FakeLink playing the tester: stored results (serial
    /// number, last cell of the ten banks, one record per cell) and the settings (time, config,
    /// six printer pages, manual tests, twenty automatic sequences), read and written back.
    /// </summary>
    public class Pat805Tests
    {
        /// <summary>One 88-byte record: only the insulation test was run (500 V, 250 MΩ).</summary>
        internal static byte[] RisoRecord()
        {
            // Offsets: the resistance float is at 16, two ushorts at 20 and 22, the barcode at 70,
            // the time stamp at 78 and the status bytes at 84 to 86.
            byte[] record = new byte[88];
            // 250e6 Ω reads back as 250.0 MΩ.
            BitConverter.GetBytes(250e6f).CopyTo(record, 16);
            BitConverter.GetBytes((ushort)20).CopyTo(record, 20);
            BitConverter.GetBytes((ushort)3).CopyTo(record, 22);
            // The 0xFF bytes after the four digits end the barcode, which reads back as 1234.
            new byte[] { 1, 2, 3, 4, 0xFF, 0xFF, 0xFF, 0xFF }.CopyTo(record, 70);
            new byte[] { 44, 6, 15, 10, 30, 0 }.CopyTo(record, 78);
            record[84] = 0xFB;  // status: every test skipped except RISO (flags are 0 for "run")
            record[85] = 0x60;  // AUTO, passed, barcode present
            record[86] = 0x04;  // RISO passed
            return record;
        }

        /// <summary>
        /// Record returned for cell number 2; set by a field initializer, so each test instance
        /// gets a fresh array.
        /// </summary>
        private byte[] _record = RisoRecord();

        /// <summary>
        /// Every request must pass the CRC check, and unknown commands get null.
        /// </summary>
        private byte[] Results(byte[] r)
        {
            Assert.True(Crc.Check(r));
            switch ((char)r[0])
            {
                case 'V': return Crc.Add(Encoding.ASCII.GetBytes("PAT-805   1.12  "));
                // The serial reply is space-padded to 256 bytes; after config retrieval the serial
                // number reads D12345, the first six characters.
                case 'R': return Crc.Add(Encoding.ASCII.GetBytes("D1234567".PadRight(256)));
                // Only the query whose second byte is 1 reports a last cell, 2; the config shows
                // it as CellRanges[0], with the other nine at 0.
                case 'O': return Crc.Add(new byte[] { (byte)(r[1] == 1 ? 2 : 0) });
                // Cell number 2 gets the record, and any other cell gets 88 zero bytes.
                case 'D': return Crc.Add(r[1] == 2 ? _record : new byte[88]);
            }
            return null;
        }

        [Fact]
        public void ReadsStoredResults()
        {
            FakeLink link = new FakeLink(Results);
            PAT805 meter = new PAT805();
            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("PAT-805", meter.BasicInformation.MeterName);
            Assert.Equal("1.12", meter.BasicInformation.SoftwareVersion);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.BANKSANDCELLS));
            Assert.Equal("D12345", meter.BasicInformation.SerialNumber);
            Assert.Equal(new[] { 2, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, ((BanksAndCellsConfig)config.Config).CellRanges.Select(c => c.LastCellInBank));

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config));
            List<ResultSet> bank1 = ((BanksAndCellsStructure)read.Structure).Structure[0];
            Assert.Equal(2, bank1.Count);
            Assert.Empty(bank1[0].Results);
            // Results are keyed by identifier, so the checks below don't depend on result order.
            Dictionary<MemoryStructure.ResultIdentificator, string> cell = bank1[1].Results.ToDictionary(x => x.Identificator, x => x.Value);
            Assert.Equal("250.0 MΩ", cell[MemoryStructure.ResultIdentificator.RISO_RISO]);
            Assert.Equal("True", cell[MemoryStructure.ResultIdentificator.Pass_RISO]);
            Assert.Equal("1234", cell[MemoryStructure.ResultIdentificator.BARCODE]);
            Assert.Equal(new DateTime(2024, 6, 15, 10, 30, 0).ToString(), cell[MemoryStructure.ResultIdentificator.DATETIME]);
        }

        [Fact]
        public void ACellWithABadChecksumEndsTheReadWithAnError()
        {
            FakeLink link = new FakeLink(r =>
            {
                byte[] reply = Results(r);
                // Flipping every bit of the last CRC byte makes each cell reply fail its check.
                if (r[0] == 'D') reply[reply.Length - 1] ^= 0xFF;
                return reply;
            });
            PAT805 meter = new PAT805();
            meter.SearchObject = new FakeSearchObject(link);
            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.BANKSANDCELLS));
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => MeterRun.Until<StructureReadEventArgs>(meter,
                h => meter.StructureReadingFinished += h, h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config.Config)));
            Assert.Equal("OperationError: ConnectionLost", error.Message);
        }

        internal static byte[] Capture(int page)
        {
            // The embedded printer capture holds six 256-byte pages in its first 1536 bytes; page
            // k is the slice starting at k × 256.
            using (Stream s = typeof(Meter).Assembly.GetManifestResourceStream("NorveLor.Meters.PAT.PAT805.Settings.Printer.capture_pl.txt"))
            {
                byte[] all = new byte[1536];
                s.Read(all, 0, all.Length);
                return all.Skip(page * 256).Take(256).ToArray();
            }
        }

        /// <summary>The header page: three 31-character texts in 32-byte slots, the rest unused (0xFF).</summary>
        internal static byte[] HeaderPage()
        {
            // Each text is NUL-padded to 31 bytes and copied at 0, 32 and 64, which leaves the
            // last byte of each slot and everything from 96 at 0xFF.
            byte[] page = Enumerable.Repeat((byte)0xFF, 256).ToArray();
            string[] texts = { "ACME Ltd", "Main St 1", "555 0100" };
            for (int k = 0; k < 3; k++)
            {
                byte[] text = Encoding.ASCII.GetBytes(texts[k].PadRight(31, '\0'));
                text.CopyTo(page, k * 32);
            }
            return page;
        }

        // Manual blocks: RPE, RISO, ISUB, IPE, IDELTA, IT, POWER, TESTIEC (2 leading bytes each).
        internal static readonly byte[] Manual = new byte[]
        {
            0, 0, 30, 0, 5, 0, 1, 0,
            0, 0, 20, 0, 60, 0, 3, 0,
            0, 0, 50, 0, 5, 0,
            0, 0, 50, 0, 5, 0,
            0, 0, 25, 0, 5, 0,
            0, 0, 25, 0, 5, 0,
            0, 0, 0, 0, 10, 0,
            0, 0, 30, 0, 5, 0, 20, 0, 60, 0,
        };

        // One class block of an automatic sequence: RPE, RISO, ISUB, IPE, IDELTA, IT, POWER.
        internal static readonly byte[] AutoClass = new byte[]
        {
            30, 0, 5, 0, 1, 0,
            20, 0, 60, 0, 3, 0,
            50, 0, 5, 0,
            50, 0, 5, 0,
            25, 0, 5, 0,
            25, 0, 5, 0,
            0, 0, 10, 0,
        };

        private static byte[] Sequence(int n)
        {
            // Class I runs all eight tests, class II RLN, RPE and RISO, class III the same as II
            // (the RLN flag of every class is written from class I's).
            List<byte> reply = new List<byte> { (byte)'q', (byte)n, 0xFF, 0x07, 0x07 };
            // Each 32-byte class block gets its own CRC, 34 bytes, inside the whole reply's CRC: 5
            // + 3 × 34 + 2 = 109 bytes.
            for (int x = 0; x < 3; x++) reply.AddRange(Crc.Add(AutoClass));
            return Crc.Add(reply.ToArray());
        }

        /// <summary>
        /// Reads are answered from fixed data; any other command, each of them a write, is
        /// acknowledged with 0x06.
        /// </summary>
        private byte[] Settings(byte[] r)
        {
            Assert.True(Crc.Check(r));
            switch ((char)r[0])
            {
                case 'T': return Crc.Add(new byte[] { 44, 6, 15, 10, 30, 0 });
                case 'G': return Crc.Add(new byte[] { 0x15 });
                // Page number 9 is the header page, and numbers 4 to 8 map to capture pages 0 to
                // 4.
                case 'R': return Crc.Add(r[1] == 9 ? HeaderPage() : Capture(r[1] - 4));
                case 'H': return Crc.Add(Manual);
                case 'Q': return Sequence(r[1]);
                default: return Crc.Add(new byte[] { 0x06 });   // every written frame is acknowledged
            }
        }

        [Fact]
        public void ReadsSettingsAndSendsThemBack()
        {
            FakeLink link = new FakeLink(Settings);
            PAT805 meter = new PAT805();
            meter.SearchObject = new FakeSearchObject(link);
            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(new SettingsConfig(Meter.MeterModel.PAT805)));
            Dictionary<string, ResultSet> settings = ((SettingsStructure)read.Structure).Structure[0];
            // 11 keys outside the sequences plus 24 for each of the 20 sequences give 491.
            Assert.Equal(11 + 20 * 24, settings.Count);
            Assert.Equal("ACME Ltd", settings["Printer"].Results[0].Value.TrimEnd('\0'));
            Assert.Equal("PL", settings["Printer"].Results[3].Value);
            // The first manual ushort, 30, reads as 0.3.
            Assert.Equal("0.3", settings["Manual_RPE"].Results[0].Value);

            int readFrames = link.Sent.Count;
            MeterRun.Until(meter, h => meter.SendingStructureFinished += h, h => meter.SendingStructureFinished -= h, () => meter.SendStructure(read.Structure));
            // Only frames sent after the read belong to the write, and each loses its last two
            // bytes, the CRC, before comparing.
            List<byte[]> written = link.Sent.Skip(readFrames).Select(f => f.Take(f.Length - 2).ToArray()).ToList();

            // Time, config, six printer pages, the manual block and twenty sequences make 29
            // frames, in this order.
            Assert.Equal(2 + 6 + 1 + 20, written.Count);
            Assert.Equal(new byte[] { (byte)'t', 44, 6, 15, 10, 30, 0 }, written[0]);
            Assert.Equal(new byte[] { (byte)'g', 0x15 }, written[1]);
            for (int page = 0; page < 5; page++)
                Assert.Equal(new byte[] { (byte)'c', (byte)(4 + page), 0 }.Concat(Capture(page)), written[2 + page]);
            Assert.Equal(new byte[] { (byte)'c', 9, 0 }.Concat(HeaderPage()), written[7]);
            Assert.Equal(new byte[] { (byte)'h' }.Concat(Manual), written[8]);
            for (int n = 1; n <= 20; n++)
            {
                // Skip(2).Take(105) covers the three bytes after the sequence number plus the
                // three 34-byte class blocks, without the reply's own CRC.
                byte[] sequence = Sequence(n);
                // Written: command, number, the class byte, then the read reply's status bytes and blocks.
                Assert.Equal(new byte[] { (byte)'q', (byte)n, 0x07 }.Concat(sequence.Skip(2).Take(3 + 3 * 34)), written[8 + n]);
            }
        }
    }
}
