/*
 * Tests the SDS disc path from end to end, with each test working in its own temp folder of disc
 * image files. Some tests mount an image directly through SDSver2. Others present a device through
 * the NORVELOR_SDS_DEVICES environment variable, so that a Fetcher search over the SDS models
 * finds the meter. Dispose clears that variable, closes the mounted disc and deletes the folder,
 * so the next test starts with no device listed and no disc mounted. The tests cover finding and
 * reading a MIC-10k1 tree, rejecting an unlisted version reply, empty and missing images, and
 * writing and reading entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Fetcher;
using Xunit;
using MeterFetcher = NorveLor.DataProviders.Fetcher;

namespace Tests.SDS
{
    /// <summary>
    /// The SDS disc read from disc image files (stubs/SDS). The mounted image is shared by the
    /// whole process, and the presented devices are named in its environment, where every search
    /// would see them, so these tests run while no other test does.
    /// </summary>
    [CollectionDefinition("SDS disc", DisableParallelization = true)]
    public class SdsDiscCollection
    {
    }

    [Collection("SDS disc")]
    public class SdsDiscTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own GUID-named folder
        /// and its image files never meet another test's.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "sds-" + Guid.NewGuid().ToString("N"));

        public SdsDiscTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Clearing the variable means that a later search in the same process sees no
            // presented device.
            Environment.SetEnvironmentVariable("NORVELOR_SDS_DEVICES", null);
            // The mounted disc is process-wide, so it is closed here even when a test fails
            // partway; otherwise the next test would start with this one's disc still mounted.
            SDSver2.CloseDisc();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Presents one device with the given version reply and discs a.img and b.img, and searches
        /// the SDS models through the Fetcher.
        /// </summary>
        private List<Meter> Search(string version)
        {
            // The device file has one line per key: the version reply, then the two disc lines,
            // which give the image files by the bare names the tests write into _dir.
            string device = Path.Combine(_dir, "meter.device");
            File.WriteAllLines(device, new[] { "version " + version, "discA a.img", "discB b.img" });
            Environment.SetEnvironmentVariable("NORVELOR_SDS_DEVICES", device);
            MeterFetcher.ParentControl = null;
            // Only the models listed for the SDS interface are tried, so the list holds just those
            // that accepted the version reply.
            return FetcherTests.Search(new MeterFetcher(), new MetersXmlHandler().ListOfMeterModelsForInterface(Meter.InterfaceType.SDS));
        }

        [Fact]
        public void SearchFindsThePresentedMic10k1AndItReadsTheTreeFromItsDiscs()
        {
            // Disc A is left as a blank image, and the customer tree with one record is written to
            // disc B.
            Mic10k1Disc.Write(Path.Combine(_dir, "a.img"), new SDSImage(4096, 2048));
            Mic10k1Disc.Write(Path.Combine(_dir, "b.img"), Mic10k1Disc.Tree("Kowalski", "Warszawa", "Hall 2", "Record 1"));

            // The reply "MIC-10k1 1.05B" must yield the MIC10k1 model and the software version
            // "1.05", without the trailing letter.
            Meter meter = Assert.Single(Search("MIC-10k1 1.05B"));
            Assert.Equal(Meter.MeterModel.MIC10k1, meter.Model);
            Assert.Equal("1.05", meter.BasicInformation.SoftwareVersion);
            TreeStructure read = null;
            // ReadStructure reports through events, so either handler sets the wait. An error
            // leaves read null and fails the NotNull check.
            var done = new ManualResetEvent(false);
            meter.StructureReadingFinished += (s, e) => { read = (TreeStructure)e.Structure; done.Set(); };
            meter.OperationError += (s, e) => done.Set();
            meter.ReadStructure(new TreeConfig(Meter.MeterModel.MIC10k1));

            Assert.True(done.WaitOne(20000));
            Assert.NotNull(read);
            Node customer = read.Structure.Results.Single(n => n.Typ == TreeNodeType.Customer);
            Node hall = read.Structure.Results.Single(n => n.Typ == TreeNodeType.Objects);
            Assert.Equal("Kowalski", customer.Name);
            Assert.Equal("Warszawa", customer.City);
            Assert.Equal("Hall 2", hall.Name);
            // The hall hangs under the customer through IDparent.
            Assert.Equal(customer.ID, hall.IDparent);
            ResultSet record = Assert.Single(hall.Value);
            Assert.Equal("Record 1", record.Results.Single(r => r.Identificator == MemoryStructure.ResultIdentificator.DESCRIPTION).Value);
        }

        [Fact]
        public void SearchFindsNoMeterWhenNoListedModelAcceptsTheVersionReply()
        {
            // No SDS-listed model accepts a MIC-2510 reply, so the search returns nothing.
            Assert.Empty(Search("MIC-2510 1.05B"));
        }

        [Fact]
        public void EmptyImageHasNoTreeRootAndAMissingImageIsNotRead()
        {
            string empty = Mic10k1Disc.Write(Path.Combine(_dir, "empty.img"), new SDSImage(4096, 2048));
            bool raised = false;

            // Both disc paths name the same blank image, which has no tree root, so Read throws.
            MIC10k1FromFile fromEmpty = new MIC10k1FromFile(empty, empty, Meter.MeterModel.MIC10k1);
            fromEmpty.StructFromFile += s => raised = true;
            Assert.ThrowsAny<Exception>(() => fromEmpty.Read());

            MIC10k1FromFile fromMissing = new MIC10k1FromFile(Path.Combine(_dir, "none.img"), Path.Combine(_dir, "none.img"), Meter.MeterModel.MIC10k1);
            fromMissing.StructFromFile += s => raised = true;
            // A missing file makes Read return without throwing, and StructFromFile fires for
            // neither reader.
            fromMissing.Read();

            Assert.False(raised);
        }

        [Fact]
        public void EntryWrittenToAnImageIsReadBackAndAMissingEntryIsNot()
        {
            string image = Mic10k1Disc.Write(Path.Combine(_dir, "entries.img"), new SDSImage(4096, 2048));
            byte[] data = Encoding.ASCII.GetBytes("settings of the meter");

            // The image is mounted as drive A, which the "A0:/" paths address. Closing and
            // remounting makes the later reads come from the image file.
            Assert.True(SDSver2.MountImage(image, 'A'));
            Assert.True(new SDSver2File().WriteAllBytes("A0:/set/meter.cfg", data));
            SDSver2.CloseDisc();

            Assert.True(SDSver2.MountImage(image, 'A'));
            Assert.Equal(data, new SDSver2File().ReadAllBytes("A0:/set/meter.cfg"));
            // Both file classes read the same entry back.
            Assert.Equal(data, new SDSFile().ReadAllBytes("A0:/set/meter.cfg"));
            Assert.True(new SDSFile().Exists("A0:/set/meter.cfg"));

            // For a missing entry, ReadAllBytes gives null, Exists gives false and Delete gives
            // false.
            Assert.Null(new SDSver2File().ReadAllBytes("A0:/set/other.cfg"));
            Assert.False(new SDSver2File().Exists("A0:/set/other.cfg"));
            Assert.False(new SDSFile().Exists("A0:/set/other.cfg"));
            Assert.False(new SDSver2File().Delete("A0:/set/other.cfg"));
        }

        [Fact]
        public void BytesWrittenIntoAnEmptyEntryAreReadBack()
        {
            string image = Mic10k1Disc.Write(Path.Combine(_dir, "empty-entry.img"), new SDSImage(4096, 2048));
            byte[] data = Encoding.ASCII.GetBytes("settings");

            Assert.True(SDSver2.MountImage(image, 'A'));
            // Create makes an empty entry with write permission, and WriteBytes at offset 0 fills
            // it.
            Assert.True(new SDSFile().Create("A0:/set/meter.cfg", Permission.PERM_WRITE));
            Assert.True(new SDSFile().WriteBytes("A0:/set/meter.cfg", data, 0));
            Assert.Equal(data, new SDSFile().ReadAllBytes("A0:/set/meter.cfg"));
        }
    }
}
