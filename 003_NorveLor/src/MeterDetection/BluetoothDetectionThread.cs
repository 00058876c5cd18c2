using System.Collections.Generic;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// Probes the models listed for one Bluetooth COM port in turn. The first probe opens the
	/// port (SearchForMeter(true)); a reply that does not parse leaves it open, so the next models
	/// are probed on the open port (SearchForMeter(false)). A link error (SearchBTError) ends the
	/// port's search.
	/// </summary>
	internal class BluetoothDetectionThread : DetectionThread
	{
		public BluetoothDetectionThread(SearchObject searchObject, List<Meter> meters) : base(searchObject, meters)
		{
		}

		protected override void Search()
		{
			bool openPort = true;
			foreach (Meter meter in _meters)
			{
				if (IsAborted) break;
				bool open = openPort;
				if (ProbeMeter(meter, () => meter.SearchForMeter(open), 20000))
				{
					OnMeterDetected(meter);
					return;
				}
				if (_linkError) break;
				openPort = false;
			}
			if (_searchObject.DataManager != null) _searchObject.DataManager.StopCommunication();
		}
	}
}
