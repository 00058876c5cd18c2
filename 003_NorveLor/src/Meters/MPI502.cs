/*
 * Reads an MPI502 meter's banks-and-cells memory through a data manager that is either an OR1 link
 * or another interface, and advances step by step on reply events. RetrieveStructureConfig
 * connects first; on OR1 it polls the link status and asks for the meter version. ReadConfig and
 * its reply handler then ask each of ten banks in turn for its last cell index and publish a
 * BanksAndCellsConfig. ReadStructure takes such a config and lists the banks with a nonzero last
 * cell; GetData and OnRetrieveDataFrameReceived then request, parse and store one cell at a time,
 * each reply triggering the next request. Both operations share the _isOperationInProgress flag,
 * the subscribed handlers and counters kept in fields, and each ends by raising a finished event
 * or, through RaiseCommunicationError, an error event.
 */
using System;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.Meters.Exceptions;

namespace NorveLor.Meters
{
    /// <summary>
    /// Runs one operation at a time: each public entry point checks _isOperationInProgress, and
    /// only the finishing paths and RaiseCommunicationError clear it again.
    /// </summary>
    class MPI502 : Meter
    {
        /// <summary>
        /// Sets the model and a fixed default pin code, which every OR1 Connect call sends along
        /// with the serial number.
        /// </summary>
        public MPI502()
        {
            this._model = MeterModel.MPI502;
            this._basicInformation.PinCode = "123";
        }

        /// <summary>
        /// Does nothing while another operation is running, and throws
        /// OperationIsNotSupportedException for any memory type other than BANKSANDCELLS. A bank is
        /// read only if its range has LastCellInBank above zero, so banks the config step reported
        /// as 0 are skipped. If no bank qualifies, the finished event is raised at once with the
        /// empty structure.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + this._model.ToString());
            if (!_isOperationInProgress)
            {
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // Every counter, buffer and result list from an earlier read is reset here,
                    // because GetData and the reply handler continue from whatever these fields
                    // hold.
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    List_Banks.Clear();
                    List_CellsInBank.Clear();
                    data.Clear();
                    progress = 0;
                    BankCount = 0;
                    CellsCount = 0;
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
                    // Builds two parallel lists: List_Banks holds the bank numbers to read, and
                    // List_CellsInBank holds a first and last cell pair for each such bank, so the
                    // k-th selected bank's pair sits at indexes 2k and 2k+1. Example: bank 0 with
                    // last cell 0 and bank 3 with cells 2..8 give List_Banks [3] and
                    // List_CellsInBank [2, 8].
                    for(int i =0; i<((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i); // bank
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            // progress sums the last cell numbers of the selected banks, not their
                            // cell counts, and serves as the 100% mark for GetData's percentage.
                            // Example: last cells 8 and 12 give progress 20.
                            progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        }
                        
                        // CellsCount is seeded one below the first cell of the first selected
                        // bank, because GetData increments it before sending. A first cell of 0
                        // leaves CellsCount at 0, so reading starts at cell 1. Example: first cell
                        // 2 gives CellsCount 1, and the first request is for cell 2.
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
                   
                   // Both branches open the link with a 3000 timeout before the first GetData; the
                   // OR1 branch also sets DTR false, as GetVersion does before it sends.
                   if (List_Banks.Count != 0)
                    {
                        if (SearchObject.Type == Meter.InterfaceType.OR1)
                        {
                            this._isOperationInProgress = true;
                            this.SearchObject.Initialize(MeterModel.MPI502);
                            ((OR1Manager)(SearchObject.DataManager)).CommunicationErrorOccured += this.OnCommunicationErrorOccured;
                            ((OR1Manager)(SearchObject.DataManager)).StartCommunication();
                            ((OR1Manager)(SearchObject.DataManager)).DTR = false;
                            ((OR1Manager)(SearchObject.DataManager)).Timeout(3000);
                            this.GetData();
                        }
                        else 
                        {
                            this._isOperationInProgress = true;
                            this.SearchObject.Initialize(MeterModel.MPI502);
                            SearchObject.DataManager.CommunicationErrorOccured += this.OnCommunicationErrorOccured;
                            SearchObject.DataManager.StartCommunication();                           
                            SearchObject.DataManager.Timeout(3000);
                            this.GetData();
                        }
                    }
                   else
                    {
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(this._currentStructure));
                    }
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
        }
        /// <summary>
        /// Becomes true on the first GetData and is cleared only by RetrieveStructureConfig. On
        /// OR1, OnCommunicationErrorOccured recovers in place when it is true and reports
        /// ConnectionLost when it is false.
        /// </summary>
        private bool isReadBank;
        /// <summary>
        /// Each call advances one step. It moves CellsCount to the next cell and requests it, or
        /// switches to the next selected bank once the current bank's last cell is passed, or,
        /// after the last bank, closes the link and publishes the structure. ReadStructure calls it
        /// once, and OnRetrieveDataFrameReceived calls it once per completed cell, so only one
        /// request is outstanding at a time.
        /// </summary>
        private void GetData() 
        {
            if (!isReadBank)
            {
                isReadBank = true;
            }
            // progressBar counts calls, including a final call that sends nothing, and the <=
            // check keeps the reported value from passing 100%. Example: progressBar 5 with
            // progress 20 reports 25%.
            progressBar++;
            if (progressBar <= progress)
            {
                // Both operands are floats, so the fraction survives the division before it is
                // scaled to a percentage and truncated to int.
                float OperationPercentage = ((float)((progressBar) / (float)progress)) * 100.0f;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)OperationPercentage));
            }
            CellsCount = CellsCount + 1;
           
            // List_CellsInBank[BankCount*2+1] is the current bank's last cell; while CellsCount
            // has not passed it, the next cell of the same bank is requested.
            if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                // The data handler is attached before each send so the reply is caught.
                // OnRetrieveDataFrameReceived detaches it once the cell is complete, which keeps
                // one subscription per outstanding cell.
                if (SearchObject.Type == Meter.InterfaceType.OR1)
                {
                    ((OR1Manager)(SearchObject.DataManager)).DataFrameReceived += this.OnRetrieveDataFrameReceived;
                }
                else
                {
                    SearchObject.DataManager.DataFrameReceived += this.OnRetrieveDataFrameReceived;
                }

                MPI502CommandBuilder Commands = new MPI502CommandBuilder();
                // The third argument selects the part of the cell: 0 here for the first part, and
                // 1 in OnRetrieveDataFrameReceived for the second.
                DataFrame frame = Commands.GetData(List_Banks[BankCount], CellsCount, 0);
                SearchObject.DataManager.Send(frame);

            }
            else
            {
                // On a bank switch, CellsCount is set straight to the next bank's first cell, or
                // to 1 when that first cell is 0. Nothing is subtracted, unlike in ReadStructure,
                // because this path sends without incrementing first. Communication is started
                // again before the request.
                if ((BankCount + 1) < List_Banks.Count)
                {
                    BankCount = BankCount + 1;
                    if (List_CellsInBank[BankCount * 2] == 0)
                    {
                        CellsCount = List_CellsInBank[(BankCount*2)] + 1;
                    }
                    else 
                    {
                        CellsCount = List_CellsInBank[BankCount * 2];
                    }
                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                    
                    if (SearchObject.Type == Meter.InterfaceType.OR1)
                    {
                        ((OR1Manager)(SearchObject.DataManager)).StartCommunication();
                        ((OR1Manager)(SearchObject.DataManager)).DataFrameReceived += this.OnRetrieveDataFrameReceived;
                    }
                    else
                    {
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.DataFrameReceived += this.OnRetrieveDataFrameReceived;
                    }

                    MPI502CommandBuilder Commands = new MPI502CommandBuilder();
                    DataFrame frame = Commands.GetData(List_Banks[BankCount], CellsCount, 0);
                    SearchObject.DataManager.Send(frame);
                }
                else
                {
                    // After the last bank, the data and error handlers are detached and all ten
                    // result lists are appended in bank order. Structure[n] therefore holds bank
                    // n's cells, and banks that were not read appear as empty lists.
                    this.SearchObject.DataManager.StopCommunication();
                    this.SearchObject.DataManager.DataFrameReceived -= this.OnRetrieveDataFrameReceived;
                    this.SearchObject.DataManager.CommunicationErrorOccured -= this.OnCommunicationErrorOccured;
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result0);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result1);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result2);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result3);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result4);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result5);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result6);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result7);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result8);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result9);
                    // The flags are cleared before the finished event, so a handler of that event
                    // can start a new operation without being ignored.
                    this._isMarkedForAbort = false;
                    this._isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(this._currentStructure));
                }
            }
        }
        private List<int> List_Banks = new List<int>();
        private List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// Holds the cell being read, built from each frame minus its last two bytes, until the
        /// cell is parsed or a recovery clears it.
        /// </summary>
        private List<byte> data = new List<byte>();
        bool conected = false;
        /// <summary>
        /// BankCount is an index into List_Banks, not a bank number; CellsCount is the current cell
        /// number within that bank.
        /// </summary>
        int progress = 0, BankCount = 0, CellsCount = 0, progressBar = 0;
        /// <summary>
        /// Collects one cell, which can span two reply frames, then parses it, stores it under its
        /// bank number and calls GetData for the next step.
        /// </summary>
        private void OnRetrieveDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data,"");
            data.AddRange(e.Data);

            // The last two bytes of every frame are dropped, so the buffer holds each frame
            // without them.
            data.RemoveRange(data.Count - 2, 2);
            // Exactly 132 bytes after the first frame means the cell continues: part 1 is
            // requested with this handler still attached, and its reply is appended to the same
            // buffer. Any other count ends the cell. Example: a 134-byte first frame leaves 132
            // bytes and triggers the part 1 request.
            if (data.Count == 132)
            {
                MPI502CommandBuilder fr = new MPI502CommandBuilder();
                DataFrame frame = fr.GetData(List_Banks[BankCount], CellsCount, 1);
                SearchObject.DataManager.Send(frame);
            }
            else
            {
                // The handler is detached before parsing, so the subscription that GetData adds
                // next does not stack on this one.
                if (SearchObject.Type == InterfaceType.OR1)
                {
                    ((OR1Manager)(SearchObject.DataManager)).DataFrameReceived -= this.OnRetrieveDataFrameReceived;
                }
                else
                {
                    SearchObject.DataManager.DataFrameReceived -= this.OnRetrieveDataFrameReceived;
                }
                MPI502Parser parser = new MPI502Parser();
                // Banks 0 to 9 each have their own result list, chosen by the bank number at index
                // BankCount; parsed cells are appended in the order they are read.
                switch (List_Banks[BankCount])
                {
                    case 0:
                        Result0.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 1:
                        Result1.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 2:
                        Result2.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 3:
                        Result3.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 4:
                        Result4.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 5:
                        Result5.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 6:
                        Result6.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 7:
                        Result7.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 8:
                        Result8.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 9:
                        Result9.Add(parser.ParseData(data.ToArray()));
                        break;
                }
                // The buffer is cleared before GetData so the next cell starts empty.
                data.Clear();
                GetData();
            }
        }

       
        
        /// <summary>
        /// One list per bank number 0 to 9; GetData adds all ten to the structure in this order at
        /// the end of a read.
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
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// When set, RaiseCommunicationError reports Aborted instead of the error it was given; the
        /// flag is cleared on every error report and at the end of a read.
        /// </summary>
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;

        /// <summary>
        /// Throws OperationIsNotSupportedException when an operation is already running, unlike
        /// ReadStructure, and does nothing for memory types other than BANKSANDCELLS. On OR1 it
        /// connects and polls the link before GetVersion leads into ReadConfig; on other interfaces
        /// it goes straight to ReadConfig.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + this._model.ToString());
            structType = structureType;
            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // Clearing isReadBank makes any communication error during config retrieval a
                    // plain ConnectionLost report. Resetting banks and LastInBank restarts the
                    // ten-bank query.
                    isReadBank = false;
                    banks = 0;
                    LastInBank.Clear();
                    if (SearchObject.Type == Meter.InterfaceType.OR1)
                    {
                        this._isOperationInProgress = true;
                        // The OR1 link is prepared by sending a one-byte frame, pulsing Reset for
                        // 25 ms and raising DTR, before the first Connect with the serial number
                        // and pin code.
                        DataFrame exitSql = new DataFrame(new byte[] { 0x75 }, 0, 0);
                        ((OR1Manager)(SearchObject.DataManager)).StartCommunication();
                        ((OR1Manager)(SearchObject.DataManager)).Send(exitSql);
                        ((OR1Manager)(SearchObject.DataManager)).Reset = true;
                        Thread.Sleep(25);
                        ((OR1Manager)(SearchObject.DataManager)).Reset = false;
                        ((OR1Manager)(SearchObject.DataManager)).DTR = true;
                        ((OR1Manager)(SearchObject.DataManager)).Connect(this._basicInformation.SerialNumber, this._basicInformation.PinCode);
                        Thread.Sleep(20);
                        this.InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        this._currentReadingConfig = new BanksAndCellsConfig(MeterModel.MPI502);
                        // i counts retries after InvalidPin or Locked. This conected is a local
                        // variable that ends the polling loop, separate from the field of the same
                        // name.
                        int i = 0;
                        bool conected = false;
                        // Polling runs until the link is connected or rejected, or until 80
                        // seconds pass. Each pass reads Status once, waits between 50 and 500 ms,
                        // and sends Connect again while the link is still waiting or scanning.
                        DateTime dt = DateTime.Now.AddSeconds(80);
                        do
                        {
                            switch (((OR1Manager)(this.SearchObject.DataManager)).Status)
                            {
                                case OR1Manager.OR1Status.Connecting:
                                    Thread.Sleep(50);
                                    ((OR1Manager)(this.SearchObject.DataManager)).Connect(this._basicInformation.SerialNumber, this._basicInformation.PinCode);
                                    Thread.Sleep(200);
                                    break;
                                case OR1Manager.OR1Status.Scanning:
                                    ((OR1Manager)(this.SearchObject.DataManager)).Connect(this._basicInformation.SerialNumber, this._basicInformation.PinCode);
                                    Thread.Sleep(200);
                                    break;
                                case OR1Manager.OR1Status.InvalidPin:
                                case OR1Manager.OR1Status.Locked:
                                    // InvalidPin or Locked is retried twice; on the third sighting
                                    // the loop ends and PinInvalid is reported. Example: i goes
                                    // from 0 to 1, then from 1 to 2, and then i < 2 fails.
                                    if (i < 2)
                                    {
                                        i++;
                                        ((OR1Manager)(this.SearchObject.DataManager)).Connect(this._basicInformation.SerialNumber, this._basicInformation.PinCode);
                                        Thread.Sleep(200);
                                        break;
                                    }
                                    conected = true;
                                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                    break;
                                // Once connected, GetVersion sends the version request, and the
                                // config read continues from its reply, outside this loop.
                                case OR1Manager.OR1Status.Connected:
                                    conected = true;
                                    Thread.Sleep(500);
                                    this.GetVersion();
                                    break;
                                default:
                                    ((OR1Manager)(this.SearchObject.DataManager)).Connect(this._basicInformation.SerialNumber, this._basicInformation.PinCode);
                                    Thread.Sleep(500);
                                    break;
                            }
                        }
                        while (!conected && DateTime.Now < dt);
                        // Running out of time is reported as PinInvalid, the same type used for a
                        // rejected pin.
                        if (DateTime.Now > dt)
                        {
                            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                        }
                    }
                    else
                    {
                        // Other interfaces skip the connect and version steps and go straight to
                        // the bank queries.
                        this.InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        this._currentReadingConfig = new BanksAndCellsConfig(MeterModel.MPI502);
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += this.OnCommunicationErrorOccured;
                        this.ReadConfig();
                    }
                }
            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// The error handler and the version-reply handler are attached before the version request
        /// is sent, so the reply reaches ReceivedEnableMeter. The 4000 timeout set here is longer
        /// than the 3000 used for reading data.
        /// </summary>
        private void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + this._model.ToString());
            ((OR1Manager)(SearchObject.DataManager)).StartCommunication();
            ((OR1Manager)(SearchObject.DataManager)).CommunicationErrorOccured += this.OnCommunicationErrorOccured;
            ((OR1Manager)(SearchObject.DataManager)).DataFrameReceived += this.ReceivedEnableMeter;
            MPI502CommandBuilder Commands = new MPI502CommandBuilder();
            DataFrame question = Commands.VersionFrame();
            ((OR1Manager)(SearchObject.DataManager)).Timeout(4000);
            ((OR1Manager)(SearchObject.DataManager)).DTR = false;
            ((OR1Manager)(SearchObject.DataManager)).Send(question);
        }
        /// <summary>
        /// Takes the meter name from the first 7 ASCII characters of the reply and the software
        /// version from characters 10 to 13, so the reply must hold at least 14 characters or
        /// Substring throws. It detaches itself first, then starts the bank queries.
        /// </summary>
        private void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            ((OR1Manager)(SearchObject.DataManager)).DataFrameReceived -= this.ReceivedEnableMeter;
            string text = Encoding.ASCII.GetString(e.Data);
                this._basicInformation.MeterName = text.Substring(0, 7);
                this._basicInformation.SoftwareVersion = text.Substring(10, 4);
            ReadConfig();
        }
        int banks = 0;
        /// <summary>
        /// Queries banks 0 to 9 one at a time: each call sends the last-selected-cell request for
        /// bank number banks, and the reply handler increments banks and calls back here. When
        /// banks reaches 10, it closes the link, copies the replies into the config and raises the
        /// config-retrieved event.
        /// </summary>
        private void ReadConfig()
        {
            
            // Progress moves in steps of 10, from 0 before bank 0 to 100 once all ten replies are
            // in. Example: banks 4 reports 40%.
            InvokeOperationProgress(this, new OperationProgressEventArgs((banks) * 10));
            if (banks < 10)
            {
                Program_Log.LogError("Read Config: Bank - " + banks.ToString());
                if (SearchObject.Type == Meter.InterfaceType.OR1)
                {
                    ((OR1Manager)(SearchObject.DataManager)).DataFrameReceived += this.OnRetrieveStructureConfigDataFrameReceived;
                }
                else
                {
                    SearchObject.DataManager.DataFrameReceived += this.OnRetrieveStructureConfigDataFrameReceived;
                }
                
                MPI502CommandBuilder Commands = new MPI502CommandBuilder();
                DataFrame lastCellFrame = Commands.LastSelectedCellIndex(banks);
                SearchObject.DataManager.Send(lastCellFrame);
            }
            else
            {
                this.SearchObject.DataManager.StopCommunication();
                this._isOperationInProgress = false;
                if (SearchObject.Type == Meter.InterfaceType.OR1)
                {
                    ((OR1Manager)(SearchObject.DataManager)).CommunicationErrorOccured -= this.OnCommunicationErrorOccured;
                }
                else
                {
                    SearchObject.DataManager.CommunicationErrorOccured -= this.OnCommunicationErrorOccured;
                }
                // LastInBank holds one entry per reply in bank order, so entry n belongs to
                // CellRanges[n]. A last cell of 0 makes ReadStructure skip that bank.
                for (int bank = 0; bank < LastInBank.Count; bank++)
                {
                    ((BanksAndCellsConfig)this._currentReadingConfig).CellRanges[bank].LastCellInBank = LastInBank[bank];
                }
                
                var eventArgs = new ConfigRetrievedEventArgs(this._currentReadingConfig);
                InvokeConfigRetrievingFinished(this, eventArgs);
            }
        }

        private List<int> LastInBank = new List<int>();
        /// <summary>
        /// Stores the first byte of the reply as the bank's last cell index, so the value ranges
        /// from 0 to 255 and the reply must hold at least one byte. It then detaches itself and,
        /// after a 100 ms pause, asks for the next bank through ReadConfig.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            
            Program_Log.LogError(e.Data,"");
            // banks is incremented before ReadConfig runs, so the next call queries the next bank,
            // and the tenth reply reaches the finishing branch.
            banks = banks + 1;
            LastInBank.Add(e.Data[0]);
            if (SearchObject.Type == Meter.InterfaceType.OR1)
            {
                ((OR1Manager)(SearchObject.DataManager)).DataFrameReceived -= this.OnRetrieveStructureConfigDataFrameReceived;
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived -= this.OnRetrieveStructureConfigDataFrameReceived;
            }
            

            Thread.Sleep(100);
            ReadConfig();

        }

        /// <summary>
        /// On non-OR1 interfaces, and on OR1 before the first GetData, an error is reported as
        /// ConnectionLost. During an OR1 data read, it instead resets the link, checks whether it
        /// reconnects, and if so requests the current cell again so reading resumes where it
        /// stopped.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            if (SearchObject.Type == Meter.InterfaceType.OR1)
            {
                if (!isReadBank)
                {
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
                }
                else
                {

                    // Handlers are detached and the partial cell discarded first, so frames
                    // arriving during recovery are not appended and the cell is read again into an
                    // empty buffer.
                    this.SearchObject.DataManager.CommunicationErrorOccured -= this.OnCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived -= this.OnRetrieveDataFrameReceived;
                    data.Clear();
                    ((OR1Manager)(SearchObject.DataManager)).Status = OR1Manager.OR1Status.Unknown;
                    ((OR1Manager)(SearchObject.DataManager)).StopCommunication();
                    ((OR1Manager)(SearchObject.DataManager)).DTR = true;
                    // This reset is close to the connect sequence in RetrieveStructureConfig, but
                    // here the one-byte frame goes out after the Reset pulse, followed by a status
                    // check.
                    DataFrame exitSql = new DataFrame(new byte[] { 0x75 }, 0, 0);
                    ((OR1Manager)(SearchObject.DataManager)).StartCommunication();
                    ((OR1Manager)(SearchObject.DataManager)).Reset = true;
                    Thread.Sleep(25);
                    ((OR1Manager)(SearchObject.DataManager)).Reset = false;
                    Program_Log.LogError("OR-1 - Error");
                    Thread.Sleep(100);
                    ((OR1Manager)(SearchObject.DataManager)).Send(exitSql);
                    Thread.Sleep(100);
                    ((OR1Manager)(SearchObject.DataManager)).DTR = true;
                    ((OR1Manager)(SearchObject.DataManager)).CheckStatus();
                    Thread.Sleep(200);
                    // Status is checked up to three times, 100 ms apart, with CheckStatus sent
                    // again after each failed check; the decision below reads it once more after
                    // the loop.
                    for (int i = 0; i < 3; i++)
                    {
                        if (((OR1Manager)(SearchObject.DataManager)).Status == OR1Manager.OR1Status.Connected)
                        {
                            Program_Log.LogError("OR-1 - Error - Connected");
                            break;
                        }
                        else
                        {
                            Program_Log.LogError("OR-1 - Error - !Connected");
                            ((OR1Manager)(SearchObject.DataManager)).DTR = true;
                            ((OR1Manager)(SearchObject.DataManager)).CheckStatus();
                            Thread.Sleep(100);
                        }
                    }
                    if (((OR1Manager)(SearchObject.DataManager)).Status == OR1Manager.OR1Status.Connected)
                    {
                        Program_Log.LogError("OR-1 - Error1 - Connected");
                        // After a 500 ms pause, the receive buffer is discarded and DTR is
                        // lowered, as before a normal data request.
                        Thread.Sleep(500);
                        ((OR1Manager)(SearchObject.DataManager)).DiscardBuffer();
                        ((OR1Manager)(SearchObject.DataManager)).DTR = false;
                        MPI502CommandBuilder Commands = new MPI502CommandBuilder();
                        // After recovery the current bank and cell are requested again from part
                        // 0, and both handlers are attached again before sending so the reply is
                        // not missed.
                        DataFrame frame2 = Commands.GetData(List_Banks[BankCount], CellsCount, 0);
                        // CellsCount and progressBar are left unchanged, so the retried cell
                        // neither skips ahead nor counts twice in the progress. Because the error
                        // handler is attached again here, a later error during the read runs the
                        // same recovery again.
                        this.SearchObject.DataManager.CommunicationErrorOccured += this.OnCommunicationErrorOccured;
                        SearchObject.DataManager.DataFrameReceived += this.OnRetrieveDataFrameReceived;
                        SearchObject.DataManager.Send(frame2);
                    }
                    else
                    {

                        // If the link does not reconnect, the read ends with ConnectionLost.
                        Program_Log.LogError("OR-1 - Error2 - Error");
                        RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
                    }
                }
            }
            else
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            }
        }

        /// <summary>
        /// With _isMarkedForAbort set, it clears the flag and calls itself with Aborted, so the
        /// caller's error type is replaced and the second call takes the normal path. That path
        /// detaches each of the four handlers this class attaches, disconnects an OR1 link, stops
        /// communication and clears _isOperationInProgress before raising the error event.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (this._isMarkedForAbort)
            {
                this._isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
            }
            else
            {
                if (SearchObject.Type == Meter.InterfaceType.OR1)
                {
                    ((OR1Manager)(this.SearchObject.DataManager)).CommunicationErrorOccured -= this.OnCommunicationErrorOccured;
                    ((OR1Manager)(this.SearchObject.DataManager)).DataFrameReceived -= this.ReceivedEnableMeter;
                    ((OR1Manager)(this.SearchObject.DataManager)).DataFrameReceived -= this.OnRetrieveStructureConfigDataFrameReceived;
                    ((OR1Manager)(this.SearchObject.DataManager)).DataFrameReceived -= this.OnRetrieveDataFrameReceived;
                    ((OR1Manager)(this.SearchObject.DataManager)).Disconnect();
                    ((OR1Manager)(this.SearchObject.DataManager)).StopCommunication();
                }
                else
                {
                    this.SearchObject.DataManager.CommunicationErrorOccured -= this.OnCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived -= this.ReceivedEnableMeter;
                    SearchObject.DataManager.DataFrameReceived -= this.OnRetrieveStructureConfigDataFrameReceived;
                    SearchObject.DataManager.DataFrameReceived -= this.OnRetrieveDataFrameReceived;
                    this.SearchObject.DataManager.StopCommunication();
                }
                this._isOperationInProgress = false;
                InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                this._isMarkedForAbort = false;
            }
        }
    }
}
