using System.Collections.Generic;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// SDS disc search. The native disc driver is not here: its managed replacement serves only
	/// disc images, which the caller hands to the meter that reads them (MIC10k1.DiscA/DiscB), so
	/// there is no disc to find and this thread ends at once.
	/// </summary>
	internal class SDSDetectionThread : DetectionThread
	{
		public SDSDetectionThread(SearchObject searchObject, List<Meter> meters) : base(searchObject, meters)
		{
		}

		protected override void Search()
		{
		}
	}
}
