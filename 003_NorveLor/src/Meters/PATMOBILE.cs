/*
 * Lists, downloads and uploads the files of a meter over a socket. Each public entry point records
 * a Mode and calls Connect. If the socket is already connected the work starts at once; otherwise
 * SocketConnected starts it when the connection comes up. The work then runs as a request-reply
 * loop: each frame from SearchObject.DataManager goes to the handler subscribed for the current
 * job, which sends the next request until an end marker arrives. Failures at any stage go through
 * RaiseCommunicationError, which tears the connection down and reports one operation error.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.Sockets;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using static NorveLor.Structures.FilesStructure;
namespace NorveLor.Meters
{
    internal class PATMOBILE : Meter
    {
        private MemoryStructure.MemoryType structType;
        private FilesConfig _currentReadingConfig;
        /// <summary>
        /// Set by ReadStructure and read again for every part request, so it must not change while
        /// a download runs.
        /// </summary>
        private StructureConfig _config;
        private bool _isMarkedForAbort;
        internal FilesStructure _currentStructure;
        public PATMOBILE()
        {
            _model = Meter.MeterModel.PATMOBILE;
        }
        /// <summary>
        /// Tells SocketConnected which job to start once an asynchronous connect completes; each
        /// entry point sets it before calling Connect.
        /// </summary>
        private enum Mode
        {
            Config,
            Download,
            Upload
        }

       
        Mode _mode;

        /// <summary>
        /// Only MemoryType.Files is supported and other types throw. When an operation is already
        /// flagged as in progress, nothing is sent and the call returns without error, even for
        /// other types. The file list arrives later through the config-retrieved event.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            _mode = Mode.Config;

            SearchObject.Initialize(_model);;
            structType = structureType;

            if (!_isOperationInProgress)
            {
                if (structureType == MemoryStructure.MemoryType.Files)
                {
                    InvokeOperationProgress(this, new OperationProgressEventArgs(0));
                    _currentReadingConfig = null;
                    Connect();
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
        }
        /// <summary>
        /// Returns true only when the socket is already connected, so the caller starts its work
        /// itself. Otherwise it resets the manager through Disconnect, subscribes the error and
        /// connected handlers, starts connecting to the meter's IP address and returns false.
        /// </summary>
        internal bool Connect()
        {
            if (((SocketsManager)SearchObject.DataManager).IsConnected)
                return true;

            else
            {
                Disconnect();
                SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
                ((SocketsManager)SearchObject.DataManager).SocketConnected += SocketConnected;
                ((SocketsManager)SearchObject.DataManager).Connect(_basicInformation.IpAddress);
               
                return false;
            }
        }
        /// <summary>
        /// Removes all three frame handlers and the error handler, then disconnects and clears the
        /// socket manager; Connect relies on this so the error handler is subscribed only once.
        /// </summary>
        internal void Disconnect()
        {
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveFileDataFrameReceivedFromSocket;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceivedFromSocket;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveFileSendDataFrameReceivedFromSocket;
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            ((SocketsManager)SearchObject.DataManager).Disconnect();
            ((SocketsManager)SearchObject.DataManager).Clear();
            GC.Collect();
        }
        /// <summary>
        /// Only the config path subscribes its frame handler here; downloadFile and snedFile
        /// subscribe their own.
        /// </summary>
        private void SocketConnected(object sender, EventArgs e)
        {
            switch (_mode)
            {
                case Mode.Config: 
                    ((SocketsManager) SearchObject.DataManager).DataFrameReceived += OnRetrieveStructureConfigDataFrameReceivedFromSocket;
                    readConfig();
                    break;
                case Mode.Download:
                    downloadFile();

                    break;
                case Mode.Upload:
                    snedFile();
                    break;
            }
        }
        private void readConfig()
        {
            PATMOBILECommandBuilder builder = new PATMOBILECommandBuilder();
            ((SocketsManager)SearchObject.DataManager).Send(builder.fileConfig().Data);
        }

        /// <summary>
        /// Reads the reply as a UTF-8 JSON array. Each object with both "name" and "shortName"
        /// becomes a client file, and objects missing either are skipped. For example,
        /// [{"name":"Log A","shortName":"la"}] gives one file with Description "Log A" and Path
        /// "la".
        /// </summary>
        private void OnRetrieveStructureConfigDataFrameReceivedFromSocket(object sender, FetcherDataReceivedEventArgs e)
        {
            string jsonString = Encoding.UTF8.GetString(e.Data);
            Structures.FilesConfig structureConfig = new Structures.FilesConfig();
            // An exception while reading the JSON is swallowed, so any files added before it are
            // still reported.
            try
            {
               
                Windows.Data.Json.JsonArray collection = new Windows.Data.Json.JsonArray();
                Windows.Data.Json.JsonArray.TryParse(jsonString, out collection);
                foreach (var obj in collection)
                {
                    Windows.Data.Json.IJsonValue WBinAddress = null;
                    Windows.Data.Json.IJsonValue WBinShortName = null;
                    obj.GetObject().TryGetValue("name", out WBinAddress);
                    obj.GetObject().TryGetValue("shortName", out WBinShortName);
                    if ((WBinAddress != null) && (WBinShortName != null))
                    {
                        Structures.FileParameters file = new Structures.FileParameters();
                        file.Path = WBinShortName.GetString();
                        file.Description = WBinAddress.GetString();
                        file.Type = Structures.FileParameters.FileType.Client;
                        structureConfig.AvailableFiles.Add(file);
                    }

                }
              
            }
            catch (Exception ex)
            {
            }
            // Unsubscribes before raising the event, so a later frame is not parsed as a config
            // reply.
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceivedFromSocket;
            _currentReadingConfig = structureConfig;
            if (_currentReadingConfig == null)
            {
                CommunicationLogger.LogInfo("Invoking Operation Error: _currentStructureConfig == null");
                InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.Unknown_Format));
                return;
            }

            CommunicationLogger.LogInfo("Invoking Config Retrieving finished");
            InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(_currentReadingConfig));
        }

        /// <summary>
        /// Non-Files configs and a missing SelectedFile throw before any state changes. The
        /// finished file is reported through the structure-read event.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (config.MemoryType != MemoryType.Files)
            {
                throw new OperationIsNotSupportedException();
            }

            if (((FilesConfig)config).SelectedFile == null)
            {
                throw new OperationParametersErrorException();
            }
            _mode = Mode.Download;
            _config = config;
            
            InvokeOperationProgress(this, new OperationProgressEventArgs(0));
             
            if (Connect())
                downloadFile();
        }
        FileStream fileStream;
        string fileDestinition;
        /// <summary>
        /// Index of the part being requested; it starts at 0 and rises by one for each data frame.
        /// </summary>
        int part;
        /// <summary>
        /// Upload chunk size in bytes.
        /// </summary>
        int partSize = 2000;
        /// <summary>
        /// The local name is a plain concatenation, so the destination needs its own trailing
        /// separator: "C:\Data\" with "a/b" gives "C:\Data\a_b.client". FileMode.Create overwrites
        /// an existing file.
        /// </summary>
        private void downloadFile()
        {
            _currentStructure = new FilesStructure();
            _currentStructure.FileInformation.Type = ((FilesConfig)_config).SelectedFile.Type;
            fileDestinition = ((FilesConfig)_config).SelectedFileDestinition + ToLocalFileName(((FilesConfig)_config).SelectedFile.Description) + ".client";
            fileStream = new FileStream(fileDestinition, FileMode.Create);

            PATMOBILECommandBuilder builder = new PATMOBILECommandBuilder();
            SearchObject.DataManager.DataFrameReceived += OnRetrieveFileDataFrameReceivedFromSocket;
            part = 0;
            ((SocketsManager)SearchObject.DataManager).Send(builder.fileDownload(((FilesConfig)_config).SelectedFile.Description,((FilesConfig)_config).SelectedFile.Path, part).Data);
               
        }

        /// <summary>
        /// Replaces each character listed by Path.GetInvalidFileNameChars with '_' and keeps the
        /// length; null is returned as is.
        /// </summary>
        private static string ToLocalFileName(string name)
        {
            if (name == null)
                return name;
            char[] chars = name.ToCharArray();
            char[] invalid = Path.GetInvalidFileNameChars();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0)
                    chars[i] = '_';
            }
            return new string(chars);
        }

        /// <summary>
        /// The whole frame is decoded and compared with two markers: "FrameError" stops with a
        /// transfer error, and "PartNotExist" means the previous part was the last. Any other frame
        /// is raw file data, which is appended before the next part is requested. A file sent as
        /// parts 0 and 1 ends when PartNotExist answers the request for part 2.
        /// </summary>
        private void OnRetrieveFileDataFrameReceivedFromSocket(object sender, FetcherDataReceivedEventArgs e)
        {
            try
            {
                string s = Encoding.UTF8.GetString(e.Data);
                if(s == "FrameError")
                {
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
                    return;
                }
                if(s == "PartNotExist")
                {
                    fileStream.Close();
                    _currentStructure.FileInformation.Path = fileDestinition;
                    SearchObject.DataManager.DataFrameReceived -= OnRetrieveFileDataFrameReceivedFromSocket;
                    InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                    return;
                }
                part = part + 1;
                fileStream.Write(e.Data, 0, e.Data.Length);
                PATMOBILECommandBuilder builder = new PATMOBILECommandBuilder();
                ((SocketsManager)SearchObject.DataManager).Send(builder.fileDownload(((FilesConfig)_config).SelectedFile.Description, ((FilesConfig)_config).SelectedFile.Path, part).Data);
            }
            catch (Exception ex)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
                return;
            }
        }

        /// <summary>
        /// The cast needs a FilesStructure, otherwise InvalidCastException is thrown.
        /// </summary>
        public override void SendStructure(MemoryStructure structure)
        {
            if (structure.StructureType != MemoryType.Files)
            {
                throw new OperationIsNotSupportedException();
            }

            _mode = Mode.Upload;

            _currentStructure = (FilesStructure)structure;
            InvokeOperationProgress(this, new OperationProgressEventArgs(0));
             
            if (Connect())
                snedFile();
        }
        /// <summary>
        /// Announces the file by its name only, without the directory; the data goes out in the
        /// handler below as the meter asks for it. A missing file is reported as FileNotFound.
        /// </summary>
        public void snedFile()
        {
            if (!File.Exists(_currentStructure.FileInformation.Path))
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.FileNotFound);
                return;
            }
            fileStream = new FileStream(_currentStructure.FileInformation.Path, FileMode.Open);
            PATMOBILECommandBuilder builder = new PATMOBILECommandBuilder();
            SearchObject.DataManager.DataFrameReceived += OnRetrieveFileSendDataFrameReceivedFromSocket;
            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

            ((SocketsManager)SearchObject.DataManager).Send(builder.fileUploadInfo(Path.GetFileName(_currentStructure.FileInformation.Path)).Data);
        }
        /// <summary>
        /// Answers each "NextPart" with up to partSize bytes and ignores any reply other than
        /// "NextPart" or "FrameError". A zero-byte read marks the end of the file and is the only
        /// point where 100 percent progress and completion are raised. A 4500-byte file goes out as
        /// 2000, 2000 and 500 bytes, and the fourth NextPart finishes the upload.
        /// </summary>
        private void OnRetrieveFileSendDataFrameReceivedFromSocket(object sender, FetcherDataReceivedEventArgs e)
        {
            try
            {
                string s = Encoding.UTF8.GetString(e.Data);
                if (s == "FrameError")
                {
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
                    return;
                }
                if (s == "NextPart")
                {
                    byte[] fileData = new byte[partSize];
                    int dataread = fileStream.Read(fileData, 0, partSize);
                    if (dataread == 0)
                    {
                        InvokeOperationProgress(this, new OperationProgressEventArgs(100));
                        fileStream.Close();
                        SearchObject.DataManager.DataFrameReceived -= OnRetrieveFileSendDataFrameReceivedFromSocket;
                        InvokeSendingStructureFinished(this, EventArgs.Empty);
                        return;
                    }
                    // Trims a short last chunk so the unused tail of the buffer is not sent.
                    if (dataread != partSize)
                    {
                        byte[] temp = new byte[dataread];
                        Array.Copy(fileData, temp, dataread);
                        fileData = temp;
                    }
                    PATMOBILECommandBuilder builder = new PATMOBILECommandBuilder();
                    ((SocketsManager)SearchObject.DataManager).Send(builder.fileUpload(fileData).Data);
                }
            }
            catch (Exception ex)
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
                return;
            }
        }
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Stops communication, disconnects (which also removes the upload handler), clears the
        /// in-progress flag and raises a single operation error.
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
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveFileDataFrameReceivedFromSocket;
            SearchObject.DataManager.DataFrameReceived -= OnRetrieveStructureConfigDataFrameReceivedFromSocket;

            SearchObject.DataManager.StopCommunication();
            
            Disconnect();
            _isOperationInProgress = false;

            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
