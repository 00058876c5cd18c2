/*
 * Reads an MIC15k1 meter through the search object's data manager in two asynchronous phases.
 * RetrieveStructureConfig walks banks 1 to 10. For each bank it asks for the last used cell index
 * and the occupancy bytes, then reports a BanksAndCellsConfig. ReadStructure then walks the chosen
 * banks cell by cell: each occupied cell is requested, its reply parsed, its logger frames read
 * until one starts with zero, and the result appended to that bank's list, while unoccupied cells
 * get empty entries. Every step subscribes a DataFrameReceived handler before sending; the handler
 * removes itself and starts the next step, so one request is outstanding at a time.
 */
using System;
using System.Collections.Generic;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System.Windows.Forms;
using System.Threading;
using System.Management;
using NorveLor.Meters.MIC.MIC15k1;

namespace NorveLor.Meters
{
    /// <summary>
    /// All read state lives in fields, so one instance runs one operation at a time; while
    /// _isOperationInProgress is set, a further ReadStructure or RetrieveStructureConfig call
    /// returns without doing anything.
    /// </summary>
    class MIC15k1 : Meter
    {

        /// <summary>
        /// The structure filled by ReadStructure; the ten bank lists are appended to it once the
        /// last chosen bank is done.
        /// </summary>
        private MemoryStructure _currentStructure;
        /// <summary>
        /// Parsed reply of the most recent cell request, kept until that cell's logger frames
        /// arrive and the two are combined into a CellStructure.
        /// </summary>
        private MIC.MIC15k1.ResultStructure structure;
        /// <summary>
        /// Raw logger frames of the current cell in arrival order; replaced at the start of each
        /// cell's logger read.
        /// </summary>
        private List<Byte[]> m_logger;
        private StructureConfig _currentReadingConfig;
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// Set by AbortOperation, checked before each cell and in RaiseCommunicationError, and
        /// cleared when an operation ends.
        /// </summary>
        private bool _isMarkedForAbort;

        /// <summary>
        /// One list per bank, Result0 for bank 1 up to Result9 for bank 10, each getting one entry
        /// per cell, with an empty ResultSet for unoccupied cells.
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
        /// One or two CellStructures waiting to be parsed into a single ResultSet; two when the
        /// first cell's MainFlags.isRComplex is set.
        /// </summary>
        List<MIC.MIC15k1.CellStructure> results = new List<MIC.MIC15k1.CellStructure>();


        public MIC15k1()
            : base()
        {
            _model = MeterModel.MIC15k1;
        }
        /// <summary>
        /// BankCount is an index into List_Banks, not a count, and CellsCount is the cell number
        /// being read in that bank.
        /// </summary>
        private int BankCount;
        private int CellsCount;

        private int count = 0;
        /// <summary>
        /// progress is the total used for percentages, the sum of LastCellInBank over the chosen
        /// banks; progressBar counts readCellsInBank calls so far.
        /// </summary>
        private int progress = 0;
        private int progressBar = 0;

        /// <summary>
        /// Makes the device start reading it's memory - 1.2.
        /// </summary>
        /// <param name="config">Structure configuration to be read</param>
        public override void ReadStructure(StructureConfig config)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            SearchObject.DataManager.Timeout(4000);
            // A call made while an operation runs is dropped, not queued.
            if (_isOperationInProgress)
                return;
            _isOperationInProgress = true;
            _isMarkedForAbort = false;
            //instantiate other utility classes needed
            SearchObject.Initialize(MeterModel.MIC15k1);

            //save current config
            _currentReadingConfig = config;

            // Only banks-and-cells reading exists; any other memory type throws after clearing the
            // busy flag.
            switch (config.MemoryType)
            {
                case MemoryStructure.MemoryType.BANKSANDCELLS:
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    // All per-read state is reset here because the same instance serves later
                    // reads.
                    List_Banks = new List<int>(); List_CellsInBank = new List<int>(); results = new List<MIC.MIC15k1.CellStructure>();
                    BankCount = 0; CellsCount = 0; progress = 0; progressBar = 0;
                    Result0 = new List<ResultSet>(); Result1 = new List<ResultSet>(); Result2 = new List<ResultSet>(); Result3 = new List<ResultSet>(); Result4 = new List<ResultSet>();
                    Result5 = new List<ResultSet>(); Result6 = new List<ResultSet>(); Result7 = new List<ResultSet>(); Result8 = new List<ResultSet>(); Result9 = new List<ResultSet>();

           

                    // Banks whose LastCellInBank is 0 are skipped. Each kept bank adds its number
                    // (index plus one) to List_Banks and its first and last cell to
                    // List_CellsInBank as a pair, so the k-th kept bank's range sits at indexes 2k
                    // and 2k+1. Example: ranges (1,5), (0,0), (0,3) give List_Banks [1,3],
                    // List_CellsInBank [1,5,0,3] and progress 8.
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i + 1);

                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        }
                    }

                    // readCellsInBank increments CellsCount before using it, so it is set one
                    // below the first cell, and a first cell of 0 counts as 1. Example: first cell
                    // 1 gives 0, so cell 1 is read first; first cell 0 also gives 0.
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

                    // With no bank chosen, the finish event fires at once with the freshly built
                    // structure and nothing is sent to the device.
                    if (List_Banks.Count != 0)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));


                        // The error handler stays attached for the whole read and is removed on
                        // completion or in RaiseCommunicationError.
                        SearchObject.DataManager.CommunicationErrorOccured +=
                            OnCommunicationErrorOccured;

                        SearchObject.DataManager.StartCommunication();
                        readCellsInBank();
                    }
                    else
                    {
                        _isOperationInProgress = false;
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                    
                    break;
                default:
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
            }
        }

        List<int> List_Banks = new List<int>();
        List<int> List_CellsInBank = new List<int>();
        int bank = 1;
        List<int> LastInBank = new List<int>();


        /// <summary>
        /// Advances to the next cell and either records it as empty, requests it from the meter,
        /// moves on to the next bank, or completes the read. It is called again from the logger
        /// handler after each cell, and calls itself directly for empty cells, so a long run of
        /// unoccupied cells nests that many calls.
        /// </summary>
        private void readCellsInBank()
        {
            // Abort takes effect here, before a new cell is requested, and is reported as an
            // Aborted error.
            if (_isMarkedForAbort)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }
            // The percentage uses the counters before they advance. Example: progressBar 2 of
            // progress 8 gives 25.
            float percent = ((float)progressBar / (float)progress) * 100;

            InvokeOperationProgress(this, new OperationProgressEventArgs((int)percent));

            progressBar++;
            CellsCount++;


            // Index BankCount*2+1 holds the current bank's last cell.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                // Cells that the occupancy data marks as having no measurement get an empty
                // ResultSet and are not requested, so the bank list stays aligned with cell
                // numbers.
                if (!m_occupanceBank.checkIsMeasurements(List_Banks[BankCount], CellsCount)) {
                    addEmptyCells();
                    readCellsInBank();
                    return;
                }
                    




                MIC5010CommandBuilder builder = new MIC5010CommandBuilder();
                DataFrame df = builder.ReadSelectedCellFrame(List_Banks[BankCount], CellsCount);


                // The handler is attached before Send so the reply cannot arrive with nothing
                // listening; it removes itself on arrival.
                SearchObject.DataManager.DataFrameReceived +=
                    OnReadBanksAndCellsStructureDataFrameReceived;

                SearchObject.DataManager.Send(df);
            }
            else
            {
                // The current bank is exhausted; move to the next chosen bank if there is one,
                // otherwise finish.
                if (BankCount + 1 < List_Banks.Count)
                {
                    BankCount++;

                    // In this branch CellsCount is used without the increment, so it is set to the
                    // first cell itself, with 0 read as cell 1.
                    if (List_CellsInBank[(BankCount * 2)] == 0)
                    {
                        CellsCount = List_CellsInBank[(BankCount * 2)] + 1;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[(BankCount * 2)];
                    }
                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                    if (!m_occupanceBank.checkIsMeasurements(List_Banks[BankCount], CellsCount)) {
                        addEmptyCells();
                        readCellsInBank();
                        return;
                    }








                    MIC5010CommandBuilder builder = new MIC5010CommandBuilder();
                    DataFrame df = builder.ReadSelectedCellFrame(List_Banks[BankCount], CellsCount);


                    SearchObject.DataManager.DataFrameReceived +=
                        OnReadBanksAndCellsStructureDataFrameReceived;

                    SearchObject.DataManager.Send(df);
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

                    // The ten bank lists were appended just above in fixed order from bank 1 to
                    // 10, including banks that were not chosen, which stay empty. The link is then
                    // closed and both handlers removed before the finish event.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -=
                        OnReadBanksAndCellsStructureDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));

                }
            }

        }

        /// <summary>
        /// Appends an empty ResultSet to the current bank's list; a bank number outside 1 to 10
        /// matches no case and nothing is added.
        /// </summary>
        private void addEmptyCells() {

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
        }

        /// <summary>
        /// Handles the reply to a cell request: it parses the reply into structure, then starts the
        /// logger read for the same cell. Any exception, including a parse failure, ends the read
        /// as ConnectionLost.
        /// </summary>
        private void OnReadBanksAndCellsStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            try
            {
                Program_Log.LogError(e.Data, "");
                SearchObject.DataManager.DataFrameReceived -=
                    OnReadBanksAndCellsStructureDataFrameReceived;

                structure = new MIC.MIC15k1.ResultStructure(e.Data);
                readLogger();


            }
            catch (Exception)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            }




        }



        /// <summary>
        /// Starts a fresh logger read for the current bank and cell; m_logger is replaced so frames
        /// from the previous cell do not mix in.
        /// </summary>
        private void readLogger()
        {
            MIC15k1CommandBuilder builder = new MIC15k1CommandBuilder();
            m_logger = new List<Byte[]>();

            SearchObject.DataManager.DataFrameReceived +=
                OnReadLoggerFirstFrameReceived;

 

            SearchObject.DataManager.Send(builder.loggerStartRead(List_Banks[BankCount], CellsCount));

        }

        /// <summary>
        /// Handles every logger frame, not only the first. It collects the frame and, while the
        /// frame's first byte is nonzero, asks for the next one, attaching itself again through
        /// readNextLogger.
        /// </summary>
        private void OnReadLoggerFirstFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            m_logger.Add(e.Data);

            Program_Log.LogError(e.Data, "");
            SearchObject.DataManager.DataFrameReceived -=
                   OnReadLoggerFirstFrameReceived;

            // A leading zero byte ends the logger; the collected frames, including this last one,
            // are parsed together with the cell reply.
            if (e.Data[0] == 0)
            {
                MIC.MIC15k1.LoggerParser logger = new MIC.MIC15k1.LoggerParser(m_logger);
               
                results.Add(new MIC.MIC15k1.CellStructure(structure, logger));

                // When the first cell of a pair is R-complex, parsing waits and the next cell is
                // read, so both reach parseMeasurement together.
                if (structure.MainFlags.isRComplex && results.Count == 1)
                {
                    readCellsInBank();
                }
                else
                {
                    // parseMeasurement turns the one or two pending CellStructures into a single
                    // ResultSet for the current bank.
                    MIC15k1Parser parser = new MIC15k1Parser();
                    switch (List_Banks[BankCount])
                    {
                        case 1:
                            Result0.Add(parser.parseMeasurement(results));
                            break;
                        case 2:
                            Result1.Add(parser.parseMeasurement(results));
                            break;
                        case 3:
                            Result2.Add(parser.parseMeasurement(results));
                            break;
                        case 4:
                            Result3.Add(parser.parseMeasurement(results));
                            break;
                        case 5:
                            Result4.Add(parser.parseMeasurement(results));
                            break;
                        case 6:
                            Result5.Add(parser.parseMeasurement(results));
                            break;
                        case 7:
                            Result6.Add(parser.parseMeasurement(results));
                            break;
                        case 8:
                            Result7.Add(parser.parseMeasurement(results));
                            break;
                        case 9:
                            Result8.Add(parser.parseMeasurement(results));
                            break;
                        case 10:
                            Result9.Add(parser.parseMeasurement(results));
                            break;
                    }
                    // A pair of cells yields one ResultSet, so an empty entry is added for the
                    // second cell, keeping one entry per cell number.
                    if (results.Count == 2)
                    {
                        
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
                    }
                    // results is replaced before the next cell, so each cell or pair starts from
                    // an empty list.
                    results = new List<MIC.MIC15k1.CellStructure>();
                    readCellsInBank();
                }
 
            }
            else
            {
                readNextLogger();
            }
            
        }

        /// <summary>
        /// Requests the following logger frame; this request carries 0 for both bank and cell
        /// whatever the current position.
        /// </summary>
        private void readNextLogger()
        {
            MIC15k1CommandBuilder builder = new MIC15k1CommandBuilder();

            SearchObject.DataManager.DataFrameReceived +=
                OnReadLoggerFirstFrameReceived;



            SearchObject.DataManager.Send(builder.loggerNextRead(0,0));

        }

        
        /// <summary>
        /// Sends request to retrieve structure configuration from an device - 1.3.1. and 1.4.1.
        /// </summary>
        /// <param name="structureType">Type of structure to retrieve the config for.</param>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            this.structType = structureType;
            if (_isOperationInProgress)
                return;
            _isOperationInProgress = true;
            
            // A new OccupancyBank is filled bank by bank here, and readCellsInBank consults it
            // later, so this retrieval has to run before ReadStructure on the same instance.
            m_occupanceBank = new OccupancyBank();        
            bank = 1;
            LastInBank = new List<int>();

            SearchObject.Initialize(MeterModel.MIC15k1);

            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

            _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MIC15k1);

            switch (structureType)
            {
                case MemoryStructure.MemoryType.BANKSANDCELLS:
                    // Only serial port and Bluetooth links are handled; any other interface throws
                    // after clearing the busy flag.
                    switch (SearchObject.Type)
                    {
                        case Meter.InterfaceType.SerialPort:
                        case Meter.InterfaceType.Bluetooth:
                            SearchObject.DataManager.StartCommunication();
                            SearchObject.DataManager.CommunicationErrorOccured +=
                                OnCommunicationErrorOccured;
                            ReadConfig();

                            break;
                        default:
                            _isOperationInProgress = false;
                            throw new OperationIsNotSupportedException();
                    }
                    break;


                default:
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
            }

        }


        OccupancyBank m_occupanceBank;


        /// <summary>
        /// Config loop over banks 1 to 10. Each pass sends the last-cell query; its reply handler
        /// sends the occupancy query, and the occupancy handler increments bank and calls back
        /// here. Progress is bank times ten, from 10 for bank 1 up to 100 for bank 10.
        /// </summary>
        private void ReadConfig()
        {
            if (bank < 11)
            {
                InvokeOperationProgress(this, new OperationProgressEventArgs(bank * 10));
                MIC15k1CommandBuilder builder = new MIC15k1CommandBuilder();


                SearchObject.DataManager.DataFrameReceived +=
                   OnRetrieveStructureConfigDataFrameReceived;


                DataFrame df = builder.LastSelectedCellIndex(bank);
                    SearchObject.DataManager.Timeout(4000);
                SearchObject.DataManager.Send(df);
            }
            else
            {
                // After bank 10 the link is closed and the handlers removed. The collected
                // last-cell indices are then copied into CellRanges in bank order, index 0 for
                // bank 1.
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;


                SearchObject.DataManager.DataFrameReceived -=
                    OnRetrieveStructureConfigDataFrameReceived;

                
                SearchObject.DataManager.CommunicationErrorOccured -=
              OnCommunicationErrorOccured;


                _isOperationInProgress = false;

                
                for (int i = 0; i < LastInBank.Count; i++) {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }

                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);
            }


        }



        /// <summary>
        /// Occupancy bytes of the current bank, gathered across frames.
        /// </summary>
        List<Byte> data;
    
     
        /// <summary>
        /// Stores the first byte of the reply as the bank's last used cell index, then chains the
        /// occupancy request for the same bank.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
        SearchObject.DataManager.DataFrameReceived -=
                    OnRetrieveStructureConfigDataFrameReceived;


            LastInBank.Add((int)e.Data[0]);



            // The occupancy handler is attached and data is reset before Send, so counting starts
            // at zero for this bank.
            SearchObject.DataManager.DataFrameReceived +=
                onOccupanceBankReceived;



            MIC15k1CommandBuilder builder = new MIC15k1CommandBuilder();

           data = new List<byte>();


            SearchObject.DataManager.Send(builder.occupacyCells(bank));




        }

        /// <summary>
        /// Occupancy bytes may come in several frames, so they are accumulated. The bank is stored
        /// and the loop advances once exactly 15 bytes are collected; until then the handler stays
        /// attached for more.
        /// </summary>
        private void onOccupanceBankReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);

            if (data.Count == 15) {
                SearchObject.DataManager.DataFrameReceived -=
                    onOccupanceBankReceived;

             
                m_occupanceBank.addBank(bank, data.ToArray());

                bank++;

                // Pauses 100 ms before the next bank's query, blocking the thread that delivered
                // this frame.
                Thread.Sleep(100);

                ReadConfig();
            }

                

        }

        /// <summary>
        /// Aborts the operation - 1.4., state 4.3. transition.
        /// </summary>
        public override void AbortOperation()
        {
            // Only sets a flag. It takes effect before the next cell is read, or when a
            // communication error arrives, which is then reported as Aborted instead of
            // ConnectionLost.
            _isMarkedForAbort = true;
        }

        /// <summary>
        /// Any link error from the data manager ends the operation as ConnectionLost, or as Aborted
        /// if an abort is pending.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Common exit for failures. If an abort is pending, the flag is cleared and the method
        /// reruns with Aborted, so that type is reported whatever was passed in. Then every handler
        /// either operation may have attached is removed, the link stopped and the busy flag
        /// cleared before OperationError fires.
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
            SearchObject.DataManager.DataFrameReceived -= OnReadBanksAndCellsStructureDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= onOccupanceBankReceived;
            SearchObject.DataManager.DataFrameReceived -= OnReadLoggerFirstFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;

            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
