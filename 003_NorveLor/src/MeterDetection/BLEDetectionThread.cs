using System;
using System.Collections.Generic;
using System.Threading;
using NorveLor.CommunicationHandlers.BLE;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Meters;
using Windows.Devices.Bluetooth.Advertisement;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// BLE search: scans for advertising devices (BLEManager.startSearchBLEDevice), then connects
	/// to those seen with BT120's service and characteristics (BT120.BluetoothAddress keeps the
	/// address) until one answers the version request. The connection stays open for the meter's
	/// reads. BLEManager.Send is not supported, so the request goes out through WriteData rather
	/// than Meter.SearchForMeter.
	/// </summary>
	internal class BLEDetectionThread : DetectionThread
	{
		/// <summary>
		/// BLEManager's search time.
		/// </summary>
		private const int SearchTime = 5000;

		public BLEDetectionThread(SearchObject searchObject, List<Meter> meters) : base(searchObject, meters)
		{
		}

		protected override void Search()
		{
			Meter meter = _meters.Find(m => m.Model == Meter.MeterModel.BT120);
			if (meter == null) return;
			_searchObject.Initialize(meter.Model);
			BLEManager manager = (BLEManager)_searchObject.DataManager;

			List<ulong> addresses = new List<ulong>();
			EventHandler<BluetoothLEAdvertisementReceivedEventArgs> onDevice = (s, e) =>
			{
				lock (addresses)
				{
					if (!addresses.Contains(e.BluetoothAddress)) addresses.Add(e.BluetoothAddress);
				}
			};
			manager.bleDevices += onDevice;
			manager.startSearchBLEDevice();
			_abortEvent.WaitOne(SearchTime);
			manager.stopSearchDevices();
			manager.bleDevices -= onDevice;

			foreach (ulong address in addresses.ToArray())
			{
				if (IsAborted) return;
				if (Identify(manager, meter, address))
				{
					OnMeterDetected(meter);
					return;
				}
			}
		}

		/// <summary>
		/// Connects and asks the version; the connection is closed again when no meter answers.
		/// </summary>
		private bool Identify(BLEManager manager, Meter meter, ulong address)
		{
			BT120.BluetoothAddress = address;
			if (!manager.tryConnectToBluetooth(address, BT120.SERWICE_INTRFACE, BT120.WRITE_CHAR, BT120.READ_CHAR).Result) return false;

			byte[] reply = null;
			ManualResetEvent answered = new ManualResetEvent(false);
			EventHandler<FetcherDataReceivedEventArgs> onData = (s, e) => { reply = e.Data; answered.Set(); };
			EventHandler<FetcherCommunicationErrorEventArgs> onError = (s, e) => answered.Set();
			manager.DataFrameReceived += onData;
			manager.CommunicationErrorOccured += onError;
			manager.WriteData(new BT120CommandBuilder().VersionFrame().Data);
			WaitHandle.WaitAny(new WaitHandle[] { answered, _abortEvent });
			manager.DataFrameReceived -= onData;
			manager.CommunicationErrorOccured -= onError;

			MeterBasicInformation info = reply == null ? null : Identify(meter, reply);
			if (info == null)
			{
				manager.closeConnection();
				return false;
			}
			meter.BasicInformation = info;
			return true;
		}
	}
}
