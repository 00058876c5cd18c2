/*
 * Runs MeterRun.Search against a FakeLink whose replies come from a function answering as the
 * meter. A correct version reply identifies the MZC-340PV and leads to its serial number being
 * read. Silence, or a reply naming another model, makes the search fail.
 */
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.Meters;
using Tests.Support;
using Xunit;

namespace Tests.Core
{
    public class MeterSearchTests
    {
        // The meter's side: the version reply (16 bytes + CRC), then the serial number in three
        // two-character parts read from addresses 0xF0, 0xF2 and 0xF4.
        private static byte[] Mzc340pv(byte[] request)
        {
            // 'V' is the version request.
            if (request[0] == 'V')
            {
                // The 16 characters hold the name and the version; the test expects "MZC-340PV"
                // and "1.23" from them, without the padding.
                return Crc.Add(Encoding.ASCII.GetBytes("MZC-340PV1.23   "));
            }
            // Command 111 carries the address in its second byte; each reply is two characters
            // followed by two zero bytes.
            if (request[0] == 111)
            {
                // Any address other than 0xF0 or 0xF2 gets "56".
                string part = request[1] == 0xF0 ? "12" : request[1] == 0xF2 ? "34" : "56";
                return Crc.Add(Encoding.ASCII.GetBytes(part + "\0\0"));
            }
            return null;
        }

        [Fact]
        public void SearchIdentifiesTheMeterAndReadsItsSerialNumber()
        {
            FakeLink link = new FakeLink(Mzc340pv);
            MZC340PV meter = new MZC340PV();
            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("1.23", meter.BasicInformation.SoftwareVersion);
            Assert.Equal("MZC-340PV", meter.BasicInformation.MeterName);
            Assert.Equal("123456", meter.BasicInformation.SerialNumber);
            // The four frames are one version request and three serial-number reads.
            Assert.Equal(4, link.Sent.Count);
            // The search leaves the link closed once it has finished.
            Assert.False(link.isOpen);
        }

        [Fact]
        public void SearchFailsWhenTheMeterIsSilentOrAnswersSomethingElse()
        {
            FakeLink silent = new FakeLink(request => null);
            Assert.False(MeterRun.Search(new MZC340PV(), silent));

            // The reply is well formed with a correct CRC, yet the search fails because it names
            // another model.
            FakeLink other = new FakeLink(request => Crc.Add(Encoding.ASCII.GetBytes("MRU-120 1.00    ")));
            Assert.False(MeterRun.Search(new MZC340PV(), other));
        }
    }
}
