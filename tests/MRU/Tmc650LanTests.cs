using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Fetcher;
using Tests.PAT;
using Tests.Support;
using Xunit;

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
                        Meter meter = Pat815LanTests.Find(Meter.MeterModel.TMC650, "T0042");
                        FilesConfig files = Pat815LanTests.FileList(meter);
                        Assert.Equal(new[] { "Client hall2.xml hall2", "Settings settings.xml " },
                            files.AvailableFiles.Select(f => f.Type + " " + f.Path + " " + f.Description).ToArray());

                        files.SelectedFile = files.AvailableFiles[0];
                        files.SelectedFileDestinition = destination;
                        string path = Pat815LanTests.Read(meter, files).FileInformation.Path;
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
