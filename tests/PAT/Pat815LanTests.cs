/*
 * Drives two meter models end to end over a ClosedNetwork. Each test seeds a temporary folder that
 * the network is given as the meter's disc, finds the meter with a one-model search, then lists,
 * downloads and uploads files and checks the results on the local file system. Find, FileList and
 * Read wrap the fetcher and the meter's asynchronous calls, each waiting on a finishing event
 * through MeterRun.Until, and are internal so other tests can reuse them. ConnectionsToMeter reads
 * the kernel's TCP table to count the links still open to the meter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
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
    /// broadcast, then the file list (DATABASEINFO), two downloads on one connection (FILEREQUEST),
    /// an upload (FILEINFO, FILE) and internal data sent back (INTERNALDATA) over PATDataBuilder
    /// frames. PATMOBILE: its file list, a download in parts and an upload over its text session, then
    /// a second listing that leaves no earlier connection open.
    /// </summary>
    public class Pat815LanTests
    {
        [Fact]
        public void ListsDownloadsAndUploadsFiles()
        {
            // The process id in the folder name keeps parallel test processes apart; local is
            // built by appending to the string, so it is a sibling folder, not a subfolder of
            // disc.
            string disc = Path.Combine(Path.GetTempPath(), "pat815disc" + System.Diagnostics.Process.GetCurrentProcess().Id);
            string local = disc + "local";
            Directory.CreateDirectory(Path.Combine(disc, "Clients"));
            Directory.CreateDirectory(local);
            File.WriteAllText(Path.Combine(disc, "Clients", "shop.db"), "shop records");
            File.WriteAllText(Path.Combine(disc, "Clients", "yard.db"), "yard records");
            File.WriteAllText(Path.Combine(local, "office.db"), "new client");
            try
            {
                using (ClosedNetwork network = new ClosedNetwork("PAT815", "PAT-815", "2.01", "AB1234", disc))
                    network.Run(() =>
                    {
                        Meter meter = Find(Meter.MeterModel.PAT815, "AB1234");
                        FilesConfig files = FileList(meter);
                        // Client file paths come back relative to the disc root with backslashes,
                        // whatever the host's separator.
                        Assert.Equal(new[] { "\\Clients\\shop.db", "\\Clients\\yard.db" }, files.AvailableFiles.Where(f => f.Type == FileParameters.FileType.Client).Select(f => f.Path));
                        // The folder holds no settings file, so none is announced.
                        Assert.Null(files.AvailableFiles.Single(f => f.Type == FileParameters.FileType.Settings).Path);

                        foreach (string name in new[] { "shop", "yard" })
                        {
                            // Each client file is picked by its description, which this test
                            // expects to be the file name without extension; Single fails on none
                            // or several matches.
                            files.SelectedFile = files.AvailableFiles.Single(f => f.Description == name);
                            // For this model the destination is a full file path.
                            files.SelectedFileDestinition = Path.Combine(local, name + ".db");
                            // The returned structure's path is where the download was written, so
                            // reading it back checks the bytes that arrived.
                            Assert.Equal(name + " records", File.ReadAllText(Read(meter, files).FileInformation.Path));
                        }

                        FilesStructure upload = new FilesStructure();
                        upload.FileInformation.Path = Path.Combine(local, "office.db");
                        upload.FileInformation.Type = FileParameters.FileType.Default;
                        MeterRun.Until(meter, h => meter.SendingStructureFinished += h, h => meter.SendingStructureFinished -= h, () => meter.SendStructure(upload));
                        // The upload ends when the last byte is sent; the stand-in stores the file when it has read it.
                        string stored = Path.Combine(disc, "Clients", "office.db");
                        string content = null;
                        // Polls up to 50 times at 100 ms, about five seconds, and stops as soon as
                        // the stored text matches; a missing file reads as null.
                        for (int i = 0; i < 50 && content != "new client"; i++)
                        {
                            Thread.Sleep(100);
                            content = File.Exists(stored) ? File.ReadAllText(stored) : null;
                        }
                        Assert.Equal("new client", content);

                        // The bytes sent must come back unchanged in InternalDataReceived.
                        InternalDataEventArgs data = MeterRun.Until<InternalDataEventArgs>(meter, h => meter.InternalDataReceived += h,
                            h => meter.InternalDataReceived -= h, () => meter.SendInternalData(new byte[] { 0x0A, 0xFF, 0x00 }));
                        Assert.Equal(new byte[] { 0x0A, 0xFF, 0x00 }, data.Data);
                    });
            }
            finally
            {
                // Both folders are removed separately because local sits beside disc.
                Directory.Delete(disc, true);
                Directory.Delete(local, true);
            }
        }

        [Fact]
        public void PatMobileListsDownloadsUploadsAndListsAgain()
        {
            // The trailing separator lets later lines build paths by plain concatenation; here
            // local is inside disc, so the one delete at the end removes both.
            string disc = Path.Combine(Path.GetTempPath(), "patmobile" + System.Diagnostics.Process.GetCurrentProcess().Id) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(disc);
            // 2500 bytes where byte i is 'a' + i % 26, so byte 26 is 'a' again and byte 27 is 'b';
            // a part written at a wrong offset changes the content unless the shift is a multiple
            // of 26.
            byte[] content = Enumerable.Range(0, 2500).Select(i => (byte)('a' + i % 26)).ToArray();
            string local = Directory.CreateDirectory(disc + "local").FullName + Path.DirectorySeparatorChar;
            File.WriteAllBytes(disc + "Nowak.db", content);
            try
            {
                using (ClosedNetwork network = new ClosedNetwork("PATMOBILE", "PAT-MOBILE", "1.00", "M0001", disc))
                    network.Run(() =>
                    {
                        Meter meter = Find(Meter.MeterModel.PATMOBILE, "M0001");
                        FilesConfig files = FileList(meter);
                        files.SelectedFile = Assert.Single(files.AvailableFiles);
                        // This model lists bare file names, not the backslash paths seen on the
                        // other model.
                        Assert.Equal("Nowak.db", files.SelectedFile.Path);
                        // PATMOBILE takes a folder and names the file after the description.
                        files.SelectedFileDestinition = local;
                        Assert.Equal(content, File.ReadAllBytes(Read(meter, files).FileInformation.Path));

                        File.WriteAllText(local + "Kowal.db", "new client");
                        FilesStructure upload = new FilesStructure();
                        upload.FileInformation.Path = local + "Kowal.db";
                        upload.FileInformation.Type = FileParameters.FileType.Client;
                        MeterRun.Until(meter, h => meter.SendingStructureFinished += h, h => meter.SendingStructureFinished -= h, () => meter.SendStructure(upload));
                        // Each listing makes a new link: the one it replaces is closed, so one connection stays up.
                        Assert.Contains("Kowal.db", FileList(meter).AvailableFiles.Select(f => f.Path));
                        // After two listings exactly one established connection remains, and
                        // CloseCommunication brings it to none.
                        Assert.Equal(1, ConnectionsToMeter());
                        meter.CloseCommunication();
                        Assert.Equal(0, ConnectionsToMeter());
                    });
            }
            finally
            {
                Directory.Delete(disc, true);
            }
        }

        /// <summary>Established TCP connections to the meter, as this thread's network namespace sees them.</summary>
        static int ConnectionsToMeter()
        {
            string meter = string.Concat(IPAddress.Parse(ClosedNetwork.MeterIp).GetAddressBytes().Reverse().Select(b => b.ToString("X2"))) + ":";
            // Skips the header line and splits each row on whitespace; field 2 is the remote
            // address and port, and field 3 is the state, where 01 means established.
            return File.ReadAllLines("/proc/thread-self/net/tcp").Skip(1).Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .Count(f => f[2].StartsWith(meter) && f[3] == "01");
        }

        internal static Meter Find(Meter.MeterModel model, string serialNumber)
        {
            // ParentControl is static, so it is cleared before each search and no value from an
            // earlier caller carries over.
            MeterFetcher.ParentControl = null;
            MeterFetcher fetcher = new MeterFetcher();
            ManualResetEvent finished = new ManualResetEvent(false);
            fetcher.MeterSearchFinished += (s, e) => finished.Set();
            fetcher.SearchMeters(new List<Meter.MeterModel> { model });
            Assert.True(finished.WaitOne(20000), "the search did not finish");
            // Exactly one meter must answer, and it must be the requested model with the expected
            // serial number.
            Meter meter = Assert.Single(fetcher.AvailableMeters);
            Assert.Equal(model, meter.Model);
            Assert.Equal(serialNumber, meter.BasicInformation.SerialNumber);
            return meter;
        }

        internal static FilesConfig FileList(Meter meter)
        {
            // Asks for the files configuration and casts the event's Config; any other config type
            // throws InvalidCastException here.
            return (FilesConfig)MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.Files)).Config;
        }

        internal static FilesStructure Read(Meter meter, FilesConfig files)
        {
            // The meter reads what files selects; the cast fails if the finished structure is not
            // a FilesStructure.
            return (FilesStructure)MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(files)).Structure;
        }
    }
}
