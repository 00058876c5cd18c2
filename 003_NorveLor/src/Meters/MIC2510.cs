/*
 * Reads the banks-and-cells memory of an MIC2510 meter over a serial port, Bluetooth or an OR1
 * link, in two operations that each accept only the BANKSANDCELLS memory type.
 * RetrieveStructureConfig asks each of banks 1 to 10 for its last cell index and reports the
 * filled BanksAndCellsConfig through the config-retrieved event; on OR1 it first runs a connect
 * loop and a version query. ReadStructure takes such a config, lists the banks that have cells,
 * and reads one cell per request; each reply handler removes itself, stores the parsed result and
 * sends the next request. Both chains share _isOperationInProgress, the current config and the
 * counters, and end by stopping communication and raising a finished or error event.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace NorveLor.Meters
{
    /// <summary>
    /// State is kept in fields because each step runs in a separate DataFrameReceived callback.
    /// While _isOperationInProgress is set, a second ReadStructure or RetrieveStructureConfig call
    /// does nothing and raises no error.
    /// </summary>
    class MIC2510 : Meter
    {
        #region Fields

        /// <summary>
        /// Config being read or filled: the caller's config in ReadStructure, or a new
        /// BanksAndCellsConfig in RetrieveStructureConfig. The parser and the final CellRanges copy
        /// both cast it to BanksAndCellsConfig.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Checked and cleared by RaiseCommunicationError, and cleared when a structure read
        /// completes.
        /// </summary>
        private bool _isMarkedForAbort;
        /// <summary>
        /// Structure handed out in the finished event; readCellsInBank adds the ten result lists to
        /// it at the end of a read.
        /// </summary>
        private MemoryStructure _currentStructure;
        private int _lastAvailableBank;
        #endregion

        #region Constructors

        public MIC2510() : base()
        {
            _model = MeterModel.MIC2510;
            // PIN passed with the serial number on every OR1 Connect call in
            // RetrieveStructureConfig.
            _basicInformation.PinCode = "123";
        }
        /// <summary>
        /// Written by RetrieveStructureConfig and ReadStructure. Replies are stored only when this
        /// is BANKSANDCELLS.
        /// </summary>
        MemoryStructure.MemoryType structType;
        #endregion

        #region Methods
        /// <summary>
        /// Next bank to query for its last cell, 1 to 10. It is reset to 1 when a config
        /// retrieval starts.
        /// </summary>
        int banks = 1;
        /// <summary>
        /// One entry per config reply, in bank order, copied into CellRanges by index. It is
        /// cleared when a retrieval starts.
        /// </summary>
        List<int> LastInBank = new List<int>();
        #region Public methods
        /// <summary>
        /// Starts reading the cells chosen by config and returns before the data arrives, since the
        /// rest runs in reply callbacks. Any memory type other than BANKSANDCELLS throws
        /// OperationIsNotSupportedException after the in-progress flag is cleared.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            if (_isOperationInProgress == false)
            {
                _isOperationInProgress = true;
                _currentReadingConfig = config;
                structType = config.MemoryType;
                // Resets the state of a previous read so counters and result lists start empty.
                // The Result lists are replaced rather than cleared, so lists already added to an
                // earlier structure keep their contents.
                List_Banks.Clear();
                List_CellsInBank.Clear();
                BankCount = 0;
                CellsCount = 0;
                count = 0;
                progress = 0;
                progressBar = 0;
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
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    // Only banks whose LastCellInBank is above zero are read. List_Banks gets the
                    // 1-based bank number, and List_CellsInBank gets a first,last pair for each
                    // such bank, so list entry k has its range at indexes 2k and 2k+1. Example:
                    // ranges (0,3), (0,0), (5,6) give List_Banks [1,3], List_CellsInBank [0,3,5,6]
                    // and progress 3+6 = 9.
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i + 1);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            // progress is the sum of the last cell indexes and is the denominator
                            // of the percentage in readCellsInBank. It is above zero whenever at
                            // least one bank is listed.
                            progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        }
                    }
                    // CellsCount starts one below the first bank's first cell because
                    // readCellsInBank increments it before sending, and a first cell of 0 is read
                    // from cell 1. Example: a first cell of 5 gives CellsCount 4, so the first
                    // request is for cell 5. A first cell of 0 leaves CellsCount at 0, so the
                    // first request is for cell 1.
                    if(List_CellsInBank.Count != 0)
                    {
                        if(List_CellsInBank[0]== 0) { CellsCount = List_CellsInBank[0]; }
                        else
                        {
                            CellsCount = List_CellsInBank[0] - 1;
                        }
                    }

                    // With no bank to read, the finished event fires at once with the empty
                    // structure.
                    if (List_Banks.Count != 0)
                    {
                        // Each interface subscribes the error handler and starts communication
                        // before the first request; readCellsInBank then drives the rest of the
                        // read.
                        switch (SearchObject.Type)
                        {
                            case InterfaceType.SerialPort:
                            case InterfaceType.Bluetooth:

                                SearchObject.Initialize(MeterModel.MIC2510);
                                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                                SearchObject.DataManager.StartCommunication();

                                readCellsInBank();
                                break;

                            // For OR1 the manager is cast to OR1Manager, and DTR is lowered and
                            // Timeout(2000) set before the first request.
                            case InterfaceType.OR1:
                                
                                SearchObject.Initialize(MeterModel.MIC2510);
                                ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                                ((OR1Manager)SearchObject.DataManager).StartCommunication();
                                ((OR1Manager)SearchObject.DataManager).DTR = false;
                                ((OR1Manager)SearchObject.DataManager).Timeout(2000);
                                
                                readCellsInBank();

                                break;

                            // Any other interface type finishes at once with the empty structure
                            // and reads nothing.
                            default:
                                _isOperationInProgress = false;
                                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                                break;
                        }

                    }
                    else
                    {
                        _isOperationInProgress = false;
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                }
                else
                {
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
                }
            }
        }
        /// <summary>
        /// Sends the next cell request or finishes the read. It is called once from ReadStructure
        /// and then once per reply, and each call sends at most one request. CellsCount is advanced
        /// first. While it stays within the current bank's last cell, that cell is requested.
        /// Otherwise the next listed bank starts at its first cell, and after the last bank the
        /// results are handed over.
        /// </summary>
        public void readCellsInBank()
        {
            // The percentage is taken before the increment, so the first call reports 0. Example:
            // progress 9 and progressBar 3 give 33.3, which the int cast reports as 33.
            float percent = ((float)progressBar / (float)progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)percent));
            progressBar++;
            CellsCount++;
            // Index 2*BankCount+1 holds the current bank's last cell from the pair built in
            // ReadStructure.
            if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + (CellsCount).ToString());
                // The request carries the 1-based bank number from List_Banks and the cell number;
                // its reply goes to OnReadBanksAndCellsStructureDataFrameReceived.
                MIC2510CommandBuilder commandBuilder = new MIC2510CommandBuilder();
                DataFrame frame = commandBuilder.ReadSelectedCellFrame(List_Banks[BankCount], CellsCount);
                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                    case InterfaceType.Bluetooth:
                        // The handler is subscribed before each send and removes itself on the
                        // reply, so it runs once per request.
                        SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        SearchObject.DataManager.Send(frame);
                        break;
                    case InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).Send(frame);
                        break;
                }

            }
            else
            {
                // Moves to the next listed bank once the current bank's last cell has been passed.
                if (BankCount + 1 < List_Banks.Count)
                {
                    BankCount++;
                    // Unlike the first bank, CellsCount is set to the first cell itself because
                    // that cell is sent here with no further increment, and a first cell of 0
                    // again maps to cell 1. Example: for pair (5,6), cell 5 is sent now and the
                    // next call sends 6.
                    if (List_CellsInBank[(BankCount * 2)] == 0)
                    {
                        CellsCount = List_CellsInBank[(BankCount * 2)] + 1;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[(BankCount * 2)];
                    }
                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + (CellsCount).ToString());
                    MIC2510CommandBuilder commandBuilder = new MIC2510CommandBuilder();
                    DataFrame frame1 = commandBuilder.ReadSelectedCellFrame(List_Banks[BankCount], CellsCount);
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                            SearchObject.DataManager.Send(frame1);
                            break;
                        case InterfaceType.OR1:
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                            ((OR1Manager)SearchObject.DataManager).Send(frame1);
                            break;
                    }
                }
                else
                {
                    // All banks are read, so communication stops and both handlers are removed.
                    // The ten result lists are then added in bank order 1 to 10, empty ones for
                    // unread banks included, so Structure index i holds bank i+1.
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            SearchObject.DataManager.StopCommunication();
                            SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                            break;

                        case InterfaceType.OR1:
                            ((OR1Manager)SearchObject.DataManager).StopCommunication();
                            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                            break;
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

                    // The flags are cleared before the event, so a handler of it can start another
                    // operation.
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }
            }
        }
        /// <summary>
        /// Number of the cell last sent, in the bank at List_Banks[BankCount].
        /// </summary>
        private int CellsCount = 0;
        private List<int> List_Banks = new List<int>();
        /// <summary>
        /// Holds first,last pairs aligned with List_Banks by index.
        /// </summary>
        private List<int> List_CellsInBank = new List<int>();
        private int BankCount = 0;
        /// <summary>
        /// Number of replies handled in the current read; ReadStructure resets it.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// Sum of LastCellInBank over the listed banks. progressBar counts readCellsInBank calls in
        /// this read.
        /// </summary>
        int progress = 0;
        int progressBar = 0;

        /// <summary>
        /// Parsed replies per bank, from Result0 for bank 1 through Result9 for bank 10. Each read
        /// replaces all ten and adds them to the structure at the end.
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
        /// Handles one cell reply. It removes itself, parses the bytes with MIC2510Parser against
        /// the current config, appends the result to the list of the bank being read, and calls
        /// readCellsInBank for the next request.
        /// </summary>
        private void OnReadBanksAndCellsStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);

            // Serial and Bluetooth use DataManager directly; any other interface type is treated
            // as OR1 and cast.
            if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
            {
                SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
            }
            else
            {
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
            }
            MIC2510Parser parser = new MIC2510Parser();
            if (structType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                // The result list is picked by the 1-based bank number, not by BankCount, so a
                // skipped bank leaves its list empty. A bank number outside 1 to 10 matches no
                // case, and its reply is not stored.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 2:
                        Result1.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 3:
                        Result2.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 4:
                        Result3.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 5:
                        Result4.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 6:
                        Result5.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 7:
                        Result6.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 8:
                        Result7.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 9:
                        Result8.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                    case 10:
                        Result9.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        break;
                }
            }
            count++;
            // The next request is sent from inside this callback, so the whole read advances
            // through reply events.
            readCellsInBank();

        }
        /// <summary>
        /// Starts reading how many cells each of the ten banks holds. Only BANKSANDCELLS is
        /// accepted. Other memory types, and interfaces other than serial, Bluetooth or OR1, throw
        /// OperationIsNotSupportedException after the in-progress flag is cleared.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            if (_isOperationInProgress == false)
            {
                _isOperationInProgress = true;
                SearchObject.Initialize(MeterModel.MIC2510);
                banks = 1;
                LastInBank.Clear();

                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {

                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            // Serial and Bluetooth need no connect step, so the config requests
                            // start right away.
                            SearchObject.DataManager.StartCommunication();
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                            // A new config for this model receives the last-cell indexes once all
                            // ten replies are in.
                            _currentReadingConfig = new BanksAndCellsConfig(_model);
                            ReadConfig();
                            break;

                        case InterfaceType.OR1:
                            bool isSucces = false;
                            _isOperationInProgress = true;

                            // OR1 path: a one-byte frame is sent, Reset is held for 25 ms, DTR is
                            // raised and Connect is called with the serial number and PIN before
                            // the status loop starts.
                            DataFrame dataFrame = new DataFrame(new byte[] { 0x75 }, 0, 0);
                            ((OR1Manager)SearchObject.DataManager).StartCommunication();
                            ((OR1Manager)SearchObject.DataManager).Send(dataFrame);
                            ((OR1Manager)SearchObject.DataManager).Reset = true;
                            System.Threading.Thread.Sleep(25);
                            ((OR1Manager)SearchObject.DataManager).Reset = false;

                            ((OR1Manager)SearchObject.DataManager).DTR = true;
                            ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                            System.Threading.Thread.Sleep(20);
                            InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                            _currentReadingConfig = new BanksAndCellsConfig(_model);
                            // pinCodeTrial1 counts retries after InvalidPin or Locked and is
                            // shared by both states. isStatus ends the loop once an error has been
                            // raised.
                            int pinCodeTrial1 = 0;
                            bool isStatus = false;
                            // The loop polls the OR1 status on the calling thread and blocks it
                            // until the connect succeeds, the PIN is refused a third time, or 80
                            // seconds pass.
                            DateTime endTime = DateTime.Now.AddSeconds(80);
                            do
                            {

                                // Connecting, Scanning and any status not listed call Connect
                                // again and wait 200 ms before the next poll.
                                switch (((OR1Manager)SearchObject.DataManager).Status)
                                {
                                    case OR1Manager.OR1Status.Connecting:
                                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                        System.Threading.Thread.Sleep(200);
                                        break;

                                    case OR1Manager.OR1Status.Scanning:
                                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                        System.Threading.Thread.Sleep(200);
                                        break;

                                    // InvalidPin and Locked retry Connect twice, and the third
                                    // occurrence raises PinInvalid and leaves the loop. Example:
                                    // InvalidPin, Locked, InvalidPin raises the error on the third
                                    // poll, because both states share the counter.
                                    case OR1Manager.OR1Status.InvalidPin:
                                        if (pinCodeTrial1 < 2)
                                        {
                                            pinCodeTrial1++;
                                            ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                            System.Threading.Thread.Sleep(200);
                                        }
                                        else
                                        {
                                            isStatus = true;
                                            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                        }
                                        break;

                                    // On Connected the loop ends after GetVersion sends the
                                    // version request. The config requests follow from that reply,
                                    // not from this method.
                                    case OR1Manager.OR1Status.Connected:
                                        isSucces = true;
                                        Thread.Sleep(500);
                                        GetVersion();
                                        break;

                                    case OR1Manager.OR1Status.Locked:
                                        if (pinCodeTrial1 < 2)
                                        {
                                            pinCodeTrial1++;
                                            ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                            System.Threading.Thread.Sleep(200);
                                        }
                                        else
                                        {
                                            isStatus = true;
                                            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                        }
                                        break;

                                    default:
                                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                        System.Threading.Thread.Sleep(200);
                                        break;
                                }
                            } while (isSucces == false && isStatus == false && DateTime.Now < endTime);
                            // Running out of time is also reported as PinInvalid.
                            if (DateTime.Now > endTime)
                            {
                                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                            }
                            break;
                        default:
                            _isOperationInProgress = false;
                            throw new OperationIsNotSupportedException();
                    }
                }
                else
                {
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
                }
            }

        }
        /// <summary>
        /// Subscribes the OR1 error and reply handlers, sets Timeout(5000) and DTR false, and sends
        /// the version request; ReceivedEnableMeter takes the reply.
        /// </summary>
        private void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + _model.ToString());

            ((OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;

            MIC2510CommandBuilder commandBuilder = new MIC2510CommandBuilder();
            DataFrame frame = commandBuilder.VersionFrame();
            ((OR1Manager)SearchObject.DataManager).Timeout(5000);
            ((OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1Manager)SearchObject.DataManager).Send(frame);

        }

        /// <summary>
        /// Removes itself and decodes the reply as ASCII. It stores characters 0 to 7 as MeterName
        /// and characters 10 to 13 as SoftwareVersion, then starts the per-bank config requests.
        /// The reply must be at least 14 characters long, or Substring throws.
        /// </summary>
        private void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
            string version = Encoding.ASCII.GetString(e.Data);
            _basicInformation.MeterName = version.Substring(0, 8);
            _basicInformation.SoftwareVersion = version.Substring(10, 4);
            ReadConfig();
        }
        /// <summary>
        /// Subscribes the reply handler and sends the last-cell query for bank number banks.
        /// Progress is banks times 10, so bank 1 reports 10% and bank 10 reports 100%. Once banks
        /// reaches 11, nothing is sent.
        /// </summary>
        private void ReadConfig()
        {
            Program_Log.LogError("Read Config: Bank - " + banks.ToString());
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));

            if (banks < 11)
            {
                MIC2510CommandBuilder commandBuilder = new MIC2510CommandBuilder();
                DataFrame frame = commandBuilder.LastSelectedCellIndex(banks);
                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                    case InterfaceType.Bluetooth:
                        SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                        SearchObject.DataManager.Send(frame);
                        break;
                    case InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).Send(frame);
                        break;
                }
            }

        }
        /// <summary>
        /// Handles one config reply. It removes itself, advances banks and stores the reply's first
        /// byte as that bank's last cell index. Until ten replies are in it requests the next bank.
        /// After the tenth it clears the in-progress flag, stops communication, copies LastInBank
        /// into CellRanges and raises the config-retrieved event.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);

            if (SearchObject.Type == InterfaceType.SerialPort || SearchObject.Type == InterfaceType.Bluetooth)
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            else
            {
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            banks++;
            // Only the first byte is read, so a last cell index is 0 to 255. banks was 1 before
            // the first reply, so LastInBank[0] belongs to bank 1.
            LastInBank.Add(e.Data[0]);
            if (banks < 11)
            {
                ReadConfig();
                return;
            }

            // The flag is cleared before the event, so a handler can start ReadStructure with the
            // retrieved config.
            _isOperationInProgress = false;

            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    break;

                case InterfaceType.OR1:
                    ((OR1Manager)SearchObject.DataManager).StopCommunication();
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    break;
            }
            // Entry i of CellRanges gets bank i+1, so CellRanges needs at least ten entries.
            // FirstCellInBank keeps the value the config gave it.
            for(int i = 0; i < LastInBank.Count; i++)
            {
                ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
            }
            ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);

            InvokeConfigRetrievingFinished(this, args);
        }
        /// <summary>
        /// A transport error during either operation is reported as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }
        /// <summary>
        /// Ends the current operation with an error: it removes all three handlers, stops
        /// communication, clears the in-progress flag and raises the operation-error event.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // While an abort is marked, every error is reported as Aborted. The flag is cleared
            // before the recursive call, so that call goes past this branch.
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            // Both reply handlers are removed because the error can arrive during either
            // operation.
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();

            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
        #endregion
        #endregion
    }
}
