/*
 * Checks the MPI-530 tree read from disc images, the same tree served page by page over a
 * Bluetooth link double, and settings written to disc A and read back. Tree, Stored and the Put,
 * Floats and Text helpers build 1056-byte pages by writing values at fixed offsets over a 0xFF
 * fill. Each test then reads with a config that is either retrieved or built directly, waiting on
 * the finished events through MeterRun.Until. Dispose closes the mounted disc before the folder is
 * deleted, since the disc is shared by the SDS collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;
using static NorveLor.Structures.Base.MemoryStructure;

namespace Tests.MPI
{
    /// <summary>
    /// The tree memory of the MPI-530: found through its version frame, its tree and one stored
    /// page (two measurements, one per half) read from disc images. The mounted image is shared
    /// by the process, hence the collection of the SDS tests. Then the settings memory: object
    /// and point descriptions sent to disc A and read back.
    /// </summary>
    [Collection("SDS disc")]
    public class MPI530TreeTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mpi-" + Guid.NewGuid().ToString("N"));

        public MPI530TreeTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            SDSver2.CloseDisc();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Writes the 16-bit value in host byte order at the offset.
        /// </summary>
        private static void Put(byte[] page, int offset, ushort value)
        {
            BitConverter.GetBytes(value).CopyTo(page, offset);
        }

        private static void Floats(byte[] page, int offset, params float[] values)
        {
            for (int i = 0; i < values.Length; i++)
                BitConverter.GetBytes(values[i]).CopyTo(page, offset + 4 * i);
        }

        /// <summary>
        /// The text fills a zero-padded field of the given size; text longer than the size makes
        /// CopyTo throw.
        /// </summary>
        private static void Text(byte[] page, int offset, int size, string text)
        {
            byte[] field = new byte[size];
            Encoding.ASCII.GetBytes(text).CopyTo(field, 0);
            field.CopyTo(page, offset);
        }

        /// <summary>
        /// Disc B: root page 0 lists a customer (page 10), one stored page (20, both halves) and
        /// the object (page 11) that takes the stored page before it.
        /// </summary>
        private static SDSImage Tree(byte[] stored)
        {
            SDSImage image = new SDSImage(4096, 2048);
            for (int i = 0; i < 24; i++)
                image.Pages.Add(Enumerable.Repeat((byte)0xFF, 1056).ToArray());
            // Each entry ORs a page number with one high bit: 10 with bit 14, 20 with bit 15 and
            // 11 with bit 13. Read with the summary above, these are the customer, the stored page
            // and the object, in that order, so the stored page comes before the object that takes
            // it.
            ushort[] entries = { 0, 10 | (1 << 14), (1 << 15) | 20, 11 | (1 << 13) };
            byte[] root = image.Pages[0];
            for (int i = 0; i < entries.Length; i++)
                Put(root, i * 2, entries[i]);
            Put(root, 0x388, 0);
            // The entry count, 4, goes at 0x38A. The fields around it get fixed values, and 0x39C
            // to 0x3DB are zeroed word by word.
            Put(root, 0x38A, (ushort)entries.Length);
            Put(root, 0x38C, 0);
            Put(root, 0x38E, 0xFFFF);
            BitConverter.GetBytes(1u).CopyTo(root, 0x398);
            for (int i = 0x39C; i < 0x3DC; i += 2)
                Put(root, i, 0);
            Put(root, 0x41C, 0);

            // Page 10 stores its own page number at offset 2 and the name in a 74-byte field from
            // offset 4; page 11 uses the same layout.
            Put(image.Pages[10], 0, 275);
            Put(image.Pages[10], 2, 10);
            Text(image.Pages[10], 4, 74, "Kowalski");
            Put(image.Pages[11], 0, 74);
            Put(image.Pages[11], 2, 11);
            Text(image.Pages[11], 4, 74, "Hall 2");
            // The stored page replaces page 20 whole.
            image.Pages[20] = stored;
            return image;
        }

        /// <summary>
        /// The stored page: a loop test in its first half, an insulation test in its second.
        /// </summary>
        private static byte[] Stored()
        {
            // The page starts as all 0xFF, so only the offsets written below carry values.
            byte[] page = Enumerable.Repeat((byte)0xFF, 1056).ToArray();
            // First half: a ZL-PE loop (verdict OK, fuse C): Z 0.5 Ω, R, X, U, UN 230 V, Ia, In, t.
            Text(page, 0, 38, "Socket 1");
            BitConverter.GetBytes(1600000000u).CopyTo(page, 75);
            // (1 << 3) | (3 << 5) = 8 + 96 = 0x68.
            page[79] = (1 << 3) | (3 << 5);
            // Eight floats start at byte 80; Z is 0.5 Ω and UN is 230 V, which give the 460 A Ik
            // checked below.
            Floats(page, 80, 0.5f, 0.4f, 0.3f, 229f, 230f, 100f, 16f, 0.4f);
            // Second half: a 2-wire insulation test at 500 V (limit set, verdict OK), one point.
            Text(page, 526, 38, "Cable");
            // The second half starts at 526, and its insulation block starts 396 bytes in, at 922;
            // the writes below are offsets from there.
            int riso = 526 + 396;
            BitConverter.GetBytes(1600000000u).CopyTo(page, riso);
            // 6 | 8 | 16 = 30 (0x1E).
            page[riso + 4] = 6 | (1 << 3) | (1 << 4);
            Put(page, riso + 5, 500);
            Floats(page, riso + 7, 30e6f);
            // The R and U of the point (25 MΩ, 520 V) follow the single float at riso + 7; 25 MΩ
            // is the value read back as RISO_RISO.
            Floats(page, riso + 11, 25e6f, 520f);
            BitConverter.GetBytes(0u).CopyTo(page, riso + 91);
            Put(page, 1052, 0x9000);
            return page;
        }

        [Fact]
        public void Mpi530ReadsBothHalvesOfAStoredPageUnderItsObject()
        {
            MPI530 meter = new MPI530();
            // Only a request that starts 0x01, 0x56 gets the version frame.
            Assert.True(MeterRun.Search(meter, new FakeLink(r => r[0] == 0x01 && r[1] == 0x56 ? Crc.Add(Encoding.ASCII.GetBytes("MPI530 1.05 0000")) : null)));
            Assert.Equal("1.05", meter.BasicInformation.SoftwareVersion);
            Assert.Equal("AB", meter.BasicInformation.Disc);

            meter.DiscA = Path.Combine(_dir, "a.img");
            new SDSImage(4096, 2048).Save(meter.DiscA);
            meter.DiscB = Path.Combine(_dir, "b.img");
            Tree(Stored()).Save(meter.DiscB);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h, h => meter.ConfigRetrievingFinished -= h,
                () => meter.RetrieveStructureConfig(MemoryType.TREE));
            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h, h => meter.StructureReadingFinished -= h,
                () => meter.ReadStructure(config.Config));
            NodeTree tree = ((TreeStructure)read.Structure).Structure;

            Assert.Equal("Kowalski", tree.Results.Single(n => n.Typ == TreeNodeType.Customer).Name);
            Node hall = tree.Results.Single(n => n.Typ == TreeNodeType.Objects);
            // Both halves of page 20 end up under the object node, with the loop first.
            Assert.Equal(2, hall.Value.Count);
            var loop = hall.Value[0].Results.ToDictionary(r => r.Identificator, r => r.Value);
            Assert.Equal("Socket 1", loop[ResultIdentificator.DESCRIPTION]);
            Assert.Equal("0.500 Ω", loop[ResultIdentificator.ZLPE_ZLPE]);
            // Ik = UN / Z
            Assert.Equal("460 A", loop[ResultIdentificator.ZLPE_IK]);
            var insulation = hall.Value[1].Results.ToDictionary(r => r.Identificator, r => r.Value);
            Assert.Equal("Cable", insulation[ResultIdentificator.DESCRIPTION]);
            Assert.Equal("25.0 MΩ", insulation[ResultIdentificator.RISO_RISO]);
            Assert.Equal("GOOD", insulation[ResultIdentificator.RISO_VERDICT]);
            Assert.Equal("NO", insulation[ResultIdentificator.RISO_NOISE]);
        }

        [Fact]
        public void Mpi530OnBluetoothReadsTheTreeFromDiscBOverTheLink()
        {
            // The meter's side: each "KD" request (length, 'K', 'D', disc, page, chunk, CRC) gets a
            // status byte, the page's 132-byte chunk and a CRC.
            SDSImage discB = Tree(Stored());
            // Bytes 4-5 of the request give the page number (host order) and byte 6 gives the
            // chunk. Chunk c covers bytes 132c to 132c+131, so a 1056-byte page takes eight
            // chunks. Requests for another disc or command get null.
            FakeLink link = new FakeLink(r => r[1] == 'K' && r[2] == 'D' && r[3] == 'B'
                ? Crc.Add(new byte[] { 6 }.Concat(discB.Pages[BitConverter.ToUInt16(r, 4)].Skip(132 * r[6]).Take(132)).ToArray()) : null);
            // No image paths are set, so the tree can only come from these link replies.
            MPI530 meter = new MPI530 { SearchObject = new FakeSearchObject(link, Meter.InterfaceType.Bluetooth) };

            // There is no search and no config retrieval; a TreeConfig for the model is built
            // directly.
            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h, h => meter.StructureReadingFinished -= h,
                () => meter.ReadStructure(new TreeConfig(Meter.MeterModel.MPI530)));
            NodeTree tree = ((TreeStructure)read.Structure).Structure;
            Assert.Equal("Kowalski", tree.Results.Single(n => n.Typ == TreeNodeType.Customer).Name);
            Node hall = tree.Results.Single(n => n.Typ == TreeNodeType.Objects);
            Assert.Equal("0.500 Ω", hall.Value[0].Results.Single(r => r.Identificator == ResultIdentificator.ZLPE_ZLPE).Value);
            Assert.Equal(2, hall.Value.Count);
            // The read must leave the link closed.
            Assert.False(link.isOpen);
        }

        [Fact]
        public void Mpi530SettingsSentAreReadBackFromDiscA()
        {
            MPI530 meter = new MPI530();
            meter.DiscA = Path.Combine(_dir, "a.img");
            new SDSImage(4096, 2048).Save(meter.DiscA);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h, h => meter.ConfigRetrievingFinished -= h,
                () => meter.RetrieveStructureConfig(MemoryType.Settings));
            SettingsStructure sent = new SettingsStructure((SettingsConfig)config.Config);
            ResultSet objects = new ResultSet();
            objects.Results.Add(new Result { Value = "Kitchen" });
            // This name is 42 characters long and must come back cut to its first 33.
            objects.Results.Add(new Result { Value = "A name longer than thirty-three characters" });
            ResultSet points = new ResultSet();
            points.Results.Add(new Result { Value = "Socket 3" });
            sent.Structure.Add(new System.Collections.Generic.Dictionary<string, ResultSet> { { "OBJECT", objects }, { "POINT", points } });
            MeterRun.Until(meter, h => meter.SendingStructureFinished += h, h => meter.SendingStructureFinished -= h, () => meter.SendStructure(sent));

            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h, h => meter.StructureReadingFinished -= h,
                () => meter.ReadStructure(config.Config));
            var settings = Assert.Single(((SettingsStructure)read.Structure).Structure);
            // Substring(0, 33) of the 34-character literal gives the same first 33 characters that
            // the meter keeps.
            Assert.Equal(new[] { "Kitchen", "A name longer than thirty-three ch".Substring(0, 33) }, settings["OBJECT"].Results.Select(r => r.Value));
            Assert.All(settings["OBJECT"].Results, r => Assert.Equal(ResultIdentificator.FILE, r.Identificator));
            Assert.Equal("Socket 3", Assert.Single(settings["POINT"].Results).Value);
        }
    }
}
