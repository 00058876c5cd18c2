/*
 * Reads the bank-and-cell memory of an MIC5005 meter over a serial, Bluetooth or OR1 link, one
 * request frame at a time. RetrieveStructureConfig builds a BanksAndCellsConfig: ReadConfig and
 * OnRetrieveStructureConfigDataFrameReceived call each other once per bank, 1 to 10, and collect
 * the last cell index of each bank. ReadStructure takes such a config and drives readCellsInBank
 * and OnReadBanksAndCellsStructureDataFrameReceived in the same way, once per cell, filling one
 * result list per bank number. Each step subscribes its handler, sends one frame, and the handler
 * unsubscribes before it starts the next step, so only one request is in flight.
 * _isOperationInProgress keeps the two operations from overlapping, and RaiseCommunicationError
 * detaches the handlers and stops the link on failure.
 */
using System;
using System.Collections.Generic;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System.Threading;
using System.Windows.Forms;
using NorveLor.CommunicationHandlers;
using System.Management;
using System.Text;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Runtime.Remoting.Messaging;
using NorveLor.Meters.Exceptions;

namespace NorveLor.Meters
{
    class MIC5005 : Meter
    {
        /// <summary>
        /// In ReadStructure this is the caller's config. In RetrieveStructureConfig it is a new
        /// BanksAndCellsConfig whose CellRanges receive the LastCellInBank values once all ten
        /// banks have replied.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        private bool _isMarkedForAbort;

        /// <summary>
        /// Built in ReadStructure, it receives the ten per-bank result lists when readCellsInBank
        /// runs past the last selected bank.
        /// </summary>
        private MemoryStructure _currentStructure;
        private int _lastAvailableBank;
        // MB31804 setup the available banks and cells
        MemoryStructure.MemoryType structType;
        /// <summary>
        /// Position in List_Banks, not a bank number. It also selects the first and last cell of
        /// the current bank, at List_CellsInBank[2*BankCount] and [2*BankCount+1].
        /// </summary>
        int BankCount;
        /// <summary>
        /// The cell number most recently requested. readCellsInBank increments it before comparing
        /// and sending, so for the first bank it starts one below the first cell to read.
        /// </summary>
        int CellsCount;
        int count;
        /// <summary>
        /// Sum of LastCellInBank over the selected banks, used as the denominator of the progress
        /// percentage.
        /// </summary>
        int progress;
        /// <summary>
        /// Counts calls to readCellsInBank in the current read, which is the numerator of the
        /// progress percentage.
        /// </summary>
        int progressBar;
        /// <summary>
        /// 1-based bank numbers whose range has LastCellInBank greater than zero, in CellRanges
        /// order.
        /// </summary>
        private readonly List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat first/last cell pairs, one pair per List_Banks entry. For example, banks 1 and 3
        /// with ranges (1,5) and (0,2) give List_Banks [1,3] and List_CellsInBank [1,5,0,2].
        /// </summary>
        private readonly List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// Bytes gathered from successive frames of one reply until a complete length is reached;
        /// cleared after each handled reply.
        /// </summary>
        private readonly List<byte> Data = new List<byte>();
        /// <summary>
        /// Result0 through Result9 hold the parsed cells of bank numbers 1 through 10, in the order
        /// the cells were read.
        /// </summary>
        private readonly List<ResultSet> Result0 = new List<ResultSet>();
        private readonly List<ResultSet> Result1 = new List<ResultSet>();
        private readonly List<ResultSet> Result2 = new List<ResultSet>();
        private readonly List<ResultSet> Result3 = new List<ResultSet>();
        private readonly List<ResultSet> Result4 = new List<ResultSet>();
        private readonly List<ResultSet> Result5 = new List<ResultSet>();
        private readonly List<ResultSet> Result6 = new List<ResultSet>();
        private readonly List<ResultSet> Result7 = new List<ResultSet>();
        private readonly List<ResultSet> Result8 = new List<ResultSet>();
        private readonly List<ResultSet> Result9 = new List<ResultSet>();

        /// <summary>
        /// Next bank number to query during config retrieval; it runs from 1 and stops the loop
        /// once it reaches 11.
        /// </summary>
        int banks = 1;
        /// <summary>
        /// First reply byte for each queried bank, in bank order, so index 0 belongs to bank 1.
        /// </summary>
        private readonly List<int> LastInBank = new List<int>();


        /// <summary>
        /// Sets the model and the default pin code that the OR1 path passes to Connect.
        /// </summary>
        public MIC5005()
        {
            _model = MeterModel.MIC5005;
            _basicInformation.PinCode = "123";
        }

        /// <summary>
        /// Probeer die struktuur te laat haal
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            // A second call while any operation is running returns without doing anything. Every
            // finishing or failing path below clears the flag again.
            if (_isOperationInProgress)
                return;
            else
                _isOperationInProgress = true; ;

            _currentReadingConfig = config;

            // Only BANKSANDCELLS is supported; any other type clears the flag and throws.
            if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);

                // These lists are fields reused across reads, so results from an earlier read are
                // cleared before a new one starts.
                List_Banks.Clear();
                List_CellsInBank.Clear();
                Data.Clear();
                Result0.Clear(); Result1.Clear(); Result2.Clear(); Result3.Clear(); Result4.Clear();
                Result5.Clear(); Result6.Clear(); Result7.Clear(); Result8.Clear(); Result9.Clear();
                BankCount = 0;
                CellsCount = 0;
                progress = 0;
                progressBar = 0;

                // Stel lys van banke saam.
                for (var i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    var x = ((BanksAndCellsConfig)config).CellRanges[i];
                    // Ranges with LastCellInBank zero are skipped. The bank number is i+1 because
                    // range index 0 is bank 1.
                    if ((x.LastCellInBank > 0))
                    {
                        List_Banks.Add(i + 1);
                        List_CellsInBank.Add(x.FirstCellInBank);
                        List_CellsInBank.Add(x.LastCellInBank);
                        progress += x.LastCellInBank;
                    }
                }
                // Sets CellsCount one below the first cell, because readCellsInBank increments
                // before sending. A first cell of 3 gives 2, so cell 3 is requested. A first cell
                // of 0 gives 0, so the first request is for cell 1.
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
                // When no bank has cells, the read finishes at once with an empty structure and no
                // link is opened.
                if (List_Banks.Count != 0)
                {
                    // Both link kinds start communication, hook the error handler and then call
                    // readCellsInBank. OR1 also drops DTR and sets a 2000 timeout. Other interface
                    // types finish with the empty structure instead of throwing.
                    switch (SearchObject.Type)
                    {
                        case Meter.InterfaceType.SerialPort:
                        case Meter.InterfaceType.Bluetooth:

                            SearchObject.Initialize(MeterModel.MIC5005);
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            SearchObject.DataManager.StartCommunication();

                            // Only the first request is sent from here; every later one is started
                            // by the frame handler.
                            readCellsInBank();

                            break;

                        case Meter.InterfaceType.OR1:

                            SearchObject.Initialize(MeterModel.MIC5005);

                            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                            ((OR1Manager)SearchObject.DataManager).StartCommunication();
                            ((OR1Manager)SearchObject.DataManager).DTR = false;
                            ((OR1Manager)SearchObject.DataManager).Timeout(2000);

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

        /// <summary>
        /// Runs one step of the cell read. It requests the next cell of the current bank, moves to
        /// the next selected bank, or, after the last bank, stops the link and reports the finished
        /// structure. It is called once by ReadStructure and then once per handled reply.
        /// </summary>
        void readCellsInBank()
        {
            // The percentage is computed before progressBar is incremented, so the first report is
            // 0. For example, progress 10 and progressBar 3 report 30.
            float percent = ((float)progressBar / (float)progress) * 100;

            InvokeOperationProgress(this, new OperationProgressEventArgs((int)percent));
            progressBar++;

            CellsCount += 1;
            // Compares against the last cell of the current bank, the second value of its pair.
            if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());

                // ReadData takes the bank number from List_Banks, not the BankCount position.
                var cb = new MIC5005CommandBuilder();
                var message = cb.ReadData(List_Banks[BankCount], CellsCount);

                switch (SearchObject.Type)
                {
                    case Meter.InterfaceType.SerialPort:
                    case Meter.InterfaceType.Bluetooth:

                        // The handler is subscribed for each request and removes itself once a
                        // full reply arrives, so only one subscription is active at a time.
                        SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        SearchObject.DataManager.Send(message);
                        break;

                    case Meter.InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).Send(message);
                        break;
                }
            }
            else if (BankCount + 1 < List_Banks.Count)
            {
                //MB31804 SW fout met uitklok van meters - aanpassing 
                BankCount++;

                // Here CellsCount is set to the first cell itself, not one below it, because this
                // branch sends at once without incrementing. A first cell of 0 becomes 1. For a
                // range (4,6) cell 4 is sent, and the next call increments to 5.
                if (List_CellsInBank[BankCount * 2] == 0)
                {
                    CellsCount = List_CellsInBank[BankCount * 2] + 1;
                }
                else
                {
                    CellsCount = List_CellsInBank[BankCount * 2];
                }
                //Einde-MB31804 SW fout met uitklok van meters - aanpassing 

                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());

                var cb = new MIC5005CommandBuilder();
                var message = cb.ReadData(List_Banks[BankCount], CellsCount);

                switch (SearchObject.Type)
                {
                    case Meter.InterfaceType.SerialPort:
                    case Meter.InterfaceType.Bluetooth:

                        SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        SearchObject.DataManager.Send(message);
                        break;

                    case Meter.InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).Send(message);
                        break;
                }
            }
            else
            {
                // No more banks remain, so the link is stopped and both handlers are detached
                // before the results are published.
                switch (SearchObject.Type)
                {
                    case Meter.InterfaceType.SerialPort:
                    case Meter.InterfaceType.Bluetooth:
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                        break;

                    case Meter.InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).StopCommunication();
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        break;
                } 
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(new List<ResultSet>(Result0));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(new List<ResultSet>(Result1));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(new List<ResultSet>(Result2));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(new List<ResultSet>(Result3));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(new List<ResultSet>(Result4));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(new List<ResultSet>(Result5));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(new List<ResultSet>(Result6));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(new List<ResultSet>(Result7));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(new List<ResultSet>(Result8));
                ((BanksAndCellsStructure)_currentStructure).Structure.Add(new List<ResultSet>(Result9));

                // By this point the structure holds ten list copies, one per bank number 1 to 10,
                // including empty ones for skipped banks. The copies keep the next ReadStructure's
                // Clear calls from emptying them.
                _isMarkedForAbort = false;
                _isOperationInProgress = false;
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }
        }

        /// <summary>
        /// Response van cell se geheue
        /// </summary>
        private void OnReadBanksAndCellsStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            // Frames are appended until Data reaches a length the code recognises. Other lengths
            // leave everything as it is and wait for more frames.
            Data.AddRange(e.Data);
            // 126 is the reply length given to the ReadData frame. A reply whose first byte is not
            // 255 is parsed as cell data.
            if (Data.Count == 126 && Data[0] != 255)
            {
                Program_Log.LogError(e.Data, "");
                var p = new MIC5005Parser();
                if (SearchObject.Type == Meter.InterfaceType.OR1)
                {
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                }
                else
                {
                    SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                }
                // Bank numbers 1 to 10 map to Result0 to Result9. Any other bank number stores
                // nothing, but the read still moves on.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(p.ParseData(Data.ToArray()));
                        break;
                    case 2:
                        Result1.Add(p.ParseData(Data.ToArray()));
                        break;
                    case 3:
                        Result2.Add(p.ParseData(Data.ToArray()));
                        break;
                    case 4:
                        Result3.Add(p.ParseData(Data.ToArray()));
                        break;
                    case 5:
                        Result4.Add(p.ParseData(Data.ToArray()));
                        break;
                    case 6:
                        Result5.Add(p.ParseData(Data.ToArray()));
                        break;
                    case 7:
                        Result6.Add(p.ParseData(Data.ToArray()));
                        break;
                    case 8:
                        Result7.Add(p.ParseData(Data.ToArray()));
                        break;
                    case 9:
                        Result8.Add(p.ParseData(Data.ToArray()));
                        break;
                    case 10:
                        Result9.Add(p.ParseData(Data.ToArray()));
                        break;
                }
                // Data must be emptied before the next request, or the next reply's length checks
                // would count leftover bytes.
                Data.Clear();
                readCellsInBank();
            }
                
            else if (Data.Count == 5292 || ((Data.Count == 126) && (Data[0] == 0xFF && Data[1] == 0xFF & Data[4] == 0xFF)))
            {
                // Reached when 5292 bytes have gathered, or when a 126-byte reply starts with 0xFF
                // at bytes 0, 1 and 4. The cell still gets an empty ResultSet, so each bank list
                // keeps one entry per requested cell.
                Program_Log.LogError(e.Data, "");

                if (SearchObject.Type == Meter.InterfaceType.OR1)
                {
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                }
                else
                {
                    SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                }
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
                Data.Clear();
                readCellsInBank();
            }
        }


        /// <summary>
        /// Reads the last selected cell index of banks 1 to 10 and reports a filled
        /// BanksAndCellsConfig through InvokeConfigRetrievingFinished. The OR1 path first connects
        /// and reads the meter version.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            if (_isOperationInProgress)
                return;
            else
                _isOperationInProgress = true; 

            // Resets the bank loop so a repeated retrieval starts again at bank 1.
            banks = 1;
            LastInBank.Clear();

            SearchObject.Initialize(MeterModel.MIC5005);

            if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                // Serial and Bluetooth go straight to ReadConfig. OR1 sends a one-byte frame,
                // pulses Reset for 25 ms, raises DTR and calls Connect. It then polls the link
                // status before reading anything.
                switch (SearchObject.Type)
                {
                    case Meter.InterfaceType.SerialPort:
                    case Meter.InterfaceType.Bluetooth:

                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MIC5005);

                        ReadConfig();
                        break;

                    case Meter.InterfaceType.OR1:
                        _isOperationInProgress = true;
                        var wakeFrame = new DataFrame(new byte[1] { (byte)'u' }, 0, 0);
                        ((OR1Manager)SearchObject.DataManager).StartCommunication();
                        ((OR1Manager)SearchObject.DataManager).Send(wakeFrame);
                        ((OR1Manager)SearchObject.DataManager).Reset = true;
                        Thread.Sleep(25);
                        ((OR1Manager)SearchObject.DataManager).Reset = false;
                        ((OR1Manager)SearchObject.DataManager).DTR = true;
                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                        Thread.Sleep(20);

                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MIC2510);
                        // Ends the polling loop on a successful connect or when pin retries run
                        // out.
                        bool connected = false;
                        int retries = 0;
                        // The status polling below blocks the calling thread for up to 80 seconds.
                        var timeout = DateTime.Now.AddSeconds(80);
                        do
                        {
                            // Connecting, Scanning and any other status re-send Connect and wait
                            // 200 ms. InvalidPin and Locked do the same only twice. Connected
                            // waits 500 ms and then starts GetVersion, which leads on to
                            // ReadConfig.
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
                                    // With retries at 0 and then 1, Connect is tried again. The
                                    // third InvalidPin or Locked status stops the loop and reports
                                    // PinInvalid.
                                    if (retries < 2)
                                    {
                                        retries++;
                                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                        Thread.Sleep(200);
                                    }
                                    else
                                    {
                                        connected = true;
                                        RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                    }
                                    break;

                                case OR1Manager.OR1Status.Connected:
                                    connected = true;
                                    Thread.Sleep(500);
                                    GetVersion();
                                    break;

                                default: //Idle
                                    ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                    Thread.Sleep(200);
                                    break;

                            }
                        } while (!connected && DateTime.Now < timeout);
                        // A timed-out connection is also reported as PinInvalid.
                        if (DateTime.Now > timeout)
                            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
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

        /// <summary>
        /// Used only on OR1 after connecting. It hooks ReceivedEnableMeter and sends a version
        /// request with a 5000 timeout and DTR low.
        /// </summary>
        private void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + _model.ToString());
            ((OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;
            MIC2510CommandBuilder cb = new MIC2510CommandBuilder();
            var message = cb.VersionFrame();
            ((OR1Manager)SearchObject.DataManager).Timeout(5000);
            ((OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1Manager)SearchObject.DataManager).Send(message);
        }

        /// <summary>
        /// The reply is read as ASCII: characters 0 to 7 become the meter name and 10 to 13 the
        /// software version. A reply shorter than 14 characters makes Substring throw.
        /// </summary>
        private void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;

            string val = Encoding.ASCII.GetString(e.Data);
            _basicInformation.MeterName = val.Substring(0, 8);
            _basicInformation.SoftwareVersion = val.Substring(10, 4);
            // The config bank loop begins only after the version reply has been handled.
            ReadConfig();
        }

        /// <summary>
        /// Sends the request for the current bank and reports banks*10 percent, so bank 1 reports
        /// 10 and bank 10 reports 100. When banks is 11 or more it sends nothing.
        /// </summary>
        private void ReadConfig()
        {
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));
            Program_Log.LogError("Read Config: Bank - " + banks.ToString());

            if (banks < 11)
            {
                var cb = new MIC5005CommandBuilder();
                var message = cb.LastSelectedCellIndex(banks);
                switch (SearchObject.Type)
                {
                    case Meter.InterfaceType.SerialPort:
                    case Meter.InterfaceType.Bluetooth:

                        SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                        SearchObject.DataManager.Timeout(2000);
                        SearchObject.DataManager.Send(message);
                        break;

                    case Meter.InterfaceType.OR1:
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).Timeout(2000);
                        ((OR1Manager)SearchObject.DataManager).Send(message);
                        break;
                }
            }
        }

        /// <summary>
        /// Onvang gereedskap strukture konfigurasie.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            // Each reply is treated as complete in one frame, and its first byte is stored as that
            // bank's last cell index.
            Program_Log.LogError(e.Data, "");

            if (SearchObject.Type == Meter.InterfaceType.OR1)
            {
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            // Incremented before the check, so after bank 10's reply banks is 11 and the loop
            // ends.
            banks += 1;

            LastInBank.Add(e.Data[0]);
            if (banks < 11)
            {
                ReadConfig();
            }
            else
            {

                // All ten banks have replied, so the link is closed before the config is
                // published.
                _isOperationInProgress = false;
                ConfigRetrievedEventArgs args;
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
                // LastInBank[i] goes to CellRanges[i], so bank 1's value lands at index 0.
                // CellRanges needs at least as many entries as LastInBank, or the indexer throws.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }

                args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);
            }
        }

        /// <summary>
        /// Any error raised by the data manager is reported as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Detaches both frame handlers and the error handler, stops the link, clears the busy flag
        /// and raises InvokeOperationError.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // When an abort was requested, the flag is cleared and the method calls itself with
            // Aborted. That second call takes the cleanup branch, so the error is reported only
            // once, as Aborted.
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.StopCommunication();

                _isOperationInProgress = false;
                InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                _isMarkedForAbort = false;
            }
        }
    }
}
