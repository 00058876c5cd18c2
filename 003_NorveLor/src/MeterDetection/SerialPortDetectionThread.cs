using System.Collections.Generic;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// Probes the models listed for one COM port in turn with Meter.SearchForMeter; a port holds
	/// one meter, so probing stops at the first model that answers.
	/// </summary>
	internal class SerialPortDetectionThread : DetectionThread
	{
		public SerialPortDetectionThread(SearchObject searchObject, List<Meter> meters) : base(searchObject, meters)
		{
		}

		protected override void Search()
		{
			foreach (Meter meter in _meters)
			{
				if (IsAborted) return;
				if (ProbeMeter(meter, meter.SearchForMeter, 20000))
				{
					OnMeterDetected(meter);
					return;
				}
			}
		}
	}
}
