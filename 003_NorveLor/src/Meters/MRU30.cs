/*
 * Reads an MRU30 meter through two request-reply chains over SearchObject.DataManager.
 * RetrieveStructureConfig asks each of ten banks for its last cell number and writes the answers
 * into a BanksAndCellsConfig. ReadStructure takes such a config, selects the banks whose last cell
 * is above zero and requests every cell of those banks one at a time. In each chain one frame is
 * sent and a handler subscribed; the handler unsubscribes itself and sends the next request, so
 * control recurses send, receive, send until the last reply raises the finished event.
 * _isOperationInProgress keeps either chain from starting while one runs, and
 * RaiseCommunicationError tears down whichever is active.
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
    class MRU30:Meter
    {
        /// <summary>
        /// Config being filled by RetrieveStructureConfig; its CellRanges receive the last cell
        /// numbers once all ten bank replies are in.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// When set, RaiseCommunicationError reports Aborted instead of the error it was given; it
        /// is reset after each reported error and at the end of a content read.
        /// </summary>
        private bool _isMarkedForAbort;
        /// <summary>
        /// Structure filled by ReadStructure and handed out through InvokeStructureReadingFinished,
        /// even when no bank was selected.
        /// </summary>
        private MemoryStructure _currentStructure;
        MemoryStructure.MemoryType structType;

        #region custom_functions
        /// <summary>
        /// Bank numbers (CellRanges indices) with a last cell above zero, in config order;
        /// BankCount indexes this list.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat pairs for the selected banks: entry 2k is the first cell and 2k+1 the last cell of
        /// List_Banks[k]. For example, banks 1 and 3 with ranges 0..12 and 4..7 give [0, 12, 4, 7].
        /// </summary>
        List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// Bytes of the reply to the current cell request; GetData resets it before each request
        /// and each received chunk is appended.
        /// </summary>
        List<byte> data = new List<byte>();

        /// <summary>
        /// One result list per bank number 0 to 9, each getting one entry per cell read from that
        /// bank; they are appended to the structure in this order.
        /// </summary>
        List<ResultSet> Result0 = new List<ResultSet>();
        List<ResultSet> Result1 = new List<ResultSet>();
        List<ResultSet> Result2 = new List<ResultSet>();
        List<ResultSet> Result3 = new List<ResultSet>();
        List<ResultSet> Result4 = new List<ResultSet>();
        List<ResultSet> Result5 = new List<ResultSet>();
        List<ResultSet> Result6 = new List<ResultSet>();
        List<ResultSet> Result7 = new List<ResultSet>();
        List<ResultSet> Result8 = new List<ResultSet>();
        List<ResultSet> Result9 = new List<ResultSet>();
        /// <summary>
        /// First reply byte of each queried bank, in bank order, collected by the config chain.
        /// </summary>
        List<int> LastInBank = new List<int>();
        /// <summary>
        /// Sum of LastCellInBank over the selected banks, the denominator of the reported
        /// percentage.
        /// </summary>
        int progress;
        /// <summary>
        /// Index into List_Banks of the bank being read, not the bank number itself.
        /// </summary>
        int BankCount;
        /// <summary>
        /// Cell number of the current request; GetData increments it before use, so it starts one
        /// below the first cell to read.
        /// </summary>
        int CellsCount;
        int progressBar;
        /// <summary>
        /// Number of banks already queried by the config chain, 0 to 10, which is also the bank
        /// number of the next query.
        /// </summary>
        int banks;


        public MRU30() {
            _model = MeterModel.MRU30;
        }
        #endregion


        /// <summary>
        /// Starts a content read only for a BANKSANDCELLS config when nothing else is running;
        /// otherwise it returns without raising any event. All read state is reset so a previous
        /// read cannot leak into this one.
        /// </summary>
        public override void ReadStructure(StructureConfig config) {
            try
            {
                Program_Log.LogError("Meter model:  " + _model.ToString());
                if (!_isOperationInProgress && (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS))
                {
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    List_Banks.Clear();
                    List_CellsInBank.Clear();
                    // New lists rather than Clear, so lists already added to an earlier structure
                    // keep their contents.
                    Result0 = new List<ResultSet>(); Result1 = new List<ResultSet>(); Result2 = new List<ResultSet>(); Result3 = new List<ResultSet>(); Result4 = new List<ResultSet>();
                    Result5 = new List<ResultSet>(); Result6 = new List<ResultSet>(); Result7 = new List<ResultSet>(); Result8 = new List<ResultSet>(); Result9 = new List<ResultSet>();
                    progress = 0; progressBar = 0; BankCount = 0; CellsCount = 0;

                    for (var i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        // Only ranges with a last cell above zero are read, and their index i
                        // becomes the bank number sent to the meter.
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        }

                        // CellsCount comes from the first selected bank's first cell so that
                        // GetData's increment lands on it, with a first cell of 0 read as cell 1:
                        // first cell 0 gives 0 and a request for cell 1, first cell 5 gives 4 and
                        // then 5.
                        if (List_CellsInBank.Count != 0)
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
                    }

                    // Communication starts only when a bank is selected; with none, the empty
                    // structure is reported as finished at once.
                    if (List_Banks.Count != 0)
                    {
                        _isOperationInProgress = true;

                        SearchObject.Initialize(MeterModel.MRU30);
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        SearchObject.DataManager.StartCommunication();
                        GetData();
                    }
                    else
                    {
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during setup is reported as a lost connection, which also stops
                // communication.
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            }
        }


        /// <summary>
        /// Sends the request for the next cell, moves to the next selected bank when the current
        /// one is done, or finishes the read when no bank is left. It runs once from ReadStructure
        /// and then after each complete reply, issuing at most one request per call.
        /// </summary>
        void GetData(){
            try
            {
                data = new List<byte>();

                // Percent before this request, e.g. progressBar 5 of progress 20 gives 25;
                // progress is above zero here because only banks with a last cell above zero are
                // selected.
                float percent = ((float)progressBar / (float)progress) * 100;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)percent));
                progressBar++;
                CellsCount += 1;


                MRU30CommandBuilder builder = new MRU30CommandBuilder();
                // The current bank's last cell sits at index 2*BankCount+1 and the range is
                // inclusive, so a bank 4..7 is requested for cells 4, 5, 6 and 7.
                if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
                {
                    System.Threading.Thread.Sleep(500);
                    Program_Log.LogError("(1) Read Data : Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                    DataFrame dataFrame = builder.GetDate(List_Banks[BankCount], CellsCount); // pošiljanje
                    // The handler is attached once per request and detaches itself once the
                    // full reply has been received, so a frame is never handled twice.
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                    SearchObject.DataManager.Send(dataFrame);


                }else if (BankCount + 1 < List_Banks.Count)
                {
                    // Moving to the next bank sets CellsCount straight to its first cell (1 when
                    // that is 0) and requests it at once; the next call increments from there.
                    BankCount += 1;
                    Program_Log.LogError("Read next bank : " + List_Banks[BankCount]);
                    if (List_CellsInBank[(BankCount * 2)] == 0)
                    {
                        CellsCount = List_CellsInBank[(BankCount * 2)] + 1;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[(BankCount * 2)];
                    }
                    Program_Log.LogError("(2)Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                    DataFrame dataFrame = builder.GetDate(List_Banks[BankCount], CellsCount); // pošiljanje
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                    SearchObject.DataManager.Send(dataFrame);
                }
                else {
                    Program_Log.LogError("(3)Koniec");
                    // With no bank left, communication stops, both handlers are removed and the
                    // ten per-bank lists are appended in bank order 0 to 9, unread banks
                    // contributing empty lists.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;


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
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }

            }catch (Exception ex)
            {
                Program_Log.LogError("(4)Exception:" + ex.Message);
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            }
        }


        /// <summary>
        /// Collects reply chunks for the current cell request until exactly 264 bytes have arrived,
        /// then stores one result for the current bank and calls GetData for the next request.
        /// Chunks that leave the total below 264 only append.
        /// </summary>
        private void OnRetrieveContentCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            try
            {
                SearchObject.DataManager.Clear();
                data.AddRange(e.Data);
                Program_Log.LogInfo("Data count: " + data.Count + "/" + 264);


                Program_Log.LogError(e.Data, "");
  
                if (data.Count == 264) {
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                    // && binds tighter than ||, so a reply matches when its first three bytes
                    // equal the first pattern or its last two bytes equal the second; a match
                    // stores an empty ResultSet so the bank's list still gets one entry for this
                    // cell.
                    if (data[0] == 0xff && data[1] == 0xf0 && data[2] == 0x1e || data[262]==0x35 && data[263] == 0x5f)
                    {
                        Program_Log.LogInfo("a");
                        int bank = List_Banks[BankCount];
                        // A bank number outside 0 to 9 matches no case and the reply is dropped,
                        // though the chain still continues.
                        switch (bank)
                        {
                            case 0:
                                Result0.Add(new ResultSet());
                                break;
                            case 1:
                                Result1.Add(new ResultSet());
                                break;
                            case 2:
                                Result2.Add(new ResultSet());
                                break;
                            case 3:
                                Result3.Add(new ResultSet());
                                break;
                            case 4:
                                Result4.Add(new ResultSet());
                                break;
                            case 5:
                                Result5.Add(new ResultSet());
                                break;
                            case 6:
                                Result6.Add(new ResultSet());
                                break;
                            case 7:
                                Result7.Add(new ResultSet());
                                break;
                            case 8:
                                Result8.Add(new ResultSet());
                                break;
                            case 9:
                                Result9.Add(new ResultSet());
                                break;

                        }



                        Program_Log.LogInfo("aa");
                    }
                    else
                    {
                        Program_Log.LogInfo("b");
                        // Any other reply is parsed from the full 264-byte buffer together with
                        // the meter model.
                        MRU30Parser parser = new MRU30Parser();
                        int bank = List_Banks[BankCount];
                        switch (bank)
                        {
                            case 0:
                                Result0.Add(parser.ParseDate(data.ToArray(),_model));
                                break;
                            case 1:
                                Result1.Add(parser.ParseDate(data.ToArray(), _model));
                                break;
                            case 2:
                                Result2.Add(parser.ParseDate(data.ToArray(), _model));
                                break;
                            case 3:
                                Result3.Add(parser.ParseDate(data.ToArray(), _model));
                                break;
                            case 4:
                                Result4.Add(parser.ParseDate(data.ToArray(), _model));
                                break;
                            case 5:
                                Result5.Add(parser.ParseDate(data.ToArray(), _model));
                                break;
                            case 6:
                                Result6.Add(parser.ParseDate(data.ToArray(), _model));
                                break;
                            case 7:
                                Result7.Add(parser.ParseDate(data.ToArray(), _model));
                                break;
                            case 8:
                                Result8.Add(parser.ParseDate(data.ToArray(), _model));
                                break;
                            case 9:
                                Result9.Add(parser.ParseDate(data.ToArray(), _model));
                                break;
                        }


                        Program_Log.LogInfo("bb");
                    }
                    // The next request is sent within this handler's call, after a 100 ms pause.
                    System.Threading.Thread.Sleep(100);
                    Program_Log.LogInfo("->GetData");
                    GetData();
                    Program_Log.LogInfo("GetData->");
                }

            }
            catch (Exception ex)
            {
                // Exceptions are only logged: when one occurs before the GetData call, no error
                // event is raised and the read stops without reporting completion.
                Program_Log.LogInfo("Exception: " + ex.Message);
            }
            Program_Log.LogInfo("Exit");
        }

        /// <summary>
        /// Starts the config chain when nothing is running. The in-progress flag is set before the
        /// type check, and for any type other than BANKSANDCELLS it is cleared again with no event
        /// raised.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            if (!_isOperationInProgress)
            {
                _isOperationInProgress = true;
                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MRU30);
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                SearchObject.Initialize(MeterModel.MRU30);
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                SearchObject.DataManager.StartCommunication();
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    banks = 0;
                    LastInBank.Clear();
                    ReadConfig();
                }
                else
                {
                    _isOperationInProgress = false;
                }
            }
        }
        /// <summary>
        /// Queries bank number banks while it is below 10, reporting (banks+1)*10 percent, e.g. 10
        /// for bank 0 and 100 for bank 9.
        /// </summary>
        private void ReadConfig()
        {
            if(banks < 10)
            {
                Program_Log.LogError("Read Config: Bank - " + banks);
                InvokeOperationProgress(this, new OperationProgressEventArgs((banks + 1)*10));
                MRU30CommandBuilder builder = new MRU30CommandBuilder();
                DataFrame dataFrame = builder.LastInBankFrame(banks);
                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.Send(dataFrame);
            }
        }

        /// <summary>
        /// Takes the first byte of a config reply as that bank's last cell, then queries the next
        /// bank or, after the tenth, finishes the chain. It does not wait for a byte count; the
        /// first chunk received is used.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError("Config");
            Program_Log.LogError(e.Data, "");
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            banks += 1;
            // As a byte the stored last cell is 0 to 255, and a 0 later leaves the bank out of
            // ReadStructure.
            LastInBank.Add(e.Data[0]);
            if(banks < 10)
            {
                System.Threading.Thread.Sleep(10);
                ReadConfig();
            }
            else
            {
                _isOperationInProgress = false;
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                // Bank i's value goes to CellRanges[i], so the config needs at least ten ranges;
                // this is the LastCellInBank that ReadStructure uses to select banks.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }
                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(this._currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);
            }
        }


        /// <summary>
        /// Every communication error from the data manager is reported as a lost connection.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            try
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Tears down whichever chain is running: removes all three handlers, stops communication,
        /// clears the in-progress flag and raises OperationError. Exceptions during teardown are
        /// swallowed.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            try
            {
                // A pending abort turns any error into Aborted; the flag is cleared first so the
                // recursive call does the teardown once with Aborted.
                if (_isMarkedForAbort)
                {
                    _isMarkedForAbort = false;
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                    return;
                }

                // Removing a handler that is not subscribed has no effect on a C# event, so all
                // three can be removed whichever chain was active.
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;

                SearchObject.DataManager.StopCommunication();

                _isOperationInProgress = false;
                InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                // Any pending abort was already cleared before the Aborted call above.
                _isMarkedForAbort = false;
            }
            catch (Exception ex)
            {

            }
        }
    }
}
