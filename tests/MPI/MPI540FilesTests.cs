using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NorveLor.Meters;
using SocketXmlServices;
using NorveLor.Structures;
using Tests.Support;
using Xunit;
using static NorveLor.Structures.Base.MemoryStructure;

namespace Tests.MPI
{
    /// <summary>
    /// The files memory of the MPI-540 family: the list of client databases (DATABASE_INFO) and a
    /// file downloaded in parts (FILE_INFO, FILE_DOWNLOAD with an MD5 of each part), played over
    /// the link double. On the meter's LAN link the search leaves the data manager set up; here
    /// the test does it.
    /// </summary>
    public class MPI540FilesTests : IDisposable
    {
        /// <summary>
        /// The trailing separator matters, because the saved path is this directory followed
        /// directly by the file name.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mpi540-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public MPI540FilesTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static byte[] Frame(string command, string body)
        {
            // The fake meter's reply envelope, with the command name in the Command element ahead
            // of the body.
            return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><XmlFrame length=\"0\"><Command value=\"" + command + "\" />" + body + "</XmlFrame>");
        }

        private static string Md5(string text)
        {
            // Lowercase hex MD5 of the Base64 text sent in fileData, not of the decoded bytes.
            return string.Concat(System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        [Fact]
        public void ClientDatabaseIsListedAndDownloadedInParts()
        {
            // 11 + 11 bytes, matching the fileSize of 22 and the frameCount of 2 declared below.
            byte[][] parts = { Encoding.ASCII.GetBytes("first part;"), Encoding.ASCII.GetBytes("second part") };
            List<string> downloads = new List<string>();
            FakeLink link = new FakeLink(request =>
            {
                XmlParser xml = new XmlParser(new MemoryStream(request));
                switch (xml.Command)
                {
                    case "DATABASE_INFO":
                        return Frame("DATABASE_INFO_RESPONSE", "<clients><client fileName=\"kowalski.db\" clientName=\"Kowalski\" /></clients><settings><setting fileName=\"settings.bin\" /></settings>");
                    case "FILE_INFO":
                        return Frame("FILE_INFO_RESPONSE", "<file fileName=\"" + xml.Parameters["fileName"] + "\" fileSize=\"22\" frameCount=\"2\" fileExist=\"true\" />");
                    case "FILE_DOWNLOAD":
                        // The requested frameIndex picks the part, and an index past 1 throws
                        // inside the fake.
                        int index = int.Parse(xml.Parameters["frameIndex"]);
                        downloads.Add(xml.Parameters["fileName"] + "#" + index);
                        string data = Convert.ToBase64String(parts[index]);
                        return Frame("FILE_DOWNLOAD_RESPONSE", "<file frameIndex=\"" + index + "\" frameCount=\"2\" /><fileData value=\"" + data + "\" /><crc value=\"" + Md5(data) + "\" />");
                }
                // Any other command gets no reply.
                return null;
            });
            MPI540 meter = new MPI540();
            meter.SearchObject = new FakeSearchObject(link);
            // Done here because the search, which sets this up on the LAN link, is not run.
            meter.SearchObject.Initialize(Meter.MeterModel.MPI540);

            ConfigRetrievedEventArgs config = MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h, h => meter.ConfigRetrievingFinished -= h,
                () => meter.RetrieveStructureConfig(MemoryType.Files));
            FilesConfig files = (FilesConfig)config.Config;
            // Clients come first, then settings files.
            Assert.Equal(new[] { "kowalski.db", "settings.bin" }, files.AvailableFiles.Select(f => f.Path));
            Assert.Equal("Kowalski", files.AvailableFiles[0].Description);
            Assert.Equal(FileParameters.FileType.Settings, files.AvailableFiles[1].Type);

            files.SelectedFile = files.AvailableFiles[0];
            // The file is saved into this directory under its own name.
            files.SelectedFileDestinition = _dir;
            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h, h => meter.StructureReadingFinished -= h,
                () => meter.ReadStructure(files));
            string path = ((FilesStructure)read.Structure).FileInformation.Path;
            Assert.Equal(_dir + "kowalski.db", path);
            Assert.Equal("first part;second part", File.ReadAllText(path));
            // Each part is fetched once, in order.
            Assert.Equal(new[] { "kowalski.db#0", "kowalski.db#1" }, downloads);
        }
    }
}
