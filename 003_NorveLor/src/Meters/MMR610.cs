/*
 * Drives the meter over SearchObject.DataManager as two separate asynchronous jobs. Each job is a
 * chain of steps that send one request and wait for one reply. RetrieveStructureConfig sends an
 * enable command, retrying on a bad reply, then asks banks 1 to 10 in turn for their last cell and
 * writes those numbers into a BanksAndCellsConfig. ReadStructure takes such a config and lists the
 * banks that have cells; GetData and ReceivedMesType then alternate, each reply being parsed into
 * its bank's list and triggering the next request. _isOperationInProgress keeps a second job from
 * starting, and RaiseCommunicationError detaches every reply handler and stops communication when
 * a job fails.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Meters.MMR;
using NorveLor.Structures.Base;
using NorveLor.Structures;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Timers;

namespace NorveLor.Meters
{
    class MMR610 : Meter
    {
        private Timer Timer;
        /// <summary>
        /// Total used for the progress percentage: the sum of LastCellInBank over the banks being
        /// read, so a bank with cells 3 to 5 adds 5.
        /// </summary>
        private int progress;
        /// <summary>
        /// Index into List_Banks of the bank now being read, not the bank number itself.
        /// </summary>
        private int BankCount;
        /// <summary>
        /// Cell number last requested in the current bank; GetData increments it before use, so it
        /// is set one below the first cell to read.
        /// </summary>
        private int CellsCount;
        /// <summary>
        /// Count of GetData calls so far; divided by progress to give the reported percentage.
        /// </summary>
        private int progressBar;
        /// <summary>
        /// Number of enable resends after the first attempt; EnableMeter stops resending once it
        /// reaches 3.
        /// </summary>
        private int enable_count;
        /// <summary>
        /// Bank numbers (1-based) whose LastCellInBank is above 0, in config order.
        /// </summary>
        private List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat pairs, one pair per entry of List_Banks: index 2k is the first cell and 2k+1 the
        /// last cell of bank List_Banks[k].
        /// </summary>
        private List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// One list per bank number, Result0 for bank 1 through Result9 for bank 10, added to the
        /// structure in that order when reading ends.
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
        /// Reply bytes gathered across DataFrameReceived events until a full reply is recognised.
        /// </summary>
        private List<Byte> data = new List<Byte>();
       /// <summary>
       /// Next bank number, 1 to 10, to query while retrieving the config.
       /// </summary>
       private int bank = 1; 
       /// <summary>
       /// Last cell per bank from the config replies; index i belongs to bank i+1.
       /// </summary>
       private List<int> LastInBank = new List<int>();
        private StructureConfig _currentReadingConfig;
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;

        public MMR610()
        {
            _model = MeterModel.MMR610;
        }

        /// <summary>
        /// Does nothing while a job is running. For a banks-and-cells config it resets all read
        /// state, collects the banks to read and sends the first request. If there is nothing to
        /// read, or the memory type is different, it raises the finished event at once without
        /// contacting the meter.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            if (!_isOperationInProgress)
            {
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    List_Banks.Clear();
                    List_CellsInBank.Clear();
                    BankCount = 0;
                    CellsCount = 0;
                    progress = 0;
                    progressBar = 0;
                    data.Clear();
                    // New lists are made instead of clearing, because the structure from an
                    // earlier read still holds references to the old lists.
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
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        // Banks whose last cell is 0 or less are left out entirely.
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i + 1);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        }

                        // Only the first listed bank counts here: CellsCount becomes one below its
                        // first cell, or 0 when that cell is 0, so GetData's increment lands on
                        // the first cell or on cell 1. Example: a first cell of 3 gives 2, and the
                        // first request is for cell 3.
                        if (List_CellsInBank.Count != 0)
                        {
                            if (List_CellsInBank[0] == 0)
                                CellsCount = List_CellsInBank[0];
                            else
                                CellsCount = List_CellsInBank[0] - 1;
                        }
                    }
                    if (List_Banks.Count != 0)
                    {
                        _isOperationInProgress = true;
                        SearchObject.Initialize(MeterModel.MMR610);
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
        /// Moves on by one cell and sends its request, or ends the job. Progress is computed before
        /// progressBar is incremented, so the first call reports 0%, and with progress 10 the
        /// fourth call reports 30%. progress is above 0 here, because only banks with
        /// LastCellInBank above 0 are listed.
        /// </summary>
        private void GetData()
        {
            float progres = ((float)progressBar / (float)progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)progres));
            progressBar++;
            CellsCount++;
            // The current bank still has cells. ReceivedMesType is attached before Send so that
            // the reply finds a handler, and it detaches itself after a full reply, which keeps
            // one subscription per request.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                SearchObject.DataManager.DataFrameReceived += ReceivedMesType;
                MMR610CommandBuilder commandBuilder = new MMR610CommandBuilder();
                DataFrame message = commandBuilder.GetData(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(message);
            }
            else if (BankCount + 1 < List_Banks.Count)
            {
                // The current bank is used up and another remains, so reading starts at that
                // bank's first cell, or at cell 1 when its first cell is 0. Example: pairs
                // [3,5,0,4] read cells 3–5 of the first bank, then cells 1–4 of the second.
                BankCount++;
                if (List_CellsInBank[BankCount * 2] == 0)
                    CellsCount = List_CellsInBank[BankCount * 2] + 1;
                else
                    CellsCount = List_CellsInBank[BankCount * 2];

                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                SearchObject.DataManager.DataFrameReceived += ReceivedMesType;
                MMR610CommandBuilder commandBuilder = new MMR610CommandBuilder();
                DataFrame message = commandBuilder.GetData(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(message);
            }
            else
            {
                // All banks are done. After detaching, all ten lists are added, so Structure index
                // k holds bank k+1, and banks that were not read stay as empty lists.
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

        /// <summary>
        /// Appends each chunk to data. At exactly 18 bytes the reply is parsed into the list for
        /// the current bank number. A 3-byte reply starting with 0xff stores an empty ResultSet
        /// instead, so each requested cell adds one entry. Any other count waits for more bytes.
        /// Bank numbers outside 1 to 10 match no case and store nothing.
        /// </summary>
        private void ReceivedMesType(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            if (data.Count == 18)
            {
                Program_Log.LogError(e.Data);
                MMR610Parser parser = new MMR610Parser();
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 2:
                        Result1.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 3:
                        Result2.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 4:
                        Result3.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 5:
                        Result4.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 6:
                        Result5.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 7:
                        Result6.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 8:
                        Result7.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 9:
                        Result8.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 10:
                        Result9.Add(parser.ParseData(data.ToArray()));
                        break;
                }
                // Detached before GetData attaches it again; otherwise it would be attached twice
                // and would handle every later chunk twice.
                SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
                System.Threading.Thread.Sleep(20);
                // Emptied before the next request so that the next reply is counted from byte 0.
                data.Clear();
                GetData();
            }
            else if (data.Count == 3 && data[0] == 0xff)
            {
                Program_Log.LogError(e.Data);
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
        /// Throws OperationIsNotSupportedException while a job runs or when the type is not
        /// BANKSANDCELLS. Otherwise it resets bank, LastInBank and enable_count and sends the
        /// enable command, whose reply goes to EnableMeter.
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
                    _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MMR610);
                    bank = 1;
                    LastInBank.Clear();
                    enable_count = 0;
                    _isOperationInProgress = true;
                    Program_Log.LogError("EnableMeter");
                    SearchObject.Initialize(MeterModel.MMR610);
                    SearchObject.DataManager.StartCommunication();
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived += EnableMeter;
                    MMR610CommandBuilder commandBuilder = new MMR610CommandBuilder();
                    SearchObject.DataManager.Send(commandBuilder.EnableMeter());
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
        /// A reply whose first byte is 0x06 moves on to ReadConfig; any other reply resends the
        /// enable command. enable_count goes 0→1→2→3 over three resends, so the fourth failed reply
        /// ends the job with ConnectionLost.
        /// </summary>
        private void EnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);
            // Detached first, so each resend attaches exactly one handler.
            SearchObject.DataManager.DataFrameReceived -= EnableMeter;
            if (e.Data[0] == 0x06)
            {
                ReadConfig();
            }
            else
            {
                if (enable_count < 3)
                {
                    enable_count++;
                    SearchObject.DataManager.DataFrameReceived += EnableMeter;
                    MMR610CommandBuilder commandBuilder = new MMR610CommandBuilder();
                    SearchObject.DataManager.Send(commandBuilder.EnableMeter());
                }
                else
                {
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
                }
            }
        }

        /// <summary>
        /// Queries banks 1 to 10 one at a time. ReceivedConfigBanks takes each reply, increments
        /// bank and calls back here. Progress is bank*10, from 10% for bank 1 up to 100% for bank
        /// 10.
        /// </summary>
        private void ReadConfig()
        {
            if (bank < 11)
            {
                Program_Log.LogError("Read Config: Bank - " + bank.ToString());
                InvokeOperationProgress(this, new OperationProgressEventArgs(bank*10));
                SearchObject.DataManager.DataFrameReceived += ReceivedConfigBanks;
                MMR610CommandBuilder commandBuilder = new MMR610CommandBuilder();
                DataFrame message = commandBuilder.LastInBank(bank);

                SearchObject.DataManager.Send(message);
            }
            else
            {
                // After bank 10 the job stops, the handlers are detached and LastInBank[i] is
                // copied into CellRanges[i], which needs CellRanges to have at least as many
                // entries as replies collected.
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }
                ConfigRetrievedEventArgs eventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);

                InvokeConfigRetrievingFinished(this, eventArgs);
            }
        }

        /// <summary>
        /// Keeps only the first reply byte as the bank's last cell, so values run from 0 to 255;
        /// the call to ReadConfig chains on to the next bank.
        /// </summary>
        private void ReceivedConfigBanks(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
            LastInBank.Add(e.Data[0]);
            bank++;
            ReadConfig();
        }

        /// <summary>
        /// Any fetcher error, whatever its details, is reported as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// When an abort was requested, the error is reported as Aborted in place of the given
        /// type.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                errorType = OperationErrorEventArgs.OperationErrorType.Aborted;
            }
            // Every reply handler is removed, whichever phase was running, so a late reply cannot
            // carry on a chain after the error is raised.
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
            SearchObject.DataManager.DataFrameReceived -= EnableMeter;
            SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            // The abort mark is cleared only after the error event has been raised with it.
            _isMarkedForAbort = false;
        }


    }
}
