using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Text;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.CommunicationHandlers.SDS;
using NorveLor.CommunicationHandlers.Bluetooth;
using System.Linq;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using System.Threading;

namespace NorveLor.Meters
{
    /// <summary>
    /// Meter driver whose serial, Bluetooth and OR1 operations are asynchronous: each public call
    /// only sends the first request, and the result is reported later from a data-received callback
    /// through InvokeStructureReadingFinished, InvokeConfigRetrievingFinished or
    /// InvokeOperationError.
    /// </summary>
    class MRU200GPS : Meter
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so STATUS_OK is 0 and
        /// STATUS_COUNT is 21, the number of members before it; inserting a member shifts every
        /// later value.
        /// </summary>
        public enum DOSStatus
        {
            STATUS_OK,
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
        };
        /// <summary>
        /// Length in bytes of one cell record in the results file: it is the length requested per
        /// cell, the stride in GetExpectedDataCount, and the number of bytes Empty and GetDate take
        /// from the reply buffer.
        /// </summary>
        private static int RESULT_SET_SIZE = 40;
 
        /// <summary>
        /// Bytes at the start of the results and date files before the first entry; both offset
        /// helpers add it.
        /// </summary>
        private static int HEADER_SIZE = 16;

        /// <summary>
        /// Meter-side paths passed to the command builder: the results file holds one 40-byte
        /// record per cell, the date file one 4-byte value per cell at the same index, and the
        /// serial file is read by GetSerial.
        /// </summary>
        private string _pathToResultsFile = "A2:/Measures/measures.arch";
        private string _pathToMetadataFile = "A2:/Measures/.metadata";
        private string _pathToSerialFile = "A0:/serial.arch";
        private string _pathToMeasDate = "A2:/Measures/measdate.arch";


        /// <summary>
        /// Check if user click button "Abort"
        /// </summary>
        private bool _isMarkedForAbort;
        /// <summary>
        /// Structure that was read
        /// </summary>
        private MemoryStructure _currentStructure;
        /// <summary>
        /// Type of structure that is currently being read
        /// </summary>
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// Object that contains meter structure configuration
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Sum of cells in banks 
        /// </summary>
        int progress = 0;
        /// <summary>
        /// Used to count how many banks there are in the meter
        /// </summary>
        int BankCount = 0;
        /// <summary>
        /// Used to count how many cells there are in the bank
        /// </summary>
        int CellsCount = 0;
        /// <summary>
        /// Progress bar meter 
        /// </summary>
        int progressBar = 0;
        /// <summary>
        /// List of banks with cells
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// List of cell in bank
        /// </summary>
        List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// One result list per bank, chosen by bank number 1 to 10 in DataFrameReceived and
        /// GetDate. Each stored cell appends one entry, a blank ResultSet for an all-zero record,
        /// so entries follow the order in which GetData visits the cells; at the end all ten are
        /// added to the structure in bank order.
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
        /// Header values read from offsets 2 and 6 of a header reply; chunksCount sets both the
        /// GetMetaData request and the exact byte total DataFrameReceived and GetDate wait for.
        /// </summary>
        uint fileSize;
        ushort chunksCount;
        /// <summary>
        /// End offset, in bytes from the file start, of the entry being requested; each request
        /// starts at this value minus the entry length.
        /// </summary>
        int expectedDataCount;
        /// <summary>
        /// Accumulates content frames for the current cell. GetDate still copies the record from it
        /// after the date arrives, so it is cleared only once the cell is stored.
        /// </summary>
        List<byte> data = new List<byte>();
        /// <summary>
        /// Accumulates the replies to the date request handled in GetDate.
        /// </summary>
        List<byte> date = new List<byte>();
        /// <summary>
        /// Makes Serial treat its first frame as the header reply; Serial sets it false there.
        /// </summary>
        bool first = true;
        /// <summary>
        /// Accumulates the serial file content until Serial has 142 bytes.
        /// </summary>
        List<byte> serialname = new List<byte>();
        /// <summary>
        /// 1-based number of the next bank ReadConfig queries. It is set back to 1 when a config
        /// read starts.
        /// </summary>
        int banks = 1;

        /// <summary>
        /// One byte per queried bank, in bank order, taken from the first byte of each reply;
        /// ReadConfig copies entry i into CellRanges[i].LastCellInBank, so index 0 belongs to bank
        /// 1.
        /// </summary>
        List<byte> LastInBank = new List<byte>();

        /// <summary>
        /// Initializes a new instance of MRU200GPS class, which handles all operations related to MRU200GPS meter
        /// </summary>
        public MRU200GPS()
        {
            // Sets the model and a default PIN, which the OR1 Connect calls send together with the
            // serial number.
            _model = MeterModel.MRU200GPS;
            _basicInformation.PinCode = "123";
        }

        #region MRU200 BanksAndCells Structure
        /// <summary>
        /// Starts reading the cells selected in config and returns at once; the result arrives
        /// later through InvokeStructureReadingFinished or InvokeOperationError. It does nothing
        /// while another operation is in progress.
        /// </summary>
        public override void ReadStructure (StructureConfig config)
        {
            // Program_Log.LogError is used for plain trace messages throughout this class, not
            // only for errors.
            Program_Log.LogError("Meter model:  " + _model.ToString());

            if (!_isOperationInProgress)
            {
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // Every counter, buffer and per-bank list is reset because the previous read
                    // leaves them at their final values; the new read starts at bank index 0 with
                    // zero progress and empty lists.
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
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
                    // Builds the work list: each range with a last cell above zero adds its
                    // 1-based bank number to List_Banks and its first and last cell to
                    // List_CellsInBank as a pair, so the bounds of the bank at index k sit at 2k
                    // and 2k+1. Ranges with last cell 0 are skipped.
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add((i+1));
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            // The progress denominator sums the last cells of the selected banks,
                            // counting from cell 1: ranges 3 to 5 and 1 to 10 give 5 + 10 = 15.
                            progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;

                        }
                        // CellsCount starts one below the first selected bank's first cell because
                        // GetData increments it before use: first cell 3 gives 2, so the first
                        // request is for cell 3, while first cell 0 gives 0, so reading starts at
                        // cell 1. Only index 0 is read, so repeating this per range yields the
                        // same value.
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

                    // With no bank selected, or on any other interface type, the read finishes at
                    // once with the empty structure and no communication.
                    if (List_Banks.Count != 0)
                    {
                        switch (SearchObject.Type)
                        {
                            case InterfaceType.SerialPort:
                            case InterfaceType.Bluetooth:
                                // Marked busy before the first request, so a second ReadStructure
                                // or RetrieveStructureConfig call returns without doing anything
                                // until the read ends.
                                _isOperationInProgress = true;
                                SearchObject.Initialize(MeterModel.MRU200GPS);
                                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                                SearchObject.DataManager.StartCommunication();
                                GetData();
                                break;
                            case InterfaceType.OR1:
                                // The OR1 path additionally lowers DTR and sets a 2000 timeout on
                                // the manager before the first cell request.
                                _isOperationInProgress = true;
                                SearchObject.Initialize(MeterModel.MRU200GPS);
                                ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                                ((OR1Manager)SearchObject.DataManager).StartCommunication();
                                ((OR1Manager)SearchObject.DataManager).DTR = false;                      
                                ((OR1Manager)SearchObject.DataManager).Timeout(2000);
                                GetData();
                            break;
                     

                            default:
                                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                                break;
                        }


                    }
                    else
                    {
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                }
                else
                {
                    // Other memory types are rejected before any state is reset or communication
                    // starts.
                    throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// Advances to the next cell and either requests its record or, after the last cell of the
        /// last selected bank, finishes the read. ReadStructure calls it once and DataFrameReceived
        /// or GetDate call it after each stored cell, so each call sends at most one request and
        /// the reply handlers drive the loop.
        /// </summary>
        private void GetData()
        {
            // The percentage is computed before the counters advance, so it reflects requests
            // already sent: progress 15 and progressBar 3 report 20. progress is above zero here
            // because reading only starts when some bank has a last cell above zero.
            var percent = (float)(progressBar) / (float)(progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)percent));
            progressBar = progressBar + 1;
            CellsCount = CellsCount + 1;
            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    // The current bank's last cell sits at index BankCount * 2 + 1 of the pair
                    // list.
                    if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
                    {
                        Program_Log.LogError("Read Data: Bank - " + (List_Banks[BankCount]).ToString() + " Cells - " + CellsCount);
                        // Subscribed just before each request and removed in
                        // OnRetrieveContentCellsDataFrameReceived when the header reply arrives,
                        // so one copy is attached per cell.
                        SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                        MRU200GPSCommandBuilder command = new MRU200GPSCommandBuilder();
                        // The request covers the 40 bytes ending at the cell's end offset. Bank 2,
                        // cell 3 gives 16 + (99 + 3) * 40 = 4096, so bytes 4056 to 4095 are
                        // requested; bank 1, cell 1 starts right after the 16-byte header.
                        expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                        ///1 StruktureChunk = 40 bytes Bank - 99 chunk; cellCount - nr of chunk; 16bytes - header file 
                        DataFrame frame = command.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                        SearchObject.DataManager.Send(frame);
                    }
                    else
                    {
                        // The current bank is exhausted, so the next selected bank starts.
                        // CellsCount is set to the first cell itself, not one below, because the
                        // increment at the top has already happened; a first cell of 0 becomes 1.
                        if (BankCount + 1 < List_Banks.Count)
                        {
                            BankCount = BankCount + 1;
                            if (List_CellsInBank[BankCount*2] == 0)
                            {
                                CellsCount = List_CellsInBank[BankCount*2] + 1;
                            }
                            else
                            {
                                CellsCount = List_CellsInBank[BankCount*2];
                            }
                            Program_Log.LogError("Read Data: Bank - " + (List_Banks[BankCount]).ToString() + " Cells - " + CellsCount);

                            SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                            MRU200GPSCommandBuilder command = new MRU200GPSCommandBuilder();
                            expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                            ///1 StruktureChunk = 40 bytes Bank - 99 chunk; cellCount - nr of chunk; 16bytes - header file 
                            DataFrame frame = command.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                            SearchObject.DataManager.Send(frame);
                        }
                        else
                        {
                            // After the last cell of the last bank, communication stops, the
                            // handlers are detached and the ten lists are added to the structure
                            // in bank order 1 to 10, including empty lists for banks that were not
                            // selected.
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
                            // Flags are cleared before the finished event, so a call made from a
                            // listener of that event is not ignored.
                            _isMarkedForAbort = false;
                            _isOperationInProgress = false;
                            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                        }
                    }
                break;


                case InterfaceType.OR1:
                    // On the OR1 link each step waits 75 ms first, then follows the same bank and
                    // cell logic as the serial branch through the OR1Manager.
                    Thread.Sleep(75);
                    if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
                    {
                        Program_Log.LogError("Read Data: Bank - " + (List_Banks[BankCount]).ToString() + " Cells - " + CellsCount);
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                        MRU200GPSCommandBuilder command = new MRU200GPSCommandBuilder();
                        expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                        ///1 StruktureChunk = 40 bytes Bank - 99 chunk; cellCount - nr of chunk; 16bytes - header file 
                        DataFrame frame = command.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                        ((OR1Manager)SearchObject.DataManager).Send(frame);
                    }
                    else
                    {
                        if (BankCount + 1 < List_Banks.Count)
                        {
                            BankCount = BankCount + 1;
                            if (List_CellsInBank[BankCount * 2] == 0)
                            {
                                CellsCount = List_CellsInBank[BankCount * 2] + 1;
                            }
                            else
                            {
                                CellsCount = List_CellsInBank[BankCount * 2];
                            }
                            Program_Log.LogError("Read Data: Bank - " + (List_Banks[BankCount]).ToString() + " Cells - " + CellsCount);

                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                            MRU200GPSCommandBuilder command = new MRU200GPSCommandBuilder();
                            expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                            ///1 StruktureChunk = 40 bytes Bank - 99 chunk; cellCount - nr of chunk; 16bytes - header file 
                            DataFrame frame = command.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                            SearchObject.DataManager.Send(frame);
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
        /// <summary>
        /// First reply to a cell request. Frames that fail the test below are ignored and this
        /// handler stays attached, waiting for the next frame.
        /// </summary>
        private void OnRetrieveContentCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
            {
                /// '0x53' response and file index '0x00' main config file 
                if ((0x53 == e.Data[0]) && (e.Data[1] == 0x00))
                {
                    Thread.Sleep(20);
                    // File size comes from bytes 2 to 5 and the chunk count from bytes 6 to 7, in
                    // the byte order BitConverter uses on this machine; chunksCount then fixes how
                    // many bytes DataFrameReceived waits for.
                    fileSize = BitConverter.ToUInt32(e.Data, 2);
                    chunksCount = BitConverter.ToUInt16(e.Data, 6);
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            // The handler swap happens before the send, so the content reply is
                            // routed to DataFrameReceived and not back into this handler.
                            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                            SearchObject.DataManager.DataFrameReceived += DataFrameReceived;

                            MRU200GPSCommandBuilder commandw = new MRU200GPSCommandBuilder();
                            var dataframew = commandw.GetMetaData(chunksCount);
                            SearchObject.DataManager.Send(dataframew);
                            break;

                        case InterfaceType.OR1:
                            Thread.Sleep(75);
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += DataFrameReceived;

                            MRU200GPSCommandBuilder commandq = new MRU200GPSCommandBuilder();
                            var dataframeq = commandq.GetMetaData(chunksCount);
                            ((OR1Manager)SearchObject.DataManager).Send(dataframeq);
                            break;


                    }

                }
            
        }
        /// <summary>
        /// Collects the cell record across frames; nothing happens until the buffer holds exactly
        /// chunksCount * 132 + 10 bytes, for example 142 for one chunk. The record itself starts at
        /// byte 5 of that buffer.
        /// </summary>
        private void DataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            if (data.Count == ((chunksCount*132)+10))
            {
                Program_Log.LogError(data.ToArray(),"");

                // A record with any nonzero byte stays in data and its date is requested next;
                // data is not cleared because GetDate copies the record from it.
                if (!Empty(data.ToArray()))
                {                  
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                            SearchObject.DataManager.DataFrameReceived += GetDate;
                            Thread.Sleep(20);
                            MRU200GPSCommandBuilder commandw = new MRU200GPSCommandBuilder();
                            // The date file holds 4 bytes per cell at the same index, so the
                            // request is the 4 bytes ending at 16 + (99 * (bank - 1) + cell) * 4;
                            // bank 1, cell 1 reads bytes 16 to 19.
                            expectedDataCount = GetExpectedMeasDataCount(List_Banks[BankCount], CellsCount);
                            DataFrame dataframew = commandw.Pobierz(_pathToMeasDate, (uint)(expectedDataCount - 4), (uint)(4));
                            SearchObject.DataManager.Send(dataframew);
                            break;


                        case InterfaceType.OR1:
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= DataFrameReceived;
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += GetDate;


                            MRU200GPSCommandBuilder commandq = new MRU200GPSCommandBuilder();
                            Thread.Sleep(75);
                            expectedDataCount = GetExpectedMeasDataCount(List_Banks[BankCount], CellsCount);
                            DataFrame dataframeq = commandq.Pobierz(_pathToMeasDate, (uint)(expectedDataCount - 4), (uint)(4));
                            ((OR1Manager)SearchObject.DataManager).Send(dataframeq);
                            break;

                    }
                    // Returns so the end-of-cell steps below run only for empty records; for kept
                    // records GetDate runs them.
                    return;
                }
                else
                {
                    // An all-zero record still appends a blank ResultSet, so the bank's list keeps
                    // one entry per visited cell; a bank number outside 1 to 10 matches no case
                    // and adds nothing.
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
                }

                // Detached before GetData, so the next cell's first frames reach only
                // OnRetrieveContentCellsDataFrameReceived.
                if((SearchObject.Type == InterfaceType.SerialPort) || (SearchObject.Type == InterfaceType.Bluetooth))
                {
                    SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                }
                else
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= DataFrameReceived;

                Thread.Sleep(20);
                // Both buffers are emptied before the next cell because the handlers compare their
                // running totals against exact sizes.
                date.Clear();
                data.Clear();
                GetData();
            }


        }

        /// <summary>
        /// Handles the date request in two phases. A buffer of exactly 10 bytes whose latest frame
        /// starts with 0x53, 0x00 is taken as the header and triggers a metadata request; after
        /// that the buffer grows until it reaches chunksCount * 132 + 10 bytes and is parsed.
        /// </summary>
        private void GetDate(object sender, FetcherDataReceivedEventArgs e)
        {
            date.AddRange(e.Data);
            if ((date.Count == 10) && (0x53 == e.Data[0] && e.Data[1] == 0x00))
            {
                Program_Log.LogError(data.ToArray(), "");
                Thread.Sleep(20);
                date.Clear();
                
                MRU200GPSCommandBuilder command = new MRU200GPSCommandBuilder();
                // The metadata request reuses chunksCount from the results-file reply rather than
                // reading it from this header, so the total awaited below equals the one in
                // DataFrameReceived.
                DataFrame dataframe = command.GetMetaData(chunksCount);

                if ((SearchObject.Type == InterfaceType.SerialPort) || (SearchObject.Type == InterfaceType.Bluetooth))
                {
                    SearchObject.DataManager.Send(dataframe);
                }
                else
                {
                    Thread.Sleep(75);
                    ((OR1Manager)SearchObject.DataManager).Send(dataframe);
                }
            }


            else if (date.Count == ((chunksCount * 132) + 10))
            {
                Program_Log.LogError(data.ToArray(), "");

                MRU200GPSParser parser = new MRU200GPSParser();
                // The date is the 32-bit value at byte 5 of the date buffer, and the record is the
                // 40 bytes at byte 5 of the content buffer kept from DataFrameReceived; both go to
                // the parser with the meter's serial number and software version.
                DateTime date1 = parser.ParseDate(BitConverter.ToUInt32(date.ToArray(), 5));
                Byte[] data1 = new Byte[RESULT_SET_SIZE];
                Array.Copy(data.ToArray(), 5, data1, 0, RESULT_SET_SIZE);

                // The parsed result is appended to the list for the current bank number, 1 to 10;
                // any other number stores nothing.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(parser.ParseData(data1, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, date1));
                        break;
                    case 2:
                        Result1.Add(parser.ParseData(data1, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, date1));
                        break;
                    case 3:
                        Result2.Add(parser.ParseData(data1, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, date1));
                        break;
                    case 4:
                        Result3.Add(parser.ParseData(data1, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, date1));
                        break;
                    case 5:
                        Result4.Add(parser.ParseData(data1, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, date1));
                        break;
                    case 6:
                        Result5.Add(parser.ParseData(data1, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, date1));
                        break;
                    case 7:
                        Result6.Add(parser.ParseData(data1, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, date1));
                        break;
                    case 8:
                        Result7.Add(parser.ParseData(data1, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, date1));
                        break;
                    case 9:
                        Result8.Add(parser.ParseData(data1, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, date1));
                        break;
                    case 10:
                        Result9.Add(parser.ParseData(data1, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, date1));
                        break;
                        
                }
                Thread.Sleep(20);
                date.Clear();
                data.Clear();
                // Both content handlers are detached before GetData, which subscribes
                // OnRetrieveContentCellsDataFrameReceived again for the next cell.
                if ((SearchObject.Type == InterfaceType.SerialPort) || (SearchObject.Type == InterfaceType.Bluetooth))
                {
                    SearchObject.DataManager.DataFrameReceived -= GetDate;
                    SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                }
                else
                {
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= GetDate;
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= DataFrameReceived;
                }
                GetData();
            }
        }
        #endregion MRU200 BanksAndCells Structure



        /// <summary>
        /// Retrieves MRU200's BanksAndCells structure configuration
        /// </summary>
        /// <param name="structureType">Type of structure to retrieve (BanksAndCells)</param>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            // Does nothing while an operation is in progress, and throws
            // OperationIsNotSupportedException for memory types other than BANKSANDCELLS.
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // Restarts the query at bank 1 with an empty value list, since ReadConfig and
                    // its reply handler advance both across calls.
                    banks = 1;
                    LastInBank.Clear();
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                            _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MRU200GPS);

                            _isOperationInProgress = true;
                            SearchObject.Initialize(MeterModel.MRU200GPS);
                            SearchObject.DataManager.StartCommunication();

                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            ReadConfig();
                            break;

                        // The OR1 path wakes the link first: it sends a one-byte frame, pulses
                        // Reset for 25 ms, raises DTR and asks to connect with the serial number
                        // and PIN before polling the status.
                        case InterfaceType.OR1:
                            _isOperationInProgress = true;

                            DataFrame d = new DataFrame(new byte[] { 0x75 }, 0, 0);

                            ((OR1Manager)SearchObject.DataManager).StartCommunication();
                            ((OR1Manager)SearchObject.DataManager).Send(d);
                            ((OR1Manager)SearchObject.DataManager).Reset = true;
                            Thread.Sleep(25);
                            ((OR1Manager)SearchObject.DataManager).Reset = false;
                            ((OR1Manager)SearchObject.DataManager).DTR = true;
                            ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                            Thread.Sleep(20);
                            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                            _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MRU200GPS);


                            // Polls the link for up to 80 seconds, resending Connect every 200 ms
                            // while connecting, scanning or in any unlisted state. An invalid PIN
                            // or locked status is retried twice and then reported as PinInvalid;
                            // hasConnected is set on that failure too so the loop ends.
                            int pinCounter = 0;
                            bool hasConnected = false;
                            DateTime endTime = DateTime.Now.AddSeconds(80);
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
                                    case OR1Manager.OR1Status.InvalidPin:
                                    case OR1Manager.OR1Status.Locked:
                                        if (pinCounter < 2)
                                        {
                                            pinCounter++;
                                            ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                            Thread.Sleep(200);
                                        }
                                        else
                                        {
                                            hasConnected = true;                                          
                                            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                        }
                                        break;
                                    // Once connected it waits 500 ms and requests the version; the
                                    // config read then continues from ReceivedEnableMeter through
                                    // ReadConfig.
                                    case OR1Manager.OR1Status.Connected:
                                        hasConnected = true;
                                        Thread.Sleep(500);
                                        GetVersion();
                                    break;
                                    default:
                                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                        Thread.Sleep(200);
                                        break;
                                }
                            } while (!hasConnected && DateTime.Now < endTime);
                            // If the clock is past the 80-second deadline after the loop,
                            // PinInvalid is reported.
                            if (DateTime.Now > endTime)
                            {
                                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                            }

                            break;


                        // Other interface types report the config at once without communicating.
                        default:                            
                            InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(_currentReadingConfig));
                            break;
                    }
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
                
            }
        }
        /// <summary>
        /// Requests the meter's version over OR1, with a 4000 timeout and DTR lowered, using a
        /// frame from MRU120CommandBuilder; the reply goes to ReceivedEnableMeter.
        /// </summary>
        private void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + _model.ToString());
            ((OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;
            MRU120CommandBuilder b = new MRU120CommandBuilder();
            DataFrame frame = b.VersionFrame();
            ((OR1Manager)SearchObject.DataManager).Timeout(4000);
            ((OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1Manager)SearchObject.DataManager).Send(frame);
           
        }
        /// <summary>
        /// One-shot version handler: it detaches itself, takes characters 0 to 5 of the ASCII reply
        /// as the meter name and characters 7 to 10 as the software version, then starts the
        /// per-bank config reads. A reply shorter than 11 bytes makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
            string version = Encoding.ASCII.GetString(e.Data);
            _basicInformation.MeterName = version.Substring(0, 6);
            _basicInformation.SoftwareVersion = (version.Substring(7, 4));
            ReadConfig();            
        }

        /// <summary>
        /// Requests the serial file from offset 0 with length 0 and routes the replies to Serial.
        /// </summary>
        private void GetSerial()
        {
            SearchObject.DataManager.DataFrameReceived += Serial;

            MRU200GPSCommandBuilder command = new MRU200GPSCommandBuilder();
            DataFrame dataframe = command.Pobierz(_pathToSerialFile, 0, 0);
            SearchObject.DataManager.Send(dataframe);
        }

        /// <summary>
        /// The first frame is the header: its bytes are dropped from the buffer, fileSize and
        /// chunksCount are read from offsets 2 and 6, and the metadata is requested. Later frames
        /// accumulate until exactly 142 bytes, and characters 5 to 10 of their ASCII text become
        /// the serial number before the config read continues.
        /// </summary>
        private void Serial(object sender, FetcherDataReceivedEventArgs e)
        {
            serialname.AddRange(e.Data);
            if (first)
            {
                Thread.Sleep(20);
                serialname.Clear();
                first = false;
                fileSize = BitConverter.ToUInt32(e.Data, 2);
                chunksCount = BitConverter.ToUInt16(e.Data, 6);
                MRU200GPSCommandBuilder command = new MRU200GPSCommandBuilder();
                var dataframe = command.GetMetaData(chunksCount);
                SearchObject.DataManager.Send(dataframe);

            }
            else if (serialname.Count == 142)
            {
                SearchObject.DataManager.DataFrameReceived -= Serial;
                string serialnumber = Encoding.ASCII.GetString(serialname.ToArray());
                BasicInformation.SerialNumber = serialnumber.Substring(5, 6);
                Thread.Sleep(20);
                ReadConfig();


            }

        }

        /// <summary>
        /// Queries one bank per call, banks 1 to 10, and is re-entered by
        /// OnRetrieveStructureConfigDataFrameReceived after each reply. Progress is (banks - 1) *
        /// 10, so bank 1 reports 0, bank 10 reports 90 and the final call with banks at 11 reports
        /// 100.
        /// </summary>
        private void ReadConfig()
        {
            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    InvokeOperationProgress(this, new OperationProgressEventArgs((banks - 1) * 10));
                    // Subscribes the one-shot reply handler before sending this bank's query with
                    // a 2000 timeout.
                    if (banks <= 10)
                    {
                        Program_Log.LogError("Read Config: Bank - " + banks);
                        SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                        MRU200GPSCommandBuilder commandq = new MRU200GPSCommandBuilder();
                        DataFrame dataframeq = commandq.LastCellInBank(banks);
                        SearchObject.DataManager.Timeout(2000);
                        SearchObject.DataManager.Send(dataframeq);
                    }
                    else
                    {
                        // After bank 10: communication stops, the busy flag clears, the handlers
                        // are detached and the collected values are written into the config, entry
                        // 0 into the range for bank 1; the config needs a range for each collected
                        // value.
                        SearchObject.DataManager.StopCommunication();
                        _isOperationInProgress = false;
                        SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                        for (int i = 0; i < LastInBank.Count; i++)
                        {
                            ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = Convert.ToInt32(LastInBank[i]);
                        }
                        ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                        InvokeConfigRetrievingFinished(this, args);
                    }
                    break;


                case InterfaceType.OR1:
                    // Same per-bank sequence as the serial branch, sent through the OR1Manager.
                    InvokeOperationProgress(this, new OperationProgressEventArgs((banks - 1) * 10));
                    if (banks <= 10)
                    {
                        Program_Log.LogError("Read Config: Bank - " + banks);
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                        MRU200GPSCommandBuilder commandq = new MRU200GPSCommandBuilder();
                        DataFrame dataframeq = commandq.LastCellInBank(banks);
                        ((OR1Manager)SearchObject.DataManager).Timeout(2000);
                        ((OR1Manager)SearchObject.DataManager).Send(dataframeq);
                    }
                    else
                    {
                        ((OR1Manager)SearchObject.DataManager).StopCommunication();
                        _isOperationInProgress = false;
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;

                        for (int i = 0; i < LastInBank.Count; i++)
                        {
                            ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = Convert.ToInt32(LastInBank[i]);
                        }
                        ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                        InvokeConfigRetrievingFinished(this, args);
                    }
                break;
                
            }                
        }

        /// <summary>
        /// Detaches itself first so each bank query has one subscribed handler, keeps only the
        /// first reply byte as that bank's last cell, so the value is in the range 0 to 255, and
        /// moves to the next bank after 20 ms.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            if(SearchObject.Type == InterfaceType.OR1)
            {
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }    
            else
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
                
            LastInBank.Add(e.Data[0]);
            banks = banks + 1;
            Thread.Sleep(20);
            ReadConfig();
            
        }

        /// <summary>
        /// Any transport error during either operation is reported as ConnectionLost, or as Aborted
        /// after an abort request.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Ends the current operation on error: detaches this class's data and error handlers,
        /// stops communication, clears the busy flag and raises the error event.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // After an abort request, every error is reported as Aborted instead. The recursive
            // call passes Aborted, so it skips this branch and runs the cleanup below.
            if (_isMarkedForAbort && errorType != OperationErrorEventArgs.OperationErrorType.Aborted)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            if (SearchObject.Type == InterfaceType.OR1)
            {
                ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= DataFrameReceived;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= Serial;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= GetDate;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
                ((OR1Manager)SearchObject.DataManager).StopCommunication();
            }
            else
            { 
                // The serial and Bluetooth path detaches the same handlers except
                // ReceivedEnableMeter, which only the OR1 path attaches through GetVersion.
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= Serial;
                SearchObject.DataManager.DataFrameReceived -= GetDate;
                SearchObject.DataManager.StopCommunication();
            }
            
            // The busy flag is cleared before the error event, so a call made from an error
            // listener is not ignored; the abort mark is cleared last.
            _isOperationInProgress = false;

            InvokeOperationError(this, new OperationErrorEventArgs(errorType));

            _isMarkedForAbort = false;
        }
        /// <summary>
        /// End offset of a cell's 40-byte record: the header, then 99 records per preceding bank,
        /// then the cell's own records. Bank 1, cell 99 gives 16 + 99 * 40 = 3976, and bank 2, cell
        /// 1 gives 16 + 100 * 40 = 4016, directly after it.
        /// </summary>
        private int GetExpectedDataCount(int bank, int cell)
        {
            return HEADER_SIZE + ((99 * (bank - 1) + cell) * RESULT_SET_SIZE);
        }
        /// <summary>
        /// Same layout with 4-byte entries for the date file: bank 3, cell 5 gives 16 + (198 + 5) *
        /// 4 = 828, so GetDate's request reads bytes 824 to 827.
        /// </summary>
        private int GetExpectedMeasDataCount(int bank, int cell)
        {
            return HEADER_SIZE + ((99 * (bank - 1) + cell) * 4);
        }

        /// <summary>
        /// True when the 40 record bytes starting at offset 5 are all zero. The buffer needs at
        /// least 45 bytes, or Array.Copy throws ArgumentException.
        /// </summary>
        private bool Empty(byte[] data)
        {
            byte[] Data = new byte[RESULT_SET_SIZE];
            Array.Copy(data, 5, Data, 0, RESULT_SET_SIZE);
            for (int i = 0; i < Data.Length; i++)
            {
                if (Data[i] != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
