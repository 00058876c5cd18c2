/*
 * Reads a meter's bank-and-cell memory over a serial, Bluetooth or OR1 link, one frame per
 * request, with each reply callback sending the next request instead of looping.
 * RetrieveStructureConfig connects first; on OR1 this means a blocking connect-and-poll loop and a
 * version query. ReadConfig and OnRetrieveStructureConfigDataFrameReceived then take turns asking
 * banks 1 to 10 for their last cell index and write the answers into the config's CellRanges.
 * ReadStructure takes such a config, lists the banks with a nonzero range, and readCellsInBank and
 * OnReadBanksAndCellsStructureDataFrameReceived take turns requesting each cell and parsing it
 * into one of ten per-bank lists. _isOperationInProgress gates both entry points, and
 * RaiseCommunicationError detaches the handlers, stops the link and reports failures or aborts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using OR1 = NorveLor.CommunicationHandlers.OR1;

namespace NorveLor.Meters
{
    /// <summary>
    /// Meter implementation for the MIC5010 model. The fields below carry progress between
    /// asynchronous callbacks, so one instance runs one operation at a time, and ReadStructure or
    /// RetrieveStructureConfig resets the fields it uses.
    /// </summary>
    class MIC5010 : Meter
    {
        /// <summary>
        /// Config used for the current operation. In ReadStructure it is the caller's config, which
        /// the parser also receives. In RetrieveStructureConfig it is a fresh BanksAndCellsConfig
        /// whose last-cell values are filled from LastInBank at the end.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Set by AbortOperation. readCellsInBank checks it before each cell request, and
        /// RaiseCommunicationError turns it into an Aborted error.
        /// </summary>
        private bool _isMarkedForAbort;
        /// <summary>
        /// Structure handed back by InvokeStructureReadingFinished. It is built from the config in
        /// ReadStructure and gets the ten result lists only after the last cell has been read.
        /// </summary>
        private MemoryStructure _currentStructure;
        private int _lastAvailableBank;
        private MemoryStructure.MemoryType structType;

        /// <summary>
        /// Index into List_Banks, not a bank number, of the bank currently being read. The same
        /// index times two addresses that bank's first cell in List_CellsInBank, and times two plus
        /// one its last cell.
        /// </summary>
        int BankCount;
        /// <summary>
        /// Cell number of the most recent request. readCellsInBank increments it before comparing
        /// and sending, so ReadStructure seeds it one below the first cell to be read.
        /// </summary>
        int CellsCount;
        int count;
        /// <summary>
        /// Sum of LastCellInBank over the selected banks. It is the denominator of the progress
        /// percentage and is always above zero once any bank is selected.
        /// </summary>
        int progress;
        /// <summary>
        /// Number of readCellsInBank steps taken so far, including the steps that switch banks. It
        /// is the numerator of the progress percentage.
        /// </summary>
        int progressBar;


        /// <summary>
        /// One-based bank numbers whose LastCellInBank is above zero, in CellRanges order.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat pairs of first cell and last cell, one pair per entry of List_Banks. For example,
        /// banks 1 and 3 with ranges 1..5 and 0..2 give List_Banks [1,3] and this list [1,5,0,2].
        /// </summary>
        List<int> List_CellsInBank = new List<int>();

        /// <summary>
        /// Result0 to Result9 hold the parsed cells for bank numbers 1 to 10, in that order. All
        /// ten are appended to the structure, so a bank that was not read adds an empty list and a
        /// list's position matches its bank number minus one.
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
        /// One-based number of the next bank whose last cell index is queried. ReadConfig keeps
        /// querying while this is below 11, which covers banks 1 to 10.
        /// </summary>
        int bank = 1;

        /// <summary>
        /// First reply byte for each queried bank, in bank order. At the end, entry k is copied
        /// into CellRanges[k].LastCellInBank.
        /// </summary>
        List<int> LastInBank = new List<int>();
        public MIC5010()
        {
            _model = MeterModel.MIC5010;
        }
        
        /// <summary>
        /// Starts an asynchronous read of every cell in the config's nonzero bank ranges. The call
        /// does nothing at all if another operation is already in progress. Completion is reported
        /// through InvokeStructureReadingFinished, or through an error event raised via
        /// RaiseCommunicationError.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + this._model.ToString());
            if (_isOperationInProgress == false)
            {
                _isOperationInProgress = true;
                _isMarkedForAbort = false;
                // The DataManager and interface type are used only after this Initialize call has
                // set them up for the model.
                SearchObject.Initialize(MeterModel.MIC5010);

                _currentReadingConfig = config;
                structType = config.MemoryType;
                List_Banks.Clear();
                List_CellsInBank.Clear();
                BankCount = 0;
                CellsCount = 0;
                count = 0;
                progress = 0;
                progressBar = 0;
                // New list instances are created instead of clearing the old ones, because a
                // previously returned structure still holds references to the old lists.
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
                    
                    for (int k = 0; k < ((BanksAndCellsConfig)config).CellRanges.Count; k++)
                    {
                        // Only banks with a positive last cell are selected. The bank number is
                        // the range index plus one.
                        if (((BanksAndCellsConfig)config).CellRanges[k].LastCellInBank > 0)
                        {
                            List_Banks.Add(k+1);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[k].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[k].LastCellInBank);

                            // The last cell index is added, not the length of the range. A range
                            // of 3..5 adds 5, so the percentage can finish below 100 when ranges
                            // do not start at cell 1.
                            progress = progress + ((BanksAndCellsConfig)config).CellRanges[k].LastCellInBank;
                        }
                    }  
                    
                    if (List_CellsInBank.Count != 0)
                    {                       
                        // readCellsInBank increments CellsCount before the first request, so the
                        // seed is one below the first cell. A first cell of 4 seeds 3, so the
                        // first request is cell 4. A first cell of 0 seeds 0, so reading starts at
                        // cell 1.
                        if(List_CellsInBank[0] == 0)
                        {
                            CellsCount = List_CellsInBank[0];
                        }
                        else
                        {
                            CellsCount = List_CellsInBank[0] - 1;
                        }
                    }
                    
                    // With no selected bank, no frame is sent and the finished event fires with
                    // the still-empty structure.
                    if (List_Banks.Count != 0)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        switch (SearchObject.Type)
                        {
                            case InterfaceType.SerialPort:
                            case InterfaceType.Bluetooth:
                                {
                                    // The error handler is subscribed before communication starts,
                                    // so failures during the first exchange are also reported.
                                    SearchObject.DataManager.CommunicationErrorOccured +=
                                        OnCommunicationErrorOccured;
                                    SearchObject.DataManager.StartCommunication();
                                    readCellsInBank();
                                }
                                break;
                            case InterfaceType.OR1:
                                {
                                    ((OR1.OR1Manager)SearchObject.DataManager).CommunicationErrorOccured +=
                                        OnCommunicationErrorOccured;
                                    ((OR1.OR1Manager)SearchObject.DataManager).StartCommunication();
                                    ((OR1.OR1Manager)SearchObject.DataManager).DTR = false;
                                    ((OR1.OR1Manager)SearchObject.DataManager).Timeout(2000);
                                    // On OR1 the link stays connected from
                                    // RetrieveStructureConfig. Here only DTR is dropped and a 2000
                                    // timeout is set before the first cell request.
                                    readCellsInBank();
                                }
                                break;                                            
                        }
                    }
                    else
                    {
                        // The flag is cleared before the event fires, so a handler of the event
                        // can start a new operation without being turned away by the in-progress
                        // check.
                        _isOperationInProgress = false;
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                }
                else
                {
                    // Only BANKSANDCELLS is supported. The flag is cleared before throwing so that
                    // later calls are not blocked.
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
                }

            }
        }

        /// <summary>
        /// Performs one step of the cell read. It either sends a request for the next cell, moves
        /// on to the next selected bank and sends that bank's first request, or hands over the
        /// finished structure. ReadStructure calls it once to begin, and every reply handler calls
        /// it again, so the chain runs until all ranges are read, an abort is seen or an error ends
        /// it.
        /// </summary>
        private void readCellsInBank()
        {
            if (_isMarkedForAbort)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            // Float division keeps the fraction. With progress 10 and progressBar 4 the reported
            // value is 40. progress cannot be zero here, because a bank is selected only when its
            // last cell is positive.
            var ResultPercent = ((float)progressBar / progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)ResultPercent));
            progressBar ++;
            ++CellsCount;
            
            // Compares against the current bank's last cell. With range 1..5 and a seed of 0,
            // steps request cells 1 through 5, and the sixth step sees 6 > 5 and moves to the next
            // bank.
            if (CellsCount <= List_CellsInBank[BankCount*2+1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                MIC5010CommandBuilder mb = new MIC5010CommandBuilder();
                // The frame is addressed by bank number, not by the index stored in BankCount.
                DataFrame df = mb.ReadSelectedCellFrame(List_Banks[BankCount], CellsCount);

                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                    case InterfaceType.Bluetooth:
                        {
                            // The reply handler is subscribed immediately before sending, so the
                            // reply to this frame is caught. The handler detaches itself on
                            // arrival, which keeps one subscription per outstanding request.
                            SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                            SearchObject.DataManager.Send(df);
                        }
                        break;
                    case InterfaceType.OR1:
                        {
                            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                            ((OR1.OR1Manager)SearchObject.DataManager).Send(df);
                        }
                        break;                    
                }
            }
            else
            {
                // Moves on only while another selected bank remains. Otherwise the read is
                // complete.
                if (BankCount+1 < List_Banks.Count)
                {                
                    ++BankCount;
                    // This branch sends a request directly, without the increment at the top, so
                    // the counter is set to the first cell itself rather than one below it. A
                    // first cell of 0 still begins at cell 1. A first cell of 3 requests cell 3
                    // now, and the next step increments to 4.
                    if(List_CellsInBank[BankCount * 2] == 0)
                    {
                        CellsCount = List_CellsInBank[BankCount * 2] + 1;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[BankCount * 2];
                    }

                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                    MIC5010CommandBuilder mb = new MIC5010CommandBuilder();
                    DataFrame cellFrame = mb.ReadSelectedCellFrame(List_Banks[BankCount], CellsCount);
                    
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            {
                                SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                                SearchObject.DataManager.Send(cellFrame);
                            }
                            break;
                        case InterfaceType.OR1:
                            {
                                ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;                              
                                ((OR1.OR1Manager)SearchObject.DataManager).Send(cellFrame);
                            }
                            break;                      
                    }              
                }
                else
                {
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
                                       
                    // By this point the ten result lists have been appended in bank order. The
                    // link is then stopped and both handlers are detached from the manager.
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            {
                                SearchObject.DataManager.StopCommunication();
                                SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                            }
                            break;
                        case InterfaceType.OR1:
                            {
                                ((OR1.OR1Manager)SearchObject.DataManager).StopCommunication();
                                ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                                ((OR1.OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                            }
                            break;                        
                    }
                    // Both flags are cleared before the finished event, so the next operation
                    // starts from a clean state.
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }
            }
        }  
       
        /// <summary>
        /// Handles the reply to one cell request. It detaches itself first, so the re-subscription
        /// in readCellsInBank leaves exactly one handler for the next reply. It then parses and
        /// stores the cell and calls readCellsInBank to continue.
        /// </summary>
        private void OnReadBanksAndCellsStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {

            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    {
                        SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                    }
                    break;
                case InterfaceType.OR1:
                    {
                        ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                    }
                    break;
            }
           
            // Indexing here requires at least three bytes of data. When those three bytes are all
            // 255, the link is stopped, SearchObject is re-initialised and communication is
            // restarted. The same frame is still logged, parsed and stored below, and reading then
            // continues with the next cell.
            if (e.Data[0] == 255 && e.Data[1] == 255 && e.Data[2] == 255)
            {                
                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                    case InterfaceType.Bluetooth:
                        {
                            SearchObject.DataManager.CommunicationErrorOccured -=
                                    OnCommunicationErrorOccured;
                            SearchObject.DataManager.StopCommunication();
                            // Detaching the error handler before Initialize and attaching it
                            // afterwards leaves exactly one subscription on whichever manager
                            // SearchObject holds after re-initialisation.
                            SearchObject.Initialize(MeterModel.MIC5010);
                            SearchObject.DataManager.CommunicationErrorOccured +=
                                    OnCommunicationErrorOccured;
                            SearchObject.DataManager.StartCommunication();
                        }
                        break;
                    case InterfaceType.OR1:
                        {
                            ((OR1.OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                            ((OR1.OR1Manager)SearchObject.DataManager).StopCommunication();
                            SearchObject.Initialize(MeterModel.MIC5010);
                            ((OR1.OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                            ((OR1.OR1Manager)SearchObject.DataManager).StartCommunication();
                            ((OR1.OR1Manager)SearchObject.DataManager).DTR = false;
                        }
                        break;
                }
            }

            Program_Log.LogError(e.Data, "");
            MIC5010Parser parser = new MIC5010Parser();
            // structType is set by RetrieveStructureConfig and ReadStructure; records are stored
            // only when it is BANKSANDCELLS.
            if (structType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                // BankCount still points at the bank this reply belongs to, because
                // readCellsInBank changes it only just before sending a request. Bank numbers
                // outside 1 to 10 have no case, so their parsed data is not stored.
                switch (List_Banks[BankCount])
                {
                    case 1:
                        {
                            Result0.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        }
                        break;
                    case 2:
                        {
                            Result1.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        }
                        break;
                    case 3:
                        {
                            Result2.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        }
                        break;
                    case 4:
                        {
                            Result3.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        }
                        break;
                    case 5:
                        {
                            Result4.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        }
                        break;
                    case 6:
                        {
                            Result5.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        }
                        break;
                    case 7:
                        {
                            Result6.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        }
                        break;
                    case 8:
                        {
                            Result7.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        }
                        break;
                    case 9:
                        {
                            Result8.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        }
                        break;
                    case 10:
                        {
                            Result9.Add(parser.ParseData(e.Data, (BanksAndCellsConfig)_currentReadingConfig));
                        }
                        break;
                   
                }
            }

            ++count;
            // Each reply triggers the next request, so cells are read strictly one after another.
            readCellsInBank();
        }

        /// <summary>
        /// Starts reading the last cell index of banks 1 to 10 and reports the filled config
        /// through InvokeConfigRetrievingFinished. structType is assigned before the in-progress
        /// check, so it changes even when the call is otherwise ignored.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + this._model.ToString());
            structType = structureType;
            if (_isOperationInProgress == false)
            {
                _isOperationInProgress = true;
                SearchObject.Initialize(MeterModel.MIC5010);
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                // A new config is created for each run. Its CellRanges receive the LastInBank
                // values only after all ten banks have answered.
                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MIC5010);
                bank = 1;
                LastInBank.Clear();
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    switch (SearchObject.Type)
                    {
                        case InterfaceType.SerialPort:
                        case InterfaceType.Bluetooth:
                            {
                                // Serial and Bluetooth links go straight to the bank queries. The
                                // version query and the name and software version it sets are only
                                // reached on the OR1 path.
                                SearchObject.DataManager.StartCommunication();
                                SearchObject.DataManager.CommunicationErrorOccured +=
                                    OnCommunicationErrorOccured;

                                ReadConfig();
                            }
                            break;
                        case InterfaceType.OR1:
                            {
                                _isOperationInProgress = true;
                                DataFrame frame;
                                // The OR1 link is woken by sending this one-byte frame, pulsing
                                // Reset for 25 ms and raising DTR. A first Connect is then issued
                                // with the meter's serial number and PIN.
                                frame = new DataFrame(new byte[1] { 0x75 }, 0x00, 0);

                                ((OR1.OR1Manager)SearchObject.DataManager).StartCommunication();
                                ((OR1.OR1Manager)SearchObject.DataManager).Send(frame);
                                ((OR1.OR1Manager)SearchObject.DataManager).Reset = true;
                                Thread.Sleep(25);
                                ((OR1.OR1Manager)SearchObject.DataManager).Reset = false;
                                ((OR1.OR1Manager)SearchObject.DataManager).DTR = true;
                                ((OR1.OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                Thread.Sleep(20);
                                int tries = 0;
                                bool isConnected = false;
                                // The polling loop below is bounded by this 80-second deadline. It
                                // blocks the calling thread until the meter connects, the PIN is
                                // rejected three times or the deadline passes.
                                DateTime d = DateTime.Now.AddSeconds(80);
                                do
                                {
                                    // Any status other than Connected, InvalidPin or Locked
                                    // re-issues Connect and waits 200 ms before polling again.
                                    switch (((OR1.OR1Manager)SearchObject.DataManager).Status)
                                    {
                                        case OR1.OR1Manager.OR1Status.Connecting:
                                            {
                                                ((OR1.OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                                Thread.Sleep(200);
                                            }
                                            break;
                                        case OR1.OR1Manager.OR1Status.Scanning:
                                            {
                                                ((OR1.OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                                Thread.Sleep(200);
                                            }
                                            break;
                                        case OR1.OR1Manager.OR1Status.InvalidPin:
                                        case OR1.OR1Manager.OR1Status.Locked:
                                            {
                                                // InvalidPin or Locked is retried twice. The third
                                                // occurrence raises PinInvalid, and isConnected is
                                                // set to true only so that the loop exits.
                                                if (tries < 2)
                                                {
                                                    tries++;
                                                    ((OR1.OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                                    Thread.Sleep(200);
                                                }
                                                else
                                                {
                                                    isConnected = true;
                                                    RaiseCommunicationError(
                                                        OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                                }
                                            }
                                            break;
                                        case OR1.OR1Manager.OR1Status.Connected:
                                            {
                                                // On Connected the loop ends after a 300 ms pause.
                                                // GetVersion then sends the version request, and the
                                                // operation continues asynchronously in
                                                // ReceivedEnableMeter.
                                                isConnected = true;
                                                Thread.Sleep(300);
                                                GetVersion();
                                            }
                                            break;
                                        default:
                                            ((OR1.OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                            Thread.Sleep(200);
                                            break;
                                    }
                                } while (!isConnected && DateTime.Now < d);
                                // Reaching the deadline without a connection, or a PIN rejection,
                                // is reported as PinInvalid.
                                if (DateTime.Now > d)
                                {
                                    RaiseCommunicationError(
                                        OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                }
                            }
                            break;
                    default:
                            // Interface types other than serial, Bluetooth and OR1 clear the flag
                            // and throw.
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
        /// Used on the OR1 path only. It subscribes the error handler and ReceivedEnableMeter, then
        /// sends the version request with a 4000 timeout and DTR dropped.
        /// </summary>
        private void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + this._model.ToString());
            ((OR1.OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1.OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;

            MIC5010CommandBuilder mb = new MIC5010CommandBuilder();
            DataFrame df = mb.VersionFrame();

            ((OR1.OR1Manager)SearchObject.DataManager).Timeout(4000);
            ((OR1.OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1.OR1Manager)SearchObject.DataManager).Send(df);
            
        }

        /// <summary>
        /// Handles the version reply and then starts the bank queries. The reply must hold at least
        /// 14 bytes: characters 0 to 7 become the meter name and characters 10 to 13 the software
        /// version, and a shorter reply makes Substring throw.
        /// </summary>
        void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
            string version = Encoding.ASCII.GetString(e.Data);
            _basicInformation.MeterName = version.Substring(0, 8);
            _basicInformation.SoftwareVersion = version.Substring(10, 4);            
            ReadConfig();            
        }

        /// <summary>
        /// Performs one step of the config read. It either queries the current bank's last cell
        /// index or, once bank has passed 10, stops the link and publishes the config.
        /// OnRetrieveStructureConfigDataFrameReceived advances bank and calls it again for each
        /// reply.
        /// </summary>
        void ReadConfig()
        {
            if (bank < 11)
            {
                Program_Log.LogError("Read Config: Bank - " + bank.ToString());
                // Progress is ten percent per bank: bank 1 reports 10 and bank 10 reports 100.
                InvokeOperationProgress(this, new OperationProgressEventArgs(bank*10));                
                MIC5010CommandBuilder mb = new MIC5010CommandBuilder();

                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                    case InterfaceType.Bluetooth:
                        {
                            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                            DataFrame df = mb.LastSelectedCellIndex(bank);
                            // Only the serial and Bluetooth path sets a per-request timeout here.
                            // OR1 keeps the timeout set by GetVersion.
                            SearchObject.DataManager.Timeout(4000);
                            SearchObject.DataManager.Send(df);
                        }
                        break;
                    case InterfaceType.OR1:
                        {
                            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                            DataFrame df = mb.LastSelectedCellIndex(bank);
                            ((OR1.OR1Manager)SearchObject.DataManager).Send(df);
                        }
                        break;                    
                }
            }
            else
            {
                switch (SearchObject.Type)
                {
                    case InterfaceType.SerialPort:
                    case InterfaceType.Bluetooth:
                        {
                            SearchObject.DataManager.StopCommunication();
                            _isOperationInProgress = false;
                            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        }
                        break;
                    case InterfaceType.OR1:
                        {
                            ((OR1.OR1Manager)SearchObject.DataManager).StopCommunication();
                            _isOperationInProgress = false;
                            ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;                          
                            ((OR1.OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        }
                        break;                   
                }
                _isOperationInProgress = false;
               
                
                // LastInBank[k] belongs to bank k+1, so it goes to CellRanges[k]. CellRanges must
                // have at least as many entries as replies received, which is ten on a complete
                // run.
                for (int k = 0; k < LastInBank.Count; k++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[k].LastCellInBank = LastInBank[k];
                }
              
                // The published config carries the retrieved last cells and can be passed straight
                // to ReadStructure.
                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);
            }
        }

        /// <summary>
        /// Handles one bank's reply. It detaches itself before ReadConfig re-subscribes for the
        /// next bank, then records the reply's first byte as that bank's last cell, so the value
        /// ranges from 0 to 255.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            switch(SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    {
                        SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    }
                    break;
                case InterfaceType.OR1:
                    {
                        ((OR1.OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    }
                    break;                
            }
            bank++;
            LastInBank.Add(e.Data[0]);            
            ReadConfig();
        }

        public override void AbortOperation()
        {
            // This only sets a flag. A cell read stops before its next cell; any other exchange
            // continues until a communication error surfaces it.
            _isMarkedForAbort = true;
        }

        /// <summary>
        /// Every communication error from the manager is reported as ConnectionLost, or as Aborted
        /// when an abort is pending.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// When an abort is pending, the flag is cleared and the method calls itself once with
        /// Aborted. That second call takes the else branch because the flag is now false. The
        /// teardown detaches both reply handlers and the error handler, stops the link and raises
        /// the error event.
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
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.StopCommunication();
                // The in-progress flag is cleared before the error event, so handlers of that
                // event can start a new operation.
                _isOperationInProgress = false;
                InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                // Clearing the flag again after the event means an AbortOperation call made from
                // an error handler does not carry over into the next operation.
                _isMarkedForAbort = false;
            }
        }
    }
}
