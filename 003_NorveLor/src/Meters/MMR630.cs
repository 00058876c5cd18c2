/*
 * Reads the bank-and-cell memory of an MMR630 meter over the shared SearchObject.DataManager link,
 * one request and one reply at a time. RetrieveStructureConfig sends an enable command and resends
 * it when the reply is not an acknowledgement. It then asks each of banks 1 to 10 for its last
 * used cell and reports the answers as a BanksAndCellsConfig. ReadStructure takes such a config
 * and lists the banks that have cells, after which GetData and ReceivedMesType take turns: each
 * request attaches a one-shot reply handler, and each complete reply is stored for its bank and
 * triggers the next request. Both operations use _isOperationInProgress to refuse overlap, and
 * RaiseCommunicationError detaches every handler and stops the link on failure.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using static NorveLor.Structures.BanksAndCellsStructure;

namespace NorveLor.Meters
{
    class MMR630 : Meter
    {
        private StructureConfig _currentReadingConfig;
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        MemoryStructure.MemoryType structType;
        /// <summary>
        /// Sum of LastCellInBank over the selected banks; the denominator of the percentage
        /// reported by GetData.
        /// </summary>
        int progress = 0;

        /// <summary>
        /// Index into List_Banks of the bank being read, not the bank number itself.
        /// </summary>
        int BankCount = 0;
        /// <summary>
        /// Cell number of the request in flight; GetData increments it before the first send, so it
        /// starts one below the first cell.
        /// </summary>
        int CellsCount = 0;
        /// <summary>
        /// Number of GetData calls so far, the numerator of the reported percentage.
        /// </summary>
        int progressBar = 0;

        /// <summary>
        /// Bank numbers of the ranges that have cells, 1-based: CellRanges index plus one.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Two entries per entry of List_Banks: the first cell at index 2n and the last cell at
        /// 2n+1.
        /// </summary>
        List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// Bytes of the current reply, gathered across DataFrameReceived events until a whole
        /// record or empty marker is present.
        /// </summary>
        List<byte> data = new List<byte>();

        /// <summary>
        /// One list per bank number 1 to 10, in that order; GetData adds all ten to the structure
        /// at the end, so skipped banks contribute empty lists.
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

        public MMR630()
        {
            _model = MeterModel.MMR630;
        }

        /// <summary>
        /// Returns silently while another operation runs; for any memory type other than
        /// BANKSANDCELLS it reports finished at once without talking to the meter.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model);
            if (_isOperationInProgress) return;

            if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                List_Banks.Clear();
                List_CellsInBank.Clear();
                data.Clear();
                progress = 0;
                progressBar = 0;
                BankCount = 0;
                CellsCount = 0;
                // The lists are replaced rather than cleared, so lists already added to an earlier
                // structure keep their contents.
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
                    // Ranges with a LastCellInBank of zero are skipped, so empty banks get no
                    // requests.
                    if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                    {
                        List_Banks.Add(i+1);
                        List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                        List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                        progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                    }
                    // The start cell always comes from the first selected bank, minus one because
                    // GetData increments first; example: first cell 3 gives CellsCount 2 and a
                    // first request for cell 3, while first cell 0 leaves 0 so reading starts at
                    // cell 1.
                    if(List_CellsInBank.Count != 0)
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
                    _isOperationInProgress = true;
                    
                    // The error handler stays attached for the whole read and is removed either in
                    // GetData's final branch or in RaiseCommunicationError.
                    SearchObject.Initialize(Meter.MeterModel.MMR630);
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    SearchObject.DataManager.StartCommunication();
                    System.Threading.Thread.Sleep(50);
                    
                    GetData();
                }
                else 
                {
                    // No range has cells: the empty structure is reported and communication is
                    // never opened.
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }
            }
            else
            {
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }
        }  

        /// <summary>
        /// Sends the next cell request, moves to the next selected bank, or finishes. Trace: ranges
        /// 0 (cells 0 to 3) and 2 (cells 2 to 4) give List_Banks [1,3], List_CellsInBank [0,3,2,4],
        /// progress 7 and CellsCount 0. Requests then go for bank 1 cells 1, 2, 3 and bank 3 cells
        /// 2, 3, 4, and the seventh call finishes.
        /// </summary>
        private void GetData()
        {
            // Computed before progressBar is incremented, so with progress 7 successive calls
            // report 0, 14, 28 and so on.
            float progressValue = ((float)progressBar / (float)progress) * 100f;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)progressValue));
            progressBar++;
            
            CellsCount++;
            // Index BankCount*2+1 holds the current bank's last cell.
            if (CellsCount <= List_CellsInBank[BankCount*2+1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                // The handler is attached before Send so it is in place for the reply;
                // ReceivedMesType detaches it before calling GetData again, so each request has
                // one attached copy.
                SearchObject.DataManager.DataFrameReceived += ReceivedMesType;
                var builder = new MMR630CommandBuilder();
                var frame = builder.GetData(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(frame);
            }
            else
            {
                // When switching banks, CellsCount is set to the first cell itself, not one below,
                // because this branch sends without incrementing; a first cell of 0 becomes 1.
                if (BankCount + 1 < List_Banks.Count)
                {
                    BankCount++;
                    if (List_CellsInBank[BankCount*2] == 0)
                    {
                        CellsCount = List_CellsInBank[BankCount*2]+1;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[BankCount*2];
                    }
                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                    SearchObject.DataManager.DataFrameReceived += ReceivedMesType;
                    var builder = new MMR630CommandBuilder();
                    var frame = builder.GetData(List_Banks[BankCount], CellsCount);
                    SearchObject.DataManager.Send(frame);
                }
                else
                {
                    // Last cell of the last bank is done: the link is stopped and the handlers are
                    // detached, then the ten lists are added in bank order, so the structure's
                    // list index is the bank number minus one.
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
        /// Reply bytes may arrive over several events and are gathered in data. Eighteen bytes form
        /// a stored record, which is parsed and appended for the bank being read. Three bytes
        /// starting with 0xFF mark a cell with no record, and an empty ResultSet is appended
        /// instead, so every requested cell still gets one entry in order.
        /// </summary>
        private void ReceivedMesType(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            if(data.Count == 18)
            {
                Program_Log.LogError(e.Data, "");
                var Parser = new MMR630Parser();
                // The bank number, not BankCount, chooses the list: bank 1 goes to Result0 and
                // bank 10 to Result9; any other number stores nothing.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(Parser.ParseData(data.ToArray()));
                        break;
                    case 2:
                        Result1.Add(Parser.ParseData(data.ToArray()));
                        break;
                    case 3:
                        Result2.Add(Parser.ParseData(data.ToArray()));
                        break;
                    case 4:
                        Result3.Add(Parser.ParseData(data.ToArray()));
                        break;
                    case 5:
                        Result4.Add(Parser.ParseData(data.ToArray()));
                        break;
                    case 6:
                        Result5.Add(Parser.ParseData(data.ToArray()));
                        break;
                    case 7:
                        Result6.Add(Parser.ParseData(data.ToArray()));
                        break;
                    case 8:
                        Result7.Add(Parser.ParseData(data.ToArray()));
                        break;
                    case 9:
                        Result8.Add(Parser.ParseData(data.ToArray()));
                        break;
                    case 10:
                        Result9.Add(Parser.ParseData(data.ToArray()));
                        break;
                }
                // The handler is detached before GetData attaches it again for the next request,
                // and data is cleared so the next record starts empty.
                SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
                System.Threading.Thread.Sleep(20);
                data.Clear();
                GetData();
            }
            // Checked after the 18-byte branch, whose data.Clear leaves Count at 0, so one reply
            // never triggers both branches.
            if (data.Count == 3 && data[0] == 0xFF)
            {
                Program_Log.LogError(e.Data, "");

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
        /// Starts the config read and returns; the result comes later from ReadConfig through
        /// InvokeConfigRetrievingFinished, or a failure through RaiseCommunicationError. Throws
        /// OperationIsNotSupportedException if an operation is running or the type is not
        /// BANKSANDCELLS.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model);
           
            structType = structureType;

            if (_isOperationInProgress) throw new OperationIsNotSupportedException();

            if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                
                InvokeOperationProgress(this,new OperationProgressEventArgs(0));
                _currentReadingConfig = new BanksAndCellsConfig(Meter.MeterModel.MMR630);
                // Resetting bank, enable_count and LastInBank makes a repeated retrieval start at
                // bank 1 with a fresh retry count.
                bank = 1;
                enable_count = 0;
                LastInBank.Clear();
                _isOperationInProgress = true;
                Program_Log.LogError("EnableMeter");
                SearchObject.Initialize(Meter.MeterModel.MMR630);
                SearchObject.DataManager.StartCommunication();
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += EnableMeter;
                var builder = new MMR630CommandBuilder();
                SearchObject.DataManager.Send(builder.EnableMeter());
            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// Number of enable commands resent after the first one.
        /// </summary>
        int enable_count = 0;

        /// <summary>
        /// The handler detaches itself and reattaches only when it resends, so one copy waits per
        /// enable command. A first reply byte of 6 (ASCII ACK) goes on to ReadConfig. Otherwise it
        /// resends while enable_count is 0, 1 or 2, so at most four enable commands go out before
        /// ConnectionLost is raised.
        /// </summary>
        private void EnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            SearchObject.DataManager.DataFrameReceived -= EnableMeter;
            if (e.Data[0] == 6)
            {
                ReadConfig();
            }
            else if(enable_count < 3)
            {
                enable_count++;
                SearchObject.DataManager.DataFrameReceived += EnableMeter;
                var builder = new MMR630CommandBuilder();
                SearchObject.DataManager.Send(builder.EnableMeter());
            }
            else
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            }
        }

        /// <summary>
        /// Bank number, 1 to 10, whose last-cell query is next; 11 ends the config read.
        /// </summary>
        int bank = 1;
        /// <summary>
        /// First reply byte of each bank in bank order; entry i is written to CellRanges[i].
        /// </summary>
        List<int> LastInBank = new List<int>();


        /// <summary>
        /// Progress reports bank*10, so bank 1 shows 10% and bank 10 shows 100% while its query is
        /// still in flight.
        /// </summary>
        private void ReadConfig()
        {
            if (bank < 11)
            {
                Program_Log.LogError("Read Config: Bank - " + bank);
                InvokeOperationProgress(this, new OperationProgressEventArgs(bank * 10));
                SearchObject.DataManager.DataFrameReceived += ReceivedConfigBanks;
                var builder = new MMR630CommandBuilder();
                var frame = builder.LastInBank(bank);
                SearchObject.DataManager.Send(frame);
            }
            else
            {
                // After bank 10 the link is stopped and the handlers detached; the copy loop then
                // expects CellRanges to have an entry for each of the ten banks.
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }
                var configEventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, configEventArgs);
            }
        }

        /// <summary>
        /// Only the first byte is kept, so each last cell is read as 0 to 255; bank++ then lets
        /// ReadConfig query the next bank or finish.
        /// </summary>
        private void ReceivedConfigBanks(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
            LastInBank.Add(e.Data[0]); //result for config
            bank++;
            ReadConfig();
                
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Shared failure path for both operations: it removes every handler this class attaches,
        /// whichever operation ran, since removing a handler that is not attached does nothing. A
        /// set _isMarkedForAbort reports Aborted instead, and the flag is cleared after reporting.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                errorType = OperationErrorEventArgs.OperationErrorType.Aborted;
            }
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= EnableMeter;
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
            SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
