/*
 * Drives one meter over the socket connection held by the shared SocketsManager in
 * SearchObject.DataManager, exchanging named command frames through a PATDataBuilder. Each public
 * operation calls Connect before it sends a frame. Connect reuses a live session, or else tears it
 * down, rewires every event handler to a new builder and blocks until the meter replies or 10
 * seconds pass. Replies arrive in OnIncomingTransferFinished, which dispatches on the command
 * name, updates the shared fields (_isConnected, _currentStructure, _currentStructureConfig) and
 * releases the wait handles that blocking callers wait on. Results and failures reach callers only
 * through the base Meter's Invoke* events, and most terminal replies also disconnect the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using NorveLor.CommunicationHandlers.Sockets;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Structures;
using SocketXmlServices;
using Renci.SshNet;
using NorveLor.Structures.Base;
using NorveLor.Meters.Exceptions;

namespace NorveLor.Meters
{
    /// <summary>
    /// Meter implementation for the PAT815 model; all work is request/reply over frames, so most
    /// public methods return before the outcome is known.
    /// </summary>
    internal class PAT815 : Meter
    {
        /// <summary>
        /// Replaced on every fresh connection in Connect; ClearEventHandlers detaches the old
        /// builder's handlers before it is replaced.
        /// </summary>
        internal PATDataBuilder _dataBuilder;
        /// <summary>
        /// Set by a CONNECTED or PININVALID reply; Connect waits on it for up to 10 s and resets it
        /// afterwards.
        /// </summary>
        internal ManualResetEvent _connectedManualResetEvent;

        /// <summary>
        /// Filled by a DATABASEINFO reply, or set to null if that reply cannot be parsed; once it
        /// is non-null, SendStructure stops requesting DATABASEINFO.
        /// </summary>
        internal FilesConfig _currentStructureConfig;
        /// <summary>
        /// The structure being read or sent; the FILENOTFOUND reply uploads its path and the FILE
        /// reply overwrites its path with the received file's name.
        /// </summary>
        internal FilesStructure _currentStructure;

        /// <summary>
        /// Released by a DATABASEINFO reply; SendStructure resets it at the start and waits on it
        /// for up to 3 s.
        /// </summary>
        internal System.Threading.ManualResetEvent _structureSendingResetEvent = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// True only after a CONNECTED reply, not when the socket merely opens; cleared on socket
        /// disconnect, PININVALID and communication errors.
        /// </summary>
        internal bool _isConnected;

        System.Threading.Timer _timoutTimer;


        /// <summary>
        /// Released by a DATABASEINFO reply; RetrieveStructureConfig resets it before sending and
        /// again after waiting.
        /// </summary>
        internal ManualResetEvent _operationSuccessfulManualResetEvent;

        public void RefreshTimeout()
        {
        }

        public void Timeout(int miliseconds)
        {
        }


        public PAT815()
        {
            _model = MeterModel.PAT815;
            _connectedManualResetEvent = new ManualResetEvent(false);

            _operationSuccessfulManualResetEvent = new System.Threading.ManualResetEvent(false);
        }

        /// <summary>
        /// Acts only when a builder exists; the pending send is aborted before the builder is
        /// disposed.
        /// </summary>
        public override void AbortOperation()
        {
            if (_dataBuilder != null)
            {
                _dataBuilder.AbortSending();
                _dataBuilder.Dispose();
            }
        }

        internal void Connect()
        {
            bool connect = true;
            // The session is reused only when the meter has answered CONNECTED and the manager
            // also reports its socket open; if either is false, a full reconnect follows.
            if (_isConnected && ((SocketsManager)SearchObject.DataManager).IsConnected)
            {
                connect = false;
            }
            
            if (connect)
            {
                // Closes any old socket and disposes the old builder before a new one is made.
                Disconnect();

                Thread.Sleep(500);

                // Runs while _dataBuilder still points at the old builder, so its handlers are
                // removed; detaching the manager handlers keeps the subscriptions below from
                // stacking, since a twice-subscribed handler would run twice per event.
                ClearEventHandlers();

                if (_dataBuilder != null)
                {
                    _dataBuilder.Dispose();
                }

                // The new builder wraps the same shared manager that the handlers below subscribe
                // to.
                _dataBuilder = new PATDataBuilder((SocketsManager)SearchObject.DataManager);
                ((SocketsManager)SearchObject.DataManager).CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
                ((SocketsManager)SearchObject.DataManager).SocketConnected += new EventHandler(OnSocketConnected);
                ((SocketsManager)SearchObject.DataManager).SocketDisconnected += new EventHandler(OnSocketDisconnected);

                // All builder events are routed here; OnIncomingTransferFinished is the reply
                // dispatcher.
                _dataBuilder.IncomingTransferStarted += new EventHandler<StreamTransferStartedEventArgs>(OnIncomingTransferStarted);
                _dataBuilder.IncomingTransferProgressUpdate += new EventHandler<TransferProgressEventArgs>(OnIncomingTransferProgressUpdate);
                _dataBuilder.IncomingTransferFinished += new EventHandler<StreamTransferFinishedEventArgs>(OnIncomingTransferFinished);

                _dataBuilder.OutgoingTransferStarted += new EventHandler<StreamTransferStartedEventArgs>(OnOutgoingTransferStarted);
                _dataBuilder.OutgoingTransferProgressUpdate += new EventHandler<TransferProgressEventArgs>(OnOutgoingTransferProgressUpdate);
                _dataBuilder.OutgoingTransferFinished += new EventHandler<StreamTransferFinishedEventArgs>(OnOutgoingTransferFinished);

                _dataBuilder.TransferError += new EventHandler<FetcherCommunicationErrorEventArgs>(OnTransferError);




                ((SocketsManager)SearchObject.DataManager).Connect(_basicInformation.IpAddress);
                // Returns once CONNECTED or PININVALID arrives, or after 10 s; a timeout raises
                // ConnectionLost but does not throw, so callers that need a session check
                // _isConnected afterwards, as SendStructure does.
                if (!_isConnected)
                {
                    if (!_connectedManualResetEvent.WaitOne(10000))
                    {
                        InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
                    }
                    // Reset so that the next reconnect waits for a fresh reply rather than a stale
                    // signal.
                    _connectedManualResetEvent.Reset();
                }
            }
        }

        /// <summary>
        /// An abort is reported as Aborted; every other transfer failure is reported as
        /// TransferError.
        /// </summary>
        private void OnTransferError(object sender, FetcherCommunicationErrorEventArgs e)
        {
            if (e.ErrorType == FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.OperationAborted)
            {
                InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.Aborted));
                return;
            }
            
            InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.TransferError));
        }

        public override string InterfaceDescription
        {
            get 
            {
                // Yields the serial number and then the IP address in parentheses, after the
                // literal "SN:".
                return "SN:" + _basicInformation.SerialNumber + " (" + _basicInformation.IpAddress + ")";
            }
        }

        /// <summary>
        /// The bytes travel hex-encoded; any answer arrives as an INTERNALDATA reply.
        /// </summary>
        public override void SendInternalData(byte[] data)
        {
            Connect();
            PAT815CommandBuilder commandBuilder = new PAT815CommandBuilder();
            _dataBuilder.Send("INTERNALDATA", commandBuilder.CreateInternalDataFrameParameters(data));
        }

        private void OnSocketDisconnected(object sender, EventArgs e)
        {
            _isConnected = false;
        }
       
        /// <summary>
        /// After the socket opens, waits one second and then sends VERIFY with the stored pin; the
        /// CONNECTED or PININVALID answer releases Connect's wait.
        /// </summary>
        private void OnSocketConnected(object sender, EventArgs e)
        {
            PAT815CommandBuilder commandBuilder = new PAT815CommandBuilder();
            System.Threading.Thread.Sleep(1000);
            _dataBuilder.Send("VERIFY", commandBuilder.CreateVerifyFrameResponseParameters(_basicInformation.PinCode));
        }

        
        /// <summary>
        /// Only the completion of a file frame counts; finished command frames are ignored. A
        /// finished upload closes the session and reports success.
        /// </summary>
        private void OnOutgoingTransferFinished(object sender, StreamTransferFinishedEventArgs e)
        {
                if (e.FrameType == StreamTransferFinishedEventArgs.SocketFrameType.FileFrame)
                {
                    Disconnect();
                    InvokeSendingStructureFinished(this, new EventArgs());
                }
        }

        /// <summary>
        /// Outgoing and incoming progress share one operation-progress event.
        /// </summary>
        private void OnOutgoingTransferProgressUpdate(object sender, TransferProgressEventArgs e)
        {
            InvokeOperationProgress(this, new OperationProgressEventArgs(e.ProgressValue));
        }

        private void OnOutgoingTransferStarted(object sender, StreamTransferStartedEventArgs e)
        {
           
        }

        public virtual void OnIncomingTransferFinished(object sender, StreamTransferFinishedEventArgs e)
        {
            // The stream is closed right after parsing; only the parser's Command and Parameters
            // are used from here on.
            XmlParser parser = new XmlParser(e.Stream);
            e.Stream.Close();
            PAT815Parser commandParser = new PAT815Parser();
            PAT815CommandBuilder builder = new PAT815CommandBuilder();

            CommunicationLogger.LogInfo("Command received: " + parser.Command);
            // An unrecognised command is only logged and otherwise ignored.
            switch (parser.Command)
            {
                case "CONNECTED":
                    // The flag is set before the handle, so Connect sees true once its wait ends.
                    _isConnected = true;
                    _connectedManualResetEvent.Set();
                    break;

                // The upload stops here and the meter's refusal is reported as FileAlreadyExists.
                case "FILEEXISTS":
                    Disconnect();
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.FileAlreadyExists));
                    break;

                // FILEMISSING ends the send as a success, just like FILEDELETED below.
                case "FILEMISSING":
                    Disconnect();
                    InvokeSendingStructureFinished(this, new EventArgs());
                    break;

                case "FILEDELETED":
                    Disconnect();
                    InvokeSendingStructureFinished(this, new EventArgs());
                    break;

                case "NOTENOUGHSPACE":
                    Disconnect();
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NotEnoughSpace));
                    break;

                // The meter supplies the destination in its fileDestinition parameter; the local
                // file from _currentStructure is then uploaded as a FILE frame, whose completion
                // OnOutgoingTransferFinished handles.
                case "FILENOTFOUND":
                    try
                    {
                        Thread.Sleep(300);
                        string pendingFilePath = _currentStructure.FileInformation.Path;
                        _dataBuilder.SendFile("FILE",builder.CreateFileFrameParameters(pendingFilePath, parser.Parameters["fileDestinition"]), pendingFilePath);
                        CommunicationLogger.LogInfo("Sending File from: " + pendingFilePath + "\n\t to: " + parser.Parameters["fileDestinition"].ToString());
                    }
                    catch (Exception ex)
                    {
                        // A failure here is logged and reported as a transfer error, so the
                        // caller gets a completion event for this upload.
                        CommunicationLogger.LogInfo("Exception occured: " + ex.Message + " " + ex.StackTrace);
                        Disconnect();
                        InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.TransferError));
                    }
                    break;

                case "FILE":
                    // A received file replaces the structure's path with the received file's name;
                    // reading-finished is raised even when either of them is null.
                    if (_currentStructure != null && e.File != null)
                    {
                        _currentStructure.FileInformation.Path = e.File.Name;
                    }
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    break;

                case "DATABASEINFO":
                    CommunicationLogger.LogInfo("Executing DATABASEINFO command");
                    // Null when the XML cannot be deserialized; an empty config when the xmlData
                    // parameter is absent.
                    _currentStructureConfig = commandParser.ParseDatabaseInfoStructureConfigFrame(parser.Parameters);
                    // Both waits are released even when parsing failed. SendStructure then stops
                    // if it needs the config, and RetrieveStructureConfig does not retry.
                    _structureSendingResetEvent.Set();

                    
                    _operationSuccessfulManualResetEvent.Set();
                    if (_currentStructureConfig == null)
                    {
                        CommunicationLogger.LogInfo("Invoking Operation Error: _currentStructureConfig == null");
                        InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.Unknown_Format));
                        break;
                    }

                    CommunicationLogger.LogInfo("Invoking Config Retrieving finished");
                    InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(_currentStructureConfig));
                    break;

                // Reported as FileNotFound after the session is closed.
                case "REQUESTEDFILENOTFOUND":
                    Disconnect();
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.FileNotFound));
                    break;

                case "PININVALID":
                    // Releases Connect's wait with _isConnected still false, so Connect raises no
                    // timeout error and the pin error is reported instead.
                    _isConnected = false;
                    _connectedManualResetEvent.Set();
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.PinInvalid));
                    break;

                case "VERIFYREQUEST":
                    // A verification request is answered with the same stored pin at any point in
                    // the session.
                    _dataBuilder.Send("VERIFY", builder.CreateVerifyFrameResponseParameters(_basicInformation.PinCode));
                    break;

                case "INTERNALDATA":
                    // Null when the reply carries no data parameter, in which case no event is
                    // raised.
                    byte[] parsedData = commandParser.ParseInternalDataResponse(parser.Parameters);
                    if (parsedData != null)
                    {
                        InvokeInternalDataReceived(this, new InternalDataEventArgs(parsedData));
                    }
                    break;
            }
        }

        private void OnIncomingTransferProgressUpdate(object sender, TransferProgressEventArgs e)
        {
            InvokeOperationProgress(this, new OperationProgressEventArgs(e.ProgressValue));
        }

        private void OnIncomingTransferStarted(object sender, StreamTransferStartedEventArgs e)
        {

        }

        /// <summary>
        /// Every error from the manager is treated as a lost connection.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            _isConnected = false;
            Disconnect();

            InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
        }

        /// <summary>
        /// Closes the socket, disposes the builder and then clears the manager, in that order;
        /// _isConnected is not changed here but by SocketDisconnected or later replies.
        /// </summary>
        internal void Disconnect()
        {



            ((SocketsManager)SearchObject.DataManager).Disconnect();


            if (_dataBuilder != null)
            {

                _dataBuilder.Dispose();
            }


            ((SocketsManager)SearchObject.DataManager).Clear();

            GC.Collect();
        }

        /// <summary>
        /// Removal with new delegate instances matches the existing subscriptions, because delegate
        /// equality compares target and method; removing a handler that was never added does
        /// nothing, so the first Connect needs no special case.
        /// </summary>
        private void ClearEventHandlers()
        {
            ((SocketsManager)SearchObject.DataManager).CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            ((SocketsManager)SearchObject.DataManager).SocketConnected -= new EventHandler(OnSocketConnected);
            ((SocketsManager)SearchObject.DataManager).SocketDisconnected -= new EventHandler(OnSocketDisconnected);

            if (_dataBuilder != null)
            {
                _dataBuilder.IncomingTransferStarted -= new EventHandler<StreamTransferStartedEventArgs>(OnIncomingTransferStarted);
                _dataBuilder.IncomingTransferProgressUpdate -= new EventHandler<TransferProgressEventArgs>(OnIncomingTransferProgressUpdate);
                _dataBuilder.IncomingTransferFinished -= new EventHandler<StreamTransferFinishedEventArgs>(OnIncomingTransferFinished);

                _dataBuilder.OutgoingTransferStarted -= new EventHandler<StreamTransferStartedEventArgs>(OnOutgoingTransferStarted);
                _dataBuilder.OutgoingTransferProgressUpdate -= new EventHandler<TransferProgressEventArgs>(OnOutgoingTransferProgressUpdate);
                _dataBuilder.OutgoingTransferFinished -= new EventHandler<StreamTransferFinishedEventArgs>(OnOutgoingTransferFinished);

                _dataBuilder.TransferError -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnTransferError);
            }

        }

        /// <summary>
        /// Only file memory with a selected file is accepted, and both checks throw before any
        /// connection is made; the file itself arrives later as a FILE reply.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
           

            if (config.MemoryType != MemoryStructure.MemoryType.Files)
            {
                throw new OperationIsNotSupportedException();
            }
            if (((FilesConfig)config).SelectedFile == null)
            {
                throw new OperationParametersErrorException();
            }

            Connect();


            // The new structure holds only the requested type until the FILE reply fills in its
            // path.
            _currentStructure = new FilesStructure();
            _currentStructure.FileInformation.Type = ((FilesConfig)config).SelectedFile.Type;
            PAT815CommandBuilder commandBuilder = new PAT815CommandBuilder();


            string filePath = ((FilesConfig)config).SelectedFile.Path;
            string fileDestinition = ((FilesConfig)config).SelectedFileDestinition;
            
            
            _dataBuilder.Send("FILEREQUEST", commandBuilder.CreateFileRequestFrameParameters(filePath, fileDestinition));
        }

        public override void SendStructure(MemoryStructure structure)
        {

            // Reset before anything else, so a signal left over from an earlier DATABASEINFO
            // cannot release the wait below.
            _structureSendingResetEvent.Reset();


            if (structure.StructureType != MemoryStructure.MemoryType.Files)
            {
                throw new OperationParametersErrorException();
            }

            Connect();

            // Returns silently; the connection timeout or pin error has already been raised.
            if (!_isConnected)
            {
                return;
            }
            _currentStructure = (FilesStructure)structure;

            // The config is requested once and then cached for later sends.
            if (_currentStructureConfig == null)
            {
                _dataBuilder.Send("DATABASEINFO", new Dictionary<string, string>());
                if (!_structureSendingResetEvent.WaitOne(3000))
                {
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.TransferError));
                    return;
                }
            }
            string destinitionPath = _currentStructure.Destinition;
            // With no explicit destination, the first AvailableFiles entry of the file's type
            // supplies one, and Default falls back to ClientsDirectory; for Default the local file
            // name is then appended without a separator, so a directory path of "/c/" and a local
            // file "x.xml" give "/c/x.xml".
            if (string.IsNullOrEmpty(destinitionPath))
            {
                FileParameters.FileType destinitionType = _currentStructure.FileInformation.Type;
                if (destinitionType == FileParameters.FileType.Default)
                {
                    destinitionType = FileParameters.FileType.ClientsDirectory;
                }


                // The config can still be null after a parse failure, which the dispatcher already
                // reported as Unknown_Format.
                if (_currentStructureConfig == null)
                {
                    return;
                }
                foreach (FileParameters availableFile in _currentStructureConfig.AvailableFiles)
                {
                    if (availableFile.Type == destinitionType)
                    {
                        destinitionPath = availableFile.Path;
                        break;
                    }
                }
                if (_currentStructure.FileInformation.Type == FileParameters.FileType.Default)
                {
                    FileInfo info = new FileInfo(_currentStructure.FileInformation.Path);
                    destinitionPath = destinitionPath + info.Name;
                }
            }

            string localFilePath = _currentStructure.FileInformation.Path;
            PAT815CommandBuilder commandBuilder = new PAT815CommandBuilder();

            // Delete sends FILEDELETE. Overwrite uploads at once. Otherwise FILEINFO announces the
            // size, and a FILENOTFOUND reply later starts the upload of this same file.
            if (_currentStructure.Delete)
            {
                _dataBuilder.Send("FILEDELETE", commandBuilder.CreateFileFrameParameters(localFilePath, destinitionPath));
            }
            else
            {
                if (_currentStructure.Overwrite)
                {
                    _dataBuilder.SendFile("FILE", commandBuilder.CreateFileFrameParameters(localFilePath, destinitionPath), localFilePath);
                }
                else
                {
                    // FileInfo.Length throws if the local file does not exist.
                    FileInfo fileInfo = new FileInfo(localFilePath);
                    _dataBuilder.Send("FILEINFO", commandBuilder.CreateFileInfoFrameParameters(localFilePath, destinitionPath, fileInfo.Length));
                }
            }
        }

        /// <summary>
        /// The parsed config is delivered through the ConfigRetrievingFinished event and not
        /// returned.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            if (structureType != MemoryStructure.MemoryType.Files)
            {
                throw new OperationIsNotSupportedException();
            }

            Connect();


            


            _operationSuccessfulManualResetEvent.Reset();
            _dataBuilder.Send("DATABASEINFO", new Dictionary<string, string>());
            // After 5 s without a reply, the session is rebuilt and the request is sent once more,
            // without waiting again.
            if (!_operationSuccessfulManualResetEvent.WaitOne(5000))
            {
                CommunicationLogger.LogInfo("Retransmitting DATABASEINFO frame");
                Disconnect();
                System.Threading.Thread.Sleep(1000);
                Connect();
                _dataBuilder.Send("DATABASEINFO", new Dictionary<string, string>());
                
            }
            // Cleared so that a late reply does not leave the handle signalled.
            _operationSuccessfulManualResetEvent.Reset();
        }

        public override void CloseCommunication()
        {
            base.CloseCommunication();
            // After the base class closes, any builder transfer is aborted and disposed.
            AbortOperation();
        }
    }
}
