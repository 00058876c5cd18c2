/*
 * Handles the MMR10A meter on top of the PAT815 behaviour by replacing how incoming messages are
 * handled and how a file is requested. ReadStructure checks the file configuration and records the
 * local destination in _fileDestination. It then connects and sends FILEREQUEST. Replies arrive
 * later in OnIncomingTransferFinished, which dispatches on the parsed command name. File chunks
 * there are written to the stored destination, and the structure-read event is raised once the
 * last chunk is written. Other replies set the shared connection flag and reset events, or end the
 * operation with a disconnect and an error or finished event.
 */
using System;
using System.IO;

using NorveLor.Communication;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.SocketXmlServices;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using NorveLor.IOHandlers.Files;
using NorveLor.Locations.FlashDrive;
using NorveLor.IOHandlers.MeterVisible;
using NorveLor.Meters.MMR.MMR10A;
using NorveLor.BasicInformation;

using FileType = NorveLor.Structures.FileParameters.FileType;
using StructureType = NorveLor.Structures.Base.MemoryStructure.MemoryType;
using NorveLor.Meters.Exceptions;

namespace NorveLor.Meters
{
    /// <summary>
    /// Inherits PAT815, MMR10A is a 100% compatible wit it except some changes in
    /// communication protocol
    /// </summary>
    class MMR10A : PAT815
    {
        public MMR10A()
            : base()
        {
            // Replaces the model set by the PAT815 constructor, which runs first.
            _model = Meter.MeterModel.MMR10A;
            // This pin code is sent back in reply to each VERIFYREQUEST command.
            _basicInformation.PinCode = "123";
        }

        #region Data transfer methods

        /// <summary>
        /// Is called when the last bytes of data are read from the meter to the reader
        /// </summary>
        public override void OnIncomingTransferFinished(object sender, StreamTransferFinishedEventArgs e)
        {
            MMRXmlParser xmlParser = new MMRXmlParser(e.Stream);
            // The stream is closed as soon as the parser has been built from it, so every branch
            // below works only from xmlParser's values.
            e.Stream.Close();

            MMR10AParser mmrParser = new MMR10AParser();
            PAT815CommandBuilder cmdBuilder = new PAT815CommandBuilder();

            CommunicationLogger.LogInfo("Command received: " + xmlParser.Command);

            switch (xmlParser.Command)
            {
               
                case "CONNECTED":
                    // The flag is set before the event is signalled, so anything released by the
                    // event already sees the connection as open.
                    _isConnected = true;
                    _connectedManualResetEvent.Set();
                    break;
                case "FILEEXISTS":
                    Disconnect();
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.FileAlreadyExists));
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
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NotEnoughSpace));
                    break;
                case "FILE":
                    // The local path is copied only when a structure is in progress and the
                    // transfer came with a file; otherwise the event carries the structure, or
                    // null, unchanged.
                    if (_currentStructure != null && e.File != null)
                        _currentStructure.FileInformation.Path = e.File.Name;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    break;
                case "DATABASEINFO":

                    CommunicationLogger.LogInfo("Executing DATABASEINFO command");

                    _currentStructureConfig = mmrParser.ParseDatabaseInfoStructureConfigFrame(xmlParser.Parameters);
                    // Both events are signalled before the null check, so waiting code is released
                    // even when parsing failed.
                    _structureSendingResetEvent.Set();
                    _operationSuccessfulManualResetEvent.Set();

                    // The parser returns null when it hits an exception, and that is reported as
                    // an unknown format rather than as a config.
                    if (_currentStructureConfig == null)
                    {
                        CommunicationLogger.LogInfo("Invoking Operation Error: _currentStructureConfig == null");
                        InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.Unknown_Format));
                        break;
                    }

                    CommunicationLogger.LogInfo("Invoking Config Retrieving finished");

                    InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(_currentStructureConfig));
                    break;
                case "REQUESTEDFILENOTFOUND":
                    Disconnect();
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.FileNotFound));
                    break;
                case "PININVALID":
                    // The event is still signalled, so a waiter wakes up but finds the connection
                    // flag false.
                    _isConnected = false;
                    _connectedManualResetEvent.Set();
                    InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.PinInvalid));
                    break;
                case "VERIFYREQUEST":
                    _dataBuilder.Send("VERIFY", cmdBuilder.CreateVerifyFrameResponseParameters(_basicInformation.PinCode));
                    break;
                case "FILEDATA":

                    // The destination is only set by ReadStructure, so chunks that arrive before a
                    // file request are dropped.
                    string destination = _fileDestination;
                    if (destination == null)
                        break;

                    // Part 1 creates or truncates the file, and every later part is appended. With
                    // IndexCount 3, part 1 creates the file, parts 2 and 3 append to it, and
                    // reading ends after part 3.
                    if (xmlParser.IndexPart == 1)
                    {
                        FileStream fileStream = new FileStream(destination, FileMode.Create, FileAccess.Write);
                        MemoryStream ms = new MemoryStream(xmlParser.FileData);
                        ms.WriteTo(fileStream);

                        fileStream.Close();
                        ms.Close();
                    }
                    else
                    {
                        FileStream fileStream = new FileStream(destination, FileMode.Append, FileAccess.Write);
                        MemoryStream ms = new MemoryStream(xmlParser.FileData);
                        ms.WriteTo(fileStream);

                        fileStream.Close();
                        ms.Close();
                    }

                    // The structure is completed only when the part index equals the count, so
                    // this relies on the parts arriving in order.
                    if (xmlParser.IndexPart == xmlParser.IndexCount)
                    {
                        _currentStructure.FileInformation.Path = destination;
                        InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    }

                    break;
            }

        }

        #endregion Data transfer methods

        private string _fileDestination;

        /// <summary>
        /// Returns true only when destination resolves to a path strictly below baseFolder, with
        /// case ignored. An empty base means the current directory. Example: base "C:\out" becomes
        /// root "C:\out\". "C:\out\a.db" passes, and "C:\out\..\x.db" resolves to "C:\x.db" and
        /// fails. A path equal to the root fails on the length check.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string destination)
        {
            try
            {
                string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." + Path.DirectorySeparatorChar : baseFolder);
                // The trailing separator stops a sibling folder such as "C:\output" from matching
                // the root "C:\out".
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    root += Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(destination);
                return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any failure while resolving a path counts as outside, so the caller rejects the
                // request.
                return false;
            }
        }


        #region Public methods

        /// <summary>
        /// Starts the request structure operation
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            // All checks throw before Connect, so bad parameters never open a connection or send a
            // frame.
            if (config.MemoryType != StructureType.Files)
                throw new OperationIsNotSupportedException();

            if (((FilesConfig)config).SelectedFile == null)
                throw new OperationParametersErrorException();

            // The destination is checked exactly as it is later built, by joining the folder and
            // the meter's file path as strings with no separator added.
            if (!IsInsideFolder(((FilesConfig)config).SelectedFileDestinition,
                    ((FilesConfig)config).SelectedFileDestinition + ((FilesConfig)config).SelectedFile.Path))
                throw new OperationParametersErrorException();

            Connect();
            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

            _currentStructure = new FilesStructure();

            _currentStructure.FileInformation.Type = ((FilesConfig)config).SelectedFile.Type;

            #region Create command frame and send all

            MMR10ACommandBuilder cmdBuilder = new MMR10ACommandBuilder();

            // Extract specific parameters - Type, Name and Directory of the needed file in the meter
            string fileName = ((FilesConfig)config).SelectedFile.Path;

            // Types other than Client and Settings are sent with an empty type name.
            string fileType = "";
            switch (((FilesConfig)config).SelectedFile.Type)
            {
                case FileType.Client:
                    fileType = "Client";
                    break;
                case FileType.Settings:
                    fileType = "Settings";
                    break;
            }

            string fileDestinition = ((FilesConfig)config).SelectedFileDestinition + ((FilesConfig)config).SelectedFile.Path;
            // The destination is stored before the request is sent, so FILEDATA replies can find
            // where to write.
            _fileDestination = fileDestinition;

            // Create the frame parameters and send them with the FILEREQUEST command
            _dataBuilder.Send("FILEREQUEST", cmdBuilder.CreateFileRequestFrameParameters(fileType, fileName, fileDestinition));

            #endregion
        }

        #endregion
    }
}
