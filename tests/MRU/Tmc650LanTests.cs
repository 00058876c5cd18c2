using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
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
    /// TMC-650 (the MMR-650 session, Files over the LAN) through the LanMeter stand-in in a closed
    /// network: found by the name in its broadcast reply, the file list from its DATABASEINFO
    /// (Clients and Settings entries), a client file sent back in FILEDATA parts, and an upload
    /// (FILESENDASK, FILEDATA).
    /// </summary>
    [Collection("BLE radio")]
    public class Tmc650LanTests
    {
        [Fact]
        public void ListsDownloadsAndUploadsFiles()
        {
            MeterFetcher.ParentControl = null;
            string disc = Path.Combine(Path.GetTempPath(), "tmc650-" + Guid.NewGuid().ToString("N"));
            string destination = disc + "local" + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.Combine(disc, "Clients"));
            Directory.CreateDirectory(destination);
            // Over one 1024-byte part, so it comes in two FILEDATA parts.
            byte[] hall = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("<client name=\"Hall 2\"/>", 60)));
            File.WriteAllBytes(Path.Combine(disc, "Clients", "hall2.xml"), hall);
            File.WriteAllText(Path.Combine(disc, "settings.xml"), "<settings/>");
            File.WriteAllText(destination + "office.xml", "<client name=\"Office\"/>");
            try
            {
                using (ClosedNetwork network = new ClosedNetwork("TMC650", "TMC-650", "1.12", "T0042", disc))
                    network.Run(() =>
                    {
                        MeterFetcher fetcher = new MeterFetcher();
                        ManualResetEvent finished = new ManualResetEvent(false);
                        fetcher.MeterSearchFinished += (s, e) => finished.Set();
                        fetcher.SearchMeters(new List<Meter.MeterModel> { Meter.MeterModel.TMC650 });
                        Assert.True(finished.WaitOne(20000));
                        Meter meter = Assert.Single(fetcher.AvailableMeters);
                        Assert.Equal(Meter.MeterModel.TMC650, meter.Model);
                        Assert.Equal("T0042", meter.BasicInformation.SerialNumber);

                        ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                            h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.Files), 20000);
                        FilesConfig files = (FilesConfig)config.Config;
                        Assert.Equal(new[] { "Client hall2.xml hall2", "Settings settings.xml " },
                            files.AvailableFiles.Select(f => f.Type + " " + f.Path + " " + f.Description).ToArray());

                        files.SelectedFile = files.AvailableFiles[0];
                        files.SelectedFileDestinition = destination;
                        StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                            h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(files), 20000);
                        string path = ((FilesStructure)read.Structure).FileInformation.Path;
                        Assert.Equal(destination + "hall2.xml", path);
                        Assert.Equal(hall, File.ReadAllBytes(path));

                        FilesStructure upload = new FilesStructure();
                        upload.FileInformation.Path = destination + "office.xml";
                        upload.FileInformation.Type = FileParameters.FileType.Client;
                        MeterRun.Until(meter, h => meter.SendingStructureFinished += h, h => meter.SendingStructureFinished -= h, () => meter.SendStructure(upload));
                        // The upload ends when the last part is sent; the stand-in stores the file when it has read it.
                        string stored = Path.Combine(disc, "Clients", "office.xml");
                        string content = null;
                        for (int i = 0; i < 50 && content != "<client name=\"Office\"/>"; i++)
                        {
                            Thread.Sleep(100);
                            content = File.Exists(stored) ? File.ReadAllText(stored) : null;
                        }
                        Assert.Equal("<client name=\"Office\"/>", content);
                        meter.CloseCommunication();
                    });
            }
            finally
            {
                Directory.Delete(disc, true);
                Directory.Delete(destination, true);
            }
        }
    }
}
