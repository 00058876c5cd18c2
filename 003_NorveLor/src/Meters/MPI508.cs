/*
 * Reads two kinds of MPI508 memory, bank-and-cell measurements and logger samples, and separately
 * retrieves the configuration that bounds each read. The reads run as a chain of handlers. For
 * banks and cells the chain goes GetData, then ReceivedMesType, then one ReceivedDataFrame per
 * measurement type, then back to GetData for the next cell. For the logger it goes ReadLogger,
 * ReceivedStatusLogger, then alternating ReadLoggerBlock and ReceivedDataLogger per block. All
 * progress lives in instance fields shared by these handlers, so only one run can be active;
 * _isOperationInProgress enforces that until a finish or error path clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using NorveLor;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;


namespace NorveLor.Meters
{
    /// <summary>
    /// Reads banks-and-cells measurements and logger samples from an MPI508 through a chain of
    /// request/response handlers: each handler unsubscribes itself, then sends the next request.
    /// </summary>
    class MPI508 : Meter
    {
        /// <summary>
        /// When set, the next communication error is reported as Aborted instead of ConnectionLost.
        /// </summary>
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        private MemoryType structType;
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Sum of LastCellInBank over active banks; the divisor for the percentage in GetData.
        /// </summary>
        int progress = 0;
        /// <summary>
        /// Index into List_Banks of the bank being read, not a number of banks.
        /// </summary>
        int BankCount = 0;
        /// <summary>
        /// Cell number being read in the current bank; GetData increments it before each request.
        /// </summary>
        int CellsCount = 0;
        /// <summary>
        /// Number of GetData calls so far; the numerator of the bank-and-cell progress percentage.
        /// </summary>
        int progressBar = 0;
        /// <summary>
        /// Number of 18-byte replies collected for the current cell, which is also the index of the
        /// next entry of Typy_Pomiarow to request.
        /// </summary>
        int count = 0;
        /// <summary>
        /// 1-based bank numbers whose configured LastCellInBank is above zero, in ascending order.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat pairs of first and last cell, so the bank at List_Banks index k has its first cell
        /// at 2k and its last at 2k+1.
        /// </summary>
        List<int> List_CellsInBank = new List<int>();

        /// <summary>
        /// One list per bank: Result0 receives bank 1 and Result9 bank 10, each holding one
        /// ResultSet per cell in the order the cells were read.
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
        /// Measurement types reported for the current cell, as 1-based bit positions of the type
        /// reply.
        /// </summary>
        List<int> Typy_Pomiarow = new List<int>();
        /// <summary>
        /// Completed 18-byte replies for the current cell, one per entry of Typy_Pomiarow.
        /// </summary>
        List<List<byte>> data = new List<List<byte>>();
        /// <summary>
        /// Bytes of the reply being assembled, since one reply can arrive in several frames.
        /// </summary>
        List<byte> measData = new List<byte>();

        List<ResultSet> logger_result = new List<ResultSet>();
        /// <summary>
        /// Samples collected in four-per-block mode, padded with NaN in front.
        /// </summary>
        List<float> data_Logger_U_I = new List<float>();
        /// <summary>
        /// ReadFrom and ReadTo are advanced while reading and drive the progress percentage and the
        /// loop ends.
        /// </summary>
        int ReadFrom = 0;
        int ReadTo = 0;
        /// <summary>
        /// Unchanged copy of the requested range, passed to the parser at the end.
        /// </summary>
        int LoggerReadFrom = 0;
        int LoggerReadTo = 0;
        /// <summary>
        /// Samples per logger block: 1 or 4, chosen from the logger status, which selects the
        /// branch in ReadLoggerBlock and ReceivedDataLogger.
        /// </summary>
        int Liczba_probek_w_bloku = 0;
        /// <summary>
        /// Number of the next logger block to request.
        /// </summary>
        int start_logger_block = 0;
        /// <summary>
        /// Next bank to query while retrieving the configuration, from 1 up to 10.
        /// </summary>
        int bank = 1;
        List<int> LastInBank = new List<int>();
        /// <summary>
        /// Parsed logger status, reused by every later logger parse call.
        /// </summary>
        LoggerStatus status;

        public MPI508()
        {
            _model = MeterModel.MPI508;
        }

        /// <summary>
        /// Does nothing while another read or configuration retrieval runs; a MemoryType other than
        /// the two handled falls through with no event raised.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (!_isOperationInProgress)
            {
                switch (config.MemoryType)
                {
                    case MemoryType.BANKSANDCELLS:
                        _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                        // The instance is reused across reads, so all per-read state is reset. The
                        // Result lists are replaced rather than cleared because the previous
                        // structure still holds the old list objects.
                        List_Banks.Clear();
                        List_CellsInBank.Clear();
                        progress = 0;
                        progressBar = 0;
                        BankCount = 0;
                        CellsCount = 0;
                        Typy_Pomiarow.Clear();
                        data = new List<List<byte>>();
                        measData = new List<byte>();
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
                        // Example: CellRanges of (1,4), (0,0), (2,5) gives List_Banks [1,3],
                        // List_CellsInBank [1,4,2,5] and progress 9.
                        for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                        {
                            InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                            //aktywne banki - wszystkie wybrane
                            if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                            {
                                List_Banks.Add(i + 1);
                                List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                                List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                                progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                            }
                            // Only the first active bank decides the start. A first cell of 3
                            // gives 2, and a first cell of 0 or 1 gives 0, so the increment in
                            // GetData lands on cell 3 or cell 1.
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
                        // With no active bank nothing is sent, and the empty structure is reported
                        // at once. With at least one, progress is above zero, so the division in
                        // GetData is defined.
                        if (List_Banks.Count != 0)
                        {
                            _isOperationInProgress = true;
                            // The error handler is attached before communication starts, and
                            // GetData then sends the first request of the chain.
                            SearchObject.Initialize(MeterModel.MPI508);
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            SearchObject.DataManager.StartCommunication();
                            SearchObject.DataManager.Timeout(3000);
                            GetData();
                        }
                        else
                        {
                            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                        }
                        break;
                    case MemoryType.LOGGER:
                        _currentStructure = new LoggerStructure((LoggerConfig)config);
                        // A ReadTo of 0 means there is nothing to read, so an empty structure is
                        // returned.
                        if (((LoggerConfig)config).ReadTo != 0)
                        {
                            // The range is copied twice: ReadFrom and ReadTo advance during the
                            // read, while LoggerReadFrom and LoggerReadTo keep the requested
                            // bounds.
                            ReadFrom = ((LoggerConfig)config).ReadFrom;
                            ReadTo = ((LoggerConfig)config).ReadTo;
                            LoggerReadFrom = ReadFrom;
                            LoggerReadTo = ReadTo;
                            logger_result = new List<ResultSet>();
                            data_Logger_U_I = new List<float>();
                            _isOperationInProgress = true;
                            SearchObject.Initialize(MeterModel.MPI508);
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            SearchObject.DataManager.StartCommunication();
                            SearchObject.DataManager.Timeout(3000);
                            ReadLogger();
                        }
                        else
                        {
                            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Each call moves to the next cell, or to the next bank, or ends the read. It sends the
        /// type request for that cell and returns; ReceivedMesType or ReceivedDataFrame call it
        /// again once the cell is done.
        /// </summary>
        private void GetData()
        {
            // Example: progress 9, third call, so progressBar is 2 and the reported value is
            // (int)22.2, which is 22.
            float progressPercent = ((float)progressBar / (float)progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)progressPercent));
            progressBar++;
            CellsCount++;
            // Cells up to the bank's last cell are requested one by one.
            if (CellsCount <= List_CellsInBank[(BankCount*2)+1])
            {
                Program_Log.LogError("Read Data: Bank " + List_Banks[BankCount].ToString()+ " Cells " + CellsCount.ToString());
                SearchObject.DataManager.DataFrameReceived += ReceivedMesType;
                MPI508CommandBuilder mPI508CommandBuilder = new MPI508CommandBuilder();
                DataFrame request = mPI508CommandBuilder.TypyPomiarow(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(request);
            }
            else
            {
                // Past the last cell, the reader moves to the next active bank and starts at its
                // first cell. A first cell of 0 is treated as 1. No increment happens here because
                // this call sends the request itself.
                if ((BankCount+1) < List_Banks.Count)
                {
                    BankCount++;
                    if (List_CellsInBank[(BankCount*2)] == 0)
                    {
                        CellsCount = List_CellsInBank[(BankCount * 2)]+1;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[(BankCount * 2)];
                    }
                    
                    Program_Log.LogError("Read Data: Bank " + List_Banks[BankCount].ToString() + " Cells " + CellsCount.ToString());
                    SearchObject.DataManager.DataFrameReceived += ReceivedMesType;
                    MPI508CommandBuilder mPI508CommandBuilder = new MPI508CommandBuilder();
                    DataFrame request = mPI508CommandBuilder.TypyPomiarow(List_Banks[BankCount], CellsCount);
                    SearchObject.DataManager.Send(request);
                }
                else
                {
                    // After the last cell of the last bank, all ten Result lists are added in
                    // order. Structure index n - 1 then belongs to bank n, and banks that were not
                    // read get empty lists.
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
        /// Handles the reply to a type request; it is detached first so that each reply is handled
        /// once.
        /// </summary>
        private void ReceivedMesType(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError("Meas Type:");
            Program_Log.LogError(e.Data);
            SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
            // Bit i of the reply sets type i + 1, counting from the low bit of byte 0. For
            // example, a first byte of 0x05 gives types 1 and 3. The loop reads 36 bits, which
            // needs at least five bytes.
            BitArray bitArray = new BitArray(e.Data);
            for (int i = 0; i < 36; i++)
            {
                if (bitArray[i] == true)
                {
                    Typy_Pomiarow.Add(i+1);
                }
            }
            
            // A cell with no types still gets an empty ResultSet, keeping one entry per cell in
            // the bank's list. Bank numbers outside 1..10 add nothing.
            if (Typy_Pomiarow.Count == 0)
            {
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
                Typy_Pomiarow.Clear();
                // Pauses 20 ms before the next cell's request.
                System.Threading.Thread.Sleep(20);
                GetData();
            }
            else
            {
                // Resets the per-cell reply counter and asks for the first reported type;
                // ReceivedDataFrame requests the rest.
                count = 0;
                System.Threading.Thread.Sleep(20);
                MPI508CommandBuilder mPI508CommandBuilder = new MPI508CommandBuilder();
                SearchObject.DataManager.DataFrameReceived += ReceivedDataFrame;
                SearchObject.DataManager.Send(mPI508CommandBuilder.GetData(List_Banks[BankCount], CellsCount, Typy_Pomiarow[0]));
            }
        }

        /// <summary>
        /// Collects one 18-byte reply per measurement type. The reply may arrive in parts, so the
        /// handler stays attached until the byte count reaches 18.
        /// </summary>
        private void ReceivedDataFrame(object sender, FetcherDataReceivedEventArgs e)
        {
            measData.AddRange(e.Data);
            if (measData.Count == 18)
            {
                Program_Log.LogError("Data Byte:");
                Program_Log.LogError((measData.ToArray()));
                SearchObject.DataManager.DataFrameReceived -= ReceivedDataFrame;
                data.Add(measData);
                count++;
                if (Typy_Pomiarow.Count > count)
                {
                    // A new list is needed because data still refers to the one just completed.
                    measData = new List<byte>();
                    SearchObject.DataManager.DataFrameReceived += ReceivedDataFrame;
                    MPI508CommandBuilder mPI508CommandBuilder = new MPI508CommandBuilder();
                    SearchObject.DataManager.Send(mPI508CommandBuilder.GetData(List_Banks[BankCount], CellsCount, Typy_Pomiarow[count]));
                }
                else
                {
                    // All types for the cell are in, so the replies are parsed together into one
                    // ResultSet for the bank's list. The per-cell state is then cleared before
                    // GetData moves on.
                    MPI510Parser mPI510Parser = new MPI510Parser();

                    switch (List_Banks[BankCount])
                    {
                        case 1:
                            Result0.Add(mPI510Parser.ParseData(data));
                            break;
                        case 2:
                            Result1.Add(mPI510Parser.ParseData(data));
                            break;
                        case 3:
                            Result2.Add(mPI510Parser.ParseData(data));
                            break;
                        case 4:
                            Result3.Add(mPI510Parser.ParseData(data));
                            break;
                        case 5:
                            Result4.Add(mPI510Parser.ParseData(data));
                            break;
                        case 6:
                            Result5.Add(mPI510Parser.ParseData(data));
                            break;
                        case 7:
                            Result6.Add(mPI510Parser.ParseData(data));
                            break;
                        case 8:
                            Result7.Add(mPI510Parser.ParseData(data));
                            break;
                        case 9:
                            Result8.Add(mPI510Parser.ParseData(data));
                            break;
                        case 10:
                            Result9.Add(mPI510Parser.ParseData(data));
                            break;
                    }
                    Typy_Pomiarow.Clear();
                    System.Threading.Thread.Sleep(20);
                    measData = new List<byte>();
                    data.Clear();
                    GetData();
                }
            }
        }

        /// <summary>
        /// Starts a logger read by asking for the logger status, which decides how samples are
        /// grouped into blocks.
        /// </summary>
        private void ReadLogger()
        {
            MPI508CommandBuilder mPI508CommandBuilder = new MPI508CommandBuilder();
            SearchObject.DataManager.DataFrameReceived += ReceivedStatusLogger;
            SearchObject.DataManager.Send(mPI508CommandBuilder.GetLogger());
        }

        /// <summary>
        /// Status 0 means one sample per block, and 1 or 2 mean four. The first block is found from
        /// ReadFrom before any block request is sent.
        /// </summary>
        private void ReceivedStatusLogger(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= ReceivedStatusLogger;
            MPI510Parser mPI510Parser = new MPI510Parser();
            status = mPI510Parser.ParseLoggerStatus(e.Data);
            switch(status.status)
            {
                case 0:
                    //zapis okresowy
                    Liczba_probek_w_bloku = 1;
                    // Sample numbers start at 1 and blocks at 0, so sample 5 is block 4.
                    start_logger_block = ReadFrom-1;
                    ReadLoggerBlock();
                    break;
                case 1:
                case 2:
                    //zapis krotkotrwaly / zapis okresowy i krotkotrwaly
                    Liczba_probek_w_bloku = 4;
                    // Finds the block holding ReadFrom: 5, 6, 7 and 8 all give block 1, while 4
                    // gives block 0.
                    if (ReadFrom % 4 == 0)
                   {
                       start_logger_block = ReadFrom / 4 - 1;
                   }
                   else
                   {
                       start_logger_block = ReadFrom / 4;
                   }
                   // One NaN for each sample position in the blocks before the first one read, so
                   // ReadFrom 5 adds four NaN ahead of block 1's data.
                   for (int i = 0; i < (start_logger_block * 4); i++)
                   {
                       data_Logger_U_I.Add(float.NaN);
                   }
                   ReadLoggerBlock();
                   break;
                // Status 3 or an unknown status ends the read at once with an empty structure.
                case 3:
                default:
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    break;
            }
            
        }

        /// <summary>
        /// Sends the request for the next block or, once the range is covered, hands the results to
        /// the structure and ends the read. It is called again by ReceivedDataLogger after each
        /// block.
        /// </summary>
        private void ReadLoggerBlock()
        {
            // Capped at 100 because in four-sample mode ReadFrom can pass ReadTo, for example 12
            // against 10.
            float progressPercent = ((float)ReadFrom / (float)ReadTo) * 100;
            if (progressPercent > 100)
            {
                progressPercent = 100;
            }
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)progressPercent));
            switch (Liczba_probek_w_bloku)
           {
               case 1:
                    // One sample per block: ReadFrom rises by one per reply, so the loop ends
                    // after sample ReadTo, with ReadFrom at ReadTo + 1.
                    if (ReadFrom <= ReadTo)
                   {
                       SearchObject.DataManager.DataFrameReceived += ReceivedDataLogger;
                       MPI508CommandBuilder mPI508CommandBuilder = new MPI508CommandBuilder();
                       SearchObject.DataManager.Send(mPI508CommandBuilder.GetBlockLogger((ushort)start_logger_block));
                   }
                   else
                   {
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= ReceivedDataLogger;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        ((LoggerStructure)_currentStructure).Structure = logger_result;
                        _isMarkedForAbort = false;
                        _isOperationInProgress = false;
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                    break;
                case 4:
                    // After each block, ReadFrom is the block's last sample. Example with 5 to 10:
                    // block 1 sets ReadFrom to 8, which is below 10, so block 2 is read and sets
                    // it to 12, which stops the loop.
                    if (ReadFrom < ReadTo)
                    {
                        SearchObject.DataManager.DataFrameReceived += ReceivedDataLogger;
                        MPI508CommandBuilder mPI508CommandBuilder = new MPI508CommandBuilder();
                        SearchObject.DataManager.Send(mPI508CommandBuilder.GetBlockLogger((ushort)start_logger_block));
                    }
                    else
                    {
                        MPI510Parser mPI510Parser = new MPI510Parser();
                        // Uses the range passed to ReadStructure, not the fields advanced during
                        // reading, so the parser trims the padded sample list to the range the
                        // user chose.
                        logger_result.AddRange(mPI510Parser.ParseLoggerU_I(data_Logger_U_I, status, LoggerReadFrom, LoggerReadTo));
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= ReceivedDataLogger;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        ((LoggerStructure)_currentStructure).Structure = logger_result;
                        _isMarkedForAbort = false;
                        _isOperationInProgress = false;
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                    break;
            }
        }

        /// <summary>
        /// Stores one logger reply. It advances the sample position and block number, then lets
        /// ReadLoggerBlock decide whether to continue.
        /// </summary>
        private void ReceivedDataLogger(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError("Read Logger: block - " + start_logger_block.ToString());
            Program_Log.LogError(e.Data);
            SearchObject.DataManager.DataFrameReceived -= ReceivedDataLogger;
            MPI510Parser mPI510Parser = new MPI510Parser();
            if (Liczba_probek_w_bloku == 1)
            {
                // Each block here is one sample, parsed with the status and its block number into
                // its own ResultSet.
                logger_result.Add(mPI510Parser.ParseLoggerU_I_F_φ(e.Data, status, start_logger_block));
                ReadFrom++;
                start_logger_block++;
            }
            else
            {
                // Both branches move ReadFrom to the last sample of the block just read, a
                // multiple of 4, e.g. 5 becomes 8 after block 1.
                if (start_logger_block == 0)
                {
                    switch (ReadFrom % 4)
                    {
                        case 0:
                            ReadFrom = (start_logger_block + 1) * 4;
                            break;
                        case 1:
                            ReadFrom = ReadFrom + 3;
                            break;
                        case 2:
                            ReadFrom = ReadFrom + 2;
                            break;
                        case 3:
                            ReadFrom = ReadFrom + 1;
                            break;
                    }
                }
                else
                {
                    // After the first block, ReadFrom is already a multiple of 4, so only case 0
                    // occurs here, moving it forward by four per block.
                    switch (ReadFrom % 4)
                    {
                        case 0:
                            ReadFrom = (start_logger_block + 1) * 4;
                            break;
                        case 1:
                            ReadFrom = ReadFrom + 3;
                            break;
                        case 2:
                            ReadFrom = ReadFrom + 2;
                            break;
                        case 3:
                            ReadFrom = ReadFrom + 1;
                            break;
                    }
                    
                }
                // Block number is incremented after ReadFrom, so case 0 above used the block just
                // read.
                data_Logger_U_I.AddRange(mPI510Parser.ParserLoggerU_I(e.Data));
                start_logger_block++;
                
            }
            ReadLoggerBlock();
        }

        /// <summary>
        /// structType is stored before the busy check and is read later by ReadConfig. A type other
        /// than BANKSANDCELLS or LOGGER throws only when no operation is running.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType=structureType;
            if (!_isOperationInProgress)
            {
                switch (structureType)
                {
                    case MemoryType.BANKSANDCELLS:
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MPI508);
                        // The bank counter and the gathered values restart so that banks 1 to 10
                        // are queried again.
                        bank = 1;
                        LastInBank.Clear();
                        _isOperationInProgress = true;
                        SearchObject.Initialize(MeterModel.MPI508);
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        ReadConfig();
                        break;
                    case MemoryType.LOGGER:
                        _isOperationInProgress = true;
                        _currentReadingConfig = new LoggerConfig(MeterModel.MPI508);
                        SearchObject.Initialize(MeterModel.MPI508);
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        ReadConfig();
                        break;
                    default:
                        throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// Bank configuration loops through ReceivedConfigBanks, one bank per request until bank 10
        /// has answered. The logger configuration takes a single status request.
        /// </summary>
        private void ReadConfig()
        {
            switch (structType)
            {
                case MemoryType.BANKSANDCELLS:
                    if (bank < 11)
                    {
                        Program_Log.LogError("Read Config: Bank - " + bank.ToString());
                        // Progress runs from 10 for bank 1 to 100 for bank 10.
                        InvokeOperationProgress(this, new OperationProgressEventArgs((bank*10)));
                        SearchObject.DataManager.DataFrameReceived += ReceivedConfigBanks;
                        MPI508CommandBuilder mPI508CommandBuilder = new MPI508CommandBuilder();
                        DataFrame request = mPI508CommandBuilder.LastinBank(bank);
                        SearchObject.DataManager.Send(request);
                    }
                    else
                    {
                        //stop odczytu konfiguracji
                        SearchObject.DataManager.StopCommunication();
                        _isOperationInProgress = false;
                        SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        // LastInBank[i] belongs to bank i + 1, matching CellRanges index i.
                        for (int i = 0; i < LastInBank.Count; i++)
                        {
                            ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                        }
                        
                        ConfigRetrievedEventArgs ev = new ConfigRetrievedEventArgs(_currentReadingConfig);
                        InvokeConfigRetrievingFinished(this, ev);
                    }
                    break;
                case MemoryType.LOGGER:
                    Program_Log.LogError("Read Logger:");
                    SearchObject.DataManager.DataFrameReceived += ReceivedConfigLogger;
                    MPI508CommandBuilder mPI508CommandBuilder2 = new MPI508CommandBuilder();
                    DataFrame request2 = mPI508CommandBuilder2.GetLogger();
                    SearchObject.DataManager.Send(request2);
                    break;
            }
        }

        /// <summary>
        /// The first reply byte is taken as the last cell of the bank just queried, then the next
        /// bank is requested.
        /// </summary>
        private void ReceivedConfigBanks(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
            LastInBank.Add((int)e.Data[0]);
            bank++;
            ReadConfig();
        }

        /// <summary>
        /// Builds ReadTo from reply bytes 6 and 7, with byte 6 as the high byte on a little-endian
        /// machine. For example, 0x01 and 0x2C give 300. ReadFrom starts at 1.
        /// </summary>
        private void ReceivedConfigLogger(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);
            byte[] readToBytes = new byte[2];
            readToBytes[0] = e.Data[7];
            readToBytes[1] = e.Data[6];
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigLogger;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            ((LoggerConfig)_currentReadingConfig).ReadFrom = 1;
            ((LoggerConfig)_currentReadingConfig).ReadTo = BitConverter.ToInt16(readToBytes, 0);
            ConfigRetrievedEventArgs ev = new ConfigRetrievedEventArgs(_currentReadingConfig);
            InvokeConfigRetrievingFinished(this, ev);
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// An abort turns any error into Aborted: the method clears the flag and calls itself once,
        /// and the second call does the teardown. All seven reply handlers are detached because any
        /// of them may be the one awaiting a reply.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
            SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
            SearchObject.DataManager.DataFrameReceived -= ReceivedDataFrame;
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigLogger;
            SearchObject.DataManager.DataFrameReceived -= ReceivedDataLogger;
            SearchObject.DataManager.DataFrameReceived -= ReceivedStatusLogger;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
