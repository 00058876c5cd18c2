/*
 * Reads an MRU120 meter's stored results over a serial port, Bluetooth or an OR1 link, in two
 * operations. RetrieveStructureConfig asks the meter, bank by bank for ten banks, for its last
 * used cell and returns a BanksAndCellsConfig; ReadStructure then fetches every requested cell of
 * every selected bank. Both are event-driven chains: each step subscribes one DataFrameReceived
 * handler and sends one frame, and that handler unsubscribes itself and calls the next step, so
 * one request is outstanding at a time. A non-empty cell costs four exchanges (result header,
 * result bytes, date header, date bytes); the buffered result and date are then parsed into the
 * bank's list. The read-state fields are shared across these callbacks, and _isOperationInProgress
 * blocks a new operation until the chain finishes or RaiseCommunicationError tears it down.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Threading;
using NorveLor.CommunicationHandlers.FetcherEventArgs;

namespace NorveLor.Meters
{
    /// <summary>
    /// Meter implementation for the MRU120 that drives its requests as a chain of callbacks on
    /// SearchObject.DataManager, casting it to OR1Manager on the OR1 interface.
    /// </summary>
    class MRU120 : Meter
    {
        /// <summary>
        /// Bytes of one stored result in the results file; the amount requested per cell and the
        /// size of the slice handed to the parser.
        /// </summary>
        private static  int RESULT_SET_SIZE = 32;
        /// <summary>
        /// Bytes added before the first result slot in the offset arithmetic of
        /// GetExpectedDataCount and GetExpectedMeasDataCount.
        /// </summary>
        private static  int HEADER_SIZE = 16;

        /// <summary>
        /// Meter-side path of the results file that GetData reads one result slot at a time.
        /// </summary>
        private readonly string _pathToResultsFile = "A2:/Measures/measures.arch";
        private readonly string _pathToMetadataFile = "A2:/Measures/.metadata";
        /// <summary>
        /// Meter-side path of the date file, read 4 bytes per cell by DataFrameReceived.
        /// </summary>
        private readonly string _pathToMeasDate = "A2:/Measures/measdate.arch";

        /// <summary>
        /// Checked and cleared by RaiseCommunicationError and reset at the end of a read.
        /// </summary>
        private bool _isMarkedForAbort = false;
        /// <summary>
        /// Structure being filled by ReadStructure; the ten result lists are appended to it when
        /// the last bank is done, and it is the payload of the finished event.
        /// </summary>
        private MemoryStructure _currentStructure;
        /// <summary>
        /// Last structure type passed to RetrieveStructureConfig, stored before the in-progress
        /// check.
        /// </summary>
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// Config being built by RetrieveStructureConfig; ReadConfig writes the per-bank last cells
        /// into its CellRanges before reporting it.
        /// </summary>
        private StructureConfig _currentReadingConfig;

        /// <summary>
        /// One-based bank numbers (CellRanges index plus one) of the ranges that have a last cell
        /// above zero, in range order.
        /// </summary>
        private List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat list of (first cell, last cell) pairs, one pair per entry of List_Banks: entry k of
        /// List_Banks has its first cell at index 2k and its last at 2k+1.
        /// </summary>
        private List<int> List_CellsInBank = new List<int>();

        /// <summary>
        /// Sum of the last cells of the selected banks; the denominator of the percentage in
        /// GetData. It is above zero whenever GetData runs, because a bank is selected only when
        /// its last cell is above zero.
        /// </summary>
        private int progress = 0;
        /// <summary>
        /// Index into List_Banks of the bank being read, and the pair index into List_CellsInBank.
        /// </summary>
        private int BankCount = 0;
        /// <summary>
        /// Cell number being read within the current bank; GetData increments it before use, so it
        /// is set one below the next cell to read.
        /// </summary>
        private int CellsCount = 0;
        /// <summary>
        /// Number of GetData calls so far, the numerator of the percentage.
        /// </summary>
        private int progressBar = 0;

        /// <summary>
        /// Both values are taken from the header reply to a results-file request; chunksCount
        /// decides how many bytes the following reply must total.
        /// </summary>
        private uint fileSize;
        private ushort chunksCount;
        /// <summary>
        /// Byte offset just past the slot being requested; the request starts one slot size (or one
        /// date size) before it.
        /// </summary>
        private int expectedDataCount;

        /// <summary>
        /// Result lists for banks 1 to 10 in that order; Result0 belongs to bank 1. They are
        /// appended to the structure in this order, so each list's position in Structure matches
        /// its bank.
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
        /// Accumulates the reply to the results metadata request; it is kept after
        /// DataFrameReceived finds a non-empty result, because GetDate slices the result from it
        /// later.
        /// </summary>
        private List<byte> data = new List<byte>();
        /// <summary>
        /// Accumulates the replies of the date requests; cleared between the header reply and the
        /// metadata reply.
        /// </summary>
        private List<byte> date = new List<byte>();
        /// <summary>
        /// One-based number of the bank whose last cell ReadConfig asks for next; runs from 1 to
        /// 11, and 11 ends the config read.
        /// </summary>
        private int banks = 1;
        /// <summary>
        /// One byte per bank from the config replies, in bank order, so values range from 0 to 255.
        /// </summary>
        private List<byte> LastInBank = new List<byte>();
        /// <summary>
        /// Status codes numbered implicitly from 0 up, so STATUS_COUNT equals 21, the number of
        /// members before it.
        /// </summary>
        public enum DOSStatus
        {
            STATUS_OK = 0x00,
            STATUS_BUSY,
            STATUS_INVALIDARGUMENT,
            STATUS_NOTFOUND,
            STATUS_ALREADYEXISTS,
            STATUS_READONLYFS,
            STATUS_MAXLIMIT,
            STATUS_NOTAFILE,
            STATUS_NOTADIRECTORY,
            STATUS_CRCERROR,
            STATUS_INTEGRITYERROR,
            STATUS_NOMEMORY,
            STATUS_NOTSET,
            STATUS_INUSE,
            STATUS_IOERROR,
            STATUS_NODISKSPACE,
            STATUS_NOTOPEN,
            STATUS_TOOBIG,
            STATUS_NOTEMPTY,
            STATUS_ACCESSDENIED,
            STATUS_OBJECTREADONLY,
            STATUS_COUNT
        }
       
        /// <summary>
        /// Only sets the model; the connection comes from SearchObject when an operation starts.
        /// </summary>
        public MRU120()
        {
            _model = Meter.MeterModel.MRU120;
        }

        /// <summary>
        /// Clears everything one ReadStructure run leaves behind. The result lists are replaced
        /// rather than cleared because the previous run added them to its structure, and clearing
        /// would empty that structure's lists too.
        /// </summary>
        private void ResetReadState()
        {
            List_Banks.Clear();
            List_CellsInBank.Clear();
            progress = 0;
            BankCount = 0;
            CellsCount = 0;
            progressBar = 0;
            data.Clear();
            date.Clear();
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
        }
        
        /// <summary>
        /// Reads the cells selected by a banks-and-cells config. If an operation is already in
        /// progress the call does nothing; otherwise any other memory type throws
        /// OperationIsNotSupportedException.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + this._model.ToString());
            if (!_isOperationInProgress)
            {
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    // Reset after the new structure is created and before the ranges are scanned,
                    // so the lists below start empty for this read.
                    ResetReadState();
                    // Builds the bank selection. Example: ranges (first 0, last 5), (0, 0), (3, 7)
                    // give List_Banks [1, 3], List_CellsInBank [0, 5, 3, 7] and progress 12; the
                    // middle bank is skipped because its last cell is 0.
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add((i + 1));
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        }
                        // Primes CellsCount from the first selected bank's first cell, one below
                        // the cell to read because GetData increments first. A first cell of 0
                        // leaves CellsCount at 0, so reading starts at cell 1; a first cell of 4
                        // gives 3, so reading starts at 4.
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
                    // With no selected bank the finished event fires at once with the empty
                    // structure, and no connection is opened.
                    if (List_Banks.Count != 0)
                    {
                        switch (SearchObject.Type)
                        {
                            case InterfaceType.SerialPort:
                            case InterfaceType.Bluetooth:
                                {
                                    _isOperationInProgress = true;
                                    SearchObject.Initialize(MeterModel.MRU120);
                                    // The error handler is attached for the whole read and removed
                                    // only in GetData's final branch or in
                                    // RaiseCommunicationError.
                                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                                    SearchObject.DataManager.StartCommunication();
                                    GetData();
                                    break;
                                }
                            case InterfaceType.OR1:
                                {
                                    _isOperationInProgress = true;
                                    SearchObject.Initialize(MeterModel.MRU120);
                                    ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                                    ((OR1Manager)SearchObject.DataManager).StartCommunication();
                                    ((OR1Manager)SearchObject.DataManager).DTR = false;
                                    ((OR1Manager)SearchObject.DataManager).Timeout(2000);
                                    // The OR1 link is set up with DTR off and a 2000 timeout
                                    // before the first request; GetData then runs the chain from
                                    // here.
                                    GetData();
                                    break;
                                }
                            default:
                                {
                                    // An interface type this method does not handle reports the
                                    // empty structure without reading.
                                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                                    break;
                                }
                        }
                    }
                    else
                    {
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                    return;
                }

                throw new OperationIsNotSupportedException();
            }
        }
        /// <summary>
        /// Sends the request for the next cell, moves to the next selected bank when the current
        /// one is past its last cell, or finishes the read. It is re-entered from DataFrameReceived
        /// and GetDate after each cell, so this is the loop step of the chain.
        /// </summary>
        private void GetData()
        {
            // Example: progress 12 and progressBar 3 give 25 percent. The percentage reflects
            // calls made so far, counted before this call's request is sent.
            float percentage = ((float)progressBar / (float)progress * 100);
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)percentage));
            progressBar++;
            CellsCount++;
            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    {
                        // Compares with the current bank's last cell. Example: bank 2, cell 3
                        // gives expectedDataCount 16 + (99*1 + 3)*32 = 3280, so the request covers
                        // 32 bytes starting at offset 3248 of the results file.
                        if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
                        {
                            Program_Log.LogError("Read Data: Bank - " + List_Banks[(BankCount)] + " Cells - " + CellsCount);
                            SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                            MRU120CommandBuilder builder = new MRU120CommandBuilder();
                            expectedDataCount = GetExpectedDataCount(List_Banks[(BankCount)], CellsCount);
                            var dataFrame = builder.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - (MRU120.RESULT_SET_SIZE)), (uint)MRU120.RESULT_SET_SIZE);
                            SearchObject.DataManager.Send(dataFrame);
                        }
                        else
                        {
                            // Moves to the next pair of List_CellsInBank; a first cell of 0 is
                            // read as 1, any other first cell is read as given. This branch sends
                            // the first request for the new bank without another increment.
                            if (BankCount + 1 < List_Banks.Count)
                            {
                                BankCount++;
                                if (List_CellsInBank[BankCount * 2] == 0)
                                {
                                    CellsCount = List_CellsInBank[BankCount * 2] + 1;
                                }
                                else
                                {
                                    CellsCount = List_CellsInBank[BankCount * 2];
                                }
                                Program_Log.LogError("Read Data: Bank - " + List_Banks[(BankCount)] + " Cells - " + CellsCount);
                                SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                                MRU120CommandBuilder builder = new MRU120CommandBuilder();
                                expectedDataCount = GetExpectedDataCount(List_Banks[(BankCount)], CellsCount);
                                var dataFrame = builder.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - (MRU120.RESULT_SET_SIZE)), (uint)MRU120.RESULT_SET_SIZE);
                                SearchObject.DataManager.Send(dataFrame);
                            }
                            else
                            {
                                // Final step: all banks are read, so the link is stopped, both
                                // handlers are removed and the ten lists are appended to the
                                // structure in bank order before the flags are cleared and the
                                // finished event fires.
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
                        break;
                    }
                case InterfaceType.OR1:
                    {
                        // Same flow as the serial and Bluetooth branch, with each call made
                        // through OR1Manager.
                        if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
                        {
                            Program_Log.LogError("Read Data: Bank - " + List_Banks[(BankCount)] + " Cells - " + CellsCount);
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                            MRU120CommandBuilder builder = new MRU120CommandBuilder();
                            expectedDataCount = GetExpectedDataCount(List_Banks[(BankCount)], CellsCount);
                            var dataFrame = builder.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - (MRU120.RESULT_SET_SIZE)), (uint)MRU120.RESULT_SET_SIZE);
                            ((OR1Manager)SearchObject.DataManager).Send(dataFrame);
                        }
                        else
                        {
                            if (BankCount + 1 < List_Banks.Count)
                            {
                                BankCount++;
                                if (List_CellsInBank[BankCount * 2] == 0)
                                {
                                    CellsCount = List_CellsInBank[BankCount * 2] + 1;
                                }
                                else
                                {
                                    CellsCount = List_CellsInBank[BankCount * 2];
                                }
                                Program_Log.LogError("Read Data: Bank - " + List_Banks[(BankCount)] + " Cells - " + CellsCount);
                                ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                                MRU120CommandBuilder builder = new MRU120CommandBuilder();
                                expectedDataCount = GetExpectedDataCount(List_Banks[(BankCount)], CellsCount);
                                var dataFrame = builder.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - (MRU120.RESULT_SET_SIZE)), (uint)MRU120.RESULT_SET_SIZE);
                                ((OR1Manager)SearchObject.DataManager).Send(dataFrame);
                                
                            }
                            else
                            {
                                ((OR1Manager)SearchObject.DataManager).StopCommunication();
                                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                                ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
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
                        break;
                    }
            }
        }
        /// <summary>
        /// Handles the header reply to a results-file request. Only a frame whose first byte is 83
        /// and second byte is 0 moves the chain on; any other frame leaves this handler attached
        /// and the request waiting.
        /// </summary>
        private void OnRetrieveContentCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            if (83 == e.Data[0])
            {
                Program_Log.LogError(e.Data, "");
                if (e.Data[1] == 0)
                {
                    Thread.Sleep(50);
                    // fileSize and chunksCount come from bytes 2 to 5 and 6 to 7 of the reply,
                    // read with BitConverter.
                    fileSize = BitConverter.ToUInt32(e.Data, 2); ;
                    chunksCount = BitConverter.ToUInt16(e.Data, 6);
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            {
                                // Swapping handlers before sending ensures the metadata reply is
                                // routed only to DataFrameReceived.
                                SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                                SearchObject.DataManager.DataFrameReceived += DataFrameReceived;
                                MRU120CommandBuilder builder = new MRU120CommandBuilder();
                                var dataFrame = builder.GetMetaData(chunksCount);
                                SearchObject.DataManager.Send(dataFrame);
                                break;
                            }

                        case InterfaceType.OR1:
                            {
                                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                                ((OR1Manager)SearchObject.DataManager).DataFrameReceived += DataFrameReceived;
                                MRU120CommandBuilder builder = new MRU120CommandBuilder();
                                var dataFrame = builder.GetMetaData(chunksCount);
                                ((OR1Manager)SearchObject.DataManager).Send(dataFrame);
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Collects the metadata reply for one cell, which may arrive over several frames, until it
        /// reaches exactly chunksCount*132 + 10 bytes; for chunksCount 2 that is 274 bytes. The
        /// result slot sits at offset 5 of the buffer.
        /// </summary>
        private void DataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            if (data.Count == (chunksCount * 132) + 10)
            {
                Program_Log.LogError(e.Data, "");
                // An all-zero slot counts as an unused cell: the bank's list gets an empty
                // ResultSet so cell positions stay aligned, and no date is requested.
                if (Empty(data.ToArray()))
                {
                    // Maps the bank number to its list, bank 1 to Result0 through bank 10 to
                    // Result9; a bank number outside 1 to 10 adds nothing.
                    switch (List_Banks[(BankCount)])
                    {
                        case 1:
                            {
                                Result0.Add(new ResultSet());
                                break;
                            }
                        case 2:
                            {
                                Result1.Add(new ResultSet());
                                break;
                            }
                        case 3:
                            {
                                Result2.Add(new ResultSet());
                                break;
                            }
                        case 4:
                            {
                                Result3.Add(new ResultSet());
                                break;
                            }
                        case 5:
                            {
                                Result4.Add(new ResultSet());
                                break;
                            }
                        case 6:
                            {
                                Result5.Add(new ResultSet());
                                break;
                            }
                        case 7:
                            {
                                Result6.Add(new ResultSet());
                                break;
                            }
                        case 8:
                            {
                                Result7.Add(new ResultSet());
                                break;
                            }
                        case 9:
                            {
                                Result8.Add(new ResultSet());
                                break;
                            }
                        case 10:
                            {
                                Result9.Add(new ResultSet());
                                break;
                            }
                    }
                    Thread.Sleep(50);
                    // Both buffers are cleared and this handler removed before GetData, because
                    // GetData attaches the header handler for the next cell.
                    data.Clear();
                    date.Clear();
                    if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                    {
                        SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                    }
                    else
                    {
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= DataFrameReceived;
                    }
                    GetData();
                }
                else
                {
                    // A non-empty slot needs its date: data is kept for GetDate and the date file
                    // is asked for 4 bytes. Example: bank 1, cell 3 gives GetExpectedMeasDataCount
                    // 16 + 3*4 = 28, so the request starts at offset 24.
                    MRU120CommandBuilder builder = new MRU120CommandBuilder();
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            {
                                SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                                SearchObject.DataManager.DataFrameReceived += GetDate;
                                Thread.Sleep(20);
                                expectedDataCount = GetExpectedMeasDataCount(List_Banks[(BankCount)], CellsCount);
                                var dataFrame = builder.Pobierz(_pathToMeasDate, (uint)(expectedDataCount - 4), (uint)4);
                                SearchObject.DataManager.Send(dataFrame);
                                break;
                            }
                        case InterfaceType.OR1:
                            {
                                // On OR1 the manager is cleared and the pause is longer before the
                                // date request is sent.
                                SearchObject.DataManager.Clear();
                                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= DataFrameReceived;
                                ((OR1Manager)SearchObject.DataManager).DataFrameReceived += GetDate;
                                Thread.Sleep(75);
                                expectedDataCount = GetExpectedMeasDataCount(List_Banks[(BankCount)], CellsCount);
                                var dataFrame = builder.Pobierz(_pathToMeasDate, (uint)(expectedDataCount - 4), (uint)4);
                                ((OR1Manager)SearchObject.DataManager).Send(dataFrame);
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Handles both replies of the date read. The first is a 10-byte header starting 83, 0,
        /// answered with a metadata request; the second is the metadata reply of chunksCount*132 +
        /// 10 bytes, reusing chunksCount from the results-file header rather than the date header.
        /// </summary>
        private void GetDate(object sender, FetcherDataReceivedEventArgs e)
        {
            date.AddRange(e.Data);
            if (date.Count == 10 && 83 == e.Data[0] && e.Data[1] == 0)
            {
                Thread.Sleep(20);
                // date is cleared so the metadata reply is measured from zero; otherwise its
                // length check would be off by the 10 header bytes.
                date.Clear();
                // The metadata frame is built with the MRU200 command builder.
                MRU200CommandBuilder builder1 = new MRU200CommandBuilder();
                var dataFrame = builder1.GetMetaData(chunksCount);
                if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.Send(dataFrame);
                }
                else
                {
                    SearchObject.DataManager.Clear();
                    Thread.Sleep(75);
                    ((OR1Manager)SearchObject.DataManager).Send(dataFrame);
                }
            }
            else if (date.Count == (chunksCount * 132) + 10)
            {
                // The date is the 4 bytes at offset 5 of the date buffer, parsed by the MRU200
                // parser; the result is the 32 bytes at offset 5 of data, which DataFrameReceived
                // kept for this step.
                MRU200Parser parser = new MRU200Parser();
                DateTime date1 = parser.ParseDate(BitConverter.ToUInt32(date.ToArray(), 5));
                MRU120Parser mru120Parser = new MRU120Parser();
                byte[] buffer = new byte[RESULT_SET_SIZE];
                Array.Copy(data.ToArray(), 5, buffer, 0, RESULT_SET_SIZE);
                // Same bank-to-list mapping as in DataFrameReceived, adding the parsed result at
                // the position of the current cell.
                switch (List_Banks[(BankCount)])
                {
                    case 1:
                        {
                            Result0.Add(mru120Parser.ParseData(buffer, date1));
                            break;
                        }
                    case 2:
                        {
                            Result1.Add(mru120Parser.ParseData(buffer, date1));
                            break;
                        }
                    case 3:
                        {
                            Result2.Add(mru120Parser.ParseData(buffer, date1));
                            break;
                        }
                    case 4:
                        {
                            Result3.Add(mru120Parser.ParseData(buffer, date1));
                            break;
                        }
                    case 5:
                        {
                            Result4.Add(mru120Parser.ParseData(buffer, date1));
                            break;
                        }
                    case 6:
                        {
                            Result5.Add(mru120Parser.ParseData(buffer, date1));
                            break;
                        }
                    case 7:
                        {
                            Result6.Add(mru120Parser.ParseData(buffer, date1));
                            break;
                        }
                    case 8:
                        {
                            Result7.Add(mru120Parser.ParseData(buffer, date1));
                            break;
                        }
                    case 9:
                        {
                            Result8.Add(mru120Parser.ParseData(buffer, date1));
                            break;
                        }
                    case 10:
                        {
                            Result9.Add(mru120Parser.ParseData(buffer, date1));
                            break;
                        }
                }
                Thread.Sleep(50);
                // Both buffers are emptied before the next cell, since every length check in the
                // chain compares exact counts.
                data.Clear();
                date.Clear();
                if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.DataFrameReceived -= GetDate;
                    SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                }
                else
                {
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= GetDate;
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= DataFrameReceived;
                }
                // Loops back for the next cell, bank or the end of the read.
                GetData();
            }
        }
        /// <summary>
        /// Builds a BanksAndCellsConfig by asking the meter for the last cell of each bank. If an
        /// operation is in progress the call does nothing; otherwise any memory type but
        /// BANKSANDCELLS throws OperationIsNotSupportedException.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + this._model.ToString());
            structType = structureType;
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // Restarts the bank counter and the collected bytes, so a second config read
                    // does not append to the first.
                    banks = 1;
                    LastInBank.Clear();
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            {
                                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                                _currentReadingConfig = new BanksAndCellsConfig(Meter.MeterModel.MRU120);
                                _isOperationInProgress = true;
                                SearchObject.Initialize(MeterModel.MRU120);
                                SearchObject.DataManager.StartCommunication();
                                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                                // On serial and Bluetooth the config read starts at once; on OR1
                                // the meter must first be connected and its version read.
                                ReadConfig();
                                break;
                            }
                        case InterfaceType.OR1:
                            {
                                _isOperationInProgress = true;
                                // Wakes the OR1 link: a start frame, a 25 ms pulse on Reset, then
                                // DTR on and a connect with the meter's serial number and PIN.
                                var startCommand = new DataFrame(new byte[] { 0x75 }, 0x00, 0x00);
                                ((OR1Manager)SearchObject.DataManager).StartCommunication();
                                ((OR1Manager)SearchObject.DataManager).Send(startCommand);
                                ((OR1Manager)SearchObject.DataManager).Reset = true;
                                Thread.Sleep(25);
                                ((OR1Manager)SearchObject.DataManager).Reset = false;
                                ((OR1Manager)SearchObject.DataManager).DTR = true;
                                ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                Thread.Sleep(20);
                                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                                _currentReadingConfig = new BanksAndCellsConfig(Meter.MeterModel.MRU120);
                                var retryAttempts = 0;
                                var check = false;
                                // Polls the OR1 status for up to 80 seconds, calling Connect again
                                // every 200 ms while connecting, scanning or in any other state.
                                var endDate = DateTime.Now.AddSeconds(80);
                                do
                                {
                                    switch (((OR1Manager)SearchObject.DataManager).Status)
                                    {
                                        case OR1Manager.OR1Status.Connecting:
                                            {
                                                ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                                Thread.Sleep(200);
                                                break;
                                            }
                                        case OR1Manager.OR1Status.Scanning:
                                            {
                                                ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                                Thread.Sleep(200);
                                                break;
                                            }
                                        case OR1Manager.OR1Status.InvalidPin:
                                        case OR1Manager.OR1Status.Locked:
                                            {
                                                // An invalid PIN or locked state is retried twice;
                                                // on the third occurrence the loop stops and a
                                                // PinInvalid error is raised.
                                                if (retryAttempts < 2)
                                                {
                                                    retryAttempts++;
                                                    ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                                    Thread.Sleep(200);
                                                }
                                                else
                                                {
                                                    check = true;
                                                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                                }
                                                break;
                                            }
                                        // Once connected the loop ends and GetVersion continues
                                        // the chain, which goes on to ReadConfig through
                                        // ReceivedEnableMeter.
                                        case OR1Manager.OR1Status.Connected:
                                            {
                                                check = true;
                                                Thread.Sleep(500);
                                                GetVersion();
                                                break;
                                            }
                                        default:
                                            {
                                                ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                                Thread.Sleep(200);
                                                break;
                                            }
                                    }
                                } while (!check && (DateTime.Now < endDate));
                                // Reaching the deadline without a connection is also reported as
                                // PinInvalid.
                                if (DateTime.Now > endDate)
                                {
                                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                }
                                break;
                            }
                        default:
                            {
                                // An interface type this method does not handle reports the config
                                // field as it stands, without contacting the meter.
                                InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(_currentReadingConfig));
                                break;
                            }
                    }
                    return;
                }

                throw new OperationIsNotSupportedException();
            }
        }
        /// <summary>
        /// Requests the meter's version text over OR1 with a 4000 timeout and DTR off; the reply
        /// goes to ReceivedEnableMeter.
        /// </summary>
        private void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + this._model.ToString());
            ((OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;
            MRU120CommandBuilder builder = new MRU120CommandBuilder();
            var dataFrame = builder.VersionFrame();
            ((OR1Manager)SearchObject.DataManager).Timeout(4000);
            ((OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1Manager)SearchObject.DataManager).Send(dataFrame);
        }
        /// <summary>
        /// Reads the version reply as ASCII: the meter name is characters 0 to 5 and the software
        /// version characters 7 to 10, so a reply shorter than 11 characters makes Substring throw.
        /// It then starts the per-bank config read.
        /// </summary>
        private void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
            string fromData = System.Text.Encoding.ASCII.GetString(e.Data);
            _basicInformation.MeterName = fromData.Substring(0, 6);
            _basicInformation.SoftwareVersion = fromData.Substring(7, 4);
            ReadConfig();
        }
        /// <summary>
        /// Requests the last cell of bank number banks, or finishes once all ten banks have
        /// answered. Reported progress is (banks - 1)*10, so bank 4 shows 30 percent and the finish
        /// shows 100.
        /// </summary>
        private void ReadConfig()
        {
            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    {
                        // Each request attaches the reply handler just before sending, and that
                        // handler removes itself, so each reply is taken once.
                        InvokeOperationProgress(this, new OperationProgressEventArgs((banks - 1) * 10));
                        if (banks <= 10)
                        {
                            Program_Log.LogError("Read Config: Bank - " + banks);
                            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                            MRU120CommandBuilder builder = new MRU120CommandBuilder();
                            var dataFrame = builder.LastCellInBank(banks);
                            SearchObject.DataManager.Timeout(2000);
                            SearchObject.DataManager.Send(dataFrame);
                        }
                        else
                        {
                            // Completion: stops the link, removes the handlers, copies the
                            // collected last cells into the config and fires the finished event.
                            SearchObject.DataManager.StopCommunication();
                            _isOperationInProgress = false;
                            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                            // LastInBank fills in bank order, so entry i belongs to CellRanges[i].
                            // The list and the banks counter are reset when a new config read
                            // starts.
                            for (int i = 0; i < LastInBank.Count; i++)
                            {
                                ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                            }
                            ConfigRetrievedEventArgs config = new ConfigRetrievedEventArgs(_currentReadingConfig);
                            InvokeConfigRetrievingFinished(this, config);
                        }
                        break;
                    }
                case InterfaceType.OR1:
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs((banks - 1) * 10));
                        if (banks <= 10)
                        {
                            Program_Log.LogError("Read Config: Bank - " + banks);
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                            MRU120CommandBuilder builder = new MRU120CommandBuilder();
                            var dataFrame = builder.LastCellInBank(banks);
                            ((OR1Manager)SearchObject.DataManager).Timeout(2000);
                            ((OR1Manager)SearchObject.DataManager).Send(dataFrame);
                        }
                        else
                        {
                            ((OR1Manager)SearchObject.DataManager).StopCommunication();
                            _isOperationInProgress = false;
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                            // Same copy as in the serial and Bluetooth branch: LastInBank entry i
                            // goes to CellRanges[i].
                            for (int i = 0; i < LastInBank.Count; i++)
                            {
                                ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                            }
                            ConfigRetrievedEventArgs config = new ConfigRetrievedEventArgs(_currentReadingConfig);
                            InvokeConfigRetrievingFinished(this, config);
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Takes one bank's reply: only the first byte is kept as that bank's last cell, then the
        /// bank counter advances and ReadConfig asks for the next bank.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            else
            {
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            LastInBank.Add(e.Data[0]);
            banks++;
            Thread.Sleep(20);
            ReadConfig();
        }
        /// <summary>
        /// Any communication error reported by the manager ends the running operation as
        /// ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }
        /// <summary>
        /// On abort the method calls itself with Aborted. That call reaches teardown because the
        /// flag is cleared before it.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            // Removes every reply handler this class attaches, so a late frame cannot re-enter the
            // chain, then stops the link.
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= GetDate;
            SearchObject.DataManager.DataFrameReceived -= ReceivedEnableMeter;
            SearchObject.DataManager.StopCommunication();
            // The in-progress flag is cleared before the error event fires, so a listener reacting
            // to it finds the meter idle and can start another operation.
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
        /// <summary>
        /// End offset of a result slot: the header plus 99 slots per earlier bank plus the cell
        /// number, times 32. Example: bank 1, cell 1 gives 16 + 1*32 = 48, so the slot starts at
        /// 16.
        /// </summary>
        private int GetExpectedDataCount(int bank, int cell)
        {
            return MRU120.HEADER_SIZE + (99 * (bank - 1) + cell) * MRU120.RESULT_SET_SIZE;
        }
        /// <summary>
        /// Same layout with 4-byte entries for the date file. Example: bank 2, cell 1 gives 16 +
        /// 100*4 = 416, so the entry starts at 412.
        /// </summary>
        private int GetExpectedMeasDataCount(int bank, int cell)
        {
            return MRU120.HEADER_SIZE + (99 * (bank - 1) + cell) * 4;
        }
        /// <summary>
        /// Tests the 32 result bytes at offset 5 of a reply buffer; true only when every one is
        /// zero. The buffer must hold at least 37 bytes, or Array.Copy throws.
        /// </summary>
        private bool Empty(byte[] data)
        {
            byte[] OneResultSet = new byte[RESULT_SET_SIZE];
            Array.Copy(data, 5, OneResultSet, 0, RESULT_SET_SIZE);
            for (int i = 0; i < OneResultSet.Length; i++)
            {
                if (OneResultSet[i] != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
