/*
 * Reads a meter's banks-and-cells memory over a serial port or an OR1 link, in two phases driven
 * by reply events. RetrieveStructureConfig asks banks 1 to 10 in turn for their last cell index
 * and publishes a BanksAndCellsConfig. ReadStructure then walks each non-empty bank's cell range,
 * sending one request per cell and collecting the parsed replies into ten per-bank lists. Each
 * send subscribes a reply handler; that handler unsubscribes itself, stores the data, advances the
 * shared cursor fields and calls the next step. _isOperationInProgress blocks overlapping
 * operations. Serial-port errors are retried a few times before RaiseCommunicationError reports
 * them.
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
using static NorveLor.CommunicationHandlers.OR1.OR1Manager;

namespace NorveLor.Meters
{
    /// <summary>
    /// All transport work goes through SearchObject, which is initialized as MeterModel.MIC2510 for
    /// both phases, while _model reports MIC2501.
    /// </summary>
    class MIC2501 : Meter
    {

        /// <summary>
        /// Static, so the error handlers of every MIC2501 instance share one lock.
        /// </summary>
        private static readonly object _syncRoot = new object();

        /// <summary>
        /// Holds 1-based bank numbers (CellRanges index + 1) for ranges whose LastCellInBank is
        /// above zero, in config order.
        /// </summary>
        private List<int> List_Banks = new List<int>();
        /// <summary>
        /// Holds pairs of values per entry of List_Banks: index BankCount*2 is the first cell and
        /// BankCount*2+1 is the last cell of that bank.
        /// </summary>
        private List<int> List_CellsInBank = new List<int>();

        /// <summary>
        /// Result0 to Result9 hold the parsed replies for bank numbers 1 to 10 respectively, and
        /// all ten are appended to the structure in that order when reading ends.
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

        private List<byte> dataTemp = new List<byte>();
        /// <summary>
        /// Next bank number to query while retrieving the config; it runs from 1 to 11, and 11 ends
        /// the phase.
        /// </summary>
        private int banks = 1;
        /// <summary>
        /// Gets the first byte of each config reply, in bank order, later copied into
        /// CellRanges[i].LastCellInBank.
        /// </summary>
        private List<int> LastInBank = new List<int>();

        public MIC2501() : base()
        {
            _model = MeterModel.MIC2501;
            // Default pin code passed to every OR1 Connect call in RetrieveStructureConfig.
            this._basicInformation.PinCode = "123";
        }

        /// <summary>
        /// Holds the config being read in ReadStructure, or the one being filled in
        /// RetrieveStructureConfig.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Only ever cleared in this class; RaiseCommunicationError turns a set flag into an
        /// Aborted error.
        /// </summary>
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        
        private int _lastAvailableBank;
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// BankCount indexes List_Banks, CellsCount is the cell being read, progress is the sum of
        /// LastCellInBank over read banks, progressBar counts read steps, iteratorConfig counts
        /// config retries.
        /// </summary>
        private int BankCount, CellsCount,
                    count,
                    progress,
                    progressBar,
                    iteratorConfig;
        /// <summary>
        /// Counts read retries for the current cell; a successful reply resets it to zero.
        /// </summary>
        private int iteratorRead;
        /// <summary>
        /// Cleared before every send; the config error handler sets it so further error events are
        /// ignored until the next request goes out.
        /// </summary>
        bool isRepeating;


        #region Read Structure



        /// <summary>
        /// Starts reading cells for a config that must be BANKSANDCELLS; results arrive later
        /// through InvokeStructureReadingFinished, or through an operation error.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError($"Meter model:  {_model.ToString()}");
            // The timeout is applied before the busy check, so it changes even when the call is
            // ignored.
            SearchObject.DataManager.Timeout(2000);
            // A call made while another operation runs returns without raising any event.
            if (!_isOperationInProgress)
            {
                _isOperationInProgress = true;

                _currentReadingConfig = config;
                structType = config.MemoryType;
                List_Banks.Clear();
                List_CellsInBank.Clear();
                progress = 0;
                progressBar = 0;
                BankCount = 0;
                CellsCount = 0;
                iteratorRead = 0;
                // New lists rather than Clear, because the previous lists may already be
                // referenced by an earlier structure.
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
                    // Create Structure
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        // Ranges whose last cell is zero are skipped. Example: last cells [5, 0,
                        // 3] with first cells [0, 0, 2] give List_Banks [1, 3], List_CellsInBank
                        // [0, 5, 2, 3] and progress 8.
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i + 1);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;                           
                        }
                    }
                    // CellsCount starts one below the first cell, because each interface case adds
                    // one before the first read. A first cell of 0 is treated as 1: 0 stays 0 and
                    // becomes 1, while 4 becomes 3 and then 4.
                    if (List_CellsInBank.Count != default(int))
                    {
                        if(List_CellsInBank[0] == default(int))
                        {
                            CellsCount = List_CellsInBank[0];
                        }
                        else
                        {
                            CellsCount = List_CellsInBank[0] - 1;
                        }                       
                    }
                    
                    // Without any non-empty bank the empty structure is reported as finished right
                    // away, and _isOperationInProgress is cleared.
                    if (List_Banks.Count != default(int))
                    {
                        // Serial port errors go to OnCommunicationErrorRead, which retries; OR1
                        // errors go to OnCommunicationErrorOccured, which fails at once.
                        switch (SearchObject.Type)
                        {
                            case InterfaceType.SerialPort:
                                SearchObject.Initialize(MeterModel.MIC2510);
                                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorRead;
                                SearchObject.DataManager.StartCommunication();
                                // Counts the first cell toward the progress percentage before its
                                // request is sent.
                                progressBar++;
                                CellsCount = CellsCount + 1;
                                readCellsInBank();
                                break;
                            case InterfaceType.OR1:
                                SearchObject.Initialize(MeterModel.MIC2510);
                                ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                                ((OR1Manager)SearchObject.DataManager).StartCommunication();
                                ((OR1Manager)SearchObject.DataManager).DTR = false;
                                ((OR1Manager)SearchObject.DataManager).Timeout(2000);
                                progressBar++;
                                CellsCount = CellsCount + 1;
                                readCellsInBank();
                                break;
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
        /// Performs one step of the read chain: reports progress, then either requests the next
        /// cell of the current bank, moves to the next bank, or finishes. It is called by
        /// ReadStructure, by the reply handler and by the serial error handler.
        /// </summary>
        public void readCellsInBank()
        {
            // Example: progress 8 and progressBar 3 give 37.5, reported as 37. progress is above
            // zero here because only banks with a positive last cell are listed. Values at or
            // above 100 are clamped, since progressBar can outrun progress.
            float percent = (float)progressBar / (float)progress * 100f;
            if (percent < 100f)
            {
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)percent));
            }
            else
            {
                InvokeOperationProgress(this, new OperationProgressEventArgs(100));
            }

            // The last cell is inclusive, so a bank with range 2 to 3 gets requests for cells 2
            // and 3.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                MIC2501CommandBuilder builder = new MIC2501CommandBuilder();
                DataFrame command = builder.ReadSelectedCellFrame(List_Banks[BankCount], CellsCount);
                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                        // The reply handler is subscribed for each request and removes itself on
                        // the first reply, so each reply advances the chain once.
                        SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        isRepeating = false;
                        SearchObject.DataManager.Send(command);
                        break;
                    case InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        isRepeating = false;
                        ((OR1Manager)SearchObject.DataManager).Send(command);
                        break;
                    default:
                        break;
                }
                // Only one request is outstanding at a time; the reply handler makes the next
                // call.
                return;
            }

            // Moving to the next bank uses its first cell, again mapping 0 to 1; progressBar is
            // not advanced by the switch itself.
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
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                MIC2501CommandBuilder builder = new MIC2501CommandBuilder();
                DataFrame command = builder.ReadSelectedCellFrame(List_Banks[BankCount], CellsCount);
                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                        SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        isRepeating = false;
                        SearchObject.DataManager.Send(command);
                        break;
                    case InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        isRepeating = false;
                        ((OR1Manager)SearchObject.DataManager).Send(command);
                        break;
                    default:
                        break;
                }
                return;
            }

            // Every bank is read: stop the link and detach the reply and error handlers added for
            // this phase.
            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorRead;
                    break;
                case InterfaceType.OR1:
                    ((OR1Manager)SearchObject.DataManager).StopCommunication();
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                    ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    break;
                default:
                    break;
            }

            // All ten lists are added even when empty, so Structure index i always holds bank i +
            // 1.
            BanksAndCellsStructure structure = (BanksAndCellsStructure)_currentStructure;
            structure.Structure.Add(Result0);
            structure.Structure.Add(Result1);
            structure.Structure.Add(Result2);
            structure.Structure.Add(Result3);
            structure.Structure.Add(Result4);
            structure.Structure.Add(Result5);
            structure.Structure.Add(Result6);
            structure.Structure.Add(Result7);
            structure.Structure.Add(Result8);
            structure.Structure.Add(Result9);

            // Flags are cleared before the event, so a listener can start a new operation from
            // inside it.
            _isMarkedForAbort = false;
            _isOperationInProgress = false;
            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
        }
    


    #endregion

    #region Read Banks And Cells

        /// <summary>
        /// Handles one cell reply: stores it in the list for the current bank, then moves to the
        /// next cell.
        /// </summary>
        private void OnReadBanksAndCellsStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
            MIC2501Parser parser = new MIC2501Parser();
            // structType is set by RetrieveStructureConfig and ReadStructure; replies are stored
            // only when it is BANKSANDCELLS.
            if (structType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                BanksAndCellsConfig config = (BanksAndCellsConfig)_currentReadingConfig;
                // Bank numbers outside 1 to 10 parse to nothing and their replies are dropped.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(parser.ParseData(e.Data, config));
                        break;
                    case 2:
                        Result1.Add(parser.ParseData(e.Data, config));
                        break;
                    case 3:
                        Result2.Add(parser.ParseData(e.Data, config));
                        break;
                    case 4:
                        Result3.Add(parser.ParseData(e.Data, config));
                        break;
                    case 5:
                        Result4.Add(parser.ParseData(e.Data, config));
                        break;
                    case 6:
                        Result5.Add(parser.ParseData(e.Data, config));
                        break;
                    case 7:
                        Result6.Add(parser.ParseData(e.Data, config));
                        break;
                    case 8:
                        Result7.Add(parser.ParseData(e.Data, config));
                        break;
                    case 9:
                        Result8.Add(parser.ParseData(e.Data, config));
                        break;
                    case 10:
                        Result9.Add(parser.ParseData(e.Data, config));
                        break;
                    default:
                        break;
                }
            }

            // Leaves a 150 ms gap between a reply and the next request.
            Thread.Sleep(150);
            // A successful reply resets the retry budget, so retries count per cell.
            iteratorRead = 0;
            progressBar++;
            CellsCount++;
            readCellsInBank();
        }

        #endregion


        #region Read Structure Config
        // Config
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError($"Meter model:  {_model.ToString()}");
            structType = structureType;
            SearchObject.DataManager.Timeout(2000);
            if (!_isOperationInProgress)
            {
                _isOperationInProgress = true;
                // The config phase always starts again from bank 1 with an empty LastInBank.
                banks = 1;
                LastInBank.Clear();
                SearchObject.Initialize(MeterModel.MIC2510);

                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                            // On the serial port, config reading starts at once; on OR1 it only
                            // starts after the connect loop below reaches Connected.
                            SearchObject.DataManager.StartCommunication();
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorConfig;
                            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                            _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MIC2510);
                            ReadConfig();
                            break;
                        case InterfaceType.OR1:

                            _isOperationInProgress = true;

                            // Before connecting, sends a one-byte frame, then pulses Reset for 25
                            // ms and raises DTR.
                            DataFrame versionFrame = new DataFrame(new byte[] { 117 }, 0, 0);
                            ((OR1Manager)SearchObject.DataManager).StartCommunication();
                            ((OR1Manager)SearchObject.DataManager).Send(versionFrame);

                            ((OR1Manager)SearchObject.DataManager).Reset = true;
                            Thread.Sleep(25);

                            ((OR1Manager)SearchObject.DataManager).Reset = false;
                            ((OR1Manager)SearchObject.DataManager).DTR = true;

                            ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                            Thread.Sleep(20);
                            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                            _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MIC2510);

                            // Polls the OR1 status for up to 80 seconds, calling Connect again
                            // every 200 ms. InvalidPin or Locked is retried twice and reported as
                            // PinInvalid on the third time. Connected ends the loop and hands off
                            // to GetVersion, which goes on asynchronously.
                            int _invalidPinUsed = 0;
                            bool _OR1Finished = false;
                            // Despite its name, _minTime is the deadline of the connect loop.
                            DateTime _minTime = DateTime.Now.AddSeconds(80);
                            // The loop blocks the calling thread until it connects, fails or times
                            // out.
                            do
                            {
                                switch (((OR1Manager)SearchObject.DataManager).Status)
                                {
                                    case OR1Status.Connecting:
                                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                        Thread.Sleep(200);
                                        break;
                                    case OR1Status.Scanning:
                                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                        Thread.Sleep(200);
                                        break;
                                    case OR1Status.InvalidPin:
                                    case OR1Status.Locked:
                                        if (_invalidPinUsed < 2)
                                        {
                                            _invalidPinUsed++;
                                            ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                            Thread.Sleep(200);
                                        }
                                        else
                                        {
                                            _OR1Finished = true;
                                            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                        }
                                        break;
                                    case OR1Status.Connected:
                                        _OR1Finished = true;
                                        Thread.Sleep(500);
                                        GetVersion();
                                        break;
                                    default:
                                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                        Thread.Sleep(200);
                                        break;
                                }
                            }
                            while (!_OR1Finished && DateTime.Now < _minTime);

                            // A timeout is reported with the same PinInvalid error type as a
                            // rejected pin.
                            if (DateTime.Now > _minTime)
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
        /// Used for OR1 only: attaches the error and reply handlers, raises the timeout to 5000 ms,
        /// clears DTR and asks for the version with the MIC2510 builder.
        /// </summary>
        private void GetVersion()
        {
            Program_Log.LogError($"OR1 Enable:  {_model.ToString()}");
            ((OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;
            ((OR1Manager)SearchObject.DataManager).Timeout(5000);
            MIC2510CommandBuilder builder = new MIC2510CommandBuilder();
            DataFrame command = builder.VersionFrame();
            ((OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1Manager)SearchObject.DataManager).Send(command);
        }

        /// <summary>
        /// Takes the meter name from characters 0 to 7 and the software version from characters 10
        /// to 13 of the ASCII reply, then starts the config reads. Substring throws
        /// ArgumentOutOfRangeException when the reply is shorter than 14 characters.
        /// </summary>
        private void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "{OK}");
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
            string _version = Encoding.ASCII.GetString(e.Data);
            _basicInformation.MeterName = _version.Substring(0, 8);
            _basicInformation.SoftwareVersion = _version.Substring(10, 4);
            ReadConfig();
        }

        /// <summary>
        /// Sends the last-cell query for bank number banks. Progress is banks * 10, so bank 1 shows
        /// 10 and bank 10 shows 100. When banks has reached 11, nothing is sent.
        /// </summary>
        private void ReadConfig()
        {
            Program_Log.LogError("Read Config: Bank - " + banks.ToString());
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));
            if (banks < 11)
            {
                MIC2510CommandBuilder builder = new MIC2510CommandBuilder();
                DataFrame command = builder.LastSelectedCellIndex(banks);
                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                        SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                        this.isRepeating = false;
                        SearchObject.DataManager.Send(command);
                        break;
                    case InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                        this.isRepeating = false;
                        ((OR1Manager)SearchObject.DataManager).Send(command);
                        break;
                    default:
                        break;
                }
            }
        }



        /// <summary>
        /// Handles one config reply: keeps its first byte as that bank's last cell, then queries
        /// the next bank or finishes after bank 10.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {

            Program_Log.LogError(e.Data, "{OK}");
            if (SearchObject.Type == InterfaceType.SerialPort)
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            else
            {
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }

            // The counter moves forward only on a reply, so a retry after an error asks for the
            // same bank again.
            banks++;
            // A successful reply resets the config retry budget.
            iteratorConfig = 0;

            // A single byte, so a last cell index read this way lies between 0 and 255.
            LastInBank.Add(e.Data[0]);
            if (banks < 11)
            {              
                this.ReadConfig();
            }
            else
            {
                this._isOperationInProgress = false;

                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorConfig;
                        break;
                    case InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).StopCommunication();
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        break;
                    default:
                        break;
                }
                // Requires CellRanges to have at least as many entries as LastInBank, ten after a
                // full run; index i receives bank i + 1's value.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)this._currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }

                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(this._currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);
            }

        }

        #endregion

        #region WorkWithTransport

        /// <summary>
        /// OR1 errors are not retried; they end the operation as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Retries a failed config request on the serial port. isRepeating makes error events that
        /// arrive before the next send count once. After more than three failures, ConnectionLost
        /// is reported.
        /// </summary>
        private void OnCommunicationErrorConfig(object sender, FetcherCommunicationErrorEventArgs e)
        {
            lock (_syncRoot)
            {
                if (isRepeating)
                {
                    return;
                }
                isRepeating = true;
                iteratorConfig++;
                if (iteratorConfig > 3)
                {
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
                    return;
                }
                else
                {
                    SearchObject.DataManager.StopCommunication();
                    Thread.Sleep(30);
                    // Removes the reply handler first, because ReadConfig subscribes it again and
                    // would otherwise attach it twice.
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    SearchObject.DataManager.StartCommunication();
                    Thread.Sleep(30);
                    ReadConfig();
                }
            }
        }

        /// <summary>
        /// Retries a failed cell read on the serial port, allowing up to five retries per cell; a
        /// sixth error is reported as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorRead(object sender, FetcherCommunicationErrorEventArgs e)
        {
            lock (_syncRoot)
            {
                if (isRepeating)
                {
                    return;
                }
                iteratorRead++;
                if (iteratorRead > 5)
                {
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
                    return;
                }
                Program_Log.LogError("Error Cels: " + CellsCount.ToString());

                SearchObject.DataManager.StopCommunication();
                // Waits 1200 ms with the link stopped before reopening it.
                Thread.Sleep(1200);

                // The reply handler is removed because readCellsInBank subscribes it again. The
                // error handler is removed and re-added around StartCommunication.
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorRead;
                SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                SearchObject.DataManager.StartCommunication();
                Thread.Sleep(30);
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorRead;
                // CellsCount and progressBar are unchanged, so the same cell is requested again.
                readCellsInBank();
            }
        }

        /// <summary>
        /// Ends the current operation with an error event, detaching both reply handlers and the
        /// OR1 error handler and stopping the link.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                // The flag is cleared before the recursive call, so that call takes the else
                // branch and reports Aborted instead of the original type.
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                _isMarkedForAbort = false;

            }
        }
        #endregion

    }
}
