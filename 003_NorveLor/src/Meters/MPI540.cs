/*
 * Moves files between the PC and a meter over SearchObject.DataManager as XML frames:
 * RetrieveStructureConfig lists the meter's files, ReadStructure downloads one and SendStructure
 * uploads one. Each operation opens the port, attaches a reply handler, then sends a request.
 * Handlers append chunks to a buffer under a static mutex until the closing tag arrives, parse the
 * frame, and then send the next request or finish. Downloads go part by part, and a two-second
 * timer re-requests a silent part; m_partLock keeps the timer and the part handler from
 * interleaving. Communication and transfer errors go through RaiseCommunicationError, which closes
 * the file streams.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Timers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Meters.Exceptions;

namespace NorveLor.Meters
{
    class MPI540 : Meter
    {
        /// <summary>
        /// The mutex is static, so reply buffering is serialized across all instances, including
        /// the subclasses. Each handler releases it in a finally block before parsing.
        /// </summary>
        private static System.Threading.Mutex m_mutex = new System.Threading.Mutex();
        private Md5Hash m_md5 = new Md5Hash();
        private List<byte> configurationData = new List<byte>();
        private FilesStructure _currentStructure;
        private bool _isMarkedForAbort;
        private Structures.Base.MemoryStructure.MemoryType structType;
        private string fileDestinition = "";
        private string filePath;
        private string fileType;
        private List<byte> fileRequestResone = new List<byte>();
        /// <summary>
        /// m_partCount comes from the meter's frameCount and m_actualPart is the next part index to
        /// write. m_repeatCount counts timeouts for the current part.
        /// </summary>
        private int m_partCount;
        private int m_actualPart;
        private int m_repeatCount;
        private List<byte> partFrame;
        private Timer m_timer;
        /// <summary>
        /// Guards m_fileStream and the part counters between onFilePart and the timer's Elapsed
        /// callback, which runs on a separate thread.
        /// </summary>
        private readonly object m_partLock = new object();

        private FileStream m_fileStream;
        private int bufferSize = 1024;
        private FileStream streamToSend;
        private int partCount;
        private List<byte> fileAsk;
        private List<byte> sendFileResponse;
        private System.Threading.Semaphore m_oSemaphore = new System.Threading.Semaphore(1, 1);

        public MPI540()
        {
            _model = MeterModel.MPI540;
        }

        /// <summary>
        /// Starts an asynchronous file listing and accepts only MemoryType.Files. The result
        /// arrives later through the events raised by onConfigurationReceived.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
            Program_Log.LogError("Config: " + _model.ToString());

            if (structureType != MemoryStructure.MemoryType.Files)
                throw new OperationIsNotSupportedException();

            structType = structureType;

            openPort();

            if (SearchObject.Type == InterfaceType.Bluetooth)
            {
                // Bluetooth links wait one extra second after opening before anything is sent.
                System.Threading.Thread.Sleep(1000);
            }

            SearchObject.DataManager.CommunicationErrorOccured +=
               new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

            // Handlers are attached before Send so that a fast reply is not missed.
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(onConfigurationReceived);

            MPI540CommandBuilder builder = new MPI540CommandBuilder();
            DataFrame frame = builder.filesOnMeter();
            // The buffer is cleared before sending so that leftovers from an earlier listing don't
            // join the new reply.
            configurationData.Clear();
            SearchObject.DataManager.Send(frame);

        }

        /// <summary>
        /// Calls StartCommunication up to three times, 200 ms apart, and stops early once isOpen is
        /// true. If the port is still closed after the third try, it returns without error and the
        /// caller sends anyway.
        /// </summary>
        private void openPort()
        {
            int tryNumber = 0;

            do
            {
                Program_Log.LogError("OpenPort: " + tryNumber.ToString());
                SearchObject.DataManager.StartCommunication();
                tryNumber += 1;
                System.Threading.Thread.Sleep(200);
            } while (tryNumber < 3 && !SearchObject.DataManager.isOpen);
        }

        /// <summary>
        /// Unlike the other handlers, this one accepts the closing tag anywhere in the buffer, not
        /// only at its end.
        /// </summary>
        private void onConfigurationReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            string actualData = "";
            try
            {
                m_mutex.WaitOne();
                configurationData.AddRange(e.Data);
                string actualString = Encoding.ASCII.GetString(configurationData.ToArray());
                actualData = Encoding.UTF8.GetString(configurationData.ToArray());
                // The buffer leaves the locked block as Base64 text and is decoded back to UTF-8
                // text below.
                actualData = Convert.ToBase64String(configurationData.ToArray());

                if (!actualString.Contains("</XmlFrame>"))
                    return;
            }
            finally
            {
                m_mutex.ReleaseMutex();
            }
            string parsedString = Encoding.UTF8.GetString(Convert.FromBase64String(actualData));

            // Communication is stopped and both handlers are detached before parsing, so later
            // frames aren't appended. Removing a new delegate works because delegates compare
            // equal by target and method.
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.CommunicationErrorOccured -=
                new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(onConfigurationReceived);

            MPIXMLParser xmlParser = new MPIXMLParser(parsedString); 
            MMR650Parser dparser = new MMR650Parser();
            // The parameters go to MMR650Parser, and a null result is reported as Unknown_Format.
            var config = dparser.ParseDatabaseInfoStructureConfigFrame(xmlParser.Parameters);

            if (config == null)
            {
                InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.Unknown_Format));
                return;
            }

            InvokeConfigRetrievingFinished(this, new ConfigRetrievedEventArgs(config));
        }

        /// <summary>
        /// Starts a download of the selected file. It throws at once on a non-Files config or a
        /// missing selection, then sends a file request that onFileRequestReceived answers.
        /// </summary>
        public override void ReadStructure(StructureConfig config)
        {
            if (config.MemoryType != MemoryStructure.MemoryType.Files)
                throw new OperationIsNotSupportedException();

            if (((Structures.FilesConfig)config).SelectedFile == null)
                throw new OperationParametersErrorException();

            InvokeOperationProgress(this, new OperationProgressEventArgs(0));

            openPort();

            if (SearchObject.Type == InterfaceType.Bluetooth)
            {
                System.Threading.Thread.Sleep(1000);
            }
            SearchObject.DataManager.CommunicationErrorOccured +=
               new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(onFileRequestReceived);

            MPI540CommandBuilder builder = new MPI540CommandBuilder();
            _currentStructure = new FilesStructure();
            _currentStructure.FileInformation.Type = ((FilesConfig)config).SelectedFile.Type;

            filePath = ((FilesConfig)config).SelectedFile.Path;
            fileType = "Client";
            // The destination is plain string concatenation, so "out/" + "log.txt" gives
            // "out/log.txt", but a destination without a trailing separator merges into the file
            // name.
            fileDestinition = ((FilesConfig)config).SelectedFileDestinition + ((FilesConfig)config).SelectedFile.Path;

            DataFrame frame = builder.fileRequest(fileType, filePath);
            fileRequestResone.Clear();
            Program_Log.LogError("Send: " + Encoding.ASCII.GetString(frame.Data));
            SearchObject.DataManager.Send(frame);
        }

        /// <summary>
        /// The meter must answer exist="true" and supply frameCount, otherwise FileNotFound is
        /// raised.
        /// </summary>
        private void onFileRequestReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            string data = "";
            try
            {
                m_mutex.WaitOne();
                fileRequestResone.AddRange(e.Data);
                data = Encoding.ASCII.GetString(fileRequestResone.ToArray());
                Program_Log.LogError("onFileRequestReceived: " + data);

                if (!data.EndsWith("</XmlFrame>"))
                    return;
            }
            finally
            {
                m_mutex.ReleaseMutex();
            }

            // Only this handler is detached here; the communication-error handler stays attached
            // for the part transfer.
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(onFileRequestReceived);
            
            MPIXMLParser xmlParser = new MPIXMLParser(data);
            

            if (!xmlParser.ParametersDictionary.ContainsKey("exist") ||
                xmlParser.ParametersDictionary["exist"] != "true" ||
                !xmlParser.ParametersDictionary.ContainsKey("frameCount"))
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.FileNotFound);
                return;
            }

            // FileMode.CreateNew throws if the file already exists, so an existing destination is
            // deleted first.
            if (File.Exists(fileDestinition))
                File.Delete(fileDestinition);

            m_fileStream = new FileStream(fileDestinition, FileMode.CreateNew);
            System.Threading.Thread.Sleep(100);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(onFilePart);

            m_partCount = Convert.ToInt32(xmlParser.ParametersDictionary["frameCount"]);
            m_actualPart = 0;
            m_repeatCount = 0;
            // A frameCount of 0 makes ReadFile finish at once and leaves an empty file.
            ReadFile(0, m_partCount);
        }

        /// <summary>
        /// When part equals partCount, it completes the download: it detaches the handlers, closes
        /// the stream and sets it to null, stores the path and raises the finished event. Otherwise
        /// it requests that part.
        /// </summary>
        private void ReadFile(int part, int partCount)
        {
            stopTimer();
            if (part == partCount)
            {
                InvokeOperationProgress(this, new OperationProgressEventArgs(100));
                SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(onFilePart);
                SearchObject.DataManager.CommunicationErrorOccured -=
                    new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
                m_fileStream.Close();
                m_fileStream.Dispose();
                // timeout and onFilePart both treat a null stream as a finished download.
                m_fileStream = null;
                _currentStructure.FileInformation.Path = fileDestinition;
                InvokeStructureReadingFinished(this, new StructureReadEventArgs(_currentStructure));
                return;
            }
            // Progress is the share of parts done, rounded by Convert.ToInt32. For example, part 3
            // of 8 is 37.5, which rounds to even and reports 38.
            InvokeOperationProgress(this, new OperationProgressEventArgs((Convert.ToInt32(Convert.ToDouble(part) / Convert.ToDouble(partCount) * 100))));

            MPI540CommandBuilder builder = new MPI540CommandBuilder();
            DataFrame frame = builder.getFilePart(fileType, filePath, part.ToString());
            partFrame = new List<byte>();
            // The fresh buffer and Clear drop anything left over from the previous part.
            SearchObject.DataManager.Clear();
            Program_Log.LogError("ReadFileSend: " + Encoding.ASCII.GetString(frame.Data));
            System.Threading.Thread.Sleep(20); 
            // The timer starts before Send so that the two-second wait covers the whole round
            // trip.
            startTimer();
            SearchObject.DataManager.Send(frame);
        }

        /// <summary>
        /// Creates the 2000 ms timer on first use. Calling Stop and then Start restarts the
        /// countdown, so each request gets a full interval.
        /// </summary>
        private void startTimer()
        {
            if (m_timer == null)
            {
                m_timer = new Timer();
                this.m_timer.Interval = 2000;
                this.m_timer.Elapsed += new ElapsedEventHandler(timeout);
            }
            m_timer.Stop();
            m_timer.Start();
        }

        private void timeout(object sender, ElapsedEventArgs e)
        {
            lock (m_partLock)
            {
                // A timeout queued while the last part was being written finds the download done.
                if (m_fileStream == null)
                    return;
                // System.Timers.Timer fires repeatedly by default, so it is stopped here; ReadFile
                // restarts it for the retry.
                m_timer.Stop();

                // The current part is retried up to three times, and a fourth timeout in a row
                // raises TransferError. onFilePart resets the count after each written part, so
                // the limit applies per part.
                if (m_repeatCount < 3)
                {
                    m_repeatCount++;
                    Program_Log.LogError("timeout: " + m_repeatCount.ToString());
                    ReadFile(m_actualPart, m_partCount);
                }
                else
                    RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
            }
        }

        private void stopTimer()
        {
            if (m_timer != null)
                m_timer.Stop();
        }
        
        private void onFilePart(object sender, FetcherDataReceivedEventArgs e)
        {
            string data = "";
            try
            {
                m_mutex.WaitOne();
                // If a new chunk already contains everything buffered so far, the buffer restarts.
                // For example, with "<XmlFr" buffered and a chunk holding the whole frame, only
                // that chunk is kept.
                if (partFrame.Count != 0 && Encoding.ASCII.GetString(e.Data).Contains(Encoding.ASCII.GetString(partFrame.ToArray())))
                {
                    Program_Log.LogError("onFilePart: contains");
                    partFrame.Clear();
                }
                partFrame.AddRange(e.Data);
                data = Encoding.ASCII.GetString(partFrame.ToArray());
                Program_Log.LogError("onFilePart: " + data);

                if (!data.EndsWith("</XmlFrame>"))
                    return;
            }
            finally
            {
                m_mutex.ReleaseMutex();
            }

            MPIXMLParser xmlParser;
            try
            {
                // A frame that fails to parse is dropped, and the still-running timer then
                // re-requests the part.
                xmlParser = new MPIXMLParser(data.TrimEnd());
            }
            catch (Exception ex)
            {
                return;
            }

            // A missing index, count, crc or data field, or an MD5 mismatch, ends the download
            // with TransferError instead of a retry.
            if (!xmlParser.ParametersDictionary.ContainsKey("frameIndex") ||
                !xmlParser.ParametersDictionary.ContainsKey("frameCount"))
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
                return;
            }

            if (!xmlParser.ParametersDictionary.ContainsKey("crc") ||
                !xmlParser.ParametersDictionary.ContainsKey("fileData"))
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
                return;
            }

            // The crc is compared, ignoring case, with the MD5 hex of the fileData text as
            // received.
            if (!m_md5.VerifyMd5Hash(xmlParser.ParametersDictionary["fileData"], xmlParser.ParametersDictionary["crc"]))
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
                return;
            }
            lock (m_partLock)
            {
                if (m_fileStream == null)
                    return;
                // A late reply to a part already written (one re-requested after a timeout) is
                // dropped, so no part is written twice.
                if (Convert.ToInt32(xmlParser.ParametersDictionary["frameIndex"]) != m_actualPart)
                {
                    partFrame = new List<byte>();
                    return;
                }
                m_fileStream.Flush();
                m_fileStream.Write(xmlParser.FileData, 0, xmlParser.FileData.Length);

                // The next index and the total both come from the reply, so a different frameCount
                // from the meter moves the point where the download ends.
                m_actualPart = Convert.ToInt32(xmlParser.ParametersDictionary["frameIndex"]);
                m_partCount = Convert.ToInt32(xmlParser.ParametersDictionary["frameCount"]);
                m_actualPart++;
                m_repeatCount = 0;
                // ReadFile runs inside the lock, so a waiting timeout sees either the updated part
                // or a null stream.
                ReadFile(m_actualPart, m_partCount);
            }
        }

        /// <summary>
        /// In current implementation parameter structure must be struct of type FilesStructure
        /// </summary>
        public override void SendStructure(MemoryStructure structure)
        {
            // The local file must exist, and only its file name is sent as the meter-side path.
            // onFileAskReceived handles the reply to the size and part-count request.
            if (structure.StructureType != MemoryStructure.MemoryType.Files)
                throw new OperationIsNotSupportedException();
            
            _currentStructure = (FilesStructure)structure;
            // check if file exist
            if (!File.Exists(_currentStructure.FileInformation.Path))
                throw new OperationParametersErrorException();

            fileType = "Client";
            filePath = Path.GetFileName(_currentStructure.FileInformation.Path);

            streamToSend = new FileStream(_currentStructure.FileInformation.Path, FileMode.Open, FileAccess.Read);
            // Parts are 1024-byte chunks, rounded up. For example, 2500 bytes gives 3 parts of
            // 1024, 1024 and 452 bytes. An empty file gives 0 parts and completes as soon as the
            // meter accepts the request.
            partCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(streamToSend.Length) / Convert.ToDouble(bufferSize)));

            MPI540CommandBuilder builder = new MPI540CommandBuilder();
            DataFrame frame = builder.fileSendAsk(fileType, filePath, streamToSend.Length.ToString(), partCount.ToString());
            
            openPort();

            if (SearchObject.Type == InterfaceType.Bluetooth)
            {
                System.Threading.Thread.Sleep(1000);
            }

            SearchObject.DataManager.CommunicationErrorOccured +=
                new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(onFileAskReceived);

            fileAsk = new List<byte>();
            System.Threading.Thread.Sleep(20);
            SearchObject.DataManager.Send(frame);
            
        }

        private void onFileAskReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            string data = "";
            try
            {
                m_mutex.WaitOne();
                fileAsk.AddRange(e.Data);
                data = Encoding.ASCII.GetString(fileAsk.ToArray());
                Program_Log.LogError(data);
                if (!data.EndsWith("</XmlFrame>"))
                    return;
            }
            finally
            {
                m_mutex.ReleaseMutex();
            }

            Program_Log.LogInfo("ReciveFrame FileAskReceived: " + data);

            MPIXMLParser xmlParser = new MPIXMLParser(data);
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(onFileAskReceived);

            // Anything other than freeSpace="true" closes the file and reports NotEnoughSpace.
            if (!xmlParser.ParametersDictionary.ContainsKey("freeSpace") ||
                xmlParser.ParametersDictionary["freeSpace"] != "true")
            {
                streamToSend.Close();
                streamToSend.Dispose();
                InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NotEnoughSpace));
                return;
            }

            // A missing fileExist counts as existing, so the upload goes ahead only when fileExist
            // is present and not "true", or when Overwrite is set.
            if ((!xmlParser.ParametersDictionary.ContainsKey("fileExist") ||
                xmlParser.ParametersDictionary["fileExist"] == "true") && !_currentStructure.Overwrite)
            {
                streamToSend.Close();
                streamToSend.Dispose();
                InvokeOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.FileAlreadyExists));
                return;
            }

            SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(onSendFile);
            sendFile(0);
        }


        /// <summary>
        /// When part equals partCount, it detaches the handlers, stops communication, closes the
        /// file and raises the finished event with null arguments. The upload has no timer, so it
        /// advances only on an acknowledgement.
        /// </summary>
        private void sendFile(int part)
        {
            if (part == partCount)
            {
                SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(onSendFile);
                SearchObject.DataManager.CommunicationErrorOccured -=
                    new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
                SearchObject.DataManager.StopCommunication();
                streamToSend.Close();
                streamToSend.Dispose();
                InvokeOperationProgress(this, new OperationProgressEventArgs(100));
                InvokeSendingStructureFinished(this, null);
                return;
            }
            InvokeOperationProgress(this, new OperationProgressEventArgs((Convert.ToInt32(Convert.ToDouble(part) / Convert.ToDouble(partCount) * 100))));
            MPI540CommandBuilder builder = new MPI540CommandBuilder();
            byte[] buffer = new byte[bufferSize];
            // The last buffer is sized to the remaining bytes so that no trailing zeros are
            // encoded.
            if (streamToSend.Length - streamToSend.Position < bufferSize)
            {
                buffer = new byte[streamToSend.Length - streamToSend.Position];
                streamToSend.Read(buffer, 0, (int)(streamToSend.Length - streamToSend.Position));
            }
            else
                streamToSend.Read(buffer, 0, bufferSize);

            string fileData = Convert.ToBase64String(buffer);

            // The MD5 is taken over the Base64 text, the same way onFilePart checks downloaded
            // parts.
            DataFrame frame = builder.fileSendRequest(fileType, filePath, part.ToString(), partCount.ToString(), fileData, m_md5.GetMd5Hash(fileData));
            System.Threading.Thread.Sleep(20);
            sendFileResponse = new List<byte>();
            SearchObject.DataManager.Send(frame);
        }

        private void onSendFile(object sender, FetcherDataReceivedEventArgs e)
        {
            string data = "";
            try
            {
                m_mutex.WaitOne();
                sendFileResponse.AddRange(e.Data);
                data = Encoding.ASCII.GetString(sendFileResponse.ToArray());
                if (!data.EndsWith("</XmlFrame>"))
                    return;

            }
            catch (Exception ex)
            {
                Program_Log.LogError(ex.Message);
            }
            finally
            {
                m_mutex.ReleaseMutex();
            }
            Program_Log.LogError("ReciveFrame onSendFile: " + data);
            MPIXMLParser xmlParser = new MPIXMLParser(data);


            if (!xmlParser.ParametersDictionary.ContainsKey("value") ||
                xmlParser.ParametersDictionary["value"] != "true")
            {
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.TransferError);
                return;
            }

            // The next part number is the meter's echoed frameIndex plus one, while the bytes come
            // from the stream's current position.
            int part = Convert.ToInt32(xmlParser.ParametersDictionary["frameIndex"]);
            part++;
            sendFile(part);
        }

        /// <summary>
        /// Every fetcher communication error is reported as ConnectionLost.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }

        /// <summary>
        /// Stops the retry timer, detaches onFilePart, and closes and nulls both streams, so a late
        /// timeout or part reply finds no stream.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            stopTimer();
            SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(onFilePart);
            try
            {
                m_fileStream?.Close();
                m_fileStream?.Dispose();
                m_fileStream = null;
                streamToSend?.Close();
                streamToSend?.Dispose();
                streamToSend = null;

                GC.WaitForPendingFinalizers();
            }
            catch (Exception)
            {

            }

            // After an abort request, the error is raised again once as Aborted in place of the
            // original type; the repeated cleanup finds the streams already null.
            if (_isMarkedForAbort)
            {
                _isMarkedForAbort = false;
                RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
                return;
            }

            _isOperationInProgress = false;
            InvokeOperationError(this, new OperationErrorEventArgs(errorType));
            _isMarkedForAbort = false;
        }
    }
}
