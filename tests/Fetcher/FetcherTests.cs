using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NorveLor.Meters;
using Xunit;
using MeterFetcher = NorveLor.DataProviders.Fetcher;

namespace Tests.Fetcher
{
    public class FetcherTests
    {
        /// <summary>A MZC-310S data file for the LanMeter stand-in: bank cell function nominal Un Uz F Ik Zs Rs Xs.</summary>
        internal static string MzcData(params string[] cells)
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, cells);
            return file;
        }

        internal static List<Meter> Search(MeterFetcher fetcher, List<Meter.MeterModel> models = null)
        {
            ManualResetEvent finished = new ManualResetEvent(false);
            fetcher.MeterSearchFinished += (s, e) => finished.Set();
            fetcher.SearchMeters(models ?? fetcher.ListOfMeterModels());
            Assert.True(finished.WaitOne(20000), "the search did not finish");
            return fetcher.AvailableMeters.ToList();
        }

        [Fact]
        public void SearchFindsTheLanMeterThatAnswersTheBroadcast()
        {
            MeterFetcher.ParentControl = null;
            using (ClosedNetwork network = new ClosedNetwork("MZC310S", "MZC-310S", "1.05", "B7654", MzcData("1 1 2P 230 230 229.5 50.0 512 0.45 0.41 0.18")))
                network.Run(() =>
                {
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
                    fetcher.AbortSearch();
                    Assert.Equal(1, finished);

                    // Nothing more comes from the aborted search, and a new one still finds the meter.
                    Assert.Single(Search(new MeterFetcher()));
                    Assert.Equal(1, finished);
                });
        }
    }
}
