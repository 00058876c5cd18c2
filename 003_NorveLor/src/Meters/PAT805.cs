/*
 * Drives one PAT805 tester over the request/reply link in SearchObject.DataManager, covering four
 * operations: reading the last used cell of each memory bank, reading stored measurement cells,
 * reading the settings, and writing the settings back. Every operation is a chain. A method
 * initializes and starts the link, attaches handlers and sends one frame. The reply handler stops
 * the link, detaches, stores or parses the reply, advances a step counter and calls the sending
 * method again, until the counter passes its last step and a finished event is raised. The
 * counters and buffers below are shared along each chain, and _isOperationInProgress keeps
 * ReadStructure and RetrieveStructureConfig from starting while one runs. Communication errors go
 * through RaiseCommunicationError, which detaches every reply handler and reports an operation
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Meters.Exceptions;
using NorveLor.Meters.PAT.Enum;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System.Threading;
using NorveLor.CommunicationHandlers;
using NorveLor.Meters.PAT.PAT805;

namespace NorveLor.Meters
{
    /// <summary>
    /// Klasa licznika PAT805
    /// </summary>
    internal class PAT805 : Meter
    {
        /// <summary>
        /// Pobrana konfiguracja pamięci
        /// </summary>
        private StructureConfig _currentReadingConfig;

        /// <summary>
        /// Settings structure filled by a settings read; ReadStructure creates it, and the default
        /// step of ReadSettings adds the MeterConfigutation dictionary to it before it is handed to
        /// InvokeStructureReadingFinished.
        /// </summary>
        private MemoryStructure _currentSettingsStructure;

        /// <summary>
        /// Read by RaiseCommunicationError: when it is true there, the error is reported as Aborted
        /// instead of the type passed in. The end of a cell read and the end of a settings read
        /// reset it to false.
        /// </summary>
        private bool _isMarkedForAbort;

        /// <summary>
        /// Bank/cell structure of the current BANKSANDCELLS read; GetData appends the ten per-bank
        /// result lists to it once every selected cell has been fetched.
        /// </summary>
        private MemoryStructure _currentStructure;    

        /// <summary>
        /// 1-based numbers of the banks that will be read, in ascending order; a bank is listed
        /// only when its range has LastCellInBank above zero, and BankCount indexes this list.
        /// </summary>
        private List<int> List_Banks = new List<int>();


        /// <summary>
        /// Holds the type last passed to RetrieveStructureConfig, stored even when that call
        /// returns because an operation is running.
        /// </summary>
        private MemoryStructure.MemoryType structType;

        /// <summary>
        /// Flat list of [first, last] pairs, one pair per entry of List_Banks, so bank k uses
        /// indices 2k and 2k+1. Example: banks 2 and 5 with ranges 1–3 and 0–4 give List_Banks {2,
        /// 5} and this list {1, 3, 0, 4}.
        /// </summary>
        private List<int> List_CellsInBank = new List<int>();

        private int _lastAvailableBank ;

        /// <summary>
        /// Index into List_Banks, and into the pairs of List_CellsInBank, of the bank whose cells
        /// are being fetched.
        /// </summary>
        private int BankCount;

        /// <summary>
        /// Number of the cell last requested within the current bank. GetData increments it before
        /// each request, so ReadStructure starts it one below the first cell.
        /// </summary>
        private int CellsCount;

        private int count;

        /// <summary>
        /// Denominator of the cell-read progress: the sum of LastCellInBank over the selected
        /// banks. It is never zero when GetData runs, because a bank is selected only when that
        /// value is positive.
        /// </summary>
        private int progress;

        /// <summary>
        /// Numerator of the cell-read progress: how many times GetData has run in this read.
        /// </summary>
        private int progressBar;

        /// <summary>
        /// Step of the write chain: 0 time, 1 config, 2–7 the six printer pages, 8 manual settings,
        /// 9 the auto sequences, and any higher value ends the chain.
        /// </summary>
        private int SendCount;

        /// <summary>
        /// Index into auto of the sequence being sent while SendCount is 9.
        /// </summary>
        private int SendAutoCount;

        /// <summary>
        /// Manual-settings payload: 0x68 followed by the eight manual test blocks in the order
        /// SendStructure builds them.
        /// </summary>
        private List<byte> manual = new List<byte>();

        /// <summary>
        /// Auto-sequence payloads built by SendStructure, one per sequence in order 1..20; a
        /// sequence with no settings key is an empty list, so the list always has twenty entries
        /// once built.
        /// </summary>
        private List<List<byte>> auto = new List<List<byte>>();

        /// <summary>
        /// Time payload: 0x74 followed by the bytes parse_Time_tobyte produces.
        /// </summary>
        private List<byte> time;

        /// <summary>
        /// Meter configuration payload: 0x67 followed by the bytes parse_Congig_tobyte produces.
        /// </summary>
        private List<byte> config;

        /// <summary>
        /// Six printer payloads, each 0x63, a page code from 0x04 to 0x09, then 0x00 and the page
        /// bytes; the codes match the ones GetPrinterText requests when reading.
        /// </summary>
        private List<List<byte>> printer;

        /// <summary>
        /// Result0 to Result9 collect parsed cells of banks 1 to 10, bank n going to Result(n-1).
        /// All ten are appended to the structure in this order, including empty ones, so position
        /// in the structure equals bank number minus one.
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
        /// How many banks have answered the last-selected-cell request; ReadConfig asks for bank
        /// banks+1, and the chain ends when this reaches 10.
        /// </summary>
        private int banks;

        /// <summary>
        /// First byte of each bank's reply, in bank order 1..10; copied into
        /// CellRanges[i].LastCellInBank when the tenth reply arrives, so each value lies in 0..255.
        /// </summary>
        private List<int> LastInBank = new List<int>();

        /// <summary>
        /// 1-based number of the auto sequence requested at settings step 10; reset to 1 at the
        /// start of each settings read and advanced after each sequence reply.
        /// </summary>
        private int nrsekwencji = 1;

        /// <summary>
        /// Step of the settings read: 1 time, 2 config, 3–8 printer text pages 0x04..0x09, 9 manual
        /// settings, 10 the twenty auto sequences, and 11 or more finishes the read.
        /// </summary>
        private int GetSettingsCount = 1;

        /// <summary>
        /// Parsed settings keyed by SettingsEnumPAT805 member names. Entries are added with
        /// Dictionary.Add, which throws on a duplicate key, so ReadStructure replaces the
        /// dictionary before each settings read.
        /// </summary>
        private Dictionary<string, ResultSet> MeterConfigutation = new Dictionary<string, ResultSet>();

        /// <summary>
        /// Collects the bytes of one settings reply across frames until they reach the length the
        /// current step expects; each completed step clears it.
        /// </summary>
        private List<byte> data = new List<byte>();

        private List<byte[]> dataPrinter = new List<byte[]>();

        /// <summary>
        /// One 258-byte block per printer page, appended in page order during steps 3 to 8 and
        /// passed as a whole to PrinterSettings at step 8.
        /// </summary>
        private List<byte[]> _printerData = new List<byte[]>();

        private int PrinterSettingsCount;

        /// <summary>
        /// Start offsets of the three class blocks inside a 0x6D-byte auto-sequence reply; each
        /// block is 0x22 (34) bytes, giving bytes 5–38, 39–72 and 73–106.
        /// </summary>
        int[] autoClassOfsett = { 5, 39, 73 };

        /// <summary>
        /// Lengths of the seven test fields cut from a 34-byte class block; they add up to 32, so
        /// bytes 32 and 33 of the block fall outside every field.
        /// </summary>
        int[] SizeAuto = { 6, 6, 4, 4, 4, 4, 4 };

        /// <summary>
        /// Start of each auto field within its class block; each value is the previous offset plus
        /// the previous size in SizeAuto, e.g. 12 + 4 = 16.
        /// </summary>
        int[] offsetAuto = { 0, 6, 12, 16, 20, 24, 28 };

        /// <summary>
        /// Lengths of the eight fields cut from the 0x3A-byte manual reply; they add up to 56, so
        /// the last two of its 58 bytes fall outside every field.
        /// </summary>
        int[] SizeManual = { 8, 8, 6, 6, 6, 6, 6, 10 };

        /// <summary>
        /// Start of each manual field; each is the previous offset plus the previous size in
        /// SizeManual, e.g. the last field starts at 40 + 6 = 46 and ends at byte 55.
        /// </summary>
        int[] offsetManual = { 0, 8, 16, 22, 28, 34, 40, 46 };

        /// <summary>
        /// Sets the model the base class reports; all communication below initializes SearchObject
        /// for the same model.
        /// </summary>
        public PAT805()
        {
            _model = MeterModel.PAT805;

        }

        // Odczyt
        public override void ReadStructure(StructureConfig config)
        {
            // While another operation runs the call returns without any event, so the caller gets
            // neither a result nor an error.
            if (!_isOperationInProgress)
            {
                _currentReadingConfig = config;

                // Only bank/cell and settings reads are supported; any other memory type throws
                // OperationIsNotSupportedException before any communication.
                switch (config.MemoryType)
                {
                    case MemoryStructure.MemoryType.BANKSANDCELLS:
                        _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                        // Resets the cell-read state so banks, counters and progress from an
                        // earlier read cannot carry over.
                        List_Banks.Clear();
                        List_CellsInBank.Clear();
                        progress = 0;
                        progressBar = 0;
                        BankCount = 0;
                        CellsCount = 0;
                        // The lists are replaced rather than cleared because the previous ones
                        // were added by reference to the earlier structure, and clearing them
                        // would empty that structure's data too.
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
                        // Range i describes bank i+1. A bank is skipped when its LastCellInBank is
                        // zero or less; otherwise its first and last cell go into List_CellsInBank
                        // as a pair.
                        for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                        {
                            // Reports 0 % once per range while the selection is built.
                            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                            if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                            {
                                List_Banks.Add(i + 1);
                                List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                                List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                                // The progress total adds each selected bank's last cell number.
                                // Example: ranges 1–3 and 0–4 give a total of 3 + 4 = 7.
                                progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                            }
                        }
                        // CellsCount is set one below the first cell of the first bank because
                        // GetData increments it before sending. A first cell of 0 is treated as
                        // cell 1: 0 stays 0 and becomes 1. A first cell of 3 gives 2, which
                        // becomes 3.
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

                        // With no selected banks the finished event is raised at once, and the
                        // structure gets none of the ten result lists.
                        if (List_Banks.Count != 0)
                        {
                            GetData();
                        }
                        else
                        {
                            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                        }
                        break;

                    case MemoryStructure.MemoryType.Settings:

                        // Resets the step counter, the sequence number, the printer blocks and the
                        // dictionary so the settings chain starts from the time request with empty
                        // buffers.
                        _currentSettingsStructure = new SettingsStructure((SettingsConfig)config);
                        GetSettingsCount = 1;
                        nrsekwencji = 1;
                        _printerData = new List<byte[]>();
                        MeterConfigutation = new Dictionary<string, ResultSet>();
                        ReadSettings();


                        break;
                    default:
                        throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// Metoda wysyłająca ustrukturyzowane dane przekazane jako argument
        /// </summary>
        /// <param name="structure">Struktura danych do wysłania</param>
        public override void SendStructure(MemoryStructure structure)
        {
            // Payloads are rebuilt only for a settings structure. For any other type the chain
            // below still starts at step 0 and sends whatever the payload fields already hold.
            if (structure.StructureType == MemoryStructure.MemoryType.Settings)
            {
                // Time, Config, Printer and the eight manual keys are read with the dictionary
                // indexer, so they must be present in Structure[0]; only the auto sequences are
                // looked up with TryGetValue and may be missing.
                SettingsStructure Structure = (SettingsStructure)structure;

                PAT805Parser Parser = new PAT805Parser();

                //Time konfig

                time = new List<byte>();
                // Time payload is the marker byte 0x74 followed by the converted time bytes;
                // SendConfiguration sends it first.
                time.Add(0x74);
                time.AddRange(Parser.parse_Time_tobyte(Structure.Structure[0]["Time"]));
                config = new List<byte>();
                config.Add(0x67);
                config.AddRange(Parser.parse_Congig_tobyte(Structure.Structure[0]["Config"]));

                // Printer
                PrinterSettings printersettings = new PrinterSettings(Structure.Structure[0]["Printer"]);
                // Builds the six printer payloads in page order 0x04..0x09 from PrinterPage[0..5];
                // SendConfiguration sends them as steps 2 to 7 in the same order.
                printer = new List<List<byte>>();

                List<byte> printerPage = new List<byte>();
                printerPage.Add(0x63);
                printerPage.Add(0x04);
                printerPage.Add(0x00);
                printerPage.AddRange(printersettings.PrinterPage[0]);
                printer.Add(printerPage);

                printerPage = new List<byte>();
                printerPage.Add(0x63);
                printerPage.Add(0x05);
                printerPage.Add(0x00);
                printerPage.AddRange(printersettings.PrinterPage[1]);
                printer.Add(printerPage);

                printerPage = new List<byte>();
                printerPage.Add(0x63);
                printerPage.Add(0x06);
                printerPage.Add(0x00);
                printerPage.AddRange(printersettings.PrinterPage[2]);
                printer.Add(printerPage);

                printerPage = new List<byte>();
                printerPage.Add(0x63);
                printerPage.Add(0x07);
                printerPage.Add(0x00);
                printerPage.AddRange(printersettings.PrinterPage[3]);
                printer.Add(printerPage);

                printerPage = new List<byte>();
                printerPage.Add(0x63);
                printerPage.Add(0x08);
                printerPage.Add(0x00);
                printerPage.AddRange(printersettings.PrinterPage[4]);
                printer.Add(printerPage);

                printerPage = new List<byte>();
                printerPage.Add(0x63);
                printerPage.Add(0x09);
                printerPage.Add(0x00);
                printerPage.AddRange(printersettings.PrinterPage[5]);
                printer.Add(printerPage);


                //Manualne config

                manual = new List<byte>();
                // Manual payload marker, followed by the eight blocks below in a fixed order: the
                // same order in which the read side splits the 58-byte manual reply.
                manual.Add(0x68);
                // The keys are taken as Manual_RPE plus i, so the eight manual members must follow
                // one another in SettingsEnumPAT805 in this order.
                SettingsEnumPAT805 attribute = SettingsEnumPAT805.Manual_RPE;
                for (int i = 0; i < 8; i++)
                {
                    switch (i)
                    {
                        case 0:
                            Manual_RPE rpe = new Manual_RPE(Structure.Structure[0][attribute.ToString()]);
                            manual.AddRange(rpe.dataRPE);
                            break;
                        case 1:
                            Manual_RISO riso = new Manual_RISO(Structure.Structure[0][(attribute + 1).ToString()]);
                            manual.AddRange(riso.dataRISO);

                            break;
                        case 2:
                            Manual_ISUB isub = new Manual_ISUB(Structure.Structure[0][(attribute + 2).ToString()]);
                            manual.AddRange(isub.dataISUB);
                            break;
                        case 3:
                            Manual_IPE ipe = new Manual_IPE(Structure.Structure[0][(attribute + 3).ToString()]);
                            manual.AddRange(ipe.dataIPE);
                            break;
                        case 4:

                            Manual_IDELTA idelta = new Manual_IDELTA(Structure.Structure[0][(attribute + 4).ToString()]);
                            manual.AddRange(idelta.dataIDELTA);
                            break;
                        case 5:
                            Manual_IT it = new Manual_IT(Structure.Structure[0][(attribute + 5).ToString()]);
                            manual.AddRange(it.dataIT);
                            break;
                        case 6:
                            Manual_POWER power = new Manual_POWER(Structure.Structure[0][(attribute + 6).ToString()]);
                            manual.AddRange(power.dataPOWER);
                            break;
                        case 7:
                            Manual_TESTIEC testiec = new Manual_TESTIEC(Structure.Structure[0][(attribute + 7).ToString()]);
                            manual.AddRange(testiec.dataIEC);
                            break;
                        default:
                            break;
                    }
                }

                //Auto sequence

                auto = new List<List<byte>>();
                // For sequence i the first key is the enum value i*24 + 11, and class x (0..2)
                // uses the eight keys from that value + x*8. Example: i = 1 starts at 35, and
                // class 2 uses 51 to 58.
                for (int i = 0; i < 20; i++)
                {
                    attribute = (SettingsEnumPAT805)(i * 24 + 11);

                    List<byte> temp = new List<byte>();
                    ResultSet res = new ResultSet();

                    // When the sequence has no key, temp stays empty and is still added, so an
                    // unconfigured sequence becomes an empty payload at its position.
                    if (Structure.Structure[0].TryGetValue(attribute.ToString(), out res))
                    {
                        // Header of six bytes: 0x71, the 1-based sequence number, then four zeros.
                        // Byte 2 holds the class definition and bytes 3 to 5 the status of classes
                        // 1 to 3; both are filled in after each class.
                        temp.Add(0x71);
                        temp.Add((byte)(i + 1));
                        while (temp.Count != 6)
                        {
                            temp.Add(0x00);
                        }
                        // Each class collects eight on/off flags, one per test, and the data bytes
                        // of the seven tests that have a block.
                        for (int x = 0; x < 3; x++)
                        {
                            List<bool> status = new List<bool>();
                            List<byte> value = new List<byte>();
                            for (int j = 0; j < 8; j++)
                            {
                                switch (j)
                                {
                                    case 0:

                                        // Test 0 of each class takes its on/off state from the
                                        // class's first key as the text "true". Any other value
                                        // counts as off.
                                        if (Structure.Structure[0][(attribute + (x * 8)).ToString()].Results[0].Value == "true")
                                        {
                                            status.Add(true);
                                        }
                                        else
                                        {
                                            status.Add(false);
                                        }

                                        break;
                                    case 1:
                                        // Each Auto_* object reads its settings entry and supplies
                                        // both the test's active flag and its encoded bytes.
                                        Auto_RPE rpe = new Auto_RPE(Structure.Structure[0][(attribute + 1 + (x * 8)).ToString()]);

                                        status.Add(rpe.aktywny);
                                        value.AddRange(rpe.dataRPE);
                                        break;
                                    case 2:
                                        Auto_RISO riso = new Auto_RISO(Structure.Structure[0][(attribute + 2 + (x * 8)).ToString()]);
                                        status.Add(riso.aktywny);
                                        value.AddRange(riso.dataRISO);
                                        break;
                                    case 3:
                                        Auto_ISUB isub = new Auto_ISUB(Structure.Structure[0][(attribute + 3 + (x * 8)).ToString()]);
                                        status.Add(isub.aktywny);
                                        value.AddRange(isub.dataISUB);
                                        break;
                                    case 4:
                                        Auto_IPE ipe = new Auto_IPE(Structure.Structure[0][(attribute + 4 + (x * 8)).ToString()]);
                                        status.Add(ipe.aktywny);
                                        value.AddRange(ipe.dataIPE);
                                        break;
                                    case 5:

                                        Auto_IDELTA idelta = new Auto_IDELTA(Structure.Structure[0][(attribute + 5 + (x * 8)).ToString()]);
                                        status.Add(idelta.aktywny);
                                        value.AddRange(idelta.dataIDELTA);
                                        break;
                                    case 6:
                                        Auto_IT it = new Auto_IT(Structure.Structure[0][(attribute + 6 + (x * 8)).ToString()]);
                                        status.Add(it.aktywny);
                                        value.AddRange(it.dataIT);
                                        break;
                                    case 7:
                                        Auto_POWER power = new Auto_POWER(Structure.Structure[0][(attribute + 7 + (x * 8)).ToString()]);
                                        status.Add(power.aktywny);
                                        value.AddRange(power.dataPOWER);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // ContentClassX combines the class number, the current definition byte
                            // and this class's status byte with the eight flags. The definition
                            // byte is written back into temp[2], so each class builds on what the
                            // classes before it stored there.
                            ContentClassX classContent = new ContentClassX(x + 1, temp[2], temp[3 + x], status);
                            temp[2] = (byte)classContent._CLASSdef;
                            temp[3 + x] = (byte)classContent._Status;
                            // Crc.Add processes the class's test bytes before they are appended,
                            // so a payload is the header followed by three processed class blocks.
                            value = new List<byte>(Crc.Add(value.ToArray()));
                            temp.AddRange(value);
                        }
                    }
                    auto.Add(temp);
                }
            }

            // Both counters restart so the chain begins with the time payload and the first auto
            // sequence.
            SendCount = 0;
            SendAutoCount = 0;
            SendConfiguration();

       }

        /// <summary>
        /// Sends the single frame for the current SendCount, or ends the chain.
        /// DataManager_DataFrameReceived advances the counters and calls this again, so one call is
        /// made per frame.
        /// </summary>
        private void SendConfiguration()
        {

            _isOperationInProgress = true;

            // The link is initialized and started on every call because the reply handler stops it
            // and detaches before calling back.
            SearchObject.Initialize(MeterModel.PAT805);

            SearchObject.DataManager.StartCommunication();

            // Both handlers are attached before Send, and they are removed again by the reply
            // handler or by RaiseCommunicationError, so each call leaves exactly one subscription
            // of each.
            SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(DataManager_DataFrameReceived);

            PAT805CommandBuilder builder = new PAT805CommandBuilder();
            DataFrame frame;

            // Steps 0 to 8 send the fixed payloads; step 9 sends auto[SendAutoCount], so it runs
            // once per auto entry.
            switch (SendCount)
            {
                case 0:
                    frame = builder.SendConfiguration(time);
                    SearchObject.DataManager.Send(frame);
                    break;
                case 1:
                    frame = builder.SendConfiguration(config);
                    SearchObject.DataManager.Send(frame);
                    break;
                case 2:
                    frame = builder.SendConfiguration(printer[0]);
                    SearchObject.DataManager.Send(frame);
                    break;
                case 3:
                    frame = builder.SendConfiguration(printer[1]);
                    SearchObject.DataManager.Send(frame);
                    break;
                case 4:
                    frame = builder.SendConfiguration(printer[2]);
                    SearchObject.DataManager.Send(frame);
                    break;
                case 5:
                    frame = builder.SendConfiguration(printer[3]);
                    SearchObject.DataManager.Send(frame);
                    break;
                case 6:
                    frame = builder.SendConfiguration(printer[4]);
                    SearchObject.DataManager.Send(frame);
                    break;
                case 7:
                    frame = builder.SendConfiguration(printer[5]);
                    SearchObject.DataManager.Send(frame);
                    break;
                case 8:
                    frame = builder.SendConfiguration(manual);
                    SearchObject.DataManager.Send(frame);
                    break;
                case 9:
                    // auto is empty only if no settings structure has built it since this object
                    // was created; the chain then ends at step 9 without sending anything.
                    if(auto.Count != 0)
                    {
                        frame = builder.SendConfiguration(auto[SendAutoCount]);
                        SearchObject.DataManager.Send(frame);
                    }
                    else
                    {
                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
                        SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(DataManager_DataFrameReceived);
                        _isOperationInProgress = false;
                        InvokeSendingStructureFinished(this, null);
                    }
                    break;

                // Reached once the last auto reply moves SendCount to 10: the link is closed, the
                // handlers are detached and the finished event is raised with null arguments.
                default:

                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
                    SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(DataManager_DataFrameReceived);
                    _isOperationInProgress = false;
                    InvokeSendingStructureFinished(this, null);
                    break;

            }

        }

        /// <summary>
        /// The reply content is not inspected; any received frame advances the chain. At step 9
        /// SendAutoCount walks 0..auto.Count-1, and the reply to the last entry moves SendCount on.
        /// Example: with 20 entries the reply to index 19 sets SendCount to 10.
        /// </summary>
        private void DataManager_DataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {

            if(SendCount == 9)
            {
                if(auto.Count - 1 != SendAutoCount)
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
            // Detaching here matters because SendConfiguration attaches again; adding the same
            // handler twice would make it run twice per frame. Removing with a new delegate works
            // because delegates for the same method and target compare equal.
            _isOperationInProgress = false;

            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(DataManager_DataFrameReceived);

            SendConfiguration();
        }

        /// <summary>
        /// Each call either requests the next cell or, when every selected bank is done, delivers
        /// the structure. OnRetrieveContentCellsDataFrameReceived calls it again after every reply.
        /// </summary>
        private void GetData()
        {
            _isOperationInProgress = true;

            SearchObject.Initialize(MeterModel.PAT805);

            SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.StartCommunication();

            // Percent done before this request. Example: a total of 7 with progressBar at 3 gives
            // 3 / 7 * 100 = 42.86, which the cast truncates to 42.
            float xd = ((float)progressBar / (float)progress) * 100;
            InvokeOperationProgress(this, new OperationProgressEventArgs((int)xd));
            progressBar++;

            // Moves to the next cell number before checking it against the current bank's last
            // cell.
            CellsCount++;

            // Requests cell CellsCount of the current bank while it has not passed that bank's
            // last cell, taken from List_CellsInBank[2k+1].
            if (CellsCount <= List_CellsInBank[BankCount*2+1])
            {
                SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveContentCellsDataFrameReceived);
                PAT805CommandBuilder builder = new PAT805CommandBuilder();
                DataFrame frame = builder.FetchData(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(frame);
            }

            else if (BankCount + 1 < List_Banks.Count)
            {
                // The current bank is exhausted, so moves to the next one. A first cell of 0 is
                // requested as 1, and no increment is needed because the request goes out right
                // away. Example: pairs {1, 3, 0, 4} read cells 1–3 of the first bank, then 1–4 of
                // the second.
                BankCount++;
                if(List_CellsInBank[BankCount*2] == 0)
                {
                    CellsCount = List_CellsInBank[BankCount*2] + 1;
                }
                else
                {
                    CellsCount = List_CellsInBank[BankCount*2];
                }
                // The handler is attached for this single reply;
                // OnRetrieveContentCellsDataFrameReceived detaches it before calling GetData
                // again.
                SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveContentCellsDataFrameReceived);
                PAT805CommandBuilder builder = new PAT805CommandBuilder();
                DataFrame frame = builder.FetchData(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(frame);
            }

            else
            {
                // No cells remain: the link is closed and the ten result lists are appended in
                // bank order before the finished event.
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveContentCellsDataFrameReceived);
                SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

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

                // Clears both flags so a later error report or new operation is not affected by
                // this read.
                _isMarkedForAbort = false;
                _isOperationInProgress = false;

                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));

            }



        }

        /// <summary>
        /// Handles the reply to one cell request. It closes the link and detaches first because
        /// GetData starts and attaches again for the next cell.
        /// </summary>
        private void OnRetrieveContentCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.StopCommunication();

            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveContentCellsDataFrameReceived);
            SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            PAT805Parser Parser = new PAT805Parser();
            // The parsed cell goes to the list of the bank currently being read; a bank number
            // outside 1 to 10 matches no case, so its reply is parsed nowhere and dropped.
            switch (List_Banks[BankCount])
            {
                case 1:
                    Result0.Add(Parser.parse_data(e.Data, _model));
                    break;
                case 2:
                    Result1.Add(Parser.parse_data(e.Data, _model));
                    break;
                case 3:
                    Result2.Add(Parser.parse_data(e.Data, _model));
                    break;
                case 4:
                    Result3.Add(Parser.parse_data(e.Data, _model));
                    break;
                case 5:
                    Result4.Add(Parser.parse_data(e.Data, _model));
                    break;
                case 6:
                    Result5.Add(Parser.parse_data(e.Data, _model));
                    break;
                case 7:
                    Result6.Add(Parser.parse_data(e.Data, _model));
                    break;
                case 8:
                    Result7.Add(Parser.parse_data(e.Data, _model));
                    break;
                case 9:
                    Result8.Add(Parser.parse_data(e.Data, _model));
                    break;
                case 10:
                    Result9.Add(Parser.parse_data(e.Data, _model));
                    break;
            }
            // Continues the chain: the next cell, the next bank, or the end of the read.
            GetData();

        }


        /// <summary>
        /// Metoda pobierająca konfigurację wskazanej sekcji pamięci licznika
        /// </summary>
        /// <param name="structureType">Typ sekcji jaką należy wyczytać</param>

        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            // Recorded before the busy check, so it changes even when the call does nothing else.
            structType = structureType;

            // A running operation makes the call return silently, with no event.
            if (!_isOperationInProgress)
            {
                // Only the bank/cell layout can be read; other types throw before any frame is
                // sent.
                if (structureType != MemoryStructure.MemoryType.BANKSANDCELLS)
                    throw new OperationIsNotSupportedException();
                _isOperationInProgress = true;

                SearchObject.Initialize(MeterModel.PAT805);

                SearchObject.DataManager.StartCommunication();
                // The first request asks for the serial number with its own pair of handlers. Both
                // its reply and its error lead on to the bank-by-bank read.
                SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(OnErrorSerialNumber);
                SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(onRetrieveSerialNumber);
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    // A new config for the model is created, and its CellRanges receive the last
                    // cell of each bank as the replies arrive.
                    _currentReadingConfig = new BanksAndCellsConfig(MeterModel.PAT805);
                    // Resets the bank counter and the collected indices so the read covers banks 1
                    // to 10 from the start.
                    banks = 0;
                    LastInBank.Clear();
                    PAT805CommandBuilder builder = new PAT805CommandBuilder();
                    DataFrame frame = builder.SerialNumber();
                    SearchObject.DataManager.Send(frame);


                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// Switches from the serial-number handlers to the layout-read handlers, then takes the
        /// first six ASCII characters of the reply as the serial number; Substring throws if the
        /// reply decodes to fewer than six characters.
        /// </summary>
        private void onRetrieveSerialNumber(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnErrorSerialNumber);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(onRetrieveSerialNumber);
            SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveStructureConfigDataFrameReceived);
            string SN = Encoding.ASCII.GetString(e.Data);
            _basicInformation.SerialNumber = SN.Substring(0, 6);
            ReadConfig();
        }

        /// <summary>
        /// A failed serial-number request does not end the operation: the same handler switch is
        /// made and the layout read starts, and the serial number stays as it was.
        /// </summary>
        private void OnErrorSerialNumber(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnErrorSerialNumber);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(onRetrieveSerialNumber);
            SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveStructureConfigDataFrameReceived);

            ReadConfig();
        }

        /// <summary>
        /// Reports banks * 10 percent (0, 10, … 90) and asks for the last selected cell of bank
        /// banks+1. It sends nothing once all ten banks have answered.
        /// </summary>
        private void ReadConfig()
        {

            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));

            if (banks < 10)
            {

                PAT805CommandBuilder builder = new PAT805CommandBuilder();
                DataFrame frame = builder.LastSelectedCellIndex(banks + 1);
                SearchObject.DataManager.Send(frame);
            }
        }



        /// <summary>
        /// Handles one bank's reply: counts it and records its first byte as that bank's last cell
        /// index.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {

            banks++;

            LastInBank.Add(e.Data[0]);
            // Banks 1 to 9 lead to the next request; the tenth reply ends the chain.
            if (banks < 10)
            {
                ReadConfig();
            }
            else
            {
                // The link is closed and the handlers detached before the config is completed and
                // delivered.
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;

                SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveStructureConfigDataFrameReceived);
                SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
                // Copies the ten indices into CellRanges[0..9], so the config created for this
                // model must hold at least ten ranges.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }

                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);



            }

        }
        /// <summary>
        /// Each call sends the request for the current GetSettingsCount, or at step 11 and above
        /// hands over the collected settings. OnRetrieveSettingsFrame advances the step and calls
        /// this again.
        /// </summary>
        private void ReadSettings()
        {
            _isOperationInProgress = true;

            SearchObject.Initialize(MeterModel.PAT805);
            SearchObject.DataManager.StartCommunication();
            SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveSettingsFrame);
            // Blocks the calling thread for 50 ms before each request; step 10 waits a further 100
            // ms before sending.
            Thread.Sleep(50);
            PAT805CommandBuilder builder = new PAT805CommandBuilder();
            DataFrame frame;

            switch (GetSettingsCount)
            {
                case 1:
                    frame = builder.GetTime();
                    SearchObject.DataManager.Send(frame);

                    break;


                case 2:
                    frame = builder.GetConfigMeter();
                    SearchObject.DataManager.Send(frame);

                    break;


                case 3:
                    // Steps 3 to 8 request printer text pages 0x04 to 0x09, the same page codes
                    // SendStructure writes them back with.
                    frame = builder.GetPrinterText(0x04);
                    SearchObject.DataManager.Send(frame);

                    break;


                case 4:
                    frame = builder.GetPrinterText(0x05);
                    SearchObject.DataManager.Send(frame);

                    break;


                case 5:
                    frame = builder.GetPrinterText(0x06);
                    SearchObject.DataManager.Send(frame);

                    break;


                case 6:
                    frame = builder.GetPrinterText(0x07);
                    SearchObject.DataManager.Send(frame);

                    break;


                case 7:
                    frame = builder.GetPrinterText(0x08);
                    SearchObject.DataManager.Send(frame);

                    break;


                case 8:
                    frame = builder.GetPrinterText(0x09);
                    SearchObject.DataManager.Send(frame);

                    break;


                case 9:
                    frame = builder.GetManualSettings();
                    SearchObject.DataManager.Send(frame);

                    break;


                case 10:

                    // Requests the auto sequence numbered nrsekwencji; step 10 repeats once per
                    // sequence until the twentieth reply moves the step on.
                    frame = builder.GetAutoSettings(nrsekwencji);
                    Thread.Sleep(100);
                    SearchObject.DataManager.Send(frame);
                    break;


                // The settings structure receives the dictionary as its single entry, its type is
                // set to Settings, and the finished event delivers it.
                default:

                    SearchObject.DataManager.StopCommunication();
                    _isOperationInProgress = false;

                    SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveSettingsFrame);
                    SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

                    _isMarkedForAbort = false;

                    ((SettingsStructure)_currentSettingsStructure).Structure.Add(MeterConfigutation);

                    _currentSettingsStructure.StructureType = MemoryStructure.MemoryType.Settings;

                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentSettingsStructure));

                    break;

            }



        }

        /// <summary>
        /// Replies can arrive in several frames, so bytes are appended to data and a step completes
        /// only when the buffer holds exactly the length that step expects; until then the frame is
        /// only stored.
        /// </summary>
        private void OnRetrieveSettingsFrame(object sender, FetcherDataReceivedEventArgs e)
        {
            data.AddRange(e.Data);
            switch (GetSettingsCount)
            {


                case 1:

                    // Step 1 completes with 8 bytes, parsed as the time and stored under the Time
                    // key.
                    if (data.Count == 0x08)
                    {
                        Program_Log.LogError(data.ToArray(), "");
                        _isOperationInProgress = false;

                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveSettingsFrame);
                        SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

                        ResultSet BasicInformationResult = new ResultSet();
                        PAT805Parser Parser = new PAT805Parser();
                        BasicInformationResult = Parser.parse_Configuration_Time(data.ToArray());
                        MeterConfigutation.Add(SettingsEnumPAT805.Time.ToString(), BasicInformationResult);
                        GetSettingsCount++;
                        data.Clear();
                        ReadSettings();



                    }
                    break;


                case 2:



                    // Step 2 completes with 3 bytes, parsed as the meter configuration and stored
                    // under the Config key.
                    if (data.Count == 0x03)
                    {
                        _isOperationInProgress = false;

                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveSettingsFrame);
                        SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);


                        ResultSet BasicInformationResult = new ResultSet();
                        PAT805Parser Parser = new PAT805Parser();
                        Program_Log.LogError(data.ToArray(), "");
                        BasicInformationResult = Parser.parse_Configuratrion_Meter(data.ToArray());
                        MeterConfigutation.Add(SettingsEnumPAT805.Config.ToString(), BasicInformationResult);
                        GetSettingsCount++;
                        data.Clear();
                        ReadSettings();


                    }
                    break;


                // Steps 3 to 7 each take one printer page.
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:

                    // A page is complete at 0x102 (258) bytes, or as a 3-byte reply 0x21 0x43
                    // 0x34, or as a 6-byte reply that starts 0x21 0x43 0x34 0x21.
                    if (data.Count == 0x102 || (data.Count == 0x03 && data[0] == 0x21 && data[1] == 0x43 && data[2] == 0x34) || (data.Count == 0x06 && data[0] == 0x21 && data[1] == 0x43 && data[2] == 0x34 && data[3] == 0x21))
                    {
                        _isOperationInProgress = false;

                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveSettingsFrame);
                        SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

                        // Short replies are padded with 0xFF up to 258 bytes, so every page block
                        // has the same size; a 3-byte reply gains 255 bytes of 0xFF.
                        while (data.Count < 258)
                        {
                            data.Add(0xFF);
                        }
                        _printerData.Add(data.ToArray());


                        GetSettingsCount++;
                        data.Clear();
                        ReadSettings();
                    }
                    break;

                // The sixth and last page completes the same way; all six blocks then go to
                // PrinterSettings, whose result is stored under the Printer key.
                case 8:
                    if (data.Count == 0x102 || (data.Count == 0x03 && data[0] == 0x21 && data[1] == 0x43 && data[2] == 0x34) || (data.Count == 0x06 && data[0] == 0x21 && data[1] == 0x43 && data[2] == 0x34 && data[3] == 0x21))
                    {
                        _isOperationInProgress = false;

                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveSettingsFrame);
                        SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

                        while (data.Count < 258)
                        {
                            data.Add(0xFF);
                        }
                        _printerData.Add(data.ToArray());
                        PrinterSettings pr = new PrinterSettings(_printerData);
                        MeterConfigutation.Add(SettingsEnumPAT805.Printer.ToString(), pr.ResultSet);
                        GetSettingsCount++;
                        data.Clear();
                        ReadSettings();
                    }
                    break;

                case 9:
                    // Step 9 completes with 0x3A (58) bytes of manual settings.
                    if (data.Count == 0x3A)
                    {
                        _isOperationInProgress = false;

                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveSettingsFrame);
                        SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
                        ResultSet BasicInformationResult = new ResultSet();
                        PAT805Parser Parser = new PAT805Parser();
                        Program_Log.LogError(data.ToArray(), "");
                        List<byte[]> data2 = new List<byte[]>();


                        // Cuts the reply into eight fields using SizeManual and offsetManual, e.g.
                        // field 2 is bytes 16 to 21.
                        for (int j = 0; j < SizeManual.Length; j++)
                        {
                            int y = SizeManual[j];
                            int z = offsetManual[j];
                            byte[] checkSum = new byte[y];
                            Array.Copy(data.ToArray(), z, checkSum, 0, y);
                            data2.Add(checkSum);
                        }

                        // Each field is parsed by its Manual_* class and stored under its manual
                        // key; the power field is stored under Manual_S and the IEC test under
                        // Manual_IEC.
                        for (int j = 0; j < data2.Count; j++)
                        {
                            switch (j)
                            {
                                case 0:
                                    Manual_RPE rpe = new Manual_RPE(data2[j]);
                                    MeterConfigutation.Add(SettingsEnumPAT805.Manual_RPE.ToString(), rpe.ResultSet);
                                    break;
                                case 1:
                                    Manual_RISO riso = new Manual_RISO(data2[j]);
                                    MeterConfigutation.Add(SettingsEnumPAT805.Manual_RISO.ToString(), riso.ResultSet);
                                    break;
                                case 2:
                                    Manual_ISUB isub = new Manual_ISUB(data2[j]);
                                    MeterConfigutation.Add(SettingsEnumPAT805.Manual_ISUB.ToString(), isub.ResultSet);
                                    break;
                                case 3:
                                    Manual_IPE ipe = new Manual_IPE(data2[j]);
                                    MeterConfigutation.Add(SettingsEnumPAT805.Manual_IPE.ToString(), ipe.ResultSet);
                                    break;
                                case 4:
                                    Manual_IDELTA idelta = new Manual_IDELTA(data2[j]);
                                    MeterConfigutation.Add(SettingsEnumPAT805.Manual_IDELTA.ToString(), idelta.ResultSet);
                                    break;
                                case 5:
                                    Manual_IT it = new Manual_IT(data2[j]);
                                    MeterConfigutation.Add(SettingsEnumPAT805.Manual_IT.ToString(), it.ResultSet);
                                    break;
                                case 6:
                                    Manual_POWER power = new Manual_POWER(data2[j]);
                                    MeterConfigutation.Add(SettingsEnumPAT805.Manual_S.ToString(), power.ResultSet);
                                    break;
                                case 7:
                                    Manual_TESTIEC testiec = new Manual_TESTIEC(data2[j]);
                                    MeterConfigutation.Add(SettingsEnumPAT805.Manual_IEC.ToString(), testiec.ResultSet);
                                    break;
                                default:
                                    break;
                            }
                        }

                        // The buffer is cleared before the next request so the auto replies start
                        // from an empty buffer.
                        data.Clear();
                        GetSettingsCount++;
                        ReadSettings();

                    }
                    break;

                case 10:
                    // Step 10 completes with 0x6D (109) bytes holding one auto sequence.
                    if (data.Count == 0x6D)
                    {
                        _isOperationInProgress = false;

                        SearchObject.DataManager.StopCommunication();
                        SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveSettingsFrame);
                        SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
                        ResultSet BasicInformationResult = new ResultSet();
                        PAT805Parser Parser = new PAT805Parser();

                        Program_Log.LogError(data.ToArray(), "");
                        // After sequence 20 the step advances, so the following ReadSettings call
                        // finishes the read instead of asking again.
                        if (nrsekwencji == 20)
                        {
                            GetSettingsCount++;
                        }
                        // The increment happens before the keys are chosen, so a below equals the
                        // number of the sequence just received: reply 1 makes nrsekwencji 2 and a
                        // 1.
                        nrsekwencji++;

                        List<byte[]> data2 = new List<byte[]>();

                        SettingsEnumPAT805 settingAutoEnum;
                        // Copies the three 34-byte class blocks at offsets 5, 39 and 73 into
                        // data2.
                        for (int j=0;j<autoClassOfsett.Length; j++)
                        {
                            int y2 = 0x22;
                            int z = autoClassOfsett[j];
                            byte[] checkSum = new byte[y2];
                            Array.Copy(data.ToArray(), z, checkSum, 0, y2);
                            data2.Add(checkSum);
                        }

                        // Picks the first key of sequence a; Auto_1 stays selected if a falls
                        // outside 1 to 20.
                        settingAutoEnum = SettingsEnumPAT805.Auto_1_ClassI_RLN;
                        int a = nrsekwencji - 1;
                        switch (a)
                        {
                            case 0x01:
                                settingAutoEnum = SettingsEnumPAT805.Auto_1_ClassI_RLN;
                                break;
                            case 0x02:
                                settingAutoEnum = SettingsEnumPAT805.Auto_2_ClassI_RLN;
                                break;
                            case 0x03:
                                settingAutoEnum = SettingsEnumPAT805.Auto_3_ClassI_RLN;
                                break;
                            case 0x04:
                                settingAutoEnum = SettingsEnumPAT805.Auto_4_ClassI_RLN;
                                break;
                            case 0x05:
                                settingAutoEnum = SettingsEnumPAT805.Auto_5_ClassI_RLN;
                                break;
                            case 0x06:
                                settingAutoEnum = SettingsEnumPAT805.Auto_6_ClassI_RLN;
                                break;
                            case 0x07:
                                settingAutoEnum = SettingsEnumPAT805.Auto_7_ClassI_RLN;
                                break;
                            case 0x08:
                                settingAutoEnum = SettingsEnumPAT805.Auto_8_ClassI_RLN;
                                break;
                            case 0x09:
                                settingAutoEnum = SettingsEnumPAT805.Auto_9_ClassI_RLN;
                                break;
                            case 0x0A:
                                settingAutoEnum = SettingsEnumPAT805.Auto_10_ClassI_RLN;
                                break;
                            case 0x0B:
                                settingAutoEnum = SettingsEnumPAT805.Auto_11_ClassI_RLN;
                                break;
                            case 0x0C:
                                settingAutoEnum = SettingsEnumPAT805.Auto_12_ClassI_RLN;
                                break;
                            case 0x0D:
                                settingAutoEnum = SettingsEnumPAT805.Auto_13_ClassI_RLN;
                                break;
                            case 0x0E:
                                settingAutoEnum = SettingsEnumPAT805.Auto_14_ClassI_RLN;
                                break;
                            case 0x0F:
                                settingAutoEnum = SettingsEnumPAT805.Auto_15_ClassI_RLN;
                                break;
                            case 0x10:
                                settingAutoEnum = SettingsEnumPAT805.Auto_16_ClassI_RLN;
                                break;
                            case 0x11:
                                settingAutoEnum = SettingsEnumPAT805.Auto_17_ClassI_RLN;
                                break;
                            case 0x12:
                                settingAutoEnum = SettingsEnumPAT805.Auto_18_ClassI_RLN;
                                break;
                            case 0x13:
                                settingAutoEnum = SettingsEnumPAT805.Auto_19_ClassI_RLN;
                                break;
                            case 0x14:
                                settingAutoEnum = SettingsEnumPAT805.Auto_20_ClassI_RLN;
                                break;
                        }

                        // Class x uses the eight keys from settingAutoEnum + x*8 to + x*8 + 7, the
                        // same key layout SendStructure reads back.
                        for (int x = 0; x < 3; x++)
                        {
                            // The on/off flags of class x come from reply byte 2 + x, i.e. bytes
                            // 2, 3 and 4 for the three classes.
                            ContentClassX clas1 = new ContentClassX(data[2 + x]);
                            List<byte[]> data3 = new List<byte[]>();
                            // Cuts the class block into the seven test fields with SizeAuto and
                            // offsetAuto, e.g. field 3 is block bytes 12 to 15.
                            for (int j = 0; j < SizeAuto.Length; j++)
                                {
                                    int y = SizeAuto[j];
                                    int z = offsetAuto[j];
                                    byte[] checkSum = new byte[y];
                                    Array.Copy(data2[x], z, checkSum, 0, y);
                                    data3.Add(checkSum);
                                }
                            // Every key gets an entry whether its test is on or off; the flag
                            // passed to the constructor is the only difference. RLN takes no data
                            // bytes, so the seven fields go to the other seven tests in order.
                            if (clas1.RES_RLN == true)
                            {
                                Auto_RLN rln = new Auto_RLN(true);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8))).ToString(), rln.ResultSet);
                            }
                            else
                            {
                                Auto_RLN rln = new Auto_RLN(false);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8))).ToString(), rln.ResultSet);
                            }
                            if (clas1.RES_RPE == true)
                            {
                                Auto_RPE rpe = new Auto_RPE(data3[0], true);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 1)).ToString(), rpe.ResultSet);
                            }
                            else
                            {
                                Auto_RPE rpe = new Auto_RPE(data3[0], false);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 1)).ToString(), rpe.ResultSet);
                            }
                            if (clas1.RES_RISO == true)
                            {
                                Auto_RISO riso = new Auto_RISO(data3[1], true);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 2)).ToString(), riso.ResultSet);
                            }
                            else
                            {
                                Auto_RISO riso = new Auto_RISO(data3[1], false);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 2)).ToString(), riso.ResultSet);
                            }
                            if (clas1.RES_RISUB == true)
                            {
                                Auto_ISUB isub = new Auto_ISUB(data3[2], true);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 3)).ToString(), isub.ResultSet);
                            }
                            else
                            {
                                Auto_ISUB isub = new Auto_ISUB(data3[2], false);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 3)).ToString(), isub.ResultSet);
                            }
                            if (clas1.RES_IPE == true)
                            {
                                Auto_IPE ipe = new Auto_IPE(data3[3], true);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 4)).ToString(), ipe.ResultSet);
                            }
                            else
                            {
                                Auto_IPE ipe = new Auto_IPE(data3[3], false);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 4)).ToString(), ipe.ResultSet);
                            }
                            if (clas1.RES_IDELTA == true)
                            {
                                Auto_IDELTA idelta = new Auto_IDELTA(data3[4], true);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 5)).ToString(), idelta.ResultSet);
                            }
                            else
                            {
                                Auto_IDELTA idelta = new Auto_IDELTA(data3[4], false);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 5)).ToString(), idelta.ResultSet);
                            }
                            if (clas1.RES_IT == true)
                            {
                                Auto_IT it = new Auto_IT(data3[5], true);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 6)).ToString(), it.ResultSet);
                            }
                            else
                            {
                                Auto_IT it = new Auto_IT(data3[5], false);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 6)).ToString(), it.ResultSet);
                            }
                            if (clas1.RES_POWER == true)
                            {
                                Auto_POWER power = new Auto_POWER(data3[6], true);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 7)).ToString(), power.ResultSet);
                            }
                            else
                            {
                                Auto_POWER power = new Auto_POWER(data3[6], false);
                                MeterConfigutation.Add(((settingAutoEnum + (x * 8) + 7)).ToString(), power.ResultSet);
                            }
                        }

                        // Clears the buffer and asks for the next sequence, or finishes after the
                        // twentieth.
                        data.Clear();
                        ReadSettings();
                    }
                    break;

                // Frames arriving outside steps 1 to 10 are appended to data and otherwise
                // ignored.
                default:
                    break;
            }

        }


        /// <summary>
        /// Every communication error from the link is reported as a lost connection.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {

            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }
        /// <summary>
        /// When the operation is marked for abort, the flag is cleared and the method calls itself
        /// with Aborted; that second call finds the flag false and performs the teardown, so the
        /// event carries Aborted whatever type was passed in.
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
                // Detaches the reply handlers of every operation because the failing chain is not
                // known here; removing a handler that is not attached leaves the event unchanged.
                SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveSettingsFrame);
                SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveStructureConfigDataFrameReceived);
                SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(OnRetrieveContentCellsDataFrameReceived);
                SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(DataManager_DataFrameReceived);


                SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

                SearchObject.DataManager.StopCommunication();
                // Clears the busy flag before raising the error, so a handler of that event can
                // start a new operation.
                _isOperationInProgress = false;
                InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                _isMarkedForAbort = false;
            }
        }


    }
}
