using System.Collections.Generic;
using System.IO;
using System.Threading;
using NorveLor.Meters;
using Tests.Fetcher;
using Xunit;
using MeterFetcher = NorveLor.DataProviders.Fetcher;

namespace Tests.MRU
{
    /// <summary>
    /// PVM-1530: found on the LAN by its own broadcast-reply check, against the LAN meter stand-in
    /// in a closed network. Its files are read by the Esonel (PAT-815) session unchanged, which
    /// Tests.PAT.Pat815LanTests runs.
    /// </summary>
    [Collection("BLE radio")]
    public class Pvm1530LanTests
    {
        [Fact]
        public void FoundOnTheLanByItsOwnName()
        {
            MeterFetcher.ParentControl = null;
            using (ClosedNetwork network = new ClosedNetwork("PAT815", "PVM-1530", "0911", "PV0007", Path.GetTempPath()))
                network.Run(() =>
                {
                    MeterFetcher fetcher = new MeterFetcher();
                    ManualResetEvent finished = new ManualResetEvent(false);
                    fetcher.MeterSearchFinished += (s, e) => finished.Set();
                    fetcher.SearchMeters(new List<Meter.MeterModel> { Meter.MeterModel.PVM1530 });
                    Assert.True(finished.WaitOne(20000));
                    Meter meter = Assert.Single(fetcher.AvailableMeters);
                    Assert.Equal(Meter.MeterModel.PVM1530, meter.Model);
                    Assert.Equal("PV0007", meter.BasicInformation.SerialNumber);
                    Assert.False(meter.BasicInformation.OldSoftwareVersion);
                });
        }
    }
}
