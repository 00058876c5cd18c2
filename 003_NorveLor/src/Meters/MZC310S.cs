/*
 * Reads an MZC310S meter's banks-and-cells memory over either a serial link or a socket, using two
 * request-reply chains driven by event handlers. RetrieveStructureConfig asks banks 1 to 10 in
 * turn for their last cell, takes the first reply byte of each, writes the values into a
 * BanksAndCellsConfig and raises the config-finished event. ReadStructure takes such a config and
 * lists the banks that have cells. readData then requests one cell at a time, and each complete
 * reply is parsed into that bank's result list before the next request. Communication errors
 * detach the handlers and raise an operation error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.Sockets;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    /// <summary>
    /// All read state lives in instance fields, so one config or structure read runs at a time;
    /// while the busy flag is set, a second call returns without effect.
    /// </summary>
    internal class MZC310S : Meter
    {
        public MZC310S() : base()
        {
            this._model = MeterModel.MZC310S;
        }

        /// <summary>
        /// Config being filled by RetrieveStructureConfig, or the one passed to ReadStructure.
        /// </summary>
        private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Read by RaiseCommunicationError to turn an error into Aborted; this class itself only
        /// ever sets it to false.
        /// </summary>
        private bool _isMarkedForAbort;
        private bool isConfig = true;
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;
        private int _lastAvailableBank;
        /// <summary>
        /// One-based numbers of the config's banks whose LastCellInBank is above zero, in config
        /// order; BankCount indexes it.
        /// </summary>
        private List<int> List_Banks = new List<int>();
        /// <summary>
        /// Flattened first/last cell pairs parallel to List_Banks: entry k's first cell is at 2k
        /// and its last at 2k+1. For banks 2 and 5 with ranges 0–8 and 3–12 it holds 0, 8, 3, 12.
        /// </summary>
        private List<int> List_CellsInBank = new List<int>();
        private int BankCount;
        /// <summary>
        /// readData increments this before its in-bank check, so between requests it holds the cell
        /// number last asked for.
        /// </summary>
        private int CellsCount;
        private int count;
        /// <summary>
        /// Result0 to Result9 collect parsed replies for banks 1 to 10 respectively and are added
        /// to the structure in that order, empty or not.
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
        /// progress is the sum of LastCellInBank over the listed banks and serves as the 100% mark;
        /// progressBar counts readData calls.
        /// </summary>
        int progress;
        int progressBar;

        public override void ReadStructure(StructureConfig config)
        {
            // A call made while another operation is running is ignored without raising any event.
            if (!this._isOperationInProgress)
            {
                this._currentReadingConfig = config;

                if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    // A fresh structure and cleared per-read state, so a second ReadStructure on
                    // this instance starts from empty lists and zero counters.
                    this._currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
                    List_Banks.Clear();
                    List_CellsInBank.Clear();
                    BankCount = 0;
                    CellsCount = 0;
                    progress = 0;
                    progressBar = 0;
                    Result0 = new List<ResultSet>(); Result1 = new List<ResultSet>(); Result2 = new List<ResultSet>();
                    Result3 = new List<ResultSet>(); Result4 = new List<ResultSet>(); Result5 = new List<ResultSet>();
                    Result6 = new List<ResultSet>(); Result7 = new List<ResultSet>(); Result8 = new List<ResultSet>();
                    Result9 = new List<ResultSet>();

                    for (int i = 0; i < ((BanksAndCellsConfig)config).CellRanges.Count; i++)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                        // Banks whose LastCellInBank is zero or less are left out entirely;
                        // progress adds the last cell number, not the range length, so a range
                        // 3–12 counts 12.
                        if (((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank > 0)
                        {
                            List_Banks.Add(i + 1);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].FirstCellInBank);
                            List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank);
                            progress = progress + ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank;

                        }
                    }
                    // The start sits one below the first bank's first cell because readData
                    // increments before sending: FirstCellInBank 5 gives 4, so cell 5 is asked
                    // first; FirstCellInBank 0 gives 0, so cell 1 is asked first.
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

                    if (List_Banks.Count != 0)
                    {
                        // On a socket both handlers are attached once for the whole read; on
                        // serial, readData attaches them for each request instead.
                        if (this.SearchObject.Type == InterfaceType.Socket)
                        {
                            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                            SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                        }

                        readData();
                    }

                    else
                    {
                        // No bank has cells, so the empty structure is reported at once without
                        // any communication.
                        this.InvokeStructureReadingFinished(this, new StructureReadEventArgs(this._currentStructure));
                    }

                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }

        }

        void readData()
        {

            this._isOperationInProgress = true;

            // On serial, each request re-initializes the link and starts communication; the reply
            // handler stops it and detaches, so one subscription is live per cell.
            if (this.SearchObject.Type != InterfaceType.Socket)
            {
                SearchObject.Initialize(this._model);
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                SearchObject.DataManager.StartCommunication();
            }

            float value = progressBar;
            float maximum = progress;

            // The percentage uses the count before this call: with progress 40, the first call
            // reports 0 and the eleventh 25. progress cannot be zero here, because every listed
            // bank has a last cell above zero.
            float percentage = (value / maximum) * 100;

            InvokeOperationProgress(this, new OperationProgressEventArgs((int)percentage));

            progressBar++;


            CellsCount++;

            // Every call waits 500 ms before sending, so reading 40 cells spends at least 20 s in
            // these pauses.
            Thread.Sleep(500);
            // The buffer is emptied before each request so the handler assembles only this reply.
            data = new List<byte>();
            // The last cell is inclusive; for a range 3–12, requests go out for cells 3 through
            // 12.
            if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
            {
                MZC310SCommandBuilder commandBuilder = new MZC310SCommandBuilder();

                DataFrame frame = commandBuilder.GetData(List_Banks[BankCount], CellsCount);

                if (this.SearchObject.Type != InterfaceType.Socket)
                {
                    SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                    SearchObject.DataManager.Send(frame);
                }

                else
                {
                    SocketsManager socket = (SocketsManager)this.SearchObject.DataManager; //Socket
                    socket.Send(frame.Data);
                }
            }

            else
            {
                // The current bank is exhausted: move to the next listed bank and send its first
                // cell directly, without the increment used above; a first cell of 0 is sent as 1.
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

                    MZC310SCommandBuilder commandBuilder = new MZC310SCommandBuilder();

                    DataFrame frame = commandBuilder.GetData(List_Banks[BankCount], CellsCount);

                    if (this.SearchObject.Type != InterfaceType.Socket)
                    {
                        SearchObject.DataManager.DataFrameReceived += OnRetrieveContentCellsDataFrameReceived;
                        SearchObject.DataManager.Send(frame);
                    }

                    else
                    {
                        SocketsManager socket = (SocketsManager)this.SearchObject.DataManager; //Socket
                        socket.Send(frame.Data);
                    }
                }
                else
                {
                    // All listed banks are done: detach the handlers, append the ten result lists
                    // to the structure, clear the busy flag and report the finished structure.
                    if (this.SearchObject.Type != InterfaceType.Socket)
                    {
                        SearchObject.DataManager.StopCommunication();
                    }

                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result0);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result1);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result2);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result3);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result4);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result5);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result6);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result7);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result8);
                    ((BanksAndCellsStructure)this._currentStructure).Structure.Add(Result9);


                    this._isMarkedForAbort = false;
                    this._isOperationInProgress = false;
                    this.InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    SearchObject.DataManager.StopCommunication();


                }
            }
        }
        /// <summary>
        /// Accumulates reply bytes across DataFrameReceived events, since a reply may arrive in
        /// several chunks.
        /// </summary>
        List<byte> data = new List<byte>();
        void OnRetrieveContentCellsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {

            data.AddRange(e.Data);

            // A reply counts as complete only at exactly 34 bytes or as exactly the three bytes
            // 255, 240, 30; any other count keeps waiting for more data.
            if (data.Count == 34 || (data.Count == 3 && data[0] == 255 && data[1] == 240 && data[2] == 30))
            {
                if (this.SearchObject.Type != InterfaceType.Socket)
                {
                    this._isMarkedForAbort = false;
                    this._isOperationInProgress = false;
                    SearchObject.DataManager.StopCommunication();
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                }

                MZC310SParser parser = new MZC310SParser();
                // The bank number selects the result list: bank 1 goes to Result0 and bank 10 to
                // Result9. A number outside 1–10 matches no case, so that reply is not parsed, but
                // the read still continues.
                switch (List_Banks[BankCount])
                {
                    case 1:

                        Result0.Add(parser.parseData(data.ToArray(), this._model));
                        break;

                    case 2:

                        Result1.Add(parser.parseData(data.ToArray(), this._model));
                        break;

                    case 3:

                        Result2.Add(parser.parseData(data.ToArray(), this._model));
                        break;

                    case 4:

                        Result3.Add(parser.parseData(data.ToArray(), this._model));
                        break;
                    case 5:

                        Result4.Add(parser.parseData(data.ToArray(), this._model));
                        break;
                    case 6:

                        Result5.Add(parser.parseData(data.ToArray(), this._model));
                        break;
                    case 7:

                        Result6.Add(parser.parseData(data.ToArray(), this._model));
                        break;
                    case 8:

                        Result7.Add(parser.parseData(data.ToArray(), this._model));
                        break;
                    case 9:

                        Result8.Add(parser.parseData(data.ToArray(), this._model));
                        break;
                    case 10:

                        Result9.Add(parser.parseData(data.ToArray(), this._model));
                        break;

                }

                // Sends the next cell request, so the read runs as a chain of reply-driven calls
                // until readData reaches its final branch.
                readData();


            }
        }

        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            // structType is stored even when the call is ignored for being busy; only
            // BANKSANDCELLS is accepted, and any other type throws.
            this.structType = structureType;

            if (!this._isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                    this._currentReadingConfig = (StructureConfig)new BanksAndCellsConfig(MeterModel.MZC310S);
                    // The bank counter and collected last-cell values are reset so a repeat
                    // retrieval starts again from bank 1.
                    banks = 1;
                    LastInBank.Clear();
                    ReadConfig();
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }

        }
        /// <summary>
        /// One-based index of the next bank to query; reset to 1 when a config read starts.
        /// </summary>
        int banks = 1;
        List<int> LastInBank = new List<int>();
        void ReadConfig()
        {
            this._isOperationInProgress = true;
            SearchObject.Initialize(this._model);

            // On a socket the connection is set up here, and the first request is sent from
            // SocketConnected instead.
            if (this.SearchObject.Type == InterfaceType.Socket)
            {
                Connect();
                return;
            }

            SearchObject.DataManager.StartCommunication();
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
            Thread.Sleep(50);

            // Progress is ten per bank: bank 1 reports 10 and bank 10 reports 100.
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));

            if (banks < 11)
            {
                MZC310SCommandBuilder commandBuilder = new MZC310SCommandBuilder();

                DataFrame frame = commandBuilder.LaseCellInBank(banks);

                SearchObject.DataManager.Send(frame);
            }
        }

        /// <summary>
        /// Each reply is taken as complete in one event, and its first byte is the bank's last
        /// cell. Communication is stopped and the handlers are detached before ReadConfig
        /// reattaches them for the next bank.
        /// </summary>
        void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.StopCommunication();

            this._isOperationInProgress = false;

            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

            // After bank 10's reply, banks becomes 11 and the loop ends with ten values collected.
            banks++;
            LastInBank.Add(e.Data[0]);

            if (banks < 11)
            {
                ReadConfig();
            }

            else
            {
                SearchObject.DataManager.StopCommunication();

                this._isOperationInProgress = false;

                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                // LastInBank[i] holds bank i+1, so it fills CellRanges[i], which matches how
                // ReadStructure numbers banks.
                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)this._currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];

                }

                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);


            }
        }
        void readSocketConfig()
        {
            InvokeOperationProgress(this, new OperationProgressEventArgs(banks * 10));

            if (banks < 11)
            {
                MZC310SCommandBuilder commandBuilder = new MZC310SCommandBuilder();

                DataFrame frame = commandBuilder.LaseCellInBank(banks);


                SocketsManager socket = (SocketsManager)this.SearchObject.DataManager; //Socket
                socket.Send(frame.Data);

            }
        }
        /// <summary>
        /// Socket counterpart of the serial reply handler; here the handler stays attached between
        /// banks and is removed only after bank 10.
        /// </summary>
        void OnRetrieveStructureConfigDataFrameReceivedFromSocket(object sender, FetcherDataReceivedEventArgs e)
        {


            banks++;
            LastInBank.Add(e.Data[0]);

            if (banks < 11)
            {

                readSocketConfig();
            }

            else
            {



                this._isOperationInProgress = false;

                for (int i = 0; i < LastInBank.Count; i++)
                {
                    ((BanksAndCellsConfig)this._currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];

                }

                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceivedFromSocket;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;




                ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(_currentReadingConfig);
                InvokeConfigRetrievingFinished(this, args);

            }


        }

        /// <summary>
        /// Returns at once when the socket already reports connected; otherwise it drops the old
        /// handlers and connection, then connects, and SocketConnected sends the first request.
        /// </summary>
        internal void Connect()
        {

            SearchObject.Initialize(_model);
            if (((SocketsManager)SearchObject.DataManager).IsConnected) return;
            Disconnect();
            this.SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            ((SocketsManager)SearchObject.DataManager).SocketConnected += SocketConnected;

            ((SocketsManager)SearchObject.DataManager).Connect(_basicInformation.IpAddress);
        }
        private void SocketConnected(object sender, EventArgs e)
        {
            if (isConfig)
            {
                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceivedFromSocket;
                readSocketConfig();
            }

        }

        internal void Disconnect()
        {
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceivedFromSocket;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;


            ((SocketsManager)SearchObject.DataManager).Disconnect();


            ((SocketsManager)SearchObject.DataManager).Clear();
            GC.Collect();
        }
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// When marked for abort, clears the flag and recurses once with Aborted. Otherwise all
        /// handlers are detached before raising the error, so no further
        /// replies drive either read chain.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            if (this._isMarkedForAbort == true)
            {
                this._isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.DataFrameReceived -= OnRetrieveContentCellsDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;

                SearchObject.DataManager.StopCommunication();
                this._isOperationInProgress = false;
                this.InvokeOperationError(this, new OperationErrorEventArgs(errorType));
                this._isMarkedForAbort = false;
            }
        }
    }
}
