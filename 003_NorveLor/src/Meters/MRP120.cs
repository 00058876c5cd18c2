/*
 * Drives an MRP120 meter through three event-driven exchanges on SearchObject.DataManager:
 * detection by a version frame, reading the last stored cell number, and reading every cell of a
 * range. In both reads, each step unsubscribes its own DataFrameReceived handler and subscribes
 * the next one. The fields startcells, endcells, data and result carry state between these
 * callbacks. While _isOperationInProgress is set, further ReadStructure or RetrieveStructureConfig
 * calls do nothing. Communication errors during a read end in RaiseCommunicationError, which
 * detaches the read handlers, stops communication and reports the error.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace NorveLor.Meters
{
    class MRP120 : Meter
    {
        /// <summary>
        /// One-shot 200 ms timer, used only during detection to delay the first version frame.
        /// </summary>
        Timer Timer;
        StructureConfig _currentReadingConfig;
        bool _isMarkedForAbort;
        MemoryStructure _currentStructure;
        MemoryStructure.MemoryType structType;
        /// <summary>
        /// Current and last cell numbers of a read. The range is inclusive, and startcells advances
        /// by one per received cell.
        /// </summary>
        int startcells, endcells;
        /// <summary>
        /// Results in cell order, one entry per cell read; cleared at the start of each
        /// ReadStructure.
        /// </summary>
        List<ResultSet> result = new List<ResultSet>();
        /// <summary>
        /// Accumulates partial frames until a reply reaches a complete length; the config reader
        /// and the cell reader both use it.
        /// </summary>
        List<byte> data = new List<byte>();

        public MRP120()
        {
            _model = MeterModel.MRP120;
        }

        /// <summary>
        /// Starts listening before the version frame goes out. The timer sends it after 200 ms, on
        /// a thread-pool thread, since this is a System.Timers.Timer.
        /// </summary>
        internal override void SearchForMeter()
        {
            SearchObject.Initialize(_model);
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallback;
            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;
            SearchObject.DataManager.StartCommunication();

            Timer = new Timer();
            Timer.Elapsed += OnTimedEvent;
            Timer.Interval = 200;
            Timer.Enabled = true;
        }
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            Timer.Enabled = false;
            Timer.Dispose();
            MRP200CommandBuilder commandBuilder = new MRP200CommandBuilder();
            DataFrame versionFrame = commandBuilder.VersionFrame();
            SearchObject.DataManager.Send(versionFrame);
        }
        /// <summary>
        /// Stops the timer so its delayed send does not follow a reply. A reply of exactly 18 bytes
        /// goes to the parser class named after the model, found and invoked by reflection, and a
        /// non-null result means this meter was found. Any other length causes the version frame to
        /// be resent after 50 ms, so detection continues until an 18-byte reply or a communication
        /// error arrives.
        /// </summary>
        private void SearchForMeterCallback(object sender, FetcherDataReceivedEventArgs e)
        {
            Timer.Enabled = false;
            Timer.Dispose();
            if (e.Data.Length == 18)
            {
                // Sprawdz czy to jest ta wersja miernika
                Type parserType = System.Reflection.Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + _model.ToString() + "Parser");
                object parser = Activator.CreateInstance(parserType);
                MeterBasicInformation meterBasicInformation = (MeterBasicInformation)parserType.InvokeMember("ParseVersionFrame", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, parser, new object[] { e.Data });
                SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;       // nie powinno slychac nic wiecej od miernika
                SearchObject.DataManager.StopCommunication();
                // to ten miernik
                if (meterBasicInformation != null)
                {
                    _basicInformation = meterBasicInformation;
                    InvokeSearchFinished(this, new MeterDetection.SearchFinishedEventArgs(true));
                    return;
                }
                // Nie ten
                else
                    InvokeSearchFinished(this, new MeterDetection.SearchFinishedEventArgs(false));
            }
            else if (e.Data.Length != 18)
            {
                System.Threading.Thread.Sleep(50);
                MRP200CommandBuilder commandBuilder = new MRP200CommandBuilder();
                DataFrame versionFrame = commandBuilder.VersionFrame();
                SearchObject.DataManager.Send(versionFrame);
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                InvokeSearchFinished(this, new MeterDetection.SearchFinishedEventArgs(false));
            }
        }
        /// <summary>
        /// Any error during detection reports the meter as not found, after both detection handlers
        /// are detached.
        /// </summary>
        private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
            SearchObject.DataManager.StopCommunication();
            InvokeSearchFinished(this, new MeterDetection.SearchFinishedEventArgs(false));
        }

        /// <summary>
        /// Only CELLS memory is supported; other types throw OperationIsNotSupportedException. With
        /// LastCellInBank at 0, nothing is sent and an empty CellsStructure is reported at once.
        /// Otherwise the first cell request is sent only after OnRetrieveReadByte sees the first
        /// incoming frame.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            if (!_isOperationInProgress)
            {
                _currentReadingConfig = config;
                if (config.MemoryType == MemoryStructure.MemoryType.CELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    if (((CellsConfig)_currentReadingConfig).Range.LastCellInBank > 0)
                    {
                        _isOperationInProgress = true;
                        result.Clear();
                        data.Clear();
                        startcells = ((CellsConfig)_currentReadingConfig).Range.FirstCellInBank;
                        // Cell 0 is never requested; a range starting at 0 begins at cell 1.
                        if (startcells == 0)
                            startcells++;
                        endcells = ((CellsConfig)_currentReadingConfig).Range.LastCellInBank;
                        System.Threading.Thread.Sleep(100);
                        SearchObject.Initialize(Meter.MeterModel.MRP120);
                        SearchObject.DataManager.Timeout(2000);
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        SearchObject.DataManager.DataFrameReceived += OnRetrieveReadByte;
                    }
                    else
                    {
                        _currentStructure = new CellsStructure((CellsConfig)_currentReadingConfig);
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                }
                else
                    throw new OperationIsNotSupportedException();
            }
        }
        /// <summary>
        /// The first frame after communication starts only triggers the read loop; its content is
        /// discarded.
        /// </summary>
        private void OnRetrieveReadByte(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadByte;
            System.Threading.Thread.Sleep(200);
            ReadData();

        }
        /// <summary>
        /// Requests one cell per call and is re-entered from the reply handler, so the whole range
        /// runs as a chain of callbacks. Progress is the truncated percentage of startcells over
        /// endcells; cell 3 of 8 gives 37.5 and reports 37. Once startcells passes endcells, the
        /// collected results become the finished CellsStructure.
        /// </summary>
        private void ReadData()
        {

            if (startcells <= endcells)
            {
                Program_Log.LogError("Read Data: Cells - " + startcells.ToString());

                System.Threading.Thread.Sleep(150);
                float progress = ((float)startcells / (float)endcells) * 100;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)progress));

                // Subscribed here and removed by the reply handler before it calls back, so each
                // request has exactly one listener.
                SearchObject.DataManager.DataFrameReceived += OnRetrieveReadDataFrameReceived;

                MRP120CommandBuilder commandBuilder = new MRP120CommandBuilder();
                DataFrame frame = commandBuilder.GetData(startcells);
                SearchObject.DataManager.Send(frame);
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                _isMarkedForAbort = false;
                _isOperationInProgress = false;
                _currentStructure = new CellsStructure((CellsConfig)_currentReadingConfig); ;
                ((CellsStructure)_currentStructure).Structure.AddRange(result);
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }
        }

        /// <summary>
        /// Appends frames until a reply is complete. A reply longer than three bytes that starts
        /// with two 0xFF bytes records an empty ResultSet, and a 16-byte reply is parsed by
        /// MRP120Parser. Either way the cell number advances and the next cell is requested. The
        /// 0xFF test is checked first, so it wins over the length test.
        /// </summary>
        private void OnRetrieveReadDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);

            // At most one '?' is removed per received frame, and only when it is the first
            // buffered byte.
            if (data[0] == '?')
                data.RemoveAt(0);

            if ((data.Count > 3) && (data[0]) == 255 && (data[1] == 255))
            {
                Program_Log.LogError(data.ToArray(), "");
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                result.Add(new ResultSet());
                data.Clear();
                System.Threading.Thread.Sleep(150);
                startcells++;
                ReadData();
            }
            else if (data.Count == 16)
            {
                Program_Log.LogError(data.ToArray(), "");
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                MRP120Parser parser = new MRP120Parser();
                result.Add(parser.ParseData(data.ToArray()));
                System.Threading.Thread.Sleep(150);
                data.Clear();
                startcells++;
                ReadData();
            }
        }

        /// <summary>
        /// Creates a fresh CELLS config and starts communication. ReadOneByte sends the LastCell
        /// request once the first frame arrives, and ReadConfig fills in the count.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.CELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    _currentReadingConfig = new CellsConfig(MeterModel.MRP120);
                    _isOperationInProgress = true;

                    SearchObject.Initialize(MeterModel.MRP120);
                    SearchObject.DataManager.Timeout(4000);
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived += ReadOneByte;
                    SearchObject.DataManager.StartCommunication();
                }
                else
                    throw new OperationIsNotSupportedException();
            }
        }

        private void ReadOneByte(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError("Read Config: Cells");
            SearchObject.DataManager.DataFrameReceived -= ReadOneByte;
            SearchObject.DataManager.DataFrameReceived += ReadConfig;
            System.Threading.Thread.Sleep(200);
            MRP120CommandBuilder commandBuilder = new MRP120CommandBuilder();
            DataFrame frame2 = commandBuilder.LastCell();
            SearchObject.DataManager.Send(frame2);
            data = new List<byte>();
        }

        /// <summary>
        /// Completes only when exactly four bytes have accumulated. BitConverter.ToUInt16 reads the
        /// last cell number from the first two bytes in the machine's byte order, so on a
        /// little-endian machine 0x10 0x00 gives 16.
        /// </summary>
        private void ReadConfig(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);

            if (data[0] == '?')
                data.RemoveAt(0);

            if (data.Count == 4)
            {
                Program_Log.LogError(data.ToArray(), "");
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= ReadConfig;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                ((CellsConfig)_currentReadingConfig).Range.LastCellInBank = BitConverter.ToUInt16(data.ToArray(), 0);
                data.Clear();
                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);
            }
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e) =>
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // On abort the error is raised again as Aborted; the flag is cleared before that
            // nested call, so it runs the teardown below.
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            // Removes every handler either read may have attached. Removing a handler that is not
            // attached has no effect, so the same teardown serves both the config read and the
            // cell read.
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= ReadOneByte;
            SearchObject.DataManager.DataFrameReceived -= ReadConfig;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadByte;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
