using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.Sockets;
using NorveLor.Meters;
using SocketXmlServices;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// LAN search: sends the UDP BROADCAST frame from the search object's interface and, for a
	/// while, reads every BROADCASTRESPONSE through each listed model's ParseVersionFrame (or, for
	/// a model without one for this reply, by the meter name the catalogue gives it). The model
	/// that accepts the reply is found at the address that sent it.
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
			try
			{
				Type parserType = Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + model.ToString() + "Parser");
				MethodInfo parseVersionFrame = parserType == null ? null : parserType.GetMethod("ParseVersionFrame", new Type[] { typeof(byte[]) });
				MeterBasicInformation info = parseVersionFrame == null ? null : (MeterBasicInformation)parseVersionFrame.Invoke(Activator.CreateInstance(parserType), new object[] { data });
				if (info != null) return info;

				// A model with no parser for the broadcast reply (the PAT815 group, or a parser that
				// reads only its serial version frame) is known by the name in the reply, as the
				// catalogue gives it.
				XmlParser parser = new XmlParser(Encoding.UTF8.GetString(data));
				string name, version, serialNumber;
				parser.Parameters.TryGetValue("meterName", out name);
				parser.Parameters.TryGetValue("meterVersion", out version);
				parser.Parameters.TryGetValue("meterSerialNumber", out serialNumber);
				if (parser.Command != "BROADCASTRESPONSE" || name != new MetersXmlHandler(true).GetNameMeter(model)) return null;
				info = new MeterBasicInformation();
				info.MeterName = name;
				info.SoftwareVersion = version;
				info.SerialNumber = serialNumber;
				return info;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
