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

namespace Tests.PAT
{
    /// <summary>
    /// PAT-815 on the LAN, through the LanMeter stand-in in a closed network: found by the
    /// broadcast, then the file list (DATABASEINFO), a download (FILEREQUEST) and an upload
    /// (FILEINFO, FILE) over PATDataBuilder frames.
    /// </summary>
    public class Pat815LanTests
    {
        [Fact]
        public void ListsDownloadsAndUploadsFiles()
        {
            string disc = Path.Combine(Path.GetTempPath(), "pat815disc" + System.Diagnostics.Process.GetCurrentProcess().Id);
            string local = disc + "local";
            Directory.CreateDirectory(Path.Combine(disc, "Clients"));
            Directory.CreateDirectory(local);
            File.WriteAllText(Path.Combine(disc, "Clients", "shop.db"), "client records");
            File.WriteAllText(Path.Combine(local, "office.db"), "new client");
            try
            {
                using (ClosedNetwork network = new ClosedNetwork("PAT815", "PAT-815", "2.01", "AB1234", disc))
                    network.Run(() =>
                    {
                        MeterFetcher.ParentControl = null;
                        MeterFetcher fetcher = new MeterFetcher();
                        ManualResetEvent finished = new ManualResetEvent(false);
                        fetcher.MeterSearchFinished += (s, e) => finished.Set();
                        fetcher.SearchMeters(new List<Meter.MeterModel> { Meter.MeterModel.PAT815 });
                        Assert.True(finished.WaitOne(20000), "the search did not finish");
                        Meter meter = Assert.Single(fetcher.AvailableMeters);
                        Assert.Equal(Meter.MeterModel.PAT815, meter.Model);
                        Assert.Equal("AB1234", meter.BasicInformation.SerialNumber);

                        ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                            h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.Files));
                        FilesConfig files = (FilesConfig)config.Config;
                        FileParameters shop = Assert.Single(files.AvailableFiles, f => f.Type == FileParameters.FileType.Client);
                        Assert.Equal("\\Clients\\shop.db", shop.Path);

                        files.SelectedFile = shop;
                        files.SelectedFileDestinition = Path.Combine(local, "shop.db");
                        StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                            h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(files));
                        Assert.Equal("client records", File.ReadAllText(((FilesStructure)read.Structure).FileInformation.Path));

                        FilesStructure upload = new FilesStructure();
                        upload.FileInformation.Path = Path.Combine(local, "office.db");
                        upload.FileInformation.Type = FileParameters.FileType.Default;
                        MeterRun.Until(meter, h => meter.SendingStructureFinished += h, h => meter.SendingStructureFinished -= h, () => meter.SendStructure(upload));
                        // The upload ends when the last byte is sent; the stand-in stores the file when it has read it.
                        string stored = Path.Combine(disc, "Clients", "office.db");
                        string content = null;
                        for (int i = 0; i < 50 && content != "new client"; i++)
                        {
                            Thread.Sleep(100);
                            content = File.Exists(stored) ? File.ReadAllText(stored) : null;
                        }
                        Assert.Equal("new client", content);
                    });
            }
            finally
            {
                Directory.Delete(disc, true);
                Directory.Delete(local, true);
            }
        }
    }
}
