/*
 * Reads a meter's bank-and-cell memory over a serial, Bluetooth or OR1 link through a chain of
 * event handlers. Each handler gathers bytes from DataFrameReceived, unsubscribes itself,
 * subscribes the next handler and sends the next request. RetrieveStructureConfig connects (for
 * OR1 it also logs in and reads the version), then asks for the last cell of banks 1 to 10 in
 * turn. ReadStructure downloads the metadata file once, then for each selected cell fetches a
 * results record and a date record, parses them and files the result by bank. Every file read is
 * two steps: a short header reply gives the chunk count, then a chunk request returns chunksCount
 * * 139 + 3 bytes. Any failure goes through RaiseCommunicationError, which removes every handler
 * and stops communication.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using NorveLor.Meters.Exceptions;
using System.Net.NetworkInformation;

namespace NorveLor.Meters
{
    /// <summary>
    /// One instance runs one operation at a time: _isOperationInProgress is set when communication
    /// starts and is cleared at the end of the handler chain or in RaiseCommunicationError. All
    /// progress lives in the fields below, which the handlers share.
    /// </summary>
    class MPI525 : Meter
    {
        /// <summary>
        /// Built by RetrieveStructureConfig; ReadConfig writes the collected last-cell numbers into
        /// its CellRanges before handing it back to the caller.
        /// </summary>
        StructureConfig _currentReadingConfig;
        /// <summary>
        /// When set, RaiseCommunicationError reports Aborted in place of the error it was given;
        /// the flag is cleared again once the error is raised or a read finishes.
        /// </summary>
        bool _isMarkedForAbort;
        /// <summary>
        /// Structure that receives the ten per-bank result lists when ReadStructure's chain ends,
        /// or goes back empty when no bank is selected.
        /// </summary>
        MemoryStructure _currentStructure;
        int _lastAvailableBank;
        /// <summary>
        /// Holds the memory type last requested from RetrieveStructureConfig.
        /// </summary>
        MemoryStructure.MemoryType structType;
        /// <summary>
        /// Results file; each cell's record is read from it as CELL_DATA_SIZE bytes at an offset
        /// given by GetExpectedDataCount.
        /// </summary>
        string _pathToResultsFile = "A2:/Measures/measures.arch";
        /// <summary>
        /// Metadata file, read once per ReadStructure call with offset and length 0; the header
        /// reply then gives its chunk count.
        /// </summary>
        string _pathToMetadataFile = "A2:/Measures/.metadata";
        /// <summary>
        /// Date file; each cell's record is slots_count * 4 bytes at an offset given by
        /// GetExpectedMeasDataCount.
        /// </summary>
        string _pathToMeasurementDateFile = "A2:/Measures/measdate.arch";

        /// <summary>
        /// Shared buffer for 10- or 13-byte header replies, used in turn by
        /// OnRetrieveContentCellsDataFrameReceived, OnDataMes and OnDateReceived. A valid header
        /// clears it. ReadStructure clears it at the start, so an error header left by an earlier
        /// failed read does not carry over.
        /// </summary>
        List<byte> temp = new List<byte>();
        /// <summary>
        /// After the metadata download this holds only the 132-byte payloads of each chunk, and it
        /// is kept for every cell parsed in the same read.
        /// </summary>
        List<byte> MetaData = new List<byte>();
        /// <summary>
        /// Raw reply bytes for the current cell's results record, framing included; cleared after
        /// the cell is parsed.
        /// </summary>
        List<byte> Meas_data = new List<byte>();
        /// <summary>
        /// Raw reply bytes for the current cell's date record; cleared after the cell is parsed,
        /// together with Meas_data.
        /// </summary>
        List<byte> Meas_date = new List<byte>();
        /// <summary>
        /// One-based numbers of the banks selected for reading, in CellRanges order.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat pairs for the banks in List_Banks: index 2k holds the first cell and index 2k + 1
        /// the last cell of List_Banks[k].
        /// </summary>
        List<int> List_CellsInBank = new List<int>();

        /// <summary>
        /// Index into List_Banks, not a bank number; GetData advances it when the current bank's
        /// cells run out.
        /// </summary>
        int BankCount;
        /// <summary>
        /// Cell number being read in the current bank. GetData increments it before each request,
        /// so it is first set one below the first cell to read.
        /// </summary>
        int CellsCount;
        /// <summary>
        /// Next bank to query in ReadConfig; it runs from 1, and the value 11 ends the loop.
        /// </summary>
        int banks = 1;
        /// <summary>
        /// First byte of each per-bank reply in ReadConfig, in bank order, so index 0 belongs to
        /// bank 1.
        /// </summary>
        List<int> LastInBank = new List<int>();
        /// <summary>
        /// Size of one cell record in the results file; GetExpectedDataCount uses the same value as
        /// its stride.
        /// </summary>
        int CELL_DATA_SIZE = 527;
        int HEADER_SIZE = 16;
        /// <summary>
        /// Number of 4-byte date slots per cell; 7 * 4 gives the 28-byte date record, which must
        /// match the stride hard-coded in GetExpectedMeasDataCount.
        /// </summary>
        int slots_count = 7;
        int count;
        /// <summary>
        /// Total used for the percentage in GetData: the sum of LastCellInBank over the selected
        /// banks.
        /// </summary>
        int progress;
        /// <summary>
        /// Counts GetData calls, including those that only move to the next bank.
        /// </summary>
        int progressBar;
        uint fileSize;
        /// <summary>
        /// Taken from the latest header reply; each chunk handler treats its transfer as complete
        /// once it holds exactly chunksCount * 139 + 3 bytes.
        /// </summary>
        ushort chunksCount;
        /// <summary>
        /// End offset of the current record, from GetExpectedDataCount or GetExpectedMeasDataCount;
        /// a request starts one record size below it.
        /// </summary>
        int expectedDataCount;

        /// <summary>
        /// Result lists for banks 1 to 10, filled by OnDateReceivedMeas: Result0 holds bank 1 and
        /// Result9 holds bank 10.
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
        /// Fixes the model passed to SearchObject.Initialize and the PIN later passed to
        /// OR1Manager.Connect.
        /// </summary>
        public MPI525()
        {
            _model = MeterModel.MPI525;
            _basicInformation.PinCode = "123";
        }

        #region "DOS statuses"
        /// <summary>
        /// Numeric status codes of the meter's file system; by C# enum rules STATUS_COUNT takes the
        /// next value, 0x15.
        /// </summary>
        private enum DOSStatus
        {
            STATUS_OK = 0x00,              /// Operation successful.
            STATUS_BUSY = 0x01,
            STATUS_INVALIDARGUMENT = 0x02,
            STATUS_NOTFOUND = 0x03,        /// Cannot find specified file or directory.
            STATUS_ALREADYEXISTS = 0x04,     /// Object already exists.
            STATUS_READONLYFS = 0x05,        /// File system is read-only.
            STATUS_MAXLIMIT = 0x06,        /// Maximum limit is reached (e.g. too many objects in selected directory).
            STATUS_NOTAFILE = 0x07,          /// Object is not a file.
            STATUS_NOTADIRECTORY = 0x08,     /// Object is not a directory.
            STATUS_CRCERROR = 0x09,          /// CRC32 check failed.
            STATUS_INTEGRITYERROR = 0x0A,    /// File's integrity is broken (has been overwritten with other file).
            STATUS_NOMEMORY = 0x0B,          /// Not enough memory to execute command.
            STATUS_NOTSET = 0x0C,    /// File system is not set.
            STATUS_INUSE = 0x0D,           /// Object is already in use.
            STATUS_IOERROR = 0x0E,           /// Hardware error occured.
            STATUS_NODISKSPACE = 0x0F,      /// Not enough disk space to execute command.
            STATUS_NOTOPEN = 0x10,          /// Object needs to be open prior use (e.g. writing or reading from file).
            STATUS_TOOBIG = 0x11,          /// Object is too big for an operation (e.g. received file would not fit into disk space).
            STATUS_NOTEMPTY = 0x12,          /// Operation cannot be completed because object is not empty.
            STATUS_ACCESSDENIED = 0x13,      /// General access permission error.
            STATUS_OBJECTREADONLY = 0x14,    /// Object cannot be written to.
            STATUS_COUNT,
        }
        #endregion

        /// <summary>
        /// Starts an asynchronous read of the selected cells and returns at once. The result
        /// arrives through InvokeStructureReadingFinished when GetData runs out of banks, or an
        /// error arrives through RaiseCommunicationError. A config of any type other than
        /// BanksAndCellsConfig is rejected before any state is touched.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {


            Program_Log.LogError("Meter model:  " + _model.ToString());
            // A call made while another operation runs is ignored without an event, unlike
            // RetrieveStructureConfig, which throws.
            if (_isOperationInProgress)
                return;

            if (config.MemoryType != MemoryStructure.MemoryType.BANKSANDCELLS)
                throw new Exceptions.OperationIsNotSupportedException();


            _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
            List_Banks.Clear();
            List_CellsInBank.Clear();
            BankCount = 0;
            progress = 0;
            progressBar = 0;
            temp.Clear();
            MetaData.Clear();
            Meas_data.Clear();
            Meas_date.Clear();
            // New lists are made rather than cleared, because the lists from an earlier read were
            // added to that read's structure and clearing them would empty it.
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

            // Builds List_Banks and the List_CellsInBank pairs from the config. For example,
            // ranges (1..10), (0..0), (5..30) give List_Banks [1, 3], List_CellsInBank [1, 10, 5,
            // 30] and progress 40.
            for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
            {
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                // A range whose LastCellInBank is 0 or less is left out, so that bank is not read
                // at all.
                if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                {
                    List_Banks.Add(i + 1);
                    List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                    List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                    progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                }

                // Sets the starting cell from the first selected bank only: a first cell of 0
                // stays 0 and any other value n becomes n - 1. GetData's increment then makes the
                // first request for cell 1 or cell n, and never for cell 0, whose offset would
                // fall below the header.
                if ((List_CellsInBank).Count != 0)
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

            // With no bank selected, the empty structure is returned at once, and no communication
            // is started.
            if (List_Banks.Count == 0)
            {
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                return;
            }

            // Set only once there is work to do, so the early return above leaves the meter free
            // for another call.
            _isOperationInProgress = true;
            SearchObject.Initialize(MeterModel.MPI525);
            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    SearchObject.DataManager.StartCommunication();
                    GetMeasInCell();
                    break;
                case InterfaceType.OR1:
                    OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                    manager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    manager.StartCommunication();
                    // On OR1 the error handler is attached and communication started before DTR is
                    // cleared and the first request is sent.
                    manager.DTR = false;
                    GetMeasInCell();
                    break;
                default:
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    break;
            }
        }

        /// <summary>
        /// First step of ReadStructure: asks for the metadata file and routes the header reply to
        /// OnRetrieveContentCellsDataFrameReceived.
        /// </summary>
        private void GetMeasInCell()
        {
            MPI525CommandBuilder pobierz = new MPI525CommandBuilder();
            // Offset and length 0 are used for the metadata request; the reply is a header that
            // gives the chunk count for the follow-up chunk request.
            DataFrame metaDataFrame = pobierz.Pobierz(_pathToMetadataFile, 0, 0);

            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                    SearchObject.DataManager.Send(metaDataFrame);
                    break;
                case InterfaceType.OR1:
                    OR1Manager managerOR1 = (OR1Manager)SearchObject.DataManager;
                    managerOR1.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                    managerOR1.Send(metaDataFrame);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the header reply for the metadata file and starts the chunk download. Because
        /// the test is for a count of exactly 10, a header is recognised only when the gathered
        /// bytes land on that size.
        /// </summary>
        private void OnRetrieveContentCellsDataFrameReceived(object sender, NorveLor.CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            temp.AddRange(e.Data);
            // A 10-byte reply starting 0x53, 0x00 is taken as the file header. Bytes 2 to 5 give
            // the file size as a UInt32, and bytes 6 and 7 give the chunk count as a UInt16. Any
            // other 10-byte reply is an error status and ends the read with TransferError.
            if (temp.Count == 10 && 0x53 == temp[0] && temp[1] == 0x00)
            {
                MPI525CommandBuilder getMetadeta = new MPI525CommandBuilder();
                // Short pause before the chunk request is built and sent.
                Thread.Sleep(20);
                fileSize = BitConverter.ToUInt32(temp.ToArray(), 2);
                chunksCount = BitConverter.ToUInt16(temp.ToArray(), 6);
                DataFrame chunkReadFrame = getMetadeta.GetMetaData(chunksCount);
                // Cleared before the next handler runs, so the next header read (OnDataMes) starts
                // from an empty buffer.
                temp.Clear();
                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                    case InterfaceType.Bluetooth:
                        // The header handler is removed before the chunk handler is added, so
                        // chunk bytes go only to MetaData and not into temp.
                        SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                        SearchObject.DataManager.DataFrameReceived += OnRetrieveMeasCellsDataFrameReceived;
                        SearchObject.DataManager.Send(chunkReadFrame);
                        break;
                    case InterfaceType.OR1:
                        OR1Manager managerOR1 = (OR1Manager)SearchObject.DataManager;
                        managerOR1.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                        managerOR1.DataFrameReceived += OnRetrieveMeasCellsDataFrameReceived;
                        managerOR1.Send(chunkReadFrame);
                        break;
                    default:
                        break;
                }
            }
            else if (temp.Count == 10)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
            }
        }

        /// <summary>
        /// Gathers the metadata chunk reply, then keeps only each chunk's 132-byte payload in
        /// MetaData and starts the per-cell loop through GetData.
        /// </summary>
        private void OnRetrieveMeasCellsDataFrameReceived(object sender, NorveLor.CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            MetaData.AddRange(e.Data);
            // The reply is complete at exactly chunksCount * 139 + 3 bytes; for example 3 chunks
            // give 420 bytes.
            if (MetaData.Count == chunksCount * 139 + 3)
            {
                List<byte> content = new List<byte>();
                for (int i = 0; i < chunksCount; i++)
                {
                    // This local array hides the temp field inside the loop; the shared header
                    // buffer is not touched here.
                    byte[] temp = new byte[132];
                    // Chunk i's payload starts at 5 + 139 * i. With 2 chunks that gives bytes
                    // 5..136 and 144..275 of the 281-byte reply, and the bytes between payloads
                    // and at the ends are dropped.
                    Array.Copy(MetaData.ToArray(), 5 + (i * 139), temp, 0, 132);
                    content.AddRange(temp);
                }
                MetaData.Clear();
                MetaData.AddRange(content);

                if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveMeasCellsDataFrameReceived;
                }
                else
                {
                    OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                    manager.DataFrameReceived -= OnRetrieveMeasCellsDataFrameReceived;
                }
                // Short pause before GetData sends the first results request.
                Thread.Sleep(20);
                GetData();
            }
        }

        /// <summary>
        /// Moves the read forward by one cell. It reports progress, steps CellsCount and, if the
        /// bank still has cells, requests that cell's results record. When the bank is used up it
        /// moves to the next selected bank, and after the last bank it stops communication and
        /// publishes the structure. OnDateReceivedMeas calls it again after each cell, so the whole
        /// read is this loop carried by events.
        /// </summary>
        private void GetData()
        {
            // Percentage before this step, truncated. For example progress 40 and progressBar 9
            // give 22.5, reported as 22. progress is at least 1 here, because a bank is selected
            // only when its LastCellInBank is above 0.
            float ProgressPercentage = (((float)progressBar / (float)progress) * 100);
            int i = (int)ProgressPercentage;

            InvokeOperationProgress(this, new OperationProgressEventArgs(i));

            progressBar++;
            CellsCount = CellsCount + 1;
            // Compares with the current bank's last cell at index 2 * BankCount + 1 of
            // List_CellsInBank.
            if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                // Bank 1, cell 1 gives an end offset of 16 + 1 * 527 = 543, so 527 bytes are
                // requested from offset 16.
                expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                MPI525CommandBuilder pobierz1 = new MPI525CommandBuilder();
                DataFrame commandB = pobierz1.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - CELL_DATA_SIZE), (uint)CELL_DATA_SIZE);

                if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                {
                    // OnDataMes is added again for every cell; it removes itself once it has taken
                    // a header, so only one subscription is active at a time.
                    SearchObject.DataManager.DataFrameReceived += OnDataMes;
                    SearchObject.DataManager.Send(commandB);
                }
                else
                {
                    OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                    manager.DataFrameReceived += OnDataMes;
                    manager.Send(commandB);
                }
            }
            else
            {
                // Moves to the next selected bank and requests its first cell straight away.
                // CellsCount is set to the first cell itself (or 1 when it is 0) because this
                // branch does not increment it before the request.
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
                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                    expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);
                    MPI525CommandBuilder pobierz1 = new MPI525CommandBuilder();
                    DataFrame c = pobierz1.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - CELL_DATA_SIZE), (uint)CELL_DATA_SIZE);

                    if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                    {
                        SearchObject.DataManager.DataFrameReceived += OnDataMes;
                        SearchObject.DataManager.Send(c);
                    }
                    else
                    {
                        OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                        manager.DataFrameReceived += OnDataMes;
                        manager.Send(c);
                    }
                }
                else
                {
                    // End of the read. Communication stops and the error handler is removed before
                    // the results are published.
                    if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                    {
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    }
                    else
                    {
                        OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                        manager.StopCommunication();
                        manager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                        manager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    }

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

                    // Both flags are cleared before the finished event, so a handler of that event
                    // can start a new operation.
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }
            }
        }

        /// <summary>
        /// Handles the header reply for one cell's results record and then requests its chunks
        /// through OnDataMesContent. Bytes 2..5 and 6..7 are read as the size and chunk count in
        /// the same way for 10- and 13-byte replies.
        /// </summary>
        private void OnDataMes(object sender, NorveLor.CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            temp.AddRange(e.Data);
            // Header replies are only examined at exactly 10 or 13 bytes. One that does not start
            // with 0x53, 0x00 is an error status and ends the read with TransferError.
            if (temp.Count == 10 || temp.Count == 13)
            {
                Program_Log.LogError(temp.ToArray());

                if (0x53 == temp[0] && temp[1] == 0x00)
                {
                    MPI525CommandBuilder getMetadeta = new MPI525CommandBuilder();
                    Thread.Sleep(20);
                    fileSize = BitConverter.ToUInt32(temp.ToArray(), 2);
                    // BitConverter reads in the machine's byte order, so these fields are read as
                    // little-endian only on little-endian hosts.
                    chunksCount = BitConverter.ToUInt16(temp.ToArray(), 6);
                    DataFrame chunkReadFrame = getMetadeta.GetMetaData(chunksCount);
                    // Cleared so that OnDateReceived starts its header read from an empty buffer.
                    temp.Clear();
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            // Swapping handlers before Send makes sure the chunk reply lands in
                            // Meas_data and not in temp.
                            SearchObject.DataManager.DataFrameReceived -= OnDataMes;
                            SearchObject.DataManager.DataFrameReceived += OnDataMesContent;
                            SearchObject.DataManager.Send(chunkReadFrame);
                            break;
                        case InterfaceType.OR1:
                            OR1Manager managerOR1 = (OR1Manager)SearchObject.DataManager;
                            managerOR1.DataFrameReceived -= OnDataMes;
                            managerOR1.DataFrameReceived += OnDataMesContent;
                            managerOR1.Send(chunkReadFrame);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
                }
            }
        }

        /// <summary>
        /// Gathers one cell's results chunks in Meas_data, then requests the same cell's date
        /// record and routes its header to OnDateReceived. Meas_data keeps its framing bytes,
        /// unlike MetaData, and is passed that way to the parser.
        /// </summary>
        private void OnDataMesContent(object sender, NorveLor.CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            Meas_data.AddRange(e.Data);
            // Same completion size as the metadata download, using the chunk count from the header
            // OnDataMes just read.
            if (Meas_data.Count == chunksCount * 139 + 3)
            {
                Program_Log.LogError(Meas_data.ToArray());
                Thread.Sleep(20);
                MPI525CommandBuilder pobierz = new MPI525CommandBuilder();
                // Uses the same bank and cell as the results record, so both records belong to one
                // cell.
                expectedDataCount = GetExpectedMeasDataCount(List_Banks[BankCount], CellsCount);
                // The date record is 7 * 4 = 28 bytes and ends at the computed offset; for bank 1,
                // cell 1 that is offset 16, length 28.
                DataFrame commandB = pobierz.Pobierz(_pathToMeasurementDateFile, (uint)(expectedDataCount - (slots_count * 4)), (uint)(slots_count * 4));
                if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.DataFrameReceived -= OnDataMesContent;
                    SearchObject.DataManager.DataFrameReceived += OnDateReceived;
                    SearchObject.DataManager.Send(commandB);
                }
                else
                {
                    OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                    manager.DataFrameReceived -= OnDataMesContent;
                    manager.DataFrameReceived += OnDateReceived;
                    manager.Send(commandB);
                }
            }
        }

        /// <summary>
        /// Handles the header reply for the date record, the same way OnDataMes does for the
        /// results record, and hands the chunk download to OnDateReceivedMeas.
        /// </summary>
        private void OnDateReceived(object sender, NorveLor.CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            temp.AddRange(e.Data);
            // As in OnDataMes, only counts of exactly 10 or 13 are checked, and a reply that does
            // not start with 0x53, 0x00 ends the read with TransferError.
            if (temp.Count == 10 || temp.Count == 13)
            {
                Program_Log.LogError(temp.ToArray());

                if (0x53 == temp[0] && temp[1] == 0x00)
                {
                    MPI525CommandBuilder getMetadeta = new MPI525CommandBuilder();
                    Thread.Sleep(20);
                    fileSize = BitConverter.ToUInt32(temp.ToArray(), 2);
                    chunksCount = BitConverter.ToUInt16(temp.ToArray(), 6);
                    DataFrame chunkReadFrame = getMetadeta.GetMetaData(chunksCount);
                    temp.Clear();
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            SearchObject.DataManager.DataFrameReceived -= OnDateReceived;
                            SearchObject.DataManager.DataFrameReceived += OnDateReceivedMeas;
                            SearchObject.DataManager.Send(chunkReadFrame);
                            break;
                        case InterfaceType.OR1:
                            OR1Manager managerOR1 = (OR1Manager)SearchObject.DataManager;
                            managerOR1.DataFrameReceived -= OnDateReceived;
                            managerOR1.DataFrameReceived += OnDateReceivedMeas;
                            managerOR1.Send(chunkReadFrame);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
                }
            }

        }

        /// <summary>
        /// Completes one cell. It gathers the date chunks, parses the cell from the results bytes,
        /// date bytes and shared metadata, files the result by bank number, clears the per-cell
        /// buffers and calls GetData for the next cell.
        /// </summary>
        private void OnDateReceivedMeas(object sender, NorveLor.CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            Meas_date.AddRange(e.Data);
            // Same completion size rule as the other chunk handlers: chunksCount * 139 + 3 bytes.
            if (Meas_date.Count == chunksCount * 139 + 3)
            {
                Program_Log.LogError(Meas_date.ToArray());
                if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.DataFrameReceived -= OnDateReceivedMeas;
                }
                else
                {
                    OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                    manager.DataFrameReceived -= OnDateReceivedMeas;
                }

                MPI525Parser DataParse = new MPI525Parser();
                // Bank numbers 1 to 10 map to Result0 to Result9. Bank numbers come from
                // CellRanges positions in ReadStructure, so an 11th range or later would be parsed
                // by no case.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(DataParse.ParseData(Meas_data.ToArray(), Meas_date.ToArray(), MetaData.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 2:
                        Result1.Add(DataParse.ParseData(Meas_data.ToArray(), Meas_date.ToArray(), MetaData.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 3:
                        Result2.Add(DataParse.ParseData(Meas_data.ToArray(), Meas_date.ToArray(), MetaData.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 4:
                        Result3.Add(DataParse.ParseData(Meas_data.ToArray(), Meas_date.ToArray(), MetaData.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 5:
                        Result4.Add(DataParse.ParseData(Meas_data.ToArray(), Meas_date.ToArray(), MetaData.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 6:
                        Result5.Add(DataParse.ParseData(Meas_data.ToArray(), Meas_date.ToArray(), MetaData.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 7:
                        Result6.Add(DataParse.ParseData(Meas_data.ToArray(), Meas_date.ToArray(), MetaData.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 8:
                        Result7.Add(DataParse.ParseData(Meas_data.ToArray(), Meas_date.ToArray(), MetaData.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 9:
                        Result8.Add(DataParse.ParseData(Meas_data.ToArray(), Meas_date.ToArray(), MetaData.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 10:
                        Result9.Add(DataParse.ParseData(Meas_data.ToArray(), Meas_date.ToArray(), MetaData.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    default:
                        break;
                }
                // MetaData is not cleared, because every cell of this read is parsed against the
                // same metadata payload.
                Meas_data.Clear();
                Meas_date.Clear();
                Thread.Sleep(20);
                GetData();
            }
        }

        /// <summary>
        /// Starts an asynchronous read of each bank's last cell number and returns the filled
        /// BanksAndCellsConfig through InvokeConfigRetrievingFinished. A call made while an
        /// operation runs throws, as does any memory type other than BANKSANDCELLS.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            if (_isOperationInProgress)
                throw new Exceptions.OperationIsNotSupportedException();

            if (structureType != MemoryStructure.MemoryType.BANKSANDCELLS)
                throw new Exceptions.OperationIsNotSupportedException();

            _isOperationInProgress = true;
            // Resets the bank counter and reply buffers so the query always starts again at bank
            // 1.
            banks = 1;
            LastInBank.Clear();
            versionReply.Clear();

            this._currentReadingConfig = new BanksAndCellsConfig(MeterModel.MPI525);

            InvokeOperationProgress(this, new OperationProgressEventArgs(0));
            SearchObject.Initialize(MeterModel.MPI525);
            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    SearchObject.DataManager.StartCommunication();
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    ReadConfig();
                    break;
                case InterfaceType.OR1:
                    _isOperationInProgress = true;
                    // OR1 start-up order: send the one-byte start frame, pulse Reset for 25 ms,
                    // raise DTR and then request a connection with the serial number and PIN.
                    DataFrame startMessage = new DataFrame(new byte[] { 0x75 }, 0, 0);
                    OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                    manager.StartCommunication();

                    manager.Send(startMessage);
                    manager.Reset = true;
                    Thread.Sleep(25);
                    manager.Reset = false;
                    manager.DTR = true;
                    manager.Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);

                    Thread.Sleep(20);
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    this._currentReadingConfig = new BanksAndCellsConfig(MeterModel.MPI525);
                    int invalidPinCount = 0;
                    bool finished = false;
                    // Polls the link status for up to 80 seconds, calling Connect again every 200
                    // ms until the link is Connected or the PIN is rejected.
                    DateTime endTime = DateTime.Now.AddSeconds(80);
                    do
                    {
                        switch (manager.Status)
                        {
                            case OR1Manager.OR1Status.Connecting:
                                manager.Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                Thread.Sleep(200);
                                break;
                            case OR1Manager.OR1Status.Scanning:
                                manager.Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                Thread.Sleep(200);
                                break;
                            case OR1Manager.OR1Status.Locked:
                            case OR1Manager.OR1Status.InvalidPin:
                                // Allows two retries. The third Locked or InvalidPin reading ends
                                // the loop and raises PinInvalid.
                                if (invalidPinCount < 2)
                                {
                                    invalidPinCount++;
                                    manager.Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                    Thread.Sleep(200);
                                }
                                else
                                {
                                    finished = true;
                                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                }
                                break;
                            // Once connected, it waits 500 ms and starts the version query;
                            // ReceivedEnableMeter then hands over to ReadConfig.
                            case OR1Manager.OR1Status.Connected:
                                finished = true;
                                Thread.Sleep(500);
                                GetVersion();
                                break;
                            default:
                                manager.Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                Thread.Sleep(200);
                                break;
                        }
                    } while (!finished && DateTime.Now < endTime);

                    // Running out of time is reported as PinInvalid, the same error type as a
                    // rejected PIN.
                    if (DateTime.Now > endTime)
                    {
                        RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// OR1-only step after login: attaches the error handler and ReceivedEnableMeter, then
        /// sends a version request built by MRU120CommandBuilder with DTR cleared.
        /// </summary>
        private void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + _model.ToString());
            OR1Manager manager = (OR1Manager)SearchObject.DataManager;
            manager.StartCommunication();
            manager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            manager.DataFrameReceived += ReceivedEnableMeter;
            MRU120CommandBuilder commandBuilder = new MRU120CommandBuilder();
            DataFrame version = commandBuilder.VersionFrame();
            manager.Timeout(4000);
            manager.DTR = false;
            manager.Send(version);
        }

        /// <summary>
        /// Gathers the version reply across frames; RetrieveStructureConfig clears it before each
        /// new attempt.
        /// </summary>
        List<byte> versionReply = new List<byte>();
        private void ReceivedEnableMeter(object sender, NorveLor.CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);
            versionReply.AddRange(e.Data);
            // Waits for at least 11 bytes, so a reply split over several frames is joined before
            // decoding.
            if (versionReply.Count < 11)
                return;
            OR1Manager manager = (OR1Manager)SearchObject.DataManager;
            manager.DataFrameReceived -= ReceivedEnableMeter;
            // ASCII decoding gives one character per byte, so the 11-byte minimum keeps
            // Substring(7, 4) in range; any bytes after the eleventh are ignored.
            string sw = System.Text.Encoding.ASCII.GetString(versionReply.ToArray());
            versionReply.Clear();
            // Characters 0 to 5 are the name and characters 7 to 10 the version. Bytes are
            // gathered until at least 11 have arrived.
            this._basicInformation.MeterName = sw.Substring(0, 6);
            this._basicInformation.SoftwareVersion = sw.Substring(7, 4);
            ReadConfig();
        }


        /// <summary>
        /// One step of the bank loop: for banks 1 to 10 it requests that bank's last cell and waits
        /// for OnRetrieveStructureConfigDataFrameReceived to call back. Once banks reaches 11 it
        /// stops communication and publishes the config.
        /// </summary>
        private void ReadConfig()
        {
            if (banks < 11)
            {
                Program_Log.LogError("Read Config: Bank - " + banks);
                // Progress runs from 10 for bank 1 to 100 for bank 10.
                InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));
                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                MPI525CommandBuilder getcell = new MPI525CommandBuilder();
                DataFrame InquiryCell = getcell.LastCellInBank(banks);
                if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.Send(InquiryCell);
                }
                else
                {
                    OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                    manager.Send(InquiryCell);
                }
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                this._isOperationInProgress = false;
                if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                }
                else
                {
                    OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                    manager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                }

                // LastInBank[i] goes to CellRanges[i], so bank 1 fills the first range. The config
                // must have at least as many ranges as replies collected.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }
                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);

            }
        }

        /// <summary>
        /// Takes one reply per bank: the first byte is that bank's last cell (0 to 255) and the
        /// rest of the frame is ignored. The handler removes itself before ReadConfig adds it
        /// again, so exactly one subscription exists per request.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, NorveLor.CommunicationHandlers.FetcherEventArgs.FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);
            banks = banks + 1;
            LastInBank.Add(e.Data[0]);
            if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            else
            {
                OR1Manager manager = (OR1Manager)SearchObject.DataManager;
                manager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            // 100 ms pause between bank queries.
            Thread.Sleep(100);
            ReadConfig();
        }

        /// <summary>
        /// Any transport error in either operation is reported as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, NorveLor.CommunicationHandlers.FetcherEventArgs.FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Common exit for every failure. It removes all handlers that any step may have attached,
        /// stops communication, clears the in-progress flag and raises the error event.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // When an abort is pending, the flag is cleared and the method runs again with
            // Aborted; on that second pass the flag is false, so the cleanup runs once and the
            // reported type is Aborted.
            if (this._isMarkedForAbort)
            {
                this._isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveMeasCellsDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnDataMes;
            SearchObject.DataManager.DataFrameReceived -= OnDataMesContent;
            SearchObject.DataManager.DataFrameReceived -= OnDateReceived;
            SearchObject.DataManager.DataFrameReceived -= OnDateReceivedMeas;
            SearchObject.DataManager.DataFrameReceived -= ReceivedEnableMeter;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }

        /// <summary>
        /// Returns the end offset of a cell's record in the results file: a 16-byte header followed
        /// by 99 record slots per bank. Cell numbers are taken as starting at 1; cell 0 would give
        /// an end of 16, and subtracting 527 from that would wrap when cast to uint in GetData.
        /// </summary>
        private int GetExpectedDataCount(int bank, int cell) // allows count the data
        {
            // Bank 2, cell 1: 16 + (99 * 1 + 1) * 527 = 52716, so its record starts at 52189.
            int Meas = HEADER_SIZE + ((99 * (bank - 1) + (cell)) * CELL_DATA_SIZE);
            return Meas;
        }
        /// <summary>
        /// Same layout for the date file, with 28-byte records. That stride must stay equal to
        /// slots_count * 4, the length OnDataMesContent requests.
        /// </summary>
        private int GetExpectedMeasDataCount(int bank, int cell) // allows count the data
        {
            // Bank 2, cell 3: 16 + (99 + 3) * 28 = 2872, so the 28-byte date record starts at
            // 2844.
            int Meas = HEADER_SIZE + ((99 * (bank - 1) + (cell)) * 28);
            return Meas;
        }


    }
}
