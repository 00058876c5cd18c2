/*
 * Identifies a connected meter and reports the result through events. SearchForMeter opens the
 * SearchObject's data manager and sends a version request built by a command-builder class found
 * by model name. The reply callback parses it with a matching parser class and fills
 * BasicInformation. For some models it then sends serial-number requests before raising
 * SearchFinished, or SearchBTError on a Bluetooth error. Each stage detaches its own handlers
 * before the next stage's are attached and the next request is sent. Events are marshalled onto
 * the parent control's thread when needed. The operation methods are empty virtual hooks for
 * subclasses.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.DataProviders;
using NorveLor.MeterDetection;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    public class Meter
    {
        /// <summary>
        /// Kind of link the SearchObject uses; CloseCommunication leaves an SDS link as it is and
        /// stops any other kind.
        /// </summary>
        public enum InterfaceType
        {
            Unknown = 0x00,
            SerialPort = 0x01,
            OR1 = 0x02,
            Socket = 0x03,
            SDS = 0x04,
            Bluetooth = 0x05,
            SFTP = 0x06,
            BLE = 0x07
        }

        /// <summary>
        /// Each name is also part of a type name built at run time,
        /// "NorveLor.Meters.&lt;name&gt;CommandBuilder" and "&lt;name&gt;Parser". Renaming a member
        /// breaks the search for that model unless the matching classes are renamed too.
        /// </summary>
        public enum MeterModel
        {
            /// <summary>
            /// Values are neither consecutive nor sorted. 0x16 and 0x26 are unused, PAT820L_Linux
            /// sits among the low members at 0x6E, the later models start at 0x14D, and OR1 takes
            /// 0xFFFE.
            /// </summary>
            UNKNOWN = 0x00,
            MIC1000 = 0x01,
            MIC2500 = 0x02,
            MIC5000 = 0x03,
            MIE500 = 0x04,
            MMR600 = 0x05,
            MMR610 = 0x06,
            MPI510 = 0x07,
            MRP120 = 0x08,
            MRP200 = 0x09,
            MRU101 = 0x0A,
            MZC30X = 0x0B,
            MZC303E = 0x0C,
            MZC310S = 0x0D,
            MPI511 = 0x0E,
            MPI505 = 0x0F,
            MRU103 = 0x10,
            MRU200 = 0x11,
            MPI520 = 0x12,
            MPI525 = 0x13,
            MPI530 = 0x14,
            PQM701 = 0x15,
            MIC2510 = 0x17,
            MMR620 = 0x18,
            MPI508 = 0x19,
            MRU120 = 0x1A,
            MRU105 = 0x1B,
            MRU106 = 0x1C,
            MMR630 = 0x1D,
            MPI502 = 0x1E,
            MRU21 = 0x1F,
            MZC304 = 0x20,
            PQM702 = 0x21,
            PAT800 = 0x22,
            PAT805 = 0x23,
            PAT820L_Linux = 0x6E,
            MMR621 = 0x24,
            MMR631 = 0x25,
            MIC5010 = 0x27,
            MIC5050 = 0x28,
            MIC10k1 = 0x29,
            MZC305 = 0x2A,
            MZC306 = 0x2B,
            MIC30 = 0x2C,
            MRP201 = 0x2D,
            LXP10 = 0x2E,
            LXP2 = 0x2F,
            LXP1 = 0x30,
            MIC5005 = 0x31,
            PQM700 = 0x32,
            PAT806 = 0x33,
            PAT815 = 0x34,
            PAT820 = 0x35,
            METROiPAT = 0x36,
            MRU200GPS = 0x37,
            PAT805IT = 0x38,
            PAT810 = 0x39,
            MPI530IT = 0x3A,
            MIC10s1 = 0x3B,
            MIC05s1 = 0x3C,
            MIC2501 = 0x3D,
            MMR650 = 0x3E,
            MRU30 = 0x3F,
            TM2501 = 0x40,
            PAT815_Linux = 0x41,
            PAT806IT = 0x42,
            MIC5001 = 0x43,
            TE30 = 0x44,
            PAT810_Linux = 0x45,
            PAT820_Linux = 0x46,
            METROiPAT_Linux = 0x47,
            PAT10 = 0x48,
            PAT2 = 0x49,
            PAT2E = 0x4A,
            PAT1 = 0x4B,
            MMR6500 = 0x4C,
            EasiPAT2 = 0x4D,
            EasiPAT10 = 0x4E,
            PAT810plus_Linux = 0x4F,
            PAT815plus_Linux = 0x50,
            PAT820plus_Linux = 0x51,
            METROiPATplus_Linux = 0x52,
            MZC320S = 0x53,
            MZC330S = 0x54,
            MPI540 = 0x55,
            MMR6700 = 0x56,
            MRU120HD = 0x57,
            PAT80 = 0x58,
            TMC650 = 0x59,
            MPI535 = 0x5A,
            MIC15k1 = 0x5B,
            MMR640 = 0x5C,
            PAT85 = 0x5D,
            PAT86 = 0x5E,
            TMC6500 = 0x5F,
            TMC6700 = 0x60,
            iPAT2 = 0x61,
            iPAT3 = 0x62,
            MPI540PV = 0x63,
            TM5001 = 0x64,
            MPI506 = 0x65,
            PVM1020 = 0x66,
            MPI507 = 0x67,
            MPI502F = 0x68,
            MZC304F = 0x69,
            IRM1 = 0x6A,
            MPI536 = 0x6B,
            MIC2511 = 0x14D,
            BT120 = 0x14E,
            MZC340PV = 0x14F,
            PAT96 = 0x150,
            PVM1530 = 0x151,
            EVSE100 = 0x152,
            MRU12 = 0x153,
            TMM540 = 0x154,
            TMM540PV = 0x155,
            PAT95 = 0x156,
            PATMOBILE = 0x157,
            PVM1021 = 0x158,
            MMR6500E = 0x159,
            MMR6700E = 0x15A,
            MPI515 = 0x15B,
            MPI516 = 0x15C,
            OR1 = 0xFFFE
        };
        /// <summary>
        /// All events are raised through the Invoke helpers below. Within this class only
        /// SearchFinished and SearchBTError are ever raised; raising the others is left to
        /// subclasses.
        /// </summary>
        public event EventHandler<SearchFinishedEventArgs> SearchFinished;
        public event EventHandler<SearchFinishedEventArgs> SearchBTError;
        public event EventHandler<OperationProgressEventArgs> OperationProgress;
        public event EventHandler<OperationErrorEventArgs> OperationError;
        public event EventHandler<StructureReadEventArgs> StructureReadingFinished;
        public event EventHandler<ConfigRetrievedEventArgs> ConfigRetrievingFinished;
        public event EventHandler SendingStructureFinished;
        public event EventHandler<InternalDataEventArgs> InternalDataReceived;
        public event EventHandler<RemoteCotrollEventArgs> RemoteControllReceived;

        /// <summary>
        /// Read only by the Invoke helpers, to test InvokeRequired and to call Invoke.
        /// </summary>
        Control _parent;
        protected MeterModel _model;
        /// <summary>
        /// Replaced as a whole by the parser's result on a successful search, so references taken
        /// before the search keep the old object; the serial-number callbacks then write into the
        /// new one.
        /// </summary>
        protected MeterBasicInformation _basicInformation;
        /// <summary>
        /// Supplies the data manager, interface type and description. It must be assigned before
        /// any search, InterfaceDescription, ConnectedInterfaceType or CloseCommunication, which
        /// dereference it without a null check.
        /// </summary>
        private SearchObject _searchObject;
        /// <summary>
        /// Protected so subclasses can flag a running operation; nothing in this class sets it.
        /// </summary>
        protected bool _isOperationInProgress;
        public MeterBasicInformation BasicInformation
        {
            get { return _basicInformation; }
            set { _basicInformation = value; }
        }

        public Meter()
        {
            _basicInformation = new MeterBasicInformation();
            // The parent control is captured once, at construction. Meters created before
            // Fetcher.ParentControl is set hold a null parent, and the Invoke helpers then raise
            // their events directly on the calling thread.
            _parent = Fetcher.ParentControl;  
        }
        public MeterModel Model
        {
            get { return _model; }
            set { _model = value; }
        }
        internal SearchObject SearchObject
        {
            get { return _searchObject; }
            set { _searchObject = value; }
        }
        public virtual string InterfaceDescription
        {
            get
            {
                return _searchObject.Description;
            }
        }
        public InterfaceType ConnectedInterfaceType
        {
            get
            {
                return _searchObject.Type;
            }
        }
        public bool IsOperationInProgress
        {
            get
            {
                return _isOperationInProgress;
            }
        }
        /// <summary>
        /// Takes EventArgs so it matches InvokeDelegate, then casts back; subscribers receive null
        /// if args is of another type.
        /// </summary>
        private void RaiseRemoteControllReceived(object sender, EventArgs args)
        {
            if (RemoteControllReceived != null)
            {
                RemoteControllReceived(sender, args as RemoteCotrollEventArgs);
            }
        }
        /// <summary>
        /// Invoke/Raise pattern shared by the helpers below, except InvokeOperationProgress. It
        /// does nothing without subscribers. When the parent control is on another thread,
        /// Control.Invoke runs the Raise method on that thread and blocks until it returns;
        /// otherwise the event is raised directly. The sender argument is ignored, so subscribers
        /// always see this meter as sender.
        /// </summary>
        protected virtual void InvokeRemoteControllReceived(object sender, RemoteCotrollEventArgs args)
        {
            if (RemoteControllReceived != null)
            {
                if (_parent != null && _parent.InvokeRequired)
                {
                    _parent.Invoke(new InvokeDelegate(RaiseRemoteControllReceived), new object[] { this, args });
                }
                else
                {
                    RaiseRemoteControllReceived(this, args);
                }
            }
        }
        private void RaiseSearchFinished(object sender, EventArgs args)
        {
            if (SearchFinished != null)
            {
                SearchFinished(sender, args as SearchFinishedEventArgs);
            }
        }

        /// <summary>
        /// Reached by every search path. The flag is false only when the version reply parsed to
        /// null or a serial-path communication error occurred.
        /// </summary>
        protected virtual void InvokeSearchFinished(object sender, SearchFinishedEventArgs args)
        {
            if (SearchFinished != null)
            {
                if (_parent != null && _parent.InvokeRequired)
                {
                    _parent.Invoke(new InvokeDelegate(RaiseSearchFinished), new object[] { this, args });
                }
                else
                {
                    RaiseSearchFinished(this, args);
                }
            }
        }
        private void RaiseBTFinished(object sender, EventArgs args)
        {
            if (SearchBTError != null)
            {
                SearchBTError(sender, args as SearchFinishedEventArgs);
            }
        }

        /// <summary>
        /// Bluetooth-path error report. The only caller here passes true, so subscribers learn of
        /// the failure from which event fired, not from the flag.
        /// </summary>
        protected virtual void InvokeBtError(object sender, SearchFinishedEventArgs args)
        {
            if (SearchBTError != null)
            {
                if (_parent != null && _parent.InvokeRequired)
                {
                    _parent.Invoke(new InvokeDelegate(RaiseBTFinished), new object[] { this, args });
                }
                else
                {
                    RaiseBTFinished(this, args);
                }
            }
        }
        private void RaiseOperationProgress(object sender, EventArgs args)
        {
            if (OperationProgress != null)
            {
                OperationProgress(sender, args as OperationProgressEventArgs);
            }
        }
        /// <summary>
        /// Unlike the other helpers, this one never marshals: subscribers run on the thread
        /// reporting progress and must do their own Invoke to touch UI.
        /// </summary>
        protected virtual void InvokeOperationProgress(object sender, OperationProgressEventArgs args)
        {
            if (OperationProgress != null)
            {
                RaiseOperationProgress(this, args);
            }
        }
        /// <summary>
        /// Logs the error type before notifying. Because InvokeOperationError returns early without
        /// subscribers, the error is logged only when a handler is attached.
        /// </summary>
        private void RaiseOperationError(object sender, EventArgs args)
        {
            CommunicationLogger.LogError("Error occured: " + (args as OperationErrorEventArgs).ErrorType.ToString());
            if (OperationError != null)
            {
            
                OperationError(sender, args as OperationErrorEventArgs);
            }
        }
        protected virtual void InvokeOperationError(object sender, OperationErrorEventArgs args)
        {
            if (OperationError != null)
            {
                if (_parent != null && _parent.InvokeRequired)
                {
                    _parent.Invoke(new InvokeDelegate(RaiseOperationError), new object[] { this, args });
                }
                else
                {
                    RaiseOperationError(this, args);
                }
            }
        }
        private void RaiseStructureReadingFinished(object sender, EventArgs args)
        {
            if (StructureReadingFinished != null)
            {
                StructureReadingFinished(sender, args as StructureReadEventArgs);
            }
        }
        protected virtual void InvokeStructureReadingFinished(object sender, StructureReadEventArgs args)
        {
            if (StructureReadingFinished != null)
            {
                if (_parent != null && _parent.InvokeRequired)
                {
                    _parent.Invoke(new InvokeDelegate(RaiseStructureReadingFinished), new object[] { this, args });
                }
                else
                {
                    RaiseStructureReadingFinished(this, args);
                }
            }
        }
        private void RaiseConfigRetrievingFinished(object sender, EventArgs args)
        {
            if (ConfigRetrievingFinished != null)
            {
                ConfigRetrievingFinished(sender, args as ConfigRetrievedEventArgs);
            }
        }
        protected virtual void InvokeConfigRetrievingFinished(object sender, ConfigRetrievedEventArgs args)
        {
            if (ConfigRetrievingFinished != null)
            {
                if (_parent != null && _parent.InvokeRequired)
                {
                    _parent.Invoke(new InvokeDelegate(RaiseConfigRetrievingFinished), new object[] { this, args });
                }
                else
                {
                    RaiseConfigRetrievingFinished(this, args);
                }
            }
        }
        private void RaiseInternalDataReceived(object sender, EventArgs args)
        {
            if (InternalDataReceived != null)
            {
                InternalDataReceived(sender, args as InternalDataEventArgs);
            }
        }
        protected virtual void InvokeInternalDataReceived(object sender, InternalDataEventArgs args)
        {
            if (InternalDataReceived != null)
            {
                if (_parent != null && _parent.InvokeRequired)
                {
                    _parent.Invoke(new InvokeDelegate(RaiseInternalDataReceived), new object[] { this, args });
                }
                else
                {
                    RaiseInternalDataReceived(this, args);
                }
            }
        }
        private void RaiseSendingStructureFinished(object sender, EventArgs args)
        {
            if (SendingStructureFinished != null)
            {
                SendingStructureFinished(sender, args);
            }
        }
        /// <summary>
        /// Passes the plain EventArgs through unchanged, since this event carries no data of its
        /// own.
        /// </summary>
        protected virtual void InvokeSendingStructureFinished(object sender, EventArgs args)
        {
            if (SendingStructureFinished != null)
            {
                if (_parent != null && _parent.InvokeRequired)
                {
                    _parent.Invoke(new InvokeDelegate(RaiseSendingStructureFinished), new object[] { this, args });
                }
                else
                {
                    RaiseSendingStructureFinished(this, args);
                }
            }
        }
        /// <summary>
        /// Version search over a link this method opens itself. The data manager is started and
        /// both handlers are attached before the request is sent, so a fast reply always finds a
        /// listener.
        /// </summary>
        internal virtual void SearchForMeter()
        {
            SearchObject.Initialize(_model);
            SearchObject.DataManager.StartCommunication();
            // MPI510 and MPI511 get Timeout(2000) and a 500 ms pause after the link opens, before
            // anything is sent.
            if (_model == MeterModel.MPI510 || _model == MeterModel.MPI511)
            {
                SearchObject.DataManager.Timeout(2000);
                Thread.Sleep(500);
            }
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallback;
            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;
            // Looks up the builder by name; for example, model MPI520 gives
            // "NorveLor.Meters.MPI520CommandBuilder". If no such class exists, GetType returns
            // null and CreateInstance throws ArgumentNullException after the handlers are already
            // attached.
            Type cmdBuilderType = Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + _model.ToString() + "CommandBuilder");
            object cmdBuilderInstance = Activator.CreateInstance(cmdBuilderType);
            // Calls the builder's public, parameterless instance method VersionFrame through
            // reflection; its result must be a DataFrame or the cast throws.
            DataFrame search = (DataFrame)cmdBuilderType.InvokeMember("VersionFrame", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, cmdBuilderInstance, null);
            SearchObject.DataManager.Timeout(2000);
            // Records the outgoing frame bytes, the model and the interface description in the
            // program log.
            Program_Log.LogError(search.Data, "Search: " + _model.ToString() + ";" + SearchObject.Description);
            SearchObject.DataManager.Send(search);
        }

        /// <summary>
        /// Bluetooth variant. With BluetoothOpenPort false, the link is assumed to be initialized
        /// and started already, and only the handlers are attached and the request sent. With true,
        /// the link is opened first and the method waits. MPI535, MPI536, MPI540 and MPI540PV are
        /// initialized with MIC5010 instead of their own model and wait 1000 ms; other models wait
        /// 4500 ms.
        /// </summary>
        internal virtual void SearchForMeter(bool BluetoothOpenPort)
        {
            if (BluetoothOpenPort)
            {
                if (_model == MeterModel.MPI535 || _model == MeterModel.MPI540 || _model == MeterModel.MPI536 || _model == MeterModel.MPI540PV)
                {
                    SearchObject.Initialize(MeterModel.MIC5010);
                    SearchObject.DataManager.StartCommunication();
                    Thread.Sleep(1000);
                }
                else
                {
                    SearchObject.Initialize(_model);
                    SearchObject.DataManager.StartCommunication();
                    Thread.Sleep(4500);
                }                
            }
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackBluetooth;
            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallbackBluetooth;
            // The request is still built by the meter's own model builder, even when the link was
            // initialized as MIC5010.
            Type cmdBuilderType = Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + _model.ToString() + "CommandBuilder");
            object cmdBuilderInstance = Activator.CreateInstance(cmdBuilderType);
            DataFrame search = (DataFrame)cmdBuilderType.InvokeMember("VersionFrame", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, cmdBuilderInstance, null);
            Program_Log.LogError(search.Data,"BT;" + _model.ToString() + ";" + SearchObject.Description);
            SearchObject.DataManager.Send(search);

        }
        /// <summary>
        /// Logs the reply as ASCII and parses it with the model's Parser.ParseVersionFrame. Both
        /// Bluetooth handlers are detached before the result is acted on, so later frames do not
        /// re-enter this parse.
        /// </summary>
        private void SearchForMeterCallbackBluetooth(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(System.Text.Encoding.ASCII.GetString(e.Data));
            Type parserType = Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + _model.ToString() + "Parser");
            object parserInstance = Activator.CreateInstance(parserType);
            MeterBasicInformation info = (MeterBasicInformation)parserType.InvokeMember("ParseVersionFrame", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, parserInstance, new object[1] { e.Data });
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackBluetooth;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallbackBluetooth;
            // A null parse result reports SearchFinished with false; the link is not stopped on
            // this branch.
            if (info != null)
            {
                Program_Log.LogError("Meter on Port:" + SearchObject.DataManager.PortName);
                MetersXmlHandler x = new MetersXmlHandler(true);
                // Unlike the serial path, every model here gets its old-software flag and its name
                // from MetersXmlHandler.
                info.OldSoftwareVersion = x.CheckSoftwareVersion(_model, info.SoftwareVersion);
                info.MeterName = x.GetNameMeter(_model);
                _basicInformation = info;

                // PVM1020 and PVM1021 with current software need one more exchange, a
                // serial-number request answered in FirmwareCallbackBluetooth, and the method
                // returns so SearchFinished waits for that reply. Old-software units and all other
                // models stop the link and report success at once.
                if (_model == MeterModel.PVM1020 || _model == MeterModel.PVM1021)
                {
                    if (!info.OldSoftwareVersion)
                    {
                        Type cmdBuilderType = Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + _model.ToString() + "CommandBuilder");
                        object cmdBuilderInstance = Activator.CreateInstance(cmdBuilderType);
                        DataFrame serialNumber = (DataFrame)cmdBuilderType.InvokeMember("SerialNumber", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, cmdBuilderInstance, null);
                        SearchObject.DataManager.DataFrameReceived += FirmwareCallbackBluetooth;
                        SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallbackBluetooth;
                        SearchObject.DataManager.Clear();
                        SearchObject.DataManager.Send(serialNumber);
                        return;
                    }
                }

                SearchObject.DataManager.StopCommunication();
                InvokeSearchFinished(this, new SearchFinishedEventArgs(true));
            }
            else
            {
                InvokeSearchFinished(this, new SearchFinishedEventArgs(false));
            }

        }
        /// <summary>
        /// Second Bluetooth stage for PVM1020/PVM1021. It stops the link and detaches its handlers
        /// first, then reports success either way. An 8-byte reply gives the serial number as its
        /// first six ASCII characters; any other length leaves SerialNumber as the parser set it.
        /// </summary>
        private void FirmwareCallbackBluetooth(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= FirmwareCallbackBluetooth;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallbackBluetooth;

            if (e.Data.Length != 8)
            {
                InvokeSearchFinished(this, new SearchFinishedEventArgs(true));
                return;
            }
            _basicInformation.SerialNumber = System.Text.Encoding.ASCII.GetString(e.Data).Substring(0, 6);
            InvokeSearchFinished(this, new SearchFinishedEventArgs(true));
        }
        /// <summary>
        /// Bluetooth error at either stage. Detaches all three Bluetooth handlers (removing one
        /// that is not attached has no effect) and raises SearchBTError.
        /// </summary>
        private void SearchForMeterErrorCallbackBluetooth(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= FirmwareCallbackBluetooth;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallbackBluetooth;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackBluetooth;
            InvokeBtError(this, new SearchFinishedEventArgs(true));

        }
        /// <summary>
        /// Serial-path version reply. It parses as the Bluetooth path does and detaches both search
        /// handlers. On success it sets the name, and the old-software flag for MRU200 only; other
        /// models keep whatever flag the parser returned.
        /// </summary>
        private void SearchForMeterCallback(object sender, FetcherDataReceivedEventArgs e)
        {
           
            Type parserType = Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + _model.ToString() + "Parser");
            object parserInstance = Activator.CreateInstance(parserType);
            MeterBasicInformation info = (MeterBasicInformation)parserType.InvokeMember("ParseVersionFrame", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, parserInstance, new object[1] { e.Data });
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            if (info != null)
            {
                Program_Log.LogError("Meter on Port:" + SearchObject.DataManager.PortName);
                MetersXmlHandler x = new MetersXmlHandler(true);
                // An MRU200 whose board version is "C" is checked against the MRU200GPS entry
                // instead of its own.
                if (_model == MeterModel.MRU200)
                {
                    if (info.BoardVer != "C")
                    {
                        info.OldSoftwareVersion = x.CheckSoftwareVersion(_model, info.SoftwareVersion);
                    }
                    else
                    {
                        info.OldSoftwareVersion = x.CheckSoftwareVersion(MeterModel.MRU200GPS, info.SoftwareVersion);
                    }

                }
                info.MeterName = x.GetNameMeter(_model);
                _basicInformation = info;
                // MZC340PV needs three serial-number exchanges, which MZCSerialNumberCallback
                // collects. The list is reset here, and the first request asks for index 0, the
                // list's Count.
                if (_model == MeterModel.MZC340PV)
                {
                    
                    SearchObject.DataManager.DataFrameReceived += MZCSerialNumberCallback;
                    SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;
                    SearchObject.DataManager.StartCommunication();
                    mzcSerialNumber = new List<byte[]>();
                    SearchObject.DataManager.Send(new MZC340PVCommandBuilder().SerialNumer(mzcSerialNumber.Count));
                    return;

                }
                
                else if (_model == MeterModel.MPI520 || _model == MeterModel.MPI525)
                {
                    // MPI520 and MPI525 wait 100 ms, then send a serial-number request built by
                    // the MPI525 builder for both models; the reply goes to
                    // MPI52xSerialNumberCallback.
                    Thread.Sleep(100);
                    SearchObject.DataManager.DataFrameReceived += MPI52xSerialNumberCallback;
                    SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;
                    SearchObject.DataManager.Send(new MPI525CommandBuilder().SerialNumer());
                    return;
                }
                // For other models SearchFinished is raised, and its handlers return, before the
                // link is stopped below.
                InvokeSearchFinished(this, new SearchFinishedEventArgs(true));
            }
            else
            {
                InvokeSearchFinished(this, new SearchFinishedEventArgs(false));
            }
            SearchObject.DataManager.StopCommunication();
        }

        /// <summary>
        /// MZC340PV serial-number replies in arrival order; recreated at the start of each MZC340PV
        /// serial exchange.
        /// </summary>
        private List<byte[]> mzcSerialNumber;
        /// <summary>
        /// Appends each reply. Until three are held, the next request is sent with the current
        /// Count as index, 1 and then 2. With three, the first two bytes of each reply are joined
        /// into six bytes and decoded as UTF-8. For example, replies starting "12", "34" and "56"
        /// give "123456". Each reply must be at least two bytes long.
        /// </summary>
        private void MZCSerialNumberCallback(object sender, FetcherDataReceivedEventArgs e)
        {
            mzcSerialNumber.Add(e.Data);
            if (mzcSerialNumber.Count == 3)
            {
                List<byte> b = new List<byte>();
                for (int i = 0; i < mzcSerialNumber.Count; i++)
                {
                    b.Add(mzcSerialNumber[i][0]);
                    b.Add(mzcSerialNumber[i][1]);
                }
                string serialNumber = System.Text.Encoding.UTF8.GetString(b.ToArray());

                BasicInformation.SerialNumber = serialNumber;
                SearchObject.DataManager.DataFrameReceived -= MZCSerialNumberCallback;
                SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
                SearchObject.DataManager.StopCommunication();
                InvokeSearchFinished(this, new SearchFinishedEventArgs(true));
                
            }
            else
            {
                SearchObject.DataManager.Send(new MZC340PVCommandBuilder().SerialNumer(mzcSerialNumber.Count));
            }
            
        }
        /// <summary>
        /// Serial-path failure at any stage: detaches itself and the version-reply handler, stops
        /// the link and reports SearchFinished with false.
        /// </summary>
        private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
            SearchObject.DataManager.StopCommunication();
            InvokeSearchFinished(this, new SearchFinishedEventArgs(false));

        }
        /// <summary>
        /// Decodes bytes 4 through 9 of the MPI520/MPI525 reply as the UTF-8 serial number, so the
        /// reply must be at least 10 bytes long.
        /// </summary>
        private void MPI52xSerialNumberCallback(object sender, FetcherDataReceivedEventArgs e)
        {
            String serialNumber = System.Text.Encoding.UTF8.GetString(e.Data, 4, 6);
           BasicInformation.SerialNumber = serialNumber;
            SearchObject.DataManager.DataFrameReceived -= MPI52xSerialNumberCallback;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.StopCommunication();
            InvokeSearchFinished(this, new SearchFinishedEventArgs(true));                
        }

        /// <summary>
        /// The base versions of these operations do nothing. On a plain Meter they have no effect
        /// and raise no event; overrides supply the behaviour.
        /// </summary>
        public virtual void ReadStructure(StructureConfig config)
        {
        }
        public virtual void SendInternalData(byte[] data)
        {
        }
        public virtual void SendStructure(MemoryStructure structure)
        {

        }
        public virtual void SendStructure(StructureConfig config, NodeTree node, uint page)
        {

        }
        public virtual void RetrieveStructureConfig(MemoryType structureType)
        {
        }
        public virtual void AbortOperation()
        {
        }
        public virtual void RemoteControll(string message)
        {
        }
        public virtual void CancelRemoteControll()
        {
        }
        /// <summary>
        /// Each access creates a new MetersXmlHandler and rereads the list for the current model.
        /// </summary>
        public virtual List<MemoryType> SupportedStructures
        {
            get 
            {
                MetersXmlHandler xmlHandler = new MetersXmlHandler();
                return xmlHandler.ListOfMemoryStructures(_model);
            }
        }

        /// <summary>
        /// One delegate type for every Raise method: all of them take EventArgs, so Control.Invoke
        /// can call any of them with the same argument array.
        /// </summary>
        private delegate void InvokeDelegate(object sender, EventArgs args);

        /// <summary>
        /// Stops the data manager for every interface type except SDS.
        /// </summary>
        public virtual void CloseCommunication()
        {
            if (SearchObject.Type != InterfaceType.SDS)
            {
                SearchObject.DataManager.StopCommunication();
            }
        }
    }
}
