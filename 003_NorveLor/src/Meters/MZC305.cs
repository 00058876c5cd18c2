/*
 * Reads a meter's banks-and-cells memory over SearchObject.DataManager as chains of single
 * requests. In each chain, a reply handler records the reply and calls the method that sends the
 * next request. RetrieveStructureConfig queries banks 0 to 9 in turn and stores the first byte of
 * each reply as that bank's LastCellInBank. ReadStructure keeps the banks whose LastCellInBank is
 * above zero and runs two passes. The first records which flag bits each cell has set. The second
 * fetches one frame per set bit, parses each cell's frames into a ResultSet and files it under its
 * bank number. Both passes must visit cells in the same order, because progressBar - 1 indexes the
 * current cell's flags.
 */
using NorveLor.Meters;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace NorveLor.Meters
{
    /// <summary>
    /// Uses the base class's _model, _isOperationInProgress and Invoke* notifications; its fields
    /// persist between operations, so each public entry point resets the ones it uses.
    /// </summary>
    internal class MZC305 : Meter
    {
        /// <summary>
        /// Config built by RetrieveStructureConfig; ReadConfig writes the per-bank last-cell values
        /// into its CellRanges before handing it to listeners.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// When set at the time of a communication error, the error is reported as Aborted instead
        /// of its own type.
        /// </summary>
        private bool _isMarkedForAbort;
        /// <summary>
        /// Structure created by ReadStructure; the ten Result lists are appended to it when the
        /// data pass ends.
        /// </summary>
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;

        /// <summary>
        /// Sum of LastCellInBank over the selected banks; used as the denominator of the data-pass
        /// percentage.
        /// </summary>
        private int progress;
        /// <summary>
        /// Position in List_Banks, not a bank number; it also selects the pair BankCount * 2 and
        /// BankCount * 2 + 1 in List_CellsInBank.
        /// </summary>
        private int BankCount;
        /// <summary>
        /// Cell number sent in requests; each step increments it before use, so it is set one below
        /// the first cell to request.
        /// </summary>
        private int CellsCount = 0;
        /// <summary>
        /// One-based count of cells handled in the data pass, so progressBar - 1 is the index of
        /// the current cell's entry in Typy_pomiarow.
        /// </summary>
        private int progressBar = 0;
        /// <summary>
        /// Frames received so far for the current cell, which is also the index of the next flag to
        /// request from Typy_pomiarow[progressBar - 1].
        /// </summary>
        private int Liczba_pomiarow_komorce = 0;
        /// <summary>
        /// Next bank to query in the config pass; runs from 0 to 10.
        /// </summary>
        private int banks = 0;

        /// <summary>
        /// Indices of CellRanges entries with LastCellInBank above zero, in ascending order.
        /// </summary>
        private List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flat pairs of first and last cell per selected bank; for banks 1 and 3 with ranges 1–5
        /// and 0–2 it holds [1, 5, 0, 2].
        /// </summary>
        private List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// One list per visited cell, in visit order, holding the indices of the set bits in that
        /// cell's flag reply.
        /// </summary>
        private List<List<int>> Typy_pomiarow = new List<List<int>>();

        /// <summary>
        /// One list per bank number 0 to 9, with one ResultSet per cell in visit order; they are
        /// added to the structure in this order, so their position equals the bank number.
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
        /// Complete 16-byte frames collected for the current cell, cleared when the next cell
        /// starts.
        /// </summary>
        private List<byte[]> data = new List<byte[]>();
        /// <summary>
        /// Collects reply chunks until 16 bytes have arrived.
        /// </summary>
        private List<byte> data_temp = new List<byte>();

        /// <summary>
        /// First byte of each bank's config reply, in the order the banks were queried.
        /// </summary>
        private List<int> LastInBank = new List<int>();

        public MZC305()
        {
            _model = Meter.MeterModel.MZC305;
        }

        /// <summary>
        /// Returns without notice while another operation runs, and throws for any memory type
        /// other than BANKSANDCELLS.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (_isOperationInProgress)
                return;

            // Only the memory type is checked; the casts below require the object itself to be a
            // BanksAndCellsConfig.
            if (config.MemoryType != MemoryStructure.MemoryType.BANKSANDCELLS)
                throw new Exceptions.OperationIsNotSupportedException();

            _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);

            // The Result lists are replaced rather than cleared, so lists already attached to a
            // previously returned structure keep their contents.
            List_Banks.Clear();
            List_CellsInBank.Clear();
            Typy_pomiarow.Clear();
            progress = 0;
            BankCount = 0;
            CellsCount = 0;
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

            //metoda określa jakie są banki i komórki
            for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
            {
                //inicjuje pasek postępu
                InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                //dodaje do listy banki z zapisanymi komórkami oraz zakres komórek
                if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                {
                    // i is the position in CellRanges and is later sent as the bank number.
                    List_Banks.Add(i);
                    List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                    List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);

                    //określa wymagany progress
                    progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                }

                // Only element 0 matters here, so after the loop CellsCount is one below the first
                // bank's first cell. The exception is a first cell of 0: then CellsCount is 0 and
                // the first request goes to cell 1. A first cell of 3 gives 2, so the first
                // request goes to cell 3.
                if (List_CellsInBank.Count != 0)
                {
                    if (List_CellsInBank[0] == 0)
                        CellsCount = List_CellsInBank[0];
                    else
                        CellsCount = List_CellsInBank[0] - 1;
                }
            }

            // With no selected bank, the empty structure is reported at once, with no connection
            // opened and the busy flag left clear.
            if (List_Banks.Count == 0)
            {
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                return;
            }

            // The error handler is subscribed before communication starts, so a failure while
            // connecting is also reported.
            _isOperationInProgress = true;
            SearchObject.Initialize(MeterModel.MZC305);
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.StartCommunication();

            // Only the first request is sent here; the rest of the pass runs from
            // OnRetrieveContentsCellsDataFrameReceived.
            ContentsOfCells();
            return;

        }

        /// <summary>
        /// Sends the flag request for the next cell, or moves to the next selected bank when the
        /// current bank's last cell is passed. Once every bank is done, it closes the connection
        /// and starts the data pass. The handler is subscribed once per request and removes itself
        /// on each reply, so one request is outstanding at a time.
        /// </summary>
        private void ContentsOfCells()
        {
            //metoda określa rodzaj wszystkich komórek
            CellsCount++;
            // BankCount * 2 + 1 is the current bank's last cell.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                SearchObject.DataManager.DataFrameReceived += OnRetrieveContentsCellsDataFrameReceived;
                MZC305CommandBuilder CMDbuilder = new MZC305CommandBuilder();
                DataFrame MZC305_data = CMDbuilder.FetchCellContentFlags(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(MZC305_data);
                return;
            }
            else if (BankCount + 1 < List_Banks.Count)
            {
                // A new bank starts at its first cell, or at cell 1 when the first cell is 0, with
                // no pre-decrement. A range of 0–4 starts at cell 1; a range of 2–6 starts at cell
                // 2.
                BankCount++;

                if (List_CellsInBank[BankCount * 2] == 0)
                    CellsCount = List_CellsInBank[BankCount * 2] + 1;
                else
                {
                    CellsCount = List_CellsInBank[BankCount * 2];
                }

                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                SearchObject.DataManager.DataFrameReceived += OnRetrieveContentsCellsDataFrameReceived;
                MZC305CommandBuilder CMDbuilder = new MZC305CommandBuilder();
                DataFrame MZC305_data = CMDbuilder.FetchCellContentFlags(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(MZC305_data);
                return;
            }

            // The flag connection is closed before ReadCell opens the one used by the data pass.
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentsCellsDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

            ReadCell();


        }

        private void OnRetrieveContentsCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");
            // Removed here because the next ContentsOfCells call subscribes again; leaving it
            // would run this handler more than once per reply.
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentsCellsDataFrameReceived;

            if (e.Data != null)
            {
                // BitArray takes the least significant bit of each byte first, so a first byte of
                // 0x05 gives indices 0 and 2. Bits 0 to 42 are read, and a reply shorter than 6
                // bytes makes the indexer throw. A null reply stores an empty list, and that cell
                // is later treated as having no flags.
                BitArray baData = new BitArray(e.Data);
                List<int> Typy_pom = new List<int>();
                for (int i = 0; i < 43; i++)
                    if (baData[i])
                        Typy_pom.Add(i);
                // One entry is stored per cell, so later lookups by progressBar - 1 stay aligned.
                Typy_pomiarow.Add(Typy_pom);
            }
            else
                Typy_pomiarow.Add(new List<int>());

            ContentsOfCells();
        }

        private void ReadCell()
        {
            // The data pass starts only while the flag set by ReadStructure is still true; an
            // error handled in the meantime clears it.
            if (!_isOperationInProgress)
                return;

            _isOperationInProgress = true;
            SearchObject.Initialize(MeterModel.MZC305);
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.StartCommunication();

            // The counters restart exactly as in the flag pass, so cells are visited in the same
            // order and each progressBar - 1 meets its own Typy_pomiarow entry.
            progressBar = 0;
            if (List_CellsInBank[0] == 0)
                CellsCount = List_CellsInBank[0];
            else
                CellsCount = List_CellsInBank[0] - 1;
            BankCount = 0;
            ReadDataCells();
        }

        /// <summary>
        /// Handles one cell per call. Cells without flags are skipped, and each gets an empty
        /// ResultSet. Otherwise the first data request for the cell is sent, and
        /// OnRetrieveDataFrameReceived calls back here when the cell is complete. When every bank
        /// is done, the Result lists are attached and completion is reported.
        /// </summary>
        private void ReadDataCells()
        {
            data.Clear();
            Liczba_pomiarow_komorce = 0;
            progressBar++;

            // For progressBar 3 of progress 12 this reports 25; at progressBar equal to progress,
            // no report is made.
            if (progressBar < progress)
            {
                float percent = ((float)progressBar / (float)progress) * 100;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)percent));
            }

            //sprawdza czy komorka posiada typy pomiaru
            CellsCount++;
            // Every skipped cell adds an empty ResultSet so list positions follow cell order. tt
            // sends the entry to the next selected bank's list once CellsCount is past the current
            // bank's last cell. An index running past Typy_pomiarow or List_Banks ends the loop
            // through the empty catch, and the range checks below then decide what to do.
            try
            {
                while (Typy_pomiarow[progressBar - 1].Count == 0)
                {
                    int tt = 0;
                    if (CellsCount > List_CellsInBank[BankCount * 2 + 1])
                        tt++;

                    // Bank numbers outside 0 to 9 match no case and add nothing.
                    switch (List_Banks[BankCount + tt])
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
            }
            catch
            {
            }


            // Requests the cell's first flagged type; the reply handler asks for the remaining
            // types.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                //jeśli miernik nie skończył ładowania do wszystkich wymaganych komorek to ładuje nastepne
                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;
                MZC305CommandBuilder CMDbuilder = new MZC305CommandBuilder();
                DataFrame MZC305_data = CMDbuilder.Data(List_Banks[BankCount], CellsCount, Typy_pomiarow[progressBar - 1][0]);
                SearchObject.DataManager.Send(MZC305_data);
                return;
            }
            else if (BankCount + 1 < List_Banks.Count)
            {
                BankCount++;

                //sprawdzamy ilosc komorek w aktualnym banku
                int m = 0;
                // m counts the entries already in the new bank's list, such as empty ones added by
                // the skip loop, so those cells are not requested again.
                switch (List_Banks[BankCount])            //ile komorek bylo zapisanych w kontenerze
                {
                    case 0:
                        m = Result0.Count;
                        break;
                    case 1:
                        m = Result1.Count;
                        break;
                    case 2:
                        m = Result2.Count;
                        break;
                    case 3:
                        m = Result3.Count;
                        break;
                    case 4:
                        m = Result4.Count;
                        break;
                    case 5:
                        m = Result5.Count;
                        break;
                    case 6:
                        m = Result6.Count;
                        break;
                    case 7:
                        m = Result7.Count;
                        break;
                    case 8:
                        m = Result8.Count;
                        break;
                    case 9:
                        m = Result9.Count;
                        break;

                }

                // A range of 1–5 with two entries already present gives CellsCount 3; a range
                // starting at 0 adds one more, as in the first pass.
                if (List_CellsInBank[BankCount * 2] == 0)
                    CellsCount = List_CellsInBank[BankCount * 2] + 1 + m;
                else
                {
                    CellsCount = List_CellsInBank[BankCount * 2] + m;
                }

                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);
                SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;
                MZC305CommandBuilder CMDbuilder = new MZC305CommandBuilder();
                DataFrame MZC305_data = CMDbuilder.Data(List_Banks[BankCount], CellsCount, Typy_pomiarow[progressBar - 1][0]);
                SearchObject.DataManager.Send(MZC305_data);
                return;
            }

            // The data pass ends here with every selected bank handled.
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentsCellsDataFrameReceived;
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

            // Both flags are cleared before listeners are told, so a new operation can start from
            // their handlers.
            _isMarkedForAbort = false;
            _isOperationInProgress = false;
            InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
        }

        /// <summary>
        /// Replies may arrive in pieces; the frame is complete only when the collected count is
        /// exactly 16.
        /// </summary>
        private void OnRetrieveDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            data_temp.AddRange(e.Data);
            if (data_temp.Count == 16)
            {
                Program_Log.LogError(data_temp.ToArray(),"");
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrameReceived;

                // ToArray copies the bytes, so clearing data_temp does not change the stored
                // frame.
                Liczba_pomiarow_komorce++;
                data.Add(data_temp.ToArray());
                data_temp.Clear();

                // With flags [0, 5, 12], the first frame sets the count to 1 and requests type 5,
                // then type 12. After the third frame the count equals 3, and the cell is parsed.
                if (Liczba_pomiarow_komorce < Typy_pomiarow[progressBar - 1].Count)
                {
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;
                    MZC305CommandBuilder CMDbuilder = new MZC305CommandBuilder();
                    DataFrame MZC305_data = CMDbuilder.Data(List_Banks[BankCount], CellsCount, Typy_pomiarow[progressBar - 1][Liczba_pomiarow_komorce]);
                    SearchObject.DataManager.Send(MZC305_data);
                    return;
                }

                // All frames of the cell are parsed together into one ResultSet, which is filed
                // under the current bank's number.
                MZC306Parser MZC306_Parser = new MZC306Parser();



                switch (List_Banks[BankCount])
                {
                    case 0:
                        Result0.Add(MZC306_Parser.ParseData(data));
                        break;
                    case 1:
                        Result1.Add(MZC306_Parser.ParseData(data));
                        break;
                    case 2:
                        Result2.Add(MZC306_Parser.ParseData(data));
                        break;
                    case 3:
                        Result3.Add(MZC306_Parser.ParseData(data));
                        break;
                    case 4:
                        Result4.Add(MZC306_Parser.ParseData(data));
                        break;
                    case 5:
                        Result5.Add(MZC306_Parser.ParseData(data));
                        break;
                    case 6:
                        Result6.Add(MZC306_Parser.ParseData(data));
                        break;
                    case 7:
                        Result7.Add(MZC306_Parser.ParseData(data));
                        break;
                    case 8:
                        Result8.Add(MZC306_Parser.ParseData(data));
                        break;
                    case 9:
                        Result9.Add(MZC306_Parser.ParseData(data));
                        break;


                }
                // Moves on to the next cell.
                ReadDataCells();
            }
        }

        /// <summary>
        /// Records the type, returns while busy, and throws for any type other than BANKSANDCELLS.
        /// Otherwise it queries banks 0 to 9 one at a time.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            structType = structureType;
            if (_isOperationInProgress)
                return;

            if (structureType != MemoryStructure.MemoryType.BANKSANDCELLS)
                throw new Exceptions.OperationIsNotSupportedException();

            // Unlike the other passes, the reply handler is subscribed once here and stays
            // subscribed for all ten requests.
            _isOperationInProgress = true;
            SearchObject.Initialize(MeterModel.MZC305);
            SearchObject.DataManager.StartCommunication();

            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;

            // Resets the bank counter and last-cell list left from any earlier config read.
            banks = 0;
            LastInBank.Clear();


            InvokeOperationProgress(this, new OperationProgressEventArgs(0));
            _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MZC305);
            ReadConfig();
        }





        /// <summary>
        /// Reports banks * 10 percent, giving 0, 10 … 100, and sends the next bank query. After the
        /// tenth reply it closes the connection, writes the results into the config and reports it.
        /// </summary>
        private void ReadConfig()
        {

            // określa progress bar
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));

            if (banks < 10)
            {
                MZC305CommandBuilder CMDbuilder = new MZC305CommandBuilder();
                DataFrame MZC305_data = CMDbuilder.LastSelectedCellIndex(banks);
                SearchObject.DataManager.Send(MZC305_data);
                return;
            }

            SearchObject.DataManager.StopCommunication();

            _isOperationInProgress = false;

            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

            // Entry i belongs to bank i because only one query is outstanding and replies are
            // appended in order.
            for (int i = 0; i < LastInBank.Count; i++)
            {
                ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
            }

            ConfigRetrievedEventArgs eventArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);
            InvokeConfigRetrievingFinished(this, eventArgs);
        }

        /// <summary>
        /// Takes the first byte of each reply as the queried bank's last cell, or 0 when no data
        /// arrived.
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data, "");

            banks++;
            LastInBank.Add(e.Data != null ? e.Data[0] : 0);
            ReadConfig();
        }

        /// <summary>
        /// Every fetch error is reported as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// With an abort flagged, it clears the flag and calls itself with Aborted. That inner call
        /// sees the flag cleared and does the teardown. The teardown unsubscribes the error
        /// handler, stops communication, clears the busy flag and notifies listeners.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;

            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            // Any pending abort was already cleared before the Aborted call above.
            _isMarkedForAbort = false;
        }
    }
}
