/*
 * Drives two operations against an IRM1 meter over SearchObject.DataManager: a one-frame
 * configuration read, and a page-by-page read of cell or logger memory. Each operation attaches
 * handlers, starts communication and sends one request. Each reply handler then parses the reply,
 * updates shared fields such as _currentPageIndex and sends the next request, so only one request
 * is outstanding at a time. When the page index passes _lastAvailableBank, the collected records
 * are sorted by timestamp, named and reported. A communication error detaches every handler and
 * reports an OperationError instead, and _isOperationInProgress turns a second call during a run
 * into a no-op.
 */
namespace NorveLor.Meters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CommunicationHandlers.FetcherEventArgs;
    using CommunicationHandlers.MessageHandlers;
    using Structures;
    using Structures.Base;
    using NorveLor.Meters.IRM.IRM1;
    class IRM1 : Meter
    {
        /// <summary>
        /// Set when an operation starts. The config handler reports it, and the cells reply handler
        /// casts it to CellsConfig for its progress math.
        /// </summary>
        StructureConfig _currentReadingConfig;
        /// <summary>
        /// Set by AbortOperation and read before each logger page request and in
        /// RaiseCommunicationError; cleared when a page read finishes or an error is reported.
        /// </summary>
        bool _isMarkedForAbort;
        MemoryStructure _currentStructure;
        /// <summary>
        /// Next page to request; each reply handler advances it by one before asking for the next
        /// page.
        /// </summary>
        int _currentPageIndex;
        /// <summary>
        /// Last page to request, inclusive; a read ends as soon as _currentPageIndex exceeds it.
        /// </summary>
        int _lastAvailableBank;
        /// <summary>
        /// Parsed cell records keyed by meter timestamp; cleared at each ReadStructure and sorted
        /// by key before being copied into the structure.
        /// </summary>
        List<KeyValuePair<DateTime, ResultSet>> results = new List<KeyValuePair<DateTime, ResultSet>>();
        /// <summary>
        /// Same role as results, for logger pages.
        /// </summary>
        List<KeyValuePair<DateTime, ResultSet>> LoggerResults = new List<KeyValuePair<DateTime, ResultSet>>();

        public IRM1()
        {
            this._model = MeterModel.IRM1;
        }

        #region Retrieve Config
        /// <summary>
        /// Sends one 'U' request with page 65535 for either memory type, and the reply handler
        /// finishes the operation. A call made while another operation is running does nothing.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            if (!_isOperationInProgress)
            {
                _isOperationInProgress = true;

                // Handlers are attached before StartCommunication and Send so that the reply to
                // the frame sent below reaches OnRetrieveStructureConfigDataFrameReceived.
                SearchObject.Initialize(MeterModel.IRM1);
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += OnRetrieveStructureConfigDataFrameReceived;
                SearchObject.DataManager.StartCommunication();

                IRM1CommandBuilder commandBuilder = new IRM1CommandBuilder();
                if (structureType == MemoryStructure.MemoryType.CELLS)
                {
                    Program_Log.LogError("Read Config: Cells");
                    // Raise event for progress with 0%
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));

                    // Create configuration for the current read
                    _currentReadingConfig = new CellsConfig(MeterModel.IRM1);

                    DataFrame sendData = commandBuilder.ReadData(this._basicInformation.SerialNumber);
                    SearchObject.DataManager.Send(sendData);

                }
                else if (structureType == MemoryStructure.MemoryType.LOGGER)
                {
                    Program_Log.LogError("Read Config: Logger");
                    // A logger config is not filled from the reply; this LoggerConfig is reported
                    // just as constructed.
                    _currentReadingConfig = new LoggerConfig(MeterModel.IRM1);
                    DataFrame sendData = commandBuilder.ReadData(this._basicInformation.SerialNumber);
                    SearchObject.DataManager.Send(sendData);
                }
                else
                    throw new Exceptions.OperationIsNotSupportedException();
            }
        }

        /// <summary>
        /// Only sets a flag. A logger read stops before its next request, and an error reported
        /// after this is labelled Aborted rather than ConnectionLost.
        /// </summary>
        public override void AbortOperation()
        {

            _isMarkedForAbort = true;


        }

        void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            if (_currentReadingConfig is CellsConfig)
            {
                ((CellsConfig)_currentReadingConfig).Range.LastCellInBank = BitConverter.ToUInt16(new byte[] { e.Data[55], e.Data[56] }, 0);

            }


            // Handlers are detached and the busy flag cleared before the finished event, so a
            // listener can start the next operation from inside it.
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            ConfigRetrievedEventArgs evArgs = new ConfigRetrievedEventArgs(_currentReadingConfig);
            InvokeConfigRetrievingFinished(this, evArgs);
        }

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            NorveLor.Program_Log.LogInfo(OperationErrorEventArgs.OperationErrorType.ConnectionLost.ToString());
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Detaches all handlers first so that no further frame or error is handled after the
        /// failure is reported.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            // An abort requested earlier turns any error into Aborted, so the caller sees the run
            // as stopped on request.
            if (_isMarkedForAbort)
            {
                errorType = OperationErrorEventArgs.OperationErrorType.Aborted;
            }


            // Removing a handler that was never attached does nothing in C#, so all three frame
            // handlers can be removed whichever operation was running.
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnReadCellsStructureDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived -= OnLoggerStructureDataFrameReceived;

            // Blocks the calling thread for one second before communication is stopped.
            System.Threading.Thread.Sleep(1000);
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            // Cleared only after the event so that the next operation does not start out marked as
            // aborted.
            _isMarkedForAbort = false;
        }

        #endregion

        #region Read Structure

        /// <summary>
        /// Reads the memory range in config page by page. Progress and the finished event come from
        /// the reply handlers, not from this call, which returns after the first request is sent.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (!_isOperationInProgress)
            {
                Program_Log.LogError("Meter model:  " + _model.ToString());
                _isOperationInProgress = true;

                SearchObject.Initialize(MeterModel.IRM1);
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;

                SearchObject.DataManager.StartCommunication();
                _currentReadingConfig = config;
                // Both lists are cleared so that records from an earlier run are not reported
                // again.
                results.Clear();
                LoggerResults.Clear();

                if (config.MemoryType == MemoryStructure.MemoryType.CELLS)
                {
                    Program_Log.LogError("Read Data: Cells");
                    SearchObject.DataManager.DataFrameReceived += OnReadCellsStructureDataFrameReceived;
                    InvokeOperationProgress(this, new OperationProgressEventArgs(30));
                    _currentStructure = new CellsStructure((CellsConfig)config);
                    // Page 0 is never requested: a range that starts at 0 starts at 1.
                    _currentPageIndex = ((CellsConfig)config).Range.FirstCellInBank;
                    if (_currentPageIndex == 0)
                    {
                        _currentPageIndex = 1;
                    }
                    // Example: LastCellInBank 200 with ProtocolStartIndex 1 gives a last page of
                    // 200; with ProtocolStartIndex 3 it gives 202.
                    _lastAvailableBank = (int)Math.Ceiling((decimal)((CellsConfig)config).Range.LastCellInBank) + ((CellsConfig)config).ProtocolStartIndex - 1;


                    ReadNextCellsPage();


                }
                else if (config.MemoryType == MemoryStructure.MemoryType.LOGGER)
                {
                    Program_Log.LogError("Read Data: Logger");
                    SearchObject.DataManager.DataFrameReceived += OnLoggerStructureDataFrameReceived;


                    // ReadFrom and ReadTo are rounded up to whole page numbers; for ReadFrom 1 and
                    // ReadTo 50, pages 1 to 50 are requested.
                    _currentPageIndex = (int)Math.Ceiling((decimal)((LoggerConfig)config).ReadFrom);
                    if (_currentPageIndex == 0)
                    {
                        _currentPageIndex = 1;
                    }
                    _lastAvailableBank = (int)Math.Ceiling((decimal)((LoggerConfig)config).ReadTo);


                    _currentStructure = new LoggerStructure((LoggerConfig)config);
                    ReadNextLoggerPage();

                }
                else
                    throw new Exceptions.OperationIsNotSupportedException();



            }
        }
        /// <summary>
        /// Sends the 'J' request for _currentPageIndex, or, once past _lastAvailableBank, ends the
        /// run and reports the logger structure. If the abort flag is set, the run ends here with
        /// an Aborted error instead.
        /// </summary>
        private void ReadNextLoggerPage()
        {
            IRM1CommandBuilder commandBuilder = new IRM1CommandBuilder();
            if (_isMarkedForAbort)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            if (_currentPageIndex <= _lastAvailableBank)
            {
                DataFrame frame = commandBuilder.ReadFlashPageLogger(_basicInformation.SerialNumber, _currentPageIndex);
                NorveLor.Program_Log.LogInfo("Sending 'J' frame : " + _currentPageIndex);
                SearchObject.DataManager.Send(frame);
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.DataFrameReceived -= OnLoggerStructureDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                _isMarkedForAbort = false;
                _isOperationInProgress = false;

                // Records are sorted by the meter timestamp before they are copied in, so the
                // finished set is in time order whatever order the pages came back in. A record
                // that failed to parse is not stored.
                LoggerResults.Sort((x, y) => x.Key.CompareTo(y.Key));
                foreach (var pair in LoggerResults)
                {

                    ((LoggerStructure)_currentStructure).Structure.Add(pair.Value);
                }
                // Each result's display Name is looked up from the text of its Identificator.
                MetersXmlHandler xmlConfig = new MetersXmlHandler("header");
                for (int i = 0; i < ((LoggerStructure)_currentStructure).Structure.Count; i++)
                {
                    for (int j = 0; j < ((LoggerStructure)_currentStructure).Structure[i].Results.Count; j++)
                    {
                        ((LoggerStructure)_currentStructure).Structure[i].Results[j].Name = xmlConfig.GetHeaderName(((LoggerStructure)_currentStructure).Structure[i].Results[j].Identificator.ToString());
                    }
                }

                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));

            }
        }

        /// <summary>
        /// Handles one logger reply: it parses the reply, keeps a parsed record, advances the page,
        /// reports progress and requests the next page.
        /// </summary>
        void OnLoggerStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            NorveLor.Program_Log.LogInfo("Recived Data " + string.Join(",", e.Data));
            
            IRM1Parser parser = new IRM1Parser();
            var parsedData = parser.ParseData(e.Data);

            int parsedProgress;
            // Results[1] is the recording number in the parser's fixed order. A value of -1 ends
            // the read at once: the index moves past the last page so ReadNextLoggerPage finishes,
            // and that record is not stored. A 59-byte reply has an empty recording number, so it
            // fails TryParse and is handled as a normal page.
            if (parsedData.Value != null && int.TryParse(parsedData.Value.Results[1].Value, out int recordingNumber) && recordingNumber == -1)
            {
                parsedProgress = 100;
                _currentPageIndex = _lastAvailableBank + 1;
                InvokeOperationProgress(this, new OperationProgressEventArgs(parsedProgress));
                ReadNextLoggerPage();
                return;
            }

            if (parsedData.Value != null)
                LoggerResults.Add(parsedData);
            _currentPageIndex++;

            // Guards the division below when the range ends at 0.
            if (_lastAvailableBank == 0)
            {
                parsedProgress = 100;
            }
            else
            {
                // Example: with ReadTo 50, the reply to page 10 moves the index to 11, giving
                // 11/50 = 22%; Math.Min caps the last step, 51/50, at 100.
                parsedProgress = Math.Min((int)((_currentPageIndex / (double)_lastAvailableBank) * 100), 100);
            }
            InvokeOperationProgress(this, new OperationProgressEventArgs(parsedProgress));
            ReadNextLoggerPage();

        }

        /// <summary>
        /// Cells counterpart of ReadNextLoggerPage, sending 'U' requests and waiting 50 ms before
        /// each send.
        /// </summary>
        private void ReadNextCellsPage()
        {
            IRM1CommandBuilder commandBuilder = new IRM1CommandBuilder();
            if (_currentPageIndex <= _lastAvailableBank)
            {
                // Page numbers must stay within 0..32767: the Int16 cast wraps larger values to
                // negative, and the builder's Convert.ToUInt16 then throws OverflowException.
                DataFrame frame = commandBuilder.ReadFlashPageCell(_basicInformation.SerialNumber, (Int16)_currentPageIndex);
                NorveLor.Program_Log.LogInfo("Sending 'U' frame : " + _currentPageIndex);
                System.Threading.Thread.Sleep(50);
                SearchObject.DataManager.Send(frame);
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                SearchObject.DataManager.DataFrameReceived -= OnReadCellsStructureDataFrameReceived;
                SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                _isMarkedForAbort = false;
                _isOperationInProgress = false;

                // Sorting by meter timestamp puts the cells in time order whatever order the pages
                // came in. List.Sort is unstable, so records with equal timestamps may end up in
                // any order.
                results.Sort((x, y) => x.Key.CompareTo(y.Key));
                foreach (var pair in results)
                {

                    ((CellsStructure)_currentStructure).Structure.Add(pair.Value);
                }
                MetersXmlHandler xmlConfig = new MetersXmlHandler("header");
                for (int i = 0; i < ((CellsStructure)_currentStructure).Structure.Count; i++)
                {
                    for (int j = 0; j < ((CellsStructure)_currentStructure).Structure[i].Results.Count; j++)
                    {
                        ((CellsStructure)_currentStructure).Structure[i].Results[j].Name = xmlConfig.GetHeaderName(((CellsStructure)_currentStructure).Structure[i].Results[j].Identificator.ToString());
                    }
                }

                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));

            }
        }

        /// <summary>
        /// Handles one cell reply in the same steps as the logger handler, without the end-of-log
        /// check.
        /// </summary>
        void OnReadCellsStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            NorveLor.Program_Log.LogInfo("Recived Data " + string.Join(",", e.Data));
            IRM1Parser irm1Parser = new IRM1Parser();
            // A failed parse becomes an empty pair with a null ResultSet and is not stored.
            var parsedCell = irm1Parser.ParseData(e.Data);
            if (parsedCell.Value != null)
                results.Add(parsedCell);

            _currentPageIndex++;
            // Example: with ProtocolStartIndex 1 and last page 200, the reply to page 1 gives
            // (2-1)/(200-1), about 0.5%, shown as 0; the reply to page 200 gives 200/199, capped
            // at 100.
            double npCurrentStep = _currentPageIndex - ((CellsConfig)_currentReadingConfig).ProtocolStartIndex;
            double dbOperationRange = _lastAvailableBank - ((CellsConfig)_currentReadingConfig).ProtocolStartIndex;
            int parsedProgress;
            if (dbOperationRange == 0)
            {
                parsedProgress = 100;
            }
            else
            {
                parsedProgress = Math.Min((int)((npCurrentStep / dbOperationRange) * 100), 100);
            }
            InvokeOperationProgress(this, new OperationProgressEventArgs(parsedProgress));
            ReadNextCellsPage();


        }

        #endregion

    }
}
