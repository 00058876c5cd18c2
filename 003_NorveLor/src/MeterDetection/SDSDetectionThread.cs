using System.Collections.Generic;
using System.Text;
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// SDS disc search: asks the disc driver for each connected meter (SDS.getDevice) and reads its
	/// version reply through each listed model's ParseVersionFrame. The model that accepts the
	/// reply is handed the image files of the meter's discs A and B, which it reads.
	/// </summary>
	internal class SDSDetectionThread : DetectionThread
	{
		public SDSDetectionThread(SearchObject searchObject, List<Meter> meters) : base(searchObject, meters)
		{
		}

		protected override void Search()
		{
			List<Meter> meters = new List<Meter>(_meters);
			StringBuilder version = new StringBuilder(), discA = new StringBuilder(), discB = new StringBuilder();
			for (uint device = 0; !IsAborted && SDS.getDevice(device, version, discA, discB) == (int)DOSStatus.STATUS_OK; device++)
			{
				byte[] reply = Encoding.ASCII.GetBytes(version.ToString());
				foreach (Meter meter in meters)
				{
					MeterBasicInformation info = Identify(meter, reply);
					if (info == null) continue;
					meter.BasicInformation = info;
					((SDSMeter)meter).DiscA = discA.ToString();
					((SDSMeter)meter).DiscB = discB.ToString();
					meters.Remove(meter);
					OnMeterDetected(meter);
					break;
				}
			}
		}
	}
}
