using System.Collections.Generic;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// Probes the models listed for one OR-1 head in turn with Meter.SearchForMeter, as on a COM
	/// port; probing stops at the first model that answers.
	/// </summary>
	internal class OR1DetectionThread : DetectionThread
	{
		public OR1DetectionThread(SearchObject searchObject, List<Meter> meters) : base(searchObject, meters)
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
