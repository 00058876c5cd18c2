using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Fetcher;
using Tests.Support;
using Xunit;
using MeterFetcher = NorveLor.DataProviders.Fetcher;

namespace Tests.MRU
{
    /// <summary>
    /// PVM-1530 (Files over the LAN, on the Esonel base): its own broadcast-reply check, the file
    /// list and one client file, against the LAN meter stand-in in a closed network.
    /// </summary>
    [Collection("BLE radio")]
    public class Pvm1530LanTests
    {
        [Fact]
        public void SearchRetrieveAndReadAFile()
        {
            MeterFetcher.ParentControl = null;
            string disc = Path.Combine(Path.GetTempPath(), "pvm1530-" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(disc, "Clients"));
            File.WriteAllText(Path.Combine(disc, "Clients", "roof.db"), "roof array");
            string destination = Path.Combine(disc, "copy.db");
            using (ClosedNetwork network = new ClosedNetwork("PAT815", "PVM-1530", "0911", "PV0007", disc))
                network.Run(() =>
                {
                    MeterFetcher fetcher = new MeterFetcher();
                    ManualResetEvent finished = new ManualResetEvent(false);
                    fetcher.MeterSearchFinished += (s, e) => finished.Set();
                    fetcher.SearchMeters(new List<Meter.MeterModel> { Meter.MeterModel.PVM1530 });
                    Assert.True(finished.WaitOne(20000));
                    Meter meter = Assert.Single(fetcher.AvailableMeters);
                    Assert.Equal(Meter.MeterModel.PVM1530, meter.Model);
                    Assert.Equal("PV0007", meter.BasicInformation.SerialNumber);
                    Assert.False(meter.BasicInformation.OldSoftwareVersion);

                    ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                        h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.Files), 20000);
                    FilesConfig files = (FilesConfig)config.Config;
                    FileParameters client = files.AvailableFiles.Single(f => f.Type == FileParameters.FileType.Client);
                    Assert.Equal("\\Clients\\roof.db", client.Path);

                    files.SelectedFile = client;
                    files.SelectedFileDestinition = destination;
                    StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                        h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(files), 20000);
                    Assert.Equal("roof array", File.ReadAllText(((FilesStructure)read.Structure).FileInformation.Path));
                    meter.CloseCommunication();
                });
            Directory.Delete(disc, true);
        }
    }
}
