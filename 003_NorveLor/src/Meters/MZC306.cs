/*
 * Reads a meter memory organised as banks of cells through a chain of callbacks. Each step sends
 * one command through SearchObject.DataManager, subscribes a DataFrameReceived handler, and that
 * handler calls the next step. RetrieveStructureConfig asks banks 0 to 9 for their last cell index
 * and returns a BanksAndCellsConfig. ReadStructure then makes two passes over the selected cells:
 * ContentsOfCells gathers each cell's measurement-type flags into Typy_pomiarow, and ReadCell and
 * ReadDataCells fetch one frame per flagged type and parse them into per-bank result lists.
 * Position is carried between callbacks in the shared counters BankCount, CellsCount and
 * progressBar, and both public methods do nothing while _isOperationInProgress is set.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections;
using System.Collections.Generic;
namespace NorveLor.Meters
{
    internal class MZC306 : Meter
    {
        /// <summary>
        /// Built by RetrieveStructureConfig; ReadConfig writes the LastCellInBank values into it
        /// before handing it out in the finished event.
        /// </summary>
        private StructureConfig _currentReadingConfig;

        //wlasny status
        private bool _isMarkedForAbort;

        /// <summary>
        /// Created by ReadStructure; ReadDataCells appends the ten result lists to it once every
        /// selected cell has been read.
        /// </summary>
        private MemoryStructure _currentStructure;

        /// <summary>
        /// Stored by RetrieveStructureConfig before its busy check, so it is overwritten even when
        /// the call does nothing else.
        /// </summary>
        private MemoryStructure.MemoryType structType;

        /// <summary>
        /// Sum of LastCellInBank over the selected banks; ReadDataCells divides progressBar by it
        /// to get the percentage.
        /// </summary>
        private int progress;

        /// <summary>
        /// Position in List_Banks, not the bank number; List_CellsInBank[BankCount * 2] and
        /// [BankCount * 2 + 1] are that bank's first and last cell.
        /// </summary>
        private int BankCount;
        /// <summary>
        /// Cell number sent to the meter. Each step increments it before sending, so between steps
        /// it sits one below the next cell to read.
        /// </summary>
        private int CellsCount;
        /// <summary>
        /// One-based count of cells handled in the data pass; Typy_pomiarow[progressBar - 1] is the
        /// type list of the current cell.
        /// </summary>
        private int progressBar;
        /// <summary>
        /// Number of type replies received so far for the current cell; it selects the next type to
        /// request.
        /// </summary>
        private int Liczba_pomiarow_komorce = 0;
        /// <summary>
        /// Next bank number to query while reading the config; it runs from 0 to 10.
        /// </summary>
        private int banks;

        //Tu zapisujemy banki zawieracajace dane
        private List<int> List_Banks = new List<int>();

        //Tutaj zapisujemy banki i zakres pomiarów na wszystkich bankach w formacie [f1,l1,f2,l2...] gdzie trzeba uwzględnić 0
        private List<int> List_CellsInBank = new List<int>();

        //Tutaj zapisujemy listę pomiarów jakie są dostepne na wszystkich bankach, które zawieraja dane z punktu Lista_banks; w przypadku jeśli wszystkie pomiary dostępne gotowca
        private List<List<int>> Typy_pomiarow = new List<List<int>>();

        /// <summary>
        /// One list per bank number 0 to 9, picked by a switch on List_Banks[BankCount]. Each list
        /// holds one ResultSet per cell in read order, with an empty ResultSet for a cell that has
        /// no types.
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
        /// Raw reply frames for the current cell, one per requested type, given together to
        /// MZC306Parser.ParseData.
        /// </summary>
        private List<byte[]> data = new List<byte[]>();

        /// <summary>
        /// First byte of each bank's reply, in bank order, or 0 when the reply had no data; a 0
        /// later makes ReadStructure skip that bank.
        /// </summary>
        private List<int> LastInBank = new List<int>();

        public MZC306()
        {
            _model = MeterModel.MZC306;
        }

        /// <summary>
        /// Starts a structure read. It returns silently while another operation runs and throws for
        /// any memory type other than BANKSANDCELLS.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (!_isOperationInProgress)
            {
                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    List_Banks.Clear();
                    List_CellsInBank.Clear();
                    Typy_pomiarow.Clear();
                    // New lists are created instead of cleared, so a structure handed out by an
                    // earlier read keeps its own results.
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
                    progress = 0;
                    BankCount = 0;

                    // The progress event with 0 is raised once per range, whether or not that bank
                    // is selected.
                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            // The range index is used as the bank number, which matches ReadConfig
                            // filling CellRanges[i] from bank i.
                            List_Banks.Add(i);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            // For example, selected banks with last cells 20 and 30 give progress
                            // 50.
                            progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;
                        }
                        // Places CellsCount one below the first bank's first cell because
                        // ContentsOfCells increments before sending. A first cell of 0 leaves it
                        // at 0, so reading starts at cell 1; a first cell of 3 gives 2, so the
                        // first request is for cell 3.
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
                    // With no bank selected, no communication starts and the finished event
                    // carries the empty structure.
                    if (List_Banks.Count != 0)
                    {
                        // The flag set here stays set through both passes; ReadCell checks it
                        // before starting the data pass.
                        _isOperationInProgress = true;
                        SearchObject.Initialize(MeterModel.MZC306);
                        SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                        SearchObject.DataManager.StartCommunication();
                        ContentsOfCells();
                    }
                    else
                    {
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }

                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// First pass: sends one flag request per selected cell. When CellsCount passes the current
        /// bank's last cell it moves to the next bank's first cell, and after the last bank it
        /// closes the link and starts the data pass.
        /// </summary>
        private void ContentsOfCells()
        //dowiemy się jakie pomiary są na każdej komórce
        {
            CellsCount++;

            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                // The reply handler removes itself when it runs, so it is added again before every
                // request.
                SearchObject.DataManager.DataFrameReceived += OnRetrieveContentsCellsDataFrameReceived;
                MZC306CommandBuilder commandBuilder = new MZC306CommandBuilder();
                DataFrame readingCommand = commandBuilder.FetchCellContentFlags(List_Banks[BankCount], CellsCount);
                SearchObject.DataManager.Send(readingCommand);
            }
            else
            {
                if (BankCount + 1 < List_Banks.Count)
                {
                    BankCount++;
                    // Same rule as at the start: a first cell of 0 is read from cell 1.
                    if (List_CellsInBank[BankCount * 2] == 0)
                    {
                        CellsCount = List_CellsInBank[BankCount * 2] + 1;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[BankCount * 2];
                    }

                    SearchObject.DataManager.DataFrameReceived += OnRetrieveContentsCellsDataFrameReceived;
                    MZC306CommandBuilder commandBuilder = new MZC306CommandBuilder();
                    DataFrame readingCommand = commandBuilder.FetchCellContentFlags(List_Banks[BankCount], CellsCount);
                    SearchObject.DataManager.Send(readingCommand);
                }
                else
                {
                    // The link and error handler are released here, and ReadCell opens them again
                    // for the second pass.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentsCellsDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    ReadCell();
                }

            }
        }

        /// <summary>
        /// Turns the flag reply into the set bit positions 0 to 42 and moves to the next cell.
        /// BitArray counts from the low bit of byte 0, so a first byte of 0x05 yields types 0 and
        /// 2. The reply needs at least six bytes to cover 43 bits.
        /// </summary>
        private void OnRetrieveContentsCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentsCellsDataFrameReceived;
            if (e.Data != null)
            {
                BitArray ba = new BitArray(e.Data);
                List<int>  z = new List<int>();
                for (int i = 0; i < 43; i++)
                {
                    if (ba[i])
                    {
                        z.Add(i);
                    }
                }
                // One entry per cell reply, in request order. A null reply adds an empty entry, so
                // the index of every later cell is kept.
                Typy_pomiarow.Add(z);

            }
            else
            {
                Typy_pomiarow.Add(new List<int>());
            }
            ContentsOfCells();
        }

        /// <summary>
        /// Reopens the link and resets BankCount, CellsCount and progressBar to the start of the
        /// first bank. The data pass then visits cells in the same order as the flag pass, so
        /// progressBar - 1 stays aligned with Typy_pomiarow.
        /// </summary>
        private void ReadCell()
        {
            if (_isOperationInProgress)
            {
                    _isOperationInProgress = true;
                    SearchObject.Initialize(MeterModel.MZC306);
                    SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                    SearchObject.DataManager.StartCommunication();

                    progressBar = 0;

                    if (List_CellsInBank[0] == 0)
                    {
                        CellsCount = List_CellsInBank[0];
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[0] - 1;
                    }

                    BankCount = 0;

                    ReadDataCells();
                }
        }
        /// <summary>
        /// Second-pass step. It reports progress and gives cells without types an empty result
        /// without asking the meter. Then it requests the first type of the next non-empty cell,
        /// moves to the next bank, or, after the last bank, publishes the structure.
        /// </summary>
        private void ReadDataCells()
        {
            data.Clear();
            Liczba_pomiarow_komorce = 0;
            progressBar++;
            if (progressBar < progress)
            {
                // For example, progressBar 10 with progress 50 reports 20.
                float currentProgress = ((float)progressBar / progress) * 100;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)currentProgress));
            }

            CellsCount++;
            //tutaj przypiszemy komórkę jeśli jest pusta
            while (progressBar <= Typy_pomiarow.Count && Typy_pomiarow[progressBar - 1].Count == 0)
            {
                if (Typy_pomiarow[progressBar - 1].Count == 0)
                {
                    int Pobrac_nastepna_komorke = 0;
                    // When skipping has run past the current bank's last cell, the empty result is
                    // added to the next selected bank, but BankCount is not advanced here.
                    if (CellsCount > List_CellsInBank[BankCount * 2 + 1])
                    {
                        Pobrac_nastepna_komorke++;
                    }
                    switch (List_Banks[BankCount + Pobrac_nastepna_komorke])
                    {
                        case 0:
                            {
                                Result0.Add(new ResultSet());
                                break;
                            }
                        case 1:
                            {
                                Result1.Add(new ResultSet());
                                break;
                            }
                        case 2:
                            {
                                Result2.Add(new ResultSet());
                                break;
                            }
                        case 3:
                            {
                                Result3.Add(new ResultSet());
                                break;
                            }
                        case 4:
                            {
                                Result4.Add(new ResultSet());
                                break;
                            }
                        case 5:
                            {
                                Result5.Add(new ResultSet());
                                break;
                            }
                        case 6:
                            {
                                Result6.Add(new ResultSet());
                                break;
                            }
                        case 7:
                            {
                                Result7.Add(new ResultSet());
                                break;
                            }
                        case 8:
                            {
                                Result8.Add(new ResultSet());
                                break;
                            }
                        case 9:
                            {
                                Result9.Add(new ResultSet());
                                break;
                            }
                    }
                    CellsCount++;
                    progressBar++;
                }
            }
            


            // Only the cell's first type is requested here; OnRetrieveDataFrameReceived asks for
            // the remaining types.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;
                    MZC306CommandBuilder commandBuilder = new MZC306CommandBuilder();
                    DataFrame readingCommand = commandBuilder.Data(List_Banks[BankCount], CellsCount, Typy_pomiarow[progressBar - 1][0]);
                    SearchObject.DataManager.Send(readingCommand);
            }
            else
            {
                if (BankCount + 1 < List_Banks.Count)
                {
                    BankCount++;
                    int ilosc_komorek_z_pamiecia = 0;
                    // Cells of the new bank that the skip loop already filled are counted from its
                    // result list and stepped over. For example, a first cell of 0 with two empty
                    // results already added gives CellsCount 0 + 1 + 2 = 3.
                    switch (List_Banks[BankCount])
                    {
                        case 0:
                            {
                                ilosc_komorek_z_pamiecia = Result0.Count;
                                break;
                            }
                        case 1:
                            {
                                ilosc_komorek_z_pamiecia = Result1.Count;
                                break;
                            }
                        case 2:
                            {
                                ilosc_komorek_z_pamiecia = Result2.Count;
                                break;
                            }
                        case 3:
                            {
                                ilosc_komorek_z_pamiecia = Result3.Count;
                                break;
                            }
                        case 4:
                            {
                                ilosc_komorek_z_pamiecia = Result4.Count;
                                break;
                            }
                        case 5:
                            {
                                ilosc_komorek_z_pamiecia = Result5.Count;
                                break;
                            }
                        case 6:
                            {
                                ilosc_komorek_z_pamiecia = Result6.Count;
                                break;
                            }
                        case 7:
                            {
                                ilosc_komorek_z_pamiecia = Result7.Count;
                                break;
                            }
                        case 8:
                            {
                                ilosc_komorek_z_pamiecia = Result8.Count;
                                break;
                            }
                        case 9:
                            {
                                ilosc_komorek_z_pamiecia = Result9.Count;
                                break;
                            }
                    }
                    if (List_CellsInBank[BankCount * 2] == 0)
                    {
                        CellsCount = List_CellsInBank[BankCount * 2] + 1 + ilosc_komorek_z_pamiecia;
                    }
                    else
                    {
                        CellsCount = List_CellsInBank[BankCount * 2] + ilosc_komorek_z_pamiecia;
                    }



                        SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;
                    MZC306CommandBuilder commandBuilder = new MZC306CommandBuilder();
                    DataFrame readingCommand = commandBuilder.Data(List_Banks[BankCount], CellsCount, Typy_pomiarow[progressBar-1][0]);
                    SearchObject.DataManager.Send(readingCommand);
                }
                    else
                    {
                        // All ten lists are then added in bank order, so Structure[n] holds bank
                        // n's results, and the list stays empty for a bank that was not selected.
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
                    _isMarkedForAbort = false;
                        _isOperationInProgress = false;
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }

            
        }
        }
        /// <summary>
        /// Stores the reply for the current type, even when e.Data is null. While types remain it
        /// requests the next one. Otherwise it parses the gathered frames into one ResultSet for
        /// the bank and continues with ReadDataCells.
        /// </summary>
        private void OnRetrieveDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrameReceived;
            Liczba_pomiarow_komorce++;
            data.Add(e.Data);
            // Example: a cell with types [0, 2, 5] gets three requests and three stored frames
            // before it is parsed.
            if (Liczba_pomiarow_komorce < Typy_pomiarow[progressBar - 1].Count)
            {
                SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrameReceived;
                MZC306CommandBuilder commandBuilder = new MZC306CommandBuilder();
                DataFrame readingCommand = commandBuilder.Data(List_Banks[BankCount], CellsCount, Typy_pomiarow[progressBar - 1][Liczba_pomiarow_komorce]);
                SearchObject.DataManager.Send(readingCommand);
            }
            else
            {
                MZC306Parser parser = new MZC306Parser();
                switch (List_Banks[BankCount])
                {
                    case 0:
                        {
                            Result0.Add(parser.ParseData(data));
                            break;
                        }
                    case 1:
                        {
                            Result1.Add(parser.ParseData(data));
                            break;
                        }
                    case 2:
                        {
                            Result2.Add(parser.ParseData(data));
                            break;
                        }
                    case 3:
                        {
                            Result3.Add(parser.ParseData(data));
                            break;
                        }
                    case 4:
                        {
                            Result4.Add(parser.ParseData(data));
                            break;
                        }
                    case 5:
                        {
                            Result5.Add(parser.ParseData(data));
                            break;
                        }
                    case 6:
                        {
                            Result6.Add(parser.ParseData(data));
                            break;
                        }
                    case 7:
                        {
                            Result7.Add(parser.ParseData(data));
                            break;
                        }
                    case 8:
                        {
                            Result8.Add(parser.ParseData(data));
                            break;
                        }
                    case 9:
                        {
                            Result9.Add(parser.ParseData(data));
                            break;
                        }
                }
                ReadDataCells();
            }
        }


        /// <summary>
        /// Reads the last cell index of banks 0 to 9 with one request per bank. Its reply handler
        /// stays subscribed for all ten replies, unlike the per-request handlers of the structure
        /// read.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            structType = structureType;
            if (!_isOperationInProgress)
            {
                _isOperationInProgress = true;
                SearchObject.Initialize(MeterModel.MZC306);
                SearchObject.DataManager.StartCommunication();
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;

                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    _currentReadingConfig = new BanksAndCellsConfig(MeterModel.MZC306);
                    banks = 0;
                    LastInBank.Clear();
                    ReadConfig();
                }
                else
                {
                    // For other memory types the link, handlers and busy flag are undone before
                    // the exception is thrown.
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    _isOperationInProgress = false;
                    throw new OperationIsNotSupportedException();
                }
            }
        }

        /// <summary>
        /// Progress reported is banks * 10, so 0 to 100. After ten replies it copies LastInBank
        /// into CellRanges by index, which needs at least that many ranges, and raises the finished
        /// event.
        /// </summary>
        private void ReadConfig()
        {
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));

            if (banks < 10)
            {
                MZC306CommandBuilder commandBuilder = new MZC306CommandBuilder();
                DataFrame readingCommand = commandBuilder.LastSelectedCellIndex(banks);
                SearchObject.DataManager.Send(readingCommand);
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                ConfigRetrievedEventArgs e;
                for(int i = 0; i < LastInBank.Count; i++) {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
                }

                e = new ConfigRetrievedEventArgs(_currentReadingConfig);

                InvokeConfigRetrievingFinished(this, e);
            }

        }


        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            banks++;
            // Replies arrive in request order, so each entry belongs to the bank number held
            // before the increment.
            LastInBank.Add(e.Data != null ? e.Data[0] : 0);

            ReadConfig();
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// If an abort is marked, the flag is cleared and the method calls itself once with
        /// Aborted, so the error is reported as an abort. Every reply handler is removed because
        /// the error can come during either the config read or either pass of the structure read.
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
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentsCellsDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrameReceived;

            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
