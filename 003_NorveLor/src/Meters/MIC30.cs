/*
 * Drives a MIC30 meter over an OR1 or Bluetooth link in two event-driven phases.
 * RetrieveStructureConfig connects, reads the version on OR1, then asks banks 1 to 10 for their
 * last cell number and reports a BanksAndCellsConfig. ReadStructure takes such a config and
 * requests each selected cell in turn, storing every reply in a per-bank result list. Each request
 * subscribes a reply handler just before sending, and that handler unsubscribes and triggers the
 * next request, so requests go out one at a time and the shared counters move in step with the
 * replies. Communication failures end in RaiseCommunicationError, which removes every
 * subscription.
 */
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using NorveLor.Meters.Exceptions;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Linq;
using NorveLor.CommunicationHandlers.OR1;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using System.Threading;
using System.Text;

namespace NorveLor.Meters
{
    internal class MIC30 : Meter
    {
        /// <summary>
        /// Sets the model and a fixed default PIN code that the OR1 Connect calls in
        /// RetrieveStructureConfig send along with the serial number.
        /// </summary>
        public MIC30()
        {
            this._model = MeterModel.MIC30;
            this._basicInformation.PinCode = "123";
        }

        /// <summary>
        /// Built by RetrieveStructureConfig; ReadConfig writes the collected last-cell numbers into
        /// its CellRanges before reporting it.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// When set, RaiseCommunicationError reports Aborted in place of the real error; finishing
        /// a structure read clears it.
        /// </summary>
        private bool _isMarkedForAbort;
        /// <summary>
        /// Filled by ReadStructure; when reading finishes, the ten per-bank result lists are
        /// appended to it.
        /// </summary>
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;

        /// <summary>
        /// Holds the 1-based numbers of the banks chosen for reading, in config order, while
        /// List_CellsInBank holds a first/last cell pair for each. Bank index k therefore uses
        /// entries 2k and 2k+1. Example: banks 2 and 5 with ranges 1-10 and 3-7 give List_Banks
        /// [2,5] and List_CellsInBank [1,10,3,7].
        /// </summary>
        List<int> List_Banks = new List<int>();
        List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// Sum of LastCellInBank over the selected banks; it is the denominator of the percentage
        /// that GetData reports.
        /// </summary>
        int progress = 0;

        /// <summary>
        /// BankCount is an index into List_Banks, not a bank number. CellsCount is the cell last
        /// requested, and GetData increments it before each request within a bank.
        /// </summary>
        int BankCount = 0;
        int CellsCount = 0;

        /// <summary>
        /// Bytes of the current cell reply, gathered across DataFrameReceived events until a
        /// complete reply is recognised, then cleared.
        /// </summary>
        List<byte> data = new List<byte>();
        /// <summary>
        /// Result0 to Result9 hold the records of banks 1 to 10 respectively; a bank that is not
        /// read keeps an empty list.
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
        /// Next bank number to ask for its last cell during config retrieval; it runs from 1 to 11,
        /// and at 11 ReadConfig stops.
        /// </summary>
        int banks = 1;
        /// <summary>
        /// Last-cell numbers replied by the banks, in the order asked; index i belongs to bank i+1.
        /// </summary>
        List<int> LastInBank = new List<int>();

        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());

            // Only bank-and-cell memory is handled; any other memory type throws
            // OperationIsNotSupportedException.
            if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);

                // All per-read state is reset because the same instance can be read again. The
                // Result lists are replaced rather than cleared, since a previously reported
                // structure still holds references to the old lists.
                List_Banks.Clear();
                List_CellsInBank.Clear();
                progress = 0;
                progressBar = 0;
                BankCount = 0;
                CellsCount = 0;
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

                for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                    // A bank is selected only when its LastCellInBank is above zero. Its weight in
                    // progress is the last cell number, not the width of the range.
                    if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                    {
                        List_Banks.Add(i + 1);
                        List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                        List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                        progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                    }

                    // Primes CellsCount one below the first cell of the first selected bank,
                    // because GetData increments before requesting. A first cell of 0 stays 0, so
                    // the first request is cell 1. Example: FirstCellInBank 5 gives 4, and the
                    // first request is cell 5. Entry 0 does not change after the first bank is
                    // selected, so repeating this on each pass yields the same value.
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


                // With no bank selected, the structure is reported at once with nothing read.
                if (List_Banks.Count != 0)
                {
                    switch (SearchObject.Type)
                    {
                        // Both supported links subscribe the error handler, start communication
                        // and set Timeout(3000) before GetData sends the first request; the OR1
                        // link also drops DTR.
                        case InterfaceType.OR1:
                            _isOperationInProgress = true;
                            SearchObject.Initialize(MeterModel.MIC30);
                            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
                            ((OR1Manager)SearchObject.DataManager).StartCommunication();
                            ((OR1Manager)SearchObject.DataManager).DTR = false;
                            ((OR1Manager)SearchObject.DataManager).Timeout(3000);
                            GetData();
                            break;

                        case InterfaceType.Bluetooth:
                            _isOperationInProgress = true;
                            SearchObject.Initialize(MeterModel.MIC30);
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            SearchObject.DataManager.StartCommunication();
                            SearchObject.DataManager.Timeout(3000);
                            GetData();
                            break;

                        // Other interface types finish immediately without reading anything.
                        default:
                            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                            break;
                    }
                } else
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }

        #region Private Methods

        /// <summary>
        /// Number of GetData calls in the current read, used as the numerator of the progress
        /// percentage; ReadStructure resets it.
        /// </summary>
        int progressBar = 0;

        /// <summary>
        /// Advances the read by one step. It requests the next cell of the current bank, or moves
        /// to the first cell of the next selected bank. When every selected bank is done, it stops
        /// communication and publishes the structure. ReadStructure calls it once; after that, the
        /// reply handler calls it after each complete reply, so each step waits for the previous
        /// reply.
        /// </summary>
        private void GetData()
        {
            // The percentage uses the count from before this call. Example: progress 20 and
            // progressBar 5 give 25%. A zero progress cannot reach this point, since a bank is
            // only selected with a LastCellInBank above zero.
            float progressResult = ((float)progressBar / (float)progress) * 100;

            InvokeOperationProgress(this, new OperationProgressEventArgs((int)progressResult));
            
            progressBar++;
            CellsCount++;

            // Entry 2k+1 is the last cell of the current bank, and cells are requested until
            // CellsCount passes it. Example: range 3 to 7 requests cells 3 through 7, and the next
            // call falls through to the bank switch.
            if (CellsCount <= List_CellsInBank[(BankCount * 2) + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                // A 50 ms pause comes before every request, including the first request after a
                // bank switch.
                Thread.Sleep(50);
                MIC30CommandBuilder sub_command = new MIC30CommandBuilder();
                DataFrame frame = sub_command.GetData(List_Banks[BankCount], CellsCount);


                // The reply handler is attached before Send so it is in place when the reply
                // arrives; the handler removes itself once the reply is complete.
                if (SearchObject.Type == InterfaceType.OR1)
                {
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                    ((OR1Manager)SearchObject.DataManager).Send(frame);
                }
                else
                {
                    SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                    SearchObject.DataManager.Send(frame);
                }
            }
            else
            {
                // The current bank is exhausted: move BankCount to the next selected bank if there
                // is one.
                if ((BankCount + 1) < List_Banks.Count)
                {
                    BankCount++;

                    // Unlike the initial priming, the new bank's first cell is requested directly
                    // here without an increment. A first cell of 0 is again mapped to 1, so cell 0
                    // is never requested. Example: range 0 to 4 requests cell 1 first.
                    if (List_CellsInBank[BankCount * 2] == 0)
                    {
                        CellsCount = List_CellsInBank[BankCount * 2] + 1;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[BankCount * 2];
                    }

                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                    Thread.Sleep(50);
                    MIC30CommandBuilder sub_command = new MIC30CommandBuilder();
                    DataFrame frame = sub_command.GetData(List_Banks[BankCount], CellsCount);

                    if (SearchObject.Type == InterfaceType.OR1)
                    {
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).Send(frame);
                    }
                    else
                    {
                        SearchObject.DataManager.DataFrameReceived += OnReadBanksAndCellsStructureDataFrameReceived;
                        SearchObject.DataManager.Send(frame);
                    }
                } else
                {
                    // All banks are done: stop the link and drop both subscriptions before
                    // anything is reported.
                    if (SearchObject.Type == InterfaceType.OR1)
                    {
                        ((OR1Manager)SearchObject.DataManager).StopCommunication();
                        ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                        ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    }
                    else
                    {
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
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

                    // Structure has just received all ten lists in bank order, so index i belongs
                    // to bank i+1, empty for banks not read. The flags are cleared before the
                    // finished event so that a listener can start a new operation.
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                }
            }
           

        }

        /// <summary>
        /// Collects the bytes of one cell reply, which may be spread over several DataFrameReceived
        /// events. It acts only when the buffer reaches a recognised size: 3 bytes starting with
        /// 0xFF, or 214 bytes. Any other length waits for more data.
        /// </summary>
        private void OnReadBanksAndCellsStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);

            // A 3-byte reply led by 0xFF stores an empty ResultSet, so the bank's list still gets
            // one entry per requested cell, in request order.
            if(data.Count == 3 && data[0] == 0xff)
            {
                // Only this event's chunk is logged, not the whole buffer.
                Program_Log.LogError(e.Data, "");

                // The handler is removed before GetData, which attaches it again for the next
                // request; without this, each later reply would be handled twice.
                if (SearchObject.Type == InterfaceType.OR1)
                {
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                }
                else
                {
                    SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                }

                // The bank number, not BankCount, selects the list: bank 1 goes to Result0 and
                // bank 10 to Result9, while any other number stores nothing.
                switch(List_Banks[BankCount])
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
                // The buffer is cleared before GetData so the next reply starts empty; GetData
                // sends the next request from inside this handler.
                data.Clear();
                GetData();
                

            } else if (data.Count == 214)
            {
                // A full 214-byte record is parsed by MIC30Parser and stored by bank number in the
                // same way.
                Program_Log.LogError(e.Data, "");

                if (SearchObject.Type == InterfaceType.OR1)
                {
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                }
                else
                {
                    SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                }

                MIC30Parser parser = new MIC30Parser();

                switch (List_Banks[BankCount])
                {
                    case 1:
                        Result0.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 2:
                        Result1.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 3:
                        Result2.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 4:
                        Result3.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 5:
                        Result4.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 6:
                        Result5.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 7:
                        Result6.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 8:
                        Result7.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 9:
                        Result8.Add(parser.ParseData(data.ToArray()));
                        break;
                    case 10:
                        Result9.Add(parser.ParseData(data.ToArray()));
                        break;
                }
                data.Clear();
                GetData();
            }
        }

        /// <summary>
        /// Starts reading the bank configuration; the result arrives through the config-retrieved
        /// event raised by ReadConfig, not as a return value. A call while another operation is in
        /// progress throws OperationIsNotSupportedException. A memory type other than bank-and-cell
        /// returns without starting anything.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());

            structType = structureType;

            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // Resets the config cursor and the collected replies so that a repeated call
                    // starts again at bank 1.
                    banks = 1;
                    LastInBank.Clear();

                    // The OR1 path connects the adapter and reads the version before the bank
                    // config; other links go straight to ReadConfig.
                    if (SearchObject.Type == InterfaceType.OR1)
                    {
                        _isOperationInProgress = true;

                        // A one-byte frame is sent, then Reset is pulsed for 25 ms and DTR raised
                        // before the first Connect with the meter's serial number and PIN.
                        DataFrame f = new DataFrame(new byte[] { 0x75 }, 0, 0);

                        ((OR1Manager)SearchObject.DataManager).StartCommunication();
                        ((OR1Manager)SearchObject.DataManager).Send(f);
                        ((OR1Manager)SearchObject.DataManager).Reset = true;
                        Thread.Sleep(25);
                        ((OR1Manager)SearchObject.DataManager).Reset = false;
                        ((OR1Manager)SearchObject.DataManager).DTR = true;
                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                        Thread.Sleep(20);

                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                        _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MIC30);

                        // Polls the OR1 status for up to 80 seconds, calling Connect again every
                        // 200 ms while it is connecting, scanning or in any other unlisted state.
                        int pinAttempts = 0;
                        bool connected = false;
                        DateTime ttl = DateTime.Now.AddSeconds(80);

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

                                // An invalid PIN or locked status is retried twice, and the third
                                // such status gives up. Example: InvalidPin, InvalidPin, Locked
                                // make pinAttempts 1 and then 2, then raise PinInvalid. Setting
                                // connected here only ends the loop.
                                case OR1Manager.OR1Status.InvalidPin:
                                case OR1Manager.OR1Status.Locked:
                                    if (pinAttempts < 2)
                                    {
                                        pinAttempts++;
                                        ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                        Thread.Sleep(200);
                                    }
                                    else
                                    {
                                        connected = true;
                                        RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                                    }
                                    break;

                                // After a 500 ms pause, GetVersion sends the version request; the
                                // rest of this phase continues from its reply handler.
                                case OR1Manager.OR1Status.Connected:

                                    connected = true;
                                    Thread.Sleep(500);
                                    GetVersion();
                                    break;

                                default:

                                    ((OR1Manager)SearchObject.DataManager).Connect(_basicInformation.SerialNumber, _basicInformation.PinCode);
                                    Thread.Sleep(200);
                                    break;
                            }
                        } while (!connected && DateTime.Now < ttl);
                       
                        // Running out of the 80 seconds is also reported as PinInvalid.
                        if (DateTime.Now > ttl)
                        {
                            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.PinInvalid);
                            return;
                        }

                    }
                    else
                    {
                        // Non-OR1 links skip the version request and read the bank config right
                        // away.
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                        _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MIC30);

                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

                        ReadConfig();
                    }
                }
            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// Attaches ReceivedEnableMeter and the error handler, then sends the version frame with
        /// Timeout(4000) and DTR low.
        /// </summary>
        private void GetVersion()
        {
            Program_Log.LogError("OR1 Enable:  " + _model.ToString());
            ((OR1Manager)SearchObject.DataManager).StartCommunication();
            ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived += ReceivedEnableMeter;

            MIC30CommandBuilder command = new MIC30CommandBuilder();
            DataFrame dataFrame = command.VersionFrame();
            ((OR1Manager)SearchObject.DataManager).Timeout(4000);
            ((OR1Manager)SearchObject.DataManager).DTR = false;
            ((OR1Manager)SearchObject.DataManager).Send(dataFrame);
        }

        /// <summary>
        /// Reads the version reply as ASCII text. Characters 0 to 6 become the meter name and
        /// characters 10 to 13 the software version. The reply must therefore be at least 14
        /// characters long, or Substring throws. Bank config reading then begins.
        /// </summary>
        private void ReceivedEnableMeter(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
            string sent = Encoding.ASCII.GetString(e.Data);
            _basicInformation.MeterName = sent.Substring(0, 7);
            _basicInformation.SoftwareVersion = sent.Substring(10, 4);

            ReadConfig();
        }

        /// <summary>
        /// Asks banks 1 to 10 in turn for their last cell, one request per call.
        /// OnRetrieveStructureConfigDataFrameReceived advances banks and calls back here. After
        /// bank 10, it closes the link and publishes the config.
        /// </summary>
        private void ReadConfig()
        {
            if (banks < 11)
            {
                Program_Log.LogError("Read Config: Bank - " + banks.ToString());

                // Progress goes from 10% for bank 1 to 100% for bank 10.
                InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));

                MIC30CommandBuilder command = new MIC30CommandBuilder();
                DataFrame dataFrame = command.LastCellinBank(banks);

                if (SearchObject.Type == InterfaceType.OR1)
                {
                    ((OR1Manager)SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                    ((OR1Manager)SearchObject.DataManager).Send(dataFrame);
                }
                else
                {
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                    SearchObject.DataManager.Send(dataFrame);
                }
            } else
            {
                // Once banks reaches 11, the link is stopped and the error subscription dropped;
                // the reply handler has already removed itself.
                if (SearchObject.Type == InterfaceType.OR1)
                {
                    ((OR1Manager)SearchObject.DataManager).StopCommunication();
                    ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                }
                else
                {
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                }

                _isOperationInProgress = false;

                // Replies are copied by position, reply i into the range of bank i+1, so
                // CellRanges must hold at least as many entries as there are replies.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }

                var eventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, eventArgs);
            }
        }

        /// <summary>
        /// The first byte of each reply is taken as the last cell of the bank just asked, so values
        /// range from 0 to 255. banks is advanced here, before ReadConfig checks it, so bank 10's
        /// reply makes it 11 and ends the sequence.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {

            Program_Log.LogError(e.Data, "");

            banks++;
            LastInBank.Add(e.Data[0]);

            if (SearchObject.Type == InterfaceType.OR1)
            {
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            }

            // A 50 ms pause comes between bank queries.
            Thread.Sleep(50);

            ReadConfig();
        }

        /// <summary>
        /// Every low-level communication error is reported as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// While an abort is marked, any error is reported as Aborted instead. The flag is cleared
        /// before the recursive call, so that call reports Aborted once.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            // All three reply handlers and the error handler are removed whatever phase was
            // running, so the next operation starts without stale subscriptions. Only the OR1 link
            // is also disconnected.
            if (SearchObject.Type == InterfaceType.OR1)
            {
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= ReceivedEnableMeter;
                ((OR1Manager)SearchObject.DataManager).DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                ((OR1Manager)SearchObject.DataManager).CommunicationErrorOccured -= OnCommunicationErrorOccured;
                ((OR1Manager)SearchObject.DataManager).Disconnect();
                ((OR1Manager)SearchObject.DataManager).StopCommunication();
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= ReceivedEnableMeter;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.StopCommunication();
            }

            // Cleared before the error event so that a listener can start a new operation.
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
        #endregion


    }
}
