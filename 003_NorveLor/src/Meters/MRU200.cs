/*
 * Drives one meter over a serial port, Bluetooth or an OR1 link through two event-driven request
 * chains that share this object's fields. RetrieveStructureConfig, through ReadConfig and its
 * frame handler, asks the meter for the last cell of banks 1 to 10 and returns a
 * BanksAndCellsConfig; on OR1 it first connects with the serial number and PIN and reads the
 * version string. ReadStructure then walks the selected cell ranges one cell at a time: GetData
 * requests a 32-byte record, two handlers collect the record's metadata reply, GetDate fetches the
 * matching 4-byte timestamp, and each parsed ResultSet is appended to its bank's list. Each
 * handler detaches itself and attaches or calls the next step, so the steps run strictly one after
 * another, and _isOperationInProgress turns away a second operation until the chain finishes or
 * RaiseCommunicationError ends it.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Threading;
using OR1 = NorveLor.CommunicationHandlers.OR1;

namespace NorveLor.Meters
{
    /// <summary>
    /// The fields below hold all the state of the current operation between event callbacks, so one
    /// instance runs one operation at a time.
    /// </summary>
    class MRU200 : Meter
    {
        /// <summary>
        /// Length in bytes of one stored measurement record in the results file; it is also the
        /// length requested per cell and the slice that Empty checks.
        /// </summary>
        private static int RESULT_SET_SIZE = 32;
        /// <summary>
        /// Bytes that come before the first entry in both the results file and the date file;
        /// GetExpectedDataCount and GetExpectedMeasDataCount add it as a fixed offset.
        /// </summary>
        private static int HEADER_SIZE = 16;
        /// <summary>
        /// Values count up from 0 in declaration order, so STATUS_COUNT equals 21, the number of
        /// codes before it; a new code must go before STATUS_COUNT to keep that true.
        /// </summary>
        public enum DOSStatus : int
        {
            STATUS_OK,                  /** Operation successful */
            STATUS_BUSY,                /** File system handling another request */
            STATUS_INVALIDARGUMENT,     /** Invalid argument */
            STATUS_NOTFOUND,            /** File or directory not found */
            STATUS_ALREADYEXISTS,       /** File or directory already exists */
            STATUS_READONLYFS,          /** Read only file system */
            STATUS_MAXLIMIT,            /** Filesystem maximum number of objects reached. */
            STATUS_NOTAFILE,            /** Not a file */
            STATUS_NOTADIRECTORY,       /** Not a directory */
            STATUS_CRCERROR,            /** Invalid CRC */
            STATUS_INTEGRITYERROR,      /** Possible data integrity error detected */
            STATUS_NOMEMORY,            /** Out of available memory */
            STATUS_NOTSET,              /** Not set option */
            STATUS_INUSE,               /** In use */
            STATUS_IOERROR,             /** Generic I/O error */
            STATUS_NODISKSPACE,          /** No space left on device */
            STATUS_NOTOPEN,             /** File or directory not opened */
            STATUS_TOOBIG,
            STATUS_NOTEMPTY,
            STATUS_ACCESSDENIED,
            STATUS_OBJECTREADONLY,
            STATUS_COUNT,               /** Number of defined statuses */
        };




        /// <summary>
        /// RaiseCommunicationError checks this: when it is set, the reported error type is replaced
        /// by Aborted. The finishing paths in GetData and the error path reset it to false.
        /// </summary>
        bool _isMarkedForAbort;
        /// <summary>
        /// Meter-side file holding the measurement records; GetData reads one RESULT_SET_SIZE slice
        /// of it per cell.
        /// </summary>
        string _pathToResultsFile = @"A2:/Measures/measures.arch";
        string _pathToMetadataFile = @"A2:/Measures/.metadata";
        /// <summary>
        /// File requested by GetSerial; the replies are handled by Serial.
        /// </summary>
        string _pathToSerialFile = @"A0:/serial.arch";
        /// <summary>
        /// File of 4-byte measurement timestamps, read at the offset GetExpectedMeasDataCount gives
        /// for the same bank and cell as the record.
        /// </summary>
        string _pathToMeasDate = @"A2:/Measures/measdate.arch";
        /// <summary>
        /// Created afresh by each ReadStructure call and filled with the ten per-bank lists only
        /// after the last cell has been read.
        /// </summary>
        NorveLor.Structures.Base.MemoryStructure _currentStructure;
        /// <summary>
        /// Holds the structure type passed to the latest RetrieveStructureConfig call; it is stored
        /// before the in-progress check, so it changes even when that call does nothing else.
        /// </summary>
        MemoryStructure.MemoryType structType;
        /// <summary>
        /// Config filled by ReadConfig; its CellRanges receive the collected LastInBank values once
        /// all ten banks have answered.
        /// </summary>
        StructureConfig _currentReadingConfig;


        /// <summary>
        /// One-based bank numbers of the ranges ReadStructure selected, in range order; BankCount
        /// indexes this list.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat pairs per selected bank: index 2k holds the first cell and 2k+1 the last cell of
        /// List_Banks[k]. Example: bank 1 with cells 1-5 and bank 3 with cells 2-4 give [1, 5, 2,
        /// 4].
        /// </summary>
        List<int> List_CellsInBank = new List<int>();

        /// <summary>
        /// Denominator of the progress percentage: the sum of LastCellInBank over the selected
        /// banks, not the number of cells between first and last.
        /// </summary>
        int progress = 0;
        /// <summary>
        /// An index into List_Banks, not a count; it names the bank being read.
        /// </summary>
        int BankCount = 0;
        /// <summary>
        /// Number of the cell being read in the current bank; GetData increments it before use, so
        /// ReadStructure primes it one below the first cell.
        /// </summary>
        int CellsCount = 0;
        /// <summary>
        /// Number of GetData calls made so far, the numerator of the progress percentage.
        /// </summary>
        int progressBar = 0;

        /// <summary>
        /// Size field from the latest header reply, read from bytes 2-5 in host byte order by
        /// BitConverter.
        /// </summary>
        uint fileSize;
        /// <summary>
        /// Chunk count from the latest results or serial header reply; a complete metadata reply is
        /// expected to be exactly chunksCount * 132 + 10 bytes.
        /// </summary>
        ushort chunksCount;
        /// <summary>
        /// End offset, in bytes, of the current cell's slice in the file being read; each request
        /// starts at this value minus the slice length.
        /// </summary>
        int expectedDataCount;

        /// <summary>
        /// Collects the frames of a record's metadata reply until the expected length is reached;
        /// the 32 record bytes start at offset 5.
        /// </summary>
        List<byte> data = new List<byte>();
        /// <summary>
        /// One list per bank, Result0 for bank 1 through Result9 for bank 10; every visited cell
        /// appends one entry, either a parsed ResultSet or an empty placeholder, so a list's order
        /// follows the cell order.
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
        /// Collects the date-file reply frames in GetDate, starting with its 10-byte header.
        /// </summary>
        List<byte> date = new List<byte>();
        /// <summary>
        /// Tells Serial whether the incoming frame is the header reply; it starts true and Serial
        /// sets it false on the first frame.
        /// </summary>
        bool first = true;

        /// <summary>
        /// Collects the serial-file metadata reply in Serial.
        /// </summary>
        List<byte> serialname = new List<byte>();

        /// <summary>
        /// Next bank number for ReadConfig to query; it runs from 1 to 11, and 11 ends the loop.
        /// </summary>
        int banks = 1;
        /// <summary>
        /// One byte per answered bank, in bank order, so each value lies between 0 and 255;
        /// ReadConfig copies them into CellRanges once all ten have replied.
        /// </summary>
        List<byte> LastInBank = new List<byte>();


        /// <summary>
        /// Sets the model and the default PIN code that the OR1 path passes to Connect.
        /// </summary>
        public MRU200()
        {
            _model = MeterModel.MRU200;
            _basicInformation.PinCode = "123";
        }

        /// <summary>
        /// Starts reading the stored measurements of every range in config whose LastCellInBank is
        /// above zero. It returns without any event if an operation is already running and throws
        /// OperationIsNotSupportedException for memory types other than BANKSANDCELLS. The result
        /// arrives later through InvokeStructureReadingFinished, once GetData has walked every
        /// selected cell, or through InvokeOperationError.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + this._model.ToString());
            if (!_isOperationInProgress)
            {
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    _currentStructure = new Structures.BanksAndCellsStructure((BanksAndCellsConfig)config);
                    // Resets every cursor and buffer so a new reading does not continue from the
                    // previous reading's position.
                    List_Banks.Clear();
                    List_CellsInBank.Clear();
                    progress = 0; BankCount = 0; CellsCount = 0; progressBar = 0;
                    data.Clear(); date.Clear();
                    // New list instances rather than Clear: the lists of an earlier reading were
                    // added to that reading's structure, and clearing them would empty it.
                    Result0 = new List<ResultSet>(); Result1 = new List<ResultSet>(); Result2 = new List<ResultSet>(); Result3 = new List<ResultSet>(); Result4 = new List<ResultSet>();
                    Result5 = new List<ResultSet>(); Result6 = new List<ResultSet>(); Result7 = new List<ResultSet>(); Result8 = new List<ResultSet>(); Result9 = new List<ResultSet>();
                    // Range index i stands for bank i+1; a range with LastCellInBank of 0 or less
                    // is skipped, so a bank for which ReadConfig stored 0 is never read.
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        // Raised once per range, so listeners see 0% repeatedly while the lists
                        // are built.
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add((i + 1));
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        }
                        // Recomputed on every pass but always from List_CellsInBank[0], so the
                        // final value primes CellsCount for the first selected bank only.
                        if (List_CellsInBank.Count != 0)
                        {
                            // A first cell of 0 leaves CellsCount at 0 so GetData's increment
                            // reads cell 1; otherwise it sits one below the first cell. Example:
                            // first cell 5 gives 4, and GetData then reads cell 5.
                            if (List_CellsInBank[0] == 0)
                            {
                                CellsCount = List_CellsInBank[0];
                            }
                            else
                            {
                                CellsCount = (List_CellsInBank[0] - 1);
                            }
                        }
                    }
                    // With no selected bank nothing is read and the empty structure is reported at
                    // once.
                    if (List_Banks.Count != 0)
                    {
                        // Serial port and Bluetooth take the same steps through DataManager; OR1
                        // goes through the OR1Manager cast and also sets DTR false and a 2000 ms
                        // timeout before the first request.
                        switch (SearchObject.Type)
                        {
                            case InterfaceType.SerialPort:
                                {
                                    // Set before communication starts so that a later call to
                                    // ReadStructure or RetrieveStructureConfig returns without
                                    // acting until this reading ends.
                                    _isOperationInProgress = true;
                                    SearchObject.Initialize(MeterModel.MRU200);
                                    // Stays attached for the whole reading; the finishing path in
                                    // GetData and RaiseCommunicationError detach it.
                                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                                    SearchObject.DataManager.StartCommunication();
                                    GetData();
                                    break;
                                }
                            case InterfaceType.Bluetooth:
                                {
                                    _isOperationInProgress = true;
                                    SearchObject.Initialize(MeterModel.MRU200);
                                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                                    SearchObject.DataManager.StartCommunication();
                                    GetData();
                                    break;
                                }
                            case InterfaceType.OR1:
                                {
                                    _isOperationInProgress = true;
                                    SearchObject.Initialize(MeterModel.MRU200);
                                    ((OR1.OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                                    ((OR1.OR1Manager)SearchObject.DataManager).StartCommunication();
                                    ((OR1.OR1Manager)SearchObject.DataManager).DTR = false;
                                    ((OR1.OR1Manager)SearchObject.DataManager).Timeout(2000);
                                    GetData();
                                    break;
                                }
                            // Other interface types read nothing and report the empty structure,
                            // leaving _isOperationInProgress false.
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
                    throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// Advances to the next cell and sends its record request, or, once the last selected bank
        /// is exhausted, stops communication and reports the structure. ReadStructure calls it
        /// first, then DataFrameReceived calls it after an empty record and GetDate after a parsed
        /// one, so it runs once per cell plus one final call that finishes.
        /// </summary>
        void GetData()
        {
            // Percentage before this step, progressBar over progress. Example: bank 1 with cells
            // 1-2 and bank 3 with cells 2-4 give progress 6 and six calls, reporting 0, 16, 33,
            // 50, 66 and 83; the last of these is the finishing call.
            float bb = ((float)progressBar / (float)progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)bb));
            progressBar += 1;
            CellsCount += 1;
            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                    {
                        // Still inside the current bank, so the record of cell CellsCount is
                        // requested. The handler attached here detaches itself when the header
                        // reply arrives, which balances this subscription.
                        if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
                        {
                            Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                            SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                            var builder4 = new MRU200CommandBuilder();

                            expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                            // Requests RESULT_SET_SIZE bytes ending at expectedDataCount. Example:
                            // bank 2, cell 3 gives 16 + (99 + 3) * 32 = 3280, so the request
                            // starts at offset 3248.
                            DataFrame frame4 = builder4.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                            SearchObject.DataManager.Send(frame4);

                        }
                        else
                        {
                            // Past the last cell: move to the next selected bank if there is one.
                            // CellsCount is set straight to that bank's first cell, or 1 when the
                            // first cell is 0, because this call's increment has already happened.
                            if ((BankCount + 1) < List_Banks.Count)
                            {
                                BankCount += 1;
                                if (List_CellsInBank[BankCount * 2] == 0)
                                {
                                    CellsCount = List_CellsInBank[BankCount * 2] + 1;
                                }
                                else
                                {
                                    CellsCount = List_CellsInBank[BankCount * 2];
                                }
                                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                                SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                                var builder4 = new MRU200CommandBuilder();

                                expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                                DataFrame frame4 = builder4.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                                SearchObject.DataManager.Send(frame4);
                            }
                            else
                            {
                                // No bank left, so the reading is complete and the transport is
                                // stopped before the structure is assembled.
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

                                // The ten lists were added in bank order, so Structure[k] holds
                                // bank k+1, and banks that were not selected stay as empty lists.
                                _isMarkedForAbort = false;
                                _isOperationInProgress = false;
                                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                            }
                        }

                        break;
                    }
                // Same sequence as the serial-port case, through the same DataManager calls.
                case InterfaceType.Bluetooth:
                    {
                        if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
                        {
                            Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                            SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                            var builder4 = new MRU200CommandBuilder();

                            expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                            DataFrame frame4 = builder4.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                            SearchObject.DataManager.Send(frame4);

                        }
                        else
                        {
                            if ((BankCount + 1) < List_Banks.Count)
                            {
                                BankCount += 1;
                                if (List_CellsInBank[BankCount * 2] == 0)
                                {
                                    CellsCount = List_CellsInBank[BankCount * 2] + 1;
                                }
                                else
                                {
                                    CellsCount = List_CellsInBank[BankCount * 2];
                                }
                                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                                SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                                var builder4 = new MRU200CommandBuilder();

                                expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                                DataFrame frame4 = builder4.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                                SearchObject.DataManager.Send(frame4);
                            }
                            else
                            {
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
                // OR1 path: Clear and a 75 ms wait come before each request, and handlers are
                // attached and frames sent through the OR1Manager cast.
                case InterfaceType.OR1:
                    {
                        SearchObject.DataManager.Clear();
                        Thread.Sleep(75);

                        // Same bank and cell logic as the serial-port case.
                        if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
                        {
                            Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                            var builder4 = new MRU200CommandBuilder();

                            expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                            DataFrame frame4 = builder4.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                            ((OR1.OR1Manager)SearchObject.DataManager).Send(frame4);
                        }
                        else
                        {
                            // Bank change and finishing follow the serial-port case.
                            if ((BankCount + 1) < List_Banks.Count)
                            {
                                BankCount += 1;
                                if (List_CellsInBank[BankCount * 2] == 0)
                                {
                                    CellsCount = List_CellsInBank[BankCount * 2] + 1;
                                }
                                else
                                {
                                    CellsCount = List_CellsInBank[BankCount * 2];
                                }
                                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                                ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;

                                var builder4 = new MRU200CommandBuilder();

                                expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                                DataFrame frame4 = builder4.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - RESULT_SET_SIZE), (uint)RESULT_SET_SIZE);
                                SearchObject.DataManager.Send(frame4);
                            }
                            else
                            {
                                ((OR1.OR1Manager)SearchObject.DataManager).StopCommunication();

                                ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                                ((OR1.OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;

                                ((Structures.BanksAndCellsStructure)_currentStructure).Structure.Add(Result0);
                                ((Structures.BanksAndCellsStructure)_currentStructure).Structure.Add(Result1);
                                ((Structures.BanksAndCellsStructure)_currentStructure).Structure.Add(Result2);
                                ((Structures.BanksAndCellsStructure)_currentStructure).Structure.Add(Result3);
                                ((Structures.BanksAndCellsStructure)_currentStructure).Structure.Add(Result4);
                                ((Structures.BanksAndCellsStructure)_currentStructure).Structure.Add(Result5);
                                ((Structures.BanksAndCellsStructure)_currentStructure).Structure.Add(Result6);
                                ((Structures.BanksAndCellsStructure)_currentStructure).Structure.Add(Result7);
                                ((Structures.BanksAndCellsStructure)_currentStructure).Structure.Add(Result8);
                                ((Structures.BanksAndCellsStructure)_currentStructure).Structure.Add(Result9);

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
        /// First stage of a cell's exchange. Only a frame starting with 0x53 followed by 0x00 is
        /// acted on; any other frame is ignored and this handler stays attached. From that frame it
        /// takes the size from bytes 2-5 and the chunk count from bytes 6-7, swaps itself for
        /// DataFrameReceived and requests the metadata with GetMetaData(chunksCount).
        /// </summary>
        void OnRetrieveContentCellsDataFrameReceived(object sender, CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            // The header frame must be at least 8 bytes for the two BitConverter reads below.
            if (0x53 == e.Data[0] && (e.Data[1] == 0x00))
            {
                Thread.Sleep(20);
                fileSize = BitConverter.ToUInt32(e.Data, 2);
                chunksCount = BitConverter.ToUInt16(e.Data, 6);
                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                        {
                            // The handler is swapped before sending so that the metadata reply
                            // reaches DataFrameReceived.
                            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                            SearchObject.DataManager.DataFrameReceived += DataFrameReceived;
                            var builder5 = new MRU200CommandBuilder();

                            DataFrame frame5 = builder5.GetMetaData(chunksCount);
                            SearchObject.DataManager.Send(frame5);
                            break;
                        }
                    // Same steps as the serial-port case.
                    case InterfaceType.Bluetooth:
                        {
                            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                            SearchObject.DataManager.DataFrameReceived += DataFrameReceived;
                            var builder5 = new MRU200CommandBuilder();

                            DataFrame frame5 = builder5.GetMetaData(chunksCount);
                            SearchObject.DataManager.Send(frame5);
                            break;
                        }
                    // OR1 repeats the Clear and 75 ms wait before sending, and swaps handlers
                    // through the OR1Manager cast.
                    case InterfaceType.OR1:
                        {
                            SearchObject.DataManager.Clear();
                            Thread.Sleep(75);
                            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived += DataFrameReceived;
                            var builder5 = new MRU200CommandBuilder();

                            DataFrame frame5 = builder5.GetMetaData(chunksCount);
                            ((OR1.OR1Manager)SearchObject.DataManager).Send(frame5);

                            break;
                        }
                }

            }
        }

        /// <summary>
        /// Second stage: collects the metadata reply for the requested record. When the buffer
        /// reaches exactly chunksCount * 132 + 10 bytes it checks the 32 record bytes at offset 5:
        /// a non-zero record moves on to GetDate for its timestamp, while an all-zero record is
        /// stored as an empty ResultSet and the next cell starts at once.
        /// </summary>
        void DataFrameReceived(object sender, CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            // Exact-length test, so a byte count that passes the expected value without equalling
            // it never triggers. Example: chunksCount 3 expects 3 * 132 + 10 = 406 bytes.
            if (data.Count == (chunksCount * 132) + 10)
            {
                Program_Log.LogError(data.ToArray(), "");
                // Empty copies 32 bytes from offset 5, so the buffer must hold at least 37 bytes
                // here, which holds when chunksCount is at least 1.
                if (!Empty(data.ToArray()))
                {
                    switch ((int)SearchObject.Type)
                    {
                        case (int)InterfaceType.SerialPort:
                            {
                                // data is left untouched here because GetDate later copies the
                                // record out of it.
                                SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                                SearchObject.DataManager.DataFrameReceived += GetDate;
                                Thread.Sleep(20);

                                DataFrame frame;
                                var builder5 = new MRU200CommandBuilder();
                                // Same bank and cell as the record, but 4-byte entries. Example:
                                // bank 1, cell 1 gives 16 + 1 * 4 = 20, so 4 bytes are requested
                                // from offset 16.
                                expectedDataCount = GetExpectedMeasDataCount(List_Banks[BankCount], CellsCount);
                                frame = builder5.Pobierz(_pathToMeasDate, (uint)(expectedDataCount - 4), 4);
                                SearchObject.DataManager.Send(frame);
                                break;
                            }

                        // Same steps as the serial-port case.
                        case (int)InterfaceType.Bluetooth:
                            {
                                SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                                SearchObject.DataManager.DataFrameReceived += GetDate;
                                Thread.Sleep(20);

                                DataFrame frame;
                                var builder5 = new MRU200CommandBuilder();
                                expectedDataCount = GetExpectedMeasDataCount(List_Banks[BankCount], CellsCount);
                                frame = builder5.Pobierz(_pathToMeasDate, (uint)(expectedDataCount - 4), 4);
                                SearchObject.DataManager.Send(frame);
                                break;
                            }
                        // OR1 clears and waits 75 ms before the date request, as on every OR1
                        // request.
                        case (int)InterfaceType.OR1:
                            {
                                SearchObject.DataManager.Clear();
                                ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= DataFrameReceived;
                                ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived += GetDate;
                                var builder5 = new MRU200CommandBuilder();

                                DataFrame frame;
                                Thread.Sleep(75);
                                expectedDataCount = GetExpectedMeasDataCount(List_Banks[BankCount], CellsCount);
                                frame = builder5.Pobierz(_pathToMeasDate, (uint)(expectedDataCount - 4), 4);
                                ((OR1.OR1Manager)SearchObject.DataManager).Send(frame);
                                break;
                            }
                    }
                }
                else
                {
                    // Bank numbers 1-10 map to Result0-Result9; any other number matches no case
                    // and the cell is not recorded. The placeholder keeps one entry per visited
                    // cell in the bank's list.
                    switch (List_Banks[BankCount])
                    {
                        case 1:
                            {
                                ResultSet tmp = new ResultSet();
                                Result0.Add(tmp);
                                break;
                            }
                        case 2:
                            {
                                ResultSet tmp = new ResultSet();
                                Result1.Add(tmp);
                                break;
                            }
                        case 3:
                            {
                                ResultSet tmp = new ResultSet();
                                Result2.Add(tmp);
                                break;
                            }
                        case 4:
                            {
                                ResultSet tmp = new ResultSet();
                                Result3.Add(tmp);
                                break;
                            }
                        case 5:
                            {
                                ResultSet tmp = new ResultSet();
                                Result4.Add(tmp);
                                break;
                            }
                        case 6:
                            {
                                ResultSet tmp = new ResultSet();
                                Result5.Add(tmp);
                                break;
                            }
                        case 7:
                            {
                                ResultSet tmp = new ResultSet();
                                Result6.Add(tmp);
                                break;
                            }
                        case 8:
                            {
                                ResultSet tmp = new ResultSet();
                                Result7.Add(tmp);
                                break;
                            }
                        case 9:
                            {
                                ResultSet tmp = new ResultSet();
                                Result8.Add(tmp);
                                break;
                            }
                        case 10:
                            {
                                ResultSet tmp = new ResultSet();
                                Result9.Add(tmp);
                                break;
                            }
                    }

                    // Detaches this handler before GetData attaches the header handler for the
                    // next cell.
                    if ((SearchObject.Type == InterfaceType.SerialPort) || (SearchObject.Type == InterfaceType.Bluetooth))
                    {
                        SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                    }
                    else
                    {
                        ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= DataFrameReceived;
                    }

                    Thread.Sleep(20);
                    // Both buffers are emptied because the next cell's length tests count from
                    // zero.
                    date.Clear();
                    data.Clear();
                    GetData();
                }
            }
        }

        /// <summary>
        /// Third stage: handles the date-file exchange in two steps. A 10-byte frame starting with
        /// 0x53 0x00 is taken as the header and answered with a metadata request; the full reply,
        /// again chunksCount * 132 + 10 bytes, yields the timestamp, which is parsed with the
        /// record still held in data and appended to its bank's list before GetData moves on.
        /// </summary>
        void GetDate(object sender, CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            date.AddRange(e.Data);
            // date.Count must be exactly 10 after adding, so the header has to arrive as a single
            // frame into an empty buffer.
            if ((date.Count == 10) && (0x53 == e.Data[0]) && (e.Data[1] == 0x00))
            {
                Thread.Sleep(20);
                date.Clear();
                var builder6 = new MRU200CommandBuilder();

                // Reuses the chunksCount read from the results-file header, not from this header,
                // so the completion test below assumes both transfers have the same chunk count.
                DataFrame frame6 = builder6.GetMetaData(chunksCount);
                if ((SearchObject.Type == InterfaceType.SerialPort) || (SearchObject.Type == InterfaceType.Bluetooth))
                {
                    SearchObject.DataManager.Send(frame6);
                }
                else
                {
                    SearchObject.DataManager.Clear();
                    Thread.Sleep(75);
                    ((OR1.OR1Manager)SearchObject.DataManager).Send(frame6);
                }
            }
            else if (date.Count == (chunksCount * 132) + 10)
            {
                Program_Log.LogError(date.ToArray(), "");
                MRU200Parser parser = null;
                parser = new MRU200Parser();
                // Four bytes at offset 5 of the date reply, read in host byte order, form the raw
                // timestamp handed to ParseDate.
                DateTime datee = parser.ParseDate(BitConverter.ToUInt32(date.ToArray(), 5));
                byte[] result = new byte[RESULT_SET_SIZE];
                // data still holds the record's metadata reply from DataFrameReceived; bytes 5-36
                // are the record, which is why data is cleared only after this copy.
                Array.Copy(data.ToArray(), 5, result, 0, RESULT_SET_SIZE);

                // Same bank-to-list mapping as in DataFrameReceived; bank numbers outside 1-10
                // leave the parsed result unstored.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        {
                            // The meter's serial number and software version from BasicInformation
                            // are stored with each result; on OR1 the version is filled in by
                            // ReceivedEnableMeter.
                            ResultSet tmp = parser.ParseData(result, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datee);
                            Result0.Add(tmp);
                            break;
                        }
                    case 2:
                        {
                            ResultSet tmp = parser.ParseData(result, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datee);
                            Result1.Add(tmp);
                            break;
                        }
                    case 3:
                        {
                            ResultSet tmp = parser.ParseData(result, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datee);
                            Result2.Add(tmp);
                            break;
                        }
                    case 4:
                        {
                            ResultSet tmp = parser.ParseData(result, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datee);
                            Result3.Add(tmp);
                            break;
                        }
                    case 5:
                        {
                            ResultSet tmp = parser.ParseData(result, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datee);
                            Result4.Add(tmp);
                            break;
                        }
                    case 6:
                        {
                            ResultSet tmp = parser.ParseData(result, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datee);
                            Result5.Add(tmp);
                            break;
                        }
                    case 7:
                        {
                            ResultSet tmp = parser.ParseData(result, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datee);
                            Result6.Add(tmp);
                            break;
                        }
                    case 8:
                        {
                            ResultSet tmp = parser.ParseData(result, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datee);
                            Result7.Add(tmp);
                            break;
                        }
                    case 9:
                        {
                            ResultSet tmp = parser.ParseData(result, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datee);
                            Result8.Add(tmp);
                            break;
                        }
                    case 10:
                        {
                            ResultSet tmp = parser.ParseData(result, BasicInformation.SerialNumber, BasicInformation.SoftwareVersion, datee);
                            Result9.Add(tmp);
                            break;
                        }
                }
                // Buffers are cleared and both handlers detached before the next cell;
                // DataFrameReceived was already detached when GetDate was attached.
                Thread.Sleep(20);
                date.Clear();
                data.Clear();
                if ((SearchObject.Type == InterfaceType.SerialPort) || (SearchObject.Type == InterfaceType.Bluetooth))
                {
                    SearchObject.DataManager.DataFrameReceived -= GetDate;
                    SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                }
                else
                {
                    ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= GetDate;
                    ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= DataFrameReceived;
                }
                GetData();
            }
        }


        /// <summary>
        /// Reads the cell-range configuration: for BANKSANDCELLS it asks banks 1-10 for their last
        /// cell and reports the config through InvokeConfigRetrievingFinished. It returns without
        /// acting while an operation is running and throws OperationIsNotSupportedException for
        /// other memory types.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + this._model.ToString());
            structType = structureType;
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // Restarts the bank loop from bank 1 with no collected values.
                    banks = 1;
                    LastInBank.Clear();
                    switch (SearchObject.Type)
                    {
                        // Serial port and Bluetooth take identical steps; the fresh config is
                        // created before ReadConfig fills it.
                        case InterfaceType.SerialPort:
                            {
                                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MRU200);
                                _isOperationInProgress = true;
                                SearchObject.Initialize(MeterModel.MRU200);
                                SearchObject.DataManager.StartCommunication();
                                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                                ReadConfig();
                                break;
                            }
                        case InterfaceType.Bluetooth:
                            {
                                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MRU200);
                                _isOperationInProgress = true;
                                SearchObject.Initialize(MeterModel.MRU200);
                                SearchObject.DataManager.StartCommunication();
                                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                                ReadConfig();
                                break;
                            }
                        // OR1 has to connect before reading: it sends a one-byte 0x75 frame,
                        // pulses Reset for 25 ms, raises DTR and calls Connect with the serial
                        // number and PIN, then polls the link status. Unlike the other cases it
                        // does not call SearchObject.Initialize.
                        case InterfaceType.OR1:
                            {
                                _isOperationInProgress = true;
                                DataFrame frame1 = new DataFrame(new byte[] { 0x75 }, 0x00, 0x00);
                                ((OR1.OR1Manager)SearchObject.DataManager).StartCommunication();
                                ((OR1.OR1Manager)SearchObject.DataManager).Send(frame1);
                                ((OR1.OR1Manager)SearchObject.DataManager).Reset = true;
                                Thread.Sleep(25);
                                ((OR1.OR1Manager)SearchObject.DataManager).Reset = false;
                                ((OR1.OR1Manager)SearchObject.DataManager).DTR = true;
                                ((OR1.OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                Thread.Sleep(20);
                                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MRU200);
                                int i = 0;
                                bool end = false;
                                // The polling loop blocks the calling thread for up to 80 seconds,
                                // calling Connect again and sleeping 200 ms in every state except
                                // Connected and the exhausted PIN retries.
                                DateTime timetoend = DateTime.Now.AddSeconds(80);
                                do
                                {
                                    switch (((OR1.OR1Manager)SearchObject.DataManager).Status)
                                    {
                                        case ((OR1.OR1Manager.OR1Status.Connecting)):
                                            ((OR1.OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                            Thread.Sleep(200);
                                            break;
                                        case ((OR1.OR1Manager.OR1Status.Scanning)):
                                            ((OR1.OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                            Thread.Sleep(200);
                                            break;
                                        // InvalidPin and Locked share one counter: the first two
                                        // such states retry, and the third raises PinInvalid and
                                        // ends the loop.
                                        case ((OR1.OR1Manager.OR1Status.InvalidPin)):
                                        case ((OR1.OR1Manager.OR1Status.Locked)):
                                            if (i < 2)
                                            {
                                                i++;
                                                ((OR1.OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                                Thread.Sleep(200);
                                            }
                                            else
                                            {
                                                end = true;
                                                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                            }
                                            break;
                                        // After a 500 ms pause GetVersion sends the version
                                        // request, and ReceivedEnableMeter goes on to ReadConfig.
                                        case ((OR1.OR1Manager.OR1Status.Connected)):
                                            end = true;
                                            Thread.Sleep(500);

                                            GetVersion();
                                            break;
                                        default:
                                            ((OR1.OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                            Thread.Sleep(200);
                                            break;
                                    }
                                } while ((end == false) && (DateTime.Now < timetoend));
                                // Running out of time is also reported as PinInvalid, not as
                                // ConnectionLost.
                                if (DateTime.Now > timetoend)
                                {
                                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                }
                                break;
                            }
                        // Other interface types report the current config object without
                        // communicating.
                        default:
                            {
                                InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(_currentReadingConfig));
                                break;
                            }
                    }
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// Attaches the error handler and ReceivedEnableMeter, then sends the version frame built
        /// by MRU120CommandBuilder with a 4000 ms timeout and DTR low.
        /// </summary>
        void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + this._model.ToString());
            ((OR1.OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1.OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;
            var builder3 = new MRU120CommandBuilder();
            DataFrame frame3 = builder3.VersionFrame();
            ((OR1.OR1Manager)SearchObject.DataManager).Timeout(4000);
            ((OR1.OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1.OR1Manager)SearchObject.DataManager).Send(frame3);
        }

        /// <summary>
        /// Reads the version reply as ASCII: characters 0-5 become MeterName, 7-10 SoftwareVersion
        /// and 11 BoardVer, so the reply must be at least 12 bytes long. It then starts the bank
        /// loop with ReadConfig.
        /// </summary>
        void ReceivedEnableMeter(object sender, CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
            string stream = System.Text.Encoding.ASCII.GetString(e.Data);
            _basicInformation.MeterName = stream.Substring(0, 6);
            _basicInformation.SoftwareVersion = stream.Substring(7, 4);
            _basicInformation.BoardVer = stream.Substring(11, 1);
            ReadConfig();
        }

        /// <summary>
        /// Requests the serial file with offset 0 and length 0; Serial handles every reply.
        /// </summary>
        void GetSerial()
        {
            SearchObject.DataManager.DataFrameReceived += Serial;
            var builder = new MRU200CommandBuilder();
            DataFrame frame = builder.Pobierz(_pathToSerialFile, 0, 0);
            SearchObject.DataManager.Send(frame);
        }

        /// <summary>
        /// The first frame is treated as the header: its size and chunk count are read and a
        /// metadata request is sent. Later frames accumulate until exactly 142 bytes, the length of
        /// a one-chunk reply (1 * 132 + 10); characters 5-10 become the serial number, after which
        /// ReadConfig continues.
        /// </summary>
        void Serial(object sender, CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            serialname.AddRange(e.Data);
            if (first)
            {
                Thread.Sleep(20);
                // The header frame was added above and is dropped here, so only the metadata reply
                // counts toward the 142 bytes.
                serialname.Clear();
                first = false;
                fileSize = BitConverter.ToUInt32(e.Data, 2);
                chunksCount = BitConverter.ToUInt16(e.Data, 6);

                var builder5 = new MRU200CommandBuilder();

                DataFrame frame5 = builder5.GetMetaData(chunksCount);
                SearchObject.DataManager.Send(frame5);
            }
            else if (serialname.Count == 142)
            {
                // Detached once the reply is complete so the next exchange's frames do not reach
                // it.
                SearchObject.DataManager.DataFrameReceived -= Serial;
                string stream = System.Text.Encoding.ASCII.GetString(serialname.ToArray());
                BasicInformation.SerialNumber = stream.Substring(5, 6);
                Thread.Sleep(20);
                //Read Cell Range
                ReadConfig();
            }
        }

        /// <summary>
        /// One step of the bank loop: while banks is 1 to 10 it asks for that bank's last cell and
        /// waits for OnRetrieveStructureConfigDataFrameReceived, which increments banks and calls
        /// back here. At 11 it stops communication, writes LastInBank into the config and reports
        /// it. The three interface cases differ only in going through OR1Manager for OR1.
        /// </summary>
        void ReadConfig()
        {

            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                    {
                        // Progress before each request: bank 1 shows 0, bank 10 shows 90, and the
                        // final call with banks at 11 shows 100.
                        InvokeOperationProgress(this, new OperationProgressEventArgs((banks - 1) * 10));
                        if (banks <= 10)
                        {
                            Program_Log.LogError("Read Config: Bank - " + banks.ToString());
                            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                            var builder = new MRU200CommandBuilder();
                            DataFrame frame = builder.LastCellInBank(banks);
                            SearchObject.DataManager.Timeout(2000);
                            SearchObject.DataManager.Send(frame);

                        }
                        else
                        {
                            // All ten banks answered, so the transport is stopped and the handlers
                            // detached before the config is reported.
                            SearchObject.DataManager.StopCommunication();
                            _isOperationInProgress = false;

                            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                            // LastInBank[i] goes to CellRanges[i], so range i describes bank i+1,
                            // the same mapping ReadStructure uses; CellRanges needs at least as
                            // many entries as answered banks.
                            for (int i = 0; i < LastInBank.Count; i++)
                            {
                                ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                            }

                            var configRead = new ConfigRetrievedEventArgs(_currentReadingConfig);

                            InvokeConfigRetrievingFinished(this, configRead);
                        }
                        break;
                    }
                // Same steps as the serial-port case.
                case InterfaceType.Bluetooth:
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs((banks - 1) * 10));
                        if (banks <= 10)
                        {
                            Program_Log.LogError("Read Config: Bank - " + banks.ToString());
                            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                            var builder = new MRU200CommandBuilder();
                            DataFrame frame = builder.LastCellInBank(banks);
                            SearchObject.DataManager.Timeout(2000);
                            SearchObject.DataManager.Send(frame);

                        }
                        else
                        {
                            SearchObject.DataManager.StopCommunication();
                            _isOperationInProgress = false;

                            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                            for (int i = 0; i < LastInBank.Count; i++)
                            {
                                ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                            }

                            var configRead = new ConfigRetrievedEventArgs(_currentReadingConfig);

                            InvokeConfigRetrievingFinished(this, configRead);
                        }
                        break;
                    }
                // Same steps as the serial-port case, through the OR1Manager cast.
                case InterfaceType.OR1:
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs((banks - 1) * 10));
                        if (banks <= 10)
                        {
                            Program_Log.LogError("Read Config: Bank - " + banks.ToString());
                            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                            var builder = new MRU200CommandBuilder();
                            DataFrame frame = builder.LastCellInBank(banks);
                            ((OR1.OR1Manager)SearchObject.DataManager).Timeout(2000);
                            ((OR1.OR1Manager)SearchObject.DataManager).Send(frame);
                        }
                        else
                        {
                            ((OR1.OR1Manager)SearchObject.DataManager).StopCommunication();
                            _isOperationInProgress = false;

                            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                            ((OR1.OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;

                            for (int i = 0; i < LastInBank.Count; i++)
                            {
                                ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                            }

                            var configRead = new ConfigRetrievedEventArgs(_currentReadingConfig);

                            InvokeConfigRetrievingFinished(this, configRead);
                        }
                        break;
                    }
                // Other interface types do nothing, so no finished event is raised.
                default:
                    {
                        break;
                    }
              }
        }

        /// <summary>
        /// Keeps only the first byte of the reply as the bank's last cell, detaches itself so
        /// ReadConfig can attach it again for the next bank, and advances banks.
        /// </summary>
        void OnRetrieveStructureConfigDataFrameReceived(object sender, CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            if (SearchObject.Type == InterfaceType.OR1)
            {
                ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            LastInBank.Add(e.Data[0]);
            banks += 1;
            Thread.Sleep(20);
            ReadConfig();
        }



        /// <summary>
        /// Any transport error is reported as ConnectionLost.
        /// </summary>
        void OnCommunicationErrorOccured(object sender, CommunicationHandlers.FetcherEventArgs.FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Ends the current operation with an error. If _isMarkedForAbort is set, the flag is
        /// cleared and the call repeats with Aborted, which then takes the normal branch. The
        /// normal branch detaches every handler this class attaches, stops communication, clears
        /// _isOperationInProgress and raises InvokeOperationError.
        /// </summary>
        void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
            }
            else
            {
                // Handlers are detached before stopping so frames or errors arriving during
                // shutdown do not restart a chain.
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= DataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= Serial;
                SearchObject.DataManager.DataFrameReceived -= GetDate;
                // ReceivedEnableMeter is only attached on OR1, through the OR1Manager cast.
                if (SearchObject.Type == InterfaceType.OR1)
                {
                    ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
                }

                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;

                InvokeOperationError(this, new OperationErrorEventArgs(errorType));

                _isMarkedForAbort = false;
            }
        }

        /// <summary>
        /// End offset of a record for a bank and a one-based cell number, with banks 99 records
        /// apart. Example: bank 1, cell 1 gives 16 + 1 * 32 = 48, so the record occupies bytes
        /// 16-47 right after the header.
        /// </summary>
        int GetExpectedDataCount(int bank, int cell)
        {
            return HEADER_SIZE + (((99 * (bank - 1)) + cell) * RESULT_SET_SIZE);
        }

        /// <summary>
        /// Same layout with 4-byte entries. Example: bank 3, cell 10 gives 16 + (198 + 10) * 4 =
        /// 848, so the timestamp occupies bytes 844-847.
        /// </summary>
        int GetExpectedMeasDataCount(int bank, int cell)
        {
            return HEADER_SIZE + (((99 * (bank - 1)) + cell) * 4);
        }

        /// <summary>
        /// True when the 32 record bytes starting at offset 5 of a metadata reply are all zero,
        /// which DataFrameReceived treats as a cell with no measurement.
        /// </summary>
        bool Empty(byte[] data)
        {
            byte[] result = new byte[RESULT_SET_SIZE];
            Array.Copy(data, 5, result, 0, RESULT_SET_SIZE);
            for (int i = 0; i < result.Length; i++)
            {
                // Stops at the first non-zero byte, so a record is empty only if all 32 bytes are
                // zero.
                if (result[i] != 0)
                {
                    return false;
                }
            }
            return true;
        }

    }
}
