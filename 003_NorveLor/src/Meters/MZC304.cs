/*
 * Reads the banks-and-cells memory of an MZC304 meter through SearchObject's data manager, in two
 * phases driven by frame callbacks rather than by a loop. RetrieveStructureConfig first connects.
 * On OR1 interfaces it resets, connects with the serial number and PIN, and reads the software
 * version. ReadConfig then asks each of ten banks for its last selected cell and fills a
 * BanksAndCellsConfig. ReadStructure takes such a config, keeps the banks whose last cell is above
 * zero, and uses GetData and OnRetrieveDataFrameReceived to request, collect and parse one cell at
 * a time into per-bank result lists. Each send attaches a handler that detaches itself once its
 * reply is complete and then triggers the next request, and data-manager errors end either phase
 * through RaiseCommunicationError.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Threading;

namespace NorveLor.Meters
{
    /// <summary>
    /// Progress of each operation is kept in instance fields, so only one read can run per
    /// instance; _isOperationInProgress guards both public entry points.
    /// </summary>
    class MZC304 : Meter
    {
        /// <summary>
        /// Positions in CellRanges of the banks chosen for reading, in ascending order; BankCount
        /// indexes this list.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Holds two entries per selected bank, first cell then last cell, so the bank at
        /// List_Banks[k] has its range at [2k] and [2k+1].
        /// </summary>
        List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// Reply buffer for the current cell; one cell can span two frames, and the buffer is
        /// cleared after parsing.
        /// </summary>
        List<byte> data = new List<byte>();

        /// <summary>
        /// One list of parsed cells per bank number 0 to 9; cells from any other bank number are
        /// read but dropped by the switch in OnRetrieveDataFrameReceived.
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
        /// Last selected cell of each bank in query order, so index i is bank i; copied into the
        /// config once all ten replies are in.
        /// </summary>
        List<int> LastInBank = new List<int>();

        BanksAndCellsConfig _currentReadingConfig;
        bool _isMarkedForAbort;
        BanksAndCellsStructure _currentStructure;
        MemoryStructure.MemoryType structType;

        bool conected;
        
        /// <summary>
        /// Sum of LastCellInBank over the selected banks, used as the 100 percent mark for the
        /// structure progress.
        /// </summary>
        int progress;
        /// <summary>
        /// Position in List_Banks of the bank now being read.
        /// </summary>
        int BankCount=0;
        /// <summary>
        /// Cell number of the current request; GetData increments it before using it on the same
        /// bank.
        /// </summary>
        int CellsCount = 0;
        /// <summary>
        /// Number of GetData calls in this read, the numerator of the progress percentage.
        /// </summary>
        int progressBar;

        public MZC304()
        {
            _model = Meter.MeterModel.MZC304;
            // Default PIN, passed to every Connect call in RetrieveStructureConfig.
            _basicInformation.PinCode = "123";
        }

        #region Structure Reading
        public override void ReadStructure(StructureConfig config)
        { 
            // A call made while another operation runs returns without doing anything or raising
            // an event.
            if (!_isOperationInProgress)
            {
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    Program_Log.LogError("Meter model:  " + _model.ToString());
                    // Created before any communication, so the path with no selected banks can
                    // still report a structure.
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    List_Banks.Clear(); List_CellsInBank.Clear(); data.Clear();
                    // New lists are made instead of clearing the old ones, because the previous
                    // read added these list objects to its own structure, and clearing them would
                    // empty that earlier result.
                    Result0 = new List<ResultSet>(); Result1 = new List<ResultSet>(); Result2 = new List<ResultSet>(); Result3 = new List<ResultSet>(); Result4 = new List<ResultSet>();
                    Result5 = new List<ResultSet>(); Result6 = new List<ResultSet>(); Result7 = new List<ResultSet>(); Result8 = new List<ResultSet>(); Result9 = new List<ResultSet>();
                    progress = 0; BankCount = 0; CellsCount = 0; progressBar = 0;
                    
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count;i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                        // A bank whose LastCellInBank is zero has no selection and is skipped. For
                        // example, last cells {0, 12, 0, 5} select banks 1 and 3 and give a
                        // progress total of 17.
                        if(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        } 
                        

                        // Seeds CellsCount from the first selected bank's first cell, one below it
                        // because GetData increments before sending. A first cell of 4 gives 3, so
                        // cell 4 is requested first; a first cell of 0 stays 0, so cell 1 is
                        // requested first. It is recomputed each iteration but depends only on
                        // index 0.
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
                        // Both paths set a 3000 timeout and send the first cell request; the OR1
                        // path also drives DTR low. The rest of the read continues from frame
                        // callbacks.
                        if (SearchObject.Type == InterfaceType.OR1)
                        {
                            _isOperationInProgress = true;
                            SearchObject.Initialize(MeterModel.MZC304);
                         
                            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                            ((OR1Manager)SearchObject.DataManager).StartCommunication();
                            ((OR1Manager)SearchObject.DataManager).DTR = false;
                            ((OR1Manager)SearchObject.DataManager).Timeout(3000);
                            GetData();

                        }
                        else
                        {
                            _isOperationInProgress = true;
                            SearchObject.Initialize(MeterModel.MZC304);
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            SearchObject.DataManager.StartCommunication();
                            SearchObject.DataManager.Timeout(3000);
                            GetData();
                        }
                    }
                    else
                    {
                        // With no bank selected, the read finishes at once with a structure to
                        // which no result lists were added.
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// Sends the next cell request or, once past the last cell of the last bank, ends the read.
        /// ReadStructure calls it once, and then it runs after each parsed cell.
        /// </summary>
        void GetData()
        {
            SearchObject.DataManager.StartCommunication();
            progressBar++;

            // Example: with progress 17, the 5th call reports 5 / 17 * 100 = 29.4, which is
            // truncated to 29. The guard keeps the value at or below 100.
            if (progressBar <= progress)
            {
                float per;
                per = (float)progressBar / (float)progress * 100;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)per));
            }

            CellsCount++;
       
            // While the current bank still has cells, part 0 of this cell is requested. The
            // handler is attached per request and detaches itself when the cell is complete.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;
                MZC304CommandBuilder cb = new MZC304CommandBuilder();
                DataFrame Data = cb.GetData(List_Banks[BankCount], CellsCount, 0);
                SearchObject.DataManager.Send(Data);
            }
            else
            {
                // On moving to the next bank, CellsCount becomes that bank's first cell (0 becomes
                // 1) with no minus one, because no increment comes before this send.
                if(BankCount + 1 < List_Banks.Count)
                {
                    BankCount++;
                    if (List_CellsInBank[BankCount * 2] == 0) CellsCount = List_CellsInBank[BankCount * 2] + 1;
                    else
                    {
                        CellsCount = List_CellsInBank[BankCount * 2];
                    }
                    SearchObject.DataManager.StartCommunication();
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;

                    MZC304CommandBuilder cb = new MZC304CommandBuilder();
                    DataFrame Data = cb.GetData(List_Banks[BankCount], CellsCount, 0);
                    SearchObject.DataManager.Send(Data);
                }
                else
                {
                    // After the last bank, all ten lists are added in bank order, so Structure[n]
                    // holds bank n whichever banks were read, and unread banks appear as empty
                    // lists.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    
                    _currentStructure.Structure.Add(Result0);
                    _currentStructure.Structure.Add(Result1);
                    _currentStructure.Structure.Add(Result2);
                    _currentStructure.Structure.Add(Result3);
                    _currentStructure.Structure.Add(Result4);
                    _currentStructure.Structure.Add(Result5);
                    _currentStructure.Structure.Add(Result6);
                    _currentStructure.Structure.Add(Result7);
                    _currentStructure.Structure.Add(Result8);
                    _currentStructure.Structure.Add(Result9);

                    // The flags are cleared before the finished event, so a listener of that event
                    // can start a new operation.
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }
            }
        }

        /// <summary>
        /// Collects one cell's reply, which arrives as one or two frames, then parses it and moves
        /// to the next cell.
        /// </summary>
        void OnRetrieveDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            // The last two bytes of each frame are dropped before it is kept, so the buffer holds
            // only the remaining bytes of each part.
            data.RemoveRange(data.Count - 2, 2);

            // A first part of exactly 132 bytes means the cell continues, so part 1 is requested
            // with the handler still attached and the second frame is appended to the same buffer.
            // Any other running total, such as 132 + 40 = 172, counts as a complete cell.
            if (data.Count == 132)
            { 
                 MZC304CommandBuilder cb = new MZC304CommandBuilder();
                DataFrame Data = cb.GetData(List_Banks[BankCount], CellsCount, 1);
                SearchObject.DataManager.Send(Data);
            }
            else
            {
                Program_Log.LogError("Read Structure: Bank - " + List_Banks[BankCount] + "Cells - " + CellsCount);
                Program_Log.LogError(data.ToArray(), "");
                // Detached here because GetData attaches it again for the next cell, which keeps a
                // single subscription.
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrameReceived;

                MZC304Parser mZC304Parser = new MZC304Parser();
               
                // Picks the list by bank number, not by position in List_Banks.
                switch (List_Banks[BankCount])
                {
                    case 0:
                        Result0.Add(mZC304Parser.ParseData(data));
                        break;
                    case 1:
                        Result1.Add(mZC304Parser.ParseData(data));
                        break;
                    case 2:
                        Result2.Add(mZC304Parser.ParseData(data));
                        break;
                    case 3:
                        Result3.Add(mZC304Parser.ParseData(data));
                        break;
                    case 4:
                        Result4.Add(mZC304Parser.ParseData(data));
                        break;
                    case 5:
                        Result5.Add(mZC304Parser.ParseData(data));
                        break;
                    case 6:
                        Result6.Add(mZC304Parser.ParseData(data));
                        break;
                    case 7:
                        Result7.Add(mZC304Parser.ParseData(data));
                        break;
                    case 8:
                        Result8.Add(mZC304Parser.ParseData(data));
                        break;
                    case 9:
                        Result9.Add(mZC304Parser.ParseData(data));
                        break;
                    default:
                        break;
                          
                }
                // Cleared before GetData so the next cell starts from an empty buffer.
                data.Clear();
                GetData();
            }

        }

        #endregion

        #region Configuration Retrieval
        /// <summary>
        /// Starts reading which cells are selected in each bank. The result arrives through
        /// InvokeConfigRetrievingFinished after all ten bank queries are answered.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            // Stored even when the call is refused because an operation is in progress.
            structType = structureType;
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // Resets the query counter and collected values so that ReadConfig starts
                    // again at bank 0.
                    banks = 0; LastInBank.Clear();
                    if (SearchObject.Type == InterfaceType.OR1)
                    {
                        _isOperationInProgress = true;
                        // A one-byte frame is sent and the Reset line is pulsed for 25 ms before
                        // DTR is raised and connecting begins.
                        DataFrame reset = new DataFrame(new byte[] { 0x75 }, 0, 0);
                        ((OR1Manager)SearchObject.DataManager).StartCommunication();
                        ((OR1Manager)SearchObject.DataManager).Send(reset);

                        ((OR1Manager)SearchObject.DataManager).Reset = true;
                        Thread.Sleep(25);
                        ((OR1Manager)SearchObject.DataManager).Reset = false;

                        ((OR1Manager)SearchObject.DataManager).DTR = true;
                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                        Thread.Sleep(20);

                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MZC304);

                        int i = 0;
                        bool isConfigReadingFinished = false;
                        // Despite its name, this holds a deadline 80 seconds ahead. The loop
                        // blocks the calling thread and polls the status, with 200 ms pauses
                        // between reconnect attempts.
                        DateTime readingStarted = DateTime.Now.AddSeconds(80);
                        do
                        {
                            switch (((OR1Manager)SearchObject.DataManager).Status)
                            {
                                case OR1Manager.OR1Status.Connecting:
                                    ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                    Thread.Sleep(200);
                                    break;
                                case OR1Manager.OR1Status.Scanning:
                                    ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                    Thread.Sleep(200);
                                    break;
                                // InvalidPin and Locked get two retries, counted in i; a third
                                // occurrence ends the operation with PinInvalid.
                                case OR1Manager.OR1Status.InvalidPin:
                                case OR1Manager.OR1Status.Locked:
                                    if (i < 2)
                                    {
                                        i++;
                                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                        Thread.Sleep(200);
                                    }
                                    else
                                    {
                                        isConfigReadingFinished = true;
                                        RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                    }
                                    break;
                                // Once connected, it waits 500 ms and sends the version request,
                                // whose reply drives the rest of the phase.
                                case OR1Manager.OR1Status.Connected:
                                    isConfigReadingFinished = true;
                                    Thread.Sleep(500);
                                    GetVersion();
                                    break;
                                default:
                                    ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                    Thread.Sleep(200);
                                    break;
                            }
                        }
                        while (!isConfigReadingFinished && DateTime.Now < readingStarted);
                        // Running past the deadline is also reported as PinInvalid.
                        if (DateTime.Now > readingStarted)
                            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                    }
                    else
                    {
                        // Non-OR1 interfaces skip connecting and the version read and go straight
                        // to the bank queries.
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MZC304);
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        ReadConfig();
                    }
                }
                else
                    throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// After an OR1 connection, requests the software version with a 4000 timeout and DTR low;
        /// ReceivedEnableMeter handles the reply.
        /// </summary>
        void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + _model.ToString());
            ((OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;
            MZC304CommandBuilder cb = new MZC304CommandBuilder();
            DataFrame enableMeter = cb.VersionFrame();
            ((OR1Manager)SearchObject.DataManager).Timeout(4000);
            ((OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1Manager)SearchObject.DataManager).Send(enableMeter);
        }

        /// <summary>
        /// Handles a single reply: it detaches itself so that later frames reach only the bank
        /// query handler.
        /// </summary>
        void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
            string result = System.Text.Encoding.ASCII.GetString(e.Data);
            // The reply is read as ASCII and characters 10 to 13 become the version; a reply
            // shorter than 14 characters makes Substring throw ArgumentOutOfRangeException.
            _basicInformation.SoftwareVersion = result.Substring(10, 4);

            ReadConfig();
        }

        /// <summary>
        /// banks and LastInBank are reset when a config read starts.
        /// </summary>
        int banks;
        /// <summary>
        /// Runs once at the start and once after each bank reply. Each call queries bank number
        /// banks or, after the tenth reply, finishes. Progress rises 10 per bank, so 3 replies show
        /// 30 percent.
        /// </summary>
        void ReadConfig()
        {
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));

            if (banks < 10)
            {
                Program_Log.LogError("Read Config: Bank - " + banks);
                if (SearchObject.Type == InterfaceType.OR1)
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                else
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                MZC304CommandBuilder cb = new MZC304CommandBuilder();
                DataFrame cellConfigFrame = cb.LastSelectedCellIndex(banks);
                SearchObject.DataManager.Send(cellConfigFrame);
            }
            else
            {
                // Cleared before the finished event, so listeners may start ReadStructure at once.
                _isOperationInProgress = false;
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                // Copies by index, so CellRanges needs at least as many entries as there were
                // replies. A value of zero here makes ReadStructure skip that bank.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    _currentReadingConfig.CellRanges[i].LastCellInBank = LastInBank[i];
                }

                ConfigRetrievedEventArgs arguments = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, arguments);
            }
        }

        /// <summary>
        /// Takes each bank query reply in turn and keeps its first byte as that bank's last
        /// selected cell.
        /// </summary>
        void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");

            // Incremented before ReadConfig so the next call queries the following bank, or
            // finishes after ten.
            banks++;
            // A null reply is stored as 0, so that bank is later skipped when the structure is
            // read.
            LastInBank.Add(e.Data != null ? e.Data[0] : 0);
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;

            // Pauses 100 ms between bank queries.
            Thread.Sleep(100);
            ReadConfig();
        }
        
        #endregion

        #region EventHandlers
        /// <summary>
        /// Any error from the data manager is reported as ConnectionLost, or as Aborted when an
        /// abort is pending.
        /// </summary>
        void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// When an abort is pending, any error is reported as Aborted instead. The flag is cleared
        /// before the recursive call, so it runs the teardown once. All handlers are detached so a
        /// late frame cannot continue the sequence.
        /// </summary>
        void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            // Removing a handler that is not attached does nothing for .NET events, so every
            // handler is detached whichever phase failed. OR1 also disconnects before it stops
            // communication.
            if (SearchObject.Type == InterfaceType.OR1)
            {
                ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveDataFrameReceived;

                ((OR1Manager)SearchObject.DataManager).Disconnect();
                ((OR1Manager)SearchObject.DataManager).StopCommunication();
            }
            else
            {
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= ReceivedEnableMeter;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrameReceived;
                SearchObject.DataManager.StopCommunication();
            }
      
            // Cleared before the error event, so a listener can start a new operation from inside
            // it.
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
        #endregion

    }
}
