/*
 * Drives a MIC-10k1 through a version search over a fake link, then through a tree read from two
 * disc image files in a per-test temporary folder. The search sets the software version and the
 * disc list. The images give a tree holding one insulation record, which must come back as the
 * single measurement under the object node. Dispose closes the mounted disc before deleting the
 * folder, so the next test in the shared collection starts with no disc mounted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.SDS;
using Tests.Support;
using Xunit;
using static Tests.MIC.MicFrames;
using Id = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator;

namespace Tests.MIC
{
    /// <summary>
    /// The tree memory: a MIC-10k1 found through its version frame, its tree and an insulation
    /// record read from disc images. The mounted image is shared by the process, hence the
    /// collection of the SDS tests.
    /// </summary>
    [Collection("SDS disc")]
    public class MicTreeReadTest : IDisposable
    {
        /// <summary>
        /// A fresh GUID-named folder for each test instance keeps the image files of separate runs
        /// apart.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mic-" + Guid.NewGuid().ToString("N"));

        public MicTreeReadTest()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            SDSver2.CloseDisc();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Mic10k1ReadsTheTreeWithItsMeasurement()
        {
            MIC10k1 meter = new MIC10k1();
            // Only a request whose first two bytes are 0x01, 0x56 gets the version frame; every
            // other request gets null.
            Assert.True(MeterRun.Search(meter, new FakeLink(r => Is(r, 0x01, 0x56) ? Reply(Ascii("MIC-10k1 1.23A  ")) : null)));
            Assert.Equal("1.23", meter.BasicInformation.SoftwareVersion);
            Assert.Equal("AB", meter.BasicInformation.Disc);

            SDSImage discB = Mic10k1Disc.Tree("Kowalski", "Warszawa", "Hall 2", "");
            List<byte[]> record = Mic10k1Record("Record 1", new KeyValuePair<int, byte[]>(Mic10k1Riso, Mic10k1Insulation(6, 0)));
            // The record comes back as four page buffers, which are copied over pages 20 to 23 of
            // disc B.
            for (int i = 0; i < 4; i++)
            {
                discB.Pages[20 + i] = record[i];
            }
            meter.DiscA = Mic10k1Disc.Write(Path.Combine(_dir, "a.img"), new SDSImage(4096, 2048));
            meter.DiscB = Mic10k1Disc.Write(Path.Combine(_dir, "b.img"), discB);

            StructureConfig config = MicReadTests.Config(meter, MemoryStructure.MemoryType.TREE);
            NodeTree tree = ((TreeStructure)MicReadTests.Read(meter, config)).Structure;

            Node hall = tree.Results.Single(n => n.Typ == TreeNodeType.Objects);
            ResultSet measurement = Assert.Single(hall.Value);
            Assert.Equal("Record 1", Value(measurement, Id.DESCRIPTION));
            Assert.Equal("function", Value(measurement, Id.RISO));
            Assert.Equal("1000 V", Value(measurement, Id.RISO_UN));
            Assert.StartsWith("1.5", Value(measurement, Id.RISO_AB1));
        }
    }
}
