/*
 * Reassembles packets that arrive from a socket manager into XML or file frames, writes received
 * files to disk, and splits outgoing strings and files into packets of the manager's buffer size.
 * Incoming bytes go from the DataFrameReceived handler through AddDataFrame into a synchronized
 * queue. A dedicated parser thread drains that queue, joins each packet to the bytes left over
 * from the previous one, and hands them to ParseBeginTransmissionFrame while no incoming transfer
 * is in progress, or to ParseTransmissionFrame while one is. Each parser returns the bytes it did
 * not consume. The parser thread and the sender threads share the transfer flags, _currentProgress
 * and the current receive state; Reset clears them and deletes a partly written file. Dispose
 * stops the parser loop and detaches from the socket manager.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace NorveLor.CommunicationHandlers.Sockets
{
    /// <summary>
    /// Each instance starts one parser thread, created as a foreground thread, and the thread only
    /// leaves its loop after Dispose clears _isParserThreadRunning.
    /// </summary>
    internal class MICDataBuilder : IDisposable
    {
        #region fields

        /// <summary>
        /// Socket manager passed to the constructor: its DataFrameReceived event feeds the parser,
        /// and Send and SendSFTP carry the outgoing packets.
        /// </summary>
        private SocketsManager _SFTPManager;
        /// <summary>
        /// Set by AbortSending and checked before every packet in SendFile and SendMmrFile, but not
        /// in Send(string); cleared by Reset and by OnTransferError on a sender thread.
        /// </summary>
        private bool _isSendingMarkedForAbort;
        /// <summary>
        /// Set when an outgoing transfer starts and cleared when it finishes, fails or is reset.
        /// </summary>
        private bool _isOutgoingTransferInProgress;
        /// <summary>
        /// Chooses the parser the thread uses: false sends data to ParseBeginTransmissionFrame,
        /// true to ParseTransmissionFrame. OnIncomingTransferStarted sets it;
        /// OnIncomingTransferFinished and Reset clear it.
        /// </summary>
        private bool _isIncomingTransferInProgress;
        /// <summary>
        /// For file frames, true once the header is fully buffered and the destination file has
        /// been opened, so later bytes go straight into the file.
        /// </summary>
        private bool _isFileTransmissionInProgress;
        /// <summary>
        /// The true initializer does not survive, because the constructor's Reset sets this to
        /// false; each begin frame then sets it, and ParseTransmissionFrame uses it to decide
        /// whether bytes continue a file frame or an XML frame.
        /// </summary>
        private bool _isFileFrame = true;

        /// <summary>
        /// Last progress percentage reported, shared by incoming and outgoing reporting; a progress
        /// event is raised only when the new value differs from it.
        /// </summary>
        private int _currentProgress;
        private int _timeout = 10000;
        /// <summary>
        /// Outgoing packet size in bytes, read once from the manager in the constructor.
        /// </summary>
        private int _bufferSize;

        /// <summary>
        /// Loop flag of the parser thread; Dispose clears it and signals the event so the thread
        /// wakes and exits after its current pass.
        /// </summary>
        private bool _isParserThreadRunning = true;
        /// <summary>
        /// Runs ReceivedFrameParserThreadHandler; OnTransferError compares the current thread
        /// against it to tell parse errors from sender errors.
        /// </summary>
        private Thread _receivedPacketsParserThread;
        /// <summary>
        /// Holds the received byte[] packets in arrival order. The synchronized wrapper lets the
        /// event thread enqueue while the parser thread dequeues.
        /// </summary>
        private Queue _receivedPacketsQueue;
        /// <summary>
        /// Signalled by AddDataFrame and Dispose; between passes the parser thread waits on it for
        /// at most 5 seconds.
        /// </summary>
        private ManualResetEvent _parserManualReset = new ManualResetEvent(false);

        /// <summary>
        /// State of the frame being received: expected header and file lengths, the buffered header
        /// in Stream and, for file frames, the destination File. Each begin frame replaces it;
        /// Reset closes it and deletes any file still open for writing.
        /// </summary>
        private StreamTransferFinishedEventArgs _receivedFileHandler;
        /// <summary>
        /// Destination of a multi-part FILEDATA transfer. It is opened on part 1, appended to by
        /// every part and closed on the last part, so it outlives the several receive states those
        /// parts create.
        /// </summary>
        private FileStream _fileStream;

        #endregion

        #region c'tor / dtor

        /// <summary>
        /// The queue is created before the thread starts because the thread reads it immediately.
        /// The event is subscribed last, so no packet can be enqueued before the queue and the
        /// thread exist.
        /// </summary>
        public MICDataBuilder(SocketsManager socket)
        {
            _SFTPManager = socket;
            _bufferSize = _SFTPManager.BufferSize;

            _receivedPacketsParserThread = new Thread(ReceivedFrameParserThreadHandler);
            _receivedPacketsQueue = Queue.Synchronized(new Queue());

            _receivedPacketsParserThread.Start();

            // Puts every flag into its idle state, which also overrides the true initializer of
            // _isFileFrame.
            Reset();

            _SFTPManager.DataFrameReceived += OnSocketManagerDataFrameReceived;

        }

        /// <summary>
        /// The parser thread is not joined: it sees the cleared flag after its current pass, leaves
        /// the loop and closes any received file still held in _receivedFileHandler.
        /// </summary>
        public void Dispose()
        {
            _isParserThreadRunning = false;
            _parserManualReset.Set();

            _SFTPManager.DataFrameReceived -= OnSocketManagerDataFrameReceived;
        }

        /// <summary>
        /// Runs on the thread that raises DataFrameReceived and only enqueues, so the socket side
        /// is never held up by parsing.
        /// </summary>
        void OnSocketManagerDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            AddDataFrame(e.Data);
            CommunicationLogger.LogInfo("Packet received - length: " + e.Data.Length.ToString());
        }

        /// <summary>
        /// Only sets the flag. SendFile and SendMmrFile check it before each packet and raise
        /// OperationAborted through OnTransferError, which clears it again.
        /// </summary>
        public void AbortSending()
        {
            _isSendingMarkedForAbort = true;
            CommunicationLogger.LogInfo("Sending was marked for abort.");
        }

        #endregion

        #region internal control methods

        /// <summary>
        /// Returns every flag and the progress to idle, closes the header stream and, if the
        /// received file is still open for writing, closes and deletes it. Called from the
        /// constructor, before every begin frame, when a new XML frame interrupts a transfer, and
        /// on parse errors. The _receivedFileHandler reference and _fileStream are left as they
        /// are.
        /// </summary>
        public void Reset()
        {
            CommunicationLogger.LogInfo("Reseting transfer buffers.");

            _isOutgoingTransferInProgress = false;
            _isIncomingTransferInProgress = false;
            _isFileTransmissionInProgress = false;
            _isFileFrame = false;
            _currentProgress = 0;
            _isSendingMarkedForAbort = false;

            if (_receivedFileHandler != null)
            {
                // A FileStream reports CanWrite as false once it is closed, so a file that was
                // completed and closed is kept and only a file still being written is removed.
                if (_receivedFileHandler.File != null && _receivedFileHandler.File.CanWrite == true)
                {
                    CommunicationLogger.LogInfo("#11# Reset - close and dispose file");
                    _receivedFileHandler.File.Close();
                    _receivedFileHandler.File.Dispose();
                    GC.Collect();

                    // The file is deleted only after its stream has been closed; the name is still
                    // read from the closed stream.
                    if (File.Exists(_receivedFileHandler.File.Name))
                    {
                        CommunicationLogger.LogInfo("#12# Reset - delete file");
                        File.Delete(_receivedFileHandler.File.Name);
                    }
                }
                if (_receivedFileHandler.Stream != null) { _receivedFileHandler.Stream.Close(); }
            }
        }

        #endregion

        #region received data parser

        /// <summary>
        /// Parser loop. Bytes that do not yet form a full begin header stay in leftovers: for
        /// example a 60-byte first packet is returned whole by ParseBeginTransmissionFrame, the
        /// inner loop breaks with those 60 bytes kept, and a following 200-byte packet is parsed as
        /// a 260-byte block.
        /// </summary>
        void ReceivedFrameParserThreadHandler()
        {
            byte[] leftovers = new byte[0];
            while (_isParserThreadRunning)
            {
                while (_receivedPacketsQueue.Count > 0)
                {
                    byte[] packet = (byte[])_receivedPacketsQueue.Dequeue();

                    // Joins the carried bytes in front of the new packet so a frame split across
                    // packets is parsed in one piece.
                    byte[] data = new byte[leftovers.Length + packet.Length];
                    Array.Copy(leftovers, data, leftovers.Length);
                    Array.Copy(packet, 0, data, leftovers.Length, packet.Length);
                    leftovers = new byte[0];

                    if (_isIncomingTransferInProgress == false)
                    {
                        leftovers = ParseBeginTransmissionFrame(data);
                    }
                    else
                    {
                        leftovers = ParseTransmissionFrame(data);
                    }

                    // One packet can hold the end of one frame and the start of the next. Each
                    // parser returns the bytes past the frame it handled, and the started and
                    // finished events flip _isIncomingTransferInProgress, so every pass picks the
                    // parser for the next frame.
                    while (leftovers.Length != 0)
                    {
                        if (_isIncomingTransferInProgress == false)
                        {
                            //ako je manji od 100 onda je nepotpun pocetni frejm i treba da se kombinuje sa sledecim paketom
                            if (leftovers.Length < 100)
                            {
                                leftovers = leftovers;
                                break;
                            }
                            else
                            {
                                // At 100 bytes or more, every fixed-offset header field read by
                                // the begin parser, up to byte 95, is present.
                                leftovers = ParseBeginTransmissionFrame(leftovers);
                            }
                        }
                        else
                        {
                            // Continuation bytes of the transfer that is still open.
                            leftovers = ParseTransmissionFrame(leftovers);
                        }
                    }
                }

                // The queue is drained before waiting; a packet enqueued between WaitOne and Reset
                // is not lost because the inner loop checks Count again on the next pass. The
                // 5-second timeout also lets the loop notice a cleared run flag.
                Thread.Sleep(1);
                _parserManualReset.WaitOne(5000);
                _parserManualReset.Reset();
            }

            // On shutdown an open received file is closed but, unlike in Reset, not deleted.
            if (_receivedFileHandler != null)
            {
                if (_receivedFileHandler.File != null)
                {
                    CommunicationLogger.LogInfo("#13# ReceivedFrameParserThreadHandler - close and dispose file");
                    _receivedFileHandler.File.Close();
                    _receivedFileHandler.File.Dispose();
                    GC.Collect();
                }
            }
        }

        #endregion

        #region general event handling (operation, progress, error)

        /// <summary>
        /// Raised on the thread where the failure happened: the parser thread for received data,
        /// the caller for Send(string), or the sender thread for file sends.
        /// </summary>
        public event EventHandler<FetcherCommunicationErrorEventArgs> TransferError;

        //incoming
        public event EventHandler<StreamTransferStartedEventArgs> IncomingTransferStarted;
        /// <summary>
        /// Raised on the parser thread, carrying the receive state; for XML frames the message is
        /// in its Stream, and for file frames the closed File.
        /// </summary>
        public event EventHandler<StreamTransferFinishedEventArgs> IncomingTransferFinished;
        public event EventHandler<TransferProgressEventArgs> IncomingTransferProgressUpdate;

        //outgoing
        public event EventHandler<StreamTransferStartedEventArgs> OutgoingTransferStarted;
        /// <summary>
        /// Raised on the caller's thread for Send(string) and on the sender thread for SendFile and
        /// SendMmrFile.
        /// </summary>
        public event EventHandler<StreamTransferFinishedEventArgs> OutgoingTransferFinished;
        public event EventHandler<TransferProgressEventArgs> OutgoingTransferProgressUpdate;

        /// <summary>
        /// Suppresses repeated values: with 300 packets, packet 1 gives 0 and is not reported
        /// because the stored value is already 0, while packet 3 gives 1 and is reported. The
        /// stored value changes only when a handler is attached.
        /// </summary>
        void OnOutgoingUpdateProgress(int progress)
        {
            if (OutgoingTransferProgressUpdate != null)
            {
                if (_currentProgress != progress)
                {
                    OutgoingTransferProgressUpdate(this, new TransferProgressEventArgs(progress));
                    _currentProgress = progress;
                }
            }
        }

        /// <summary>
        /// The flag and progress are set before handlers run, so a handler already sees the
        /// transfer as in progress.
        /// </summary>
        void OnOutgoingTransferStarted(StreamTransferStartedEventArgs args)
        {
            CommunicationLogger.LogInfo("OutgoingTransferStarted");
            _isOutgoingTransferInProgress = true;
            _currentProgress = 0;

            if (OutgoingTransferStarted != null)
            {
                OutgoingTransferStarted(this, args);
            }
        }

        void OnOutgoingFinished(StreamTransferFinishedEventArgs args)
        {
            CommunicationLogger.LogInfo("OutgoingTransferFinished");
            _isOutgoingTransferInProgress = false;
            if (OutgoingTransferFinished != null) { OutgoingTransferFinished(this, args); }
        }

        /// <summary>
        /// Shares _currentProgress with outgoing reporting, so each value is compared with
        /// whichever direction reported last.
        /// </summary>
        void OnIncomingTransferProgressUpdate(int progress)
        {
            if (IncomingTransferProgressUpdate != null)
            {
                if (_currentProgress != progress)
                {
                    IncomingTransferProgressUpdate(this, new TransferProgressEventArgs(progress));
                    _currentProgress = progress;
                }
            }
        }

        /// <summary>
        /// Setting the flag here is what switches the parser thread to ParseTransmissionFrame for
        /// the rest of the frame.
        /// </summary>
        void OnIncomingTransferStarted(StreamTransferStartedEventArgs args)
        {
            CommunicationLogger.LogInfo("IncomingTransferStarted");
            _isIncomingTransferInProgress = true;
            _currentProgress = 0;

            if (IncomingTransferStarted != null)
            {
                IncomingTransferStarted(this, args);
            }
        }

        /// <summary>
        /// Clearing the flag sends the next bytes back to ParseBeginTransmissionFrame.
        /// </summary>
        public void OnIncomingTransferFinished(StreamTransferFinishedEventArgs args)
        {
            CommunicationLogger.LogInfo("IncomingTransferFinished");
            _isIncomingTransferInProgress = false;
            if (IncomingTransferFinished != null)
            {
                IncomingTransferFinished(this, args);
            }
        }

        void OnTransferError(FetcherCommunicationErrorEventArgs args)
        {
            // A send error or abort comes on a sender thread: it ends only the sending, the file being received stays open.
            if (Thread.CurrentThread == _receivedPacketsParserThread)
            {
                // Errors raised by parsing: Reset deletes any partly written file and returns the
                // parser to looking for begin frames.
                Reset();
            }
            else
            {
                _isOutgoingTransferInProgress = false;
                _isSendingMarkedForAbort = false;
            }
            if (TransferError != null)
            {
                TransferError(this, args);
            }
        }

        #endregion

        #region frame parsing

        /// <summary>
        /// Parses data that starts at a frame. Fewer than 100 bytes are returned untouched so they
        /// can be joined with the next packet. The 10 bytes at offset 38 hold the tag; an XML frame
        /// or a file frame is started, and completed if all of it is already here. Returns the
        /// bytes past the consumed frame. An unknown tag or any exception raises ParserError and
        /// drops the data.
        /// </summary>
        byte[] ParseBeginTransmissionFrame(byte[] dataBytes)
        {
            byte[] leftovers = new byte[0];

            try
            {
                CommunicationLogger.LogInfo("ParseBeginTransmissionFrame");
                //check for smaller packet
                if (dataBytes.Length < 100)
                {
                    CommunicationLogger.LogInfo("Returning with " + dataBytes.Length.ToString() + " leftovers.");
                    return dataBytes;
                }

                // The frame tag: 10 UTF-8 bytes from offset 38, either "<XmlFrame " or
                // "<FileFrame".
                string protocolFrameType = Encoding.UTF8.GetString(dataBytes, 38, 10);
                if (protocolFrameType == "<XmlFrame ")    //xml frame
                {
                    // A new frame ends whatever was being received; an unfinished file is closed
                    // and deleted.
                    Reset();

                    _isFileFrame = false;
                    // The frame length is 12 characters of decimal text at offset 56 and counts
                    // from the first byte of the frame. Text that is not a number makes
                    // Int64.Parse throw, which ends in ParserError.
                    string requiredMemoryStreamLength = Encoding.UTF8.GetString(dataBytes, 56, 12);
                    _receivedFileHandler = new StreamTransferFinishedEventArgs();
                    _receivedFileHandler.FrameType = StreamTransferFinishedEventArgs.SocketFrameType.XmlFrame;
                    _receivedFileHandler.ExpectedMemoryStreamLength = Int64.Parse(requiredMemoryStreamLength);

                    #region Recive frame
                    // Splits off the next frame: for an expected length of 500 and 800 bytes
                    // received, 500 bytes go into Stream and the 300 from offset 500 become
                    // leftovers. If exactly 500 or fewer arrived, all of it is buffered.
                    if (_receivedFileHandler.ExpectedMemoryStreamLength < dataBytes.Length)
                    {
                        leftovers = new byte[dataBytes.Length - _receivedFileHandler.ExpectedMemoryStreamLength];
                        Array.Copy(dataBytes, _receivedFileHandler.ExpectedMemoryStreamLength, leftovers, 0, leftovers.Length);

                        _receivedFileHandler.Stream.Write(dataBytes, 0, (int)_receivedFileHandler.ExpectedMemoryStreamLength);
                    }
                    else
                    {
                        _receivedFileHandler.Stream.Write(dataBytes, 0, dataBytes.Length);
                    }

                    // The whole frame is buffered. If not, the else branch marks the transfer as
                    // started so the following packets go to ParseTransmissionFrame.
                    if (_receivedFileHandler.Stream.Length >= _receivedFileHandler.ExpectedMemoryStreamLength)
                    {
                        // Decodes the frame text from the tag to the frame's end, for example 462
                        // characters for a 500-byte frame, to look for FILEDATA.
                        protocolFrameType = Encoding.UTF8.GetString(dataBytes, 38, (int)_receivedFileHandler.ExpectedMemoryStreamLength - 38);
                        #region parsing
                        // FILEDATA marks one part of a multi-part file; any other XML frame is a
                        // complete message.
                        if (protocolFrameType.Contains("FILEDATA"))
                        {
                            SocketXmlServices.MMRXmlParser mmrParser = new SocketXmlServices.MMRXmlParser(_receivedFileHandler.Stream);

                            // Part 1 creates the destination file, overwriting an existing one and
                            // closing any file left open by an earlier transfer.
                            if (mmrParser.IndexPart == 1)
                            {
                                if (_fileStream != null) { _fileStream.Close(); }
                                //no destination is requested through this builder, so a received file keeps its name in the working folder
                                _fileStream = new FileStream(PATDataBuilder.KeepInFolder(null, mmrParser.FileDestination), FileMode.Create);
                            }

                            // Parts are appended in the order they arrive; IndexPart is not used
                            // to position the data.
                            _fileStream.Write(mmrParser.FileData, 0, mmrParser.FileData.Length);

                            if (mmrParser.IndexPart == mmrParser.IndexCount)
                            {
                                if (_fileStream != null)
                                {
                                    _fileStream.Close();
                                    _fileStream.Dispose();
                                    _fileStream = null;
                                }
                                OnIncomingTransferFinished(_receivedFileHandler);
                            }

                            // Progress as the part index over the part count, rounded by
                            // Convert.ToInt32: part 3 of 8 gives 37.5, which rounds to 38.
                            OnIncomingTransferProgressUpdate(Convert.ToInt32(Convert.ToDouble(mmrParser.IndexPart) / Convert.ToDouble(mmrParser.IndexCount) * 100));

                            // Handles further complete frames packed behind the first one. Each
                            // frame's own length is read at offset 56; a frame that is not
                            // complete yet stops the loop and goes back to the parser thread as
                            // leftovers. These frames are handled as FILEDATA parts without
                            // checking their tag.
                            while (leftovers.Length >= _receivedFileHandler.ExpectedMemoryStreamLength)
                            {
                                requiredMemoryStreamLength = Encoding.UTF8.GetString(leftovers, 56, 12);
                                if (leftovers.Length < Int64.Parse(requiredMemoryStreamLength))
                                {
                                    break;
                                }

                                _receivedFileHandler = new StreamTransferFinishedEventArgs();
                                _receivedFileHandler.ExpectedMemoryStreamLength = Int64.Parse(requiredMemoryStreamLength);
                                _receivedFileHandler.Stream.Write(leftovers, 0, Convert.ToInt32(_receivedFileHandler.ExpectedMemoryStreamLength));

                                if (_receivedFileHandler.Stream.Length >= _receivedFileHandler.ExpectedMemoryStreamLength)
                                {
                                    mmrParser = new SocketXmlServices.MMRXmlParser(_receivedFileHandler.Stream);
                                    if (mmrParser.IndexPart == 1)
                                    {
                                        if (_fileStream != null) { _fileStream.Close(); }
                                        _fileStream = new FileStream(PATDataBuilder.KeepInFolder(null, mmrParser.FileDestination), FileMode.Create);
                                    }
                                    _fileStream.Write(mmrParser.FileData, 0, mmrParser.FileData.Length);

                                    if (mmrParser.IndexPart == mmrParser.IndexCount)
                                    {
                                        if (_fileStream != null)
                                        {
                                            _fileStream.Close();
                                            _fileStream.Dispose();
                                            _fileStream = null;
                                        }
                                        OnIncomingTransferFinished(_receivedFileHandler);
                                    }

                                    OnIncomingTransferProgressUpdate(Convert.ToInt32(Convert.ToDouble(mmrParser.IndexPart) / Convert.ToDouble(mmrParser.IndexCount) * 100));
                                }
                                else
                                {
                                    OnIncomingTransferStarted(new StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType.XmlFrame));
                                }

                                // Drops the frame just handled from the front of leftovers.
                                if (leftovers.Length >= _receivedFileHandler.ExpectedMemoryStreamLength)
                                {
                                    byte[] leftoversTemp = new byte[leftovers.Length - _receivedFileHandler.ExpectedMemoryStreamLength];
                                    Array.Copy(leftovers, _receivedFileHandler.ExpectedMemoryStreamLength, leftoversTemp, 0, leftoversTemp.Length);
                                    leftovers = leftoversTemp;
                                }
                            }
                        }
                        else
                        {
                            // A plain XML message is complete: any multi-part file still open is
                            // closed and kept, and the message is handed over in the receive
                            // state's Stream.
                            if (_fileStream != null)
                            {
                                _fileStream.Close();
                                _fileStream.Dispose();
                                _fileStream = null;
                            }
                            OnIncomingTransferFinished(_receivedFileHandler);
                        }
                        #endregion
                    }
                    else
                    {
                        // The frame is not complete, so the transfer is marked as started and the
                        // rest is appended by ParseTransmissionFrame until the expected length is
                        // reached.
                        OnIncomingTransferStarted(new StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType.XmlFrame));
                    }
                    #endregion
                }
                else if (protocolFrameType == "<FileFrame")    //file frame
                {
                    // A file frame is a header of ExpectedMemoryStreamLength bytes followed by
                    // ExpectedFileStreamLength raw file bytes; both lengths are 12-character
                    // decimal fields, at offsets 57 and 83.
                    Reset();
                    _isFileFrame = true;
                    string requiredMemoryStreamLength = Encoding.UTF8.GetString(dataBytes, 57, 12);
                    _receivedFileHandler = new StreamTransferFinishedEventArgs();
                    _receivedFileHandler.FrameType = StreamTransferFinishedEventArgs.SocketFrameType.FileFrame;
                    _receivedFileHandler.ExpectedMemoryStreamLength = Int64.Parse(requiredMemoryStreamLength);

                    string receivedFileStreamLength = Encoding.UTF8.GetString(dataBytes, 83, 12);
                    _receivedFileHandler.ExpectedFileStreamLength = Int64.Parse(receivedFileStreamLength);

                    // Raised before any data is written, so even a frame that completes in this
                    // packet switches the parser to continuation mode until Finished switches it
                    // back.
                    OnIncomingTransferStarted(new StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType.FileFrame));

                    #region Recive frame
                    // Strictly greater: the header is complete and at least one file byte follows.
                    // Otherwise all bytes are buffered and ParseTransmissionFrame opens the file
                    // once the header is complete.
                    if (dataBytes.Length > _receivedFileHandler.ExpectedMemoryStreamLength)
                    {
                        _receivedFileHandler.Stream.Write(dataBytes, 0, (int)_receivedFileHandler.ExpectedMemoryStreamLength);

                        _isFileTransmissionInProgress = true;
                        // The header's "fileDestinition" parameter names the target file;
                        // Directory.CreateDirectory lets nested paths be created, and
                        // FileMode.Create overwrites an existing file.
                        SocketXmlServices.XmlParser reader = new SocketXmlServices.XmlParser(_receivedFileHandler.Stream);

                        if (reader.Parameters["fileDestinition"] != null)
                        {
                            string destination = PATDataBuilder.KeepInFolder(null, reader.Parameters["fileDestinition"]);
                            Directory.CreateDirectory(Path.GetDirectoryName(destination));

                            CommunicationLogger.LogInfo("#01# ParseBeginTransmissionFrame - creating file");
                            _receivedFileHandler.File = new FileStream(destination, FileMode.Create);
                        }
                        else
                        {
                            // Without a destination the frame cannot be stored: ParserError resets
                            // the state and the whole block, including any following frames, is
                            // dropped.
                            OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError));
                            CommunicationLogger.LogInfo("TransferError - File destinition not found.");
                            return new byte[0];
                        }

                        //if there are any leftovers, keep them aside and write only the file part
                        if ((dataBytes.Length - _receivedFileHandler.ExpectedMemoryStreamLength) > _receivedFileHandler.ExpectedFileStreamLength)
                        {
                            // With a 200-byte header, a 1000-byte file and 1500 bytes received,
                            // file bytes 200 to 1199 are written and the 300 bytes from offset
                            // 1200 are returned as leftovers.
                            leftovers = new byte[dataBytes.Length - (int)_receivedFileHandler.ExpectedMemoryStreamLength - (int)_receivedFileHandler.ExpectedFileStreamLength];
                            Array.Copy(dataBytes, (int)_receivedFileHandler.ExpectedMemoryStreamLength + (int)_receivedFileHandler.ExpectedFileStreamLength, leftovers, 0, (leftovers.Length));

                            CommunicationLogger.LogInfo("#02# ParseBeginTransmissionFrame - writing to file");
                            _receivedFileHandler.File.Write(dataBytes, (int)_receivedFileHandler.ExpectedMemoryStreamLength, (int)_receivedFileHandler.ExpectedFileStreamLength);
                        }
                        else
                        {
                            CommunicationLogger.LogInfo("#03# ParseBeginTransmissionFrame - writing to file");
                            // Everything after the header belongs to the file: with a 200-byte
                            // header and 700 bytes received, 500 file bytes are written.
                            _receivedFileHandler.File.Write(dataBytes, (int)_receivedFileHandler.ExpectedMemoryStreamLength, (int)(dataBytes.Length - _receivedFileHandler.ExpectedMemoryStreamLength));
                        }

                        // The file is complete within this packet: it is closed, so Reset will not
                        // delete it, and the receive state with the closed File is passed to
                        // IncomingTransferFinished.
                        if (_receivedFileHandler.File.Length >= _receivedFileHandler.ExpectedFileStreamLength)
                        {
                            _isFileTransmissionInProgress = false;
                            CommunicationLogger.LogInfo("#04# ParseBeginTransmissionFrame - close and dispose file");
                            _receivedFileHandler.File.Close();
                            _receivedFileHandler.File.Dispose();
                            GC.Collect();
                            OnIncomingTransferFinished(_receivedFileHandler);
                        }
                    }
                    else
                    {
                        // The header is still incomplete, so all bytes are buffered.
                        _receivedFileHandler.Stream.Write(dataBytes, 0, dataBytes.Length);
                    }
                    #endregion
                }
                else
                {
                    // ParserError runs Reset on the parser thread; the unrecognised bytes are not
                    // returned, so they are discarded.
                    OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError));
                    CommunicationLogger.LogInfo("TransferError - FrameTag not recognized: " + Encoding.UTF8.GetString(dataBytes));
                }

                CommunicationLogger.LogInfo("Returning with " + leftovers.Length.ToString() + " leftovers.");
                return leftovers;
            }
            catch (Exception e)
            {
                // Failures such as a non-numeric length field or a read past the end of the data
                // become ParserError, and the data is dropped.
                OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError));
                CommunicationLogger.LogInfo("TransferError - ExceptionOccured: " + e.Message + " " + e.StackTrace);
                return new byte[0];
            }
        }

        /// <summary>
        /// Continues the frame in progress. A new XML begin frame interrupts it; otherwise the
        /// bytes complete a file frame's header, go into its file, or extend an XML frame. Returns
        /// the bytes past the end of the current frame.
        /// </summary>
        byte[] ParseTransmissionFrame(byte[] dataBytes)
        {
            try
            {
                CommunicationLogger.LogInfo("ParseTransmissionFrame");
                byte[] leftovers = new byte[0];

                //begin transmission frame detected
                if (dataBytes.Length > 100 && Encoding.UTF8.GetString(dataBytes, 38, 10) == "<XmlFrame ")
                {
                    // Only an XML tag is recognised here. The current transfer is reset, which
                    // deletes an unfinished file, and the whole block is returned so the parser
                    // thread, now idle, re-reads it with ParseBeginTransmissionFrame.
                    Reset();
                    leftovers = dataBytes;
                    CommunicationLogger.LogInfo("Returning with " + leftovers.Length.ToString() + " leftovers.");
                    return leftovers;
                }
                if (_isFileFrame == true)
                {
                    if (_isFileTransmissionInProgress)
                    {
                        //if there are any leftovers, keep them aside and write only the file part
                        if (_receivedFileHandler.File.Length + dataBytes.Length > _receivedFileHandler.ExpectedFileStreamLength)
                        {
                            // With 1000 file bytes expected, 900 written and 250 received, 100
                            // bytes go into the file and the 150 from offset 100 are returned.
                            leftovers = new byte[dataBytes.Length - (int)_receivedFileHandler.ExpectedFileStreamLength + (int)_receivedFileHandler.File.Length];
                            Array.Copy(dataBytes, (int)_receivedFileHandler.ExpectedFileStreamLength - (int)_receivedFileHandler.File.Length, leftovers, 0, (leftovers.Length));

                            CommunicationLogger.LogInfo("#05# ParseTransmissionFrame - writing to file");
                            _receivedFileHandler.File.Write(dataBytes, 0, (int)_receivedFileHandler.ExpectedFileStreamLength - (int)_receivedFileHandler.File.Length);
                        }
                        else
                        {
                            CommunicationLogger.LogInfo("#06# ParseTransmissionFrame - writing to file");
                            _receivedFileHandler.File.Write(dataBytes, 0, dataBytes.Length);
                        }

                        // Progress counts the buffered header plus the file bytes written, as a
                        // share of the receive state's ExpectedLength, truncated by the int cast.
                        int progress = (int)(((float)_receivedFileHandler.Stream.Length + (float)_receivedFileHandler.File.Length) / _receivedFileHandler.ExpectedLength * 100);
                        OnIncomingTransferProgressUpdate(progress);

                        if (_receivedFileHandler.File.Length >= _receivedFileHandler.ExpectedFileStreamLength)
                        {
                            _isFileTransmissionInProgress = false;

                            CommunicationLogger.LogInfo("#07# ParseTransmissionFrame - close and dispose file");
                            _receivedFileHandler.File.Close();
                            _receivedFileHandler.File.Dispose();
                            GC.Collect();
                            OnIncomingTransferFinished(_receivedFileHandler);
                        }
                    }
                    else
                    {
                        #region memory stream filling
                        // Header bytes still missing: 300 expected with 120 buffered leaves 180.
                        // More than 180 received completes the header and sends the rest to the
                        // file. Exactly 180 only completes the header, and the file is opened on
                        // the next packet, when headerRemaining is 0.
                        int headerRemaining = (int)_receivedFileHandler.ExpectedMemoryStreamLength - (int)_receivedFileHandler.Stream.Length;
                        if (dataBytes.Length > headerRemaining)
                        {
                            _receivedFileHandler.Stream.Write(dataBytes, 0, headerRemaining);

                            _isFileTransmissionInProgress = true;
                            SocketXmlServices.XmlParser reader = new SocketXmlServices.XmlParser(_receivedFileHandler.Stream);

                            // The same destination rule as in the begin parser; a missing
                            // "fileDestinition" raises ParserError and drops the block.
                            if (reader.Parameters["fileDestinition"] != null)
                            {
                                string destination = PATDataBuilder.KeepInFolder(null, reader.Parameters["fileDestinition"]);
                                Directory.CreateDirectory(Path.GetDirectoryName(destination));

                                CommunicationLogger.LogInfo("#08# ParseTransmissionFrame - creating file");
                                _receivedFileHandler.File = new FileStream(destination, FileMode.Create);
                            }
                            else
                            {
                                CommunicationLogger.LogInfo("TransferError - File destinition not found.");
                                OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError));
                                return new byte[0];
                            }

                            CommunicationLogger.LogInfo("#09# ParseTransmissionFrame - writing to file");
                            _receivedFileHandler.File.Write(dataBytes, headerRemaining, dataBytes.Length - headerRemaining);

                            // The file completed within this packet, so it is closed and reported;
                            // otherwise progress is reported.
                            if (_receivedFileHandler.File.Length >= _receivedFileHandler.ExpectedFileStreamLength)
                            {
                                _isFileTransmissionInProgress = false;
                                CommunicationLogger.LogInfo("#10# ParseTransmissionFrame - close and dispose file");
                                _receivedFileHandler.File.Close();
                                _receivedFileHandler.File.Dispose();
                                GC.Collect();
                                OnIncomingTransferFinished(_receivedFileHandler);
                            }
                            else
                            {
                                int progress = (int)(((float)_receivedFileHandler.Stream.Length + (float)_receivedFileHandler.File.Length) / _receivedFileHandler.ExpectedLength * 100);
                                OnIncomingTransferProgressUpdate(progress);
                            }
                        }
                        else
                        {
                            // Header still incomplete; progress counts only the buffered header
                            // bytes.
                            _receivedFileHandler.Stream.Write(dataBytes, 0, dataBytes.Length);

                            int progress = (int)((float)_receivedFileHandler.Stream.Length / (float)_receivedFileHandler.ExpectedLength * 100);
                            OnIncomingTransferProgressUpdate(progress);
                        }
                        #endregion
                    }
                }
                else
                {
                    // Completes an XML frame: 500 expected with 300 buffered and 350 received
                    // writes 200 bytes and returns the 150 from offset 200.
                    if ((_receivedFileHandler.Stream.Length + dataBytes.Length) >= _receivedFileHandler.ExpectedMemoryStreamLength)
                    {
                        leftovers = new byte[dataBytes.Length - (int)_receivedFileHandler.ExpectedMemoryStreamLength + (int)_receivedFileHandler.Stream.Length];
                        Array.Copy(dataBytes, (int)_receivedFileHandler.ExpectedMemoryStreamLength - (int)_receivedFileHandler.Stream.Length, leftovers, 0, (leftovers.Length));

                        _receivedFileHandler.Stream.Write(dataBytes, 0, (int)_receivedFileHandler.ExpectedMemoryStreamLength - (int)_receivedFileHandler.Stream.Length);
                        // Rewinds so the reader gets the frame from its first byte.
                        _receivedFileHandler.Stream.Position = 0;

                        // Unlike the begin parser, which decodes from offset 38, the whole frame
                        // is read as text here.
                        string data = new StreamReader(_receivedFileHandler.Stream, Encoding.UTF8).ReadToEnd();

                        // The same multi-part file handling as in the begin parser, but no
                        // progress event is raised here, and frames behind this one go back to the
                        // parser thread as leftovers.
                        if (data.Contains("FILEDATA"))
                        {
                            SocketXmlServices.MMRXmlParser mmrParser = new SocketXmlServices.MMRXmlParser(_receivedFileHandler.Stream);

                            if (mmrParser.IndexPart == 1)
                            {
                                if (_fileStream != null) { _fileStream.Close(); }
                                _fileStream = new FileStream(PATDataBuilder.KeepInFolder(null, mmrParser.FileDestination), FileMode.Create);
                            }

                            _fileStream.Write(mmrParser.FileData, 0, mmrParser.FileData.Length);

                            if (mmrParser.IndexPart == mmrParser.IndexCount)
                            {
                                if (_fileStream != null)
                                {
                                    _fileStream.Close();
                                    _fileStream.Dispose();
                                    _fileStream = null;
                                }
                                OnIncomingTransferFinished(_receivedFileHandler);
                            }
                        }
                        else
                        {
                            // A plain XML message is complete: any open multi-part file is closed,
                            // and the receive state holding the message is reported.
                            if (_fileStream != null)
                            {
                                _fileStream.Close();
                                _fileStream.Dispose();
                                _fileStream = null;
                            }
                            OnIncomingTransferFinished(_receivedFileHandler);
                        }
                    }
                    else
                    {
                        // The frame is still incomplete, so the bytes are appended.
                        _receivedFileHandler.Stream.Write(dataBytes, 0, dataBytes.Length);
                    }
                }

                CommunicationLogger.LogInfo("Returning with " + leftovers.Length.ToString() + " leftovers.");
                return leftovers;
            }
            catch (Exception e)
            {
                // A failure in continuation parsing resets the transfer, since this runs on the
                // parser thread, and drops the block.
                OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError));
                CommunicationLogger.LogInfo("TransferError - ExceptionOccured: " + e.Message + " " + e.StackTrace);
                return new byte[0];
            }
        }

        #endregion

        #region frame sending

        /// <summary>
        /// Public entry for received bytes. The packet is enqueued before the event is set, so the
        /// woken thread finds it.
        /// </summary>
        public void AddDataFrame(byte[] dataBytes)
        {
            _receivedPacketsQueue.Enqueue(dataBytes);
            _parserManualReset.Set();
        }

        /// <summary>
        /// Sends synchronously on the caller's thread through the manager's Send. The UTF-8 bytes
        /// are cut into _bufferSize chunks: 2500 bytes with a 1024-byte buffer become packets of
        /// 1024, 1024 and 452. An empty string sends nothing but still raises started and finished.
        /// A zero buffer size makes Convert.ToInt32 throw on the infinite or NaN count, which is
        /// reported as ParserError.
        /// </summary>
        public void Send(string data)
        {
            try
            {
                MemoryStream dataStream = new MemoryStream(Encoding.UTF8.GetBytes(data));

                int packetCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dataStream.Length) / Convert.ToDouble(_bufferSize)));
                int leftToReadLength = (int)dataStream.Length;
                int readLength = 0;

                OnOutgoingTransferStarted(new StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType.XmlFrame));
                CommunicationLogger.LogInfo("(1)Sending packets: " + packetCount.ToString());
                for (int i = 0; i < packetCount; i++)
                {
                    // For the last chunk the remainder is read as is, and leftToReadLength is not
                    // decreased because the loop ends there.
                    if (leftToReadLength > _bufferSize)
                    {
                        readLength = _bufferSize;
                        leftToReadLength -= readLength;
                    }
                    else
                    {
                        readLength = leftToReadLength;
                    }

                    byte[] packet = new byte[readLength];
                    dataStream.Read(packet, 0, readLength);

                    _SFTPManager.Send(packet);
                }

                OnOutgoingFinished(new StreamTransferFinishedEventArgs());
                dataStream.Close();
            }
            catch (Exception e)
            {
                // Reported as ParserError. Off the parser thread only the outgoing state is
                // cleared.
                OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError));
                CommunicationLogger.LogInfo("TransferError - ExceptionOccured: " + e.Message + " " + e.StackTrace);
            }
        }

        public void Send(string command, Dictionary<string, string> parameters)
        {
        }

        /// <summary>
        /// Send File
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameters">"fileDestinition"</param>
        /// <param name="filePath">Path to file</param>
        public void SendFile(string command, Dictionary<string, string> parameters, string filePath)
        {
            (new Thread(() =>
            {
                // Runs on a new thread, so SendFile returns at once. The XML header from
                // xmlBuilder.Stream is sent first and the raw file bytes follow, with the header's
                // last packet topped up with file bytes. With a 300-byte header, a 2000-byte file
                // and a 1024-byte buffer there are 3 packets: 300 header bytes plus 724 file
                // bytes, then 1024 file bytes, then 252.
                try
                {
                    #region send procedure
                    SocketXmlServices.XmlBuilder xmlBuilder = new SocketXmlServices.XmlBuilder();
                    xmlBuilder.Command = command;
                    xmlBuilder.Parameters = parameters;
                    xmlBuilder.File = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    MemoryStream dataStream = xmlBuilder.Stream;

                    // The packet count covers the header and the file together, rounded up.
                    int packetCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(dataStream.Length + xmlBuilder.File.Length) / Convert.ToDouble(_bufferSize)));
                    int leftToReadDataStreamLength = (int)dataStream.Length;
                    int leftToReadFileStreamLength = (int)xmlBuilder.File.Length;
                    int readLength = 0;
                    bool fileReadFlag = false;
                    _currentProgress = 0;
                    OnOutgoingTransferStarted(new StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType.FileFrame));
                    CommunicationLogger.LogInfo("Sending file packets: " + packetCount.ToString());

                    for (int i = 0; i < packetCount; i++)
                    {
                        // Each packet waits 5 ms, and an abort is checked before every packet.
                        System.Threading.Thread.Sleep(5);

                        if (_isSendingMarkedForAbort == true)
                        {
                            // Aborting raises OperationAborted; on this sender thread
                            // OnTransferError clears the abort and outgoing flags.
                            OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.OperationAborted));
                            return;
                        }

                        //reading packet from Xml frame
                        if (fileReadFlag == false)
                        {
                            if (leftToReadDataStreamLength > _bufferSize)
                            {
                                //not all Xml frame content could be read from this packet, reading it again
                                readLength = _bufferSize;
                                leftToReadDataStreamLength -= readLength;

                                byte[] packet = new byte[readLength];
                                dataStream.Read(packet, 0, readLength);

                                _SFTPManager.SendSFTP(packet);
                            }
                            else
                            {
                                readLength = leftToReadDataStreamLength;
                                byte[] packet;

                                // A single packet holds the whole header and the whole file, sized
                                // exactly to their sum.
                                if (packetCount == 1)
                                {
                                    //reading file in the same packet as Xml Frame
                                    packet = new byte[dataStream.Length + xmlBuilder.File.Length];
                                    dataStream.Read(packet, 0, readLength);
                                    xmlBuilder.File.Read(packet, readLength, (int)xmlBuilder.File.Length);
                                }
                                else
                                {
                                    //not all packet could be filled with Xml frame content, filling it with file content
                                    packet = new byte[_bufferSize];
                                    dataStream.Read(packet, 0, readLength);
                                    xmlBuilder.File.Read(packet, readLength, _bufferSize - readLength);
                                    // File bytes remaining after topping up the packet: 2000 -
                                    // 1024 + 300 = 1276 in the example above. From then on packets
                                    // are cut from the file alone.
                                    leftToReadFileStreamLength = leftToReadFileStreamLength - _bufferSize + readLength;
                                    fileReadFlag = true;
                                }

                                _SFTPManager.SendSFTP(packet);
                            }
                        }
                        //reading packet from file frame
                        else
                        {
                            if (leftToReadFileStreamLength > _bufferSize)
                            {
                                readLength = _bufferSize;
                                leftToReadFileStreamLength -= readLength;

                                byte[] packet = new byte[readLength];
                                xmlBuilder.File.Read(packet, 0, readLength);

                                _SFTPManager.SendSFTP(packet);
                            }
                            else
                            {
                                readLength = leftToReadFileStreamLength;

                                byte[] packet = new byte[readLength];
                                xmlBuilder.File.Read(packet, 0, readLength);

                                _SFTPManager.SendSFTP(packet);
                            }
                        }

                        // Progress by packets sent: the first of 3 packets gives 33.
                        int progress = (int)((float)(i + 1) / (float)packetCount * 100);
                        OnOutgoingUpdateProgress(progress);
                    }

                    xmlBuilder.File.Close();
                    dataStream.Close();

                    var args = new StreamTransferFinishedEventArgs()
                    {
                        FrameType = StreamTransferFinishedEventArgs.SocketFrameType.FileFrame
                    };
                    OnOutgoingFinished(args);
                    #endregion
                }
                catch (Exception e)
                {
                    // Any failure in sending, including opening the file, is reported as
                    // SendingError.
                    OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SendingError));
                    CommunicationLogger.LogInfo("TransferError - ExceptionOccured: " + e.Message + " " + e.StackTrace);
                }
            })
            { Priority = ThreadPriority.Highest }).Start();
        }

        /// <summary>
        /// Sends a file on a new thread as a series of self-contained XML messages, each built by
        /// xmlBuilder.StreamMMR with the part's data in base64. xmlBuilder.Parameters is the
        /// caller's dictionary, and the part keys are written into it before StreamMMR is read
        /// again for each part, so the caller's dictionary is changed.
        /// </summary>
        public void SendMmrFile(string command, Dictionary<string, string> parameters, string filePath)
        {
            (new Thread(() =>
            {
                try
                {
                    // When "FileOperation" is present no data is sent, yet
                    // OutgoingTransferFinished is still raised, without OutgoingTransferStarted.
                    if (!parameters.ContainsKey("FileOperation"))
                    {
                        SocketXmlServices.XmlBuilder xmlBuilder = new SocketXmlServices.XmlBuilder();
                        xmlBuilder.Command = command;
                        xmlBuilder.Parameters = parameters;
                        xmlBuilder.File = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                        MemoryStream dataStream = xmlBuilder.StreamMMR;

                        // Only the file length sets the part count, because each part gets its own
                        // header: 2500 bytes with a 1024-byte buffer give parts of 1024, 1024 and
                        // 452. An empty file gives 0 parts and sends nothing.
                        int packetCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(xmlBuilder.File.Length) / Convert.ToDouble(_bufferSize)));
                        int leftToReadDataStreamLength = (int)dataStream.Length;
                        int readLength = 0;
                        _currentProgress = 0;
                        OnOutgoingTransferStarted(new StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType.FileFrame));
                        CommunicationLogger.LogInfo("Sending file packets: " + packetCount.ToString());

                        // Set before the loop, so every part's message carries the same PartCount.
                        parameters["PartCount"] = packetCount.ToString();

                        for (int i = 0; i < packetCount; i++)
                        {
                            System.Threading.Thread.Sleep(5);

                            // A lost connection ends the send with SendingError before the next
                            // part.
                            if (!_SFTPManager.IsConnected)
                            {
                                OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SendingError));
                                return;
                            }

                            if (_isSendingMarkedForAbort == true)
                            {
                                OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.OperationAborted));
                                return;
                            }

                            // The remaining file length caps the last part.
                            readLength = (int)Math.Min(_bufferSize, xmlBuilder.File.Length - xmlBuilder.File.Position);

                            byte[] packet = new byte[readLength];
                            xmlBuilder.File.Read(packet, 0, readLength);

                            // PartIndex counts from 1 up to PartCount.
                            parameters["PartIndex"] = (i + 1).ToString();
                            parameters["FileData"] = Convert.ToBase64String(packet);

                            // The message is rebuilt from the updated dictionary so it carries
                            // this part's index and data.
                            dataStream = xmlBuilder.StreamMMR;
                            leftToReadDataStreamLength = (int)dataStream.Length;

                            // The whole message goes out in one SendSFTP call, even when it is
                            // longer than _bufferSize; base64 alone turns 1024 file bytes into
                            // 1368 characters.
                            byte[] packetToSend = new byte[leftToReadDataStreamLength];
                            dataStream.Read(packetToSend, 0, (leftToReadDataStreamLength));

                            _SFTPManager.SendSFTP(packetToSend);

                            // Progress by parts sent, for example 66 after part 2 of 3.
                            int progress = (int)((float)(i + 1) / (float)packetCount * 100);
                            OnOutgoingUpdateProgress(progress);
                        }

                        xmlBuilder.File.Close();
                        dataStream.Close();
                    }
                    var args = new StreamTransferFinishedEventArgs()
                    {
                        FrameType = StreamTransferFinishedEventArgs.SocketFrameType.FileFrame
                    };
                    // Raised for both branches, with the frame type set to FileFrame.
                    OnOutgoingFinished(args);
                }
                catch (Exception e)
                {
                    // Failures in building or sending a part are reported as SendingError, which
                    // clears only the outgoing state.
                    OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SendingError));
                    CommunicationLogger.LogInfo("TransferError - ExceptionOccured: " + e.Message + " " + e.StackTrace);
                }
            })
            { Priority = ThreadPriority.Highest }).Start();
        }

        #endregion
    }
}
