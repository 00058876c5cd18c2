/*
 * Reads a meter organised as numbered banks of cells over a serial link, one request frame at a
 * time, with each reply driving the next request. RetrieveStructureConfig asks banks 1 to 10 in
 * turn for their last cell index (ReadConfig and OnRetrieveStructureConfigDataFrameReceived call
 * each other) and then raises the config-retrieved event. ReadStructure takes such a config and
 * turns it into a flat list of banks and cell ranges. readCellsInBank and
 * OnReadBanksAndCellsStructureDataFrameReceived then request and store one cell per round trip
 * until the last bank is done and the structure is published. _isOperationInProgress keeps the two
 * operations from overlapping. The two error handlers restart the link and resend the pending
 * request, giving up through RaiseCommunicationError.
 */
using System;
using System.Collections.Generic;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System.Threading;

namespace NorveLor.Meters
{
    /// <summary>
    /// Represents the MIC5001 meter handler.
    /// </summary>
    internal class MIC5001 : Meter
    {
        #region Private Fields
        /// <summary>
        /// Config of the running operation. ReadStructure stores the caller's config here, and
        /// RetrieveStructureConfig replaces it with a fresh one whose CellRanges receive the
        /// retrieved counts.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// When true, RaiseCommunicationError reports Aborted instead of the requested error type.
        /// It is cleared at the end of a read and whenever an error is reported.
        /// </summary>
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        private int _lastAvailableBank;
        /// <summary>
        /// Static, so the error handlers of every MIC5001 instance in the process run one at a
        /// time, not just those of one instance.
        /// </summary>
        private static readonly object _syncRoot = new object();        // object for locking Serial port handler
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MIC5001"/> class.
        /// </summary>
        public MIC5001()
        {
            _model = MeterModel.MIC5001;
        }
        #endregion

        #region Public Method

        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  "+_model.ToString());

            // The timeout is applied before the busy check, so it is set even when the call is
            // ignored below.
            SearchObject.DataManager.Timeout(4000);

            // A call made while another operation runs returns silently, raising no event and
            // throwing nothing.
            if (_isOperationInProgress == false)
            {
                _isOperationInProgress = true;

                _currentReadingConfig = config;
                structType = config.MemoryType;
                // Per-read state is reset here. The ten Result lists are replaced rather than
                // cleared, so lists already handed out in a finished structure are left intact.
                List_Banks.Clear();
                List_CellsInBank.Clear();
                progress = 0;
                progressBar = 0;
                BankCount = 0;
                CellsCount = 0;
                iteratorRead = 0;
                Result0 = new List<ResultSet>();
                Result1 = new List<ResultSet>();
                Result2 = new List<ResultSet>();
                Result3 = new List<ResultSet>();
                Result4 = new List<ResultSet>();
                Result5 = new List<ResultSet>();
                Result6 = new List<ResultSet>();
                Result7 = new List<ResultSet>();
                Result8 = new List<ResultSet>();
                Result9 = new List<ResultSet>();

                // Only BANKSANDCELLS is supported. Any other type clears the busy flag and throws.
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);

                    //BANK MEM LOOP
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        // Raised once per configured range, so listeners may see several 0%
                        // reports in a row.
                        this.InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        // Ranges whose LastCellInBank is 0 or less are skipped. Range index i
                        // becomes bank number i + 1, and its first and last cells are appended as
                        // a pair. Bank k in List_Banks therefore has its first cell at
                        // List_CellsInBank[2k] and its last at [2k+1]. progress sums the last-cell
                        // values to form the progress denominator.
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i + 1);

                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;

                        }
                    }
                    // CellsCount is set one below the first cell because it is incremented before
                    // the first request. A first cell of 5 gives 4, then 5 is read. A first cell
                    // of 0 gives 0, then cell 1 is read.
                    if (List_CellsInBank.Count > 0)
                    {
                        if (List_CellsInBank[0] == 0)
                        {
                            CellsCount = List_CellsInBank[0];
                        }
                        else
                        {
                            CellsCount = List_CellsInBank[0] - 1;
                        }
                    }
                    // With no bank to read, the finished event carries a structure whose Structure
                    // list has no result lists added.
                    if (List_Banks.Count > 0)
                    {
                        // On a non-serial interface nothing is sent, and the empty structure is
                        // published at once.
                        if (SearchObject.Type == InterfaceType.SerialPort)
                        {
                            SearchObject.Initialize(MeterModel.MIC5001);
                            // The error handler stays attached for the whole read. The reply
                            // handler is attached per request inside readCellsInBank.
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorRead;
                            SearchObject.DataManager.StartCommunication();
                            // progressBar starts at 1 so the first cell already counts toward the
                            // percentage.
                            progressBar++;
                            CellsCount++;
                            readCellsInBank();


                        }
                        else
                        {
                            _isOperationInProgress = false;
                            this.InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                        }
                    }
                    else
                    {
                        _isOperationInProgress = false;
                        this.InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                        return;
                    }

                }
                else
                {
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
                }
            }
        }


        public void readCellsInBank()
        {
            // Example: two banks whose last cells are 10 and 10 give progress 20, and progressBar
            // 5 gives 25%. progress is above zero here because at least one bank with a positive
            // last cell exists.
            float percent = ((float)progressBar / (float)progress) * 100.0f;

            if (percent < 100)
            {
                this.InvokeOperationProgress(this, new OperationProgressEventArgs((int)percent));
            }
            else
            {
                this.InvokeOperationProgress(this, new OperationProgressEventArgs(100));
            }
            // While the current cell is within the current bank's last cell, that cell is
            // requested. Otherwise the read moves to the next bank, or finishes.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " +  CellsCount.ToString());
                MIC5001CommandBuilder commandBuilder_Bank = new MIC5001CommandBuilder();
                DataFrame dataframeRead_Bank = commandBuilder_Bank.ReadSelectedCellFrame(List_Banks[BankCount],CellsCount);
                if (SearchObject.Type == InterfaceType.SerialPort)
                {
                    // The reply handler detaches itself when a reply arrives, so it is attached
                    // anew for every frame sent.
                    SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                    // Clearing isRepeating lets the error handler act again for this new request.
                    isRepeating = false;
                    SearchObject.DataManager.Send(dataframeRead_Bank); 
                }
            }
            else if ((BankCount + 1) < List_Banks.Count)
            {
                // BankCount indexes List_Banks; it is not the bank number. The next bank starts at
                // its first cell, except that a first cell of 0 starts at 1. Pairs (1,4) then
                // (0,3) read cells 1 to 4 of the first bank and 1 to 3 of the second.
                BankCount++;
                if (List_CellsInBank[BankCount * 2] == 0)
                {
                    CellsCount = List_CellsInBank[BankCount * 2] + 1;
                }
                else
                {
                    CellsCount = List_CellsInBank[BankCount * 2];
                }
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                MIC5001CommandBuilder commandBuilder_Bank = new MIC5001CommandBuilder();
                DataFrame dataframeRead_Bank = commandBuilder_Bank.ReadSelectedCellFrame(List_Banks[BankCount], CellsCount);
                if (SearchObject.Type == InterfaceType.SerialPort)
                {
                    SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                    isRepeating = false;
                    SearchObject.DataManager.Send(dataframeRead_Bank);
                }

            }
            else
            {

                // All banks are done. The link is stopped and both handlers detached, then all ten
                // lists are added to the structure in bank order, empty or not. Position n
                // therefore always holds bank n + 1.
                if (SearchObject.Type == InterfaceType.SerialPort)
                {
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorRead;
                }

                ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result0);
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result1);
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result2);
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result3);
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result4);
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result5);
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result6);
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result7);
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result8);
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(Result9);
                _isMarkedForAbort = false;
                _isOperationInProgress = false;

                // The busy flag is already cleared, so a listener may start a new operation from
                // this event.
                this.InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }
        }
        /// <summary>
        /// Per-bank result lists, filled by OnReadBanksAndCellsStructureDataFrameReceived. They are
        /// replaced when a read starts, so a second read on the same instance holds only its own
        /// rows.
        /// </summary>
        private List<ResultSet> Result0 = new List<ResultSet>();
        private List<ResultSet> Result1 = new List<ResultSet>();
        private List<ResultSet> Result2 = new List<ResultSet>();
        private List<ResultSet> Result3 = new List<ResultSet>();
        private List<ResultSet> Result4 = new List<ResultSet>();
        private List<ResultSet> Result5 = new List<ResultSet>();
        private List<ResultSet> Result6 = new List<ResultSet>();
        private List<ResultSet> Result7 = new List<ResultSet>();
        private List<ResultSet> Result8 = new List<ResultSet>();
        private List<ResultSet> Result9 = new List<ResultSet>();

        /// <summary>
        /// Detaching first means each sent frame has at most one reply stored. Any later frame is
        /// ignored until readCellsInBank attaches the handler again.
        /// </summary>
        private void OnReadBanksAndCellsStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data,"");
            SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
            MIC5001Parser parser = new MIC5001Parser();

            // structType is set by RetrieveStructureConfig and ReadStructure; replies are stored
            // only when it is BANKSANDCELLS.
            if (structType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {

                // The bank number, not BankCount, picks the list: bank 1 goes to Result0 and bank
                // 10 to Result9. A bank number above 10 matches no case, and its reply is dropped
                // while reading still advances.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 2:
                        Result1.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 3:
                        Result2.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 4:
                        Result3.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 5:
                        Result4.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 6:
                        Result5.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 7:
                        Result6.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 8:
                        Result7.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 9:
                        Result8.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 10:
                        Result9.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;

                }

            }
            // Blocks the thread that raised the reply event for 150 ms before the next request is
            // sent.
            Thread.Sleep(150);
            // The error counter is reset on every good reply, so the limit of 15 applies to
            // consecutive errors on one request.
            iteratorRead = 0;
            progressBar++;
            
            // The next cell is requested from within this handler. The whole read is a chain of
            // reply events, with no loop.
            CellsCount++;
            readCellsInBank();

        }


        /// <summary>
        /// Retrieves the structure config of the device.
        /// </summary>
        /// <param name="structureType">Type of the structure.</param>
        /// <exception cref="NorveLor.Meters.Exceptions.OperationIsNotSupportedException"></exception>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            // Assigned on every call, including one ignored because an operation is running. The
            // read reply handler consults this value.
            structType = structureType;

            SearchObject.DataManager.Timeout(4000);

            if (_isOperationInProgress == false)
            {
                _isOperationInProgress = true;
                // banks is the bank number to request next, starting at 1. LastInBank collects one
                // entry per answered bank.
                banks = 1;
                LastInBank.Clear();

                SearchObject.Initialize(MeterModel.MIC5001);


                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    if (SearchObject.Type == InterfaceType.SerialPort)
                    {
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorConfig;
                        this.InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        // A new config is built for the MeterModel.MIC2510 value. Only its
                        // CellRanges' LastCellInBank values are filled from the replies.
                        _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MIC2510);
                        this.ReadConfig();
                    }
                    else
                    {
                        _isOperationInProgress = false;
                        throw new OperationIsNotSupportedException();
                    }
                }
                else
                {
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
                }
            }
        }







        ////////////////////////////////////RETRIEVE CELL STRUCTURE///////////////////////////////////


        private void ReadConfig()
        {
            Program_Log.LogError("Read Config: Bank - " + banks.ToString());
            // Bank n reports n × 10 percent, so bank 10 reports 100.
            this.InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));
            // Requests stop after bank 10. The reply handler also checks this bound before calling
            // back.
            if (banks < 11)
            {
                MIC5001CommandBuilder commandBuilder = new MIC5001CommandBuilder();
                DataFrame dataframeOpen = commandBuilder.LastSelectedCellIndex(banks);
                if (SearchObject.Type == InterfaceType.SerialPort)
                {
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                    isRepeating = false;
                    SearchObject.DataManager.Send(dataframeOpen);
                }

            }
        }

        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data,"");
            iteratorConfig = 0;
            if (SearchObject.Type == InterfaceType.SerialPort)
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            // banks is incremented before the count is stored, so LastInBank[i] belongs to bank i
            // + 1. Only the first reply byte is used, giving a count from 0 to 255.
            banks++;
            // `banks` and LastInBank are reset when a retrieval starts.
            LastInBank.Add((int)e.Data[0]);

            // After the tenth reply banks is 11, and the retrieval ends.
            if (banks < 11)
            {
                ReadConfig();
            }
            else
            {
                _isOperationInProgress = false;
                if (SearchObject.Type == InterfaceType.SerialPort)
                {
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorConfig;
                }

                // After a full pass LastInBank holds ten entries, so CellRanges needs at least
                // ten. Range i receives the count for bank i + 1.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }
                var eventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);
                this.InvokeConfigRetrievingFinished(this, eventArgs);
            }
        }



        /// <summary>
        /// The lock serialises error handling. isRepeating lets only the first error after a send
        /// through, until ReadConfig sends again and clears it.
        /// </summary>
        private void OnCommunicationErrorConfig(object sender, FetcherCommunicationErrorEventArgs e)
        {
            lock (_syncRoot)
            {
                if (isRepeating) return;
                isRepeating = true;
                Program_Log.LogError("Error Config~~!!!!!!!");

                // iteratorConfig is reset by each good reply. The 16th consecutive error ends the
                // retrieval with ConnectionLost.
                iteratorConfig++;
                if (iteratorConfig > 15)
                {
                    this.RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
                    return;
                }
                Program_Log.LogError("Error Config~~ 1");
                // The link is stopped, its buffer cleared, and the thread paused 100 ms before
                // restarting. ReadConfig then resends the same bank, because banks is unchanged.
                SearchObject.DataManager.StopCommunication();
                Program_Log.LogError("Error Config~~ 2");
                SearchObject.DataManager.Clear();
                System.Threading.Thread.Sleep(100);
                // Both handlers are removed before they are subscribed again (the reply handler by
                // ReadConfig). This keeps a single subscription each.
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorConfig;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.StartCommunication();
                Program_Log.LogError("Error Config~~ 3");
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorConfig;
                this.ReadConfig();
            }
        }
        /// <summary>
        /// Same recovery as the config handler, for reads. BankCount and CellsCount are unchanged,
        /// so readCellsInBank resends the same cell and reports progress again.
        /// </summary>
        private void OnCommunicationErrorRead(object sender, FetcherCommunicationErrorEventArgs e)
        {
            lock (_syncRoot)
            {
                if (isRepeating) return;
                isRepeating = true;
                iteratorRead++;
                Program_Log.LogError("Error Read~~!!!!!!!!!!!!!!!!!!!");
                // The 16th consecutive error without a good reply in between ends the read with
                // ConnectionLost.
                if (iteratorRead > 15)
                {
                    this.RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
                    return;
                }
                Program_Log.LogError("Error Cels: " + CellsCount.ToString() + ":  " + e.ErrorType.ToString());
                SearchObject.DataManager.StopCommunication();
                Program_Log.LogError("OnCommunicationErrorRead - 1");
                SearchObject.DataManager.Clear();
                System.Threading.Thread.Sleep(100);
                // The reply handler is detached here because readCellsInBank attaches it again
                // before sending.
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorRead;
                SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                Program_Log.LogError("OnCommunicationErrorRead - 1");
                SearchObject.DataManager.StartCommunication();
                Program_Log.LogError("OnCommunicationErrorRead - 2");
                System.Threading.Thread.Sleep(50);
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorRead;
                this.readCellsInBank();
            }
        }


        /// <summary>
        /// Raises the operation error event.
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // The flag is cleared before the recursive call, so that call takes the else branch
            // and reports Aborted.
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                this.RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
            }
            else
            {
                // Handlers of both operations are detached and the link is stopped whichever
                // operation was running. The busy flag is cleared before the error event so
                // listeners can start over.
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorConfig;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorRead;
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                this.InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                _isMarkedForAbort = false;
            }
        }



        /// <summary>
        /// Next bank number requested by the config retrieval, from 1 to 11.
        /// </summary>
        private int banks = 1;
        /// <summary>
        /// Last cell index for each bank, in bank order, filled during config retrieval.
        /// </summary>
        private List<int> LastInBank = new List<int>();
        /// <summary>
        /// Memory type of the latest ReadStructure or RetrieveStructureConfig call.
        /// </summary>
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// Position of the current bank in List_Banks, and half the index of its pair in
        /// List_CellsInBank.
        /// </summary>
        private int BankCount;
        /// <summary>
        /// Cell number currently requested in the current bank.
        /// </summary>
        private int CellsCount;
        private int count;
        /// <summary>
        /// Sum of last cells over read banks, used as the progress denominator.
        /// </summary>
        private int progress;
        /// <summary>
        /// Count of cells handled so far plus one, used as the progress numerator.
        /// </summary>
        private int progressBar;
        /// <summary>
        /// Consecutive error counts for retrieval and for reading, each reset by a good reply.
        /// </summary>
        private int iteratorConfig;
        private int iteratorRead;
        /// <summary>
        /// Set by the first error handled after a send, and cleared when the next frame is sent.
        /// </summary>
        private bool isRepeating;
        /// <summary>
        /// 1-based numbers of the banks to read, in ascending order.
        /// </summary>
        private List<int> List_Banks = new List<int>();
        /// <summary>
        /// First and last cell pairs matching List_Banks entry by entry.
        /// </summary>
        private List<int> List_CellsInBank = new List<int>();



        #endregion


    }
}
