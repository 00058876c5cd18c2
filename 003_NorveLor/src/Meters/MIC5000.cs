/*
 * Talks to a MIC-5000 meter through SearchObject.DataManager: it first reads how many cells the
 * meter holds, then reads the stored cells one at a time. RetrieveStructureConfig starts
 * communication and sends a last-cell request. The reply handler decodes the highest cell number
 * into a new CellsConfig and raises the config-finished event. ReadStructure takes such a config,
 * and ReadData then sends one cell request per step. OnRetrieveReadDataFrameReceived gathers reply
 * bytes into a full record, parses it into wyniki, advances startcells and calls ReadData again
 * until the range is used up and the structure-finished event fires. _isOperationInProgress blocks
 * overlapping operations, and failures and aborts end in RaiseCommunicationError, which detaches
 * handlers and stops communication.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Meters.MIC;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System.Collections.Generic;
using System.Threading;
using System.Timers;

namespace NorveLor.Meters
{
    class MIC5000 : Meter
    {
        /// <summary>
        /// Config for the running operation; the config reply handler replaces it with a fresh
        /// CellsConfig, and ReadData builds the final CellsStructure from it.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Set by AbortOperation; read at the start of each ReadData step and in
        /// RaiseCommunicationError, and cleared when a read finishes or fails.
        /// </summary>
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// Static, so every instance shares it; the handlers below stop, close and dispose it
        /// whenever they fire.
        /// </summary>
        static System.Timers.Timer aTimer;
        /// <summary>
        /// Next cell number to request; it advances by one after each completed reply until it
        /// passes endcells, the inclusive last cell.
        /// </summary>
        private int startcells;
        private int endcells;
        /// <summary>
        /// Reply bytes for the current cell, gathered across several DataFrameReceived events;
        /// emptied after each complete reply and on error.
        /// </summary>
        private List<byte> data = new List<byte>();
        /// <summary>
        /// One ResultSet per cell in request order, including an empty set for each cell that
        /// answered with the short 0xFF reply.
        /// </summary>
        private List<ResultSet> wyniki = new List<ResultSet>();

        public MIC5000()
        {
            _model = MeterModel.MIC5000;
        }

        /// <summary>
        /// Returns without doing anything if an operation is already running. With LastCellInBank
        /// of 0 it finishes at once with an empty CellsStructure and never opens communication.
        /// Otherwise it blocks the calling thread for about 4.1 s before sending the first request.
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
                        startcells = ((CellsConfig)_currentReadingConfig).Range.FirstCellInBank;
                        // Cell 0 is moved up to 1, so a range of 0..5 reads cells 1..5 and reports
                        // five results.
                        if (startcells == 0) startcells++;
                        endcells = ((CellsConfig)_currentReadingConfig).Range.LastCellInBank;
                        _isOperationInProgress = true;
                        _isMarkedForAbort = false;
                        wyniki = new List<ResultSet>();
                        Thread.Sleep(100);
                        SearchObject.Initialize(MeterModel.MIC5000);
                        SearchObject.DataManager.StartCommunication();
                        // Attached on every read and detached again when the read finishes or
                        // fails, so a repeated ReadStructure does not stack error handlers.
                        SearchObject.DataManager.CommunicationErrorOccured +=
                                                   OnCommunicationErrorOccured;
                        SearchObject.DataManager.Timeout(2000);
                        Thread.Sleep(4000);
                        ReadData();
                        return;
                    }
                    _currentStructure = new CellsStructure((CellsConfig)_currentReadingConfig);
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    return;
                }
                // Reached only for a non-CELLS type while idle; during a running operation the
                // call is ignored instead.
                throw new OperationIsNotSupportedException();
            }
        }
        /// <summary>
        /// When the timer expires, detaches the timer and OnRetrieve254Read, then continues with
        /// ReadData for the current startcells.
        /// </summary>
        private void aTimer_ElapsedRead(object sender, ElapsedEventArgs e)
        {
            aTimer.Enabled = false;
            aTimer.Elapsed -= aTimer_ElapsedRead;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieve254Read;
            aTimer.Close();
            aTimer.Dispose();
            aTimer.Enabled = false;
            ReadData();
        }
        /// <summary>
        /// Restarts communication and attaches OnRetrieve254Read, so the next incoming frame goes
        /// through that handler into ReadData.
        /// </summary>
        private void Read()
        {
            Thread.Sleep(150);
            SearchObject.Initialize(MeterModel.MIC5000);
            SearchObject.DataManager.StartCommunication();
            SearchObject.DataManager.DataFrameReceived += OnRetrieve254Read;
            SearchObject.DataManager.CommunicationErrorOccured +=
                                       OnCommunicationErrorOccured;
        }
        /// <summary>
        /// Any incoming frame stops and disposes the shared timer, detaches this handler and moves
        /// on to ReadData.
        /// </summary>
        private void OnRetrieve254Read(object sender,
                                   FetcherDataReceivedEventArgs e)
        {

            aTimer.Enabled = false;
            aTimer.Elapsed -= aTimer_Elapsed;

            aTimer.Close();
            aTimer.Dispose();
            SearchObject.DataManager.DataFrameReceived -= OnRetrieve254Read;
            ReadData();
        }
        /// <summary>
        /// One step of the cell loop: each call either sends a request for startcells or, once
        /// startcells passes endcells, ends the read; the reply handler calls it again after each
        /// cell.
        /// </summary>
        private void ReadData()
        {
            if (_isMarkedForAbort)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            if (startcells <= endcells)
            {
                Program_Log.LogError("Read Data: Cells - " + startcells.ToString());

                // Progress is taken before the reply arrives, e.g. cell 3 of 12 gives 3 / 12 × 100
                // = 25 %, and the last cell already reports 100 %.
                float progress = ((float)startcells / (float)endcells) * 100;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)progress));

                // The handler is attached before Send so a fast reply is not lost; it detaches
                // itself before calling back here, which keeps one subscription live at a time.
                SearchObject.DataManager.DataFrameReceived += OnRetrieveReadDataFrameReceived;
                MIC5000CommandBuilder data = new MIC5000CommandBuilder();
                DataFrame _DataFrame = data.GetData(startcells);
                SearchObject.DataManager.Send(_DataFrame);
            }
            else
            {
                // All cells are done: stop communication, detach handlers, clear the flags, then
                // hand over a fresh CellsStructure holding wyniki in cell order.
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -=
                                         OnCommunicationErrorOccured;
                _isMarkedForAbort = false;
                _isOperationInProgress = false;
                _currentStructure = new CellsStructure((CellsConfig)_currentReadingConfig);
                ((CellsStructure)_currentStructure).Structure.AddRange(wyniki);
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }
        }
        /// <summary>
        /// Replies can arrive split over several events, so the bytes are gathered in data until a
        /// full record or the short 0xFF reply is present. Any other count waits for the next
        /// chunk.
        /// </summary>
        private void OnRetrieveReadDataFrameReceived(object sender,
                                                   FetcherDataReceivedEventArgs e)
        {

            Program_Log.LogError(e.Data, "");
            if (data.Count == 0)
            {
                var danelist = new List<byte>(e.Data);
                // Only the first chunk of a reply is checked: a leading byte above 0x02 other than
                // 0xFF is dropped. So 0x10 is dropped, while 0x01 and 0xFF are kept.
                if (danelist[0] > 0x02 && danelist[0] != 0xFF)
                {
                    danelist.RemoveAt(0);
                    data.AddRange(danelist);
                }
                else
                    data.AddRange(e.Data);
            }
            else
                data.AddRange(e.Data);
            if (data.Count == 40)
            {
                Program_Log.LogError(data.ToArray(), "");
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                var datap = new MIC5000Parser();
                wyniki.Add(datap.parseData(data, startcells));
                // Advanced only after parsing, because parseData receives the number of the cell
                // being decoded.
                startcells++;
                data = new List<byte>();
                Thread.Sleep(50);
                ReadData();
            }
            else if (data.Count == 3 && data[0] == 0xff)
            {
                Program_Log.LogError(data.ToArray(), "");

                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                startcells++;
                wyniki.Add(new ResultSet());
                data = new List<byte>();
                Thread.Sleep(50);
                ReadData();
            }
        }

        /// <summary>
        /// structType is stored even when the call is ignored because an operation is running.
        /// Communication is stopped before SearchObject is initialised again, and
        /// _isOperationInProgress stays set until the config reply or an error clears it.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());

            structType = structureType;
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.CELLS)
                {
                    SearchObject.DataManager.StopCommunication();
                    _isOperationInProgress = true;
                    SearchObject.Initialize(MeterModel.MIC5000);
                    SearchObject.DataManager.StartCommunication();
                    SearchObject.DataManager.CommunicationErrorOccured
                                               += OnCommunicationErrorOccured;
                    Thread.Sleep(500);
                    ReadConfig();
                    return;
                }
                throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// On timer expiry, detaches the timer and OnRetrieve254, then sends the last-cell request
        /// again through ReadConfig.
        /// </summary>
        private void aTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            aTimer.Enabled = false;
            aTimer.Elapsed -= aTimer_Elapsed;

            SearchObject.DataManager.DataFrameReceived -= OnRetrieve254;

            aTimer.Close();
            aTimer.Dispose();
            ReadConfig();
        }
        /// <summary>
        /// Same request as ReadConfig, sent once a frame arrives, after the shared timer has been
        /// stopped and disposed.
        /// </summary>
        private void OnRetrieve254(object sender, FetcherDataReceivedEventArgs e)
        {
            aTimer.Enabled = false;
            aTimer.Elapsed -= aTimer_Elapsed;
            aTimer.Close();
            aTimer.Dispose();

            Program_Log.LogError("Read Config: Cells");
            SearchObject.DataManager.DataFrameReceived -= OnRetrieve254;
            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
            MIC5000CommandBuilder data = new MIC5000CommandBuilder();
            DataFrame _DataFrame = data.GetLastCell();
            SearchObject.DataManager.Send(_DataFrame);
        }

        /// <summary>
        /// Removes OnRetrieve254 before attaching the config handler so the reply reaches only
        /// OnRetrieveStructureConfigDataFrameReceived.
        /// </summary>
        private void ReadConfig()
        {
            Program_Log.LogError("Read Config: Cells");
            SearchObject.DataManager.DataFrameReceived -= OnRetrieve254;
            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
            MIC5000CommandBuilder data = new MIC5000CommandBuilder();
            DataFrame _DataFrame = data.GetLastCell();
            SearchObject.DataManager.Send(_DataFrame);
        }

        /// <summary>
        /// The first frame after the request ends the operation. It stops communication, clears the
        /// flags and detaches all config handlers before decoding.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender,
                                                              FetcherDataReceivedEventArgs e)
        {

            Program_Log.LogError(e.Data, "");
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieve254;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -=
                                     OnCommunicationErrorOccured;
            _currentReadingConfig = new CellsConfig(MeterModel.MIC5000);
            ((CellsConfig)_currentReadingConfig).Range.LastCellInBank = System.BitConverter.ToUInt16(e.Data, 0);
            // A value above 999 is read again from bytes 1–2, e.g. bytes AA 0C 00 give 0x0CAA =
            // 3242 first, then 0x000C = 12.
            if (((CellsConfig)_currentReadingConfig).Range.LastCellInBank > 999)
                ((CellsConfig)_currentReadingConfig).Range.LastCellInBank = System.BitConverter.ToUInt16(e.Data, 1);
            ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
            InvokeConfigRetrievingFinished(this, args);
        }

        /// <summary>
        /// Only sets the flag. A cell read stops at its next ReadData step with Aborted, and the
        /// config retrieval path never reads the flag.
        /// </summary>
        public override void AbortOperation()
        {
            _isMarkedForAbort = true;
        }

        /// <summary>
        /// Every transport error is reported as ConnectionLost, or as Aborted when an abort is
        /// pending.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender,
                                                 FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// If an abort is pending, it calls itself once with Aborted so listeners see the abort
        /// instead of the transport error. It then detaches every handler this class attaches,
        /// stops communication and drops any partial reply bytes, so the next read starts clean.
        /// The abort flag is cleared only after the error event has been raised.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort && errorType != OperationErrorEventArgs.OperationErrorType.Aborted)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieve254;
            SearchObject.DataManager.CommunicationErrorOccured -=
                                     OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieve254Read;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -=
                                      OnCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            data = new List<byte>();
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
