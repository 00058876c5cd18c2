using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// The OR-1 head passes frames to a meter only once it has linked to it, so the head does the
	/// search: it scans ('n': eight 7-byte entries, each the 6-character address of a meter in
	/// range, which is its serial number, and one byte not read; an empty slot has no address),
	/// links to each meter found (Connect with the PIN the listed models preset) and asks its
	/// version. The meter is the listed model that the catalogue's serial number ranges give, where
	/// one is listed, whose parser takes the version reply.
	/// </summary>
	internal class OR1DetectionThread : DetectionThread
	{
		/// <summary>
		/// How long the head may take to answer or to link, in ms.
		/// </summary>
		private const int HeadTime = 20000;

		public OR1DetectionThread(SearchObject searchObject, List<Meter> meters) : base(searchObject, meters)
		{
		}

		protected override void Search()
		{
			_searchObject.Initialize(Meter.MeterModel.OR1);
			OR1Manager head = (OR1Manager)_searchObject.DataManager;
			head.StartCommunication();
			MetersXmlHandler xmlHandler = new MetersXmlHandler();
			List<Meter> meters = new List<Meter>(_meters);
			foreach (byte[] entry in Ask(head, 8, head.SendOR1SearchRequest))
			{
				string address = Encoding.ASCII.GetString(entry, 0, 6).Trim('\0', ' ');
				if (address.Length == 0) continue;
				head.Status = OR1Manager.OR1Status.Unknown;
				DateTime timeout = DateTime.Now.AddMilliseconds(HeadTime);
				do
				{
					head.Connect(address, _meters[0].BasicInformation.PinCode);
				}
				while (head.Status != OR1Manager.OR1Status.Connected && DateTime.Now < timeout && !_abortEvent.WaitOne(200));
				if (head.Status != OR1Manager.OR1Status.Connected) continue;
				List<byte[]> version = Ask(head, 1, head.SendOR1VersionRequest);
				if (version.Count == 0) continue;
				Meter.MeterModel model = xmlHandler.RetrieveMeterModel(address);
				foreach (Meter meter in meters)
				{
					if (model != Meter.MeterModel.UNKNOWN && meter.Model != model) continue;
					MeterBasicInformation info = Identify(meter, version[0]);
					if (info == null) continue;
					info.SerialNumber = address;
					info.PinCode = meter.BasicInformation.PinCode;
					meter.BasicInformation = info;
					meters.Remove(meter);
					OnMeterDetected(meter);
					break;
				}
			}
			head.Status = OR1Manager.OR1Status.Unknown;
			head.StopCommunication();
		}

		/// <summary>
		/// Sends a request to the head and collects its reply frames: all the frames expected, or
		/// those that came before an error, the abort or HeadTime.
		/// </summary>
		private List<byte[]> Ask(OR1Manager head, int frames, Action request)
		{
			List<byte[]> replies = new List<byte[]>();
			ManualResetEvent done = new ManualResetEvent(false);
			EventHandler<FetcherDataReceivedEventArgs> onReply = (s, e) => { lock (replies) { replies.Add(e.Data); if (replies.Count == frames) done.Set(); } };
			EventHandler<FetcherCommunicationErrorEventArgs> onError = (s, e) => done.Set();
			head.DataFrameReceived += onReply;
			head.CommunicationErrorOccured += onError;
			request();
			WaitHandle.WaitAny(new WaitHandle[] { done, _abortEvent }, HeadTime);
			head.DataFrameReceived -= onReply;
			head.CommunicationErrorOccured -= onError;
			lock (replies) return new List<byte[]>(replies);
		}
	}
}
