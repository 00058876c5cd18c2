using System.Collections.Generic;
using NorveLor.Meters;
using SocketXmlServices;
using Xunit;

namespace Tests.MRU
{
    /// <summary>
    /// TMM-540: told from the MPI-540 by its own broadcast-reply check (its link is Bluetooth; the
    /// catalogue offers no LAN, where its code makes no connection). Its files are read by the
    /// MPI-540 session unchanged, which Tests.MPI.MPI540FilesTests runs.
    /// </summary>
    public class Tmm540Tests
    {
        private static byte[] Reply(string meterName)
        {
            return new XmlBuilder { Command = "BROADCASTRESPONSE", Parameters = new Dictionary<string, string> {
                { "meterName", meterName }, { "meterVersion", "1.20" }, { "meterSerialNumber", "M5401" } } }.Stream.ToArray();
        }

        [Fact]
        public void KnownByItsOwnName()
        {
            MeterBasicInformation info = new TMM540Parser().ParseVersionFrame(Reply("TMM-540"));
            Assert.Equal("M5401", info.SerialNumber);
            Assert.Equal("1.20", info.SoftwareVersion);
            Assert.Null(new TMM540Parser().ParseVersionFrame(Reply("MPI-540")));
        }
    }
}
