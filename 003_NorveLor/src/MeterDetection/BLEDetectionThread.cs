using System.Collections.Generic;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// BLE search. BLEManager is not in the build yet, so this thread scans nothing and ends at
	/// once; the BLE part fills in the scan (startSearchBLEDevice, BT120.BluetoothAddress,
	/// tryConnectToBluetooth).
	/// </summary>
	internal class BLEDetectionThread : DetectionThread
	{
		public BLEDetectionThread(SearchObject searchObject, List<Meter> meters) : base(searchObject, meters)
		{
		}

		protected override void Search()
		{
		}
	}
}
