/*
 * Finds measuring meters reachable from this PC over COM ports, Bluetooth, local IPv4 networks, an
 * optional fixed IP address, and SDS and BLE search objects. It then runs one detection thread per
 * usable interface and reports the results through events. Discovery fills a shared list of search
 * objects from WMI, the registry and the network adapters. Each start method picks candidate meter
 * models for each search object from the XML handler, narrows them, and builds the meters and
 * detection threads by reflection on naming conventions. Threads add found meters to a shared
 * list: MetersDetected fires each time a thread finishes, and SearchFinished fires once all
 * threads are done or when AbortSearch is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using NorveLor.Meters;
using Microsoft.Win32;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// One search session: the search objects, the detection threads and the found meters live in
	/// instance lists that no method here empties, so a second start call adds to what an earlier
	/// call left.
	/// </summary>
	internal class MeterDetector
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MeterDetector"/> class.
		/// </summary>
		/// <param name="ipAddress">The IP address.</param>
		public MeterDetector(string ipAddress = "")
		{
			MetersXmlHandler metersXmlHandler = new MetersXmlHandler();
			_listOfDetectionThreads = new List<IMeterDetectionThread>();
			_listOfSearchObjects = new List<SearchObject>();
			_foundMeters = new List<Meter>();
			_ipAddress = ipAddress;
		}

		/// <summary>
		/// Handler for when Meters are detected
		/// </summary>
		public event EventHandler<DetectedMetersEventArgs> MetersDetected;

		/// <summary>
		/// Event handler for when are threads are done searching. Also called when AbortSearch() is manually called
		/// </summary>
		public event EventHandler<DetectedMetersEventArgs> SearchFinished;

		/// <summary>
		/// Handler than Meter Detection encounters a problem detecting
		/// </summary>
		public event EventHandler DetectionError;

		/// <summary>
		/// Creates Meters from List of Meter.MeterModel
		/// </summary>
		/// <param name="searchObject">Interface that holds the IP Address or serial port of potential Meters that we will use to create the Meter</param>
		/// <param name="listOfModels">List of Meter.MeterModel that we will create Meters from</param>
		/// <returns>Returns a list of Meters that need to be searched for</returns>
		private List<Meter> CreateMetersList(SearchObject searchObject, List<Meter.MeterModel> listOfModels)
		{
			// Returns one meter per model, in the order of listOfModels, and every meter shares
			// the same searchObject instance.
			List<Meter> meterList = new List<Meter>();
			foreach (Meter.MeterModel meterModel in listOfModels)
			{
				// Each model needs a class named exactly "NorveLor.Meters.<model>" in this
				// assembly with a parameterless constructor. Otherwise GetType returns null and
				// CreateInstance throws.
				Meter meter = (Meter)Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType(string.Format("NorveLor.Meters.{0}", meterModel.ToString())));
				meter.SearchObject = searchObject;
				meterList.Add(meter);
			}
			return meterList;
		}

		/// <summary>
		/// Port names already turned into search objects, so a port reported by both WMI and a
		/// registry scan is added only once.
		/// </summary>
		private List<string> FindPortCom = new List<string>();
		/// <summary>
		/// which meter to search if its a com port
		/// </summary>
		/// <param name="searchObject"></param>
		/// <returns></returns>
		private Meter.MeterModel MeterSearchPriority(SearchObject searchObject)
		{
			// Only serial-port search objects get a priority model; any other search object
			// returns UNKNOWN, so callers fall back to the interface's full list from the XML
			// handler.
			if (!(searchObject is SerialPortSearchObject)) return Meter.MeterModel.UNKNOWN;
			foreach (Meter.MeterModel item in Enum.GetValues(typeof(Meter.MeterModel)))
			{
				// Strips "-" and "Telbetor " from the port description, then returns the first
				// enum value, in declaration order, whose name appears in it. Example: "Telbetor
				// MRU-200" becomes "MRU200".
				if (((SerialPortSearchObject)searchObject).Description.Replace("-", null).Replace("Telbetor ", null).Contains(item.ToString())) // Prod ID -/Space is incorrect
				{
					return item;
				}
			}
			return Meter.MeterModel.UNKNOWN;
		}

		/// <summary>
		/// Adds a search object for a found com port, depending on its name
		/// </summary>
		/// <param name="portName">Name of the com port</param>
		/// <param name="extendedName">Description of the device on the port</param>
		private void AddInterfaceFromPortComData(string portName, string extendedName)
		{
			// The checks run in order, so a description containing both "OR-1" and "Bluetooth"
			// becomes an OR1 search object.
			if (extendedName.Contains("OR-1") || extendedName.Contains("Telbetor OR1"))
			{
				OR1SearchObject or1SearchObject = new OR1SearchObject();
				or1SearchObject.PortName = portName;
				or1SearchObject.Description = extendedName;
				_listOfSearchObjects.Add(or1SearchObject);
				return;
			}
			if (extendedName.Contains("Bluetooth"))
			{
				BluetoothSearchObject bluetoothSearchObject = new BluetoothSearchObject();
				bluetoothSearchObject.PortName = portName;
				bluetoothSearchObject.Description = extendedName;
				_listOfSearchObjects.Add(bluetoothSearchObject);
				return;
			}
			// Any other description falls through to a plain serial-port search object, which is
			// the only kind MeterSearchPriority inspects.
			SerialPortSearchObject serialPortSearchObject = new SerialPortSearchObject();
			serialPortSearchObject.PortName = portName;
			serialPortSearchObject.Description = extendedName;
			_listOfSearchObjects.Add(serialPortSearchObject);
		}

		/// <summary>
		/// Collects the interfaces on which meters will be searched for
		/// </summary>
		public void DetectInterfaces()
		{
			// The assembly version goes through the error log so every detection run records which
			// build did it.
			Program_Log.LogError(Assembly.GetExecutingAssembly().GetName().Name.ToString() + ": " + "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
			// The WMI scan runs before the three registry scans, so when two sources report the
			// same port, the first one decides the description used for it.
			FindBluetoothPorts();
			FindPorts("SYSTEM\\CurrentControlSet\\services\\Serenum\\Enum");
			FindPorts("SYSTEM\\CurrentControlSet\\services\\usbser\\Enum");
			FindPorts("SYSTEM\\CurrentControlSet\\services\\silabenm\\Enum");
			// The dedupe list is emptied once all port scans are done, so it only suppresses
			// repeats within a single call.
			FindPortCom.Clear();
			NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
			foreach (NetworkInterface networkInterface in adapters)
			{
				foreach (UnicastIPAddressInformation unicastIPAddressInformation in networkInterface.GetIPProperties().UnicastAddresses)
				{
					// Only non-loopback IPv4 addresses that have a mask are used; IPv6 and
					// loopback entries are skipped.
					if (unicastIPAddressInformation.Address.AddressFamily != AddressFamily.InterNetwork || IPAddress.IsLoopback(unicastIPAddressInformation.Address)) continue;
					byte[] addressBytes = unicastIPAddressInformation.Address.GetAddressBytes();
					if (unicastIPAddressInformation.IPv4Mask == null) continue;
					byte[] maskBytes = unicastIPAddressInformation.IPv4Mask.GetAddressBytes();
					var broadcastAddressBytes = new byte[addressBytes.Length];
					for (int i = 0; i < broadcastAddressBytes.Length; i++)
					{
						broadcastAddressBytes[i] = (byte)(addressBytes[i] | (maskBytes[i] ^ 255));
					}
					// Both flags are false here; the remote search passes true as the third flag,
					// and the explicit address passes true as the fourth.
					_listOfSearchObjects.Add(new SocketSearchObject(new IPAddress(addressBytes), new IPAddress(broadcastAddressBytes), false, false));
				}
			}
			if (_ipAddress != "")
			{
				IPAddress ipAddress = null;
				// If the text does not parse, TryParse leaves the address null, so nothing is
				// added; a parsed address is passed as both arguments.
				IPAddress.TryParse(_ipAddress, out ipAddress);
				if (ipAddress != null) _listOfSearchObjects.Add(new SocketSearchObject(ipAddress, ipAddress, false, true));
			}
			// SDS and BLE search objects are added on every call, whatever hardware is present.
			_listOfSearchObjects.Add(new SDSSearchObject());
			_listOfSearchObjects.Add(new BLESearchObject());
		}

		/// <summary>
		/// Starts async search for remote meters on the local networks
		/// </summary>
		public void StartAsyncRemoteMeterSearch()
		{
			// Does not call DetectInterfaces; it adds its own socket objects, with the third flag
			// true, and then walks the whole search-object list, including any entries left by
			// earlier calls.
			NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
			foreach (NetworkInterface networkInterface in adapters)
			{
				foreach (UnicastIPAddressInformation unicastIPAddressInformation in networkInterface.GetIPProperties().UnicastAddresses)
				{
					if (unicastIPAddressInformation.Address.AddressFamily != AddressFamily.InterNetwork || IPAddress.IsLoopback(unicastIPAddressInformation.Address)) continue;
					byte[] addressBytes = unicastIPAddressInformation.Address.GetAddressBytes();
					if (unicastIPAddressInformation.IPv4Mask == null) continue;
					byte[] maskBytes = unicastIPAddressInformation.IPv4Mask.GetAddressBytes();
					var broadcastAddressBytes = new byte[addressBytes.Length];
					for (int i = 0; i < broadcastAddressBytes.Length; i++)
					{
						broadcastAddressBytes[i] = (byte)(addressBytes[i] | (maskBytes[i] ^ 255));
					}
					_listOfSearchObjects.Add(new SocketSearchObject(new IPAddress(addressBytes), new IPAddress(broadcastAddressBytes), true, false));
				}
			}
			MetersXmlHandler xmlHandler = new MetersXmlHandler();
			// Only models listed both for the interface type and for group 13 are kept, e.g.
			// interface models [A, B, C] and group models [B, C, D] give [B, C].
			List<Meter.MeterModel> listOfGroupMeters = xmlHandler.ListOfMeterModelsForGroup(13);
			foreach (SearchObject searchObject in _listOfSearchObjects)
			{
				List<Meter.MeterModel> listOfMeters = xmlHandler.ListOfMeterModelsForInterface(searchObject.Type);
				var result = new List<Meter.MeterModel>();
				foreach (var item in listOfMeters)
					if (listOfGroupMeters.Contains(item)) result.Add(item);
				listOfMeters = result;
				if (listOfMeters.Count <= 0) continue;
				List<Meter> metersFromListOfMeterModels = CreateMetersList(searchObject, listOfMeters);
				// The thread type must be named "NorveLor.MeterDetection.<Type>DetectionThread"
				// and take (SearchObject, List<Meter>); if no such type exists, CreateInstance
				// throws and no thread starts.
				IMeterDetectionThread detectionThread = (IMeterDetectionThread)Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType(string.Format("NorveLor.MeterDetection.{0}DetectionThread", searchObject.Type.ToString())), searchObject, metersFromListOfMeterModels);
				_listOfDetectionThreads.Add(detectionThread);
			}
			// DetectionError fires only when no thread was built and someone subscribed; the loops
			// below then start nothing.
			if (_listOfDetectionThreads.Count == 0 && DetectionError != null)
			{
				DetectionError(this, EventArgs.Empty);
			}
			// The log dequeue starts only when threads exist; it is stopped in AbortSearch or when
			// every thread has finished.
			if (_listOfDetectionThreads.Count > 0) Program_Log.StartDequeue();
			foreach (IMeterDetectionThread detectionThread in _listOfDetectionThreads)
			{
				// Handlers are attached before StartThread so that events a thread raises right
				// after it starts are not lost.
				detectionThread.DetectedMeters += OnThreadDetectedMeter;
				detectionThread.SearchFinished += OnThreadSearchFinished;
				detectionThread.StartThread();
			}
		}

		/// <summary>
		/// Starts async search for meters
		/// </summary>
		public void StartAsyncMeterSearch()
		{


			// Discovery runs first, so search objects come from the current ports and adapters
			// plus whatever the list already held.
			DetectInterfaces();

			MetersXmlHandler xmlHandler = new MetersXmlHandler();

			foreach (SearchObject searchObject in _listOfSearchObjects)
			{
				Meter.MeterModel modelpath = MeterSearchPriority(searchObject);
				List<Meter.MeterModel> listOfMeters = new List<Meter.MeterModel>();
				// A priority model is used only if the XML handler lists it for this interface
				// type; otherwise every model for the type is tried, e.g. "Telbetor MRU-200" on a
				// serial port gives [MRU200, MRU200GPS].
				if (modelpath != Meter.MeterModel.UNKNOWN && xmlHandler.ListOfMeterModelsForInterface(searchObject.Type).Contains(modelpath))
				{
					listOfMeters.Add(modelpath);
					// The sibling models are added without checking them against the interface's
					// XML list.
					if (modelpath == Meter.MeterModel.MRU200) { listOfMeters.Add(Meter.MeterModel.MRU200GPS); }
					if (modelpath == Meter.MeterModel.PAT805) { listOfMeters.Add(Meter.MeterModel.PAT805IT); }
					if (modelpath == Meter.MeterModel.PAT806) { listOfMeters.Add(Meter.MeterModel.PAT806IT); }
					if (modelpath == Meter.MeterModel.PAT10) { listOfMeters.Add(Meter.MeterModel.EasiPAT10); }
					if (modelpath == Meter.MeterModel.PAT2) { listOfMeters.Add(Meter.MeterModel.EasiPAT2); listOfMeters.Add(Meter.MeterModel.PAT2E); }
					if (modelpath == Meter.MeterModel.PAT1) { listOfMeters.Add(Meter.MeterModel.EasiPAT10); listOfMeters.Add(Meter.MeterModel.PAT10); }
					if (modelpath == Meter.MeterModel.MRU120) { listOfMeters.Add(Meter.MeterModel.MRU120HD); }
					if (modelpath == Meter.MeterModel.MPI540) { listOfMeters.Add(Meter.MeterModel.MPI540PV); }
				}
				else
				{
					listOfMeters = xmlHandler.ListOfMeterModelsForInterface(searchObject.Type);
				}
				if (listOfMeters.Count <= 0) continue;
				List<Meter> metersFromListOfMeterModels = CreateMetersList(searchObject, listOfMeters);
				IMeterDetectionThread detectionThread = (IMeterDetectionThread)Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType(string.Format("NorveLor.MeterDetection.{0}DetectionThread", searchObject.Type.ToString())), searchObject, metersFromListOfMeterModels);
				_listOfDetectionThreads.Add(detectionThread);
			}
			if (_listOfDetectionThreads.Count == 0 && DetectionError != null)
			{
				DetectionError(this, EventArgs.Empty);
			}
			if (_listOfDetectionThreads.Count > 0) Program_Log.StartDequeue();
			foreach (IMeterDetectionThread detectionThread in _listOfDetectionThreads)
			{
				detectionThread.DetectedMeters += OnThreadDetectedMeter;
				detectionThread.SearchFinished += OnThreadSearchFinished;
				detectionThread.StartThread();
			}
		}

		/// <summary>
		/// Starts async search for meter in certain group
		/// </summary>
		public void StartAsyncMeterSearch(List<int> meterGroup)
		{
			DetectInterfaces();

			MetersXmlHandler xmlHandler = new MetersXmlHandler();
			List<Meter.MeterModel> listOfGroupMeters = new List<Meter.MeterModel>();
			// Builds the union of all requested groups; a model that is in several groups appears
			// more than once, which is harmless because the list is only used with Contains.
			foreach (int id in meterGroup) listOfGroupMeters.AddRange(xmlHandler.ListOfMeterModelsForGroup(id));
			foreach (SearchObject searchObject in _listOfSearchObjects)
			{
				Meter.MeterModel modelpath = MeterSearchPriority(searchObject);
				List<Meter.MeterModel> listOfMeters = new List<Meter.MeterModel>();
				// Unlike the parameterless overload, the priority model is taken without checking
				// the interface's XML list; only the group filter below decides.
				if (modelpath != Meter.MeterModel.UNKNOWN)
				{
					listOfMeters.Add(modelpath);
					if (modelpath == Meter.MeterModel.MRU200) { listOfMeters.Add(Meter.MeterModel.MRU200GPS); }
					if (modelpath == Meter.MeterModel.PAT805) { listOfMeters.Add(Meter.MeterModel.PAT805IT); }
					if (modelpath == Meter.MeterModel.PAT806) { listOfMeters.Add(Meter.MeterModel.PAT806IT); }
					if (modelpath == Meter.MeterModel.PAT10) { listOfMeters.Add(Meter.MeterModel.EasiPAT10); }
					if (modelpath == Meter.MeterModel.PAT2) { listOfMeters.Add(Meter.MeterModel.EasiPAT2); listOfMeters.Add(Meter.MeterModel.PAT2E); }
					if (modelpath == Meter.MeterModel.PAT1) { listOfMeters.Add(Meter.MeterModel.EasiPAT10); listOfMeters.Add(Meter.MeterModel.PAT10); }
					if (modelpath == Meter.MeterModel.MRU120) { listOfMeters.Add(Meter.MeterModel.MRU120HD); }
					if (modelpath == Meter.MeterModel.MPI540) { listOfMeters.Add(Meter.MeterModel.MPI540PV); }
				}
				else
				{
					listOfMeters = xmlHandler.ListOfMeterModelsForInterface(searchObject.Type);
				}

				// Filtering keeps the candidate order; an empty meterGroup filters out everything,
				// so no thread starts and DetectionError fires.
				var result = new List<Meter.MeterModel>();
				foreach (var item in listOfMeters)
					if (listOfGroupMeters.Contains(item)) result.Add(item);
				listOfMeters = result;
				if (listOfMeters.Count <= 0) continue;
				List<Meter> metersFromListOfMeterModels = CreateMetersList(searchObject, listOfMeters);
				IMeterDetectionThread detectionThread = (IMeterDetectionThread)Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType(string.Format("NorveLor.MeterDetection.{0}DetectionThread", searchObject.Type.ToString())), searchObject, metersFromListOfMeterModels);
				_listOfDetectionThreads.Add(detectionThread);
			}
			if (_listOfDetectionThreads.Count == 0 && DetectionError != null)
			{
				DetectionError(this, EventArgs.Empty);
			}
			if (_listOfDetectionThreads.Count > 0) Program_Log.StartDequeue();
			foreach (IMeterDetectionThread detectionThread in _listOfDetectionThreads)
			{
				detectionThread.DetectedMeters += OnThreadDetectedMeter;
				detectionThread.SearchFinished += OnThreadSearchFinished;
				detectionThread.StartThread();
			}
		}

		/// <summary>
		/// Starts async search for meters that are listed in Meter.MeterModel list
		/// </summary>
		public void StartAsyncMeterSearch(List<Meter.MeterModel> listOfModels)
		{
			DetectInterfaces();
			MetersXmlHandler xmlHandler = new MetersXmlHandler();
			foreach (SearchObject searchObject in _listOfSearchObjects)
			{
				Meter.MeterModel modelpath = MeterSearchPriority(searchObject);
				List<Meter.MeterModel> listOfMeters = new List<Meter.MeterModel>();
				// The priority model and its siblings are taken without consulting the interface's
				// XML list; the caller's model list filters them below.
				if (modelpath != Meter.MeterModel.UNKNOWN)
				{
					listOfMeters.Add(modelpath);
					if (modelpath == Meter.MeterModel.MRU200) { listOfMeters.Add(Meter.MeterModel.MRU200GPS); }
					if (modelpath == Meter.MeterModel.PAT805) { listOfMeters.Add(Meter.MeterModel.PAT805IT); }
					if (modelpath == Meter.MeterModel.PAT806) { listOfMeters.Add(Meter.MeterModel.PAT806IT); }
					if (modelpath == Meter.MeterModel.PAT10) { listOfMeters.Add(Meter.MeterModel.EasiPAT10); }
					if (modelpath == Meter.MeterModel.PAT2) { listOfMeters.Add(Meter.MeterModel.EasiPAT2); listOfMeters.Add(Meter.MeterModel.PAT2E); }
					if (modelpath == Meter.MeterModel.PAT1) { listOfMeters.Add(Meter.MeterModel.EasiPAT10); listOfMeters.Add(Meter.MeterModel.PAT10); }
					if (modelpath == Meter.MeterModel.MRU120) { listOfMeters.Add(Meter.MeterModel.MRU120HD); }
					if (modelpath == Meter.MeterModel.MPI540) { listOfMeters.Add(Meter.MeterModel.MPI540PV); }
				}
				else
				{
					listOfMeters = xmlHandler.ListOfMeterModelsForInterface(searchObject.Type);
				}
				var result = new List<Meter.MeterModel>();
				// A requested model that is not a candidate for this interface is not searched on
				// it; the result keeps the candidate order, not the order of listOfModels.
				foreach (var item in listOfMeters) if (listOfModels.Contains(item)) result.Add(item);
				listOfMeters = result;
				if (listOfMeters.Count <= 0) continue;
				List<Meter> metersFromListOfMeterModels = CreateMetersList(searchObject, listOfMeters);
				IMeterDetectionThread detectionThread = (IMeterDetectionThread)Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType(string.Format("NorveLor.MeterDetection.{0}DetectionThread", searchObject.Type.ToString())), searchObject, metersFromListOfMeterModels);
				_listOfDetectionThreads.Add(detectionThread);
			}
			if (_listOfDetectionThreads.Count == 0 && DetectionError != null)
			{
				DetectionError(this, EventArgs.Empty);
			}
			if (_listOfDetectionThreads.Count > 0) Program_Log.StartDequeue();
			foreach (IMeterDetectionThread detectionThread in _listOfDetectionThreads)
			{
				detectionThread.DetectedMeters += OnThreadDetectedMeter;
				detectionThread.SearchFinished += OnThreadSearchFinished;
				detectionThread.StartThread();
			}
		}

		/// <summary>
		/// What meters can be searched for
		/// </summary>
		/// <returns>List of Meter.MeterModel</returns>
		public List<Meter.MeterModel> MeterToSearch()
		{
			MetersXmlHandler xmlHandler = new MetersXmlHandler();
			// Returns every model the XML handler knows, whatever interfaces or groups it belongs
			// to.
			return xmlHandler.ListOfAllMeterModel();
		}

		/// <summary>
		/// What meters can be searched for in certain group
		/// </summary>
		/// <param name="meterGroup">Group to search in</param>
		/// <returns>List of Meter.MeterModel</returns>
		public List<Meter.MeterModel> MeterToSearch(List<int> meterGroup)
		{
			MetersXmlHandler xmlHandler = new MetersXmlHandler();
			List<Meter.MeterModel> models = new List<Meter.MeterModel>();
			// Concatenates the groups in the order given, so a model in two groups appears twice.
			foreach (int id in meterGroup) models.AddRange(xmlHandler.ListOfMeterModelsForGroup(id));
			return models;
		}

		/// <summary>
		/// Aborts meter detection
		/// </summary>
		public void AbortSearch()
		{
			lock (this)
			{
				Program_Log.StopDequeue();
				// Handlers are detached before each thread is aborted, so the thread's last events
				// neither add meters nor reach OnThreadSearchFinished and raise SearchFinished a
				// second time.
				foreach (IMeterDetectionThread detectionThread in _listOfDetectionThreads)
				{
					detectionThread.DetectedMeters -= OnThreadDetectedMeter;
					detectionThread.SearchFinished -= OnThreadSearchFinished;
					detectionThread.AbortThread();
				}
				if (SearchFinished != null)
				{
					// SearchFinished is raised here with the meters found so far, even when no
					// thread was ever started.
					SearchFinished(this, new DetectedMetersEventArgs(_foundMeters));
				}
				GC.Collect();
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Event handler for when all threads are done searching
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnThreadSearchFinished(object sender, EventArgs e)
		{
			// Runs once per finishing thread, so MetersDetected fires every time with the full
			// list collected so far.
			if (MetersDetected != null)
			{
				MetersDetected(this, new DetectedMetersEventArgs(_foundMeters));
			}
			bool moveOn = true;
			// SearchFinished waits until every thread reports IsSearchFinished, e.g. with three
			// threads the first two finishes raise only MetersDetected and the third raises both
			// events.
			foreach (IMeterDetectionThread detectionThread in _listOfDetectionThreads)
			{
				if (!detectionThread.IsSearchFinished)
				{
					moveOn = false;
					break;
				}
			}
			if (moveOn && SearchFinished != null)
			{
				// The log dequeue is stopped here only when SearchFinished has a subscriber, since
				// both steps sit in the same branch.
				Program_Log.StopDequeue();
				SearchFinished(this, new DetectedMetersEventArgs(_foundMeters));
			}
		}

		/// <summary>
		/// Event handler for when a Meter is found
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnThreadDetectedMeter(object sender, DetectedMetersEventArgs e)
		{
			// Appends every reported meter without checking for duplicates; this list is the one
			// handed out in both events.
			foreach (Meter meter in e.DetectedMeters)
			{
				_foundMeters.Add(meter);
			}
		}

		private void FindBluetoothPorts()
		{
			try
			{
				ConnectionOptions options = ProcessConnection.ProcessConnectionOptions();
				ManagementScope connectionScope = ProcessConnection.ConnectionScope(Environment.MachineName, options, @"\root\CIMV2");
				// ConfigManagerErrorCode 0 limits the query to devices that Windows reports as
				// working without error.
				ObjectQuery objectQuery = new ObjectQuery("SELECT * FROM Win32_PnPEntity WHERE ConfigManagerErrorCode = 0");
				ManagementObjectSearcher comPortSearcher = new ManagementObjectSearcher(connectionScope, objectQuery);

				foreach (ManagementObject obj in comPortSearcher.Get())
				{
					string caption = null;
					if (obj == null) continue;
					object captionObj = obj["Caption"];
					if (captionObj == null) continue;
					caption = captionObj.ToString();
					// Only devices whose caption names a COM port go on; all others are skipped.
					if (!caption.Contains("(COM")) continue;
					Program_Log.LogError(obj.ToString() + caption);
					// Every branch runs the same steps; together they cover every device whose
					// caption contains "(COM", and each port name is added once.
					if (obj.ToString().Contains("BTHENUM"))
					{
						// The port name is cut from the last "(COM" and its parentheses are
						// removed, e.g. "Prolific USB-to-Serial Comm Port (COM31)" gives "COM31";
						// the full caption becomes the description.
						string stemp = caption.Substring(caption.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
						string name = caption;
						if (!FindPortCom.Contains(stemp))
						{
							FindPortCom.Add(stemp);
							Program_Log.LogError("Find Ports : " + stemp);
							AddInterfaceFromPortComData(stemp, name);
						}
					}
					else if (!obj.ToString().Contains("USB"))
					{
						string stemp = caption.Substring(caption.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
						string name = caption;
						if (!FindPortCom.Contains(stemp))
						{
							FindPortCom.Add(stemp);
							Program_Log.LogError("Find Ports : " + stemp);
							AddInterfaceFromPortComData(stemp, name);
						}
					}
					else if (caption.ToString().Contains("Prolific"))  //Prolific USB-to-Serial Comm Port (COM31)
					{
						string stemp = caption.Substring(caption.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
						string name = caption;
						if (!FindPortCom.Contains(stemp))
						{
							FindPortCom.Add(stemp);
							Program_Log.LogError("Find Ports : " + stemp);
							AddInterfaceFromPortComData(stemp, name);
						}
					}
					else if (caption.ToString().Contains("OR-1") || caption.ToString().Contains("OR1"))
					{
						/*OR1 (COM17)*/
						string stemp = caption.Substring(caption.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
						string name = caption;
						if (!FindPortCom.Contains(stemp))
						{
							FindPortCom.Add(stemp);
							Program_Log.LogError("Find Ports : " + stemp);
							AddInterfaceFromPortComData(stemp, name);
						}
					}
					else if (obj.ToString().Contains("USB"))
					{
						string stemp = caption.Substring(caption.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
						string name = caption;
						if (!FindPortCom.Contains(stemp))
						{
							FindPortCom.Add(stemp);
							Program_Log.LogError("Find Ports : " + stemp);
							AddInterfaceFromPortComData(stemp, name);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any failure, including a failed WMI connection, is logged and ignored; ports
				// added before the failure stay in the list.
				Program_Log.LogError("FindPortsError: " + e.Message);
			}
		}

		private void FindPorts(string registryKeyPath)
		{
			try
			{
				using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(registryKeyPath, false))
				{
					if (rk != null)
					{
						// The service's Enum key holds a "Count" value and numbered values "0",
						// "1", … naming device instances, e.g. Count 2 means values "0" and "1".
						int countEnum = (int)rk.GetValue("Count", 0);
						for (int i = 0; i < countEnum; i++)
						{
							string keyItem = (string)rk.GetValue(i.ToString());
							// The port name comes from the instance's "Device parameters" subkey
							// and the description from its FriendlyName; a missing key or value
							// gives null or empty, and that instance is skipped.
							string portPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Enum\" + keyItem + @"\Device parameters", "PortName", string.Empty);
							string discription = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Enum\" + keyItem, "FriendlyName", string.Empty);
							if (!string.IsNullOrEmpty(portPath) && !FindPortCom.Contains(portPath))
							{
								FindPortCom.Add(portPath);
								Program_Log.LogError("Find Ports : " + portPath);
								AddInterfaceFromPortComData(portPath, discription);
							}
						}
					}
				}
			}
			catch (Exception) 
			{ 
				// Any exception ends the scan of this key and logs only its path, so later
				// instances under the same key are not read.
				Program_Log.LogError("Find Ports error: " + registryKeyPath); 
			}
		}

		internal class ProcessConnection
		{
			/// <summary>
			/// Builds WMI connection options with impersonation and privileges enabled for the
			/// query in FindBluetoothPorts.
			/// </summary>
			public static ConnectionOptions ProcessConnectionOptions()
			{
				return new ConnectionOptions
				{
					Impersonation = ImpersonationLevel.Impersonate,
					Authentication = AuthenticationLevel.Default,
					EnablePrivileges = true
				};
			}

			public static ManagementScope ConnectionScope(string machineName, ConnectionOptions options, string path)
			{
				// Builds a path such as "\\PC1\root\CIMV2" and connects at once, so connection
				// failures throw here and reach the caller's catch.
				ManagementScope connectScope = new ManagementScope
				{
					Path = new ManagementPath(@"\\" + machineName + path),
					Options = options
				};
				connectScope.Connect();
				return connectScope;
			}
		}

		#region PRIVATE VARIABLES
		/// <summary>
		/// Threads built by the start methods; read by AbortSearch and OnThreadSearchFinished to
		/// abort or to check completion.
		/// </summary>
		private List<IMeterDetectionThread> _listOfDetectionThreads;
		/// <summary>
		/// Meters reported by all threads, in arrival order, shared across the whole session.
		/// </summary>
		private List<Meter> _foundMeters;
		/// <summary>
		/// Interfaces to search, filled by DetectInterfaces and the remote search; each start
		/// method iterates all entries.
		/// </summary>
		private List<SearchObject> _listOfSearchObjects;
		/// <summary>
		/// Optional address given to the constructor; an empty string means no explicit address is
		/// searched.
		/// </summary>
		private string _ipAddress;
		#endregion PRIVATE VARIABLES
	}
}
