/*
 * Drives an MRP201 meter through two request/reply chains on SearchObject.DataManager: reading
 * each bank's last selected cell into a BanksAndCellsConfig, and reading the stored records of the
 * selected cells into a BanksAndCellsStructure. Each step subscribes a one-shot DataFrameReceived
 * handler, sends a frame from MRP201CommandBuilder, and the handler unsubscribes itself and calls
 * the next step, so one request is outstanding at a time. Over OR1 the config chain first wakes
 * and connects the meter with PIN retries and reads its version. Position, counters and partial
 * payload live in fields shared between calls, so each public entry point resets them first.
 * Communication errors and failed logins end in RaiseCommunicationError, which detaches the
 * handlers and raises an operation error.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace NorveLor.Meters
{
    /// <summary>
    /// RetrieveStructureConfig refuses to start while _isOperationInProgress is set; ReadStructure
    /// does not check it.
    /// </summary>
    internal class MRP201 : Meter
    {
        /// <summary>
        /// Config built by RetrieveStructureConfig; ReadConfig writes the polled last-cell indexes
        /// into its CellRanges before handing it out.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Only read and cleared in this class; when true, RaiseCommunicationError reports Aborted
        /// instead of the error it was given.
        /// </summary>
        private bool _isMarkedForAbort;
        /// <summary>
        /// Built from the config in ReadStructure; GetData appends the ten bank lists to it once
        /// every cell has been read.
        /// </summary>
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;

        /// <summary>
        /// Sets the model and the default PIN that the OR1 login passes to Connect.
        /// </summary>
        public MRP201()
        {

            _model = MeterModel.MRP201;
            _basicInformation.PinCode = "123";
        }

        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            // Only the banks-and-cells layout is handled; any other memory type is rejected before
            // any state is touched.
            if (config.MemoryType != MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                throw new OperationIsNotSupportedException();
            }

            // The fields persist across calls on the same instance, and the cell chain relies on
            // them starting at zero and empty.
            List_Banks.Clear();
            List_CellsInBank.Clear();
            progress = 0;
            BankCount = 0;
            CellsCount = 0;
            progressBar = 0;
            Meas = false;
            Cela = 0;
            data.Clear();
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

            _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
            // A bank is read only when its LastCellInBank is above zero: its index goes to
            // List_Banks, its first and last cell go to List_CellsInBank as a pair, and progress
            // adds its last cell. Example: ranges (0,0),(1,5),(3,8) give List_Banks [1,2],
            // List_CellsInBank [1,5,3,8] and progress 13.
            for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
            {
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                {
                    List_Banks.Add(i);
                    List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                    List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);

                    progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                }

                // CellsCount starts one below the first cell of the first read bank because
                // GetData increments before sending; a first cell of 0 stays 0, so reading starts
                // at cell 1. Example: first cell 3 gives CellsCount 2, and the first request asks
                // for cell 3.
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

            // With no bank to read, the empty structure is reported as finished at once without
            // opening communication.
            if (List_Banks.Count != 0)
            {

                // The OR1 path also drops DTR before the first request; both paths set a 3000
                // timeout and start the cell chain with GetData.
                if (SearchObject.Type == InterfaceType.OR1)
                {
                    _isOperationInProgress = true;
                    SearchObject.Initialize(MeterModel.MRP201);
                    ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                    ((OR1Manager)SearchObject.DataManager).StartCommunication();

                    ((OR1Manager)SearchObject.DataManager).DTR = false;
                    ((OR1Manager)SearchObject.DataManager).Timeout(3000);
                    GetData();
                    return;
                }

                _isOperationInProgress = true;
                SearchObject.Initialize(MeterModel.MRP201);
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                SearchObject.DataManager.StartCommunication();

                SearchObject.DataManager.Timeout(3000);
                GetData();
                return;
            }
            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
        }

        /// <summary>
        /// Indexes of the banks to read, in ascending order; BankCount points into this list.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat pairs: entry 2k is the first and entry 2k+1 the last cell of List_Banks[k].
        /// </summary>
        List<int> List_CellsInBank = new List<int>();

        /// <summary>
        /// Sum of LastCellInBank over the read banks, used as the denominator of the percent
        /// progress.
        /// </summary>
        int progress = 0;
        /// <summary>
        /// Position in List_Banks of the bank being read.
        /// </summary>
        int BankCount = 0;
        /// <summary>
        /// Cell number sent in the current request.
        /// </summary>
        int CellsCount = 0;
        /// <summary>
        /// Number of GetData calls so far, the numerator of the percent progress.
        /// </summary>
        int progressBar = 0;
        /// <summary>
        /// Set when the first part of the current cell holds data, which makes the handler fetch
        /// the remaining parts.
        /// </summary>
        private bool Meas = false;
        /// <summary>
        /// Part index 0 to 3 of the current cell, passed as the last argument of the data command.
        /// </summary>
        private int Cela = 0;
        /// <summary>
        /// Next bank to query for its last cell index in the config chain, counting 0 to 10.
        /// </summary>
        private int banks = 0;

        /// <summary>
        /// Payload of the current cell, each frame added without its last two bytes; parts
        /// accumulate until the cell is finished.
        /// </summary>
        private List<byte> data = new List<byte>();
        /// <summary>
        /// One list per bank 0 to 9, one entry per cell read; all ten are appended to the structure
        /// in bank order, so a list's position equals its bank number even for banks not read.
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
        /// Advances to the next cell and requests its first part, moving to the next bank once the
        /// current bank's last cell is passed; after the last bank it closes communication and
        /// reports the structure. Called once to start and then by the frame handler after each
        /// cell.
        /// </summary>
        private void GetData()
        {
            // Percent is computed before the counter moves. Example: progressBar 4 and progress 13
            // give 30.7, reported as 30.
            float p = ((float)progressBar / (float)progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)p));
            progressBar++;
            CellsCount++;

            // CellsCount was just incremented, so every cell up to and including the bank's last
            // cell is requested.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                MRP201CommandBuilder command = new MRP201CommandBuilder();
                DataFrame frame = command.GetData(List_Banks[BankCount], CellsCount, 0);
                // Subscribed per request; the handler unsubscribes itself on the first frame, so a
                // single subscription stays attached.
                SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                SearchObject.DataManager.Send(frame);
                return;
            }

            // Switching bank sets CellsCount directly to the new bank's first cell with no
            // increment, again mapping a first cell of 0 to cell 1.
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
                MRP201CommandBuilder command = new MRP201CommandBuilder();
                DataFrame frame = command.GetData(List_Banks[BankCount], CellsCount, 0);
                SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                SearchObject.DataManager.Send(frame);
                return;
            }

            // No cells left: detach both handlers so later frames or errors no longer reach this
            // meter.
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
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

        /// <summary>
        /// Last selected cell index of each bank, in bank order, as reported during config
        /// retrieval.
        /// </summary>
        List<int> LastInBank = new List<int>();

        /// <summary>
        /// Handles one part of the current cell. If any of the first 48 bytes of the first part is
        /// not 0xFF, parts 1 to 3 are requested in turn and the whole payload is parsed after part
        /// 3; otherwise an empty ResultSet is stored. Either way one entry per cell goes to the
        /// bank's list before GetData moves on.
        /// </summary>
        private void OnReadBanksAndCellsStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
            data.AddRange(e.Data);
            // If fewer than two bytes are held at this point, RemoveRange throws.
            data.RemoveRange(data.Count - 2, 2);

            // Only a first part reaches 132 bytes; later parts bring data to 264, 396 and 528, so
            // Meas keeps the value set here. A first part of another length leaves Meas false and
            // the cell is stored as empty.
            if (data.Count == 132)
            {
                for (int _i = 0; _i < 48; _i++)
                {
                    if (data[_i] != 255)
                    {
                        Meas = true;
                        break;
                    }
                }
            }

            if (Meas)
            {
                // Cela 3 means parts 0 to 3 have all arrived: part 0 sets Cela 1 and requests part
                // 1, and so on until the fourth frame arrives with Cela 3.
                if (Cela == 3)
                {
                    MRP201Parser mRP201Parser = new MRP201Parser();

                    // A bank number outside 0 to 9 matches no case, so nothing is stored for that
                    // cell.
                    switch (List_Banks[BankCount])
                    {
                        case 0:
                            Result0.Add(mRP201Parser.ParseData(data.ToArray()));
                            break;
                        case 1:
                            Result1.Add(mRP201Parser.ParseData(data.ToArray()));
                            break;
                        case 2:
                            Result2.Add(mRP201Parser.ParseData(data.ToArray()));
                            break;
                        case 3:
                            Result3.Add(mRP201Parser.ParseData(data.ToArray()));
                            break;
                        case 4:
                            Result4.Add(mRP201Parser.ParseData(data.ToArray()));
                            break;
                        case 5:
                            Result5.Add(mRP201Parser.ParseData(data.ToArray()));
                            break;
                        case 6:
                            Result6.Add(mRP201Parser.ParseData(data.ToArray()));
                            break;
                        case 7:
                            Result7.Add(mRP201Parser.ParseData(data.ToArray()));
                            break;
                        case 8:
                            Result8.Add(mRP201Parser.ParseData(data.ToArray()));
                            break;
                        case 9:
                            Result9.Add(mRP201Parser.ParseData(data.ToArray()));
                            break;
                    }
                    // Per-cell state is cleared so the next cell's first part is judged afresh.
                    Meas = false;
                    Cela = 0;
                    data.Clear();
                    GetData();
                    return;
                }
                else
                {
                    // Requests the next part of the same cell, re-subscribing because the handler
                    // removed itself above.
                    Cela++;
                    SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                    MRP201CommandBuilder command = new MRP201CommandBuilder();
                    DataFrame frame = command.GetData(List_Banks[BankCount], CellsCount, Cela);
                    SearchObject.DataManager.Send(frame);
                }
            }
            else
            {
                // Empty cell, or first part of an unexpected length: a blank ResultSet keeps one
                // entry per cell in the bank list.
                switch (List_Banks[BankCount])
                {
                    case 0:
                        Result0.Add(new ResultSet());

                        break;
                    case 1:
                        Result1.Add(new ResultSet());

                        break;
                    case 2:
                        Result2.Add(new ResultSet());

                        break;
                    case 3:
                        Result3.Add(new ResultSet());

                        break;
                    case 4:
                        Result4.Add(new ResultSet());

                        break;
                    case 5:
                        Result5.Add(new ResultSet());

                        break;
                    case 6:
                        Result6.Add(new ResultSet());

                        break;
                    case 7:
                        Result7.Add(new ResultSet());

                        break;
                    case 8:
                        Result8.Add(new ResultSet());

                        break;
                    case 9:
                        Result9.Add(new ResultSet());

                        break;
                }
                Meas = false;
                data.Clear();
                GetData();

            }
        }

        /// <summary>
        /// Over OR1 it wakes and connects the meter and reads its version first, blocking the
        /// calling thread in a polling loop for up to 80 seconds; other interfaces go straight to
        /// ReadConfig. The result arrives through InvokeConfigRetrievingFinished or an operation
        /// error.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());


            structType = structureType;

            if (_isOperationInProgress)
            {
                throw new OperationIsNotSupportedException();
            }

            // Other memory types return without raising any event.
            if (structureType != MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                return;
            }

            // Resets the config-chain counter and the collected indexes for this run.
            banks = 0;
            LastInBank.Clear();

            if (SearchObject.Type == InterfaceType.OR1)
            {
                _isOperationInProgress = true;

                // Wake sequence: a single-byte frame, a 25 ms pulse on Reset, then DTR high and a
                // first Connect with serial number and PIN.
                DataFrame frame = new DataFrame(new byte[] { 0x75 }, 0, 0);
                ((OR1Manager)SearchObject.DataManager).StartCommunication();
                ((OR1Manager)SearchObject.DataManager).Send(frame);
                ((OR1Manager)SearchObject.DataManager).Reset = true;
                Thread.Sleep(25);
                ((OR1Manager)SearchObject.DataManager).Reset = false;
                ((OR1Manager)SearchObject.DataManager).DTR = true;

                ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                Thread.Sleep(20);

                InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MRP201);

                // pinRetreived allows two further Connect attempts after InvalidPin or Locked
                // before PinInvalid is raised.
                int pinRetreived = 0;
                bool _isCompleted = false;

                DateTime LogginTimeout = DateTime.Now.AddSeconds(80);
                // Statuses other than Connected, InvalidPin and Locked retry Connect every 200 ms.
                // Connected ends the loop after GetVersion has sent the version request.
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
                        case OR1Manager.OR1Status.Connected:
                            _isCompleted = true;
                            Thread.Sleep(500);
                            GetVersion();

                            break;
                        case OR1Manager.OR1Status.InvalidPin:
                        case OR1Manager.OR1Status.Locked:
                            // Example: the first and second InvalidPin or Locked readings raise
                            // pinRetreived to 1 and 2 and retry; the third raises PinInvalid.
                            if (pinRetreived < 2)
                            {
                                pinRetreived++;
                                ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                Thread.Sleep(200);
                            }
                            else
                            {
                                _isCompleted = true;
                                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);

                            }
                            break;
                        default:

                            ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);

                            Thread.Sleep(200);
                            break;
                    }
                    if (_isCompleted)
                        break;

                } while (DateTime.Now < LogginTimeout);
                // The loop ran out of time without completing, which is also reported as
                // PinInvalid.
                if (DateTime.Now > LogginTimeout)
                {
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                    return;
                }


            }
            else
            {
                // No connect or version step here: fresh config, error subscription and straight
                // into the ten-bank query.
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MRP201);

                SearchObject.DataManager.StartCommunication();
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

                ReadConfig();
            }
        }
        /// <summary>
        /// Sends the version request over OR1 with a 4000 timeout and DTR low; ReceivedEnableMeter
        /// handles the reply and continues with ReadConfig.
        /// </summary>
        void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + _model.ToString());

            ((OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;

            MRP201CommandBuilder command = new MRP201CommandBuilder();
            DataFrame frame = command.VersionFrame();

            ((OR1Manager)SearchObject.DataManager).Timeout(4000);
            ((OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1Manager)SearchObject.DataManager).Send(frame);
        }

        /// <summary>
        /// Takes the meter name from the first 7 ASCII characters and the software version from the
        /// 4 characters starting at index 10; a reply shorter than 14 characters makes Substring
        /// throw. Then starts the per-bank config queries.
        /// </summary>
        private void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
            string st = Encoding.ASCII.GetString(e.Data);

            _basicInformation.MeterName = st.Substring(0, 7);
            _basicInformation.SoftwareVersion = st.Substring(2 + 8, 4);

            ReadConfig();
        }
        /// <summary>
        /// Queries bank number banks while it is below 10, one request per call;
        /// OnRetrieveStructureConfigDataFrameReceived advances banks and calls back here. Progress
        /// is banks times 10: 0 to 90 during the queries, 100 when finishing.
        /// </summary>
        private void ReadConfig()
        {
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));


            if (banks < 10)
            {
                Program_Log.LogError("Read Config: Bank - " + banks.ToString());
                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;

                MRP201CommandBuilder command = new MRP201CommandBuilder();
                DataFrame frame = command.LastSelectedCellIndex(banks);
                SearchObject.DataManager.Send(frame);

                return;
            }

            {
                // All ten banks answered: close communication and copy LastInBank into the
                // config's cell ranges by index before raising the finished event.
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }
                ConfigRetrievedEventArgs eventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, eventArgs);
            }
        }
        /// <summary>
        /// The first byte of the reply is taken as the bank's last selected cell; a 50 ms pause
        /// precedes the next query.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            banks++;
            LastInBank.Add(e.Data[0]);
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            Thread.Sleep(50);
            ReadConfig();
        }

        /// <summary>
        /// Any transport error during either chain is reported as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// If an abort is pending, the call repeats itself with Aborted. Because _isMarkedForAbort
        /// is cleared first, that repeat runs the cleanup in the else branch.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
            }
            else
            {
                // Removes every frame handler this class uses, so whichever chain was running
                // stops receiving frames; OR1 also drops its error handler and disconnects.
                if (SearchObject.Type == InterfaceType.OR1)
                {
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
                    ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    ((OR1Manager)SearchObject.DataManager).Disconnect();
                    ((OR1Manager)SearchObject.DataManager).StopCommunication();
                }
                else
                {
                    SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    SearchObject.DataManager.DataFrameReceived -= ReceivedEnableMeter;
                    SearchObject.DataManager.StopCommunication();
                }
                // Cleared before InvokeOperationError, so RetrieveStructureConfig called from the
                // error event is not rejected.
                _isOperationInProgress = false;
                InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                _isMarkedForAbort = false;
            }
        }



    }
}
