/*
 * Reads a PVM-1020 meter's bank-and-cell memory over the search object's data manager in two
 * reply-driven passes. RetrieveStructureConfig starts the config pass. ReadConfig asks one bank at
 * a time for its last cell and zero-cell flag, and each reply handler sends the next request until
 * the bank limit, then fills the config and raises the finished event. ReadStructure turns that
 * config into a list of banks that hold data, and GetData with OnRetrieveDataFrame then fetches
 * one cell per reply into per-bank result lists. The counters and lists below are the shared
 * cursor of that chain, and a call made while _isOperationInProgress is set returns at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    class PVM1020 : Meter
    {
        private MemoryStructure.MemoryType structType;

        private StructureConfig _currentReadingConfig;
        private bool _isMarkedForAbort;
        /// <summary>
        /// Structure filled by the data pass and handed out with the finished event.
        /// </summary>
        private MemoryStructure _currentStructure;

        /// <summary>
        /// Raw config replies in bank order; byte 0 equal to 1 marks an available zero cell and
        /// byte 1 is the bank's last cell number.
        /// </summary>
        List<byte[]> m_lastCellInBank;

        /// <summary>
        /// Next bank number to query in the config pass, starting at 1.
        /// </summary>
        int banks = 1;
        /// <summary>
        /// Sum of LastCellInBank over the selected banks, used as the denominator of the progress
        /// percentage.
        /// </summary>
        int progress = 0;
        /// <summary>
        /// Index into List_Banks of the bank being read, not the bank number itself.
        /// </summary>
        int BankCount = 0;
        /// <summary>
        /// Cell number of the next data request in the current bank; it also equals the number of
        /// entries already in that bank's result list.
        /// </summary>
        int CellsCount = 0;
        /// <summary>
        /// Count of data requests issued so far, the numerator of the progress percentage.
        /// </summary>
        int progressBar = 0;
        /// <summary>
        /// Upper bound of the config pass and the number of per-bank result lists; bank n maps to
        /// results[n - 1].
        /// </summary>
        int banksCount = 100;

        /// <summary>
        /// One-based numbers of the banks that hold data.
        /// </summary>
        List<int> List_Banks = new List<int>();
        List<bool> AvailableZeroCell = new List<bool>();
        /// <summary>
        /// Flat pairs per selected bank: the first cell is at index 2k and the last cell at 2k + 1.
        /// </summary>
        List<int> List_CellsInBank = new List<int>();
        /// <summary>
        /// One list per bank; after padding, entry c holds cell c.
        /// </summary>
        List<List<ResultSet>> results;


        public PVM1020()
        {
            _model = MeterModel.PVM1020;
        }

        /// <summary>
        /// Returns silently while an operation runs, and throws for any memory type other than
        /// BANKSANDCELLS. On a non-Bluetooth connection it raises the finished event with the
        /// config field as it stands, without contacting the meter.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType) //READ STRUCTURE CONFIG FOR PVm-1020
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            structType = structureType;
            if (_isOperationInProgress)
                return;

            if (structureType != MemoryStructure.MemoryType.BANKSANDCELLS)
                throw new OperationIsNotSupportedException();

            if (SearchObject.Type != InterfaceType.Bluetooth)
            {
                InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(_currentReadingConfig));
                return;
            }


            InvokeOperationProgress(this, new OperationProgressEventArgs(0));
            _currentReadingConfig = new BanksAndCellsConfig(_model);

            _isOperationInProgress = true;
            SearchObject.Initialize(_model);
            SearchObject.DataManager.StartCommunication();
            SearchObject.DataManager.Timeout(2000);

            // Handlers are attached before ReadConfig sends the first request, so its reply
            // reaches OnRetrieveStructureConfigDataFrameReceived.
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;

            m_lastCellInBank = new List<byte[]>();
            // Resetting to 1 makes a repeated call query the banks from the start again.
            banks = 1;
            ReadConfig();
        }

        private void ReadConfig()
        {
            // Reports how many banks have already answered, from 0 up to 99.
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks-1));
            // Queries stop once banks reaches 100, so banks 1 through 99 are asked.
            if (banks < banksCount)//100
            {
                Program_Log.LogError("Read Config: Bank - " + banks);
                var builder = new PVM1020CommandBuilder();
                var response = builder.LastCellInBank(banks);
                SearchObject.DataManager.Send(response);
            }
            else
            {
                SearchObject.DataManager.StopCommunication();

                _isOperationInProgress = false;

                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                // Entry i is the reply for bank i + 1 and goes to CellRanges[i].
                for (int i = 0; i < m_lastCellInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = m_lastCellInBank[i][1];
                    ((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].PvmZeroCellIsAvailable = (m_lastCellInBank[i][0] == 1);
                }
                var args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);
            }
        }

        private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);

            // Each reply advances to the next bank and sends the next request from inside this
            // handler, so the pass is a chain of reply-triggered sends.
            m_lastCellInBank.Add(e.Data);
                banks++;
                Thread.Sleep(20);
                ReadConfig();            
        }

        /// <summary>
        /// Builds the read plan from the config, then starts the reply-driven data pass. Other
        /// memory types throw, and a call during an operation is ignored.
        /// </summary>
        public override void ReadStructure(StructureConfig config) //READ STRUCTURE 
        {

            if (_isOperationInProgress)
                return;

            if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {

                _currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                List_Banks.Clear();
                AvailableZeroCell.Clear();
                List_CellsInBank.Clear();
                progress = 0;
                BankCount = 0;
                CellsCount = 0;
                progressBar = 0;


                for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    
                    // A bank is read when its last cell is above zero or its zero cell is
                    // available; other banks keep empty result lists.
                    if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0 ||
                        ((BanksAndCellsConfig)config).CellRanges[i].PvmZeroCellIsAvailable)
                    {
                        List_Banks.Add(i + 1);
                        AvailableZeroCell.Add(((BanksAndCellsConfig)config).CellRanges[i].PvmZeroCellIsAvailable);
                        List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                        List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                        progress += ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;


                    }

                    // Reads index 0 on every iteration, so CellsCount ends as the first selected
                    // bank's first cell.
                    if (List_CellsInBank.Count != 0)
                    {
                        CellsCount = List_CellsInBank[0];
                    }
                }

                _isOperationInProgress = true;
                SearchObject.Initialize(_model);
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += OnRetrieveDataFrame;
                SearchObject.DataManager.StartCommunication();
                // Results must exist before the padding and before GetData, because both index
                // results by bank number minus one.
                GenerateEmptyResults();

                if (CellsCount != 0)
                {
                    // Pads the first bank's list with empty sets so that the reply for cell c
                    // lands at index c. With FirstCellInBank 3, entries 0 to 2 are placeholders
                    // and cell 3 is requested first.
                    for (int i = 0; i < CellsCount; i++)
                    {
                        results[List_Banks[BankCount] - 1].Add(new ResultSet());
                    }
                }

                GetData();


            }
            else
                throw new OperationIsNotSupportedException();
        }

        private void GenerateEmptyResults()
        {
            results = new List<List<ResultSet>>();

            for (int i = 0; i < banksCount; i++)
            {
                results.Add(new List<ResultSet>());
            }
        }
        private void GetData()
        {
            try
            {
                // Example: progress 40 and progressBar 10 give 25. Values above 100 are capped,
                // and a zero on either side reports 0 instead of the result of dividing by zero.
                float p = ((float)progressBar / (float)progress) * 100f;
                if(p>100)
                {
                    p = 100;
                }
                if(progressBar == 0 || progress == 0)
                {
                    p = 0;
                }
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)p));
                // Counted after the report, so the first report of a pass is 0.
                progressBar++;

                // When a bank starts at cell 0 but has no zero cell, a placeholder fills index 0
                // and reading starts at cell 1. With no selected banks, this indexing throws and
                // the catch path finishes with empty results.
                if (CellsCount == 0 && AvailableZeroCell[BankCount]==false) //add 1 cell
                {
                    results[List_Banks[BankCount] - 1].Add(new ResultSet());
                    
                    CellsCount++;
                }
                


               // Requests continue while the cell number is within the current bank's last cell,
               // inclusive.
               if (CellsCount <= List_CellsInBank[BankCount * 2+1])
                {
                    Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);

                    var builder = new PVM1020CommandBuilder();

                    var response = builder.GetData(CellsCount, (List_Banks[BankCount]));
                    SearchObject.DataManager.Send(response);



                }
                else if ((BankCount) + 1 < List_Banks.Count)
                {
                
                    // Moves to the next selected bank, pads its list up to its first cell, and
                    // applies the same cell-0 placeholder rule before sending the request.
                    BankCount++;
                    CellsCount = List_CellsInBank[BankCount*2];
                    if (CellsCount != 0)
                    {
                        for (int i = 0; i < CellsCount; i++)
                        {
                            results[List_Banks[BankCount] - 1].Add(new ResultSet());
                        }
                    }

                    if (CellsCount == 0 && AvailableZeroCell[BankCount] == false)
                    {
                        results[List_Banks[BankCount] - 1].Add(new ResultSet());
                        CellsCount++;
                    }


                Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount] + " Cells - " + CellsCount);   
                    var builder = new PVM1020CommandBuilder();
                    var response = builder.GetData(CellsCount, List_Banks[BankCount]);
                    SearchObject.DataManager.Send(response);

                }
                else
                {
                    // All banks are done: each of the 100 lists, empty or not, is appended to the
                    // structure in bank order before the finished event.
                    Thread.Sleep(100);

                    SearchObject.DataManager.StopCommunication();

                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrame;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                    for (int i = 0; i < results.Count; i++)
                    {
                        ((BanksAndCellsStructure)_currentStructure).Structure.Add(
                        results.ElementAt(i));
                    }


                    _isMarkedForAbort = false;
                    _isOperationInProgress = false;
                    InvokeStructureReadingFinished(this,
                        new StructureReadEventArgs(_currentStructure));
                }
            }
            catch (Exception error)
            {
                // Any exception ends the pass the same way as normal completion and returns
                // whatever results were collected.
                SearchObject.DataManager.StopCommunication();

                SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrame;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                for (int i = 0; i < results.Count; i++)
                {
                    ((BanksAndCellsStructure)_currentStructure).Structure.Add(
                    results.ElementAt(i));
                }

                _isMarkedForAbort = false;
                _isOperationInProgress = false;
                InvokeStructureReadingFinished(this,
                    new StructureReadEventArgs(_currentStructure));
            }
        }

        private void OnRetrieveDataFrame(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);


            // Incremented before storing, so CellsCount again names the next cell; appending the
            // parsed set keeps each index equal to its cell number.
            CellsCount++;
            PVM1020Parser parser = new PVM1020Parser();
            results[List_Banks[BankCount] - 1].Add(parser.ParseData(e.Data));
            Thread.Sleep(50);
            // The next request is sent from within this reply handler.
            GetData();
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // A pending abort is reported as Aborted instead of the given type; the flag is
            // cleared first so the nested call takes the normal path.
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            // Both the config-pass and the data-pass frame handlers are detached here.
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived; 
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveDataFrame;
            // Waits a second before stopping communication, then clears the operation flag so that
            // new reads are accepted.
            Thread.Sleep(1000);
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
