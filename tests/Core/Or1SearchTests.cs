/*
 * Runs OR1DetectionThread over an OR1Manager whose FakeLink answers as the head. The test checks
 * that the scan, link, status and version steps find the one listed meter and identify it as the
 * MRP-201 out of two candidate models. The thread reports through events, so the test waits up to
 * 10 s for SearchFinished before checking what DetectedMeters delivered.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.MeterDetection;
using NorveLor.Meters;
using Tests.Support;
using Xunit;

namespace Tests.Core
{
    public class Or1SearchTests
    {
        // The head's side: the scan lists one meter (address A12345) in the first of its eight
        // 7-byte slots; linking to it with PIN 0123 gives status 'G'; the linked meter answers
        // the version request.
        private static byte[] Head(byte[] request)
        {
            // Dispatches on the first byte; any other command, including the 'l' link command,
            // gets null back.
            switch ((char)request[0])
            {
                case 'n':
                    // Eight slots of 7 bytes; only the first holds an address, and the rest stay
                    // zero.
                    byte[] slots = new byte[56];
                    Encoding.ASCII.GetBytes("A12345").CopyTo(slots, 0);
                    return slots;
                case 's':
                    return new[] { (byte)'G' };
                case 'V':
                    // Only the version reply carries a CRC; the scan and status replies are plain
                    // bytes.
                    return Crc.Add(Encoding.ASCII.GetBytes("MRP-201 v 2.11 a"));
            }
            return null;
        }

        [Fact]
        public void TheHeadScansLinksAndTheVersionReplyIdentifiesTheMeter()
        {
            FakeLink link = new FakeLink(Head);
            OR1DetectionThread thread = new OR1DetectionThread(new FakeSearchObject(new OR1Manager(link), Meter.InterfaceType.OR1),
                new List<Meter> { new MIC2510(), new MRP201() });
            List<Meter> found = new List<Meter>();
            ManualResetEvent finished = new ManualResetEvent(false);
            // The handler may run on the detection thread; found is read only after the finish
            // event has been set.
            thread.DetectedMeters += (s, e) => found.AddRange(e.DetectedMeters);
            thread.SearchFinished += (s, e) => finished.Set();
            thread.StartThread();
            Assert.True(finished.WaitOne(10000));

            Meter meter = Assert.Single(found);
            Assert.Equal(Meter.MeterModel.MRP201, meter.Model);
            Assert.Equal("A12345", meter.BasicInformation.SerialNumber);
            Assert.Equal("2.11", meter.BasicInformation.SoftwareVersion);
            // The frames go out in this order: scan, link, status, then version.
            Assert.Equal("nlsV", new string(link.Sent.Select(f => (char)f[0]).ToArray()));
            // The link command is 'l', then the address, then the PIN, with nothing between them.
            Assert.Equal("lA123450123", Encoding.ASCII.GetString(link.Sent[1]));
            Assert.False(link.isOpen);
        }
    }
}
