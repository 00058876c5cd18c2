/*
 * Drives an MRP200 meter through SearchObject.DataManager as a chain of request and reply steps.
 * In most steps a handler is subscribed to DataFrameReceived, a frame from MRP200CommandBuilder is
 * sent, and the handler unsubscribes itself before starting the next step. A search sends a
 * version request and parses an 18-byte reply. Config retrieval runs an enable handshake and then
 * asks for the last stored cell. A structure read requests each cell in turn and collects one
 * ResultSet per cell. _isOperationInProgress keeps ReadStructure and RetrieveStructureConfig from
 * starting while one of them runs, and errors end in RaiseCommunicationError, which unsubscribes
 * handlers, stops communication and reports.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.MeterDetection;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Timers;

namespace NorveLor.Meters
{
    class MRP200 : Meter
    {
        /// <summary>
        /// Delays the first request of a search or config retrieval by 200 ms; a new instance is
        /// made per operation and disposed both by its Elapsed handler and by the first reply
        /// handler.
        /// </summary>
        private System.Timers.Timer Timer;
        private StructureConfig _currentReadingConfig;
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        /// <summary>
        /// Per-cell results of the current read, in request order; cleared when a read starts and
        /// copied into the finished CellsStructure.
        /// </summary>
        List<ResultSet> result = new List<ResultSet>();
        MemoryStructure.MemoryType structType;
        /// <summary>
        /// startcells is the next cell to request and advances after each reply; the read ends once
        /// it passes endcells.
        /// </summary>
        private int startcells;
        private int endcells;
        private int banks;
        /// <summary>
        /// Records whether the plain enable frame has already been sent, so ReadOneByte knows
        /// whether an incoming frame answers it; EnableCount counts failed enable checks.
        /// </summary>
        private bool EnableMeter;
        private int EnableCount;

        public MRP200()
        {
            _model = MeterModel.MRP200;
        }

        /// <summary>
        /// Searches for meter.
        /// Method sends command to meter to retrieve meter basic information, and compares the result with regular expression format.
        /// </summary>
        internal override void SearchForMeter()
        {
            SearchObject.Initialize(_model);

            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallback;
            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;

            SearchObject.DataManager.StartCommunication();
            SearchObject.DataManager.Timeout(2000);
            // The version request is not sent here but from OnTimedEvent, 200 ms after
            // communication starts.
            Timer = new System.Timers.Timer();
            Timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            Timer.Interval = 200;
            Timer.Enabled = true;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // System.Timers.Timer repeats by default, so it is disabled first to send only once;
            // Elapsed runs on a thread-pool thread, so the Send happens off the caller's thread.
            Timer.Enabled = false;
            Timer.Dispose();
            System.Threading.Thread.Sleep(50);
            MRP200CommandBuilder mrp120CommandBuilder = new MRP200CommandBuilder();
            DataFrame searchDataFrame = mrp120CommandBuilder.VersionFrame();
            SearchObject.DataManager.Send(searchDataFrame);
        }

        private void SearchForMeterCallback(object sender, FetcherDataReceivedEventArgs e)
        {
            // A reply can arrive before the timer fired, so the timer is stopped here as well.
            Timer.Enabled = false;
            Timer.Dispose();
            // Only an 18-byte reply, the same length given to VersionFrame's DataFrame, is parsed;
            // any other frame resends the version request after 50 ms, so polling goes on until a
            // matching reply or a communication error.
            if (e.Data.Length == 18)
            {
                Type type;
                object obj;
                // The parser is located by name from the model, so for MRP200 the class
                // NorveLor.Meters.MRP200Parser must exist and have a public ParseVersionFrame.
                type = Assembly.GetExecutingAssembly().GetType(String.Format("NorveLor.Meters.{0}Parser", _model.ToString()));
                obj = Activator.CreateInstance(type);
                MeterBasicInformation basicInformation = (MeterBasicInformation)type.InvokeMember("ParseVersionFrame",
                                       BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
                                            null,
                                            obj,
                                            new object[] { e.Data });

                SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
                SearchObject.DataManager.StopCommunication();

                // A null parse result is reported as an unsuccessful search.
                if (basicInformation != null)
                {
                    _basicInformation = basicInformation;
                    InvokeSearchFinished(this, new SearchFinishedEventArgs(true));
                }
                else InvokeSearchFinished(this, new SearchFinishedEventArgs(false));
            }
            else
            {
                System.Threading.Thread.Sleep(50);
                MRP200CommandBuilder mrp120CommandBuilder = new MRP200CommandBuilder();
                DataFrame searchDataFrame = mrp120CommandBuilder.VersionFrame();
                SearchObject.DataManager.Send(searchDataFrame);
            }
        }

        private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
            SearchObject.DataManager.StopCommunication();
            InvokeSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            // While another operation runs, the call returns without acting or throwing; otherwise
            // only CELLS is accepted and any other type throws OperationIsNotSupportedException.
            if (!_isOperationInProgress)
            {
                _currentReadingConfig = config;
                if (config.MemoryType == MemoryStructure.MemoryType.CELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                    // A LastCellInBank of 0 skips communication and finishes at once with a
                    // CellsStructure built from the config and no read results.
                    if (((CellsConfig)_currentReadingConfig).Range.LastCellInBank > 0)
                    {
                        startcells = ((CellsConfig)_currentReadingConfig).Range.FirstCellInBank;

                        // A first cell of 0 is treated as 1, so cell 0 is never requested.
                        if (startcells == 0)
                            startcells++;

                        endcells = ((CellsConfig)_currentReadingConfig).Range.LastCellInBank;
                        _isOperationInProgress = true;
                        result.Clear();
                        System.Threading.Thread.Sleep(100);
                        SearchObject.Initialize(Meter.MeterModel.MRP200);
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.Timeout(2000);
                        // Only the error handler is attached here; ReadData attaches the data
                        // handler anew for each request.
                        SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

                        ReadData();
                        return;
                    }
                    _currentStructure = new CellsStructure((CellsConfig)_currentReadingConfig);
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }
                else
                    throw new OperationIsNotSupportedException();
                return;
            }
        }

        private void OnRetrieveReadByte(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadByte;
            ReadData();
        }

        private void ReadData()
        {
            if (startcells <= endcells)
            {
                Program_Log.LogError("Read Config: Cells - " + startcells.ToString());
                System.Threading.Thread.Sleep(150);
                // Casting to float before dividing avoids integer division: cell 3 of 12 reports
                // 25 percent, and the last cell reports 100 before its reply arrives.
                float cell = (float) startcells/ endcells * 100;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int) cell));

                // The handler is attached per request and detached in
                // OnRetrieveReadDataFrameReceived, so one request is outstanding at a time and
                // each reply advances the cursor once.
                SearchObject.DataManager.DataFrameReceived += OnRetrieveReadDataFrameReceived;
                MRP200CommandBuilder mrp200CommandBuilder = new MRP200CommandBuilder();
                DataFrame readDataFrame = mrp200CommandBuilder.GetData(startcells);
                SearchObject.DataManager.Send(readDataFrame);
                return;
            }
            // Past the last cell: detach handlers, clear both flags and hand all collected results
            // over in a single StructureReadingFinished event.
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            _isMarkedForAbort = false;
            _isOperationInProgress = false;
            _currentStructure = new CellsStructure((CellsConfig)_currentReadingConfig);
            ((CellsStructure)_currentStructure).Structure.AddRange(result);
            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
        }

        private void OnRetrieveReadDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            NorveLor.Program_Log.LogError(e.Data, "");
            // Bytes 4 and 5 both 0xFF are treated as an empty cell, yet an empty ResultSet is
            // still added so list positions stay aligned with cell order; replies need at least
            // six bytes for this check.
            if (e.Data[4] == 0xFF && e.Data[5] == 0xFF)
            {
                result.Add(new ResultSet());
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                MRP200Parser parser = new MRP200Parser();
                result.Add(parser.ParseData(e.Data));
            }
            // ReadData is called from inside the reply handler, so the whole read runs as a chain
            // of handler calls on whatever thread raises DataFrameReceived.
            startcells++;
            ReadData();
        }

        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            // structType is stored even when the call is ignored because an operation is running.
            structType = structureType;
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.CELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    _currentReadingConfig = new CellsConfig(Meter.MeterModel.MRP200);
                    EnableCount = 0;

                    _isOperationInProgress = true;

                    SearchObject.Initialize(Meter.MeterModel.MRP200);
                    SearchObject.DataManager.StartCommunication();
                    SearchObject.DataManager.Timeout(4000);

                    SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

                    // Attached before the timer starts, so a frame that arrives during the 200 ms
                    // delay also reaches ReadOneByte, which then stops the timer.
                    SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(ReadOneByte);

                    Timer = new System.Timers.Timer();
                    Timer.Elapsed += new ElapsedEventHandler(TimeEvent);
                    Timer.Interval = 200;
                    Timer.Enabled = true;

                }
                else
                    throw new OperationIsNotSupportedException();
                return;
            }
        }

        private void TimeEvent(Object source, ElapsedEventArgs e)
        {
            // Unhooks and disposes the timer so the handshake's first enable request is sent once,
            // after the delay.
            Timer.Elapsed -= new ElapsedEventHandler(TimeEvent);
            Timer.Enabled = false;
            Timer.Dispose();
            Timer.Close();
            ReadOneByte();
        }

        /// <summary>
        /// Sends the plain enable frame and sets EnableMeter, so the next received frame is treated
        /// as its reply.
        /// </summary>
        private void ReadOneByte()
        {
            System.Threading.Thread.Sleep(100);
            EnableMeter = true;
            MRP200CommandBuilder mrp200CommandBuilder = new MRP200CommandBuilder();
            DataFrame enableDataFrame = mrp200CommandBuilder.EnableMeter();
            SearchObject.DataManager.Send(enableDataFrame);
        }

        private void ReadOneByte(object sender, FetcherDataReceivedEventArgs e)
        {
            Timer.Close();
            Timer.Elapsed -= new ElapsedEventHandler(TimeEvent);
            Timer.Enabled = false;
            Timer.Dispose();
            // A frame arriving while no enable frame has been sent is logged and answered with the
            // plain enable frame instead of being parsed.
            if (!EnableMeter)
            {
                NorveLor.Program_Log.LogError(e.Data, "");
                System.Threading.Thread.Sleep(100);
                EnableMeter = true;
                MRP200CommandBuilder mrp200CommandBuilder = new MRP200CommandBuilder();
                DataFrame enableDataFrame = mrp200CommandBuilder.EnableMeter();
                SearchObject.DataManager.Send(enableDataFrame);
                return;
            }
            Program_Log.LogError("EnableMeter");
            System.Threading.Thread.Sleep(100);
            SearchObject.DataManager.DataFrameReceived -= ReadOneByte;
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(Enable);
            MRP200CommandBuilder mrp200CommandBuilder1 = new MRP200CommandBuilder();
            // Second handshake step: MRP200Parser.EnableMeter derives response bytes from the
            // meter's reply, they go to EnableMeter(byte[]) without a CRC added here, and the next
            // reply is routed to Enable.
            MRP200Parser parser = new MRP200Parser();
            byte[] data = parser.EnableMeter(e.Data);
            DataFrame enableDataFrame1 = mrp200CommandBuilder1.EnableMeter(data);
            SearchObject.DataManager.Send(enableDataFrame1);
        }

        private void Enable(object sender, FetcherDataReceivedEventArgs e)
        {
            NorveLor.Program_Log.LogError(e.Data, "");

            MRP200Parser parser = new MRP200Parser();
            // A passing check moves on to ReadConfig; a failing one restarts the handshake by
            // calling ReadOneByte directly with EnableMeter false, which sends the plain enable
            // frame again.
            if (parser.CheckEnableMeter(e.Data))
            {
                SearchObject.DataManager.DataFrameReceived -= Enable;
                ReadConfig();
            }
            else
            {
                EnableCount++;
                // EnableCount is reset to 0 per retrieval, so the fifth failed check ends the
                // operation with ConnectionLost: one first attempt plus four retries.
                if (EnableCount < 5)
                {
                    SearchObject.DataManager.DataFrameReceived -= Enable;
                    SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(ReadOneByte);
                    EnableMeter = false;
                    ReadOneByte(sender, e);
                }
                else
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            }
        }

        private void ReadConfig()
        {
            Program_Log.LogError("Read Config: Cells");
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveStructureConfigDataFrameReceived);
            MRP200CommandBuilder mrp200CommandBuilder = new MRP200CommandBuilder();
            DataFrame readDataFrame = mrp200CommandBuilder.LastCell();
            SearchObject.DataManager.Send(readDataFrame);
        }

        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            NorveLor.Program_Log.LogError(e.Data, "");
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            ((CellsConfig)_currentReadingConfig).Range.LastCellInBank = BitConverter.ToUInt16(e.Data, 0);
            ConfigRetrievedEventArgs configRetrievedEventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);
            InvokeConfigRetrievingFinished(this, configRetrievedEventArgs);
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // An abort request turns any error into Aborted. The flag is cleared before the
            // recursive call, so that call runs the teardown below.
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            // The handlers below are detached and communication stopped before reporting, so the
            // error event is raised with _isOperationInProgress already cleared.
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= ReadOneByte;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadByte;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            // Any pending abort was already cleared before the Aborted call above.
            _isMarkedForAbort = false;
        }
    }
}
