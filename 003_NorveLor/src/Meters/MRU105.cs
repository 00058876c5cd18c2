/*
 * Reads stored measurement cells from an MRU105 meter over the shared SearchObject.DataManager
 * link, as two asynchronous operations driven by event handlers. RetrieveStructureConfig sends an
 * enable request, answers the meter's reply with a code built from it, checks a two-byte answer,
 * then asks for the last cell and reports it in a new CellsConfig. ReadStructure takes such a
 * config and requests cells one by one from first to last; each 16-byte reply is parsed into a
 * ResultSet and the next request is sent from inside the receive handler. A handler is subscribed
 * just before its request is sent and removed once its reply is complete, _isOperationInProgress
 * keeps a second operation from starting, and errors during reading go through
 * RaiseCommunicationError, which removes the handlers and stops the link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.CommunicationHandlers;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    internal class MRU105 : Meter
    {
        /// <summary>
        /// When true, RaiseCommunicationError reports Aborted instead of ConnectionLost; it is
        /// cleared when a cell read completes and whenever an error is reported.
        /// </summary>
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// In ReadStructure this is the caller's config; in RetrieveStructureConfig it is a new
        /// CellsConfig whose LastCellInBank is filled from the meter's reply.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Cell to request next; it advances after each complete reply, and reading stops once it
        /// passes endcells, so the range is inclusive (first 1, last 3 requests cells 1, 2 and 3).
        /// </summary>
        private int startcells;
        private int endcells; 
        /// <summary>
        /// ResultSets in cell order; cleared at the start of each ReadStructure and copied into the
        /// structure when reading ends.
        /// </summary>
        private List<ResultSet> result = new List<ResultSet>();
        /// <summary>
        /// Gathers the pieces of one cell reply until they add up to 16 bytes.
        /// </summary>
        private List<byte> data = new List<byte>();
        /// <summary>
        /// Gathers the reply to the code frame until it holds two bytes.
        /// </summary>
        private List<byte> EnableData = new List<byte>();
        /// <summary>
        /// False while the reply to the plain enable request is awaited, true once the code frame
        /// has been sent, so Enable knows which stage a received frame belongs to.
        /// </summary>
        private bool Enable_Meter;
        /// <summary>
        /// Counts answers other than 6 to the code frame; the third one ends the operation with
        /// ConnectionLost.
        /// </summary>
        private int Enable_Meter_Count;
        /// <summary>
        /// Counts communication errors during the enable stage, up to six.
        /// </summary>
        private int count;

        public MRU105()
            : base()
        {
            _model = MeterModel.MRU105;
        }

       /// <summary>
       /// If another operation is running this returns without raising any event. A LastCellInBank
       /// of 0 finishes at once with an empty CellsStructure and opens no communication; any memory
       /// type other than CELLS throws OperationIsNotSupportedException.
       /// </summary>
       public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model);
            if (_isOperationInProgress)
            {
                return;
            }

            _currentReadingConfig = config;

            if (config.MemoryType == MemoryStructure.MemoryType.CELLS)
            {
                InvokeOperationProgress(
                    this,
                    new OperationProgressEventArgs(0));

                if (((Structures.CellsConfig)_currentReadingConfig).Range.LastCellInBank > 0)
                {
                    startcells = ((Structures.CellsConfig)_currentReadingConfig).Range.FirstCellInBank;

                    // A first cell of 0 is requested as cell 1, so requests start at 1.
                    if (startcells == 0) { startcells++;}
                    _isOperationInProgress = true;
                    result.Clear();
                    endcells = ((Structures.CellsConfig)_currentReadingConfig).Range.LastCellInBank;

                    System.Threading.Thread.Sleep(100);

                    SearchObject.Initialize(MeterModel.MRU105);       
                    
                    SearchObject.DataManager.Timeout(3000);
                    SearchObject.DataManager.StartCommunication();
                    // Errors while cells are read end the whole read through
                    // OnCommunicationErrorOccured.
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    // Only the first request is sent here; each later one is sent by
                    // OnRetrieveReadDataFrameReceived after the previous reply is complete.
                    ReadData();
                }
                else
                {
                    _currentStructure = new Structures.CellsStructure((Structures.CellsConfig)_currentReadingConfig);
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }
            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// Sends the request for startcells, or, once it has passed endcells, closes the link and
        /// publishes the results. Progress is startcells / endcells × 100, cut to an integer: cell
        /// 5 of 20 gives 25, and the last cell gives 100 before its reply arrives.
        /// </summary>
        private void ReadData()
        {
            if (startcells <= endcells)
            {
                Program_Log.LogError("Read Data: Cells - " + startcells);
                float ProgressPercantage = ((float)startcells/(float)endcells)*100f;
                InvokeOperationProgress(
                        this,
                        new OperationProgressEventArgs((int)ProgressPercantage));
            
                // The receive handler removes itself when the reply is complete, so this
                // subscription is added once per request and never stacks.
                SearchObject.DataManager.DataFrameReceived += OnRetrieveReadDataFrameReceived;

                MRU105CommandBuilder message = new MRU105CommandBuilder();
                DataFrame command = message.GetData(startcells);
                SearchObject.DataManager.Send(command);
            }
            else
            {
                // Handlers are removed and both flags cleared before StructureReadingFinished is
                // raised, so a listener can start a new operation from that event.
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                _isMarkedForAbort = false;
                _isOperationInProgress = false;

                // The new structure is built from the config and then filled with the ResultSets
                // collected in cell order.
                _currentStructure = new Structures.CellsStructure((Structures.CellsConfig)_currentReadingConfig);
                ((Structures.CellsStructure)_currentStructure).Structure.AddRange(result);

                InvokeStructureReadingFinished(
                    this,
                    new StructureReadEventArgs(_currentStructure));
            }
        }

        /// <summary>
        /// A cell reply can arrive in several pieces; the bytes are buffered and the cell is
        /// handled only when the buffer holds exactly 16 bytes, the double-byte form of an 8-byte
        /// record.
        /// </summary>
        private void OnRetrieveReadDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            
            if (data.Count == 16)
            {
                Program_Log.LogError(data.ToArray(), "");
                // Removed before ReadData subscribes it again for the next cell.
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                MRU105Parser message = new MRU105Parser();
                result.Add(message.ParseData(data.ToArray()));

                // The next cell is requested from within this handler, so reading advances one
                // reply at a time.
                startcells++;
                
                System.Threading.Thread.Sleep(50);
                // The buffer is emptied before the next request so its reply starts from zero
                // bytes.
                data.Clear(); 
                ReadData();
            }

        }

       /// <summary>
       /// Starts the handshake that leads to reading the last cell number. It returns without any
       /// event if an operation is running, and throws for any memory type other than CELLS.
       /// </summary>
       public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model);
            structType = structureType;
            if (_isOperationInProgress)
            {
                return;
            }

            if (structureType == MemoryStructure.MemoryType.CELLS)
            {
                InvokeOperationProgress(
                    this,
                    new OperationProgressEventArgs(0));

                _currentReadingConfig = new Structures.CellsConfig(MeterModel.MRU105);
                // The enable-stage state and both retry counters are reset, so each call gets a
                // fresh set of attempts.
                Enable_Meter = false;
                EnableData.Clear();
                Enable_Meter_Count = 0;
                count = 0;
                _isOperationInProgress = true;
                SearchObject.Initialize(MeterModel.MRU105);

                SearchObject.DataManager.StartCommunication();
                SearchObject.DataManager.Timeout(3000);
                // During the enable stage, errors go to OnCommunicationEnableError, which retries
                // instead of ending the operation.
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationEnableError;
                System.Threading.Thread.Sleep(100);
                EnableMeter();

            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// Subscribes Enable and sends the fixed enable request; further attempts come from Enable
        /// and OnCommunicationEnableError.
        /// </summary>
        private void EnableMeter()
        {
            Program_Log.LogError("EnableMeter");
            SearchObject.DataManager.DataFrameReceived += Enable;

            MRU105CommandBuilder message = new MRU105CommandBuilder();
            DataFrame command = message.EnableMeter();
            SearchObject.DataManager.Send(command);
        }

        /// <summary>
        /// Handles two stages. In the first stage the meter's reply is turned into a code frame by
        /// MRU105CommandBuilder.EnableMeter(byte[]) and sent. In the second stage the answer is
        /// collected until it holds two bytes and then packed into one byte: 6 moves on to
        /// ReadConfig, and any other value retries the enable request, with the third such answer
        /// ending the operation.
        /// </summary>
        private void Enable(object sender, FetcherDataReceivedEventArgs e)
        {
            if (!Enable_Meter)
            {
                Program_Log.LogError(e.Data, "");
                Program_Log.LogError("Frame:");

                // Enable_Meter is set before the send, so the answer to the code frame reaches the
                // second stage.
                SearchObject.DataManager.DataFrameReceived -= Enable;
                MRU105CommandBuilder message = new MRU105CommandBuilder();
                DataFrame command = message.EnableMeter(e.Data);
                Enable_Meter = true;
                SearchObject.DataManager.DataFrameReceived += Enable;
                SearchObject.DataManager.Send(command);
            
            }
            else
            {
                EnableData.AddRange(e.Data);
                if (EnableData.Count == 2)
                {
                    SearchObject.DataManager.DataFrameReceived -= Enable;
                    Program_Log.LogError(e.Data, "");
                    MRU105Parser message = new MRU105Parser();
                    byte[] reply = message.ConvertToSingleByteFormat(EnableData.ToArray(), EnableData.Count);

                    if (reply[0] == 6)
                    {
                        // The enable-stage error handler is removed here; ReadConfig subscribes
                        // the general one.
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationEnableError;
                        ReadConfig();
                    }
                    else
                    {
                        // Retries happen after the first and second rejections; the third
                        // rejection raises ConnectionLost.
                        ++Enable_Meter_Count;
                        if (Enable_Meter_Count < 3)
                        {
                            Enable_Meter = false;
                            EnableData.Clear();
                            EnableMeter();
                        }
                        else
                        {
                            RaiseCommunicationError(
                                OperationErrorEventArgs.OperationErrorType.ConnectionLost);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Asks the meter for its last cell with a 2000 ms timeout; errors from here on end the
        /// operation.
        /// </summary>
        private void ReadConfig()
        {
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            Program_Log.LogError("Read Config: Cells");
            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
            MRU105CommandBuilder message = new MRU105CommandBuilder();
            DataFrame command = message.LastCell();
            SearchObject.DataManager.Timeout(2000);
            SearchObject.DataManager.Send(command);
        }

        /// <summary>
        /// The reply is handled as a single frame. Communication stops and the busy flag clears
        /// before ConfigRetrievingFinished is raised. The first two unpacked bytes are read with
        /// BitConverter.ToUInt16, in the machine's byte order, and become LastCellInBank.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data,"");
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

            _isOperationInProgress = false;
            MRU105Parser message = new MRU105Parser();
            byte[] lastCell = message.ConvertToSingleByteFormat(e.Data, e.Data.Length);
            ((Structures.CellsConfig)_currentReadingConfig).Range.LastCellInBank = BitConverter.ToUInt16(lastCell, 0);

            ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);

            InvokeConfigRetrievingFinished(
                    this,
                    args);
        }

        /// <summary>
        /// Each error in the enable stage drops the pending Enable subscription and restarts the
        /// enable request. For count 1 to 5 it retries after 100 ms; on the sixth error it gives up
        /// on enabling and goes straight to ReadConfig.
        /// </summary>
        private void OnCommunicationEnableError(object sender, FetcherCommunicationErrorEventArgs e)
        {
            // The counter is reset when a config read starts, so retries are counted per call.
            ++count;
            Program_Log.LogError("Error" + count);
            SearchObject.DataManager.DataFrameReceived -= Enable;
            if (count < 6)
            {
                Enable_Meter = false;
                EnableData.Clear();
                System.Threading.Thread.Sleep(100);
                EnableMeter();
            }
            else
            {
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationEnableError;
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                ReadConfig();
            }
        }

        /// <summary>
        /// Any error after the enable stage is reported as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(
                OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // When an abort was requested the call repeats itself with Aborted; the flag is cleared
            // first, so the repeated call goes through the else branch.
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
            }
            else
            {
                // The general error handler and all data handlers are removed, and the cell buffer
                // is cleared, so a later operation does not start with a partial reply.
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= Enable;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveReadDataFrameReceived;
                data.Clear();
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;

                // The busy flag is cleared before OperationError is raised, so a listener may
                // start a new operation.
                InvokeOperationError(
                    this,
                    new OperationErrorEventArgs(errorType));

                _isMarkedForAbort = false;
            }
        }
    }
}
