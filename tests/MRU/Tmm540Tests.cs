using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using SocketXmlServices;
using Tests.Fetcher;
using Tests.Support;
using Xunit;
using MeterFetcher = NorveLor.DataProviders.Fetcher;

namespace Tests.MRU
{
    /// <summary>
    /// TMM-540 (Files, the MPI-540 session): found on the LAN by its own broadcast-reply check
    /// (the stand-in answers as "TMM-540"), then the file list and a file in MD5-checked parts
    /// over its Bluetooth link, played by the test double.
    /// </summary>
    [Collection("BLE radio")]
    public class Tmm540Tests
    {
        private const string Content = "U=230.1;I=4.02;P=925";
        private const int PartLength = 8;

        private static string Md5(string text)
        {
            return string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        private static byte[] MeterSide(byte[] request)
        {
            XmlParser parser = new XmlParser(Encoding.UTF8.GetString(request));
            int parts = (Content.Length + PartLength - 1) / PartLength;
            switch (parser.Command)
            {
                case "DATABASE_INFO":
                    return Tmc650LanTests.Frame("DATABASE_INFO_RESPONSE", (d, r) =>
                    {
                        Tmc650LanTests.Add(d, Tmc650LanTests.Add(d, r, "clients"), "client", "fileName", "site7.xml", "clientName", "Site 7");
                        Tmc650LanTests.Add(d, Tmc650LanTests.Add(d, r, "settings"), "setting", "fileName", "set.xml");
                    });
                case "FILE_INFO":
                    Assert.Equal("site7.xml", parser.Parameters["fileName"]);
                    return Tmc650LanTests.Frame("FILE_INFO_RESPONSE", (d, r) => Tmc650LanTests.Add(d, r, "file",
                        "fileName", "site7.xml", "fileSize", Content.Length.ToString(), "frameCount", parts.ToString(), "fileExist", "true"));
                case "FILE_DOWNLOAD":
                    int index = int.Parse(parser.Parameters["frameIndex"]);
                    string data = Convert.ToBase64String(Encoding.UTF8.GetBytes(Content.Substring(index * PartLength, Math.Min(PartLength, Content.Length - index * PartLength))));
                    return Tmc650LanTests.Frame("FILE_DOWNLOAD_RESPONSE", (d, r) =>
                    {
                        Tmc650LanTests.Add(d, r, "file", "frameIndex", index.ToString(), "frameCount", parts.ToString());
                        Tmc650LanTests.Add(d, r, "fileData", "value", data);
                        Tmc650LanTests.Add(d, r, "crc", "value", Md5(data));
                    });
            }
            return null;
        }

        [Fact]
        public void SearchRetrieveAndReadAFile()
        {
            MeterFetcher.ParentControl = null;
            Meter meter = null;
            using (ClosedNetwork network = new ClosedNetwork("PAT815", "TMM-540", "1.20", "M5401", Path.GetTempPath()))
                network.Run(() =>
                {
                    MeterFetcher fetcher = new MeterFetcher();
                    ManualResetEvent finished = new ManualResetEvent(false);
                    fetcher.MeterSearchFinished += (s, e) => finished.Set();
                    fetcher.SearchMeters(new List<Meter.MeterModel> { Meter.MeterModel.MPI540, Meter.MeterModel.TMM540 });
                    Assert.True(finished.WaitOne(20000));
                    meter = Assert.Single(fetcher.AvailableMeters);
                });
            Assert.Equal(Meter.MeterModel.TMM540, meter.Model);
            Assert.Equal("M5401", meter.BasicInformation.SerialNumber);

            FakeLink link = new FakeLink(MeterSide);
            // as a Bluetooth search leaves it: the link made for the model
            Pvm1020Tests.BluetoothLink bluetooth = new Pvm1020Tests.BluetoothLink(link);
            bluetooth.Initialize(meter.Model);
            meter.SearchObject = bluetooth;
            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h,
                h => meter.ConfigRetrievingFinished -= h, () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.Files));
            FilesConfig files = (FilesConfig)config.Config;
            Assert.Equal(new[] { "Client site7.xml Site 7", "Settings set.xml " },
                files.AvailableFiles.Select(f => f.Type + " " + f.Path + " " + f.Description).ToArray());

            string destination = Path.Combine(Path.GetTempPath(), "tmm540-" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(destination);
            files.SelectedFile = files.AvailableFiles[0];
            files.SelectedFileDestinition = destination;
            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(files));
            Assert.Equal(Content, File.ReadAllText(((FilesStructure)read.Structure).FileInformation.Path));
            Directory.Delete(destination, true);
        }
    }
}
