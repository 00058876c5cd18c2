using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NorveLor.CommunicationHandlers.BLE;
using NorveLor.MeterDetection;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;

namespace Tests.BLE
{
    /// <summary>
    /// The stand-in devices are named in the process environment, where every search would see
    /// them, so the BLE tests run while no other test does.
    /// </summary>
    [CollectionDefinition("BLE radio", DisableParallelization = true)]
    public class BleRadioCollection
    {
    }

    /// <summary>
    /// BT120 over Bluetooth LE: BLEManager on the WinRT stand-in, with the stand-in BT120 device
    /// (stubs/WinRT/StandInBT120.cs) reading its identity and records from a device file.
    /// </summary>
    [Collection("BLE radio")]
    public class BT120BleTests : IDisposable
    {
        /// <summary>
        /// The file's address line with the colons removed, read as hex just as InRange parses it:
        /// 00:1A:7D:DA:71:13 gives 0x001A7DDA7113.
        /// </summary>
        private const ulong Address = 0x001A7DDA7113;
        /// <summary>
        /// A new name for each test instance, so each test has its own device file.
        /// </summary>
        private readonly string _deviceFile = Path.Combine(Path.GetTempPath(), "bt120-" + Guid.NewGuid().ToString("N") + ".txt");

        public BT120BleTests()
        {
            File.WriteAllLines(_deviceFile, new[]
            {
                "address 00:1A:7D:DA:71:13",
                "idn Telbetor,BT-120,BT00042,1.07,B,2025",
                "string 1,Bank A",
                "meter-ohm 1,M1,0.512,13.2,25.0,2025-01-02 10:00",
                "meter-va 1,M1,DC,13.4,0.0,2025-01-02 10:01",
                "string-va 1 1,S1,DC,26.8,0.1,2025-01-02 10:02",
                "round 1 1,R1,x,0.480,x,2025-01-02 10:03",
                "string-ohm 1 1 1,C1,0.481,12.9,24.5,2025-01-02 10:04",
            });
            // This is set only after the file exists, because InRange reads every listed file and
            // skips any that throws an IOException.
            Environment.SetEnvironmentVariable("NORVELOR_BLE_DEVICES", _deviceFile);
        }

        public void Dispose()
        {
            // Cleared before the file is deleted, so no later search lists this device.
            Environment.SetEnvironmentVariable("NORVELOR_BLE_DEVICES", null);
            File.Delete(_deviceFile);
        }

        /// <summary>
        /// Runs the BLE detection thread for BT120; returns the meter it found, or null.
        /// </summary>
        private static BT120 Search()
        {
            BLESearchObject searchObject = new BLESearchObject();
            BT120 meter = new BT120 { SearchObject = searchObject };
            BLEDetectionThread thread = new BLEDetectionThread(searchObject, new List<Meter> { meter });
            List<Meter> found = new List<Meter>();
            ManualResetEvent finished = new ManualResetEvent(false);
            thread.DetectedMeters += (s, e) => found.AddRange(e.DetectedMeters);
            thread.SearchFinished += (s, e) => finished.Set();
            thread.StartThread();
            // The search gets 15 seconds; if it never finishes, the test fails instead of hanging.
            Assert.True(finished.WaitOne(15000));
            // Gives null when nothing was detected, and throws if more than one meter was.
            return (BT120)found.SingleOrDefault();
        }

        private static TreeConfig RetrieveConfig(BT120 meter)
        {
            return (TreeConfig)MeterRun.Until<ConfigRetrievedEventArgs>(meter, h => meter.ConfigRetrievingFinished += h, h => meter.ConfigRetrievingFinished -= h,
                () => meter.RetrieveStructureConfig(MemoryStructure.MemoryType.TREE)).Config;
        }

        [Fact]
        public void SearchFindsTheDeviceAndBT120ReadsItsTree()
        {
            BT120 meter = Search();
            Assert.NotNull(meter);
            Assert.Equal("BT00042", meter.BasicInformation.SerialNumber);
            // BluetoothAddress is read from the BT120 type, not from the meter instance.
            Assert.Equal(Address, BT120.BluetoothAddress);

            TreeConfig config = RetrieveConfig(meter);
            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h, h => meter.StructureReadingFinished -= h,
                () => meter.ReadStructure(config));

            NodeTree tree = ((TreeStructure)read.Structure).Structure;
            Node bank = tree.Results.Single(n => n.Name == "Bank A");
            // Bank A comes from the string line and R1 from the round line of string 1, so the
            // round must hang under the bank.
            Node round = tree.Results.Single(n => n.Name == "R1");
            Assert.Equal(bank.ID, round.IDparent);
            Func<Node, MemoryStructure.ResultIdentificator, string[]> values = (n, id) =>
                n.Value.SelectMany(v => v.Results).Where(r => r.Identificator == id).Select(r => r.Value).ToArray();
            // The test expects the first node to carry the meter's own records: field 3 of
            // meter-ohm is 0.512 and field 4 of meter-va is 13.4.
            Assert.Equal(new[] { "0.512" }, values(tree.Results[0], MemoryStructure.ResultIdentificator.IMPEDANCE_IMPEDANCE));
            Assert.Equal(new[] { "13.4" }, values(tree.Results[0], MemoryStructure.ResultIdentificator.VA_MAINVALUE));
            Assert.Equal(new[] { "26.8" }, values(bank, MemoryStructure.ResultIdentificator.VA_MAINVALUE));
            // Field 4 of the round line (0.480) comes first, then field 3 of the string-ohm record
            // of round 1 (0.481).
            Assert.Equal(new[] { "0.480", "0.481" }, values(round, MemoryStructure.ResultIdentificator.IMPEDANCE_IMPEDANCE));
        }

        [Fact]
        public void DeviceThatDoesNotAnswerIsNotFoundOrEndsTheReadWithAnError()
        {
            string[] lines = File.ReadAllLines(_deviceFile);
            // With no idn line, *idn? gets no reply, so the device advertises but is never
            // detected.
            File.WriteAllLines(_deviceFile, lines.Where(l => !l.StartsWith("idn")));
            Assert.Null(Search());

            File.WriteAllLines(_deviceFile, lines);
            BT120 meter = Search();
            Assert.NotNull(meter);
            // Removing the file turns the device off, so writes and status queries fail, and the
            // read is expected to throw with ConnectionLost in its message.
            File.Delete(_deviceFile);
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => RetrieveConfig(meter));
            Assert.Contains("ConnectionLost", error.Message);
        }
    }
}
