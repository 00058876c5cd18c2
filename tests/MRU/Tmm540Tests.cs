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
    /// TMM-540: found on the LAN by its own broadcast-reply check (the stand-in answers as
    /// "TMM-540", which the MPI-540 check refuses). Its files are read by the MPI-540 session
    /// unchanged, which Tests.MPI.MPI540FilesTests runs.
    /// </summary>
    [Collection("BLE radio")]
    public class Tmm540Tests
    {
        [Fact]
        public void FoundOnTheLanByItsOwnName()
        {
            MeterFetcher.ParentControl = null;
            using (ClosedNetwork network = new ClosedNetwork("PAT815", "TMM-540", "1.20", "M5401", Path.GetTempPath()))
                network.Run(() =>
                {
                    MeterFetcher fetcher = new MeterFetcher();
                    ManualResetEvent finished = new ManualResetEvent(false);
                    fetcher.MeterSearchFinished += (s, e) => finished.Set();
                    fetcher.SearchMeters(new List<Meter.MeterModel> { Meter.MeterModel.MPI540, Meter.MeterModel.TMM540 });
                    Assert.True(finished.WaitOne(20000));
                    Meter meter = Assert.Single(fetcher.AvailableMeters);
                    Assert.Equal(Meter.MeterModel.TMM540, meter.Model);
                    Assert.Equal("M5401", meter.BasicInformation.SerialNumber);
                    Assert.Equal("1.20", meter.BasicInformation.SoftwareVersion);
                });
        }
    }
}
