using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml;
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
    /// TMC-650 (the MMR-650 session, Files over the LAN) in a closed network: found by the name in
    /// its broadcast reply, the file list from its DATABASEINFO (Clients and Settings entries), then
    /// a client file sent back in FILEDATA parts. The meter's side is played by a test double in
    /// the meter's network namespace.
    /// </summary>
    [Collection("BLE radio")]
    public class Tmc650LanTests
    {
        [DllImport("libc", SetLastError = true)]
        static extern int setns(int fd, int nstype);

        private const string ClientFile = "<client name=\"Hall 2\"/>";

        /// <summary>A frame as XmlBuilder lays it out, with child elements of its own.</summary>
        private static byte[] Frame(string command, Action<XmlDocument, XmlElement> children)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = (XmlElement)document.AppendChild(document.CreateElement("XmlFrame"));
            document.InsertBefore(document.CreateXmlDeclaration("1.0", "utf-8", null), root);
            ((XmlElement)root.AppendChild(document.CreateElement("Command"))).SetAttribute("value", command);
            children(document, root);
            root.SetAttribute("length", "000000000000");
            root.SetAttribute("length", Encoding.UTF8.GetByteCount(document.InnerXml).ToString("D12"));
            return Encoding.UTF8.GetBytes(document.InnerXml);
        }

        private static XmlElement Add(XmlDocument document, XmlNode parent, string name, params string[] attributes)
        {
            XmlElement node = (XmlElement)parent.AppendChild(document.CreateElement(name));
            for (int i = 0; i < attributes.Length; i += 2)
            {
                node.SetAttribute(attributes[i], attributes[i + 1]);
            }
            return node;
        }

        private static void Answer(Stream stream, XmlParser request)
        {
            byte[] reply;
            switch (request.Command)
            {
                case "VERIFY":
                    reply = Frame(request.Parameters["pinCode"] == "123" ? "CONNECTED" : "PININVALID", (d, r) => { });
                    break;
                case "DATABASEINFO":
                    reply = Frame("DATABASEINFO", (d, r) =>
                    {
                        Add(d, Add(d, r, "Clients"), "Client", "fileName", "\\Clients\\hall2.xml", "clientName", "Hall 2");
                        Add(d, Add(d, r, "Settings"), "Setting", "fileName", "\\settings.xml");
                    });
                    break;
                case "FILEREQUEST":
                    Assert.Equal("Client", request.Parameters["FileType"]);
                    Assert.Equal("\\Clients\\hall2.xml", request.Parameters["FileName"]);
                    byte[] content = Encoding.UTF8.GetBytes(ClientFile);
                    int half = content.Length / 2;
                    reply = new[] { content.Take(half), content.Skip(half) }.Select((part, i) => Frame("FILEDATA", (d, r) =>
                    {
                        Add(d, r, "PartIndex", "value", (i + 1).ToString());
                        Add(d, r, "PartCount", "value", "2");
                        Add(d, r, "fileDestinition", "value", request.Parameters["fileDestinition"]);
                        Add(d, r, "FileData", "value", Convert.ToBase64String(part.ToArray()));
                    })).SelectMany(f => f).ToArray();
                    break;
                default:
                    return;
            }
            stream.Write(reply, 0, reply.Length);
        }

        private static void Serve(TcpListener listener)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                List<byte> buffer = new List<byte>();
                byte[] chunk = new byte[4096];
                int read;
                while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.AddRange(chunk.Take(read));
                    while (buffer.Count >= 100)
                    {
                        int length = int.Parse(Encoding.UTF8.GetString(buffer.ToArray(), 56, 12));
                        if (buffer.Count < length) break;
                        Answer(stream, new XmlParser(Encoding.UTF8.GetString(buffer.ToArray(), 0, length)));
                        buffer.RemoveRange(0, length);
                    }
                }
            }
        }

        /// <summary>Starts the meter double on a thread inside the meter's namespace.</summary>
        private static void StartMeter(ClosedNetwork network)
        {
            string name = (string)typeof(ClosedNetwork).GetField("_name", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(network);
            ManualResetEvent listening = new ManualResetEvent(false);
            new Thread(() =>
            {
                using (FileStream ns = new FileStream("/var/run/netns/" + name + "m", FileMode.Open, FileAccess.Read))
                {
                    Assert.Equal(0, setns((int)ns.SafeFileHandle.DangerousGetHandle(), 0x40000000));
                }
                UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, 4000));
                TcpListener listener = new TcpListener(IPAddress.Any, 4001);
                listener.Start();
                new Thread(() => Serve(listener)) { IsBackground = true }.Start();
                listening.Set();
                IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                udp.Receive(ref sender);
                byte[] response = new XmlBuilder { Command = "BROADCASTRESPONSE", Parameters = new Dictionary<string, string> {
                    { "meterName", "TMC-650" }, { "meterVersion", "1.12" }, { "meterSerialNumber", "T0042" } } }.Stream.ToArray();
                udp.Send(response, response.Length, sender);
            }) { IsBackground = true }.Start();
            Assert.True(listening.WaitOne(5000));
        }

        [Fact]
        public void SearchRetrieveAndReadAFile()
        {
            MeterFetcher.ParentControl = null;
            string destination = Path.Combine(Path.GetTempPath(), "tmc650-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(destination);
            using (ClosedNetwork network = new ClosedNetwork())
            {
                StartMeter(network);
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
                    Assert.Equal(new[] { "Client \\Clients\\hall2.xml Hall 2", "Settings \\settings.xml " },
                        files.AvailableFiles.Select(f => f.Type + " " + f.Path + " " + f.Description).ToArray());

                    files.SelectedFile = files.AvailableFiles[0];
                    files.SelectedFileDestinition = destination;
                    StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                        h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(files), 20000);
                    string path = ((FilesStructure)read.Structure).FileInformation.Path;
                    Assert.Equal(destination + "\\Clients\\hall2.xml", path);
                    Assert.Equal(ClientFile, File.ReadAllText(path));
                    meter.CloseCommunication();
                });
            }
            Directory.Delete(destination, true);
        }
    }
}
