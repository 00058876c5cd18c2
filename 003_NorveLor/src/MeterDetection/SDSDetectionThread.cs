using System.Collections.Generic;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// SDS disc search. The SDS link classes are not in the build yet, so this thread finds no
	/// disc and ends at once; the SDS part fills in the probing.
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
