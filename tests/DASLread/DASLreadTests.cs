using System.IO;
using System.Threading;
using DASLread;
using Tests.Fetcher;
using Xunit;
using PROGRES = DASLread.DASLreadClass.DASLreadPROGRES;

namespace Tests.DASLread
{
    public class DASLreadTests
    {
        static int Download(string dataFile)
        {
            DASLreadClass reader = new DASLreadClass();
            reader.InitLib("");
            reader.StartReadingDevice(dataFile, "header line");
            int progress;
            for (int i = 0; i < 300; i++)
            {
                progress = reader.GetProgressReadingDevice();
                if (progress != (int)PROGRES.PROGRES_SEARCH && progress != (int)PROGRES.PROGRES_READ_CONF && progress < (int)PROGRES.PROGRES_READ_DATA)
                    break;
                Thread.Sleep(100);
            }
            progress = reader.GetProgressReadingDevice();
            reader.CloseLib();
            return progress;
        }

        [Fact]
        public void DownloadsTheFirstMetersMemoryIntoTheDataFile()
        {
            NorveLor.DataProviders.Fetcher.ParentControl = null;
            string dataFile = Path.GetTempFileName();
            File.Delete(dataFile);
            using (ClosedNetwork network = new ClosedNetwork("MZC310S", "MZC-310S", "1.05", "B7654", FetcherTests.MzcData(
                "1 1 2P 230 230 229.5 50.0 512 0.45 0.41 0.18",
                "2 1 2P 230 228 227.9 49.9 1020 0.22 0.20 0.09")))
                network.Run(() => Assert.Equal((int)PROGRES.PROGRES_DATA_OK, Download(dataFile)));

            string[] lines = File.ReadAllLines(dataFile);
            Assert.Equal("header line", lines[0]);
            Assert.Contains("\tBank: 2", lines);
            Assert.Contains("\t\t\tMeas: ID=<ZS_2P_Z> Name=<ZS 2P Z> Value=<0.45 Ω> ", lines);
            Assert.Contains("\t\t\tMeas: ID=<ZS_2P_IK> Name=<ZS 2P short-circuit current> Value=<1020 A> ", lines);
        }

        [Fact]
        public void WithNoMeterEndsInNoMeter()
        {
            NorveLor.DataProviders.Fetcher.ParentControl = null;
            string dataFile = Path.GetTempFileName();
            File.Delete(dataFile);
            using (ClosedNetwork network = new ClosedNetwork())
                network.Run(() => Assert.Equal((int)PROGRES.PROGRES_NO_METER, Download(dataFile)));
            Assert.False(File.Exists(dataFile));
        }
    }
}
