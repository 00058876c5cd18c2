using System.Collections.Generic;
using System.IO;
using System.Linq;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;
using MeterFetcher = NorveLor.DataProviders.Fetcher;

namespace Tests.Fetcher
{
    /// <summary>
    /// PAT815 file memory over the LAN (PATDataBuilder frames), against the LanMeter stand-in
    /// serving a folder, in a closed network.
    /// </summary>
    public class Pat815LanTests
    {
        static string Disc()
        {
            string disc = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(disc, "Clients"));
            File.WriteAllText(Path.Combine(disc, "Clients", "Kowalski.db"), "client Kowalski");
            return disc;
        }

        static Meter FindPat815()
        {
            MeterFetcher.ParentControl = null;
            Meter meter = Assert.Single(FetcherTests.Search(new MeterFetcher(), new List<Meter.MeterModel> { Meter.MeterModel.PAT815 }));
            Assert.Equal(Meter.MeterModel.PAT815, meter.Model);
            return meter;
        }

        [Fact]
        public void ReadsTheFileListAndAFile()
        {
            string disc = Disc();
            string local = Path.GetTempFileName();
            using (ClosedNetwork network = new ClosedNetwork("PAT815", "PAT-815", "1.23", "A12345", disc))
                network.Run(() =>
                {
                    Meter meter = FindPat815();
                    FilesConfig config = (FilesConfig)MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                        h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.Files), 20000).Config;
                    config.SelectedFile = config.AvailableFiles.Single(f => f.Type == FileParameters.FileType.Client);
                    Assert.Equal("\\Clients\\Kowalski.db", config.SelectedFile.Path);
                    config.SelectedFileDestinition = local;
                    MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                        h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(config), 20000);
                    meter.CloseCommunication();
                });
            Assert.Equal("client Kowalski", File.ReadAllText(local));
        }

        [Fact]
        public void UploadsAFileIntoTheClientsDirectory()
        {
            string disc = Disc();
            string local = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
            File.WriteAllText(local, "client Nowak");
            using (ClosedNetwork network = new ClosedNetwork("PAT815", "PAT-815", "1.23", "A12345", disc))
                network.Run(() =>
                {
                    Meter meter = FindPat815();
                    FilesStructure upload = new FilesStructure();
                    upload.FileInformation.Path = local;
                    upload.FileInformation.Type = FileParameters.FileType.Default;
                    MeterRun.Until(meter, h => meter.SendingStructureFinished += h, h => meter.SendingStructureFinished -= h,
                        () => meter.SendStructure(upload), 20000);
                });
            Assert.Equal("client Nowak", File.ReadAllText(Path.Combine(disc, "Clients", Path.GetFileName(local))));
        }
    }
}
