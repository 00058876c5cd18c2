/*
 * Drives DASLreadClass end to end inside a ClosedNetwork. A device file named by
 * NORVELOR_BLE_DEVICES describes the meter, and Download starts the read and polls its progress.
 * The tests check the final progress code and what lands in the data file, for a meter with
 * results, a meter with none and no meter at all. The variable is cleared in finally so that other
 * tests do not see the device.
 */
using System;
using System.IO;
using System.Threading;
using DASLread;
using Tests.Fetcher;
using Xunit;
using PROGRES = DASLread.DASLreadClass.DASLreadPROGRES;

namespace Tests.DASLread
{
    // The search also scans the BLE stand-in radio, whose devices are named in the process environment.
    [Collection("BLE radio")]
    public class DASLreadTests
    {
        /// <summary>
        /// Polls every 100 ms, up to 300 times (about 30 s). It keeps waiting while progress is
        /// search, reading configuration, or at or above PROGRES_READ_DATA, and stops on any other
        /// value.
        /// </summary>
        static int Download(string dataFile)
        {
            DASLreadClass reader = new DASLreadClass();
            reader.InitLib("");
            // The second argument becomes the first line of the data file, as the first test
            // checks.
            reader.StartReadingDevice(dataFile, "header line");
            int progress;
            for (int i = 0; i < 300; i++)
            {
                progress = reader.GetProgressReadingDevice();
                if (progress != (int)PROGRES.PROGRES_SEARCH && progress != (int)PROGRES.PROGRES_READ_CONF && progress < (int)PROGRES.PROGRES_READ_DATA)
                    break;
                Thread.Sleep(100);
            }
            // Read once more after the loop, so a timeout returns whatever state the read had
            // reached.
            progress = reader.GetProgressReadingDevice();
            reader.CloseLib();
            return progress;
        }

        [Fact]
        public void DownloadsTheFirstMetersTreeIntoTheDataFile()
        {
            NorveLor.DataProviders.Fetcher.ParentControl = null;
            // GetTempFileName creates the file; deleting it leaves an unused path that the read
            // must create.
            string dataFile = Path.GetTempFileName();
            File.Delete(dataFile);
            string deviceFile = Path.Combine(Path.GetTempPath(), "bt120-" + Guid.NewGuid().ToString("N") + ".txt");
            // Three result lines; 0.733 and 0.702 come out as impedance values and 25.1 as the VA
            // main value, as asserted below.
            File.WriteAllLines(deviceFile, new[]
            {
                "address 00:1A:7D:DA:72:04",
                "idn Telbetor,BT-120,BT00077,1.07,B,2025",
                "string 1,Bank B",
                "meter-ohm 1,M1,0.733,12.6,21.0,2025-03-04 09:00",
                "string-va 1 1,S1,DC,25.1,0.2,2025-03-04 09:01",
                "round 1 1,R1,x,0.702,x,2025-03-04 09:02",
            });
            // Set only for this test and cleared in finally, even when the assertion fails.
            Environment.SetEnvironmentVariable("NORVELOR_BLE_DEVICES", deviceFile);
            try
            {
                // Run blocks until the body's thread ends; disposing then closes the script's
                // input and waits for it to exit.
                using (ClosedNetwork network = new ClosedNetwork())
                    network.Run(() => Assert.Equal((int)PROGRES.PROGRES_DATA_OK, Download(dataFile)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("NORVELOR_BLE_DEVICES", null);
                File.Delete(deviceFile);
            }

            string[] lines = File.ReadAllLines(dataFile);
            Assert.Equal("header line", lines[0]);
            // Lines are matched whole, including the three leading tabs and the trailing space.
            Assert.Contains("\t\t\tMeas: ID=<IMPEDANCE_IMPEDANCE> Name=<IMPEDANCE IMPEDANCE> Value=<0.733> ", lines);
            Assert.Contains("\t\t\tMeas: ID=<VA_MAINVALUE> Name=<VA MAINVALUE> Value=<25.1> ", lines);
            Assert.Contains("\t\t\tMeas: ID=<IMPEDANCE_IMPEDANCE> Name=<IMPEDANCE IMPEDANCE> Value=<0.702> ", lines);
        }

        [Fact]
        public void AMeterWithNoResultsLeavesEarlierDataInTheFile()
        {
            NorveLor.DataProviders.Fetcher.ParentControl = null;
            string dataFile = Path.GetTempFileName();
            // Filled in advance so the test can show that NO_DATA leaves the file byte for byte as
            // it was.
            File.WriteAllLines(dataFile, new[] { "earlier header", "\t\t\tMeas: ID=<IMPEDANCE_IMPEDANCE> Name=<IMPEDANCE IMPEDANCE> Value=<0.733> " });
            byte[] earlier = File.ReadAllBytes(dataFile);
            string deviceFile = Path.Combine(Path.GetTempPath(), "bt120-" + Guid.NewGuid().ToString("N") + ".txt");
            // Only an address and an identity: the meter is found but has no results.
            File.WriteAllLines(deviceFile, new[]
            {
                "address 00:1A:7D:DA:72:05",
                "idn Telbetor,BT-120,BT00078,1.07,B,2025",
            });
            Environment.SetEnvironmentVariable("NORVELOR_BLE_DEVICES", deviceFile);
            try
            {
                using (ClosedNetwork network = new ClosedNetwork())
                    network.Run(() => Assert.Equal((int)PROGRES.PROGRES_NO_DATA, Download(dataFile)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("NORVELOR_BLE_DEVICES", null);
                File.Delete(deviceFile);
            }

            Assert.Equal(earlier, File.ReadAllBytes(dataFile));
            File.Delete(dataFile);
        }

        [Fact]
        public void WithNoMeterEndsInNoMeter()
        {
            NorveLor.DataProviders.Fetcher.ParentControl = null;
            // Cleared so that no device is listed, even if an earlier test left the variable set.
            Environment.SetEnvironmentVariable("NORVELOR_BLE_DEVICES", null);
            string dataFile = Path.GetTempFileName();
            File.Delete(dataFile);
            using (ClosedNetwork network = new ClosedNetwork())
                network.Run(() => Assert.Equal((int)PROGRES.PROGRES_NO_METER, Download(dataFile)));
            // With no meter found, the data file is never created.
            Assert.False(File.Exists(dataFile));
        }
    }
}
