/*
 * Reads an MPI520 meter over a serial, Bluetooth or OR1 link through a chain of DataFrameReceived
 * handlers, where each step sends one request and subscribes the handler for its reply.
 * RetrieveStructureConfig asks for the last cell index of each of ten banks and reports them in a
 * BanksAndCellsConfig; on OR1 it first connects and reads the meter name, software version and
 * serial number. ReadStructure takes such a config and fetches the metadata file once. Then, cell
 * by cell for each listed bank, it fetches a results record and a date record, parses them and
 * files the results in per-bank ResultSet lists. The shared byte buffers, counters and
 * _isOperationInProgress carry state from one handler to the next. Link and transfer errors go
 * through RaiseCommunicationError, which detaches the step handlers, stops communication and
 * reports the error.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Meters;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorveLor.Meters
{
    internal class MPI520 : Meter
    {
        /// <summary>
        /// Fixes the model to MPI520 and sets a fixed PinCode, which the OR1 path passes to Connect
        /// together with the serial number.
        /// </summary>
        public MPI520()
            : base()
        {
            _model = MeterModel.MPI520;
            _basicInformation.PinCode = "123";
        }
        /// <summary>
        /// Config being filled by RetrieveStructureConfig; its CellRanges receive the ten last-cell
        /// indices when the reply for the tenth bank arrives.
        /// </summary>
        private StructureConfig _currentReadingConfig;

        private bool _isMarkedForAbort;
        /// <summary>
        /// Structure built by ReadStructure; the ten per-bank result lists are appended to it only
        /// after every listed cell has been read.
        /// </summary>
        private MemoryStructure _currentStructure;

        private int _lastAvailableBank = 0;


        /// <summary>
        /// Starts an asynchronous read of the cells named in config and returns after the first
        /// request is sent. The result arrives through StructureReadingFinished, or an error
        /// through OperationError. A call made while another operation runs is ignored without any
        /// event.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            if (_isOperationInProgress)
                return;
            if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                // Every buffer and counter is reset here because RaiseCommunicationError leaves
                // them as they were. A stale byte left in temp would keep the 10-byte header
                // checks from ever matching.
                List_Banks.Clear();
                List_CellsInBank.Clear();
                BankCount = 0;
                progress = 0;
                progressBar = 0;
                temp.Clear();
                MetaData.Clear();
                Meas_data.Clear();
                Meas_date.Clear();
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


                // Only ranges whose LastCellInBank is above zero become work. List_Banks gets the
                // 1-based bank number (range index plus one), and List_CellsInBank gets the first
                // and last cell as a pair, so listed bank k has its bounds at 2k and 2k+1.
                // Example: last cells 0, 12, 5 give List_Banks {2, 3} and progress 17.
                for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                    {
                        List_Banks.Add(i + 1);
                        List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                        List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                        progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                    }
                    // CellsCount is set one below the first cell of the first listed bank because
                    // OnRetrieveMeasCellsDataFrameReceived adds one before the first GetData. A
                    // first cell of 0 is read as cell 1. Example: first cell 5 gives 4, then 5;
                    // first cell 0 gives 0, then 1. Only List_CellsInBank[0] is used, so later
                    // iterations write the same value.
                    if (List_CellsInBank.Count != 0)
                    {
                        if (List_CellsInBank[0] == 0)
                            CellsCount = List_CellsInBank[0];
                        else CellsCount = List_CellsInBank[0] - 1;
                    }
                }

                // With no bank to read, finishing is reported at once with the empty structure and
                // no link is opened.
                if (List_Banks.Count != 0)
                {
                    _isOperationInProgress = true;

                    SearchObject.Initialize(MeterModel.MPI520);

                    switch (SearchObject.Type)
                    {
                        case Meter.InterfaceType.SerialPort:
                        case Meter.InterfaceType.Bluetooth:
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            SearchObject.DataManager.StartCommunication();
                            GetMeasInCell();
                            break;
                        // On OR1 the manager is cast to reach its own events, StartCommunication
                        // and DTR; DTR is lowered before the first request.
                        case Meter.InterfaceType.OR1:
                            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                            ((OR1Manager)SearchObject.DataManager).StartCommunication();
                            ((OR1Manager)SearchObject.DataManager).DTR = false;
                            GetMeasInCell();
                            break;
                        // Any other interface ends the read at once with an empty structure and
                        // clears the busy flag.
                        default:
                            {
                                _isOperationInProgress = false;
                                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                                break;
                            }
                    }

                }
                else
                {
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }
            }
            else
            {
                // Only BANKSANDCELLS memory is handled; the busy flag is not touched on this path.
                throw new OperationIsNotSupportedException();
            }
        }
        /// <summary>
        /// List_Banks holds the 1-based bank numbers to read and List_CellsInBank the first and
        /// last cell of each as consecutive pairs. BankCount is the index into List_Banks of the
        /// bank being read, and CellsCount is the cell being read in it.
        /// </summary>
        List<int> List_Banks = new List<int>();
        List<int> List_CellsInBank = new List<int>();
        int BankCount;
        int CellsCount;

        /// <summary>
        /// Files on the meter: the results records, the metadata file read once per structure, the
        /// date records, and the serial file read during config retrieval.
        /// </summary>
        string _pathToResultsFile = "A2:/Measures/measures.arch";
        string _pathToMetadataFile = "A2:/Measures/.metadata";
        string _pathToMeasurementDateFile = "A2:/Measures/measdate.arch";
        string _pathToSerialFile = "A0:/serial.arch";

        /// <summary>
        /// temp gathers the 10- or 13-byte reply headers. MetaData, Meas_data and Meas_date gather
        /// the chunk replies for the metadata file, one results record and one date record.
        /// </summary>
        List<byte> temp = new List<byte>();
        List<byte> MetaData = new List<byte>();
        List<byte> Meas_data = new List<byte>();
        List<byte> Meas_date = new List<byte>();

        /// <summary>
        /// progress is the total of the listed last cells set by ReadStructure, and progressBar
        /// counts the cells parsed so far; GetData reports their ratio.
        /// </summary>
        int count, progress, progressBar;
        /// <summary>
        /// First request of a structure read: asks for the metadata file with both numeric
        /// arguments 0 and hands the reply header to OnRetrieveContentCellsDataFrameReceived.
        /// </summary>
        void GetMeasInCell()
        {
            MPI520CommandBuilder builder = new MPI520CommandBuilder();
            DataFrame Pobierz = builder.Pobierz(_pathToMetadataFile, 0, 0);
            switch (SearchObject.Type)
            {
                case Meter.InterfaceType.SerialPort:
                case Meter.InterfaceType.Bluetooth:
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                    SearchObject.DataManager.Send(Pobierz);
                    break;
                case Meter.InterfaceType.OR1:
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                    ((OR1Manager)SearchObject.DataManager).Send(Pobierz);
                    break;
            }
        }

        private void OnRetrieveContentCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            temp.AddRange(e.Data);
            // The reply to a file request is a 10-byte header starting 0x53 0x00. Bytes 2 to 5
            // hold the file size and bytes 6 and 7 hold the chunk count, both read little-endian
            // by BitConverter on this platform. Any other 10-byte reply is an error status and
            // ends the read with TransferError.
            if (temp.Count == 10 && temp[0] == 0x53 && temp[1] == 0x00)
            {
                System.Threading.Thread.Sleep(20);
                fileSize = BitConverter.ToUInt32(temp.ToArray(), 2);
                chunksCount = BitConverter.ToUInt16(temp.ToArray(), 6);
                // The header is cleared before the chunk request; the chunks themselves are
                // gathered in MetaData by the next handler, not in temp.
                temp.Clear();

                MPI520CommandBuilder builder_1 = new MPI520CommandBuilder();
                DataFrame file = builder_1.GetMetaData(chunksCount);
                switch (SearchObject.Type)
                {
                    case Meter.InterfaceType.SerialPort:
                    case Meter.InterfaceType.Bluetooth:
                        SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                        SearchObject.DataManager.DataFrameReceived += OnRetrieveMeasCellsDataFrameReceived;
                        SearchObject.DataManager.Send(file);
                        break;
                    case Meter.InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveMeasCellsDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).Send(file);
                        break;
                }
            }
            else if (temp.Count == 10)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
            }
        }
        /// <summary>
        /// Collects the metadata chunks. A complete reply is 139 bytes per chunk plus 3, and
        /// completion is tested by exact equality, so this step runs only when the gathered count
        /// lands on that value.
        /// </summary>
        private void OnRetrieveMeasCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            MetaData.AddRange(e.Data);

            if (MetaData.Count == 139 * chunksCount + 3)
            {
                // Keeps the 132-byte payload of each 139-byte chunk, which starts 5 bytes into the
                // reply. Example: 2 chunks arrive as 281 bytes; the payloads are bytes 5 to 136
                // and 144 to 275, so MetaData ends up 264 bytes long.
                List<byte> content = new List<byte>();
                for (int i = 0; i < chunksCount; i++)
                {
                    byte[] contentByte = new byte[132];
                    Array.Copy(MetaData.ToArray(), (5 + i * (132 + 7)), contentByte, 0, 132);
                    content.AddRange(contentByte);
                }
                MetaData.Clear();
                // MetaData is fetched once per ReadStructure and passed unchanged to the parser
                // for every cell.
                MetaData.AddRange(content);

                if (SearchObject.Type == Meter.InterfaceType.SerialPort || SearchObject.Type == Meter.InterfaceType.Bluetooth)
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveMeasCellsDataFrameReceived;
                else
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveMeasCellsDataFrameReceived;
                System.Threading.Thread.Sleep(20);
                // Turns the start value prepared in ReadStructure into the first cell to read.
                CellsCount += 1;
                GetData();
            }
        }

        int index = 0;
        /// <summary>
        /// fileSize and chunksCount hold the values from the latest header of any step and are
        /// overwritten by the next one. expectedDataCount holds the end offset last computed by
        /// GetData or OnDataMesContent.
        /// </summary>
        uint fileSize;
        ushort chunksCount;
        int expectedDataCount;
        /// <summary>
        /// Receives the header for the results record requested by GetData, then requests its
        /// chunks and hands them to OnDataMesContent. GetData subscribes this handler anew for each
        /// cell, and it detaches itself once the header is valid.
        /// </summary>
        private void OnDataMes(object sender, FetcherDataReceivedEventArgs e)
        {
            temp.AddRange(e.Data);
            // The header is accepted at 10 or 13 accumulated bytes, but it is parsed only when it
            // starts 0x53 0x00; any other is an error status and ends the read with TransferError.
            // temp is shared with other steps, so it is cleared only after a valid header.
            if (temp.Count == 10 || temp.Count == 13)
            {
                Program_Log.LogError(temp.ToArray(), "");
                if (temp[0] == 0x53 && temp[1] == 0x00)
                {
                    System.Threading.Thread.Sleep(20);
                    fileSize = BitConverter.ToUInt32(temp.ToArray(), 2);
                    chunksCount = BitConverter.ToUInt16(temp.ToArray(), 6);

                    MPI520CommandBuilder builder = new MPI520CommandBuilder();
                    DataFrame file = builder.GetMetaData(chunksCount);
                    temp.Clear();

                    switch (SearchObject.Type)
                    {
                        case Meter.InterfaceType.SerialPort:
                        case Meter.InterfaceType.Bluetooth:
                            SearchObject.DataManager.DataFrameReceived -= OnDataMes;
                            SearchObject.DataManager.DataFrameReceived += OnDataMesContent;
                            SearchObject.DataManager.Send(file);
                            break;
                        case Meter.InterfaceType.OR1:
                            System.Threading.Thread.Sleep(50);
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnDataMes;
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnDataMesContent;
                            ((OR1Manager)SearchObject.DataManager).Send(file);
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
        /// serialname gathers the serial file reply, and LastInBank collects one last-cell index
        /// per bank, in bank order, during config retrieval.
        /// </summary>
        List<byte> serialname = new List<byte>();
        List<int> LastInBank = new List<int>();

        /// <summary>
        /// ResultN holds the parsed cells of bank N+1. They are added to the structure in this
        /// order, so Structure[k] belongs to bank k+1. ReadStructure replaces them with new lists,
        /// so a structure handed out earlier keeps its own lists.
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
        /// Drives the per-cell loop. Each call reports progress, then requests the current cell,
        /// moves to the next bank, or finishes. OnDateReceivedMeas calls it again after each cell,
        /// so each cell is fetched and parsed before the next request goes out.
        /// </summary>
        void GetData()
        {
            // progress is above zero here because only banks with a last cell above zero are
            // listed. Example: 3 cells parsed out of 12 gives 25.
            float p = ((float)progressBar / (float)progress) * 100.0f;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)p));

            // The current bank's last cell sits at List_CellsInBank[BankCount * 2 + 1].
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                // expectedDataCount is the end of the cell's record in the results file, and the
                // request covers the 407 bytes before it. Example: bank 2, cell 3 gives 16 + (99 +
                // 3) * 407 = 41530, so the arguments are 41123 and 407.
                expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);


                MPI520CommandBuilder builder_1 = new MPI520CommandBuilder();
                DataFrame file = builder_1.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - CELL_DATA_SIZE), (uint)CELL_DATA_SIZE);

                if (SearchObject.Type == Meter.InterfaceType.SerialPort || SearchObject.Type == Meter.InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.DataFrameReceived += OnDataMes;
                    SearchObject.DataManager.Send(file);
                }
                else
                {
                    System.Threading.Thread.Sleep(100);
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnDataMes;
                    ((OR1Manager)SearchObject.DataManager).Send(file);
                }
            }
            else
            {
                // Moves to the next listed bank and starts at its first cell, or at cell 1 when
                // the first cell is 0. That cell is requested directly, with the same record
                // arithmetic as above.
                if ((BankCount + 1) < List_Banks.Count)
                {
                    BankCount++;
                    if (List_CellsInBank[BankCount * 2] == 0)
                        CellsCount = List_CellsInBank[BankCount * 2] + 1;
                    else
                        CellsCount = List_CellsInBank[BankCount * 2];

                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                    expectedDataCount = GetExpectedDataCount(List_Banks[BankCount], CellsCount);

                    MPI520CommandBuilder builder_1 = new MPI520CommandBuilder();
                    DataFrame file = builder_1.Pobierz(_pathToResultsFile, (uint)(expectedDataCount - CELL_DATA_SIZE), (uint)CELL_DATA_SIZE);
                    if (SearchObject.Type == Meter.InterfaceType.SerialPort || SearchObject.Type == Meter.InterfaceType.Bluetooth)
                    {
                        SearchObject.DataManager.DataFrameReceived += OnDataMes;
                        SearchObject.DataManager.Send(file);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(20);
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnDataMes;
                        ((OR1Manager)SearchObject.DataManager).Send(file);
                    }
                }
                else
                {
                    // All listed banks are done: the link is stopped and the error handler
                    // detached before the ten lists are handed over and finishing is reported.
                    if (SearchObject.Type == Meter.InterfaceType.SerialPort || SearchObject.Type == Meter.InterfaceType.Bluetooth)
                    {
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    }
                    else
                    {
                        ((OR1Manager)SearchObject.DataManager).StopCommunication();
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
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

                    // Clearing _isOperationInProgress lets a new ReadStructure or
                    // RetrieveStructureConfig start.
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }
            }
        }

        /// <summary>
        /// Collects the chunks of one results record. Unlike the metadata, the chunk framing is
        /// kept, and Meas_data is passed whole to the parser.
        /// </summary>
        private void OnDataMesContent(object sender, FetcherDataReceivedEventArgs e)
        {
            Meas_data.AddRange(e.Data);
            if (Meas_data.Count == chunksCount * 139 + 3)
            {
                Program_Log.LogError(Meas_data.ToArray(), "");

                System.Threading.Thread.Sleep(20);
                MPI520CommandBuilder builder_2 = new MPI520CommandBuilder();
                // The date file holds 28-byte records (SLOTS_COUNT * 4) after a 16-byte header,
                // and the request covers the 28 bytes ending at the computed end. Example: bank 1,
                // cell 1 gives 16 + 1 * 28 = 44, so the arguments are 16 and 28.
                expectedDataCount = GetExpectedMeasDataCount(List_Banks[BankCount], CellsCount);

                DataFrame file = builder_2.Pobierz(_pathToMeasurementDateFile, (uint)(expectedDataCount - SLOTS_COUNT * 4), (uint)(SLOTS_COUNT * 4));

                if (SearchObject.Type == Meter.InterfaceType.SerialPort || SearchObject.Type == Meter.InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.DataFrameReceived -= OnDataMesContent;
                    SearchObject.DataManager.DataFrameReceived += OnDateReceived;
                    SearchObject.DataManager.Send(file);
                }
                else
                {
                    System.Threading.Thread.Sleep(20);
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnDataMesContent;
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnDateReceived;
                    ((OR1Manager)SearchObject.DataManager).Send(file);
                }
            }
        }
        /// <summary>
        /// Handles the date record's header the same way OnDataMes handles the results header, then
        /// passes the chunks to OnDateReceivedMeas. A non-matching 10- or 13-byte header ends the
        /// read with TransferError.
        /// </summary>
        private void OnDateReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            temp.AddRange(e.Data);
            Program_Log.LogError(temp.ToArray(), "");
            if (temp.Count == 10 || temp.Count == 13)
            {
                if (temp[0] == 0x53 && temp[1] == 0x00)
                {
                    System.Threading.Thread.Sleep(20);
                    fileSize = BitConverter.ToUInt32(temp.ToArray(), 2);
                    chunksCount = BitConverter.ToUInt16(temp.ToArray(), 6);
                    MPI520CommandBuilder builder = new MPI520CommandBuilder();
                    DataFrame file = builder.GetMetaData(chunksCount);
                    temp.Clear();

                    switch (SearchObject.Type)
                    {
                        case Meter.InterfaceType.SerialPort:
                        case Meter.InterfaceType.Bluetooth:
                            SearchObject.DataManager.DataFrameReceived -= OnDateReceived;
                            SearchObject.DataManager.DataFrameReceived += OnDateReceivedMeas;
                            SearchObject.DataManager.Send(file);
                            break;
                        case Meter.InterfaceType.OR1:
                            System.Threading.Thread.Sleep(20);
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnDateReceived;
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnDateReceivedMeas;
                            ((OR1Manager)SearchObject.DataManager).Send(file);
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
        /// Completes one cell. Once the date chunks are in, the three buffers are parsed together
        /// with the bank and cell numbers, and the result is stored in that bank's list.
        /// </summary>
        private void OnDateReceivedMeas(object sender, FetcherDataReceivedEventArgs e)
        {

            Meas_date.AddRange(e.Data);
            if (Meas_date.Count == chunksCount * 139 + 3)
            {
                Program_Log.LogError(Meas_date.ToArray(), "");
                if (SearchObject.Type == Meter.InterfaceType.SerialPort || SearchObject.Type == Meter.InterfaceType.Bluetooth)
                    SearchObject.DataManager.DataFrameReceived -= OnDateReceivedMeas;
                else
                {
                    System.Threading.Thread.Sleep(30);
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnDateReceivedMeas;
                }


                MPI520Parser parser = new MPI520Parser();
                // The list is chosen by bank number 1 to 10. A bank number outside that range
                // matches no case, so its result is not kept, although the cell still counts
                // toward progress.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(parser.ParseData(Meas_data.ToArray(), MetaData.ToArray(), Meas_date.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 2:
                        Result1.Add(parser.ParseData(Meas_data.ToArray(), MetaData.ToArray(), Meas_date.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 3:
                        Result2.Add(parser.ParseData(Meas_data.ToArray(), MetaData.ToArray(), Meas_date.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 4:
                        Result3.Add(parser.ParseData(Meas_data.ToArray(), MetaData.ToArray(), Meas_date.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 5:
                        Result4.Add(parser.ParseData(Meas_data.ToArray(), MetaData.ToArray(), Meas_date.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 6:
                        Result5.Add(parser.ParseData(Meas_data.ToArray(), MetaData.ToArray(), Meas_date.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 7:
                        Result6.Add(parser.ParseData(Meas_data.ToArray(), MetaData.ToArray(), Meas_date.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 8:
                        Result7.Add(parser.ParseData(Meas_data.ToArray(), MetaData.ToArray(), Meas_date.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 9:
                        Result8.Add(parser.ParseData(Meas_data.ToArray(), MetaData.ToArray(), Meas_date.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                    case 10:
                        Result9.Add(parser.ParseData(Meas_data.ToArray(), MetaData.ToArray(), Meas_date.ToArray(), List_Banks[BankCount], CellsCount));
                        break;
                }

                // Meas_data and Meas_date are cleared for the next cell while MetaData is kept.
                // Advancing CellsCount and calling GetData requests the next cell or the next
                // bank.
                Meas_data.Clear();
                Meas_date.Clear();
                System.Threading.Thread.Sleep(20);
                progressBar += 1;
                CellsCount += 1;
                GetData();
            }
        }

        /// <summary>
        /// Layout of the results file: a 16-byte header, then 407 bytes per cell, with MAX_CELL
        /// cell slots reserved per bank.
        /// </summary>
        int CELL_DATA_SIZE = 407, HEADER_SIZE = 16;
        int MAX_BANK = 10, MAX_CELL = 99;
        int MAX_SLOT = 6, SLOTS_COUNT = 7;

        /// <summary>
        /// Returns the end of a cell's record, counting banks and cells from 1. Example: bank 1,
        /// cell 1 gives 16 + 407 = 423, so the record spans bytes 16 to 422.
        /// </summary>
        int GetExpectedDataCount(int bank, int cell)
        {
            int toReturn = 0;

            toReturn = HEADER_SIZE + ((MAX_CELL * (bank - 1)) + cell) * CELL_DATA_SIZE;

            return toReturn;
        }
        /// <summary>
        /// Same layout with 28-byte records for the date file; 28 equals SLOTS_COUNT * 4 as used by
        /// OnDataMesContent.
        /// </summary>
        int GetExpectedMeasDataCount(int bank, int cell)
        {
            int toReturn = 0;
            toReturn = HEADER_SIZE + ((MAX_CELL * (bank - 1)) + cell) * 28;

            return toReturn;
        }

        /// <summary>
        /// structType is stored even when the call is then ignored because an operation is already
        /// running.
        /// </summary>
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// Starts reading which cells each of the ten banks uses. The result arrives through
        /// ConfigRetrievingFinished with a BanksAndCellsConfig, or an error through OperationError.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            if (_isOperationInProgress) return;
            else
            {
                // Counters and buffers for the config path are reset before any reply can arrive;
                // ReadStructure's buffers are not touched.
                _isOperationInProgress = true;
                banks = 1;
                LastInBank.Clear();
                first = true;
                serialname.Clear();
                versionReply.Clear();
                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MPI520);
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                SearchObject.Initialize(MeterModel.MPI520);

                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    switch (SearchObject.Type)
                    {
                        case Meter.InterfaceType.SerialPort:
                        case Meter.InterfaceType.Bluetooth:
                            // Serial and Bluetooth go straight to the per-bank queries; the name,
                            // version and serial number are read only on OR1.
                            SearchObject.DataManager.StartCommunication();
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

                            ReadConfig();
                            break;
                        case Meter.InterfaceType.OR1:
                            {
                                _isOperationInProgress = true;
                                // On OR1 a one-byte frame is sent, Reset is pulsed for 25 ms and
                                // DTR is raised before Connect receives the serial number and
                                // PinCode.
                                DataFrame frame = new DataFrame(new byte[] { 0x75 }, 0, 0);
                                ((OR1Manager)SearchObject.DataManager).StartCommunication();
                                ((OR1Manager)SearchObject.DataManager).Send(frame);
                                ((OR1Manager)SearchObject.DataManager).Reset = true;
                                System.Threading.Thread.Sleep(25);
                                ((OR1Manager)SearchObject.DataManager).Reset = false;
                                ((OR1Manager)SearchObject.DataManager).DTR = true;
                                ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);

                                System.Threading.Thread.Sleep(20);
                                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MPI520);
                                bool test = false;
                                // Polls the manager status on the calling thread for up to 60
                                // seconds. Scanning retries Connect, Locked or InvalidPin reports
                                // PinInvalid, Connected starts GetVersion, and any other status
                                // waits and polls again.
                                DateTime Timeout = DateTime.Now.AddSeconds(60);
                                do
                                {
                                    ((OR1Manager)SearchObject.DataManager).CheckStatus();
                                    System.Threading.Thread.Sleep(100);
                                    switch (((OR1Manager)SearchObject.DataManager).Status)
                                    {
                                        case OR1Manager.OR1Status.Scanning:
                                            ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                            System.Threading.Thread.Sleep(100);
                                            break;
                                        case OR1Manager.OR1Status.Locked:
                                        case OR1Manager.OR1Status.InvalidPin:
                                            test = true;
                                            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                            break;
                                        case OR1Manager.OR1Status.Connected:
                                            test = true;
                                            System.Threading.Thread.Sleep(500);
                                            GetVersion();
                                            break;
                                        default:
                                            System.Threading.Thread.Sleep(200);
                                            break;
                                    }

                                } while (test != true && DateTime.Now < Timeout);
                                // Running out of time is also reported as PinInvalid; in that case
                                // GetVersion is never called.
                                if (DateTime.Now > Timeout)
                                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                break;
                            }
                        // Other interfaces finish at once with the empty config.
                        default:
                            _isOperationInProgress = false;
                            InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(_currentReadingConfig));
                            break;
                    }
                }
                else
                {
                    // The flag is cleared before throwing so that a later call is not blocked.
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
                }
            }
        }
        /// <summary>
        /// OR1 only: listens for the version reply in ReceivedEnableMeter and sends a version
        /// request built by MRU120CommandBuilder. The manager's Timeout is set to 4000 and DTR is
        /// lowered first.
        /// </summary>
        private void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + _model.ToString());
            ((OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;
            MRU120CommandBuilder builder = new MRU120CommandBuilder();
            DataFrame stanDataRead = builder.VersionFrame();

            ((OR1Manager)SearchObject.DataManager).Timeout(4000);
            ((OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1Manager)SearchObject.DataManager).Send(stanDataRead);
        }
        List<byte> versionReply = new List<byte>();
        private void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            versionReply.AddRange(e.Data);
            if (versionReply.Count < 11)
                return;
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
            string k = Encoding.ASCII.GetString(versionReply.ToArray());
            versionReply.Clear();
            // The version reply is read as ASCII: the name is characters 0 to 5 and the version is
            // characters 7 to 10. Bytes are gathered until at least 11 have arrived.
            _basicInformation.MeterName = k.Substring(0, 6);
            _basicInformation.SoftwareVersion = k.Substring(7, 4);
            GetSerial();
        }

        /// <summary>
        /// Requests the serial file. While it runs, OnCommunicationSerialError handles link errors,
        /// so a failed serial read still moves on to ReadConfig instead of ending the operation.
        /// </summary>
        private void GetSerial()
        {
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationSerialError;
            SearchObject.DataManager.DataFrameReceived += Serial;

            MPI520CommandBuilder builder = new MPI520CommandBuilder();
            DataFrame DataFrameSerial = builder.Pobierz(_pathToSerialFile, 0, 0);
            SearchObject.DataManager.Send(DataFrameSerial);
        }

        /// <summary>
        /// True until the serial file header has been handled; RetrieveStructureConfig sets it
        /// back.
        /// </summary>
        bool first = true;
        private void Serial(object sender, FetcherDataReceivedEventArgs e)
        {
            serialname.AddRange(e.Data);
            // The first frame is taken as the header without checking for 0x53 0x00. fileSize and
            // chunksCount are read from that frame alone, so it has to hold at least the first 8
            // header bytes.
            if (first)
            {
                System.Threading.Thread.Sleep(20);
                serialname.Clear();
                first = false;

                fileSize = BitConverter.ToUInt32(e.Data, 2);
                chunksCount = BitConverter.ToUInt16(e.Data, 6);
                MPI520CommandBuilder builder = new MPI520CommandBuilder();
                DataFrame file = builder.GetMetaData(chunksCount);
                SearchObject.DataManager.Send(file);
            }
            else
            {
                // 142 bytes is one chunk (139 + 3), the only size accepted here. The serial number
                // is the six characters from offset 5, which is where a chunk payload starts in
                // OnRetrieveMeasCellsDataFrameReceived.
                if (serialname.Count == 142)
                {
                    SearchObject.DataManager.DataFrameReceived -= Serial;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationSerialError;
                    // The general error handler is put back so that later link errors end the
                    // operation as ConnectionLost.
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

                    string opt = Encoding.ASCII.GetString(serialname.ToArray());
                    BasicInformation.SerialNumber = opt.Substring(5, 6);
                    System.Threading.Thread.Sleep(20);
                    ReadConfig();
                }
            }
        }

        /// <summary>
        /// When the serial read fails, the serial number keeps its earlier value and config
        /// retrieval continues with ReadConfig.
        /// </summary>
        private void OnCommunicationSerialError(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= Serial;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationSerialError;
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            System.Threading.Thread.Sleep(20);
            ReadConfig();
        }
        /// <summary>
        /// 1-based number of the bank being queried; banks 1 to 10 are read, so a value of 11 means
        /// done.
        /// </summary>
        int banks = 1;

        /// <summary>
        /// Requests the last selected cell index of bank banks and reports progress as banks * 10,
        /// from 10 to 100. It does nothing once banks has passed 10.
        /// </summary>
        private void ReadConfig()
        {
            if (banks < 11)
            {
                Program_Log.LogError("Read Config: Bank - " + banks.ToString());
                InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));
                MPI520CommandBuilder builder = new MPI520CommandBuilder();
                DataFrame lastCellFrame = builder.LastSelectedCellIndex(banks);

                if (SearchObject.Type == Meter.InterfaceType.SerialPort || SearchObject.Type == Meter.InterfaceType.Bluetooth)
                {
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                    SearchObject.DataManager.Send(lastCellFrame);
                }
                else
                {
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                    ((OR1Manager)SearchObject.DataManager).Send(lastCellFrame);
                }
            }
        }

        /// <summary>
        /// Handles one bank reply. The handler detaches itself at once, so only the first frame is
        /// used, and only its first byte, which is taken as the bank's last cell index.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            if (SearchObject.Type == Meter.InterfaceType.SerialPort || SearchObject.Type == Meter.InterfaceType.Bluetooth)
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            else
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            // Example: the reply for bank 10 raises banks to 11, LastInBank then holds ten values,
            // and the else branch finishes.
            banks += 1;
            LastInBank.Add((int)e.Data[0]);
            if (banks < 11)
            {
                System.Threading.Thread.Sleep(10);
                ReadConfig();
            }
            else
            {
                _isOperationInProgress = false;
                switch (SearchObject.Type)
                {
                    case Meter.InterfaceType.SerialPort:
                    case Meter.InterfaceType.Bluetooth:
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        break;
                    case Meter.InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).StopCommunication();
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        break;
                }
                // LastInBank[i] belongs to bank i+1 and goes to CellRanges[i], the same
                // index-to-bank mapping ReadStructure uses; CellRanges must hold at least ten
                // entries.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }
                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);
            }
        }
        /// <summary>
        /// Any link error reported by the manager is turned into ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }
        /// <summary>
        /// Ends whatever step is running. When an abort was requested, the error type becomes
        /// Aborted; the flag is cleared first, so the recursive call takes the normal path.
        /// Removing a handler that is not attached has no effect, so every step handler is removed
        /// no matter which step failed.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveMeasCellsDataFrameReceived;

            SearchObject.DataManager.DataFrameReceived -= OnDataMes;
            SearchObject.DataManager.DataFrameReceived -= OnDataMesContent;
            SearchObject.DataManager.DataFrameReceived -= OnDateReceived;
            SearchObject.DataManager.DataFrameReceived -= OnDateReceivedMeas;
            SearchObject.DataManager.DataFrameReceived -= Serial;
            SearchObject.DataManager.DataFrameReceived -= ReceivedEnableMeter;

            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            // Buffers and counters are left as they are; the next ReadStructure or
            // RetrieveStructureConfig resets them.
            _isOperationInProgress = false;

            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
