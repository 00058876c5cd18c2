/*
 * Downloads the cell memory of a meter through SearchObject.DataManager, using event handlers that
 * each remove themselves and send the next command. RetrieveStructureConfig opens communication,
 * performs a two-frame enable handshake with up to three attempts, then reads the last cell number
 * into a new CellsConfig. ReadStructure walks from the first to the last cell of a given config,
 * one request per cell, turning each 16-byte reply into a ResultSet. _isOperationInProgress keeps
 * the two operations from overlapping, and each ends with a finished or error event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    class MRU103 : Meter
    {
        /// <summary>
        /// Turns the next communication error into an Aborted report; it is reset when a download
        /// finishes or an error is raised.
        /// </summary>
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// Holds the config between steps: the config read fills its LastCellInBank, and a download
        /// replaces it with the config passed in.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// The inclusive cell range still to read; startcells moves up by one after every complete
        /// reply.
        /// </summary>
        private int startcells, endcells;
        /// <summary>
        /// False while waiting for the reply to the first enable frame, true while waiting for the
        /// reply to the second.
        /// </summary>
        private bool Enable_Meter = false;
        /// <summary>
        /// Number of second enable replies that were not ACK; reset at the start of each config
        /// read.
        /// </summary>
        private int Enable_Meter_Count = 0;
        /// <summary>
        /// Cleared when a new cell download starts, so each ReadStructure returns only its own
        /// results.
        /// </summary>
        List<ResultSet> result = new List<ResultSet>();
        /// <summary>
        /// Partial reply buffer; a cell reply counts only once it totals 16 bytes.
        /// </summary>
        List<byte> data = new List<byte>();
        public MRU103()
        {
            _model = MeterModel.MRU103;
        }
        /// <summary>
        /// Ignored while an operation runs. A config whose LastCellInBank is not positive is
        /// answered at once with an empty CellsStructure; memory types other than CELLS throw.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model);
            if (!_isOperationInProgress)
            {

                _currentReadingConfig = config;
                if (config.MemoryType == MemoryStructure.MemoryType.CELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    if (((CellsConfig)_currentReadingConfig).Range.LastCellInBank > 0)
                    {
                        startcells = ((CellsConfig)_currentReadingConfig).Range.FirstCellInBank;
                        // Requests begin at cell 1, so a FirstCellInBank of 0 is raised; a range
                        // of 0..3 reads cells 1, 2 and 3.
                        if (startcells == 0)
                        {
                            startcells++;
                        }
                        endcells = ((CellsConfig)_currentReadingConfig).Range.LastCellInBank;
                        _isOperationInProgress = true;
                        System.Threading.Thread.Sleep(100);
                        SearchObject.Initialize(MeterModel.MRU103);
                        SearchObject.DataManager.Timeout(3000);
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        result.Clear();
                        ReadData();
                        return;
                    }

                    _currentStructure = new CellsStructure(((CellsConfig)_currentReadingConfig));
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));

                }
                else
                {
                    throw new Exceptions.OperationIsNotSupportedException();
                }
            }

        }
        /// <summary>
        /// Sends one data request per call until the cursor passes endcells, then ends the
        /// operation and hands the results to InvokeStructureReadingFinished. The progress value
        /// truncates startcells * 100 / endcells, so cell 2 of 3 gives 66.
        /// </summary>
        private void ReadData()
        {
            if (startcells <= endcells)
            {
                Program_Log.LogError("Read Data: Cells - " + startcells);
                float percent = ((float)startcells / (float)endcells) * 100;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)percent));
                SearchObject.DataManager.DataFrameReceived += OnRetrieveReadDataFrameReceived;
                MRU105CommandBuilder cb = new MRU105CommandBuilder();

                DataFrame cmd = cb.GetData(startcells);

                SearchObject.DataManager.Send(cmd);

            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                _isMarkedForAbort = false;
                _isOperationInProgress = false;

                _currentStructure = new CellsStructure(((CellsConfig)_currentReadingConfig));
                ((CellsStructure)_currentStructure).Structure.AddRange(result);
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }
        }
        /// <summary>
        /// Bytes pile up across events. At exactly 16 the handler detaches, parses the cell, moves
        /// the cursor and clears the buffer, and ReadData either asks for the next cell or
        /// finishes. Sleeping 50 ms delays that next request.
        /// </summary>
        void OnRetrieveReadDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            if (data.Count == 16)
            {
                Program_Log.LogError(data.ToArray());
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                MRU105Parser p = new MRU105Parser();
                result.Add(p.ParseData(data.ToArray()));
                startcells++;
                System.Threading.Thread.Sleep(50);
                data.Clear();
                ReadData();
            }

        }

        /// <summary>
        /// Builds a new CellsConfig and clears the handshake state left by any previous run before
        /// sending the first enable frame. Does nothing while another operation runs; only
        /// otherwise do non-CELLS types throw.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model);
            structType = structureType;
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.CELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    _currentReadingConfig = new CellsConfig(MeterModel.MRU103);
                    _isOperationInProgress = true;
                    SearchObject.Initialize(MeterModel.MRU103);
                    SearchObject.DataManager.StartCommunication();
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    Enable_Meter = false;
                    Enable_Meter_Count = 0;
                    EnableMeter();
                }
                else
                {
                    throw new Exceptions.OperationIsNotSupportedException();
                }
            }
        }

        void EnableMeter()
        {
            Program_Log.LogError("EnableMeter");
            SearchObject.DataManager.DataFrameReceived += Enable;

            MRU105CommandBuilder cb = new MRU105CommandBuilder();
            DataFrame cmd = cb.EnableMeter();

            SearchObject.DataManager.Send(cmd);
        } 
        /// <summary>
        /// Replies alternate between the two handshake stages. A first-stage reply is passed back
        /// inside the second enable frame. A second-stage reply is decoded and its first byte
        /// checked for ACK, which leads to ReadConfig. Without ACK, attempts restart until the
        /// third failure, which raises ConnectionLost.
        /// </summary>
        void Enable(object sender, FetcherDataReceivedEventArgs e)
        {
            // Detached first so repeated replies cannot stack subscriptions; the branches
            // re-attach it only when they expect more.
            SearchObject.DataManager.DataFrameReceived -= Enable;
            MRU105Parser p = new MRU105Parser();
            if (!Enable_Meter)
            {
                SearchObject.DataManager.DataFrameReceived += Enable;
                MRU105CommandBuilder cb = new MRU105CommandBuilder();
                DataFrame cmd = cb.EnableMeter(e.Data);
                Enable_Meter = true;
                SearchObject.DataManager.Send(cmd);
            }
            else
            {
                Program_Log.LogError(e.Data);
                byte[] res = p.ConvertToSingleByteFormat(e.Data, e.Data.Length);
                if (res[0] == (byte)ResponseControlCodes.ACK)
                {
                    ReadConfig();
                }
                else
                {
                    Enable_Meter_Count = Enable_Meter_Count + 1;
                    if (Enable_Meter_Count < 3)
                    {
                        Enable_Meter = false;
                        EnableMeter();
                    }
                    else
                    {
                        RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);

                    }
                }
            }
        }

        void ReadConfig()
        {
            Program_Log.LogError("Read Config: Cells");
            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
            MRU105CommandBuilder cb = new MRU105CommandBuilder();
            DataFrame cmd = cb.LastCell();

            SearchObject.DataManager.Timeout(2000);
            SearchObject.DataManager.Send(cmd);
        }
        /// <summary>
        /// Completes the config read on its first reply: decoded bytes 0 and 1 form LastCellInBank
        /// as a UInt16 in the machine's byte order. The raw reply therefore needs at least four
        /// bytes, or BitConverter throws.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, NorveLor.CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            _isOperationInProgress = false;
            MRU105Parser parser = new MRU105Parser();
            var mem = parser.ConvertToSingleByteFormat(e.Data, e.Data.Length);
            ((CellsConfig)_currentReadingConfig).Range.LastCellInBank = BitConverter.ToUInt16(mem, 0);

            ConfigRetrievedEventArgs ee = new ConfigRetrievedEventArgs(_currentReadingConfig);
            InvokeConfigRetrievingFinished(this, ee);
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Tears down any operation: every subscribed handler is removed, communication stops and
        /// OperationError is raised with the given type. If an abort is pending, the flag is
        /// cleared first and the method recurses once with Aborted, so that type is reported
        /// instead.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            //abort read
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            //trigger stop reading on data transmitter
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= Enable;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
            SearchObject.DataManager.StopCommunication();
            // Drops a partly received cell reply so a later download starts with an empty buffer.
            data.Clear();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
