/*
 * Drives an MRU21 meter over SearchObject.DataManager in two request-and-reply loops.
 * RetrieveStructureConfig asks banks 0 to 9 in turn for their last cell and reports a
 * BanksAndCellsConfig. ReadStructure walks each bank whose last cell is above zero, sends one
 * request per cell and fills ten per-bank result lists. Each loop is driven by its frame handler,
 * which stores the reply and then calls the next step (ReadConfig or ReadData), so requests go out
 * one at a time. _isOperationInProgress guards both loops, and on completion or a communication
 * error the handlers are detached and communication is stopped before the finish or error event is
 * raised.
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
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using NorveLor.Meters.MRU.MRU21;
using Message = NorveLor.CommunicationHandlers.MessageHandlers.DataFrame;

namespace NorveLor.Meters
{
    internal class MRU21 : Meter
    {
        /// <summary>
        /// Config built by RetrieveStructureConfig; ReadConfig writes the received last cells into
        /// its CellRanges before raising it.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Bank numbers (CellRanges indices) whose LastCellInBank is above zero, kept in config
        /// order; ReadData visits them in this order.
        /// </summary>
        private List<int> List_Banks = new List<int> { };
        /// <summary>
        /// Two entries per bank in List_Banks: FirstCellInBank at 2k and LastCellInBank at 2k+1,
        /// where k is the bank's position in List_Banks.
        /// </summary>
        private List<int> List_CellsInBank = new List<int> { };
        /// <summary>
        /// Position in List_Banks of the bank being read, not the bank number itself.
        /// </summary>
        private int BankCount;
        /// <summary>
        /// Cell number of the current request; ReadData increments it before comparing it with the
        /// bank's last cell.
        /// </summary>
        private int CellsCount;
        /// <summary>
        /// progressBar counts ReadData calls; divided by progress (the sum of each included bank's
        /// LastCellInBank) it gives the reported percentage.
        /// </summary>
        private int progressBar;
        private int progress;
        /// <summary>
        /// One result list for each bank number 0 to 9, chosen by a switch on
        /// List_Banks[BankCount]; a bank number above 9 matches no case and its replies are
        /// dropped. At the end all ten lists are added in order, so position n of Structure holds
        /// bank n, and banks that were not read stay empty.
        /// </summary>
        private List<ResultSet> Result0 = new List<ResultSet> { };
        private List<ResultSet> Result1 = new List<ResultSet> { };
        private List<ResultSet> Result2 = new List<ResultSet> { };
        private List<ResultSet> Result3 = new List<ResultSet> { };
        private List<ResultSet> Result4 = new List<ResultSet> { };
        private List<ResultSet> Result5 = new List<ResultSet> { };
        private List<ResultSet> Result6 = new List<ResultSet> { };
        private List<ResultSet> Result7 = new List<ResultSet> { };
        private List<ResultSet> Result8 = new List<ResultSet> { };
        private List<ResultSet> Result9 = new List<ResultSet> { };
        /// <summary>
        /// Reply bytes gathered across DataFrameReceived calls until they form a 3- or 18-byte
        /// reply; cleared after each handled reply and at the start of ReadStructure.
        /// </summary>
        private List<byte> data = new List<byte>();
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;

        public MRU21()
            : base()
        {
            _model = MeterModel.MRU21;
        }

        /// <summary>
        /// Does nothing while another operation runs; any memory type other than BANKSANDCELLS
        /// throws OperationIsNotSupportedException.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (!_isOperationInProgress)
            {
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // A config whose MemoryType is BANKSANDCELLS but which is not a
                    // BanksAndCellsConfig fails here with InvalidCastException.
                    BanksAndCellsConfig temp = (BanksAndCellsConfig)config;
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    // Reset all per-read state so a repeated read starts at bank position 0 with
                    // empty result lists.
                    List_Banks.Clear();
                    List_CellsInBank.Clear();
                    data.Clear();
                    BankCount = 0; CellsCount = 0; progressBar = 0; progress = 0;
                    Result0 = new List<ResultSet> { }; Result1 = new List<ResultSet> { };
                    Result2 = new List<ResultSet> { }; Result3 = new List<ResultSet> { };
                    Result4 = new List<ResultSet> { }; Result5 = new List<ResultSet> { };
                    Result6 = new List<ResultSet> { }; Result7 = new List<ResultSet> { };
                    Result8 = new List<ResultSet> { }; Result9 = new List<ResultSet> { };

                    for (int i = 0; i < temp.CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        // Banks with LastCellInBank of zero or less are skipped entirely and keep
                        // an empty result list.
                        if (temp.CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i);
                            List_CellsInBank.Add(temp.CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(temp.CellRanges[i].LastCellInBank);
                            progress += temp.CellRanges[i].LastCellInBank;
                        }
                        if (List_CellsInBank.Count != 0)
                        {
                            // Recomputed on each pass, but always from List_CellsInBank[0], so it
                            // ends as the first included bank's first cell minus one, because
                            // ReadData increments before sending. Example: FirstCellInBank 5 gives
                            // 4, and the first request asks for cell 5; FirstCellInBank 0 gives 0,
                            // so the first request asks for cell 1.
                            if (List_CellsInBank[0] == 0)
                                CellsCount = List_CellsInBank[0];
                            else
                                CellsCount = List_CellsInBank[0] - 1;
                        }
                    }
                    // At least one included bank also means progress is above zero, so the
                    // percentage in ReadData never divides by zero.
                    if (List_Banks.Count != 0)
                    {
                        _isOperationInProgress = true;
                        SearchObject.Initialize(MeterModel.MRU21);

                        // Attached before communication starts, so errors raised from
                        // StartCommunication onward reach RaiseCommunicationError.
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        SearchObject.DataManager.StartCommunication();
                        ReadData();
                    }
                    else
                    {
                        // With no bank to read, the empty structure is reported at once, without
                        // opening communication or setting _isOperationInProgress.
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                }
                else
                    throw new OperationIsNotSupportedException();
            }
        }
        /// <summary>
        /// Either sends the request for the next cell, or moves to the next included bank once the
        /// current bank's last cell is passed, or, after the last bank, stops communication and
        /// publishes the ten result lists. It is called once to start and then once per handled
        /// reply. Example with one bank, first cell 1 and last cell 3: progress is 3, requests for
        /// cells 1, 2 and 3 go out at 0, 33 and 66 percent, and the fourth call reports 100 and
        /// finishes.
        /// </summary>
        private void ReadData()
        {

            float percent = (float)progressBar / (float)progress * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)percent));
            progressBar++;

            CellsCount++;
            // List_CellsInBank[BankCount * 2 + 1] is the current bank's last cell, so the cell
            // range is inclusive.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                // The handler detaches itself before it calls ReadData, so this re-subscription
                // leaves one subscription per outstanding request.
                SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                MRU21CommandBuilder builder = new MRU21CommandBuilder();
                Message message = builder.GetData(List_Banks[BankCount], CellsCount);

                SearchObject.DataManager.Send(message);
            }
            else
            {
                // The next bank's first request is sent in this same call, without the increment,
                // and a first cell of 0 is sent as cell 1. Example: first cell 4 sends cell 4, and
                // the next call moves on to cell 5.
                if (BankCount + 1 < List_Banks.Count)
                {
                    BankCount++;
                    if (List_CellsInBank[BankCount * 2] == 0)
                        CellsCount = List_CellsInBank[BankCount * 2] + 1;
                    else
                        CellsCount = List_CellsInBank[BankCount * 2];
                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                    MRU21CommandBuilder builder = new MRU21CommandBuilder();
                    Message message = builder.GetData(List_Banks[BankCount], CellsCount);

                    SearchObject.DataManager.Send(message);

                }
                else
                {
                    // Stop and detach before publishing; the flags are cleared before the finished
                    // event, so its listeners can start a new operation.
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
            }
        }

        /// <summary>
        /// Replies may arrive split over several events, so bytes accumulate in data. They are
        /// acted on only at exactly 3 bytes with a first byte of 255, which stores an empty
        /// ResultSet for the cell, or at exactly 18 bytes, which MRU21Parser parses. Any other
        /// length, or a 3-byte reply with another first byte, keeps waiting for more bytes. Each
        /// handled reply clears data, detaches this handler and calls ReadData.
        /// </summary>
        private void OnRetrieveContentCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            if (data.Count == 3)
            {
                if (data[0] == 255)
                {
                    Program_Log.LogError(data.ToArray(), "");
                    switch (List_Banks[BankCount])
                    {
                        case 0:
                            {
                                Result0.Add(new ResultSet());
                                break;
                            }
                        case 1:
                            {
                                Result1.Add(new ResultSet());
                                break;
                            }
                        case 2:
                            {
                                Result2.Add(new ResultSet());
                                break;
                            }
                        case 3:
                            {
                                Result3.Add(new ResultSet());
                                break;
                            }
                        case 4:
                            {
                                Result4.Add(new ResultSet());
                                break;
                            }
                        case 5:
                            {
                                Result5.Add(new ResultSet());
                                break;
                            }
                        case 6:
                            {
                                Result6.Add(new ResultSet());
                                break;
                            }
                        case 7:
                            {
                                Result7.Add(new ResultSet());
                                break;
                            }
                        case 8:
                            {
                                Result8.Add(new ResultSet());
                                break;
                            }
                        case 9:
                            {
                                Result9.Add(new ResultSet());
                                break;
                            }
                    }
                    // Detach before ReadData, which subscribes again when it sends another
                    // request.
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                    data.Clear();
                    ReadData();
                }
            }
            else if (data.Count == 18)
            {
                Program_Log.LogError(data.ToArray(), "");

                MRU21Parser parser = new MRU21Parser();
                // The parsed reply goes to the list for the bank number, not to the bank's
                // position in List_Banks.
                switch (List_Banks[BankCount])
                {
                    case 0:
                        {
                            Result0.Add(parser.parseData(data.ToArray()));
                            break;
                        }
                    case 1:
                        {
                            Result1.Add(parser.parseData(data.ToArray()));
                            break;
                        }
                    case 2:
                        {
                            Result2.Add(parser.parseData(data.ToArray()));
                            break;
                        }
                    case 3:
                        {
                            Result3.Add(parser.parseData(data.ToArray()));
                            break;
                        }
                    case 4:
                        {
                            Result4.Add(parser.parseData(data.ToArray()));
                            break;
                        }
                    case 5:
                        {
                            Result5.Add(parser.parseData(data.ToArray()));
                            break;
                        }
                    case 6:
                        {
                            Result6.Add(parser.parseData(data.ToArray()));
                            break;
                        }
                    case 7:
                        {
                            Result7.Add(parser.parseData(data.ToArray()));
                            break;
                        }
                    case 8:
                        {
                            Result8.Add(parser.parseData(data.ToArray()));
                            break;
                        }
                    case 9:
                        {
                            Result9.Add(parser.parseData(data.ToArray()));
                            break;
                        }

                }
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                data.Clear();
                ReadData();
            }
        }
        /// <summary>
        /// Reads the last-cell number of each bank for BANKSANDCELLS; nothing happens while another
        /// operation runs.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            if (!_isOperationInProgress)
            {
                _isOperationInProgress = true;
                SearchObject.Initialize(MeterModel.MRU21);

                SearchObject.DataManager.StartCommunication();
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;

                SearchObject.DataManager.Timeout(2000);
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MRU21);
                    // Reset so that requests start at bank 0 and replies are stored from index 0.
                    banks = 0;
                    LastInBank.Clear();
                    ReadConfig();
                }
                else
                {
                    // Other types undo the subscriptions and clear _isOperationInProgress before
                    // throwing, so the meter is not left marked as busy.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
                }
            }
        }
        /// <summary>
        /// Number of banks answered so far in the current config read.
        /// </summary>
        int banks;
        /// <summary>
        /// First byte of each config reply, in request order; index i holds bank i's last cell
        /// because each reply triggers the request for the next bank.
        /// </summary>
        List<int> LastInBank = new List<int>();
        /// <summary>
        /// Requests banks 0 to 9, one per call, and reports banks*10 percent: 0 to 90 while
        /// requesting and 100 on the finishing call. After the tenth reply it stops communication,
        /// copies LastInBank into the config's CellRanges and raises the retrieved config.
        /// </summary>
        private void ReadConfig()
        {
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks*10));

            if (banks < 10)
            {
                Program_Log.LogError("Read Config: Bank - " + banks.ToString());
                MRU21CommandBuilder builder = new MRU21CommandBuilder();
                Message message = builder.LastInBank(banks);

                SearchObject.DataManager.Send(message);
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                // The index-for-index copy needs CellRanges to hold at least as many entries as
                // LastInBank.
                for(int i=0;i<LastInBank.Count; i++)
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                ConfigRetrievedEventArgs eventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, eventArgs);
            }
        }

        /// <summary>
        /// Counts the reply before calling ReadConfig, which uses banks both as the next bank
        /// number and as its stop test.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {

            Program_Log.LogError(e.Data, "");

            banks++;
            LastInBank.Add((int)e.Data[0]);
            ReadConfig();
        }

        /// <summary>
        /// Any DataManager error is reported as ConnectionLost, or as Aborted when an abort was
        /// marked.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }
        /// <summary>
        /// If an abort is marked, the flag is cleared and the method calls itself with Aborted,
        /// which then takes the normal path. All three frame handlers are removed because either
        /// reading path may be active.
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
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.StopCommunication();

                _isOperationInProgress = false;
                InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                _isMarkedForAbort = false;
            }
        }
    }
}
