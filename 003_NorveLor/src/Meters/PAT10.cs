using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;


namespace NorveLor.Meters
{
    /// <summary>
    /// PAT10 meter communication class
    /// </summary>
    class PAT10 : Meter
    {
        #region Fields

        /// <summary>
        /// Checked only by RaiseCommunicationError, which reports Aborted instead of the given
        /// error type when it is set; the data read, settings read and settings write chains clear
        /// it when they finish.
        /// </summary>
        private bool _isMarkedForAbort;
        /// <summary>
        /// Config being filled by the bank-size retrieval; ReadConfig writes the collected
        /// last-cell values into its CellRanges before handing it out in ConfigRetrievedEventArgs.
        /// </summary>
        StructureConfig _currentReadingConfig;                          // Current structure configuration to read
        /// <summary>
        /// Structure handed back by the bank read; GetData appends the ten per-bank result lists to
        /// it at the end.
        /// </summary>
        MemoryStructure _currentStructure;                              //The current structure loaded from the SlaveManager.
        /// <summary>
        /// Settings structure filled by the settings read chain; ReadSettings adds
        /// MeterConfigutation to it as a single dictionary when step eight is reached.
        /// </summary>
        MemoryStructure _currentSettingsStructure;
        MemoryStructure.MemoryType structType;                          // The current retrieved
        /// <summary>
        /// Index into List_Banks of the bank being read, not the bank number itself; that bank's
        /// first and last cells sit at List_CellsInBank[BankCount*2] and [BankCount*2+1].
        /// </summary>
        int BankCount = 0;                                              // count bank from list
        /// <summary>
        /// Number of the cell last requested; GetData increments it before each request, so it is
        /// primed to one below the first cell to read.
        /// </summary>
        int CellsCount = 0;                                             // count celss from list
        private List<int> List_Banks = new List<int>();                 // Lista Banks
        /// <summary>
        /// Holds two entries per readable bank, first cell then last cell, in the same order as
        /// List_Banks; for readable banks 2 and 5 it would be [first2, last2, first5, last5].
        /// </summary>
        private List<int> List_CellsInBank = new List<int>();           // Lista Cells
        private int count = 0;                                          // count settings
        /// <summary>
        /// Denominator for the percentage in GetData: the sum of LastCellInBank over banks that
        /// have cells, so it is above zero whenever GetData runs.
        /// </summary>
        private int progress;                                           // the loading bar
        /// <summary>
        /// Number of GetData calls so far in the current read, used as the numerator for the
        /// percentage.
        /// </summary>
        private int progressBar;                                        // the loading bar
        /// <summary>
        /// Next bank number, starting at 1, that ReadConfig asks about; reaching 11 ends the config
        /// retrieval.
        /// </summary>
        int banks = 1;                                                  // count
        /// <summary>
        /// One entry per answered bank, holding the first byte of its reply, so each value is 0 to
        /// 255; index i belongs to bank i + 1.
        /// </summary>
        List<int> LastInBank = new List<int>();                         // count last in bank
        /// <summary>
        /// Step counter shared by the settings read and settings write chains: steps 1 to 6 are
        /// per-mode blocks, step 7 is the meter block, step 8 finishes.
        /// </summary>
        int GetSettingsCount = 1;                                       // count nr. of settings
        /// <summary>
        /// Keyed by MANUAL, CLI, CLII, IEC, PRCD10, PRCD30 and MeterSettings; the write chain looks
        /// up the same keys in the first dictionary of the structure it sends.
        /// </summary>
        private Dictionary<string, ResultSet> MeterConfigutation = new Dictionary<string, ResultSet>();     //dictionary with sets of configuration's setting
        /// <summary>
        /// OnDataMes picks one of these ten lists by bank number 1 to 10, and GetData adds all ten
        /// to the structure in bank order, empty ones included, so a list's position in the
        /// structure is its bank number minus one.
        /// </summary>
        private List<ResultSet> Result0 = new List<ResultSet>();         // bank 1 cells
        private List<ResultSet> Result1 = new List<ResultSet>();         // bank 2
        private List<ResultSet> Result2 = new List<ResultSet>();         // bank 3
        private List<ResultSet> Result3 = new List<ResultSet>();         // bank 4
        private List<ResultSet> Result4 = new List<ResultSet>();         // bank 5
        private List<ResultSet> Result5 = new List<ResultSet>();         // bank 6
        private List<ResultSet> Result6 = new List<ResultSet>();         // bank 7
        private List<ResultSet> Result7 = new List<ResultSet>();         // bank 8
        private List<ResultSet> Result8 = new List<ResultSet>();         // bank 9
        private List<ResultSet> Result9 = new List<ResultSet>();         // bank 10
        /// <summary>
        /// Reply bytes collected for the current cell request; GetData replaces it before each
        /// request, so each request starts from an empty buffer.
        /// </summary>
        private List<byte> data;                                        // data
        /// <summary>
        /// Structure passed to SendStructure; OnRetrieveFrame looks up the wanted values in its
        /// first dictionary.
        /// </summary>
        SettingsStructure setingsToSend;                                // settings to write
        #endregion

        #region Constructors

        /// <summary>
        /// Builds an instance of the PAT10 class
        /// </summary>
        public PAT10()
            : base()
        {
            // The model is passed to SearchObject.Initialize and PAT10Parser and selects the
            // serial number prefix in OnSerialNumberReceived.
            _model = MeterModel.PAT10;
        }

        #endregion

        #region Base Overrides


        /// <summary>
        /// Read the memory strucuture from the Meter as describes by the Configuration 
        /// </summary>
        /// <param name="config">The StructureConfig that should have been received from a previous retrieving from an specific meter.</param>
        public override void ReadStructure(StructureConfig config)
        {
            // Program_Log.LogError is used here and below for ordinary tracing, not only for
            // failures.
            Program_Log.LogError("Meter model:  " + _model.ToString());
            // While another operation runs, the call returns without doing anything and without
            // raising an event.
            if (!_isOperationInProgress)
            {
                switch (config.MemoryType)
                {
                    case MemoryStructure.MemoryType.BANKSANDCELLS: //read the actual data
                        // The structure is created before any reading so that the empty-bank path
                        // below can still return it.
                        _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                        // Every per-read field is reset because the same instance can be used for
                        // later reads; stale bank lists or results would otherwise be carried into
                        // the new structure.
                        List_Banks = new List<int>();
                        List_CellsInBank = new List<int>();
                        BankCount = 0;
                        CellsCount = 0;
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

                        // Turns the config into the flat lists GetData walks: bank number i + 1
                        // for each CellRanges entry whose last cell is above zero, plus that
                        // bank's first and last cells.
                        for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; ++i)
                        {
                            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                            if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)//daca bankul nu are celule nu citesti
                            {
                                List_Banks.Add(i + 1);
                                List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                                List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);

                                progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank; // calculez progress bar
                            }

                            // CellsCount is primed from the first readable bank only (index 0 of
                            // the list), one below its first cell because GetData increments
                            // before sending; a first cell of 0 is primed to 0, so reading starts
                            // at cell 1, and a first cell of 5 is primed to 4, so the first
                            // request is for cell 5.
                            if (List_CellsInBank.Count != 0)
                            {
                                if (List_CellsInBank[0] == 0)
                                {
                                    CellsCount = List_CellsInBank[0];
                                }
                                else
                                {
                                    CellsCount = List_CellsInBank[0] - 1; // daca primul element din banc este diferit de 0 atunci conteraza de la acesta -1
                                }
                            }
                        }

                        // With no readable bank there is nothing to request, so the finished event
                        // is raised at once with a structure holding no bank lists.
                        if (List_Banks.Count != 0)
                        {
                            // The flag is set before communication starts, so a second
                            // ReadStructure during the chain is ignored.
                            _isOperationInProgress = true;

                            SearchObject.Initialize(Meter.MeterModel.PAT10);
                            // The error handler stays attached for the whole chain and is detached
                            // by GetData after the last cell or by RaiseCommunicationError.
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            SearchObject.DataManager.StartCommunication();
                            // Starts the chain; each complete reply handled by OnDataMes calls
                            // GetData again.
                            GetData();
                        }

                        else{
                            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                        }
                        break;
                        
                    case MemoryStructure.MemoryType.Settings://read settings
                        // The settings read resets its step counter and dictionary and then runs
                        // ReadSettings, which sets the operation flag itself.
                        _currentSettingsStructure = new SettingsStructure((SettingsConfig)config);
                        GetSettingsCount = 1;
                        MeterConfigutation = new Dictionary<string, ResultSet>();
                        ReadSettings();
                        break;

                    default:
                        // Memory types other than the two above are refused with an exception.
                        throw new OperationIsNotSupportedException();

                }
            }
        }
        #endregion
        #region Read
        /// <summary>
        /// Sends the next cell request or, after the last cell of the last readable bank, finishes
        /// the read. Example with bank 2 (cells 1 to 3) and bank 5 (cells 4 to 4) and CellsCount
        /// primed to 0: three calls request bank 2 cells 1, 2 and 3; the fourth sees 4 &gt; 3,
        /// moves to index 1 and requests bank 5 cell 4; the fifth sees 5 &gt; 4 with no bank left
        /// and finishes.
        /// </summary>
        private void GetData()// read data
        {
            data = new List<byte>();

            // Float division, so the percentage does not truncate to zero: with progress 12 and
            // progressBar 3 it reports 25.
            float percents = (float)progressBar / (float)progress * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)percents));

            progressBar += 1;

            // Incremented before the range check; when the current bank is exhausted the branch
            // below replaces this value with the next bank's start.
            CellsCount += 1;

            // Still inside the current bank's range, so the next cell of the same bank is
            // requested.
            if (CellsCount <= List_CellsInBank[BankCount*2+1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
                PAT10CommandBuilder builder = new PAT10CommandBuilder();

                var dataFrame = builder.ReadCellsData(List_Banks[BankCount], CellsCount);
                // One subscription per outstanding request; OnDataMes removes it once the full
                // reply has arrived.
                SearchObject.DataManager.DataFrameReceived += OnDataMes;
                SearchObject.DataManager.Send(dataFrame);
            }
            else if (BankCount + 1 < List_Banks.Count)
            {
                BankCount += 1;

                // A bank whose first cell is 0 starts at cell 1, otherwise at its first cell;
                // there is no decrement here because this value is sent directly without another
                // increment.
                if (List_CellsInBank[BankCount * 2] == 0)
                {
                    CellsCount = List_CellsInBank[BankCount*2] + 1;
                }
                else
                {
                    CellsCount = List_CellsInBank[BankCount*2];
                }
                
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());

                PAT10CommandBuilder builder = new PAT10CommandBuilder();

                var dataFrame = builder.ReadCellsData(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.DataFrameReceived += OnDataMes;
                SearchObject.DataManager.Send(dataFrame);
            }
            else
            {
                // Last bank done: detach handlers, assemble the result lists, stop communication
                // and report.
                SearchObject.DataManager.DataFrameReceived -= OnDataMes;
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

                // Communication is stopped and the flags cleared before the finished event is
                // raised, so a handler of that event can start another operation.
                SearchObject.DataManager.StopCommunication();
                _isMarkedForAbort = false;
                _isOperationInProgress = false;
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
            }
        }
        /// <summary>
        /// Collects reply fragments for one cell request and, once exactly 264 bytes have
        /// accumulated, parses them into the result list of the current bank and requests the next
        /// cell. A fragment that leaves the buffer short only appends and returns, keeping the
        /// subscription for the rest of the reply.
        /// </summary>
        private void OnDataMes(object sender, FetcherDataReceivedEventArgs e)// recieve data from read
        {
            
            data.AddRange(e.Data);
            Program_Log.LogError(e.Data, "");
            if (data.Count == 264)
            {
                // Detached before parsing so that the following GetData call attaches a single
                // fresh subscription.
                SearchObject.DataManager.DataFrameReceived -= OnDataMes;
                var Parser = new PAT10Parser();
                // Results are routed by bank number, not by BankCount; a bank number outside 1 to
                // 10 matches no parsing case and its data is dropped.
                switch (List_Banks[BankCount])
                {
                    case 1: // decode the data frame
                        {
                            Result0.Add(Parser.ParseData(data.ToArray(), _model));
                            break;
                        }
                    case 2:
                        {
                            Result1.Add(Parser.ParseData(data.ToArray(), _model));
                            break;
                        }
                    case 3:
                        {
                            Result2.Add(Parser.ParseData(data.ToArray(), _model));
                            break;
                        }
                    case 4:
                        {
                            Result3.Add(Parser.ParseData(data.ToArray(), _model));
                            break;
                        }
                    case 5:
                        {
                            Result4.Add(Parser.ParseData(data.ToArray(), _model));
                            break;
                        }
                    case 6:
                        {
                            Result5.Add(Parser.ParseData(data.ToArray(), _model));
                            break;
                        }
                    case 7:
                        {
                            Result6.Add(Parser.ParseData(data.ToArray(), _model));
                            break;
                        }
                    case 8:
                        {
                            Result7.Add(Parser.ParseData(data.ToArray(), _model));
                            break;
                        }
                    case 9:
                        {
                            Result8.Add(Parser.ParseData(data.ToArray(), _model));
                            break;
                        }
                    case 10:
                        {
                            Result9.Add(Parser.ParseData(data.ToArray(), _model));
                            break;
                        }
                    default:
                        {
                            break;

                        }
                }
                // Pause before the next request, then continue the chain from inside this handler.
                System.Threading.Thread.Sleep(50);
                GetData();
            }
        }

        #endregion
            #region Retrieve configuration

        /// <summary>
        /// Retrieves the structure configuration for a specific memory type
        /// </summary>
        /// <param name="structureType">The memory type for which you want the configuration retrieved</param>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            // Unlike ReadStructure, a call made while another operation runs throws instead of
            // being ignored.
            if ((!_isOperationInProgress))
            {

                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // Resets the bank counter and collected values so a repeated retrieval starts
                    // again at bank 1.
                    _isOperationInProgress = true;
                    _currentReadingConfig = new BanksAndCellsConfig(_model);
                    banks = 1;
                    LastInBank.Clear();
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                    SearchObject.Initialize(_model);

                    // The request chain is started only when the initialized interface is a serial
                    // port.
                    if (SearchObject.Type == InterfaceType.SerialPort)
                    {
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        ReadSerial();
                    }

                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }
        /// <summary>
        /// Asks for the serial number first; its reply handler then starts the per-bank queries
        /// through ReadConfig.
        /// </summary>
        private void ReadSerial() //serial number
        {
            Program_Log.LogError("Read Serial");
            SearchObject.DataManager.DataFrameReceived += OnSerialNumberReceived;
            PAT10CommandBuilder builder = new PAT10CommandBuilder();
            DataFrame dataFrame = builder.getSerial1();//send request
            SearchObject.DataManager.Send(dataFrame);
        }
        /// <summary>
        /// Builds the serial number from a two-character prefix chosen by _model plus the first
        /// four characters of the ASCII reply, then moves on to the bank queries. A reply shorter
        /// than four characters makes Substring throw, and a model with no case leaves the serial
        /// number unchanged.
        /// </summary>
        private void OnSerialNumberReceived(object sender, FetcherDataReceivedEventArgs e)//recieve data and decode
        {
            SearchObject.DataManager.DataFrameReceived -= OnSerialNumberReceived;
            var aux = System.Text.Encoding.ASCII.GetString(e.Data);

            //calculate serial number from model
            switch (_model)
            {
                case MeterModel.EasiPAT10:
                    _basicInformation.SerialNumber = "DZ" + aux.Substring(0, 4);
                    break;
                case MeterModel.EasiPAT2:
                    _basicInformation.SerialNumber = "DY" + aux.Substring(0, 4);
                    break;
                case MeterModel.PAT1:
                    _basicInformation.SerialNumber = "D8" + aux.Substring(0, 4);
                    break;
                case MeterModel.PAT2:
                    _basicInformation.SerialNumber = "D9" + aux.Substring(0, 4);
                    break;
                case MeterModel.PAT2E:
                    _basicInformation.SerialNumber = "DA" + aux.Substring(0, 4);
                    break;
                case MeterModel.PAT10:
                    _basicInformation.SerialNumber = "DB" + aux.Substring(0, 4);
                    break;

            }
            ReadConfig();
        }
        /// <summary>
        /// Asks for the last cell of bank number banks while it is below 11, reporting banks*10
        /// percent (bank 3 gives 30), and otherwise ends the retrieval. Each reply comes back
        /// through OnRetrieveStructureConfigDataFrameReceived, which increments banks and calls
        /// this method again, so ten requests are made in all.
        /// </summary>
        private void ReadConfig()
        {
            DataFrame dataframe;
            if (banks < 11)
            {
                Program_Log.LogError("Read Config: Bank - " + banks.ToString());
                InvokeOperationProgress(this, new OperationProgressEventArgs(banks*10));

                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                PAT10CommandBuilder dataFrameBuilder = new PAT10CommandBuilder();
                dataframe = dataFrameBuilder.LastCellInBank(banks);
                SearchObject.DataManager.Send(dataframe);
            }
            else
            {
                // When finishing, the collected values are copied into CellRanges in bank order,
                // LastInBank[0] into the range for bank 1, so the config must have at least as
                // many ranges as values collected.
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                ConfigRetrievedEventArgs configEventArgs;

                for (int i = 0; i < LastInBank.Count; ++i)
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];

                configEventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);

                InvokeConfigRetrievingFinished(this, configEventArgs);
            }

        }
        /// <summary>
        /// Takes only the first byte of the reply as the bank's last cell, detaches itself, waits
        /// 100 ms and asks for the next bank.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data,"");
            banks += 1;
            LastInBank.Add(e.Data[0]);
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            System.Threading.Thread.Sleep(100);
            ReadConfig();

        }

        #endregion
        #region Settings

        /// <summary>
        /// Runs one step of the settings read per call. Every call sets the flag, initializes the
        /// interface, starts communication and attaches both handlers, and the reply handler stops
        /// communication again, so each step uses its own session. Steps 1 to 6 ask for a mode
        /// block by number, step 7 asks for the meter block, and step 8 undoes the setup made at
        /// the top of this call and reports the collected dictionary.
        /// </summary>
        private void ReadSettings()
        {
            _isOperationInProgress = true;

            SearchObject.Initialize(_model);

            SearchObject.DataManager.StartCommunication();
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

            SearchObject.DataManager.DataFrameReceived += OnRetrieveSettingsFrame;
            PAT10CommandBuilder builder = new PAT10CommandBuilder();
            if(GetSettingsCount <= 6)
            {
                SearchObject.DataManager.Send(builder.ReadSettings(GetSettingsCount));//send request
            }
            else if(GetSettingsCount == 7)
            {
                SearchObject.DataManager.Send(builder.ReadSettingsMeter());
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveSettingsFrame;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                _isMarkedForAbort = false;
                ((SettingsStructure)_currentSettingsStructure).Structure.Add(MeterConfigutation);
                _currentSettingsStructure.StructureType = MemoryStructure.MemoryType.Settings;
                InvokeStructureReadingFinished(this, new StructureReadEventArgs((SettingsStructure)_currentSettingsStructure));
            }
        }
        /// <summary>
        /// Stores one settings reply in MeterConfigutation and starts the next step. For step 7 the
        /// reply goes under MeterSettings; for steps 1 to 6 the key comes from the reply's third
        /// byte, not from the step number, so a reply whose byte is outside 1 to 6 adds nothing.
        /// </summary>
        private void OnRetrieveSettingsFrame(object sender, FetcherDataReceivedEventArgs e)//recieve data and decode
        {
            _isOperationInProgress = false;
            SearchObject.DataManager.StopCommunication();

            SearchObject.DataManager.DataFrameReceived -= OnRetrieveSettingsFrame;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

            ResultSet result = new ResultSet();
            var Paser = new PAT10Parser();
            if(GetSettingsCount == 7)
            {
                // Dictionary.Add throws ArgumentException if the key is already present, for
                // example when two replies in one read carry the same mode byte.
                MeterConfigutation.Add("MeterSettings", Paser.ParseMeterSettings(e.Data));
            }
            else
            {
                switch (e.Data[2])
                {
                    case 1:
                        {
                            MeterConfigutation.Add("MANUAL", Paser.ParseSettings(e.Data, _model));
                        }
                        break;
                    case 2:
                        {
                            MeterConfigutation.Add("CLI", Paser.ParseSettings(e.Data, _model));
                        }
                        break;
                    case 3:
                        {
                            MeterConfigutation.Add("CLII", Paser.ParseSettings(e.Data, _model));
                        }
                        break;
                    case 4:
                        {
                            MeterConfigutation.Add("IEC", Paser.ParseSettings(e.Data, _model));
                        }
                        break;
                    case 5:
                        {
                            MeterConfigutation.Add("PRCD10", Paser.ParseSettings(e.Data, _model));
                        }
                        break;
                    case 6:
                        {
                            MeterConfigutation.Add("PRCD30", Paser.ParseSettings(e.Data, _model));
                        }
                        break;
                    default:
                        {
                        }
                        break;
                }
            }
            

            // Short pause before the next step, which reopens communication in ReadSettings.
            System.Threading.Thread.Sleep(20);
            GetSettingsCount++;
            ReadSettings();
        }

        #endregion
        #region Send configuration
        /// <summary>
        /// Writes settings back to the meter; any other structure type is ignored without an event.
        /// Unlike the settings read, communication is opened once here and stays open through every
        /// step until GetSettings finishes or an error occurs.
        /// </summary>
        public override void SendStructure(MemoryStructure structure)
        {
            if(structure.StructureType == MemoryStructure.MemoryType.Settings)
            {
                // The write reuses the step counter of the settings read and restarts it at 1.
                GetSettingsCount = 1;
                setingsToSend = (SettingsStructure)structure;
                _isOperationInProgress = true;
                SearchObject.Initialize(_model);
                SearchObject.DataManager.StartCommunication();
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                GetSettings();
            }
        }
        /// <summary>
        /// Each write step first reads the current block, by mode number for steps 1 to 6 and the
        /// meter block for step 7, so OnRetrieveFrame can merge the wanted values into it; step 8
        /// ends the write, detaches both frame handlers and raises SendingStructureFinished with
        /// null arguments.
        /// </summary>
        private void GetSettings()//settings
        {
            SearchObject.DataManager.DataFrameReceived += OnRetrieveFrame;
            PAT10CommandBuilder builder = new PAT10CommandBuilder();
            if (GetSettingsCount <= 6)
            {
                SearchObject.DataManager.Send(builder.ReadSettings(GetSettingsCount));//send frame to retrieve data
            }
            else if (GetSettingsCount == 7)
            {
                SearchObject.DataManager.Send(builder.ReadSettingsMeter());
            }
            else
            {
                _isMarkedForAbort = false;
                _isOperationInProgress = false;
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveFrame;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveAckFrame;
                InvokeSendingStructureFinished(this,null);
            }
        }
        /// <summary>
        /// Builds the bytes to write from the block just read and the matching ResultSet in the
        /// first dictionary of the structure being sent, using the same keys as the settings read:
        /// MeterSettings for step 7, otherwise the mode named by the reply's third byte.
        /// </summary>
        private void OnRetrieveFrame(object sender, FetcherDataReceivedEventArgs e)//recieve and decode setings
        {
            _isOperationInProgress = false;

            SearchObject.DataManager.DataFrameReceived -= OnRetrieveFrame;

            ResultSet result = new ResultSet();
            var Paser = new PAT10Parser();
            // Stays null when the key is missing from the structure or the mode byte is outside 1
            // to 6, and is then passed to SendSettings as it is.
            byte[] toWrite = null;

            if (GetSettingsCount == 7)
            {
                // Structure[0] requires the sent structure to hold at least one dictionary, as a
                // structure produced by the settings read does.
                if (setingsToSend.Structure[0].TryGetValue("MeterSettings", out result)) 
                {
                    toWrite = Paser.MeterSettingsToSend(e.Data, result, _model);
                }
            }
            else
            {
                switch (e.Data[2])
                {
                    case 1:
                        {
                            if (setingsToSend.Structure[0].TryGetValue("MANUAL", out result))
                            {
                                toWrite = Paser.GenerateByteToSend(e.Data, result, _model);
                            }
                        }
                        break;
                    case 2:
                        {
                            if (setingsToSend.Structure[0].TryGetValue("CLI", out result))
                            {
                                toWrite = Paser.GenerateByteToSend(e.Data, result, _model);
                            }
                        }
                        break;
                    case 3:
                        {
                            if (setingsToSend.Structure[0].TryGetValue("CLII", out result))
                            {
                                toWrite = Paser.GenerateByteToSend(e.Data, result, _model);
                            }
                        }
                        break;
                    case 4:
                        {
                            if (setingsToSend.Structure[0].TryGetValue("IEC", out result))
                            {
                                toWrite = Paser.GenerateByteToSend(e.Data, result, _model);
                            }
                        }
                        break;
                    case 5:
                        {
                            if (setingsToSend.Structure[0].TryGetValue("PRCD10", out result))
                            {
                                toWrite = Paser.GenerateByteToSend(e.Data, result, _model);
                            }
                        }
                        break;
                    case 6:
                        {
                            if (setingsToSend.Structure[0].TryGetValue("PRCD30", out result))
                            {
                                toWrite = Paser.GenerateByteToSend(e.Data, result, _model);
                            }
                        }
                        break;
                    default:
                        {
                        }
                        break;
                }
            }

            // Pause after the read reply, then attach the acknowledgement handler before sending,
            // so the reply to the write is not missed.
            System.Threading.Thread.Sleep(100);
            PAT10CommandBuilder builder = new PAT10CommandBuilder();
            SearchObject.DataManager.DataFrameReceived += OnRetrieveAckFrame;
            SearchObject.DataManager.Send(builder.SendSettings(toWrite));

        }
        /// <summary>
        /// Continues with the next write step when the first reply byte is 0x06, the ASCII ACK
        /// control code; any other first byte is reported as ConnectionLost, which ends the chain.
        /// </summary>
        private void OnRetrieveAckFrame(object sender, FetcherDataReceivedEventArgs e) // recieve ack 
        {
            _isOperationInProgress = false;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveAckFrame;

            if(e.Data[0] == 0x06)
            {
                System.Threading.Thread.Sleep(20);
                GetSettingsCount++;
                GetSettings();
            }
            else
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            }


        }
        #endregion
        #region Error Handling
        /// <summary>
        /// Event handler called if there is a communication error on the IData interface
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event args</param>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            // Every error from the data manager is reported as ConnectionLost, whatever its
            // details.
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }
        /// <summary>
        /// Ends whichever chain is running and reports the error. If an abort was marked, the flag
        /// is cleared and the method calls itself with Aborted, so the second call takes the other
        /// branch and the reported type is Aborted regardless of the type passed in.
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
                // Every frame handler that any operation of this class may attach is detached
                // here, since the method does not know which chain failed.
                SearchObject.DataManager.DataFrameReceived -= OnDataMes;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveSettingsFrame;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveAckFrame;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveFrame;
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                // Any pending abort was already cleared before the Aborted call above.
                _isMarkedForAbort = false;
            }
        }
        #endregion
    }
}
