using System;
using System.Collections.Generic;
using System.Reflection;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.Sockets;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// LAN search: sends the UDP BROADCAST frame from the search object's interface and, for a
	/// while, reads every BROADCASTRESPONSE through each listed model's ParseVersionFrame. The
	/// model that accepts the reply is found at the address that sent it.
	/// </summary>
	internal class SocketDetectionThread : DetectionThread
	{
		/// <summary>
		/// How long replies to the broadcast are collected, in ms.
		/// </summary>
		private const int BroadcastReplyTime = 3000;
		private List<Meter> _foundMeters = new List<Meter>();

		public SocketDetectionThread(SearchObject searchObject, List<Meter> meters) : base(searchObject, meters)
		{
		}

		protected override void Search()
		{
			_searchObject.Initialize(_meters[0].Model);
			SocketsManager socketsManager = (SocketsManager)_searchObject.DataManager;
			socketsManager.BroadcastResposeReceived += OnBroadcastResposeReceived;
			socketsManager.StartCommunication();
			_abortEvent.WaitOne(BroadcastReplyTime);
			socketsManager.BroadcastResposeReceived -= OnBroadcastResposeReceived;
			socketsManager.StopCommunication();
		}

		private void OnBroadcastResposeReceived(object sender, SocketDataReceivedEventArgs e)
		{
			foreach (Meter meter in _meters)
			{
				if (_foundMeters.Contains(meter)) continue;
				MeterBasicInformation info = ParseVersionFrame(meter.Model, e.Data);
				if (info == null) continue;
				info.IpAddress = e.Ip.Address.ToString();
				// The PIN a model presets in its constructor is kept for the connection.
				info.PinCode = meter.BasicInformation.PinCode;
				meter.BasicInformation = info;
				_foundMeters.Add(meter);
				OnMeterDetected(meter);
				return;
			}
		}

		private static MeterBasicInformation ParseVersionFrame(Meter.MeterModel model, byte[] data)
		{
			Type parserType = Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + model.ToString() + "Parser");
			MethodInfo parseVersionFrame = parserType == null ? null : parserType.GetMethod("ParseVersionFrame", new Type[] { typeof(byte[]) });
			if (parseVersionFrame == null) return null;
			return (MeterBasicInformation)parseVersionFrame.Invoke(Activator.CreateInstance(parserType), new object[] { data });
		}
	}
}
