/*
 * Runs a PAT806 tester through request-and-reply chains over SearchObject.DataManager. The chains
 * read the last used cell of ten banks, download stored results cell by cell, and read or write
 * settings: time, configuration, six printer pages, manual settings and twenty automatic
 * sequences. Each step sends one frame, and the DataFrameReceived handler parses the reply,
 * advances a counter field and calls the step method again, so only one request is outstanding at
 * a time. _isOperationInProgress guards ReadStructure and RetrieveStructureConfig, and results and
 * failures come back through the Meter base events. SendStructure rebuilds its frames from
 * SettingsEnumPAT806 keys, the same kind of keys under which settings are read into
 * MeterConfigutation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Meters.PAT;
using NorveLor.Meters.PAT.PAT806;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Renci.SshNet;

namespace NorveLor.Meters
{
    /// <summary>
    /// All chain state lives in instance fields that the event handlers read and advance. A chain's
    /// steps must therefore run on the same instance, in the order the handlers drive them.
    /// </summary>
    class PAT806 : Meter
    {
        /// <summary>
        /// Sets the model the base class reports. Each method below also passes MeterModel.PAT806
        /// to SearchObject.Initialize on its own.
        /// </summary>
        public PAT806()
        {
            _model = MeterModel.PAT806;
        }

        /// <summary>
        /// _currentReadingConfig holds the config given to ReadStructure. During
        /// RetrieveStructureConfig it holds the new config that receives the bank limits.
        /// </summary>
        StructureConfig _currentReadingConfig;
        StructureConfig _currentReadingSettings;
        /// <summary>
        /// Receives MeterConfigutation as its settings dictionary when the settings read ends.
        /// </summary>
        MemoryStructure _currentSettingsStructure;
        private bool _isMarkedForAbort = false;
        /// <summary>
        /// Receives the ten Result lists when a cell read ends.
        /// </summary>
        MemoryStructure _currentStructure;
        private int _lastAvailableBank = 0;
        private MemoryStructure.MemoryType structType;

        /// <summary>
        /// Starts an asynchronous read whose result arrives through InvokeStructureReadingFinished,
        /// not as a return value. If another operation is running, the call returns without raising
        /// any event, so a caller waiting for that event gets none. Any type other than
        /// BANKSANDCELLS or Settings throws OperationIsNotSupportedException before any
        /// communication.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (_isOperationInProgress)
            {
                return;
            }
            _currentReadingConfig = config;
            switch (config.MemoryType)
            {
                case MemoryStructure.MemoryType.BANKSANDCELLS:
                    // The config is cast to BanksAndCellsConfig here and below. A config whose
                    // MemoryType says BANKSANDCELLS but is another class throws
                    // InvalidCastException.
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    List_Banks.Clear();
                    List_CellsInBank.Clear();
                    progress = 0;
                    progressBar = 0;
                    BankCount = 0;
                    CellsCount = 0;
                    // New list objects are created instead of calling Clear. GetData hands these
                    // same list references to the structure it reports, so clearing them would
                    // empty the results of an earlier read a caller may still hold.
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
                    // Builds the work list. List_Banks gets the 1-based number of each range whose
                    // LastCellInBank is positive. List_CellsInBank gets that range's first and
                    // last cell as a pair, so list entry k has its bounds at 2k and 2k+1. Example:
                    // ranges with LastCellInBank 0, 5 and 12 and first cells 1 give List_Banks {2,
                    // 3} and List_CellsInBank {1, 5, 1, 12}.
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        // Reports 0% once per range while the list is built.
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add((i + 1));
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            // progress is the denominator of the percentage in GetData. It sums
                            // LastCellInBank rather than the number of cells from first to last,
                            // so ranges ending at 5 and 12 give 17.
                            progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        }                        
                    }
                    // GetData increments CellsCount before fetching, so it is set one below the
                    // first cell. A first cell of 0 leaves it at 0, so the first fetch is cell 1.
                    // Example: first cell 3 gives CellsCount 2 and the first request is for cell
                    // 3.
                    if (List_CellsInBank.Count > 0)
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
                    // With no bank to read, no frame is sent and the reading-finished event fires
                    // at once. In that case the ten Result lists are not added, and the
                    // structure's Structure collection stays as the BanksAndCellsStructure
                    // constructor left it.
                    if (List_Banks.Count > 0)
                    {
                        GetData();
                    }
                    else
                    {
                        this.InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }
                    break;

                case MemoryStructure.MemoryType.Settings:
                    // A settings read resets its two counters and both collections. Each read then
                    // restarts at the time frame, and MeterConfigutation.Add never meets keys from
                    // a previous read.
                    _currentSettingsStructure = new SettingsStructure((SettingsConfig)config);
                    GetSettingsCount = 1;
                    nrsekwencji = 1;
                    _printerData = new List<byte[]>();
                    MeterConfigutation = new Dictionary<String, ResultSet>();
                    // Starts the 29-frame settings chain: time, configuration, six printer pages,
                    // manual settings and twenty automatic sequences. ReadSettings requests each
                    // one and OnRetrieveSettingsFrame consumes it.
                    ReadSettings();


                    break;

                default:
                    throw new OperationIsNotSupportedException();
            }

        }

        /// <summary>
        /// Holds the 1-based bank numbers to read, in ascending order, as filled by ReadStructure.
        /// BankCount indexes into this list.
        /// </summary>
        List<int> List_Banks = new List<int>();
        /// <summary>
        /// Holds a first and last cell for each entry of List_Banks. Entry BankCount uses indices
        /// BankCount*2 and BankCount*2+1.
        /// </summary>
        List<int> List_CellsInBank = new List<int>();

        private List<byte> manual = new List<byte>();
        /// <summary>
        /// Result0 to Result9 collect parsed cells for banks 1 to 10.
        /// OnRetrieveContentCellsDataFrameReceived picks the list from the bank number, and GetData
        /// adds all ten to the structure in that order. A bank's results therefore sit at index
        /// bank-1 even when earlier banks were skipped.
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
        /// Collects the raw printer-page frames during a settings read until all six have arrived.
        /// </summary>
        List<byte[]> _printerData = new List<byte[]>();
        /// <summary>
        /// Gives the slot offsets inside one 66-byte automatic-class block, paired by index with
        /// the sizes in AutoRozmiarSlots. There are twelve slots, the first at 0 for 6 bytes and
        /// the last at 60 for 4, so the slots cover bytes 0 to 63 and bytes 64 and 65 go into no
        /// slot. Slot n feeds the Auto_* parser for test n+1: slot 0 goes to Auto_RPE and slot 11
        /// to Auto_POWER.
        /// </summary>
        int[] AutoOffsetSlots = new int[] { 0, 6, 12, 28, 32, 36, 40, 44, 48, 52, 56, 60 };
        int[] AutoRozmiarSlots = new int[] { 6, 6, 16, 4, 4, 4, 4, 4, 4, 4, 4, 4 };
        /// <summary>
        /// Gives the start offsets of the three 66-byte class blocks in an automatic-sequence
        /// reply: 9, 75 and 141, each the previous plus 66. The reply must hold at least 207 bytes,
        /// or Array.Copy throws.
        /// </summary>
        int[] offsetAuto = new[] { 9, 75, 141 };
        /// <summary>
        /// Gives the sizes of the thirteen manual-settings fields, paired by index with offset
        /// below. The fields are contiguous, each offset being the previous offset plus the
        /// previous size. They end at byte 96, the least length the manual reply must have.
        /// </summary>
        int[] ConfigurationSize = new[] { 8, 8, 16, 6, 6, 6, 6, 6, 6, 6, 6, 6, 10 };
        /// <summary>
        /// Field n goes to the manual parser that SendStructure's manual loop also uses at position
        /// n: index 0 goes to Manual_RPE and index 12 to Manual_TESTIEC.
        /// </summary>
        int[] offset = new[] { 0, 8, 16, 32, 38, 44, 50, 56, 62, 68, 74, 80, 86 };
        /// <summary>
        /// Settings read from the tester, keyed by the SettingsEnumPAT806 name or its numeric
        /// string. Dictionary.Add throws on a repeated key, so each key can be filled only once per
        /// read.
        /// </summary>
        private Dictionary<String, ResultSet> MeterConfigutation = new Dictionary<String, ResultSet>();

        /// <summary>
        /// time, config, printer, manual and auto hold the frames built by SendStructure.
        /// SendConfiguration sends them in that order.
        /// </summary>
        private List<byte> time;
        private List<byte> config;
        private List<List<byte>> printer;
        List<byte> PrinterDataSettings = new List<byte>();
        private List<List<byte>> auto;

        /// <summary>
        /// CellsCount is the last cell requested in the current bank. It starts one below the
        /// bank's first cell.
        /// </summary>
        int CellsCount = 0;
        int count = 0;
        /// <summary>
        /// BankCount is the index into List_Banks, not the bank number itself.
        /// </summary>
        int BankCount = 0;
        /// <summary>
        /// Writes settings to the tester asynchronously and reports completion through
        /// InvokeSendingStructureFinished with null arguments. All frames are built here before any
        /// is sent. SendConfiguration and DataManager_DataFrameReceived then send them one per
        /// reply.
        /// </summary>
        public override void SendStructure(MemoryStructure structure)
        {
            // auto and manual are rebuilt on every call.
            auto = new List<List<byte>>();
            if (structure.StructureType == MemoryStructure.MemoryType.Settings)
            {
                // Every value below is read from Structure[0], the dictionary a settings read
                // places first. A missing key throws KeyNotFoundException. Only the base key of
                // each automatic sequence is checked first with TryGetValue.
                SettingsStructure structura = (SettingsStructure)structure;

                PAT806Parser time2Byte = new PAT806Parser();
                time = new List<byte>();


                // The time frame is byte 116 followed by the bytes parse_Time_tobyte makes from
                // the Time result set. The configuration frame below has the same form, led by
                // byte 103.
                time.Add((byte)116);
                time.AddRange(time2Byte.parse_Time_tobyte(structura.Structure[0][PAT.Enum.SettingsEnumPAT806.Time.ToString()]));



                config = new List<byte>();

                config.Add((byte)103);
                config.AddRange(time2Byte.parse_Congig_tobyte(structura.Structure[0][PAT.Enum.SettingsEnumPAT806.Config.ToString()]));


                // PrinterSettings splits the Printer result set into pages, and PrinterPage[0] to
                // [5] are sent as separate frames.
                PAT.PAT806.PrinterSettings printerSettings = new PAT.PAT806.PrinterSettings(structura.Structure[0][PAT.Enum.SettingsEnumPAT806.Printer.ToString()]);
                printer = new List<List<byte>>();
                List<byte> temp = new List<byte>();
                // Each printer frame is byte 99, a page number from 4 to 9 and a zero byte,
                // followed by the page's bytes. List page n goes to page number n+4, the same
                // numbering as the GetPrinterText(4) to GetPrinterText(9) requests used when
                // reading.
                temp.Add((byte)99);
                temp.Add((byte)4);
                temp.Add((byte)0);
                temp.AddRange(printerSettings.PrinterPage[0]);
                printer.Add(temp);
                temp = new List<byte>();

                temp.Add((byte)99);
                temp.Add((byte)5);
                temp.Add((byte)0);
                temp.AddRange(printerSettings.PrinterPage[1]);
                printer.Add(temp);

                temp = new List<byte>();
                temp.Add((byte)99);
                temp.Add((byte)6);
                temp.Add((byte)0);
                temp.AddRange(printerSettings.PrinterPage[2]);
                printer.Add(temp);

                temp = new List<byte>();
                temp.Add((byte)99);
                temp.Add((byte)7);
                temp.Add((byte)0);
                temp.AddRange(printerSettings.PrinterPage[3]);
                printer.Add(temp);

                temp = new List<byte>();
                temp.Add((byte)99);
                temp.Add((byte)8);
                temp.Add((byte)0);
                temp.AddRange(printerSettings.PrinterPage[4]);
                printer.Add(temp);

                temp = new List<byte>();
                temp.Add((byte)99);
                temp.Add((byte)9);
                temp.Add((byte)0);
                temp.AddRange(printerSettings.PrinterPage[5]);
                printer.Add(temp);

                // The manual frame is byte 104 followed by the thirteen manual fields, joined in
                // the fixed order of the loop below.
                manual = new List<byte>();
                manual.Add((byte)104);

                // The manual fields are looked up under Manual_RPE plus an offset from 0 to 12.
                // OnRetrieveSettingsFrame stores them under named members such as Manual_RISO and
                // Manual_Riso3x. A read followed by a write finds the same keys only if those
                // members follow Manual_RPE in this order with consecutive values.
                PAT.Enum.SettingsEnumPAT806 man = PAT.Enum.SettingsEnumPAT806.Manual_RPE;
                for (int i = 0; i < 13; i++)
                {
                    switch (i)
                    {
                        case 0:
                            Manual_RPE manual_RPE = new Manual_RPE(structura.Structure[0][man.ToString()]);
                            manual.AddRange(manual_RPE.dataRPE);
                            break;
                        case 1:
                            // man + 1 + "" adds the offset to the enum value before the string
                            // conversion, because + is evaluated left to right.
                            Manual_RISO manual_Rpn = new Manual_RISO(structura.Structure[0][man + 1 + ""]);
                            manual.AddRange(manual_Rpn.dataRISO);
                            break;
                        case 2:
                            Manual_RISO3x manual_Such = new Manual_RISO3x(structura.Structure[0][man + 2 + ""]);
                            manual.AddRange(manual_Such.dataRISO);
                            break;
                        case 3:
                            Manual_ISUB manual_Rln = new Manual_ISUB(structura.Structure[0][man + 3 + ""]);
                            manual.AddRange(manual_Rln.dataISUB);
                            break;
                        case 4:
                            Manual_IPE manual_ln1 = new Manual_IPE(structura.Structure[0][man + 4 + ""]);
                            manual.AddRange(manual_ln1.dataIPE);
                            break;
                        case 5:
                            Manual_IDELTA manual_ln2 = new Manual_IDELTA(structura.Structure[0][man + 5 + ""]);
                            manual.AddRange(manual_ln2.dataIDELTA);
                            break;
                        case 6:
                            Manual_IT manual_ln3 = new Manual_IT(structura.Structure[0][man + 6 + ""]);
                            manual.AddRange(manual_ln3.dataIT);
                            break;
                        case 7:
                            Manual_IL manual_RonR = new Manual_IL(structura.Structure[0][man + 7 + ""]);
                            manual.AddRange(manual_RonR.dataIL);
                            break;
                        case 8:
                            Manual_IP manual_Kl = new Manual_IP(structura.Structure[0][man + 8 + ""]);
                            manual.AddRange(manual_Kl.dataIP);
                            break;
                        case 9:
                            Manual_UR manual_Un = new Manual_UR(structura.Structure[0][man + 9 + ""]);
                            manual.AddRange(manual_Un.dataUR);
                            break;
                        case 10:
                            Manual_UP manual_ln5 = new Manual_UP(structura.Structure[0][man + 10 + ""]);
                            manual.AddRange(manual_ln5.dataUP);
                            break;
                        case 11:
                            Manual_POWER manual_Klln1 = new Manual_POWER(structura.Structure[0][man + 11 + ""]);
                            manual.AddRange(manual_Klln1.dataPOWER);
                            break;
                        case 12:
                            Manual_TESTIEC manual_D1K = new Manual_TESTIEC(structura.Structure[0][man + 12 + ""]);
                            manual.AddRange(manual_D1K.dataIEC);
                            break;
                        default:
                            break;
                    }
                }


                // Builds one frame per automatic sequence, so auto always ends with twenty
                // entries. SendConfiguration sends each of them in order.
                for (int i = 0; i < 20; i++)
                {
                    // Sequence i (0-based) has its base key at enum value 16 + i*39. Each of its
                    // three classes takes 13 consecutive values from base + j*13, which is why
                    // sequences are 39 apart. Example: i = 2 gives base 94, and class j = 1, test
                    // a = 4 reads the key for value 94 + 4 + 13 = 111.
                    man = (PAT.Enum.SettingsEnumPAT806)(16 + i * 39);
                    List<byte> sequency = new List<byte>();

                    ResultSet sequenceEntry = new ResultSet();

                    // If the base key is missing, sequency stays empty but is still added to auto,
                    // so an empty payload is sent for that sequence. Otherwise the frame starts
                    // with byte 113, the 1-based sequence number and eight zero bytes, a 10-byte
                    // header.
                    if (structura.Structure[0].TryGetValue(man + "", out sequenceEntry))
                    {
                        sequency.Add((byte)113);
                        sequency.Add((byte)(i + 1));
                        while (sequency.Count != 10)
                        {
                            sequency.Add((byte)0);
                        }


                        // Appends one block per class, j = 0 to 2. Each block is the joined Auto_*
                        // data with a CRC added by Crc.Add.
                        for (int j = 0; j < 3; j++)
                        {
                            List<bool> temps = new List<bool>();
                            List<byte> datas = new List<byte>();

                            // temps collects thirteen flags in test order: the RLN flag from the
                            // class's base key, then the aktywny flag of each of the twelve Auto_*
                            // objects. datas takes bytes only from tests 1 to 12.
                            for (int a = 0; a < 13; a++)
                            {
                                switch (a)
                                {
                                    case 0:
                                        // The flag is true only when the first result's Value
                                        // compares equal to "true"; anything else gives false. It
                                        // uses key base + j*13, under which
                                        // OnRetrieveSettingsFrame stores Auto_RLN.
                                        if (structura.Structure[0][man + j * 13 + ""].Results[0].Value == "true")
                                        {
                                            temps.Add(true);
                                        }
                                        else
                                            temps.Add(false);
                                        break;
                                    case 1:

                                        Auto_RPE manual_RPE = new Auto_RPE(structura.Structure[0][man + 1 + j * 13 + ""]);
                                        temps.Add(manual_RPE.aktywny);
                                        datas.AddRange(manual_RPE.dataRPE);
                                        break;
                                    case 2:
                                        Auto_RISO manual_Rpn = new Auto_RISO(structura.Structure[0][man + 2 + j * 13 + ""]);
                                        temps.Add(manual_Rpn.aktywny);
                                        datas.AddRange(manual_Rpn.dataRISO);
                                        break;
                                    case 3:
                                        Auto_RISO3x manual_Such = new Auto_RISO3x(structura.Structure[0][man + 3 + j * 13 + ""]);
                                        temps.Add(manual_Such.aktywny);
                                        datas.AddRange(manual_Such.dataRISO);
                                        break;
                                    case 4:
                                        Auto_ISUB manual_Rln = new Auto_ISUB(structura.Structure[0][man + 4 + j * 13 + ""]);
                                        temps.Add(manual_Rln.aktywny);
                                        datas.AddRange(manual_Rln.dataISUB);
                                        break;
                                    case 5:
                                        Auto_IPE manual_ln1 = new Auto_IPE(structura.Structure[0][man + 5 + j * 13 + ""]);
                                        temps.Add(manual_ln1.aktywny);
                                        datas.AddRange(manual_ln1.dataIPE);
                                        break;
                                    case 6:
                                        Auto_IDELTA manual_ln2 = new Auto_IDELTA(structura.Structure[0][man + 6 + j * 13 + ""]);
                                        temps.Add(manual_ln2.aktywny);
                                        datas.AddRange(manual_ln2.dataIDELTA);
                                        break;
                                    case 7:
                                        Auto_IT manual_ln3 = new Auto_IT(structura.Structure[0][man + 7 + j * 13 + ""]);
                                        temps.Add(manual_ln3.aktywny);
                                        datas.AddRange(manual_ln3.dataIT);
                                        break;
                                    case 8:
                                        Auto_IL manual_RonR = new Auto_IL(structura.Structure[0][man + 8 + j * 13 + ""]);
                                        temps.Add(manual_RonR.aktywny);
                                        datas.AddRange(manual_RonR.dataIL);
                                        break;
                                    case 9:
                                        Auto_IP manual_Kl = new Auto_IP(structura.Structure[0][man + 9 + j * 13 + ""]);
                                        temps.Add(manual_Kl.aktywny);
                                        datas.AddRange(manual_Kl.dataIP);
                                        break;
                                    case 10:
                                        Auto_Ur manual_Un = new Auto_Ur(structura.Structure[0][man + 10 + j * 13 + ""]);
                                        temps.Add(manual_Un.aktywny);
                                        datas.AddRange(manual_Un.dataUR);
                                        break;
                                    case 11:
                                        Auto_Up manual_ln5 = new Auto_Up(structura.Structure[0][man + 11 + j * 13 + ""]);
                                        temps.Add(manual_ln5.aktywny);
                                        datas.AddRange(manual_ln5.dataUP);
                                        break;
                                    case 12:
                                        Auto_POWER manual_Klln1 = new Auto_POWER(structura.Structure[0][man + 12 + j * 13 + ""]);
                                        temps.Add(manual_Klln1.aktywny);

                                        datas.AddRange(manual_Klln1.dataPOWER);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // ContentClassX combines the class number, the current header bytes
                            // and the flags. Its ClassDef goes back into byte 2, which is passed
                            // in again for the next class. Its two status values go to bytes 4+2j
                            // and 5+2j: class 1 uses bytes 4 and 5, class 2 uses 6 and 7, class 3
                            // uses 8 and 9. Byte 3 stays zero.
                            PAT.PAT806.ContentClassX content = new PAT.PAT806.ContentClassX(j + 1, sequency[2], sequency[4 + j * 2], sequency[5 + j * 2], temps);

                            sequency[2] = (byte)content.ClassDef;
                            sequency[4 + j * 2] = (byte)content.status_1;
                            sequency[5 + j * 2] = (byte)content.status_2;
                            // Crc.Add returns the data with its CRC. The block is appended after
                            // the header and any earlier class blocks.
                            datas = new List<byte>(Crc.Add(datas.ToArray()));
                            sequency.AddRange(datas);
                        }
                    }
                    auto.Add(sequency);
                }
            }
            // SendCount and SendAutoCount are reset here, so the send chain starts from the first
            // frame.
            SendCount = 0;
            SendAutoCount = 0;
            SendConfiguration();
        }
        /// <summary>
        /// Sends the frame selected by SendCount: 0 time, 1 configuration, 2 to 7 printer pages 0
        /// to 5, 8 manual settings, 9 the automatic sequence at SendAutoCount. A larger value, or 9
        /// with auto empty, ends the send: communication stops, both handlers are removed and
        /// InvokeSendingStructureFinished fires.
        /// </summary>
        private void SendConfiguration()
        {
            _isOperationInProgress = true;
            // Initialize and StartCommunication run on every step, so each frame goes out in its
            // own session, which the reply handler stops.
            SearchObject.Initialize(MeterModel.PAT806);
            SearchObject.DataManager.StartCommunication();
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += DataManager_DataFrameReceived;
            PAT806CommandBuilder command = new PAT806CommandBuilder();
            DataFrame sendCommand;
            switch (SendCount)
            {
                case 0:
                    sendCommand = command.SendConfiguration(time);
                    SearchObject.DataManager.Send(sendCommand);
                    break;
                case 1:
                    sendCommand = command.SendConfiguration(config);
                    SearchObject.DataManager.Send(sendCommand);
                    break;
                case 2:
                    // Blocks the calling thread for 20 ms before each printer page is sent.
                    System.Threading.Thread.Sleep(20);
                    sendCommand = command.SendConfiguration(printer[0]);
                    SearchObject.DataManager.Send(sendCommand);
                    break;
                case 3:
                    System.Threading.Thread.Sleep(20);
                    sendCommand = command.SendConfiguration(printer[1]);
                    SearchObject.DataManager.Send(sendCommand);
                    break;
                case 4:
                    System.Threading.Thread.Sleep(20);
                    sendCommand = command.SendConfiguration(printer[2]);
                    SearchObject.DataManager.Send(sendCommand);
                    break;
                case 5:
                    System.Threading.Thread.Sleep(20);
                    sendCommand = command.SendConfiguration(printer[3]);
                    SearchObject.DataManager.Send(sendCommand);
                    break;
                case 6:
                    System.Threading.Thread.Sleep(20);
                    sendCommand = command.SendConfiguration(printer[4]);
                    SearchObject.DataManager.Send(sendCommand);
                    break;
                case 7:
                    System.Threading.Thread.Sleep(20);
                    sendCommand = command.SendConfiguration(printer[5]);
                    SearchObject.DataManager.Send(sendCommand);
                    break;
                case 8:
                    sendCommand = command.SendConfiguration(manual);
                    SearchObject.DataManager.Send(sendCommand);
                    break;
                case 9:
                    if (auto.Count != 0)
                    {
                        sendCommand = command.SendConfiguration(auto[SendAutoCount]);
                        SearchObject.DataManager.Send(sendCommand);
                        break;
                    }
                    else
                    {
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                        SearchObject.DataManager.DataFrameReceived -= DataManager_DataFrameReceived;
                        _isOperationInProgress = false;
                        this.InvokeSendingStructureFinished(this, null);
                    }
                    break;
                default:
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived -= DataManager_DataFrameReceived;
                    _isOperationInProgress = false;
                    this.InvokeSendingStructureFinished(this, null);
                    break;
            }

        }

        /// <summary>
        /// progress is the sum of LastCellInBank values to read. progressBar counts GetData calls
        /// so far. Together they give the reported percentage.
        /// </summary>
        private int progress = 0;
        private int progressBar = 0;
        /// <summary>
        /// SendCount is the send phase: 0 to 9, finished above 9. SendAutoCount is the index into
        /// auto within phase 9.
        /// </summary>
        int SendCount = 0;
        int SendAutoCount = 0;
        /// <summary>
        /// Treats any received frame as the reply to the last frame sent, without examining its
        /// content. It advances the position, closes the session and sends the next frame. In phase
        /// 9, SendAutoCount runs from 0 to auto.Count-1; after the last reply SendCount becomes 10
        /// and the next call finishes. With twenty sequences a send takes 9 + 20 = 29 replies.
        /// </summary>
        private void DataManager_DataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            if (SendCount == 9)
            {
                if (auto.Count - 1 != SendAutoCount)
                {
                    SendAutoCount++;
                }
                else
                {
                    SendCount++;
                }
            }
            else
            {
                SendCount++;
            }

            // The session and both handlers are released before SendConfiguration subscribes them
            // again. Without removing them first, each step would add another subscription, and
            // the next reply would run this handler more than once.
            _isOperationInProgress = false;
            this.SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= DataManager_DataFrameReceived;

            SendConfiguration();
        }

        /// <summary>
        /// One step of the cell download: it reports progress, moves to the next cell and sends a
        /// FetchData request for it. Past the bank's last cell it moves to the next bank's first
        /// cell. After the last bank it closes the session, adds Result0 to Result9 and raises
        /// InvokeStructureReadingFinished. It runs once per cell, plus once to finish.
        /// </summary>
        private void GetData()
        {
            _isOperationInProgress = true;

            SearchObject.Initialize(MeterModel.PAT806);
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.StartCommunication();


            // The percentage is progressBar over progress, computed before progressBar is
            // incremented. Example: one bank with cells 1 to 3 gives progress 3, and the four
            // calls report 0, 33, 66 and 100.
            float procent = ((float)progressBar / (float)progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)procent));
            progressBar++;

            // CellsCount holds the last cell requested, so adding one gives the next cell to
            // fetch.
            CellsCount++;

            // Requests continue while the cell is within the current bank's last cell, inclusive.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                SearchObject.DataManager.DataFrameReceived += this.OnRetrieveContentCellsDataFrameReceived;
                PAT806CommandBuilder command = new PAT806CommandBuilder();
                DataFrame dataToRetrieveACellInBank = command.FetchData(List_Banks[BankCount], CellsCount);
                this.SearchObject.DataManager.Send(dataToRetrieveACellInBank);
            }
            else
            {
                // On moving to the next bank, CellsCount is set straight to that bank's first
                // cell, or to 1 if the first cell is 0, and requested without an increment. The
                // next call increments from there.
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

                    SearchObject.DataManager.DataFrameReceived += this.OnRetrieveContentCellsDataFrameReceived;
                    PAT806CommandBuilder command = new PAT806CommandBuilder();
                    DataFrame dataToRetrieveACellInBank = command.FetchData(List_Banks[BankCount], CellsCount);
                    this.SearchObject.DataManager.Send(dataToRetrieveACellInBank);
                }
                else
                {
                    this.SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= this.OnRetrieveContentCellsDataFrameReceived;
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

                    // The abort flag and the operation guard are cleared before the event is
                    // raised. A handler of that event can therefore start another operation at
                    // once.
                    this._isMarkedForAbort = false;
                    this._isOperationInProgress = false;
                    this.InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    return;


                }
            }
        }

        /// <summary>
        /// Handles the reply to one FetchData request. It ends the session, parses the frame with
        /// parse_data, appends the result to the current bank's list and calls GetData for the next
        /// cell. BankCount still names the requested bank here, because only GetData changes it.
        /// For a bank number outside 1 to 10 the reply is neither parsed nor stored.
        /// </summary>
        private void OnRetrieveContentCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            this.SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= this.OnRetrieveContentCellsDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

            PAT806Parser parser = new PAT806Parser();

            switch (List_Banks[BankCount])
            {
                case 1:
                    Result0.Add(parser.parse_data(e.Data));
                    break;
                case 2:
                    Result1.Add(parser.parse_data(e.Data));
                    break;
                case 3:
                    Result2.Add(parser.parse_data(e.Data));
                    break;
                case 4:
                    Result3.Add(parser.parse_data(e.Data));
                    break;
                case 5:
                    Result4.Add(parser.parse_data(e.Data));
                    break;
                case 6:
                    Result5.Add(parser.parse_data(e.Data));
                    break;
                case 7:
                    Result6.Add(parser.parse_data(e.Data));
                    break;
                case 8:
                    Result7.Add(parser.parse_data(e.Data));
                    break;
                case 9:
                    Result8.Add(parser.parse_data(e.Data));
                    break;
                case 10:
                    Result9.Add(parser.parse_data(e.Data));
                    break;
                default:
                    break;
            }


            GetData();

        }


        /// <summary>
        /// Reads the tester's serial number and the last used cell of banks 1 to 10, then reports
        /// them as a BanksAndCellsConfig through InvokeConfigRetrievingFinished. The in-progress
        /// check comes before the type check, so a call during another operation returns silently
        /// even for an unsupported type. This chain keeps one session open across all eleven
        /// frames, stopping it only after the tenth bank.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            this.structType = structureType;
            if (this._isOperationInProgress)
            {
                return;
            }
            if (structureType != MemoryStructure.MemoryType.BANKSANDCELLS)
                throw new OperationIsNotSupportedException();
            _isOperationInProgress = true;

            SearchObject.Initialize(MeterModel.PAT806);
            SearchObject.DataManager.StartCommunication();
            SearchObject.DataManager.CommunicationErrorOccured += OnErrorSerialNumber;
            SearchObject.DataManager.DataFrameReceived += onRetrieveSerialNumber;

            if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                // _currentReadingConfig is replaced by a fresh config, so the CellRanges limits
                // come only from the tester's replies.
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                _currentReadingConfig = new BanksAndCellsConfig(MeterModel.PAT806);
                banks = 0;
                LastInBank = new List<int>();
                // The serial-number request is built by PAT805CommandBuilder. The bank queries
                // that follow use PAT806CommandBuilder.
                PAT805CommandBuilder commandBuilder = new PAT805CommandBuilder();
                DataFrame readFirstBytesFrame = commandBuilder.SerialNumber();
                SearchObject.DataManager.Send(readFirstBytesFrame);

            }
            else
            {
                throw new OperationIsNotSupportedException();
            }

        }

        /// <summary>
        /// Tracks the position in the settings read: 1 to 10, with 11 ending it. ReadSettings picks
        /// the request from it, and OnRetrieveSettingsFrame parses the reply by it before
        /// advancing.
        /// </summary>
        int GetSettingsCount = 1;

        /// <summary>
        /// Opens a session, subscribes OnRetrieveSettingsFrame and sends the request for
        /// GetSettingsCount: 1 time, 2 meter configuration, 3 to 8 printer pages 4 to 9, 9 manual
        /// settings, 10 automatic sequence nrsekwencji. Past 10 it closes the session, stores
        /// MeterConfigutation in the structure and raises InvokeStructureReadingFinished.
        /// </summary>
        private void ReadSettings()
        {
            _isOperationInProgress = true;

            SearchObject.Initialize(MeterModel.PAT806);
            SearchObject.DataManager.StartCommunication();
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnRetrieveSettingsFrame;

            PAT806CommandBuilder commandBuilder = new PAT806CommandBuilder();
            DataFrame readsettings;
            switch (GetSettingsCount)
            {
                case 1:
                    readsettings = commandBuilder.GetTime();
                    SearchObject.DataManager.Send(readsettings);
                    break;
                case 2:
                    readsettings = commandBuilder.GetConfigMeter();
                    SearchObject.DataManager.Send(readsettings);
                    break;
                case 3:
                    readsettings = commandBuilder.GetPrinterText(4);
                    SearchObject.DataManager.Send(readsettings);
                    break;
                case 4:
                    readsettings = commandBuilder.GetPrinterText(5);
                    SearchObject.DataManager.Send(readsettings);
                    break;
                case 5:
                    readsettings = commandBuilder.GetPrinterText(6);
                    SearchObject.DataManager.Send(readsettings);
                    break;
                case 6:
                    readsettings = commandBuilder.GetPrinterText(7);
                    SearchObject.DataManager.Send(readsettings);
                    break;
                case 7:
                    readsettings = commandBuilder.GetPrinterText(8);
                    SearchObject.DataManager.Send(readsettings);
                    break;
                case 8:
                    readsettings = commandBuilder.GetPrinterText(9);
                    SearchObject.DataManager.Send(readsettings);
                    break;
                case 9:
                    readsettings = commandBuilder.GetManualSettings();
                    SearchObject.DataManager.Send(readsettings);
                    break;
                case 10:
                    readsettings = commandBuilder.GetAutoSettings(nrsekwencji);
                    SearchObject.DataManager.Send(readsettings);
                    break;
                default:
                    SearchObject.DataManager.StopCommunication();
                    _isOperationInProgress = false;
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveSettingsFrame;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    this._isMarkedForAbort = false;
                    ((SettingsStructure)_currentSettingsStructure).Structure.Add(MeterConfigutation);
                    _currentSettingsStructure.StructureType = MemoryStructure.MemoryType.Settings;
                    this.InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentSettingsStructure));
                    break;
            }
        }

        /// <summary>
        /// Holds the 1-based number of the next automatic sequence to request, from 1 to 20.
        /// OnRetrieveSettingsFrame advances it after each sequence reply.
        /// </summary>
        int nrsekwencji = 1;
        int nrprinterpage = 4;
        /// <summary>
        /// Parses one settings reply according to GetSettingsCount, stores the result in
        /// MeterConfigutation and advances the position. It then calls ReadSettings for the next
        /// request. A reply shorter than the offsets used below makes Array.Copy throw inside this
        /// handler.
        /// </summary>
        private void OnRetrieveSettingsFrame(object sender, FetcherDataReceivedEventArgs e)
        {
            // The session and subscription are released before parsing. ReadSettings can then open
            // a new session and subscribe again without duplicating the handler.
            this._isOperationInProgress = false;
            this.SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= this.OnRetrieveSettingsFrame;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            ResultSet resultSet = new ResultSet();
            PAT806Parser parser2 = new PAT806Parser();
            switch (GetSettingsCount)
            {
                case 1:
                    Program_Log.LogError("Time");
                    resultSet = parser2.parse_Configuration_Time(e.Data);
                    MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Time.ToString(), resultSet);
                    GetSettingsCount++;

                    break;
                case 2:
                    resultSet = parser2.parse_Configuratrion_Meter(e.Data);
                    MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Config.ToString(), resultSet);
                    GetSettingsCount++;

                    break;
                // Replies for pages 4 to 8 are only buffered. The sixth reply, at position 8,
                // completes the list, and PrinterSettings builds one Printer result set from all
                // six frames in request order.
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    _printerData.Add(e.Data);
                    GetSettingsCount++;
                    break;
                case 8:
                    _printerData.Add(e.Data);
                    var test = new PAT.PAT806.PrinterSettings(_printerData);
                    MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Printer.ToString(), test.ResultSet);
                    GetSettingsCount++;
                    break;
                // Cuts the manual reply into thirteen fields using ConfigurationSize and offset.
                // For example, field 3 is bytes 32 to 37 and field 12 is bytes 86 to 95.
                case 9:
                    List<byte[]> data = new List<byte[]>();
                    for (int i = 0; i < ConfigurationSize.Length; i++)
                    {
                        int rozmiar = ConfigurationSize[i];
                        int offsetek = offset[i];
                        byte[] bytes = new byte[rozmiar];
                        Array.Copy(e.Data, offsetek, bytes, 0, rozmiar);
                        data.Add(bytes);
                    }

                    // Each field's ResultSet is stored under the named enum member for its test,
                    // in the same order SendStructure uses when writing.
                    for (int i = 0; i < data.Count; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                Manual_RPE manual_RPE = new Manual_RPE(data[0]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_RPE.ToString(), manual_RPE.ResultSet);
                                break;
                            case 1:
                                Manual_RISO manual_Rpn = new Manual_RISO(data[1]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_RISO.ToString(), manual_Rpn.ResultSet);
                                break;
                            case 2:
                                Manual_RISO3x manual_Such = new Manual_RISO3x(data[2]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_Riso3x.ToString(), manual_Such.ResultSet);
                                break;
                            case 3:
                                Manual_ISUB manual_Rln = new Manual_ISUB(data[3]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_ISUB.ToString(), manual_Rln.ResultSet);
                                break;
                            case 4:
                                Manual_IPE manual_ln1 = new Manual_IPE(data[4]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_IPE.ToString(), manual_ln1.ResultSet);
                                break;
                            case 5:
                                Manual_IDELTA manual_ln2 = new Manual_IDELTA(data[5]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_IDELTA.ToString(), manual_ln2.ResultSet);
                                break;
                            case 6:
                                Manual_IT manual_ln3 = new Manual_IT(data[6]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_IT.ToString(), manual_ln3.ResultSet);
                                break;
                            case 7:
                                Manual_IL manual_RonR = new Manual_IL(data[7]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_IL.ToString(), manual_RonR.ResultSet);
                                break;
                            case 8:
                                Manual_IP manual_Kl = new Manual_IP(data[8]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_IP.ToString(), manual_Kl.ResultSet);
                                break;
                            case 9:
                                Manual_UR manual_Un = new Manual_UR(data[9]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_UR.ToString(), manual_Un.ResultSet);
                                break;
                            case 10:
                                Manual_UP manual_ln5 = new Manual_UP(data[10]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_Up.ToString(), manual_ln5.ResultSet);
                                break;
                            case 11:
                                Manual_POWER manual_Klln1 = new Manual_POWER(data[11]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_S.ToString(), manual_Klln1.ResultSet);
                                break;
                            case 12:
                                Manual_TESTIEC manual_D1K = new Manual_TESTIEC(data[12]);
                                MeterConfigutation.Add(PAT.Enum.SettingsEnumPAT806.Manual_IEC.ToString(), manual_D1K.ResultSet);
                                break;
                            default:
                                break;
                        }


                    }
                    GetSettingsCount++;
                    break;
                // Handles the reply for sequence nrsekwencji. At 20, GetSettingsCount moves to 11
                // first, so the next ReadSettings call finishes. nrsekwencji is then advanced, so
                // nrsekwencji - 1 below is the sequence just answered: reply 5 is stored from
                // Auto_5_ClassI_RLN onward.
                case 10:

                    if (nrsekwencji == 20)
                    {
                        GetSettingsCount++;
                    }

                    nrsekwencji++;

                    DefinedClass auto_1 = new DefinedClass(e.Data[1]);

                    data = new List<byte[]>();
                    // Splits the reply into three 66-byte class blocks at the offsets in
                    // offsetAuto, one block per class.
                    for (int i = 0; i < offsetAuto.Length; i++)
                    {
                        int rozmiar = 66;
                        int offsetek = offsetAuto[i];
                        byte[] bytes = new byte[rozmiar];
                        Array.Copy(e.Data, offsetek, bytes, 0, rozmiar);
                        data.Add(bytes);
                    }

                    // The base key starts as Auto_1_ClassI_RLN and is replaced by the member for
                    // the answered sequence.
                    PAT.Enum.SettingsEnumPAT806 manual = PAT.Enum.SettingsEnumPAT806.Auto_1_ClassI_RLN;

                    switch (nrsekwencji - 1)
                    {
                        case 1:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_1_ClassI_RLN; break;
                        case 2:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_2_ClassI_RLN; break;
                        case 3:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_3_ClassI_RLN; break;
                        case 4:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_4_ClassI_RLN; break;
                        case 5:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_5_ClassI_RLN; break;
                        case 6:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_6_ClassI_RLN; break;
                        case 7:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_7_ClassI_RLN; break;
                        case 8:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_8_ClassI_RLN; break;
                        case 9:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_9_ClassI_RLN; break;
                        case 10:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_10_ClassI_RLN; break;
                        case 11:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_11_ClassI_RLN; break;
                        case 12:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_12_ClassI_RLN; break;
                        case 13:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_13_ClassI_RLN; break;
                        case 14:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_14_ClassI_RLN; break;
                        case 15:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_15_ClassI_RLN; break;
                        case 16:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_16_ClassI_RLN; break;
                        case 17:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_17_ClassI_RLN; break;
                        case 18:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_18_ClassI_RLN; break;
                        case 19:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_19_ClassI_RLN; break;
                        case 20:
                            manual = PAT.Enum.SettingsEnumPAT806.Auto_20_ClassI_RLN; break;
                    }



                    // For class j (0 to 2), the RLN flag goes under base + j*13 and the twelve
                    // tests under base + 1 + j*13 through base + 12 + j*13. These are the offsets
                    // SendStructure reads back. Example: for class 2 (j = 1), Auto_IPE is stored
                    // under the base + 18 key.
                    for (int j = 0; j < 3; j++)
                    {
                        // The class's two status bytes are read at 3+2j and 4+2j of the reply,
                        // bytes 3 and 4 for the first class. SendStructure writes them at 4+2j and
                        // 5+2j of its outgoing frame, which starts with byte 113. The RES_* flags
                        // of ContentClassX come from them.
                        var classCoutent = new ContentClassX(e.Data[3 + j * 2], e.Data[4 + j * 2]);

                        // Each flag only chooses the boolean passed to the Auto_* constructor.
                        // Both branches store under the same key, so every test of every class
                        // gets an entry whether or not its flag is set.
                        if (classCoutent.RES_RLN)
                        {
                            Auto_RLN rln = new Auto_RLN(true);
                            MeterConfigutation.Add((manual + j * 13) + "", rln.ResultSet);
                        }
                        else
                        {
                            Auto_RLN rln = new Auto_RLN(false);
                            MeterConfigutation.Add((manual + j * 13) + "", rln.ResultSet);
                        }


                        // Cuts the class block into twelve slots using AutoOffsetSlots and
                        // AutoRozmiarSlots. Slot n feeds the constructor for test n+1: slot 2, for
                        // example, is bytes 12 to 27 of the block and goes to Auto_RISO3x.
                        List<byte[]> data1 = new List<byte[]>();
                        for (int i = 0; i < AutoRozmiarSlots.Length; i++)
                        {
                            int rozmiar = AutoRozmiarSlots[i];
                            int offsetek = AutoOffsetSlots[i];
                            byte[] bytes = new byte[rozmiar];
                            Array.Copy(data[j], offsetek, bytes, 0, rozmiar);
                            data1.Add(bytes);
                        }

                        if (classCoutent.RES_RPE)
                        {
                            Auto_RPE rpe = new Auto_RPE(data1[0], true);
                            MeterConfigutation.Add((manual + 1 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_RPE rpe = new Auto_RPE(data1[0], false);
                            MeterConfigutation.Add((manual + 1 + j * 13) + "", rpe.ResultSet);
                        }

                        if (classCoutent.RES_RISO)
                        {
                            Auto_RISO rpe = new Auto_RISO(data1[1], true);
                            MeterConfigutation.Add((manual + 2 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_RISO rpe = new Auto_RISO(data1[1], false);
                            MeterConfigutation.Add((manual + 2 + j * 13) + "", rpe.ResultSet);
                        }

                        if (classCoutent.RES_RISO3x)
                        {
                            Auto_RISO3x rpe = new Auto_RISO3x(data1[2], true);
                            MeterConfigutation.Add((manual + 3 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_RISO3x rpe = new Auto_RISO3x(data1[2], false);
                            MeterConfigutation.Add((manual + 3 + j * 13) + "", rpe.ResultSet);
                        }

                        if (classCoutent.RES_ISUB)
                        {
                            Auto_ISUB rpe = new Auto_ISUB(data1[3], true);
                            MeterConfigutation.Add((manual + 4 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_ISUB rpe = new Auto_ISUB(data1[3], false);
                            MeterConfigutation.Add((manual + 4 + j * 13) + "", rpe.ResultSet);
                        }




                        if (classCoutent.RES_IPE)
                        {
                            Auto_IPE rpe = new Auto_IPE(data1[4], true);
                            MeterConfigutation.Add((manual + 5 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_IPE rpe = new Auto_IPE(data1[4], false);
                            MeterConfigutation.Add((manual + 5 + j * 13) + "", rpe.ResultSet);
                        }


                        if (classCoutent.RES_IDELTA)
                        {
                            Auto_IDELTA rpe = new Auto_IDELTA(data1[5], true);
                            MeterConfigutation.Add((manual + 6 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_IDELTA rpe = new Auto_IDELTA(data1[5], false);
                            MeterConfigutation.Add((manual + 6 + j * 13) + "", rpe.ResultSet);
                        }

                        if (classCoutent.RES_IT)
                        {
                            Auto_IT rpe = new Auto_IT(data1[6], true);
                            MeterConfigutation.Add((manual + 7 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_IT rpe = new Auto_IT(data1[6], false);
                            MeterConfigutation.Add((manual + 7 + j * 13) + "", rpe.ResultSet);
                        }

                        if (classCoutent.RES_IL)
                        {
                            Auto_IL rpe = new Auto_IL(data1[7], true);
                            MeterConfigutation.Add((manual + 8 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_IL rpe = new Auto_IL(data1[7], false);
                            MeterConfigutation.Add((manual + 8 + j * 13) + "", rpe.ResultSet);
                        }

                        if (classCoutent.RES_IP)
                        {
                            Auto_IP rpe = new Auto_IP(data1[8], true);
                            MeterConfigutation.Add((manual + 9 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_IP rpe = new Auto_IP(data1[8], false);
                            MeterConfigutation.Add((manual + 9 + j * 13) + "", rpe.ResultSet);
                        }

                        if (classCoutent.RES_UR)
                        {
                            Auto_Ur rpe = new Auto_Ur(data1[9], true);
                            MeterConfigutation.Add((manual + 10 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_Ur rpe = new Auto_Ur(data1[9], false);
                            MeterConfigutation.Add((manual + 10 + j * 13) + "", rpe.ResultSet);
                        }

                        if (classCoutent.RES_UP)
                        {
                            Auto_Up rpe = new Auto_Up(data1[10], true);
                            MeterConfigutation.Add((manual + 11 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_Up rpe = new Auto_Up(data1[10], false);
                            MeterConfigutation.Add((manual + 11 + j * 13) + "", rpe.ResultSet);
                        }

                        if (classCoutent.RES_SUI)
                        {
                            Auto_POWER rpe = new Auto_POWER(data1[11], true);
                            MeterConfigutation.Add((manual + 12 + j * 13) + "", rpe.ResultSet);
                        }
                        else
                        {
                            Auto_POWER rpe = new Auto_POWER(data1[11], false);
                            MeterConfigutation.Add((manual + 12 + j * 13) + "", rpe.ResultSet);
                        }
                    }
                    break;
                default:
                    break;
            }
            // Always requests the next step. The chain ends inside ReadSettings once
            // GetSettingsCount passes 10.
            ReadSettings();
        }
        /// <summary>
        /// Swaps the serial-number handlers for the bank-query handlers without closing the
        /// session, then starts the bank queries. The serial number is the first six characters of
        /// the reply read as ASCII. A reply shorter than six characters makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void onRetrieveSerialNumber(object sender, FetcherDataReceivedEventArgs e)
        {
            this.SearchObject.DataManager.CommunicationErrorOccured -= OnErrorSerialNumber;
            SearchObject.DataManager.DataFrameReceived -= onRetrieveSerialNumber;

            this.SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;

            string MeterSerialNumber = Encoding.ASCII.GetString(e.Data);
            _basicInformation.SerialNumber = MeterSerialNumber.Substring(0, 6);

            ReadConfig();
        }
        /// <summary>
        /// A failed serial-number request does not end the operation. The same handler swap is made
        /// and the bank queries start, leaving _basicInformation.SerialNumber unchanged.
        /// </summary>
        private void OnErrorSerialNumber(object sender, FetcherCommunicationErrorEventArgs e)
        {
            this.SearchObject.DataManager.CommunicationErrorOccured -= OnErrorSerialNumber;
            SearchObject.DataManager.DataFrameReceived -= onRetrieveSerialNumber;

            this.SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;


            ReadConfig();

        }
        /// <summary>
        /// Holds the last used cell of each bank in query order, one reply byte per bank, so each
        /// value is 0 to 255.
        /// </summary>
        List<int> LastInBank = new List<int>();
        /// <summary>
        /// Counts the banks answered so far, from 0 to 10. It selects the next bank (banks + 1) and
        /// drives the progress value.
        /// </summary>
        int banks = 0;
        /// <summary>
        /// Reports banks * 10 percent, from 0 to 90, and asks for the last selected cell of bank
        /// banks + 1. With ten banks answered it sends nothing, and
        /// OnRetrieveStructureConfigDataFrameReceived has already finished the chain.
        /// </summary>
        private void ReadConfig()
        {
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));
            if (banks < 10)
            {
                PAT806CommandBuilder commandBuilder = new PAT806CommandBuilder();
                DataFrame lastSelectedCell = commandBuilder.LastSelectedCellIndex(banks + 1);
                this.SearchObject.DataManager.Send(lastSelectedCell);
            }
        }

        /// <summary>
        /// Stores the first byte of each reply as that bank's last cell and queries the next bank
        /// until ten replies have arrived. It then closes the session and copies LastInBank[i] into
        /// CellRanges[i].LastCellInBank, so the new config must have at least ten ranges.
        /// ReadStructure later reads only banks whose value is above zero.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            banks++;
            LastInBank.Add(e.Data[0]);

            if (banks < 10)
            {
                ReadConfig();
            }
            else
            {
                this.SearchObject.DataManager.StopCommunication();
                this._isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }
                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                this.InvokeConfigRetrievingFinished(this, args);
            }
        }

        /// <summary>
        /// Maps every communication error from a session that subscribed this handler to
        /// ConnectionLost. RaiseCommunicationError turns it into Aborted when an abort is pending.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// If an abort is pending, the flag is cleared and the method calls itself with Aborted.
        /// That call takes the other branch because the flag is now false, so one error event is
        /// raised. That branch removes the bank-query and error handlers, stops the session,
        /// releases the operation guard and raises InvokeOperationError, so an error handler can
        /// start a new operation.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (this._isMarkedForAbort)
            {
                this._isMarkedForAbort = false;
                this.RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                this.SearchObject.DataManager.StopCommunication();
                this._isOperationInProgress = false;
                this.InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                this._isMarkedForAbort = false;
            }
        }
    }
}
