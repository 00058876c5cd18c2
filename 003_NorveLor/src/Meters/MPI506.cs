/*
 * Reads an MPI506 meter's memory over the SearchObject data link in two request-and-reply chains.
 * RetrieveStructureConfig asks banks 1 to 10 for their last cell, one bank at a time, and returns
 * a BanksAndCellsConfig. ReadStructure takes such a config and lists the banks that have cells.
 * ReadData and ReadDataFrameReceived then fetch one cell per request, and each reply triggers the
 * next request until all listed cells are read. Parsed cells gather in ten per-bank lists that are
 * copied into the structure at the end. _isOperationInProgress lets only one operation run at a
 * time, and a link error ends either chain through RaiseCommunicationError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using NorveLor;
using System.Threading;

namespace NorveLor.Meters
{
    internal class MPI506 : Meter
    {
        /// <summary>
        /// Parsed cells per bank, Result0 for bank 1 up to Result9 for bank 10, in read order;
        /// ReadStructure clears them and ReadData copies them into the structure.
        /// </summary>
        private readonly List<ResultSet> Result0 = new List<ResultSet>();
        private readonly List<ResultSet> Result1 = new List<ResultSet>();
        private readonly List<ResultSet> Result2 = new List<ResultSet>();
        private readonly List<ResultSet> Result3 = new List<ResultSet>();
        private readonly List<ResultSet> Result4 = new List<ResultSet>();
        private readonly List<ResultSet> Result5 = new List<ResultSet>();
        private readonly List<ResultSet> Result6 = new List<ResultSet>();
        private readonly List<ResultSet> Result7 = new List<ResultSet>();
        private readonly List<ResultSet> Result8 = new List<ResultSet>();
        private readonly List<ResultSet> Result9 = new List<ResultSet>();
        /// <exclude />
        private int bank = 1;
        /// <summary>
        /// Last cell reported by each bank during RetrieveStructureConfig; entry i belongs to bank
        /// i + 1, and bank is the next bank to query.
        /// </summary>
        private List<int> lastInBank = new List<int>();

        /// <exclude />
        private List<byte> dataReceived;
        /// <exclude />
        private MemoryStructure.MemoryType m_structType;
        /// <exclude />
        private StructureConfig m_currentReadingConfig;
        /// <exclude />
        private MemoryStructure m_currentStructure;
        /// <exclude />
        private int m_bankCount;
        /// <exclude />
        private List<int> m_list_Banks = new List<int>();

        /// <summary>
        /// Two entries per listed bank: the first cell at index 2k and the last cell at 2k + 1,
        /// where k is the bank's position in m_list_Banks and m_bankCount is that k for the bank
        /// being read.
        /// </summary>
        private List<int> m_list_CellsInBank = new List<int>();
        /// <summary>
        /// Number of the cell being read, or the one before it, since ReadData increments it before
        /// sending.
        /// </summary>
        private int m_cellsCount;

        /// <summary>
        /// m_progress is the sum of LastCellInBank over the listed banks and m_progressBar counts
        /// ReadData calls; their ratio gives the reported percentage.
        /// </summary>
        private int m_progress;
        private int m_progressBar;

        /// <exclude />
        public MPI506()
        {
            _model = MeterModel.MPI506;
        }
        /// <exclude />
        public override void ReadStructure(StructureConfig config)
        {
           Program_Log.LogError("ReadStructure:  " + _model.ToString());

            // A call made while a read or config retrieval runs is ignored and raises no event.
            if (_isOperationInProgress)
            {
                return;
            }
            if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                m_currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                var cellconfig = (BanksAndCellsConfig)config;
                // Fields left by an earlier read are reset here, so each ReadStructure on the same
                // instance starts with empty banks, cells, progress and results.
                m_list_Banks.Clear();
                m_list_CellsInBank.Clear();
                m_progress = 0;
                m_progressBar = 0;
                m_bankCount = 0;
                m_cellsCount = 0;
                Result0.Clear(); Result1.Clear(); Result2.Clear(); Result3.Clear(); Result4.Clear();
                Result5.Clear(); Result6.Clear(); Result7.Clear(); Result8.Clear(); Result9.Clear();
                for (int i = 0; i < cellconfig.CellRanges.Count; i++)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    // Ranges whose last cell is 0 are left out, so a bank that reported 0 in
                    // RetrieveStructureConfig is never read; bank numbers are 1-based from the
                    // range index.
                    if (cellconfig.CellRanges[i].LastCellInBank > 0)
                    {
                        m_list_Banks.Add(i + 1);
                        m_list_CellsInBank.Add(cellconfig.CellRanges[i].FirstCellInBank);
                        m_list_CellsInBank.Add(cellconfig.CellRanges[i].LastCellInBank);

                        m_progress = m_progress + cellconfig.CellRanges[i].LastCellInBank;
                    }

                    // m_cellsCount is set one below the first cell of the first listed bank
                    // because ReadData increments it before use: a first cell of 5 gives 4, then
                    // cell 5 is read; a first cell of 0 gives 0, so reading starts at cell 1.
                    if (m_list_CellsInBank.Count != 0)
                    {
                        if (m_list_CellsInBank[0] == 0)
                        {
                            m_cellsCount = m_list_CellsInBank[0];
                        }
                        else
                        {
                            m_cellsCount = m_list_CellsInBank[0] - 1;
                        }
                    }
                }

                // test if any banks are present in config. if not raise event
                if (m_list_Banks.Count == 0)
                {
                    // The event carries the empty structure; no link is opened and the busy flag
                    // stays clear.
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(m_currentStructure));
                    return;
                }
                // The busy flag is set before the link starts so new calls are ignored, and the
                // error handler is attached before ReadData sends the first request.
                _isOperationInProgress = true;
                SearchObject.Initialize(MeterModel.MPI506);
                SearchObject.DataManager.CommunicationErrorOccured += CommunicationErrorOccured;
                SearchObject.DataManager.StartCommunication();
                ReadData();
            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// Visina celije u bajtovima: 528 za verzije ispod 1.1, inace 792;
        /// ako se verzija ne moze procitati, 528.
        /// </summary>
        /// <returns></returns>
        private int CellSize()
        {
         
                // The dot in the version is replaced with the culture's decimal separator so
                // float.TryParse reads it under cultures that use a comma. If parsing fails, v2
                // stays 0 and the size is 528; "1.1" parses equal to 1.1f and gets 792, while
                // "1.05" gets 528.
                try
                {
                    float v1 = 1.1f;
                    float v2 = 0f;
                    char currentSymbol = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray()[0];

                    float.TryParse(_basicInformation.SoftwareVersion.Replace('.', currentSymbol), out v2); //ne setujem flag

                    return ((v1 > v2) ? 528 : 792);
                }
                catch (Exception)
                {

                    return 528;
                }

        }

        private void ReadData()
        {
            // With m_progress 20, the fifth call reports 5 / 20 * 100 = 25; calls beyond
            // m_progress raise no event, so the value never exceeds 100.
            m_progressBar++;
            if (m_progressBar <= m_progress)
            {
                var procentage = ((float)m_progressBar / (float)m_progress) * 100;
                InvokeOperationProgress(this, new OperationProgressEventArgs((int)procentage));
            }
            m_cellsCount++;

            // A fresh buffer per request keeps bytes of the previous cell from counting toward the
            // next reply's length.
            dataReceived = new List<byte>();


            if (m_cellsCount <= m_list_CellsInBank[m_bankCount * 2+1])
            {
                Program_Log.LogError("Read Data: Bank - " + m_list_Banks[m_bankCount].ToString() + " Cells - " + m_cellsCount.ToString());
                // The handler is attached for each request and detached in ReadDataFrameReceived
                // before ReadData runs again, so only one subscription is live and it fires once
                // per frame.
                SearchObject.DataManager.DataFrameReceived += ReadDataFrameReceived;
                var _commandBuilder = new MPI506CommandBuilder();
                var message = _commandBuilder.ReadData(m_list_Banks[m_bankCount], m_cellsCount);
                SearchObject.DataManager.Send(message);
            }
            else 
            {
                // The current bank is finished, so the next listed bank is taken if there is one.
                // Unlike the branch above, the cell number is set straight to that bank's first
                // cell, or to 1 when the first cell is 0, with no increment.
                if (m_bankCount+1< m_list_Banks.Count)
                {
                    m_bankCount++;
                    if (m_list_CellsInBank[m_bankCount * 2] == 0)
                    {
                        m_cellsCount = m_list_CellsInBank[m_bankCount * 2] +1;
                    }
                    else
                    {
                        m_cellsCount = m_list_CellsInBank[m_bankCount * 2];
                    }

                    Program_Log.LogError("Read Data: Bank - " + m_list_Banks[m_bankCount].ToString() + " Cells - " + m_cellsCount.ToString());
                    SearchObject.DataManager.DataFrameReceived += ReadDataFrameReceived;
                    var commandBuilder = new MPI506CommandBuilder();
                    var message = commandBuilder.ReadData(m_list_Banks[m_bankCount], m_cellsCount);
                    SearchObject.DataManager.Send(message);
                }
                else
                {
                    // All listed banks are read, so the handlers are detached and ten lists are
                    // added in bank order 1 to 10, empty for banks not read. Each list is a new
                    // copy, so a later ReadStructure that clears Result0 to Result9 leaves the
                    // delivered structure intact.
                    SearchObject.DataManager.StopCommunication();

                    SearchObject.DataManager.DataFrameReceived -= ReadDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= CommunicationErrorOccured;

                    

                    ((BanksAndCellsStructure)m_currentStructure).Structure.Add(new List<ResultSet>(Result0));
                    ((BanksAndCellsStructure)m_currentStructure).Structure.Add(new List<ResultSet>(Result1));
                    ((BanksAndCellsStructure)m_currentStructure).Structure.Add(new List<ResultSet>(Result2));
                    ((BanksAndCellsStructure)m_currentStructure).Structure.Add(new List<ResultSet>(Result3));
                    ((BanksAndCellsStructure)m_currentStructure).Structure.Add(new List<ResultSet>(Result4));
                    ((BanksAndCellsStructure)m_currentStructure).Structure.Add(new List<ResultSet>(Result5));
                    ((BanksAndCellsStructure)m_currentStructure).Structure.Add(new List<ResultSet>(Result6));
                    ((BanksAndCellsStructure)m_currentStructure).Structure.Add(new List<ResultSet>(Result7));
                    ((BanksAndCellsStructure)m_currentStructure).Structure.Add(new List<ResultSet>(Result8));
                    ((BanksAndCellsStructure)m_currentStructure).Structure.Add(new List<ResultSet>(Result9));

                    _isOperationInProgress = false;

                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(m_currentStructure));
                }

                
            }
        }

     

        /// <summary>
        /// A reply may arrive in several frames, so bytes are collected in dataReceived until a
        /// complete reply is present.
        /// </summary>
        private void ReadDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            dataReceived.AddRange(e.Data);
            // A 6-byte reply with 33 at index 3 is stored as an empty ResultSet, so the bank's
            // list still gains one entry for the requested cell.
            if (dataReceived.Count == 6 && dataReceived[3] == 33)
            {
                SearchObject.DataManager.DataFrameReceived -= ReadDataFrameReceived;
                // Bank numbers 1 to 10 map to Result0 to Result9; any other number adds nothing.
                switch (m_list_Banks[m_bankCount])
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
                ReadData();
            }
            else
            {
                // A data reply is the cell size plus 3 bytes, 531 for 528-byte cells or 795 for
                // 792; a shorter buffer waits for more frames.
                if (dataReceived.Count != CellSize()+3)
                {
                    return;
                }

                var parser = new MPI506Parser();
                switch (m_list_Banks[m_bankCount])
                {
                    case 1:
                        Result0.Add(parser.ParseDate(dataReceived, CellSize()));
                        break;
                    case 2:
                        Result1.Add(parser.ParseDate(dataReceived, CellSize()));
                        break;
                    case 3:
                        Result2.Add(parser.ParseDate(dataReceived, CellSize()));
                        break;
                    case 4:
                        Result3.Add(parser.ParseDate(dataReceived, CellSize()));
                        break;
                    case 5:
                        Result4.Add(parser.ParseDate(dataReceived, CellSize()));
                        break;
                    case 6:
                        Result5.Add(parser.ParseDate(dataReceived, CellSize()));
                        break;
                    case 7:
                        Result6.Add(parser.ParseDate(dataReceived, CellSize()));
                        break;
                    case 8:
                        Result7.Add(parser.ParseDate(dataReceived, CellSize()));
                        break;
                    case 9:
                        Result8.Add(parser.ParseDate(dataReceived, CellSize()));
                        break;
                    case 10:
                        Result9.Add(parser.ParseDate(dataReceived, CellSize()));
                        break;
                }
                SearchObject.DataManager.DataFrameReceived -= ReadDataFrameReceived;
                ReadData();
            }
        }

        /// <exclude />
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Meter model:  " + _model.ToString());
            m_structType = structureType;
            if (_isOperationInProgress)
            {
                return;
            }
           
            _isOperationInProgress = true;
            bank = 1;
            lastInBank.Clear();

            m_currentReadingConfig = new BanksAndCellsConfig(MeterModel.MPI506);

            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

            SearchObject.Initialize(MeterModel.MPI506);

            // The link is already initialized when this throws; the busy flag is cleared first so
            // later operations still run.
            if (structureType != MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                _isOperationInProgress = false;
                throw new OperationIsNotSupportedException();
            }


            // Only serial and Bluetooth links start the chain of bank queries; for other interface
            // types nothing is sent.
            switch (SearchObject.Type)
            {
                case InterfaceType.SerialPort:
                case InterfaceType.Bluetooth:
                    {
                        SearchObject.DataManager.StartCommunication();
                        SearchObject.DataManager.CommunicationErrorOccured += CommunicationErrorOccured;

                        ReadConfig();
                        break;
                    }

            }
        }

        private void ReadConfig()
        {
            Program_Log.LogError("Read Config: Bank - " + bank.ToString());
            // Progress moves in steps of 10: bank 1 reports 10 and bank 10 reports 100.
            InvokeOperationProgress(this, new OperationProgressEventArgs(bank * 10));
            var message = new MPI506CommandBuilder().LastCell(bank);
            // The reply handler is attached before Send so the reply is not missed.
            SearchObject.DataManager.DataFrameReceived += LastCellReceived;
            SearchObject.DataManager.Send(message);
        }

        private void LastCellReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            Program_Log.LogError(e.Data);

            // The byte at index 3 of the reply is taken as the bank's last cell, so it ranges from
            // 0 to 255.
            lastInBank.Add(e.Data[3]);
            SearchObject.DataManager.DataFrameReceived -= LastCellReceived;
            // bank and lastInBank are reset when a retrieval starts, so each retrieval asks banks
            // 1 to 10.
            bank++;
            if (bank < 11)
            {
                Thread.Sleep(10);
                ReadConfig();
            }
            else 
            {
                _isOperationInProgress = false;
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.CommunicationErrorOccured -= CommunicationErrorOccured;

                // After ten replies lastInBank holds ten values, which go to CellRanges[0] to [9]
                // for banks 1 to 10, matching the i + 1 numbering in ReadStructure.
                for (int i = 0; i < lastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)m_currentReadingConfig).CellRanges[i].LastCellInBank = lastInBank[i];
                }

                var eventArgs = new ConfigRetrievedEventArgs(m_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, eventArgs);

            }
        }
        /// <summary>
        /// A link error during either chain ends it with ConnectionLost.
        /// </summary>
        private void CommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // Both frame handlers are removed because either chain may be running; removing a
            // handler that is not attached has no effect. Results gathered so far stay in Result0
            // to Result9 until the next ReadStructure clears them.
            SearchObject.DataManager.DataFrameReceived -= ReadDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived-= LastCellReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= CommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));

         }

    }
}
