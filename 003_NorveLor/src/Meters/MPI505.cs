/*
 * Reads the banks and cells of an MPI505 meter over SearchObject.DataManager as a chain of single
 * request-reply steps. Each sender subscribes a handler, the handler removes itself when the reply
 * arrives, and it then calls the next step. RetrieveStructureConfig asks banks 0 to 9 for their
 * last selected cell index and returns a BanksAndCellsConfig. ReadStructure takes such a config
 * and runs two passes. ContentsOfCells collects flag bits for every selected cell into
 * Typy_pomiarow. ReadCell and ReadDataCells then fetch one 16-byte record per set flag, parse each
 * cell into a ResultSet and file it by bank number; shared counter fields carry the position
 * between steps.
 */
using _CFEA = NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures.Base;
using NorveLor.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using NorveLor;
using System.Collections;
using System.Threading;

namespace NorveLor.Meters
{
    /// <summary>
    /// Uses the base Meter's _isOperationInProgress flag, SearchObject and Invoke helpers;
    /// operations that start while that flag is set do nothing.
    /// </summary>
    class MPI505 : Meter
    {
        
        /// <summary>
        /// Config of the running operation: the caller's config in ReadStructure, or a new
        /// BanksAndCellsConfig filled in by RetrieveStructureConfig; the parse step casts it to
        /// BanksAndCellsConfig.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// When set, RaiseCommunicationError reports the next error as Aborted; it is cleared after
        /// that report and when a structure read completes.
        /// </summary>
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        private int _lastAvailableBank;
        MemoryStructure.MemoryType structType;


        /// <summary>
        /// BankCount is an index into Banks, not a bank number; CellsCount is the cell being
        /// requested in the current bank and is incremented before each request, which is why it
        /// starts one below the first cell.
        /// </summary>
        int BankCount, CellsCount, count;
        /// <summary>
        /// progress is the percentage denominator, the sum of LastCellInBank over the selected
        /// banks; progressBar counts steps of the current pass and, minus one, indexes
        /// Typy_pomiarow in the data pass.
        /// </summary>
        int progress;
        private int progressBar;


        /// <summary>
        /// Numbers of the banks whose LastCellInBank is above zero, in ascending order.
        /// </summary>
        List<int> Banks = new List<int>();
        /// <summary>
        /// Two entries per Banks entry: index 2k holds that bank's FirstCellInBank, 2k+1 its
        /// LastCellInBank; banks 1 and 4 with ranges 0–5 and 2–7 give {0, 5, 2, 7}.
        /// </summary>
        List<int> CellsInBank = new List<int>();
        /// <summary>
        /// One list per answered flag request, in query order, of the bit positions 0 to 42 set in
        /// that cell's reply; each position becomes the last byte of a Data request.
        /// </summary>
        List<List<int>> Typy_pomiarow = new List<List<int>>();

        /// <summary>
        /// data_temp gathers the chunks of one Data reply until it holds 16 bytes; data keeps the
        /// finished replies of the current cell so they are parsed together.
        /// </summary>
        List<byte> data_temp = new List<byte>();
        List<byte[]> data = new List<byte[]>();

        /// <summary>
        /// One list per bank number 0 to 9 with one ResultSet per cell in read order; cells without
        /// flags get an empty ResultSet. All ten are added to the structure in order, so a list's
        /// position in Structure equals its bank number.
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
        /// First byte of each LastSelectedCellIndex reply, one per bank in request order.
        /// </summary>
        List <int> LastInBank = new List<int>();


/// <summary>
/// Replies collected so far for the current cell, which is also the index within its Typy_pomiarow
/// list of the next type to request.
/// </summary>
int L_p_k;
/// <summary>
/// Next bank to query while reading the config; counts 0..10 and is reset at the start of each config
/// read.
/// </summary>
int banks;

        public MPI505()
        {
            _model = MeterModel.MPI505;
        }

        /// <summary>
        /// Starts an asynchronous read of the cells chosen in config; the result arrives through
        /// InvokeStructureReadingFinished or InvokeOperationError. A MemoryType other than
        /// BANKSANDCELLS throws OperationIsNotSupportedException.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (_isOperationInProgress == false)
            {
                Program_Log.LogError("Meter model:  " + _model.ToString());

                _isOperationInProgress = true;
                // Each operation opens its own session, and the error handler stays attached until
                // the operation ends on any path.
                SearchObject.Initialize(MeterModel.MPI505);
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                SearchObject.DataManager.StartCommunication();

                _currentReadingConfig = config;

                // Everything is reset because the instance can be reused; the Result lists get new
                // instances instead of Clear, so lists handed out in an earlier structure keep
                // their contents.
                Banks.Clear();
                CellsInBank.Clear();
                Typy_pomiarow.Clear();
                data_temp.Clear();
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
                BankCount = 0;
                CellsCount = 0;
                count = 0;
                progress = 0;
                progressBar = 0;

                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);

                    // Only ranges with LastCellInBank above zero are read; each adds its first and
                    // last cell to CellsInBank and its last cell to progress. Progress 0 is
                    // reported once per range.
                    for (int Bank = 0; Bank < ((BanksAndCellsConfig)config).CellRanges.Count; Bank++)
                    {
                       
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        if (((BanksAndCellsConfig)config).CellRanges[Bank].LastCellInBank > 0)
                        {
                            Banks.Add(Bank);
                            CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[Bank].FirstCellInBank);
                            CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[Bank].LastCellInBank);

                            progress += ((BanksAndCellsConfig)config).CellRanges[Bank].LastCellInBank;
                        }
                    }
                    // ContentsOfCells increments before sending, and a first cell of 0 is read
                    // from 1. Example: first 0 gives 0, so cell 1 is requested; first 3 gives 2,
                    // so cell 3 is requested.
                    if (CellsInBank.Count != 0)
                    {
                        if (CellsInBank[0] == 0)
                        {
                            CellsCount = CellsInBank[0];
                        }
                        else
                        {
                            CellsCount = CellsInBank[0] - 1;
                        }
                    }

                    if (Banks.Count != 0)
                    {
                        ContentsOfCells();
                    }
                    else
                    {
                        // Nothing selected: report the empty structure right away. Communication
                        // is stopped and the in-progress flag cleared first.
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        _isOperationInProgress = false;
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                        return;
                    }
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }

            }
        }

        /// <summary>
        /// Flag pass: each call sends one FetchCellContentFlags request, and the reply handler
        /// calls back here. The chain runs until every cell from first to last of each selected
        /// bank has been asked, then stops communication and starts the data pass.
        /// </summary>
        public void ContentsOfCells()
        {
            progressBar++;
            // Example: with progress 20 the fifth call reports (5 / 20) * 100 = 25; results above
            // 100 are not reported.
            float x = ((float)progressBar / (float)progress) * 100;
            if (x <= 100)
            {
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)x));
            }


            CellsCount++;
            // Within the current bank's range. The handler is subscribed before Send and removes
            // itself on arrival, so each subscription serves exactly one reply.
            if (CellsCount <= CellsInBank[(BankCount*2) + 1])
            {
               
                    Program_Log.LogError("Read Data Meas Type: Bank - " + Banks[BankCount] + " Cells - " + CellsCount);
             

                SearchObject.DataManager.DataFrameReceived += OnRetrieveContentsCellsDataFrameReceived;

                MPI505CommandBuilder command = new MPI505CommandBuilder();
                NorveLor.CommunicationHandlers.MessageHandlers.DataFrame dataFrame = command.FetchCellContentFlags(Banks[BankCount], CellsCount) ;
                SearchObject.DataManager.Send(dataFrame);
            }

            else 
            {
                // Moving to the next bank sets CellsCount directly to its first cell (1 if the
                // range starts at 0) with no extra increment, and this call still sends one
                // request.
                if ((BankCount + 1) < Banks.Count)
                    {
                    BankCount++;
                    if (CellsInBank[(BankCount * 2)] == 0)
                    {
                        CellsCount = CellsInBank[(BankCount * 2)] +1;
                    }
                    else
                    {
                        CellsCount = CellsInBank[(BankCount * 2)];
                    }
                    
                        Program_Log.LogError("Read Data Meas Type: Bank - " + Banks[BankCount] + " Cells - " + CellsCount);
                      

                    SearchObject.DataManager.DataFrameReceived += OnRetrieveContentsCellsDataFrameReceived;

                    MPI505CommandBuilder command = new MPI505CommandBuilder();
                    NorveLor.CommunicationHandlers.MessageHandlers.DataFrame dataFrame = command.FetchCellContentFlags(Banks[BankCount], CellsCount);
                    SearchObject.DataManager.Send(dataFrame);
                }
                else
                {
                    // All cells have been asked; the data pass begins in ReadCell on a new
                    // session.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentsCellsDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    
                    ReadCell();
                  
                }
            }
            
        }

        /// <summary>
        /// Reply to a flag request. BitArray numbers bits from the least significant bit of byte 0,
        /// so bit i is bit i%8 of byte i/8; a first byte of 0x05 records types 0 and 2. Reading
        /// positions 0 to 42 needs at least 6 bytes. A null reply adds no list but still advances
        /// the chain.
        /// </summary>
        private void OnRetrieveContentsCellsDataFrameReceived(object sender, _CFEA.FetcherDataReceivedEventArgs e)

        {
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentsCellsDataFrameReceived;

            if (e.Data != null)
            {

                BitArray bits = new BitArray(e.Data);
                List<int> typy = new List<int>();
                for (int i = 0; i < 43; i++)
                {
                    if (bits[i] == true)
                    {
                        typy.Add(i);
                    }

                }

                Typy_pomiarow.Add(typy);
            }
            count++;

            ContentsOfCells();

        }

        /// <summary>
        /// Runs while _isOperationInProgress is still set from ReadStructure. It reopens
        /// communication and resets progressBar, CellsCount and BankCount to the start values of
        /// the flag pass, so progressBar - 1 walks Typy_pomiarow in the same cell order.
        /// </summary>
        public void ReadCell()
        {

            if (_isOperationInProgress == true)
            {
                _isOperationInProgress = true;
                SearchObject.Initialize(MeterModel.MPI505);
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                SearchObject.DataManager.StartCommunication();

                progressBar = 0;
                if (CellsInBank[0] == 0)
                {
                    CellsCount = CellsInBank[0];
                }
                else
                {
                    CellsCount = CellsInBank[0] - 1;
                }

                BankCount = 0;


                data.Clear();
                ReadDataCells();

            }
        }
        /// <summary>
        /// Data pass step for one cell. It skips cells with empty flag lists and sends a Data
        /// request for the first type of the next flagged cell. OnRetrieveDataFrameReceived
        /// requests the remaining types and calls back here; when no bank is left, the structure is
        /// published.
        /// </summary>
        public void ReadDataCells()
        {
            L_p_k = 0;
            data.Clear();


            progressBar++;
            float x = ((float)progressBar / (float)progress) * 100;
            if (x <= 100)
            {
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)x));
            }

            CellsCount++;
            // At the last cells, reading past the end of Typy_pomiarow or Banks throws inside the
            // loop; the empty catch ends the skip and the checks below decide whether to request
            // or finish.
            try
            {
                do
                {
                    // Each empty flag list gets an empty ResultSet and advances CellsCount and
                    // progressBar. If CellsCount is past the current bank's last cell, the
                    // placeholder goes to the next Banks entry (BC = 1), since that cell belongs
                    // to the next bank.
                    if (Typy_pomiarow[progressBar - 1].Count == 0)
                    {
                        int BC = 0;
                        if (CellsCount > CellsInBank[BankCount * 2 + 1])
                        {
                            BC++;
                        }
                        switch (Banks[BankCount + BC])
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
                        CellsCount++;
                       
                        progressBar++;
                    }

                    
                } while (Typy_pomiarow[progressBar - 1].Count == 0);

            }
            catch
            {
            }

                if (CellsCount <= CellsInBank[(BankCount * 2) + 1])
                {
                
        
                        Program_Log.LogError("Read Data: Bank - " + Banks[BankCount] + " Cells - " + CellsCount);


                        SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;

                        MPI505CommandBuilder command = new MPI505CommandBuilder();
                        // Requests the first flagged type of this cell; later types follow from
                        // the reply handler.
                        NorveLor.CommunicationHandlers.MessageHandlers.DataFrame dataFrame = command.Data(Banks[BankCount], CellsCount, Typy_pomiarow[progressBar-1][0]);
                        SearchObject.DataManager.Send(dataFrame);
                   
                }

            else
            {
                if ((BankCount + 1) < Banks.Count)
                {

                    BankCount++;

                    // Number of ResultSets already filed for the new bank, i.e. leading empty
                    // cells added while the previous bank was being read, so they are not
                    // requested again.
                    int CellsInBankLen = 0;
                    switch (Banks[BankCount])
                    {
                        case 0:
                            CellsInBankLen = Result0.Count;
                            break;
                        case 1:
                            CellsInBankLen = Result1.Count;
                            break;
                        case 2:
                            CellsInBankLen = Result2.Count;
                            break;
                        case 3:
                            CellsInBankLen = Result3.Count;
                            break;
                        case 4:
                            CellsInBankLen = Result4.Count;
                            break;
                        case 5:
                            CellsInBankLen = Result5.Count;
                            break;
                        case 6:
                            CellsInBankLen = Result6.Count;
                            break;
                        case 7:
                            CellsInBankLen = Result7.Count;
                            break;
                        case 8:
                            CellsInBankLen = Result8.Count;
                            break;
                        case 9:
                            CellsInBankLen = Result9.Count;
                            break;
                    }

                    // Example: first cell 0 and two placeholders already filed give CellsCount = 0
                    // + 1 + 2 = 3.
                    if (CellsInBank[(BankCount * 2)] == 0)
                    {
                        CellsCount = CellsInBank[(BankCount * 2)] + 1 + CellsInBankLen;
                    }
                    else
                    {
                        CellsCount = CellsInBank[(BankCount * 2)] + CellsInBankLen;
                    }

                        Program_Log.LogError("Read Data: Bank - " + Banks[BankCount] + " Cells - " + CellsCount);


                        SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;

                        MPI505CommandBuilder command = new MPI505CommandBuilder();
                        NorveLor.CommunicationHandlers.MessageHandlers.DataFrame dataFrame = command.Data(Banks[BankCount], CellsCount, Typy_pomiarow[progressBar - 1][0]);
                        SearchObject.DataManager.Send(dataFrame);
                   
                }
                else
                {
                    // Ends the data pass; OnRetrieveDataFrameReceived has already removed itself
                    // after its last reply.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentsCellsDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                    ((BanksAndCellsStructure)(_currentStructure)).Structure.Add(Result0);
                    ((BanksAndCellsStructure)(_currentStructure)).Structure.Add(Result1);
                    ((BanksAndCellsStructure)(_currentStructure)).Structure.Add(Result2);
                    ((BanksAndCellsStructure)(_currentStructure)).Structure.Add(Result3);
                    ((BanksAndCellsStructure)(_currentStructure)).Structure.Add(Result4);
                    ((BanksAndCellsStructure)(_currentStructure)).Structure.Add(Result5);
                    ((BanksAndCellsStructure)(_currentStructure)).Structure.Add(Result6);
                    ((BanksAndCellsStructure)(_currentStructure)).Structure.Add(Result7);
                    ((BanksAndCellsStructure)(_currentStructure)).Structure.Add(Result8);
                    ((BanksAndCellsStructure)(_currentStructure)).Structure.Add(Result9);
                    // Both flags are cleared before the finished event, so a handler of that event
                    // can start a new operation.
                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));

                }
            }


        }

        /// <summary>
        /// Chunks are appended until data_temp holds exactly 16 bytes, the expected reply length.
        /// The reply is then stored, and either the next flagged type of the same cell is
        /// requested, or the cell's replies are parsed into one ResultSet, filed by bank number,
        /// and ReadDataCells moves on.
        /// </summary>
        private void OnRetrieveDataFrameReceived(object sender, _CFEA.FetcherDataReceivedEventArgs e)
        {
            data_temp.AddRange(e.Data);
            if (data_temp.Count == 16)
            {
                NorveLor.Program_Log.LogError(data_temp.ToArray(), "");
                

                SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrameReceived;
                L_p_k++;

                // ToArray copies, so clearing data_temp afterwards leaves the stored reply intact.
                data.Add(data_temp.ToArray());
                data_temp.Clear();
                
                // Example: flags {0, 2, 5} send Data requests with types 0, 2 and 5; after the
                // third reply L_p_k is 3 and the cell is parsed.
                if (L_p_k < Typy_pomiarow[progressBar-1].Count)
                {
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;

                    MPI505CommandBuilder command = new MPI505CommandBuilder();
                    NorveLor.CommunicationHandlers.MessageHandlers.DataFrame dataFrame = command.Data(Banks[BankCount], CellsCount, Typy_pomiarow[progressBar-1][L_p_k]);
                    SearchObject.DataManager.Send(dataFrame);

                }
                else
                {




                    MPI505Parser metyrParser = new MPI505Parser();
                    // The bank number, not BankCount, picks the list, so a cell lands in the
                    // Result list matching its bank.
                    switch (Banks[BankCount])
                    {
                        case 0:
                            Result0.Add(metyrParser.ParseData(data, (BanksAndCellsConfig)_currentReadingConfig));
                            break;
                        case 1:
                            Result1.Add(metyrParser.ParseData(data, (BanksAndCellsConfig)_currentReadingConfig));
                            break;
                        case 2:
                            Result2.Add(metyrParser.ParseData(data, (BanksAndCellsConfig)_currentReadingConfig));
                            break;
                        case 3:
                            Result3.Add(metyrParser.ParseData(data, (BanksAndCellsConfig)_currentReadingConfig));
                            break;
                        case 4:
                            Result4.Add(metyrParser.ParseData(data, (BanksAndCellsConfig)_currentReadingConfig));
                            break;
                        case 5:
                            Result5.Add(metyrParser.ParseData(data, (BanksAndCellsConfig)_currentReadingConfig));
                            break;
                        case 6:
                            Result6.Add(metyrParser.ParseData(data, (BanksAndCellsConfig)_currentReadingConfig));
                            break;
                        case 7:
                            Result7.Add(metyrParser.ParseData(data, (BanksAndCellsConfig)_currentReadingConfig));
                            break;
                        case 8:
                            Result8.Add(metyrParser.ParseData(data, (BanksAndCellsConfig)_currentReadingConfig));
                            break;
                        case 9:
                            Result9.Add(metyrParser.ParseData(data, (BanksAndCellsConfig)_currentReadingConfig));
                            break;
                    }
                    count++;

                    ReadDataCells();

                   



                }
            }

        }
        /// <summary>
        /// Reads the bank configuration with one LastSelectedCellIndex request per bank 0 to 9,
        /// chained through OnRetrieveStructureConfigDataFrameReceived, and delivers it through
        /// InvokeConfigRetrievingFinished. Unsupported types close the session and clear the flag
        /// before throwing.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            if (_isOperationInProgress == false)
            {
                _isOperationInProgress = true;
                SearchObject.Initialize(MeterModel.MPI505);
                SearchObject.DataManager.StartCommunication();
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.Timeout(5000);

                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MPI505);
                    banks = 0;
                    LastInBank.Clear();

                    ReadConfig();
                    
                }
                else
                {
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
                }
            }
        }
        private void ReadConfig()
        {
            // Reports 0, 10, … 90 over the ten requests.
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));
            Program_Log.LogError("Read Config: Bank - " + banks);
            if (banks < 10)
            {

                MPI505CommandBuilder command = new MPI505CommandBuilder();
                NorveLor.CommunicationHandlers.MessageHandlers.DataFrame dataFrame = command.LastSelectedCellIndex(banks);
                SearchObject.DataManager.Send(dataFrame);
            }
        }
        /// <summary>
        /// Each reply stores its first byte as one bank's last selected cell. After the tenth
        /// reply, communication stops, the values go into CellRanges 0 to 9 and the config is
        /// returned.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, _CFEA.FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            banks++;
            LastInBank.Add(e.Data[0]);
            if (banks < 10)
            {
                    
                ReadConfig();
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                // LastInBank[i] belongs to bank i because requests go out in bank order and one
                // reply is stored per request.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }

                ConfigRetrievedEventArgs eventArgs;
                {
                    eventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);
                }

                InvokeConfigRetrievingFinished(this, eventArgs);
            }
        }

        #region HELPER FUNCTIONS

        /// <summary>
        /// Every fetcher communication error is reported as ConnectionLost, or Aborted when an
        /// abort is marked.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, _CFEA.FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Ends whichever operation runs: the handlers of all three chains and the error handler
        /// are removed, communication stops and the in-progress flag is cleared before the error
        /// event, then the abort mark resets.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            //if the operation is aborted, the eventArgs are overwritten
            if (_isMarkedForAbort)
            {
                errorType = OperationErrorEventArgs.OperationErrorType.Aborted;
            }

            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentsCellsDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }

        #endregion
    }
}
