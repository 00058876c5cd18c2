/*
 * Reads the memory of an MPI510 meter as a chain of request and reply steps on
 * SearchObject.DataManager: each step subscribes a handler, sends one command, and the handler
 * unsubscribes itself and calls the next step. A banks-and-cells read runs two passes: it first
 * asks each selected cell which measurement types it holds, then restarts communication and
 * fetches every type of every cell, parsing one ResultSet per cell into a list per bank. A logger
 * read asks for the logger status, which sets how many samples a block holds, then requests blocks
 * until the requested range is covered. Config retrieval uses the same pattern to learn the last
 * cell of each bank or the logger sample count. The fields hold the position of the running chain
 * between callbacks, and any communication error tears down whichever chain is active.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Windows;
using System.Resources;

namespace NorveLor.Meters
{
    class MPI510 : Meter
    {
        #region private fields
        /// <summary>
        /// When set, the next communication error is reported as Aborted instead of its own type;
        /// every finish path clears it.
        /// </summary>
        private bool _isMarkedForAbort = false;

        /// <summary>
        /// Structure being filled by the running read; it is handed out in the finished event,
        /// filled or not.
        /// </summary>
        private MemoryStructure _currentStructure = null;
        private MemoryStructure.MemoryType structType;

        /// <summary>
        /// Config being filled during config retrieval; during a logger read it holds the requested
        /// config, whose range is used for the final four-sample parse.
        /// </summary>
        private StructureConfig _currentReadingConfig = null;

        #region Bank
        /// <summary>
        /// Total used as the 100 percent mark for progress: the sum of last cell numbers in the
        /// first pass, then the number of queried cells in the second.
        /// </summary>
        private int progress = 0;
        /// <summary>
        /// Index into List_Banks for the bank being queried; the same index times two points into
        /// List_CellsInBank.
        /// </summary>
        private int BankCount = 0;    // licznik banków pod. z tablicy Banks przechowywanie numeru_banka
        /// <summary>
        /// Cell number of the current type query; it is kept one below the next cell because
        /// GetData increments it before use.
        /// </summary>
        private int CellsCount = 0;
        private int progressBar = 0;
        /// <summary>
        /// One-based numbers of the banks to read, in CellRanges order, skipping ranges whose last
        /// cell is zero or less.
        /// </summary>
        private List<int> List_Banks = new List<int>();
        /// <summary>
        /// Pairs of first and last cell per selected bank, so bank k of List_Banks has its first
        /// cell at 2k and its last at 2k+1.
        /// </summary>
        private List<int> List_CellsInBank = new List<int>();

        /// <summary>
        /// Number of 18-byte replies gathered so far for the current cell in the second pass.
        /// </summary>
        int count = 0;
        /// <summary>
        /// Index into meas_type of the cell being fetched in the second pass.
        /// </summary>
        private int Meas_count;
        #endregion
        #region Logger
        private int ReadFrom;
        private int ReadTo;
        /// <summary>
        /// Samples per logger block as set by the status reply: 1 or 4.
        /// </summary>
        private int Liczba_probek_w_bloku;
        /// <summary>
        /// Zero-based index of the next logger block to request.
        /// </summary>
        private int start_logger_block;
        #endregion
        /// <summary>
        /// Result0 to Result9 collect one ResultSet per cell for banks 1 to 10 respectively.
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
        /// Measurement type numbers found for the cell whose type reply is being decoded.
        /// </summary>
        List<int> Typy_Pomiarow = new List<int>();

        /// <summary>
        /// One entry per queried cell, in query order, giving the cell and the types to fetch for
        /// it.
        /// </summary>
        private List<Meas_Type> meas_type = new List<Meas_Type>();
        private List<byte> MeasType = new List<byte>();
        /// <summary>
        /// Replies for the current cell, one 18-byte list per measurement type, passed together to
        /// ParseData.
        /// </summary>
        private List<List<byte>> data = new List<List<byte>>();
        private List<byte> measData = new List<byte>();
        /// <summary>
        /// Collects reply fragments until they add up to one 18-byte reply.
        /// </summary>
        private List<byte> DataTemp = new List<byte>();


        /// <summary>
        /// Last logger status reply; it is passed to each logger parse call.
        /// </summary>
        private LoggerStatus status;

        private List<ResultSet> logger_result = new List<ResultSet>();
        /// <summary>
        /// Raw four-sample logger values, led by NaN padding for the samples that come before the
        /// first requested block.
        /// </summary>
        private List<float> data_Logger_U_I = new List<float>();
        #endregion

        /// <summary>
        /// One-based number of the next bank whose last cell is asked for during config retrieval.
        /// </summary>
        private int bank = 1;
        /// <summary>
        /// Last cell numbers returned for banks 1 to 10 in order.
        /// </summary>
        private List<int> LastInBank = new List<int>();
        public MPI510()
        {
            _model = MeterModel.MPI510;
        }


        /// <summary>
        /// One queried cell: its bank number, its cell number and the type numbers it reported.
        /// </summary>
        private struct Meas_Type
        {
            public int bank;
            public int cells;
            public List<int> type;
        }
        // Structure reading
        // ==================================================================
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());

            // While an operation is running the call returns without any event.
            if (!_isOperationInProgress)
            {
                switch (config.MemoryType)
                {
                    case MemoryStructure.MemoryType.BANKSANDCELLS:

                        _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                        List_Banks.Clear();
                        List_CellsInBank.Clear();
                        progress = 0;
                        progressBar = 0;
                        BankCount = 0;
                        CellsCount = 0;
                        Meas_count = 0;
                        count = 0;
                        meas_type = new List<Meas_Type>();
                        Typy_Pomiarow = new List<int>();
                        data = new List<List<byte>>();
                        measData = new List<byte>();
                        DataTemp = new List<byte>();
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
                        // Progress is reset to zero on each pass over the configured ranges.
                        for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                        {
                            InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                            if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                            {
                                List_Banks.Add(i + 1);
                                List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                                List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                                // The total adds up last cell numbers rather than the length of
                                // each range, so a range from 5 to 8 adds 8.
                                progress = (progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            }


                            // CellsCount starts one below the first cell of the first bank because
                            // GetData increments before sending; a first cell of 0 is read as cell
                            // 1, and a first cell of 3 gives 2, so the first request is for cell
                            // 3.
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
                            _isOperationInProgress = true;
                            // Communication is started only when at least one bank has cells, and
                            // the first type query follows at once.
                            SearchObject.Initialize(MeterModel.MPI510);
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            SearchObject.DataManager.StartCommunication();
                            SearchObject.DataManager.Timeout(2000);
                            GetData();
                        }
                        else
                        {
                            // With no bank selected the read ends at once with the unfilled
                            // structure.
                            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                        }



                        break;

                    case MemoryStructure.MemoryType.LOGGER:
                        _currentStructure = new LoggerStructure((LoggerConfig)config);
                        // A ReadTo of 0 means there is nothing to read, so the empty structure is
                        // returned.
                        if (((LoggerConfig)config).ReadTo != 0)
                        {
                            ReadFrom = ((LoggerConfig)config).ReadFrom;
                            ReadTo = ((LoggerConfig)config).ReadTo;
                            // Stored so the final four-sample parse uses the range as requested,
                            // since ReadFrom is moved during the read.
                            _currentReadingConfig = config;
                            logger_result = new List<ResultSet>();
                            data_Logger_U_I = new List<float>();
                            _isOperationInProgress = true;
                            SearchObject.Initialize(MeterModel.MPI510);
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
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// First pass: asks for the measurement types of one cell per call and is called again by
        /// ReceivedMesType after each reply. With pairs [0,3,5,6] for banks 1 and 2 it queries
        /// cells 1, 2, 3 of bank 1, then 5 and 6 of bank 2, and the next call starts the second
        /// pass.
        /// </summary>
        private void GetData()
        {
            float value_temp;

            // The percentage is reported before the counter moves, so the first call reports 0.
            value_temp = ((float)progressBar / (float)progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)value_temp));
            progressBar += 1;
            CellsCount += 1;

            // Still inside the current bank's last cell, so the same bank is queried for the next
            // cell.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                Program_Log.LogError("Read Data Meas Type: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                // The handler is added for each request and removed by ReceivedMesType when a full
                // reply comes, so one handler waits per outstanding query.
                SearchObject.DataManager.DataFrameReceived += ReceivedMesType;
                MPI510CommandBuilder commandMesType = new MPI510CommandBuilder();
                DataFrame outgoingFrame = commandMesType.TypyPomiarow(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(outgoingFrame);
            }
            else
            {
                if (BankCount + 1 < List_Banks.Count)
                {
                    BankCount += 1;
                    // CellsCount was already incremented, so the next bank starts at its first
                    // cell directly, with 0 again read as cell 1.
                    if (List_CellsInBank[BankCount * 2] == 0)
                    {
                        CellsCount = List_CellsInBank[BankCount * 2] + 1;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[BankCount * 2];
                    }

                    Program_Log.LogError("Read Data Meas Type: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                    SearchObject.DataManager.DataFrameReceived += ReceivedMesType;
                    MPI510CommandBuilder commandMesType = new MPI510CommandBuilder();
                    DataFrame outgoingFrame = commandMesType.TypyPomiarow(List_Banks[BankCount], CellsCount);
                    SearchObject.DataManager.Send(outgoingFrame);
                }
                else
                {
                    // Every type has been asked for: this session is closed and its error handler
                    // removed before a new session starts for the second pass.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;

                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    // The operation is marked running again at once, so the brief false does not
                    // allow a new read in between; the error handler is added again by GetDataMeas
                    // before its first send.
                    _isOperationInProgress = true;
                    SearchObject.Initialize(MeterModel.MPI510);
                    SearchObject.DataManager.StartCommunication();
                   
                    System.Threading.Thread.Sleep(50);
                    progressBar = 0;
                    // Second-pass progress counts queried cells, with progressBar reset to zero.
                    progress = meas_type.Count;
                    GetDataMeas();
                }
            }

        }
        /// <summary>
        /// Turns a type reply into a list of type numbers for the current cell and continues the
        /// first pass.
        /// </summary>
        private void ReceivedMesType(object sender, FetcherDataReceivedEventArgs e)
        {
            // Only a 7-byte reply is taken; frames of other lengths are ignored and the handler
            // stays subscribed.
            if (e.Data.Length == 7)
            {
                 
                SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
                Program_Log.LogError(e.Data, "");
                System.Threading.Thread.Sleep(20);     
                // BitArray takes bits from the lowest bit of each byte upward, so bit i set means
                // type i+1; a first byte of 0x05 gives types 1 and 3. Only the first 36 bits are
                // looked at.
                BitArray bitarray = new BitArray(e.Data);
                measData = new List<byte>();
                for (int i = 0; i < 36; i++)
                {
                    if (bitarray[i] == true)
                    {
                        Typy_Pomiarow.Add(i + 1);
                    }
                }
                // New entries stop once meas_type holds as many entries as the first-pass total.
                if (meas_type.Count != progress)
                {
                    Meas_Type type = new Meas_Type();
                    type.bank = List_Banks[BankCount];
                    type.cells = CellsCount;
                    // The entry takes the collected list and a fresh one is made, so entries never
                    // share a type list.
                    type.type = Typy_Pomiarow;
                    meas_type.Add(type);
                    Typy_Pomiarow = new List<int>();
                    GetData();
                }
            }
        }

        /// <summary>
        /// Second pass: fetches each type of each queried cell in meas_type order and places one
        /// ResultSet per cell in its bank's list; after the last cell it assembles the structure
        /// and raises the finished event.
        /// </summary>
        private void GetDataMeas()
        {
            float value_temp;

            value_temp = ((float)progressBar / (float)progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)value_temp));
            progressBar += 1;
            if (Meas_count != meas_type.Count)
            {
                if (meas_type[Meas_count].type.Count != 0)
                {
                    // Removing before adding leaves exactly one error handler however many times
                    // this runs.
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived += ReceivedData;
                    MPI510CommandBuilder command = new MPI510CommandBuilder();

                    Program_Log.LogError("Bank/Cells: " + meas_type[Meas_count].bank.ToString() + " | " + meas_type[Meas_count].cells.ToString());
                    // Only the first type is requested here; ReceivedData requests the remaining
                    // types in order.
                    SearchObject.DataManager.Send(command.GetData(meas_type[Meas_count].bank, meas_type[Meas_count].cells, meas_type[Meas_count].type[0]));
                }
                else
                {
                    // A cell with no types still gets an empty ResultSet, so each bank list keeps
                    // one entry per queried cell; bank numbers outside 1 to 10 get no entry.
                    switch (meas_type[Meas_count].bank)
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
                    count = 0;
                    // Progress moves by two for an empty cell, once at the top and once here.
                    progressBar += 1;
                    Meas_count = Meas_count + 1;
                    System.Threading.Thread.Sleep(20);
                    // Empty cells are passed by a direct recursive call, with no command sent.
                    GetDataMeas();
                }

            }
            else
            {
                // The ten bank lists are appended in bank order, so Structure entry n holds bank
                // n+1, and banks not read appear as empty lists.
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.DataFrameReceived -= ReceivedData;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                
                ((BanksAndCellsStructure)_currentStructure).Structure.Add( Result0);
                ((BanksAndCellsStructure)_currentStructure).Structure.Add( (Result1));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add( (Result2));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add( (Result3));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add( (Result4));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add( (Result5));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add( (Result6));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add( (Result7));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add( (Result8));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add( (Result9));
              
                _isMarkedForAbort = false;
                _isOperationInProgress = false;
        
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }

        }
        /// <summary>
        /// Gathers the reply fragments for one type request; only a total of exactly 18 bytes
        /// completes a reply.
        /// </summary>
        private void ReceivedData(object sender, FetcherDataReceivedEventArgs e)
        {
            DataTemp.AddRange(e.Data);
            if (DataTemp.Count == 18)
            {
                Program_Log.LogError(DataTemp.ToArray(), "");
                SearchObject.DataManager.DataFrameReceived -= ReceivedData;                         
                measData.AddRange(DataTemp);
                DataTemp = new List<byte>();
                // data gets one list per type; for a cell with types [1,3], the first reply makes
                // count 1, which is below 2, so type 3 is requested, and the second reply makes
                // count 2 and triggers parsing.
                data.Add(measData);
                count+=1;

                if (meas_type[Meas_count].type.Count > count)
                    {
                        measData = new List<byte>();
                        SearchObject.DataManager.DataFrameReceived += ReceivedData;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        MPI510CommandBuilder command = new MPI510CommandBuilder();
                        SearchObject.DataManager.Send(command.GetData(meas_type[Meas_count].bank, meas_type[Meas_count].cells, meas_type[Meas_count].type[count]));
                    }
                    else
                    {
                        // All replies of the cell are parsed together into a single ResultSet for
                        // its bank.
                        MPI510Parser dane = new MPI510Parser();


                        switch (meas_type[Meas_count].bank)
                        {
                            case 1:
                                Result0.Add(dane.ParseData(data));
                                break;
                            case 2:
                                Result1.Add(dane.ParseData(data));
                                break;
                            case 3:
                                Result2.Add(dane.ParseData(data));
                                break;
                            case 4:
                                Result3.Add(dane.ParseData(data));
                                break;
                            case 5:
                                Result4.Add(dane.ParseData(data));
                                break;
                            case 6:
                                Result5.Add(dane.ParseData(data));
                                break;
                            case 7:
                                Result6.Add(dane.ParseData(data));
                                break;
                            case 8:
                                Result7.Add(dane.ParseData(data));
                                break;
                            case 9:
                                Result8.Add(dane.ParseData(data));
                                break;
                            case 10:
                                Result9.Add(dane.ParseData(data));
                                break;
                        }

                        // State for the next cell is reset before moving on, so no reply carries
                        // over into another cell.
                        measData = new List<byte>();
                        data = new List<List<byte>>();
                        count = 0;
                        Meas_count = Meas_count + 1;
                        System.Threading.Thread.Sleep(20);
                        GetDataMeas();
                    }
            }

        }


        // Logger reading
        // ===================================================================
        private void ReadLogger()
        {
            // The logger read starts with a status request; ReceivedStatusLogger picks the block
            // layout from the reply.
            Program_Log.LogError("Read Data: Logger");
            MPI510CommandBuilder command = new MPI510CommandBuilder();
            SearchObject.DataManager.DataFrameReceived += ReceivedStatusLogger;
            SearchObject.DataManager.Send(command.GetLogger());

        }

        /// <summary>
        /// The status reply chooses the block layout. Status 0 has one sample per block. Status 1
        /// and 2 have four samples per block. Status 3 means the logger is empty; an unknown status
        /// ends the read the same way.
        /// </summary>
        private void ReceivedStatusLogger(object sender, FetcherDataReceivedEventArgs e)
        {
            // Removed first so only this status reply reaches the handler.
            SearchObject.DataManager.DataFrameReceived -= ReceivedStatusLogger;
            MPI510Parser parser = new MPI510Parser();
            status = parser.ParseLoggerStatus(e.Data);

            Program_Log.LogError("STATUS");
            Program_Log.LogError(e.Data, "");
            switch (status.status)
            {
                case 0:
                    
                        // With one sample per block the block index is ReadFrom minus one, so
                        // sample 1 is block 0.
                        Liczba_probek_w_bloku = 1;
                        start_logger_block = ReadFrom - 1;
                        ReadLoggerBlock();
                        break;
                    
                case 1:
                case 2:
                    Liczba_probek_w_bloku = 4;
                    // The start block is the block holding ReadFrom: ReadFrom 5 or 8 gives block
                    // 1, and ReadFrom 1 or 4 gives block 0.
                    if (ReadFrom % 4 == 0)
                    {
                        start_logger_block = ((ReadFrom) / 4) - 1;
                    }
                    else
                    {
                        start_logger_block = ((ReadFrom) / 4);
                    }
                    // NaN padding fills the samples of all blocks before the start, so ReadFrom 5
                    // adds 4 NaNs for samples 1 to 4 and raw values keep their position by sample
                    // number.
                    for (int i = 0; i < start_logger_block * 4; i++)
                    {
                        data_Logger_U_I.Add(float.NaN);
                    }
                    System.Threading.Thread.Sleep(50);
                    ReadLoggerBlock();
                    break;
                case 3:
                default:
                    // Status 3 or any other value ends the read with Structure left as created.
                    Program_Log.LogError("EMPTY");
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    break;
            }
        }

        /// <summary>
        /// Called after the status reply and after each block reply; it requests the next block or
        /// finishes the read.
        /// </summary>
        private void ReadLoggerBlock()
        {
            Program_Log.LogError("ReadLoggerBlock");

            // Progress is ReadFrom over ReadTo, capped at 100; ReadFrom 50 of 200 shows 25.
            float value_temp = ((float)ReadFrom/ (float)ReadTo)*100;
            if (value_temp > 100){
                value_temp = 100;
            }
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)value_temp));
            switch (Liczba_probek_w_bloku)
            {
                case 1:
                    // Single-sample blocks are read up to and including ReadTo, one sample per
                    // request.
                    if (ReadFrom <= ReadTo)
                    {
                        SearchObject.DataManager.DataFrameReceived += ReceivedDataLogger;
                        MPI510CommandBuilder command_r = new MPI510CommandBuilder();
                        SearchObject.DataManager.Send(command_r.GetBlockLogger((ushort)start_logger_block));
                    }
                    else
                    {
                        Program_Log.LogError("END_READ_LOGGER_");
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
                    // The comparison is strict because ReadFrom is moved to the last sample of the
                    // block just read: with 1 to 8, block 0 moves ReadFrom to 4, block 1 moves it
                    // to 8, and 8 < 8 ends the read.
                    if (ReadFrom < ReadTo)
                    {
                        SearchObject.DataManager.DataFrameReceived += ReceivedDataLogger;
                        MPI510CommandBuilder command_r = new MPI510CommandBuilder();
                        SearchObject.DataManager.Send(command_r.GetBlockLogger((ushort)start_logger_block));
                    }
                    else
                    {
                        Program_Log.LogError("END_READ_LOGGER");

                        MPI510Parser dane = new MPI510Parser();
                        // Four-sample data is gathered raw and parsed once at the end, against the
                        // ReadFrom and ReadTo range taken from the requested config.
                        logger_result.AddRange(dane.ParseLoggerU_I(data_Logger_U_I, status, ((LoggerConfig)_currentReadingConfig).ReadFrom, ((LoggerConfig)_currentReadingConfig).ReadTo));
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= ReceivedDataLogger;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        ((LoggerStructure)_currentStructure).Structure = logger_result;
                        _isMarkedForAbort = false;
                        _isOperationInProgress = false;

                        Program_Log.LogError("FINISHED");
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                    break;
            }
        }
        /// <summary>
        /// Handles one block reply: single-sample blocks are parsed at once, four-sample blocks are
        /// kept raw for the final parse, and the next block is then requested.
        /// </summary>
        private void ReceivedDataLogger(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError("Read Logger: Block "+ start_logger_block.ToString());
            Program_Log.LogError(e.Data, "");
            SearchObject.DataManager.DataFrameReceived -= ReceivedDataLogger;
            MPI510Parser parser = new MPI510Parser();
            if (Liczba_probek_w_bloku == 1)
            {
                // The block index is passed with each single-sample block, and ReadFrom and the
                // block index both move by one.
                logger_result.Add(parser.ParseLoggerU_I_F_φ(e.Data, status, start_logger_block));
                ReadFrom += 1;
                start_logger_block +=1;
            }
            else
            {
                if (start_logger_block != 0)
                {

                    // ReadFrom is moved to the last sample of the block just read. For example,
                    // 5 becomes 8, and 8 becomes 12 after the block holding 9 to 12.
                    switch (ReadFrom % 4)
                    {
                        case 0: ReadFrom = (start_logger_block + 1) * 4; break;
                        case 1: ReadFrom += 3; break;
                        case 2: ReadFrom += 2; break;
                        case 3: ReadFrom += 1; break;
                    }
                }
                else
                {

                    // In block 0 the same adjustment applies, so ReadFrom 1 becomes 4 and ReadFrom
                    // 3 becomes 4.
                    switch (ReadFrom % 4)
                    {
                        case 0: ReadFrom = (start_logger_block + 1) * 4; break;
                        case 1: ReadFrom += 3; break;
                        case 2: ReadFrom += 2; break;
                        case 3: ReadFrom += 1; break;
                    }
                }
                // Raw values go after the NaN padding and previous blocks, in block order.
                data_Logger_U_I.AddRange(parser.ParserLoggerU_I(e.Data));
                start_logger_block += 1;
                
            }
                // The next request is sent before the pause that follows it.
                ReadLoggerBlock();
                System.Threading.Thread.Sleep(50);
        }
        // Config reading
      
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            // The requested type is stored before the busy check.
            structType = structureType;
            // While busy the call returns without action, so the unsupported-type exception is
            // raised only when idle.
            if (!_isOperationInProgress)
            {
                switch (structureType)
                {
                    case MemoryStructure.MemoryType.BANKSANDCELLS:
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MPI510);
                        // Bank queries restart at bank 1 with an empty reply list.
                        bank = 1;
                        LastInBank.Clear();
                        _isOperationInProgress = true;
                        SearchObject.Initialize(MeterModel.MPI510);
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        ReadConfig();
                        break;
                    case MemoryStructure.MemoryType.LOGGER:
                        _isOperationInProgress = true;
                        _currentReadingConfig = new LoggerConfig(MeterModel.MPI510);
                        SearchObject.Initialize(MeterModel.MPI510);
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        ReadLoggerConfig();
                        break;
                    default:
                        // Memory types other than these two cannot be retrieved.
                        throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// Sends the same command as the logger status request; here the reply is used only for the
        /// sample count.
        /// </summary>
        private void ReadLoggerConfig()
        {
            Program_Log.LogError("Read Logger:");
            SearchObject.DataManager.DataFrameReceived += ReceivedConfigLogger;
            MPI510CommandBuilder command = new MPI510CommandBuilder();
            DataFrame outgoingFrame = command.GetLogger();
            SearchObject.DataManager.Send(outgoingFrame);
        }

        private void ReceivedConfigLogger(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            // The count is taken from bytes 6 and 7 with byte 6 high on a little-endian machine:
            // 0x01 then 0x2C gives 300. As a signed 16-bit value, counts from 32768 up come out
            // negative.
            byte[] temp_to_licznik = new byte[] { e.Data[7], e.Data[6] };
            // Communication is stopped and handlers removed before the event, so its receivers can
            // start a new operation.
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigLogger;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            ((LoggerConfig)_currentReadingConfig).ReadFrom = 1;
            ((LoggerConfig)_currentReadingConfig).ReadTo = BitConverter.ToInt16(temp_to_licznik, 0);
            ConfigRetrievedEventArgs eventArgs = new ConfigRetrievedEventArgs((LoggerConfig)_currentReadingConfig);
            InvokeConfigRetrievingFinished(this, eventArgs);
        }

        /// <summary>
        /// Asks banks 1 to 10 in turn for their last cell, one bank per call, and is called again
        /// by ReceivedConfigBanks; after bank 10 it fills the config and raises the finished event.
        /// </summary>
        private void ReadConfig()
        {

            if (bank < 11)
            {

                Program_Log.LogError("Read Config: Bank - " + bank.ToString());
                // Progress moves in steps of ten, bank 3 showing 30.
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)bank*10));
                SearchObject.DataManager.DataFrameReceived += ReceivedConfigBanks;
                MPI510CommandBuilder command_b = new MPI510CommandBuilder();
                DataFrame outgoing_Frame_b = command_b.LastinBank(bank);
                SearchObject.DataManager.Send(outgoing_Frame_b);
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                // Reply i goes to CellRanges[i], the range that ReadStructure treats as bank i+1;
                // CellRanges needs at least as many entries as replies.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }
                ConfigRetrievedEventArgs eventArgs = new ConfigRetrievedEventArgs((BanksAndCellsConfig)_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, eventArgs);


            }

        }
        /// <summary>
        /// The first byte of the reply is taken as the bank's last cell number before the next bank
        /// is asked.
        /// </summary>
        private void ReceivedConfigBanks(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");


            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
            LastInBank.Add(e.Data[0]);
            bank = bank + 1;
            ReadConfig();
        }
        /// <summary>
        /// Every lost connection is reported as ConnectionLost unless an abort is pending.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // A pending abort replaces the given error type with Aborted through one recursive
            // call.
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            // All response handlers of both read chains and both config chains are removed, so
            // whichever step was waiting stops, and the operation is freed before the error event
            // is raised.
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigBanks;
            SearchObject.DataManager.DataFrameReceived -= ReceivedMesType;
            SearchObject.DataManager.DataFrameReceived -= ReceivedData;
            SearchObject.DataManager.DataFrameReceived -= ReceivedConfigLogger;
            SearchObject.DataManager.DataFrameReceived -= ReceivedStatusLogger;
            SearchObject.DataManager.DataFrameReceived -= ReceivedDataLogger;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }


}
