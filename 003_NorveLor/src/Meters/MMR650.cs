/*
 * Drives file exchange with an MMR650 meter on top of the PAT815 connection logic: turning a file
 * list reply into a config, downloading one file and uploading or deleting one. Requests go out
 * through _dataBuilder with parameters from MMR650CommandBuilder. Every reply arrives at
 * OnIncomingTransferFinished, which dispatches on the reply's command name and either advances the
 * exchange or ends it with Disconnect and an error or finished event. ReadStructure and
 * SendStructure store the file being moved in _currentStructure, which the reply handler later
 * reads, so a transfer has to be started through them before its replies arrive. Connection state
 * is shared with the base class through _isConnected and the reset events.
 */
using System;



using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Meters.Exceptions;
using NorveLor.Meters.MMR.MMR10A;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System.IO;
using SocketXmlServices;
using MMRXmlParser = SocketXmlServices.MMRXmlParser;


namespace NorveLor.Meters
{
    /// <summary>
    /// Communication handler for the MMR650 meter.
    /// </summary>
    internal class MMR650:PAT815
    {
        /// <summary>
        /// Sets the model and the PIN sent back in answer to VERIFYREQUEST.
        /// </summary>
        public MMR650()
        {
            _model = MeterModel.MMR650;
            _basicInformation.PinCode = "123";
        }
       
        /// <summary>
        /// Executed when transfer from meter is finished
        /// </summary>
        /// <param name="sender">object that sent this event</param>
        /// <param name="e"><see cref="StreamTransferFinishedEventArgs"/></param>
        public override void OnIncomingTransferFinished(object sender, StreamTransferFinishedEventArgs e)
        {
            // The stream is closed as soon as the parser is built; everything below reads only the
            // parser's fields, e.File and the handler's own state.
            MMRXmlParser parser = new MMRXmlParser(e.Stream);
            e.Stream.Close();
            MMR650Parser MmkParser = new MMR650Parser();
         
            PAT815CommandBuilder pat815CommandBuilder = new PAT815CommandBuilder();
            CommunicationLogger.LogInfo("Command received: " + parser.Command);
            switch (parser.Command)
            {
                // CONNECTED and PININVALID both signal _connectedManualResetEvent, so a thread
                // waiting for the connection is released either way and has to check _isConnected
                // afterwards, as SendStructure does.
                case "CONNECTED":
                    _isConnected = true;
                    _connectedManualResetEvent.Set();
                    break;
                // These replies end an upload or delete after disconnecting: an existing file or
                // lack of space is reported as an error, while a missing or deleted file counts as
                // a finished send.
                case "FILEEXISTS":
                    Disconnect();
                    InvokeOperationError(this,
   new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.FileAlreadyExists));
         
               
                    break;
                case "FILEMISSING":
                    Disconnect();
                    InvokeSendingStructureFinished(this, EventArgs.Empty);
                    break;
                case "FILEDELETED":
                    Disconnect();
                    InvokeSendingStructureFinished(this, EventArgs.Empty);
                    break;
                case "NOTENOUGHSPACE":
                    Disconnect();
                    InvokeOperationError(this,
                  new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NotEnoughSpace));
                    break;
                // Answer to FILESENDASK. YES uploads the file as one FILEDATA message with part
                // index and count "0" and empty FileData, the path being passed to SendMmrFile
                // separately; the type mapping matches SendStructure, with unknown types sent as
                // "Settings". Any unrecognized answer becomes a transfer error.
                case "FILESENDASK_RESPONSE":
                    switch (parser.Response)
                    {
                        case "YES":
                            MMR650CommandBuilder mmr650CommandBuilder = new MMR650CommandBuilder();
                            var fileName = Path.GetFileName(_currentStructure.FileInformation.Path);
                            string fileType = "";
                            switch (_currentStructure.FileInformation.Type)
                            {
                                case FileParameters.FileType.Client:
                                    fileType = "Client";
                                    break;
                                case FileParameters.FileType.Settings:
                                    fileType = "Settings";
                                    break;
                                default:
                                    fileType = "Settings";
                                    break;
                            }
                            string desc = "";
                            if (_currentStructure.FileInformation.Description != null)
                                desc = _currentStructure.FileInformation.Description;
                            _dataBuilder.SendMmrFile("FILEDATA",
                                mmr650CommandBuilder.CreateFileSendParameters(fileType,"0", "0", desc, fileName, "",_currentStructure.Delete),
                                _currentStructure.FileInformation.Path);
                            break;
                        case "ERROR:LowDiskSpace":
                            Disconnect();
                            InvokeOperationError(this,
                  new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NotEnoughSpace));
                     
                            break;
                        case "ERROR:ClientExists":
                            Disconnect();
                            InvokeOperationError(this,
                  new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.FileAlreadyExists));
                          
                            break;
                        default:
                            Disconnect();
                            InvokeOperationError(this,
                   new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.TransferError));
                            
                            break;
                    }
                    break;
                case "FILE":
                    // FILE finishes a download, taking the path from the received file when both
                    // it and _currentStructure exist; the finished event is raised even when they
                    // do not.
                    if (_currentStructure != null && e.File != null)
                    {
                        _currentStructure.FileInformation.Path = e.File.Name;
                    }
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));

                    break;
                case "DATABASEINFO":
                    CommunicationLogger.LogInfo("Executing DATABASEINFO command");
                    // Both events are set before the parsed config is checked, so waiters are
                    // released even when parsing failed and an Unknown_Format error follows.
                    _currentStructureConfig = MmkParser.ParseDatabaseInfoStructureConfigFrame(parser.Parameters);
                    _structureSendingResetEvent.Set();
                    _operationSuccessfulManualResetEvent.Set();
                  
                    if (_currentStructureConfig == null)
                    {
                        CommunicationLogger.LogInfo("Invoking Operation Error: _currentStructureConfig == null");
                        InvokeOperationError(this,
                   new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.Unknown_Format));
                    }
                    else
                    {
                        CommunicationLogger.LogInfo("Invoking Config Retrieving finished");
                        InvokeConfigRetrievingFinished(this,
                    new ConfigRetrievedEventArgs(_currentStructureConfig));
                    }

                    break;
                case "REQUESTEDFILENOTFOUND":
                    Disconnect();
                    InvokeOperationError(this,
             new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.FileNotFound));
                
                    break;
                case "PININVALID":
                    _isConnected = false;
                    _connectedManualResetEvent.Set();
                    InvokeOperationError(this,
                     new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.PinInvalid));
                    break;
                case "VERIFYREQUEST":
                    _dataBuilder.Send("VERIFY",pat815CommandBuilder.CreateVerifyFrameResponseParameters(_basicInformation.PinCode));
                    break;
                case "FILEDATA":
                    // Until IndexPart equals IndexCount the percent is IndexPart / IndexCount *
                    // 100 rounded by Convert.ToInt32, e.g. part 3 of 8 gives 37.5, which rounds to
                    // 38. Equal indices report 100, set the path to FileDestination and finish
                    // reading.
                    if (parser.IndexPart == parser.IndexCount)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(100));
                        _currentStructure.FileInformation.Path = parser.FileDestination;
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                  
                    }
                    else
                    {
                        InvokeOperationProgress(this,
                       new OperationProgressEventArgs(Convert.ToInt32(
                           Convert.ToDouble(parser.IndexPart) / Convert.ToDouble(parser.IndexCount) * 100.0)));

                    }
                    break;
                // FILENOTFOUND and INTERNALDATA are ignored without disconnecting, unlike unknown
                // commands, which end the session as a lost connection.
                case "FILENOTFOUND":
                    break;
                case "INTERNALDATA":
                    break;
                default:
                    Disconnect();
                    InvokeOperationError(this,
                   new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
                
                    break;
            }
        }
       
        /// <summary>
        /// Only a Files config with a selected file is accepted; otherwise it throws before
        /// connecting. A new FilesStructure is kept for the reply handler. A file type other than
        /// Client or Settings is sent as an empty string here, unlike in SendStructure. The
        /// destination joins the configured destination and the file's path by plain string
        /// concatenation, adding no separator.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (config.MemoryType != MemoryStructure.MemoryType.Files)
                throw new OperationIsNotSupportedException();
            if (((FilesConfig)config).SelectedFile == null)
                throw new OperationParametersErrorException();

            Connect();
            InvokeOperationProgress(this, new OperationProgressEventArgs(0));
            _currentStructure = new FilesStructure();
            _currentStructure.FileInformation.Type = ((FilesConfig)config).SelectedFile.Type;
            var builder = new MMR650CommandBuilder();

            string fileName = ((FilesConfig)config).SelectedFile.Path;
            string fileType = "";
            switch (((FilesConfig)config).SelectedFile.Type)
            {
                case FileParameters.FileType.Client:
                    fileType = "Client";
                    break;
                case FileParameters.FileType.Settings:
                    fileType = "Settings";
                    break;
            }
            string fileDestination = ((FilesConfig)config).SelectedFileDestinition + ((FilesConfig)config).SelectedFile.Path;
            _dataBuilder.Send("FILEREQUEST",
            builder.CreateFileRequestFrameParameters(
                    fileType,
                    fileName,
                        fileDestination));
        }

        /// <summary>
        /// The sending event is reset first so only a later Set signals it. A non-Files structure
        /// throws, and a failed connection returns without sending or raising any event.
        /// </summary>
        public override void SendStructure(MemoryStructure structure)
        {
            _structureSendingResetEvent.Reset();
            if (structure.StructureType != MemoryStructure.MemoryType.Files)
                throw new OperationParametersErrorException();
            Connect();
            if (!_isConnected)
                return;
            _currentStructure = (FilesStructure)structure;
            var builder = new MMR650CommandBuilder();
            var fileName = Path.GetFileName(_currentStructure.FileInformation.Path);
            string fileType = "";
            switch (_currentStructure.FileInformation.Type)
            {
                case FileParameters.FileType.Client:
                    fileType = "Client";
                    break;
                case FileParameters.FileType.Settings:
                    fileType = "Settings";
                    break;
                default:
                    fileType = "Settings";
                    break;
            }
            string desc = "";
            if (_currentStructure.FileInformation.Description != null)
                desc = _currentStructure.FileInformation.Description;

            FileInfo info = new FileInfo(_currentStructure.FileInformation.Path);
            // Three paths: with neither Overwrite nor Delete it asks first, sending the local size
            // from FileInfo.Length, and waits for FILESENDASK_RESPONSE; Delete asks with an empty
            // size and FileOperation Delete, so the local length is not read; Overwrite alone
            // skips the question and sends FILEDATA at once.
            if (!_currentStructure.Overwrite && !_currentStructure.Delete)
                _dataBuilder.Send("FILESENDASK",
                    builder.CreateFileSendAskParameters(fileType,
                        fileName, desc, info.Length.ToString(),_currentStructure.Delete));
            else
            {
                if(_currentStructure.Delete)
                    _dataBuilder.Send("FILESENDASK",
                   builder.CreateFileSendAskParameters(fileType,
                       fileName, desc, "",_currentStructure.Delete));
                else
                    _dataBuilder.SendMmrFile("FILEDATA",
                        builder.CreateFileSendParameters(fileType, "0", "0", desc, fileName, "",_currentStructure.Delete),
                        _currentStructure.FileInformation.Path);
            }
        }
    }
}
