/*
 * Tests the meter fetcher's search and the socket layer beneath it. The search tests run inside a
 * ClosedNetwork, which answers the fetcher's broadcast as one meter with the given model, name,
 * software version, serial number and data file; the shared Search helper subscribes to
 * MeterSearchFinished before it starts the search and then waits for it. The socket tests start a
 * TcpListener on the loopback and connect a SocketsManager to it, then play the meter's side
 * through the accepted TcpClient, with a PATDataBuilder on top turning the bytes into frames.
 * MeterFetcher.ParentControl is static, so each search test sets it before building any fetcher.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NorveLor.CommunicationHandlers.Sockets;
using NorveLor.Meters;
using SocketXmlServices;
using Xunit;
using MeterFetcher = NorveLor.DataProviders.Fetcher;

namespace Tests.Fetcher
{
    public class FetcherTests
    {
        /// <summary>A MZC-310S data file for the LanMeter stand-in: bank cell function nominal Un Uz F Ik Zs Rs Xs.</summary>
        internal static string MzcData(params string[] cells)
        {
            // GetTempFileName creates an empty file and returns its path; WriteAllLines then
            // replaces the contents, writing each argument as one line. The file is not deleted
            // here.
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, cells);
            return file;
        }

        /// <summary>
        /// A null models list means every model that ListOfMeterModels gives.
        /// </summary>
        internal static List<Meter> Search(MeterFetcher fetcher, List<Meter.MeterModel> models = null)
        {
            ManualResetEvent finished = new ManualResetEvent(false);
            // The handler is attached before SearchMeters runs because the finished event can fire
            // inside that call, as the test with no models shows; attached afterwards, it would
            // miss that event.
            fetcher.MeterSearchFinished += (s, e) => finished.Set();
            fetcher.SearchMeters(models ?? fetcher.ListOfMeterModels());
            Assert.True(finished.WaitOne(20000), "the search did not finish");
            // ToList copies the meters found at this moment, so later changes to AvailableMeters
            // do not reach the test's assertions.
            return fetcher.AvailableMeters.ToList();
        }

        [Fact]
        public void SearchFindsTheLanMeterThatAnswersTheBroadcast()
        {
            MeterFetcher.ParentControl = null;
            // The data line gives bank 1, cell 1, function 2P and then the measured values in the
            // order set out in MzcData's summary.
            using (ClosedNetwork network = new ClosedNetwork("MZC310S", "MZC-310S", "1.05", "B7654", MzcData("1 1 2P 230 230 229.5 50.0 512 0.45 0.41 0.18")))
                network.Run(() =>
                {
                    // Assert.Single fails when the search finds no meter or more than one, and
                    // otherwise returns that meter.
                    Meter meter = Assert.Single(Search(new MeterFetcher()));
                    Assert.Equal(Meter.MeterModel.MZC310S, meter.Model);
                    Assert.Equal(ClosedNetwork.MeterIp, meter.BasicInformation.IpAddress);
                    Assert.Equal("MZC-310S", meter.BasicInformation.MeterName);
                    Assert.Equal("1.05", meter.BasicInformation.SoftwareVersion);
                    Assert.Equal("B7654", meter.BasicInformation.SerialNumber);
                });
        }

        [Fact]
        public void SearchThatStartsNoThreadEndsWithNoMeters()
        {
            MeterFetcher fetcher = new MeterFetcher();
            bool finished = false;
            fetcher.MeterSearchFinished += (s, e) => finished = true;
            // With an empty model list no search thread starts, and the finished event has already
            // fired by the time SearchMeters returns, so a plain flag is enough and no wait is
            // needed.
            fetcher.SearchMeters(new List<Meter.MeterModel>());
            Assert.True(finished);
            Assert.Empty(fetcher.AvailableMeters);
        }

        [Fact]
        public void AbortSearchEndsTheSearchAtOnce()
        {
            MeterFetcher.ParentControl = null;
            using (ClosedNetwork network = new ClosedNetwork("MZC310S", "MZC-310S", "1.05", "B7654", MzcData("1 1 2P 230 230 229.5 50.0 512 0.45 0.41 0.18")))
                network.Run(() =>
                {
                    MeterFetcher fetcher = new MeterFetcher();
                    int finished = 0;
                    fetcher.MeterSearchFinished += (s, e) => finished++;
                    fetcher.SearchMeters(fetcher.ListOfMeterModels());
                    // The abort comes straight after the start, before any reply can be expected;
                    // by the time AbortSearch returns, the finished event has fired exactly once.
                    fetcher.AbortSearch();
                    Assert.Equal(1, finished);

                    // Nothing more comes from the aborted search, and a new one still finds the meter.
                    Assert.Single(Search(new MeterFetcher()));
                    // The counter still belongs to the first fetcher: it stays at 1 while the new
                    // search runs, so the aborted search raised no second finish.
                    Assert.Equal(1, finished);
                });
        }

        /// <summary>A SocketsManager connected to a listener of the test's own on the loopback; the meter's side of it comes back.</summary>
        static TcpClient ConnectLoopback(TcpListener listener, SocketsManager manager)
        {
            // Only the address is given here; the port comes from the SocketSettings the manager
            // was built with. The listener is already started, so the connection waits in its
            // backlog until AcceptTcpClient takes it.
            manager.Connect(IPAddress.Loopback.ToString());
            return listener.AcceptTcpClient();
        }

        [Fact]
        public void AConnectionThatTheMeterClosesIsReportedAsDisconnected()
        {
            // Port 0 lets the system choose a free port, and the next lines read that port back
            // from LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            SocketsManager manager = new SocketsManager(new SocketSettings { TcpPort = ((IPEndPoint)listener.LocalEndpoint).Port });
            ManualResetEvent disconnected = new ManualResetEvent(false);
            manager.SocketDisconnected += (s, e) => disconnected.Set();
            // The meter's side is closed as soon as it is accepted, so the only thing the manager
            // can see is the remote close.
            ConnectLoopback(listener, manager).Close();
            Assert.True(disconnected.WaitOne(5000), "the closed connection was not reported");
            manager.Disconnect();
            listener.Stop();
        }

        [Fact]
        public void AFrameWhoseFirstPacketIsShortStillArrivesWhole()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            SocketsManager manager = new SocketsManager(new SocketSettings { TcpPort = ((IPEndPoint)listener.LocalEndpoint).Port });
            PATDataBuilder builder = new PATDataBuilder(manager);
            string command = null;
            ManualResetEvent finished = new ManualResetEvent(false);
            builder.IncomingTransferFinished += (s, e) => { command = new XmlParser(e.Stream).Command; finished.Set(); };
            // A transfer error also ends the wait, so a bad parse fails fast on the command check
            // (command is still null) rather than waiting out the timeout.
            builder.TransferError += (s, e) => finished.Set();
            using (TcpClient meter = ConnectLoopback(listener, manager))
            {
                // NoDelay turns off Nagle's algorithm, so the 50-byte write goes out at once
                // instead of waiting to be joined with the rest.
                meter.NoDelay = true;
                byte[] frame = new XmlBuilder { Command = "CONNECTED", Parameters = new Dictionary<string, string>() }.Stream.ToArray();
                // TCP keeps no message boundaries: the frame comes as 50 bytes, then the rest.
                meter.GetStream().Write(frame, 0, 50);
                // The pause lets the builder receive and handle the short first part on its own
                // before the remainder arrives.
                Thread.Sleep(500);
                meter.GetStream().Write(frame, 50, frame.Length - 50);
                Assert.True(finished.WaitOne(5000), "no frame was parsed");
                Assert.Equal("CONNECTED", command);
            }
            builder.Dispose();
            manager.Disconnect();
            listener.Stop();
        }

        [Fact]
        public void ASendErrorLeavesTheFileBeingReceivedWhole()
        {
            // No connection is made here; the frames are handed straight to AddDataFrame.
            PATDataBuilder builder = new PATDataBuilder(new SocketsManager(new SocketSettings()));
            // The process id keeps the file name apart from other test runs; KeepInFolder(null,
            // name) gives the path where the received file is written.
            string name = "incoming" + System.Diagnostics.Process.GetCurrentProcess().Id + ".bin", received = PATDataBuilder.KeepInFolder(null, name);
            // Each byte is i cast to byte, so the 3000 bytes run 0 to 255 over and over.
            byte[] content = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(name + ".src", content);
            byte[] header;
            using (FileStream source = File.OpenRead(name + ".src"))
                header = new XmlBuilder { Command = "FILE", File = source, Parameters = new Dictionary<string, string> { { "fileDestinition", name } } }.Stream.ToArray();
            byte[] frame = header.Concat(content).ToArray();
            ManualResetEvent error = new ManualResetEvent(false), finished = new ManualResetEvent(false);
            builder.TransferError += (s, e) => error.Set();
            builder.IncomingTransferFinished += (s, e) => finished.Set();
            // The file's data comes in two packets; between them a file to send can't be opened.
            builder.AddDataFrame(frame.Take(header.Length + 1000).ToArray());
            Assert.True(SpinWait.SpinUntil(() => File.Exists(received), 5000), "the file was not begun");
            // The ".missing" file does not exist, so this send fails while the incoming file is
            // still half written.
            builder.SendFile("FILE", new Dictionary<string, string>(), name + ".missing");
            Assert.True(error.WaitOne(5000), "the send error was not reported");
            // The other 2000 content bytes finish the file; the last assertion shows that the
            // failed send in between did not cut or corrupt it.
            builder.AddDataFrame(frame.Skip(header.Length + 1000).ToArray());
            Assert.True(finished.WaitOne(5000), "the file was not received");
            Assert.Equal(content, File.ReadAllBytes(received));
            builder.Dispose();
            File.Delete(received);
            File.Delete(name + ".src");
        }
    }
}
