/*
 * Drives a serial meter through three reply-driven operations that share SearchObject.DataManager:
 * detection by a version request, reading a banks-and-cells memory structure cell by cell, and
 * retrieving each bank's last used cell index. Each operation starts communication, waits 200 ms,
 * calls Discard, subscribes a handler for the expected reply and sends one frame. Each handler
 * then unsubscribes itself or swaps in the next one before sending again, so one request is
 * outstanding at a time. ReadStructure and RetrieveStructureConfig share _isOperationInProgress
 * and do nothing while it is set. Results and failures leave through the base class Invoke
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NorveLor.Structures.Base;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.CommunicationHandlers.Serial;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.MeterDetection;
using NorveLor.CommunicationHandlers;
using System.Threading;
using System.Reflection;

namespace NorveLor.Meters
{
    class MZC303E : Meter
    {
        /// <summary>
        /// Config being filled by RetrieveStructureConfig; its CellRanges receive the collected
        /// LastInBank values once all ten banks have answered.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// When set, RaiseCommunicationError reports Aborted instead of the error type it was
        /// given, then clears the flag; a finished structure read also clears it.
        /// </summary>
        private bool _isMarkedForAbort;

        private MemoryStructure _currentStructure;

        private MemoryStructure.MemoryType structType;

        private delegate void Error(object sender, FetcherCommunicationErrorEventArgs e);
        private event Error TimeError;

        /// <summary>
        /// Indices of the banks selected for reading, those with LastCellInBank above zero, in
        /// ascending order; BankCount indexes this list, not the bank number itself.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat pairs per selected bank: element 2k is the first cell and element 2k+1 the last
        /// cell of List_Banks[k].
        /// </summary>
        List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// Sum of LastCellInBank over the selected banks, used as the denominator of the percentage
        /// in ReadData.
        /// </summary>
        private int progress;
        private int BankCount;
        /// <summary>
        /// Cell last requested; ReadData increments it before sending, so at the start of a read it
        /// is primed one below the first wanted cell.
        /// </summary>
        private int CellsCount;

        /// <summary>
        /// Parsed cells per bank number 0 to 9; replies for any other bank number are dropped, and
        /// the lists are appended to the structure in this order so list position equals bank
        /// number.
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
        /// Accumulates reply bytes across DataFrameReceived events until a complete 40-byte cell
        /// reply is present.
        /// </summary>
        List<byte> data = new List<byte>();

        private int progressBar;
        /// <summary>
        /// Last cell index per bank, collected in bank order 0 to 9 during configuration retrieval.
        /// </summary>
        List<int> LastInBank = new List<int>();
        /// <summary>
        /// Number of banks whose configuration reply has been received, which is also the bank
        /// requested next.
        /// </summary>
        private int banks;
        private bool EnableMeter;
        /// <summary>
        /// Buffer for the two-byte reply to the second enable frame.
        /// </summary>
        List<byte> listEnable = new List<byte>();
        /// <summary>
        /// Buffer for the eight-byte reply to a last-cell-index request.
        /// </summary>
        List<byte> LastCheck = new List<byte>();

        public MZC303E()
        {
            _model = MeterModel.MZC303E;
        }

        /// <summary>
        /// Starts detection; the error handler is subscribed before communication starts, the data
        /// handler only after the pause and Discard. The cast throws InvalidCastException if the
        /// data manager is not a SerialPortManager. The outcome arrives later through the
        /// search-finished event.
        /// </summary>
        internal override void SearchForMeter()
        {
            SearchObject.Initialize(_model);

            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;

            SearchObject.DataManager.StartCommunication();
            System.Threading.Thread.Sleep(200);

            ((SerialPortManager)SearchObject.DataManager).Discard();

            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallback;

            MZC303ECommandBuilder builder = new MZC303ECommandBuilder();
            DataFrame df = builder.VersionFrame();

            SearchObject.DataManager.Send(df);
        }

        /// <summary>
        /// The parser type is looked up by name from the model, here NorveLor.Meters.MZC303EParser,
        /// and ParseVersionFrame is invoked by reflection on a fresh instance; a null result counts
        /// as no meter found. Communication is stopped before the result is reported either way.
        /// </summary>
        private void SearchForMeterCallback(object sender, FetcherDataReceivedEventArgs e)
        {
            Type t = System.Reflection.Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + _model.ToString() + "Parser");

            object obj = Activator.CreateInstance(t);

            MeterBasicInformation info = (MeterBasicInformation)t.InvokeMember(
                "ParseVersionFrame",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod,
                null,
                obj,
                new object[] { e.Data }
                );

            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
            SearchObject.DataManager.StopCommunication();

            if (info != null)
            {
                _basicInformation = info;
                InvokeSearchFinished(this, new SearchFinishedEventArgs(true));
            }
            else
                InvokeSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        /// <summary>
        /// Any communication error during detection ends the search as not found, after both
        /// detection handlers have been removed.
        /// </summary>
        private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;

            SearchObject.DataManager.StopCommunication();
            InvokeSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        /// <summary>
        /// Does nothing while an operation is running; otherwise any memory type other than
        /// BANKSANDCELLS throws. Banks whose LastCellInBank is zero or less are skipped, and if
        /// none remain the empty structure is reported at once without opening communication.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (!_isOperationInProgress)
            {
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);

                    List_Banks.Clear();
                    List_CellsInBank.Clear();
                    progress = 0;
                    progressBar = 0;
                    BankCount = 0;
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

                    for (int bank = 0; bank < ((BanksAndCellsConfig)config).CellRanges.Count; bank++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        if (((BanksAndCellsConfig)config).CellRanges[bank].LastCellInBank > 0)
                        {
                            List_Banks.Add(bank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[bank].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[bank].LastCellInBank);
                            progress = progress + ((BanksAndCellsConfig)config).CellRanges[bank].LastCellInBank;
                        }

                        // Only the first selected bank primes CellsCount. Example: first cell 5
                        // gives CellsCount 4, which ReadData raises to 5 before sending; first
                        // cell 0 leaves 0, raised to 1, so cell 0 is read as cell 1.
                        if (List_CellsInBank.Count != 0)
                        {
                            if (List_CellsInBank[0] == 0)
                                CellsCount = List_CellsInBank[0];
                            else
                                CellsCount = List_CellsInBank[0] - 1;
                        }
                    }


                    if (List_Banks.Count != 0)
                    {
                        // Set before the first request, so further ReadStructure or
                        // RetrieveStructureConfig calls are ignored until this read ends.
                        _isOperationInProgress = true;

                        SearchObject.Initialize(MeterModel.MZC303E);

                        SearchObject.DataManager.StartCommunication();
                        Thread.Sleep(200);
                        ((SerialPortManager)SearchObject.DataManager).Discard();

                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

                        SearchObject.DataManager.DataFrameReceived += ReceiverReadData;

                        ReadData();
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
        /// Moves to the next cell and requests it, or moves to the next selected bank, or finishes.
        /// ReceiverReadData calls it after each complete reply, so one GetData frame is outstanding
        /// at a time.
        /// </summary>
        private void ReadData()
        {
            progressBar++;
            // Example: progress 20 and progressBar 5 give 25 percent.
            float progres = ((float)progressBar / (float)progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)progres));

            CellsCount++;

            // The last cell is inclusive, so every cell from first through last of the bank is
            // requested.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());

                // Removing before adding keeps a single subscription; removing an absent handler
                // has no effect, and ReceiverReadData removes itself after each full reply.
                SearchObject.DataManager.DataFrameReceived -= ReceiverReadData;
                SearchObject.DataManager.DataFrameReceived += ReceiverReadData;
                MZC303ECommandBuilder builder = new MZC303ECommandBuilder();
                DataFrame df = builder.GetData(List_Banks[BankCount], CellsCount);

                SearchObject.DataManager.Send(df);
            }
            else
            {
                if (BankCount + 1 < List_Banks.Count)
                {
                    BankCount++;

                    // CellsCount is set directly here, not primed one lower, because this request
                    // is sent without another increment; a first cell of 0 again becomes 1.
                    if (List_CellsInBank[BankCount * 2] == 0)
                        CellsCount = List_CellsInBank[BankCount * 2] + 1;
                    else
                        CellsCount = List_CellsInBank[BankCount * 2];

                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                    SearchObject.DataManager.DataFrameReceived -= ReceiverReadData;
                    SearchObject.DataManager.DataFrameReceived += ReceiverReadData;
                    MZC303ECommandBuilder builder = new MZC303ECommandBuilder();
                    DataFrame df = builder.GetData(List_Banks[BankCount], CellsCount);

                    SearchObject.DataManager.Send(df);
                }
                else
                {
                    // After the last cell of the last selected bank, all ten result lists are
                    // appended, including empty ones for unselected banks, before the finish
                    // event.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= ReceiverReadData;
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
        /// A reply can arrive split over several events; only when exactly 40 bytes have gathered
        /// is it decoded. The 20 bytes at even positions go through ConvertToSingleByteFormat and
        /// then ParseData with the current cell number, and the result is added to the list for the
        /// current bank number.
        /// </summary>
        private void ReceiverReadData(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);

            if (data.Count == 40)
            {
                Program_Log.LogError(data.ToArray(), "");
                SearchObject.DataManager.DataFrameReceived -= ReceiverReadData;

                MZC303EParser parser = new MZC303EParser();
                List<byte> substr = new List<byte>();

                for (int i = 0; i < data.Count; i = i + 2)
                {
                    substr.Add(data[i]);
                }

                switch (List_Banks[BankCount])
                {
                    case 0:
                        Result0.Add(parser.ParseData(parser.ConvertToSingleByteFormat(substr.ToArray(), substr.Count), CellsCount));
                        break;
                    case 1:
                        Result1.Add(parser.ParseData(parser.ConvertToSingleByteFormat(substr.ToArray(), substr.Count), CellsCount));
                        break;
                    case 2:
                        Result2.Add(parser.ParseData(parser.ConvertToSingleByteFormat(substr.ToArray(), substr.Count), CellsCount));
                        break;
                    case 3:
                        Result3.Add(parser.ParseData(parser.ConvertToSingleByteFormat(substr.ToArray(), substr.Count), CellsCount));
                        break;
                    case 4:
                        Result4.Add(parser.ParseData(parser.ConvertToSingleByteFormat(substr.ToArray(), substr.Count), CellsCount));
                        break;
                    case 5:
                        Result5.Add(parser.ParseData(parser.ConvertToSingleByteFormat(substr.ToArray(), substr.Count), CellsCount));
                        break;
                    case 6:
                        Result6.Add(parser.ParseData(parser.ConvertToSingleByteFormat(substr.ToArray(), substr.Count), CellsCount));
                        break;
                    case 7:
                        Result7.Add(parser.ParseData(parser.ConvertToSingleByteFormat(substr.ToArray(), substr.Count), CellsCount));
                        break;
                    case 8:
                        Result8.Add(parser.ParseData(parser.ConvertToSingleByteFormat(substr.ToArray(), substr.Count), CellsCount));
                        break;
                    case 9:
                        Result9.Add(parser.ParseData(parser.ConvertToSingleByteFormat(substr.ToArray(), substr.Count), CellsCount));
                        break;
                    default:
                        break;
                }
                // The buffer is cleared before ReadData so the next cell's reply starts empty.
                data.Clear();
                ReadData();
            }

        }

        /// <summary>
        /// Creates a fresh BanksAndCellsConfig and sends the first enable frame; the replies then
        /// drive ReadEnable, Enable, ReadConfig and OnRetrieveStructureConfigDataFrameReceived in
        /// turn. Like ReadStructure, it does nothing while an operation is running and throws only
        /// for another memory type.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  "+_model.ToString());
            structType = structureType;
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MZC303E);
                    _isOperationInProgress = true;
                    banks = 0;
                    LastInBank.Clear();

                    SearchObject.Initialize(MeterModel.MZC303E);

                    SearchObject.DataManager.StartCommunication();
                    System.Threading.Thread.Sleep(200);
                    ((SerialPortManager)SearchObject.DataManager).Discard();


                    MZC303ECommandBuilder builder = new MZC303ECommandBuilder();
                    SearchObject.DataManager.DataFrameReceived += ReadEnable;
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    DataFrame df = builder.EnableMeter();

                    SearchObject.DataManager.Send(df);
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// The parser derives bytes from the first enable reply, and these are sent back as the
        /// second enable frame. The data handler switches to Enable for its two-byte reply, and
        /// removing then adding the error handler leaves it subscribed once.
        /// </summary>
        private void ReadEnable(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError("EnableMeter");
            SearchObject.DataManager.DataFrameReceived -= ReadEnable;
            SearchObject.DataManager.DataFrameReceived += Enable;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            MZC303ECommandBuilder builder = new MZC303ECommandBuilder();

            MZC303EParser parser = new MZC303EParser();
            byte[] enable = parser.EnableMeter(e.Data);

            DataFrame df2 = builder.EnableMeter(enable);

            SearchObject.DataManager.Send(df2);
        }

        /// <summary>
        /// Once two bytes have gathered, the reply is checked; on success the bank loop starts,
        /// otherwise the operation fails with ConnectionLost. The buffer is cleared in both cases.
        /// </summary>
        private void Enable(object sender, FetcherDataReceivedEventArgs e)
        {
            listEnable.AddRange(e.Data);
            if (listEnable.Count == 2)
            {
                Program_Log.LogError(e.Data, "");
                MZC303EParser parser = new MZC303EParser();
                if (parser.CheckEnableMeter(listEnable.ToArray()))
                {
                    SearchObject.DataManager.DataFrameReceived -= Enable;
                    ReadConfig();
                }
                else
                {
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
                }
                listEnable.Clear();
            }
        }
        /// <summary>
        /// Requests the last cell index of banks 0 to 9 one at a time, reporting banks*10 percent:
        /// 0 before bank 0, 100 once all ten replies are in. The finish copies LastInBank[i] into
        /// CellRanges[i] and needs the config to hold at least that many ranges.
        /// </summary>
        private void ReadConfig()
        {
            InvokeOperationProgress(this, new OperationProgressEventArgs((banks*10)));
            if (banks < 10)
            {
                Program_Log.LogError("Read Config: Bank - " + banks.ToString());

                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                MZC303ECommandBuilder builder = new MZC303ECommandBuilder();
                DataFrame df = builder.LastSelectedCellIndex(banks);

                SearchObject.DataManager.Send(df);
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

                ConfigRetrievedEventArgs e = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, e);
            }
        }

        /// <summary>
        /// Handles an eight-byte reply and unsubscribes itself, because ReadConfig subscribes it
        /// again for the next bank. The first byte after ConvertToSingleByteFormat is stored as
        /// that bank's last cell index.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {

            LastCheck.AddRange(e.Data);
            if (LastCheck.Count == 8)
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;

                MZC303EParser parser = new MZC303EParser();
                byte[] substr = parser.ConvertToSingleByteFormat(LastCheck.ToArray(), LastCheck.Count);

                Program_Log.LogError(substr, "");

                banks++;

                LastInBank.Add(substr[0]);

                LastCheck.Clear();

                ReadConfig();
            }
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// With the abort mark set, it clears the mark and calls itself once with Aborted, so
        /// Aborted is reported in place of the given type. Otherwise it removes the configuration
        /// handlers, stops communication and clears the operation flag before raising the error.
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
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= ReadEnable;
            SearchObject.DataManager.DataFrameReceived -= Enable;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
