/*
 * Runs three event-driven exchanges with a MIC2500 meter over SearchObject.DataManager: detection,
 * reading the number of stored cells, and reading the cells. Each step attaches a handler to
 * DataFrameReceived and sends a frame built by MIC2500CommandBuilder. The handler detaches itself
 * before the next request goes out, so each reply reaches the handler for the step that asked for
 * it. Detection and config retrieval both send their first request from a 200 ms timer. Config
 * retrieval sends an enable frame, answers the meter's reply with a security code, and then asks
 * for the last cell number. ReadStructure then requests cells one at a time up to that number and
 * parses each with MIC2500Parser; _isOperationInProgress marks either of these flows as busy, and
 * RaiseCommunicationError detaches every handler when one fails.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.MeterDetection;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Timers;
using System.Threading;

namespace NorveLor.Meters
{
    class MIC2500 : Meter
    {
        /// <summary>
        /// Each of the search and config flows creates its own timer to delay its first request.
        /// Whichever comes first, the timer firing or a reply arriving, disables and disposes it.
        /// </summary>
        private System.Timers.Timer Timer;
        // Common
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// When set, RaiseCommunicationError reports Aborted instead of the given error type; it is
        /// cleared when a cell read completes and after every reported error.
        /// </summary>
        private bool _isMarkedForAbort = false;
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;

        // Cells
        private int startcells;
        /// <summary>
        /// startcells is the next cell to request and goes up by one for each completed reply; the
        /// read ends once it passes endcells.
        /// </summary>
        private int endcells;
        /// <summary>
        /// False until a plain enable frame has been sent; the ReadOneByte handler uses it to
        /// choose between resending that frame and answering the reply with a security code.
        /// </summary>
        private bool EnableMeter = false;
        /// <summary>
        /// Cell results collect here across the whole read and are cleared when a new cell read
        /// starts, so a second ReadStructure on the same instance holds only its own results.
        /// </summary>
        private List<ResultSet> result = new List<ResultSet>();
        /// <summary>
        /// Reply bytes collect here across DataFrameReceived events until they form a complete
        /// 3-byte or 26-byte cell answer; the buffer is then cleared for the next cell.
        /// </summary>
        private List<byte> data = new List<byte>();
        /// <summary>
        /// Starts at 1 and is kept on the instance. Enable adds one for each rejected security code
        /// and stops with ConnectionLost when it reaches 5, which is after four rejections.
        /// </summary>
        private int EnableCount = 1;

        public MIC2500()
        {
            // SearchForMeterCallback uses _model to build the parser type name.
            _model = MeterModel.MIC2500;
        }

        /// <summary>
        /// Starts search for MIC2500 meters.
        /// </summary>
        internal override void SearchForMeter()
        {
            SearchObject.Initialize(_model);
            // Handlers are attached before StartCommunication, and the version request goes out
            // from OnTimedEvent 200 ms later.
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallback;
            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;
            SearchObject.DataManager.StartCommunication();

            Timer = new System.Timers.Timer();
            Timer.Elapsed += OnTimedEvent;
            Timer.Interval = 200;
            Timer.Enabled = true;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // The timer is stopped before the send, so it fires only once.
            Timer.Enabled = false;
            Timer.Dispose();
            MIC2500CommandBuilder cmd = new MIC2500CommandBuilder();
            DataFrame df = cmd.VersionFrame();
            SearchObject.DataManager.Send(df);
        }

        /// <summary>
        /// Receive search for MIC2500 meter answer.
        /// </summary>
        private void SearchForMeterCallback(object sender, FetcherDataReceivedEventArgs e)
        {
            // A reply stops the timer in case it arrives before the timer has fired.
            Timer.Enabled = false;
            Timer.Dispose();

            // A version reply is 18 bytes, the same length VersionFrame gives its DataFrame.
            if (e.Data.Length == 18)
            {
                // The parser type is resolved by name as "NorveLor.Meters." + model + "Parser", so
                // renaming MIC2500Parser breaks detection.
                Type t = Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + this._model.ToString() + "Parser");
                object instanceOfT = Activator.CreateInstance(t);
                // ParseVersionFrame returns null when the text does not begin with "MIC-2500";
                // that null ends the search as not found.
                MeterBasicInformation mbi = (MeterBasicInformation)t.InvokeMember("ParseVersionFrame",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
                    null,
                    instanceOfT,
                    new object[] { e.Data });
                SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
                // Communication stops before SearchFinished is raised, whether the search found a
                // meter or not.
                SearchObject.DataManager.StopCommunication();
                if (mbi != null)
                {
                    _basicInformation = mbi;
                    InvokeSearchFinished(this, new SearchFinishedEventArgs(true));
                }
                else InvokeSearchFinished(this, new SearchFinishedEventArgs(false));
            }
            else
            {
                if (e.Data.Length != 18)
                {
                    // Any other length waits 50 ms and asks for the version again. The handler
                    // stays attached, so this repeats until an 18-byte reply arrives or an error
                    // ends the search.
                    Thread.Sleep(50);
                    MIC2500CommandBuilder cmd = new MIC2500CommandBuilder();
                    DataFrame df = cmd.VersionFrame();
                    SearchObject.DataManager.Send(df);
                }
                else InvokeSearchFinished(this, new SearchFinishedEventArgs(false));
            }
        }

        /// <summary>
        /// Receive search for MIC2500 meter error.
        /// </summary>
        private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            // A communication error detaches both search handlers and reports the search as
            // failed.
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
            SearchObject.DataManager.StopCommunication();

            InvokeSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            // A call made while another operation runs is ignored without any event; only CELLS is
            // supported, and other memory types throw OperationIsNotSupportedException.
            if (!_isOperationInProgress)
            {
                _currentReadingConfig = config;

                if (config.MemoryType == MemoryStructure.MemoryType.CELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    // LastCellInBank of 0 means there is nothing to read, so an empty
                    // CellsStructure is returned at once and no communication is opened.
                    if (((CellsConfig)_currentReadingConfig).Range.LastCellInBank > 0)
                    {
                        _isOperationInProgress = true;
                        result.Clear();
                        data.Clear();
                        startcells = ((CellsConfig)_currentReadingConfig).Range.FirstCellInBank;
                        // Cells are requested from 1, so a FirstCellInBank of 0 is treated as 1.
                        if(startcells == 0)
                            startcells++;
                        endcells = ((CellsConfig)_currentReadingConfig).Range.LastCellInBank;
                        Thread.Sleep(100);
                        SearchObject.Initialize(MeterModel.MIC2500);
                        // Cell reads use a 2000 ms timeout; config retrieval uses 4000 ms.
                        SearchObject.DataManager.Timeout(2000);
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        // ReadData sends the first request, and OnRetrieveReadDataFrameReceived
                        // calls it again after each completed reply.
                        ReadData();
                    }
                    else
                    {
                        _currentStructure = new CellsStructure((CellsConfig)_currentReadingConfig);
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                }
                else throw new OperationIsNotSupportedException();
            }
        }

        private void OnRetrieveReadByte(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadByte;
            // Detaches itself and moves the cell loop on one step.
            ReadData();
        }
        private void ReadData()
        {
            if(startcells <= endcells)
            {
                Program_Log.LogError("Read Data: Cells - " + startcells.ToString());
                Thread.Sleep(100);

                // Progress is startcells / endcells as a percentage. For example, requesting cell
                // 5 of 20 reports 25, and requesting the last cell reports 100.
                float tmp = ((float)startcells / endcells) * 100;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)tmp));

                // The handler is attached before Send so a fast reply is not missed. It detaches
                // itself after each complete answer, so only one subscription exists at a time.
                SearchObject.DataManager.DataFrameReceived += OnRetrieveReadDataFrameReceived;
                MIC2500CommandBuilder lc = new MIC2500CommandBuilder();
                var df = lc.GetData(startcells);
                SearchObject.DataManager.Send(df);
            }
            else
            {
                // After the last cell, communication stops, handlers are detached and the busy
                // flag is cleared before the finished event is raised.
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                _isMarkedForAbort = false;
                _isOperationInProgress = false;
                
                // Results are added in cell order, and a missing cell contributes an empty
                // ResultSet.
                _currentStructure = new CellsStructure((CellsConfig)_currentReadingConfig);
                ((CellsStructure)_currentStructure).Structure.AddRange(result);
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }
        }

        private void OnRetrieveReadDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            // A reply can arrive in several events, so bytes are appended until they form a known
            // length. For example, 10 bytes followed by 16 bytes do nothing on the first event and
            // are parsed on the second, when the count reaches 26.
            data.AddRange(e.Data);
            if(data.Count == 3 && data[0] == 255)
            {
                Program_Log.LogError(data.ToArray(), "Cell not exist");
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                startcells++;
                // An empty ResultSet keeps each position in result matched to its cell number.
                result.Add(new ResultSet());
                data.Clear();
                ReadData();
            }

            else if(data.Count == 26)
            {
                Program_Log.LogError(data.ToArray(), "Value in cell");
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                MIC2500Parser parser = new MIC2500Parser();
                result.Add(parser.ParseData(data.ToArray()));
                startcells++;
                data.Clear();
                ReadData();
            }
        }
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            // A call made while busy raises a ConnectionLost error, whereas ReadStructure ignores
            // such a call.
            if (!IsOperationInProgress)
            {
                structType = structureType;
                if (structureType == MemoryStructure.MemoryType.CELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    // The config starts empty; OnRetrieveStructureConfigDataFrameReceived fills in
                    // LastCellInBank from the meter's reply.
                    _currentReadingConfig = new CellsConfig(MeterModel.MIC2500);
                    // The busy flag is set here and in ReadStructure, and both flows
                    // clear it when they finish.
                    _isOperationInProgress = true;

                    SearchObject.Initialize(MeterModel.MIC2500);
                    SearchObject.DataManager.Timeout(4000);
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    // ReadOneByte is attached before StartCommunication, so a reply that comes
                    // before the timer fires is still handled.
                    SearchObject.DataManager.DataFrameReceived += ReadOneByte;
                    SearchObject.DataManager.StartCommunication();

                    Timer = new System.Timers.Timer();
                    Timer.Elapsed += TimeEvent;
                    Timer.Interval = 200;
                    Timer.Enabled = true;
                }
                else throw new OperationIsNotSupportedException();
            }
            else InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
        }

        private void TimeEvent(Object source, ElapsedEventArgs e)
        {
            // The timer is detached and disposed before the plain enable frame is sent, so it
            // cannot fire again.
            Timer.Elapsed -= TimeEvent;
            Timer.Enabled = false;
            Timer.Dispose();
            Timer.Close();
            ReadOneByte();
        }

        private void ReadOneByte()
        {
            Thread.Sleep(100);
            // Setting EnableMeter makes the ReadOneByte handler treat the next reply as the one to
            // build the security code from.
            EnableMeter = true;
            MIC2500CommandBuilder df = new MIC2500CommandBuilder();
            DataFrame enableFrame = df.EnableMeter();
            SearchObject.DataManager.Send(enableFrame);
        }

        private void ReadOneByte(object sender, FetcherDataReceivedEventArgs e)
        {
            // Stops the startup timer when a reply arrives before it fires, so the enable frame is
            // not sent twice.
            Timer.Close();
            Timer.Elapsed -= TimeEvent;
            Timer.Enabled = false;
            Timer.Dispose();
            // With EnableMeter false, the reply is only logged and the plain enable frame is sent.
            // This happens when the reply came before the timer fired, or after a rejected code.
            if (!EnableMeter)
            {
                Program_Log.LogError(e.Data, "Check if MIC2500 and correct port");
                Thread.Sleep(100);
                EnableMeter = true;
                MIC2500CommandBuilder df = new MIC2500CommandBuilder();
                DataFrame enableFrame = df.EnableMeter();
                SearchObject.DataManager.Send(enableFrame);
            }
            else
            {
                Program_Log.LogError("EnableMeter");
                Thread.Sleep(100);
                SearchObject.DataManager.DataFrameReceived -= ReadOneByte;
                SearchObject.DataManager.DataFrameReceived += Enable;
                MIC2500CommandBuilder df = new MIC2500CommandBuilder();
                // The reply bytes become the input for the security code, and the next reply goes
                // to Enable.
                DataFrame enableFrame = df.EnableMeter(e.Data);
                SearchObject.DataManager.Send(enableFrame);
            }
           
        }

        private void Enable(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "SecurityCode");
            // A first byte of 0x06 means the code was accepted, and the flow moves on to asking
            // for the last cell number.
            if (e.Data[0] == 0x06)
            {
                SearchObject.DataManager.DataFrameReceived -= Enable;
                ReadConfig();
            }
            else
            {
                EnableCount++;
                if (EnableCount < 5)
                {
                    SearchObject.DataManager.DataFrameReceived -= Enable;
                    SearchObject.DataManager.DataFrameReceived += ReadOneByte;
                    EnableMeter = false;
                    // Calls the handler directly with the rejection frame. Since EnableMeter is
                    // now false, this only resends the plain enable frame, and the meter's next
                    // reply goes through the code path again.
                    ReadOneByte(sender, e);
                }
                else RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            }
        }

        private void ReadConfig()
        {
            Program_Log.LogError("ReadConfig: Cells");
            // Attached before Send so the single reply to the last-cell request is caught.
            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
            MIC2500CommandBuilder lc = new MIC2500CommandBuilder();
            DataFrame df = lc.LastCell();
            SearchObject.DataManager.Send(df);
        }

        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "Number of cells");
            SearchObject.DataManager.StopCommunication();
            // The busy flag is cleared before the event, so a ConfigRetrievingFinished handler can
            // call ReadStructure right away.
            _isOperationInProgress = false;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            ((CellsConfig)_currentReadingConfig).Range.LastCellInBank = BitConverter.ToUInt16(e.Data, 0);
            // The config now holds LastCellInBank, read with BitConverter.ToUInt16 from the first
            // two bytes of the reply; ReadStructure uses it as the upper bound of the cell loop.
            ConfigRetrievedEventArgs cre = new ConfigRetrievedEventArgs(_currentReadingConfig);
            InvokeConfigRetrievingFinished(this, cre);
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // While an abort is pending, every error is reported as Aborted. The flag is cleared
            // first, so the method calls itself only once with that type.
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            // Detaches every response handler that any flow may have attached; removing a handler
            // that is not attached has no effect on a C# event.
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= ReadOneByte;
            SearchObject.DataManager.DataFrameReceived -= Enable;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadByte;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;

            SearchObject.DataManager.StopCommunication();
            // The busy flag is cleared before OperationError is raised, so a handler can start a
            // new operation.
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
