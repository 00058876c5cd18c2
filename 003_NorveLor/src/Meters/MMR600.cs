/*
 * Drives an MMR600 meter through two asynchronous request/reply sequences over
 * SearchObject.DataManager. RetrieveStructureConfig sends an enable command, then asks banks 1 to
 * 10 in turn for their last cell number and copies the answers into a BanksAndCellsConfig.
 * ReadStructure takes such a config and lists the banks that hold cells. GetData and
 * ReceivedMesType then alternate, one request per cell, filing each parsed reply into a per-bank
 * list until every listed bank is done. Each step attaches its reply handler just before sending
 * and detaches it once the reply is handled, so the chain only advances on received data. All
 * progress lives in instance fields, so only one operation runs at a time, guarded by
 * _isOperationInProgress.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Meters.MMR;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Timers;

namespace NorveLor.Meters
{
    internal class MMR600 : Meter
    {
        #region Private members
        private System.Timers.Timer Timer; 
        /// <summary>
        /// Config filled by RetrieveStructureConfig; ReadConfig writes the last-cell numbers into
        /// its CellRanges once bank 10 has answered.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// When true, the next reported communication error is raised as Aborted instead of its own
        /// type; it is cleared when a read finishes or an error is reported.
        /// </summary>
        private bool _isMarkedForAbort;
        /// <summary>
        /// Structure built by ReadStructure; GetData adds the ten per-bank result lists to it
        /// before reporting it.
        /// </summary>
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// progress is the sum of LastCellInBank over the selected banks and serves as the 100%
        /// mark. progressBar counts GetData calls. BankCount indexes List_Banks. CellsCount is the
        /// cell number of the current request. enable_count counts resent enable commands.
        /// </summary>
        private int progress = 0,BankCount = 0, CellsCount = 0,progressBar = 0, enable_count = 0;
        /// <summary>
        /// Bank numbers (1-based index into CellRanges) whose LastCellInBank is above zero, in
        /// config order.
        /// </summary>
        private System.Collections.Generic.List<int> List_Banks = new System.Collections.Generic.List<int>();
        /// <summary>
        /// First and last cell of each bank in List_Banks, stored as flat pairs: the bank at index
        /// k has its first cell at 2k and its last at 2k+1. With ranges (0,4) and (3,7) selected,
        /// the list is 0,4,3,7.
        /// </summary>
        private System.Collections.Generic.List<int> List_CellsInBank = new System.Collections.Generic.List<int>();
        /// <summary>
        /// Result0 to Result9 collect the readings of bank numbers 1 to 10 in turn. All ten are
        /// appended to the structure in this order, so a bank that was not read leaves an empty
        /// list in its slot.
        /// </summary>
        private System.Collections.Generic.List<ResultSet> Result0 = new System.Collections.Generic.List<ResultSet>();
        private System.Collections.Generic.List<ResultSet> Result1 = new System.Collections.Generic.List<ResultSet>();
        private System.Collections.Generic.List<ResultSet> Result2 = new System.Collections.Generic.List<ResultSet>();
        private System.Collections.Generic.List<ResultSet> Result3 = new System.Collections.Generic.List<ResultSet>();
        private System.Collections.Generic.List<ResultSet> Result4 = new System.Collections.Generic.List<ResultSet>();
        private System.Collections.Generic.List<ResultSet> Result5 = new System.Collections.Generic.List<ResultSet>();
        private System.Collections.Generic.List<ResultSet> Result6 = new System.Collections.Generic.List<ResultSet>();
        private System.Collections.Generic.List<ResultSet> Result7 = new System.Collections.Generic.List<ResultSet>();
        private System.Collections.Generic.List<ResultSet> Result8 = new System.Collections.Generic.List<ResultSet>();
        private System.Collections.Generic.List<ResultSet> Result9 = new System.Collections.Generic.List<ResultSet>();
        /// <summary>
        /// Reply bytes gathered across DataFrameReceived events, since one reply may arrive in
        /// several pieces; cleared after each complete reply.
        /// </summary>
        private System.Collections.Generic.List<byte> data = new System.Collections.Generic.List<byte>();
        /// <summary>
        /// Next bank number to ask for its last cell during a config read, running 1 to 10.
        /// </summary>
        private int bank = 1;
        /// <summary>
        /// Last-cell numbers received during a config read, one per bank in bank order.
        /// </summary>
        private System.Collections.Generic.List<int> LastInBank = new System.Collections.Generic.List<int>();
        #endregion
        #region Public methods
        public MMR600()
        {
            _model = MeterModel.MMR600;
        }
        #endregion
        /// <summary>
        /// Starts reading the stored cells described by config; it returns at once and reports the
        /// result later through the structure-finished event. The call is ignored while another
        /// operation runs. A config that is not banks-and-cells, or one with no bank holding cells,
        /// is reported as finished without contacting the meter; in the first case
        /// _currentStructure is reported as it already stands.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            if (!_isOperationInProgress)
            {
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    // Per-read state is reset before the banks are scanned, and the ten result
                    // lists are replaced with new ones.
                    List_Banks.Clear();
                    List_CellsInBank.Clear();
                    data.Clear();
                    progress = 0; BankCount = 0; CellsCount = 0; progressBar = 0;
                    Result0 = new System.Collections.Generic.List<ResultSet>();
                    Result1 = new System.Collections.Generic.List<ResultSet>();
                    Result2 = new System.Collections.Generic.List<ResultSet>();
                    Result3 = new System.Collections.Generic.List<ResultSet>();
                    Result4 = new System.Collections.Generic.List<ResultSet>();
                    Result5 = new System.Collections.Generic.List<ResultSet>();
                    Result6 = new System.Collections.Generic.List<ResultSet>();
                    Result7 = new System.Collections.Generic.List<ResultSet>();
                    Result8 = new System.Collections.Generic.List<ResultSet>();
                    Result9 = new System.Collections.Generic.List<ResultSet>();

                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        // Only banks whose LastCellInBank is above zero are read, and the bank
                        // number sent is the 1-based position in CellRanges.
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i + 1);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            // Each selected bank adds its last cell number to the total that
                            // GetData treats as 100%.
                            progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        }
                        // CellsCount ends one below the first bank's first cell, or at 0 when that
                        // cell is 0, because GetData increments it before sending. A first cell of
                        // 5 gives 4, so cell 5 is requested first; a first cell of 0 starts at
                        // cell 1.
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
                    if (List_Banks.Count != 0)
                    {
                        // The error handler is attached before communication starts, and a 50 ms
                        // pause precedes the first request, which GetData sends.
                        _isOperationInProgress = true;
                        SearchObject.Initialize(MeterModel.MMR600);
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        SearchObject.DataManager.StartCommunication();
                        System.Threading.Thread.Sleep(50);
                        GetData();
                    }
                    else
                    {
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                }
                else
                {
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));

                }
            }
        }
        /// <summary>
        /// Sends the next cell request, or moves to the next bank once the current one is past its
        /// last cell. After the last bank it stops communication, detaches the handlers and reports
        /// the finished structure. It is called once from ReadStructure, then from ReceivedMesType
        /// after each complete reply.
        /// </summary>
        private void GetData ()
        {
            // Progress is the number of requests so far over the progress total: 5 of 20 gives
            // 25%.
            float PB=(float)progressBar/(float)progress* 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)PB));
            progressBar++;
            CellsCount++;
            // The current bank's last cell sits at 2·BankCount+1 in List_CellsInBank.
            if (CellsCount <= List_CellsInBank[BankCount* 2 + 1])
            {
                Program_Log.LogError("Read Data: Bank - "+ List_Banks[BankCount].ToString()+" Cells - "+ CellsCount.ToString());
                // The reply handler is attached for this request only; ReceivedMesType detaches it
                // when the reply is complete.
                SearchObject.DataManager.DataFrameReceived += ReceivedMesType;
                MMR600CommandBuilder CO = new MMR600CommandBuilder();
                DataFrame DataCommand = CO.GetData(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(DataCommand);
            }
            else
            {
                if ((BankCount + 1) < List_Banks.Count)
                {
                    BankCount++;
                    // On entering a new bank, its first cell is requested directly, without the
                    // increment. A first cell of 3 sends cell 3 and a first cell of 0 sends cell
                    // 1; the next GetData call then moves on to 4 or 2.
                    if (List_CellsInBank[BankCount * 2] == 0)
                    {
                        CellsCount = List_CellsInBank[BankCount * 2] + 1;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[BankCount * 2];
                    }
                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                    SearchObject.DataManager.DataFrameReceived += ReceivedMesType;
                    MMR600CommandBuilder CO = new MMR600CommandBuilder();
                    DataFrame DataCommand = CO.GetData(List_Banks[BankCount], CellsCount);
                    SearchObject.DataManager.Send(DataCommand);
                }
                else
                {
                    // All ten lists go into the structure, bank 1 first. The operation flags are
                    // cleared before the finished event, so ReadStructure accepts a new read from
                    // inside that event's handler.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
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
            }
        }

        /// <summary>
        /// Collects reply bytes for the current cell request. An 18-byte reply is parsed by
        /// MMR600Parser and filed under the current bank. A 3-byte reply whose first byte is 255
        /// files an empty ResultSet, so the cell still takes a slot. Any other count waits for more
        /// bytes. Either complete case detaches this handler, waits 20 ms, clears the buffer and
        /// calls GetData for the next request.
        /// </summary>
        private void ReceivedMesType(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            if (data.Count == 18)
            {
                Program_Log.LogError(data.ToArray(), "");
                MMR600Parser data_info = new MMR600Parser();
                // List_Banks[BankCount] is the bank number: bank 1 goes to Result0 and bank 10 to
                // Result9, while other numbers match no case and store nothing.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(data_info.ParseData(data.ToArray()));
                        break;
                    case 2:
                        Result1.Add(data_info.ParseData(data.ToArray()));
                        break;
                    case 3:
                        Result2.Add(data_info.ParseData(data.ToArray()));
                        break;
                    case 4:
                        Result3.Add(data_info.ParseData(data.ToArray()));
                        break;
                    case 5:
                        Result4.Add(data_info.ParseData(data.ToArray()));
                        break;
                    case 6:
                        Result5.Add(data_info.ParseData(data.ToArray()));
                        break;
                    case 7:
                        Result6.Add(data_info.ParseData(data.ToArray()));
                        break;
                    case 8:
                        Result7.Add(data_info.ParseData(data.ToArray()));
                        break;
                    case 9:
                        Result8.Add(data_info.ParseData(data.ToArray()));
                        break;
                    case 10:
                        Result9.Add(data_info.ParseData(data.ToArray()));
                        break;
                }
                SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
                System.Threading.Thread.Sleep(20);
                data.Clear();
                GetData();
            }
            else if (data.Count == 3 && data[0]== 255)
            {
                Program_Log.LogError(data.ToArray(), "");
                SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(new ResultSet());
                        break;
                    case 2:
                        Result1.Add(new ResultSet());
                        break;
                    case 3:
                        Result2.Add(new ResultSet());
                        break;
                    case 4:
                        Result3.Add(new ResultSet());
                        break;
                    case 5:
                        Result4.Add(new ResultSet());
                        break;
                    case 6:
                        Result5.Add(new ResultSet());
                        break;
                    case 7:
                        Result6.Add(new ResultSet());
                        break;
                    case 8:
                        Result7.Add(new ResultSet());
                        break;
                    case 9:
                        Result8.Add(new ResultSet());
                        break;
                    case 10:
                        Result9.Add(new ResultSet());
                        break;
                }
                System.Threading.Thread.Sleep(20);
                data.Clear();
                GetData();
            }
        }

        /// <summary>
        /// Starts reading the meter's bank layout by sending the enable command. EnableMeter,
        /// ReadConfig and ReceivedConfigBanks carry on from the replies until
        /// InvokeConfigRetrievingFinished delivers a BanksAndCellsConfig. Throws
        /// OperationIsNotSupportedException for any other memory type, or while another operation
        /// runs.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MMR600);
                    // Config-read state is reset: bank numbering restarts at 1, the collected
                    // answers are emptied and the retry counter returns to 0.
                    bank = 1;
                    LastInBank.Clear();
                    enable_count = 0;
                    _isOperationInProgress = true;
                    Program_Log.LogError("EnableMeter");
                    SearchObject.Initialize(MeterModel.MMR600);
                    SearchObject.DataManager.StartCommunication();
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    // EnableMeter is attached before the command is sent, so the first reply
                    // reaches it.
                    SearchObject.DataManager.DataFrameReceived += EnableMeter;
                    MMR600CommandBuilder CO = new MMR600CommandBuilder();
                    SearchObject.DataManager.Send(CO.EnableMeter());
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// Handles the reply to the enable command. A first byte of 6 moves on to the bank queries.
        /// Otherwise the command is resent while enable_count is below 3, which allows one first
        /// attempt plus three resends; after that a ConnectionLost error ends the operation.
        /// </summary>
        private void EnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            SearchObject.DataManager.DataFrameReceived -= EnableMeter;
            if(e.Data[0]==6)
            {
                ReadConfig();
            }
            else if(enable_count<3)
            {
                enable_count++;
                SearchObject.DataManager.DataFrameReceived += EnableMeter;
                MMR600CommandBuilder CO = new MMR600CommandBuilder();
                SearchObject.DataManager.Send(CO.EnableMeter());
            }
            else
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            }
        }
        private void ReadConfig()
        {
            // Banks 1 to 10 are queried one at a time, and progress reports 10% per bank, reaching
            // 100% with bank 10.
            if (bank < 11)
            {
                Program_Log.LogError("Read Config: Bank - " + bank.ToString());
                InvokeOperationProgress(this, new OperationProgressEventArgs(bank * 10));
                SearchObject.DataManager.DataFrameReceived += ReceivedConfigBanks;
                MMR600CommandBuilder CO = new MMR600CommandBuilder();
                DataFrame DataCommand = CO.LastInBank(bank);
                SearchObject.DataManager.Send(DataCommand);
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                // LastInBank[i] goes to CellRanges[i], so the answer for bank i+1 sets the i-th
                // range.
                for (int i = 0; i < LastInBank.Count;i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }
                ConfigRetrievedEventArgs e = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, e);
            }
        }

        /// <summary>
        /// Takes the first reply byte as the last cell of the bank just queried, so values run 0 to
        /// 255, then moves on to the next bank.
        /// </summary>
        private void ReceivedConfigBanks(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
            LastInBank.Add(e.Data[0]);
            bank++;
            ReadConfig();
        }

        /// <summary>
        /// Any transport error is reported as ConnectionLost, or as Aborted when an abort is
        /// marked.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// When an abort has been requested, the call reissues itself as Aborted. The flag is
        /// cleared first, so the nested call runs the cleanup below.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
            }
            else
            {
                // One cleanup serves both operations: all four reply handlers are detached,
                // whichever one is attached.
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
                SearchObject.DataManager.DataFrameReceived -= EnableMeter;
                SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                _isMarkedForAbort = false;
            }
        }
    }
}
