/*
 * Reassembles byte chunks delivered by a SocketsManager into framed XML messages or received
 * files, and splits outgoing text, XML commands and files into chunks of the manager's buffer
 * size. Incoming chunks are queued by AddDataFrame, and one background thread drains the queue.
 * That thread feeds the bytes to ParseBeginTransmissionFrame while no incoming transfer is open
 * and to ParseTransmissionFrame while one is. Each parse returns the bytes past the frame it
 * consumed, which are parsed again. The receiving state, the in-progress flags and the progress
 * value are shared by the parser thread and the sender threads; Reset clears them, and Dispose
 * ends the parser loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using SocketXmlServices;

namespace NorveLor.CommunicationHandlers.Sockets
{
	class PATDataBuilder : IDisposable
	{
		SocketsManager _socketsManager;
		bool _isSendingMarkedForAbort;
		bool _isOutgoingTransferInProgress;
		bool _isIncomingTransferInProgress;
		/// <summary>
		/// Chooses how ParseTransmissionFrame treats continuation bytes: as the header and body of
		/// a file frame, or as the rest of an XML frame; the constructor's Reset clears it before
		/// any frame arrives.
		/// </summary>
		bool _isFileFrame=true;
		/// <summary>
		/// Set once a file frame's header is complete and its target file is open; from then on,
		/// continuation bytes are written straight to the file.
		/// </summary>
		bool _isFileTransmissionInProgress;
		int _timeout = 10000;
		/// <summary>
		/// Last percentage raised, shared by incoming and outgoing progress so an unchanged value
		/// is not raised twice; each transfer start puts it back to 0.
		/// </summary>
		int _currentProgress;
		/// <summary>
		/// Chunk size for every outgoing send, copied once from the manager at construction.
		/// </summary>
		int _bufferSize;
		/// <summary>
		/// Cleared by Dispose; the parser loop checks it only after draining the queue and waiting,
		/// so it stops after its current pass.
		/// </summary>
		bool _isParserThreadRunning=true;

		Thread _receivedPacketsParserThread;
		/// <summary>
		/// Signalled by AddDataFrame to wake the parser early; without a signal the parser still
		/// rechecks the queue every 5 seconds.
		/// </summary>
		ManualResetEvent _parserManualReset = new ManualResetEvent(false);
		/// <summary>
		/// Synchronized wrapper, because socket callbacks enqueue while the parser thread dequeues.
		/// </summary>
		Queue _receivedPacketsQueue;
		/// <summary>
		/// State of the frame being received: header bytes, expected lengths and, for file frames,
		/// the open target file; it is also the argument of IncomingTransferFinished.
		/// </summary>
		StreamTransferFinishedEventArgs _receivedFileHandler;
		/// <summary>
		/// Target of a file sent as a series of FILEDATA XML parts: part 1 opens it and the last
		/// part closes it. Reset does not touch it, so it stays open across the separate XML frames
		/// that carry the parts.
		/// </summary>
		FileStream _fileStream;
		/// <summary>
		/// Destination of the last FILEREQUEST sent; KeepInFolder uses its folder for received
		/// files, and the working folder while it is still null.
		/// </summary>
		string _requestedDestination;

		/// <summary>
		/// The event subscription comes last, so no chunk reaches the queue before the receiving
		/// state has been reset.
		/// </summary>
		public PATDataBuilder( SocketsManager socket )
		{
			_socketsManager = socket;
			_bufferSize = _socketsManager.BufferSize;

			// PacketParser
			_receivedPacketsParserThread = new Thread( ReceivedFrameParserThreadHandler );
			// Must be assigned before Start below, because the new thread reads the queue at once.
			_receivedPacketsQueue = Queue.Synchronized( new Queue() );
			_receivedPacketsParserThread.Start();

			Reset();
			_socketsManager.DataFrameReceived += OnSocketManagerDataFrameReceived;
		}
		/// <summary>
		/// Wakes the parser so its loop sees the cleared flag and exits; the parser then closes an
		/// open received file on its own thread. The FILEDATA stream in _fileStream is not closed
		/// here.
		/// </summary>
		public void Dispose()
		{
			_isParserThreadRunning = false;
			_parserManualReset.Set();
			_socketsManager.DataFrameReceived -= OnSocketManagerDataFrameReceived;
		}

		/// <summary>
		/// Only enqueues the chunk, so parsing does not hold up the thread that raised the event.
		/// </summary>
		void OnSocketManagerDataFrameReceived( object sender, FetcherDataReceivedEventArgs e )
		{
			AddDataFrame( e.Data );
			CommunicationLogger.LogInfo( "Packet received - length: " + e.Data.Length );
		}

		/// <summary>
		/// Only SendFile and SendMmrFile read this flag, once before each chunk; they then raise
		/// TransferError with OperationAborted and stop.
		/// </summary>
		public void AbortSending()
		{
			_isSendingMarkedForAbort = true;
			CommunicationLogger.LogInfo( "Sending was marked for abort." );
		}

		/// <summary>
		/// Called before each new begin frame, on parser-thread errors and when an XML frame
		/// interrupts a transfer. A received file that can still be written counts as unfinished:
		/// it is closed and deleted from disc. _receivedFileHandler itself stays assigned.
		/// </summary>
		public void Reset()
		{
			CommunicationLogger.LogInfo( "Reseting transfer buffers." );
			_isOutgoingTransferInProgress = false;
			_isIncomingTransferInProgress = false;
			_isFileTransmissionInProgress = false;
			_isFileFrame = false;
			_currentProgress = 0;
			_isSendingMarkedForAbort = false;

			if ( _receivedFileHandler != null )
			{
				if ( _receivedFileHandler.File != null && _receivedFileHandler.File.CanWrite )
				{
					CommunicationLogger.LogInfo("#11# Reset - close and dispose file");
					_receivedFileHandler.File.Close();
					_receivedFileHandler.File.Dispose();
					System.GC.Collect();

					// vymaz rozpracovany subor
					if ( File.Exists( _receivedFileHandler.File.Name ) )
					{
						CommunicationLogger.LogInfo("#12# Reset - delete file");
						File.Delete( _receivedFileHandler.File.Name );
					}
				}

				// The header stream is closed whether or not a file was open, so the old handler
				// cannot be reused after a reset.
				if (_receivedFileHandler.Stream != null)
				{
					_receivedFileHandler.Stream.Close();
				}
			}
		}

		#region --- Packet Parser ---------------------------------------------

		/// <summary>
		/// Bytes are carried between chunks only while idle and under 100 bytes. For example, a
		/// 60-byte chunk comes back unchanged from ParseBeginTransmissionFrame and is kept in
		/// rawData. The next 80-byte chunk is then appended to it, and the parser sees 140 bytes.
		/// </summary>
		void ReceivedFrameParserThreadHandler()
		{
			byte[] rawData = new byte[ 0 ];
			while ( _isParserThreadRunning )
			{
				// All queued chunks are handled before the thread waits again.
				while ( _receivedPacketsQueue.Count > 0 )
				{
					// Prve naplnenie v celom rade
					byte [] dataBytes = (byte [])_receivedPacketsQueue.Dequeue();
					byte[] appendBytes = new byte[ rawData.Length + dataBytes.Length ];
					Array.Copy( rawData, appendBytes, rawData.Length );
					Array.Copy( dataBytes, 0, appendBytes, rawData.Length,dataBytes.Length );
					// Cleared before parsing; only the short remainder kept further down survives
					// into the next chunk.
					rawData = new byte[ 0 ];

					if ( !_isIncomingTransferInProgress )
					{
						appendBytes = ParseBeginTransmissionFrame( appendBytes );
					}
					else
					{
						appendBytes = ParseTransmissionFrame( appendBytes );
					}

					// Repeats until the chunk is used up. When ParseTransmissionFrame meets a new
					// XML frame, it resets and hands back all its bytes, so the next pass parses
					// them as a begin frame.
					while ( appendBytes.Length != 0 )
					{
						if ( !_isIncomingTransferInProgress )
						{
							// Fewer than 100 bytes are too short for the fixed-offset header
							// reads, so they wait for the next chunk.
							if ( appendBytes.Length < 100 )
							{
								rawData = appendBytes;
								break;
							}
							appendBytes = ParseBeginTransmissionFrame( appendBytes );
						}
						else
						{
							appendBytes = ParseTransmissionFrame( appendBytes );
						}
					}
				}

				// The event is reset right after waking, so the next wait blocks until
				// AddDataFrame signals again or 5 seconds pass.
				Thread.Sleep( 1 );

				_parserManualReset.WaitOne( 5000 );
				_parserManualReset.Reset();
			}

			// Reached only after Dispose; the open received file is closed but, unlike in Reset,
			// it is not deleted.
			if ( _receivedFileHandler != null && _receivedFileHandler.File != null )
			{
				CommunicationLogger.LogInfo("#13# ReceivedFrameParserThreadHandler - close and dispose file");
				_receivedFileHandler.File.Close();
				_receivedFileHandler.File.Dispose();
				System.GC.Collect();
			}
		}
		#endregion -------------------------------------------------------------

		#region --- Events -----------------------------------------------
		/// <summary>
		/// Raised from the parser thread for receive errors and from sender threads for send
		/// errors, so handlers run on those threads.
		/// </summary>
		public event EventHandler<FetcherCommunicationErrorEventArgs> TransferError;
		public event EventHandler<StreamTransferStartedEventArgs> IncomingTransferStarted;
		public event EventHandler<StreamTransferFinishedEventArgs> IncomingTransferFinished;
		public event EventHandler<TransferProgressEventArgs> IncomingTransferProgressUpdate;

		public event EventHandler<StreamTransferStartedEventArgs> OutgoingTransferStarted;
		public event EventHandler<StreamTransferFinishedEventArgs> OutgoingTransferFinished;
		public event EventHandler<TransferProgressEventArgs> OutgoingTransferProgressUpdate;

		/// <summary>
		/// The value is stored only when a handler is attached, so with no subscriber
		/// _currentProgress stays at its last stored value.
		/// </summary>
		void OnOutgoingUpdateProgress( int progress )
		{
			if ( OutgoingTransferProgressUpdate != null && _currentProgress != progress )
			{
				OutgoingTransferProgressUpdate( this, new TransferProgressEventArgs( progress ) );
				_currentProgress = progress;
			}
		}
		/// <summary>
		/// The in-progress flag is set before handlers run, so they already see the transfer as
		/// active.
		/// </summary>
		void OnOutgoingTransferStarted( StreamTransferStartedEventArgs args )
		{
			CommunicationLogger.LogInfo( "OutgoingTransferStarted" );
			_isOutgoingTransferInProgress = true;
			_currentProgress = 0;
			if ( OutgoingTransferStarted != null )
			{
				OutgoingTransferStarted( this, args );
			}
		}
		void OnOutgoingFinished( StreamTransferFinishedEventArgs args )
		{
			CommunicationLogger.LogInfo( "OutgoingTransferFinished" );
			_isOutgoingTransferInProgress = false;
			if ( OutgoingTransferFinished != null )
			{
				OutgoingTransferFinished( this, args );
			}
		}
		void OnIncomingTransferProgressUpdate( int progress )
		{
			if ( IncomingTransferProgressUpdate != null && _currentProgress != progress )
			{
				IncomingTransferProgressUpdate( this, new TransferProgressEventArgs( progress ) );
				_currentProgress = progress;
			}
		}
		/// <summary>
		/// Setting this flag is what sends later chunks to ParseTransmissionFrame instead of to
		/// begin-frame parsing.
		/// </summary>
		void OnIncomingTransferStarted( StreamTransferStartedEventArgs args )
		{
			CommunicationLogger.LogInfo( "IncomingTransferStarted" );
			_isIncomingTransferInProgress = true;
			_currentProgress = 0;
			if ( IncomingTransferStarted != null )
			{
				IncomingTransferStarted( this,args );
			}
		}
		/// <summary>
		/// Clearing the flag sends the next chunk back to begin-frame parsing.
		/// </summary>
		void OnIncomingTransferFinished( StreamTransferFinishedEventArgs args )
		{
			CommunicationLogger.LogInfo( "IncomingTransferFinished" );
			_isIncomingTransferInProgress = false;
			if ( IncomingTransferFinished != null )
			{
				IncomingTransferFinished( this, args );
			}
		}
		void OnTransferError( FetcherCommunicationErrorEventArgs args )
		{
			// A send error or abort comes on a sender thread: it ends only the sending, the file being received stays open.
			if ( Thread.CurrentThread == _receivedPacketsParserThread )
			{
				// On the parser thread, Reset drops the whole incoming state and deletes a partly
				// written received file, so the next chunk is parsed as a new frame.
				Reset();
			}
			else
			{
				_isOutgoingTransferInProgress = false;
				_isSendingMarkedForAbort = false;
			}
			if ( TransferError != null )
			{
				TransferError( this, args );
			}
		}
		#endregion -------------------------------------------------------

		#region --- Receiving methods ---------------------------------------
		/// <summary>
		/// Where a file the peer sends is kept: only the name it gives, in the folder of the destination
		/// this side requested (the working folder when none was requested), so a frame cannot place
		/// the file anywhere else on the disc.
		/// </summary>
		internal static string KeepInFolder( string requested, string destination )
		{
			// Only the folder of the requested path is kept, so a requested path without a
			// trailing separator loses its last segment. An empty or null request becomes "." plus
			// a separator, whose directory part is the working folder. For example, a requested
			// "out/a.bin" and a destination "../x/r.txt" give "<working folder>/out/r.txt".
			string folder = Path.GetDirectoryName( Path.GetFullPath( string.IsNullOrEmpty( requested ) ? "." + Path.DirectorySeparatorChar : requested ) );
			return Path.Combine( folder, Path.GetFileName( destination ) );
		}

		/// <summary>
		/// Takes bytes that begin a frame and returns the bytes after that frame, or the input
		/// unchanged if it is under 100 bytes. The 10 bytes at offset 38 are read as a UTF-8 tag
		/// that selects an XML frame or a file frame.
		/// </summary>
		byte[] ParseBeginTransmissionFrame( byte[] dataBytes )
		{
			try
			{
				CommunicationLogger.LogInfo("ParseBeginTransmissionFrame");

				byte[] leftoverByte = new byte[0];

				if (dataBytes.Length < 100)
				{
					CommunicationLogger.LogInfo("Returning with " + dataBytes.Length + " leftovers.");
					return dataBytes;
				}

				string FrameType = Encoding.UTF8.GetString(dataBytes, 38, 10);

				if (FrameType == "<XmlFrame ")
				{
					// Each new frame starts from a reset state, which also deletes any received
					// file that was not finished.
					Reset();
					_isFileFrame = false;
					// The XML frame's total length is taken from 12 text characters at offset 56;
					// text that long.Parse cannot read throws and ends in the catch as
					// ParserError.
					string memoryStreamLength = Encoding.UTF8.GetString(dataBytes, 56, 12);

					_receivedFileHandler = new StreamTransferFinishedEventArgs();
					_receivedFileHandler.FrameType = StreamTransferFinishedEventArgs.SocketFrameType.XmlFrame;
					_receivedFileHandler.ExpectedMemoryStreamLength = long.Parse(memoryStreamLength);

					//ak dostanem aj nieco dalsie
					if (_receivedFileHandler.ExpectedMemoryStreamLength < dataBytes.Length)
					{
						leftoverByte = new byte[dataBytes.Length - _receivedFileHandler.ExpectedMemoryStreamLength];

						Array.Copy(dataBytes, (int)_receivedFileHandler.ExpectedMemoryStreamLength, leftoverByte, 0, leftoverByte.Length);
						_receivedFileHandler.Stream.Write(dataBytes, 0, (int)_receivedFileHandler.ExpectedMemoryStreamLength);
					}
					else
					{
						_receivedFileHandler.Stream.Write(dataBytes, 0, dataBytes.Length);
					}


					//ak mam v streame VSETKO
					if (_receivedFileHandler.Stream.Length >= _receivedFileHandler.ExpectedMemoryStreamLength)
					{						
						// The whole frame text from offset 38 is decoded only to look for
						// FILEDATA.
						FrameType = Encoding.UTF8.GetString(dataBytes, 38, (int)_receivedFileHandler.ExpectedMemoryStreamLength - 38);

						// A FILEDATA frame carries one part of a file. Part 1 creates or truncates
						// the target, each part appends its FileData, and the part whose IndexPart
						// equals IndexCount closes the file and raises IncomingTransferFinished.
						// With 3 parts, progress is 33, 67 and then 100, raised after the finished
						// event.
						if(FrameType.Contains("FILEDATA"))
						{						
							MMRXmlParser mmrParser = new MMRXmlParser(_receivedFileHandler.Stream);

							if (mmrParser.IndexPart == 1)
							{
								if (_fileStream != null) { _fileStream.Close(); }
								_fileStream = new FileStream(KeepInFolder(_requestedDestination, mmrParser.FileDestination), FileMode.Create);
							}

							_fileStream.Write(mmrParser.FileData, 0, mmrParser.FileData.Length);

							if (mmrParser.IndexPart == mmrParser.IndexCount)
							{
								if(_fileStream!=null)
								{
									_fileStream.Close();
									_fileStream.Dispose();
									_fileStream = null;
								}
								OnIncomingTransferFinished(_receivedFileHandler);
							}
							OnIncomingTransferProgressUpdate(Convert.ToInt32(Convert.ToDouble(mmrParser.IndexPart)/Convert.ToDouble(mmrParser.IndexCount)*100));

							// The leftovers may already hold further complete frames. The next
							// frame's length is read at offset 56; if the leftovers are shorter,
							// the loop stops and they are returned for later. Each frame taken
							// here is handed to MMRXmlParser as another part.
							while (leftoverByte.Length >= _receivedFileHandler.ExpectedMemoryStreamLength)
							{
								memoryStreamLength = Encoding.UTF8.GetString(leftoverByte, 56, 12);
								if (leftoverByte.Length < long.Parse(memoryStreamLength))
								{
									break;
								}

								_receivedFileHandler = new StreamTransferFinishedEventArgs();
								_receivedFileHandler.ExpectedMemoryStreamLength = long.Parse(memoryStreamLength);

								_receivedFileHandler.Stream.Write(leftoverByte, 0, Convert.ToInt32(_receivedFileHandler.ExpectedMemoryStreamLength));

								//ak mam v streame VSETKO
								if (_receivedFileHandler.Stream.Length >= _receivedFileHandler.ExpectedMemoryStreamLength)
								{
									mmrParser = new MMRXmlParser(_receivedFileHandler.Stream);
									if (mmrParser.IndexPart == 1)
									{
										if (_fileStream != null) { _fileStream.Close(); }
										_fileStream = new FileStream(KeepInFolder(_requestedDestination, mmrParser.FileDestination), FileMode.Create);
									}
									_fileStream.Write(mmrParser.FileData, 0, mmrParser.FileData.Length);

									if(mmrParser.IndexPart == mmrParser.IndexCount)
									{
										if (_fileStream != null)
										{
											_fileStream.Close();
											_fileStream.Dispose();
											_fileStream = null;
										}
										OnIncomingTransferFinished(_receivedFileHandler);
									}
									OnIncomingTransferProgressUpdate(Convert.ToInt32(Convert.ToDouble( mmrParser.IndexPart) / Convert.ToDouble( mmrParser.IndexCount) * 100));
								}
								else
								{
									OnIncomingTransferStarted(new StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType.XmlFrame));
								}

								// The frame just handled is cut off the front of the leftovers
								// before the loop checks again.
								if (_receivedFileHandler.ExpectedMemoryStreamLength <= leftoverByte.Length)
								{
									byte[] temp = new byte[leftoverByte.Length - _receivedFileHandler.ExpectedMemoryStreamLength];

									Array.Copy(leftoverByte, (int)(_receivedFileHandler.ExpectedMemoryStreamLength), temp, 0, temp.Length);
									leftoverByte = temp;
								}
							}
						}
						else//file nema data
						{
							// An XML frame without FILEDATA is a complete message; a FILEDATA file
							// still open is closed, not deleted, before the finished event.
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
						// The frame runs past this chunk, so the transfer is marked open and later
						// chunks complete it in ParseTransmissionFrame.
						OnIncomingTransferStarted(new StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType.XmlFrame));
					}
				}
				else if (FrameType == "<FileFrame")
				{
					Reset();
					_isFileFrame = true;
					// The file frame's header length is read at offset 57 and the file length at
					// offset 83, each as 12 text characters.
					string memoryStreamLength = Encoding.UTF8.GetString(dataBytes, 57, 12);

					_receivedFileHandler = new StreamTransferFinishedEventArgs();
					_receivedFileHandler.FrameType = StreamTransferFinishedEventArgs.SocketFrameType.FileFrame;
					_receivedFileHandler.ExpectedMemoryStreamLength = long.Parse(memoryStreamLength);

					memoryStreamLength = Encoding.UTF8.GetString(dataBytes, 83, 12);
					_receivedFileHandler.ExpectedFileStreamLength = long.Parse(memoryStreamLength);
					// Started is raised at once, so if the file does not fit in this chunk, the
					// following chunks go to ParseTransmissionFrame.
					OnIncomingTransferStarted(new StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType.FileFrame));

					//ak mam information frame level, je v nom aj trocha dat
					if (dataBytes.Length > _receivedFileHandler.ExpectedMemoryStreamLength)
					{
						_receivedFileHandler.Stream.Write(dataBytes, 0, (int)_receivedFileHandler.ExpectedMemoryStreamLength);
						_isFileTransmissionInProgress = true;
						XmlParser parsedInfFrame = new XmlParser(_receivedFileHandler.Stream);
						// Without a fileDestinition parameter, the transfer is reset and the rest
						// of the chunk is discarded.
						if (parsedInfFrame.Parameters["fileDestinition"] != null)
						{
							string destination = KeepInFolder(_requestedDestination, parsedInfFrame.Parameters["fileDestinition"]);
							Directory.CreateDirectory(Path.GetDirectoryName(destination));
							CommunicationLogger.LogInfo("#01# ParseBeginTransmissionFrame - creating file");
							_receivedFileHandler.File = new FileStream(destination, FileMode.Create);
						}
						else
						{
							OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError));
							CommunicationLogger.LogInfo("TransferError - File destinition not found.");
							return new byte[0];
						}
						//ak dostanem aj nieco dalsie(data z filu)
						if (dataBytes.Length - _receivedFileHandler.ExpectedMemoryStreamLength > _receivedFileHandler.ExpectedFileStreamLength) //prvy
						{
							leftoverByte = new byte[dataBytes.Length - (int)_receivedFileHandler.ExpectedMemoryStreamLength - (int)_receivedFileHandler.ExpectedFileStreamLength];

							Array.Copy(dataBytes, (int)_receivedFileHandler.ExpectedMemoryStreamLength + (int)_receivedFileHandler.ExpectedFileStreamLength, leftoverByte, 0, leftoverByte.Length);
							CommunicationLogger.LogInfo("#02# ParseBeginTransmissionFrame - writing to file");
							_receivedFileHandler.File.Write(dataBytes, (int)_receivedFileHandler.ExpectedMemoryStreamLength, (int)_receivedFileHandler.ExpectedFileStreamLength);
						}
						else //prvy+druhy
						{
							CommunicationLogger.LogInfo("#03# ParseBeginTransmissionFrame - writing to file");
							_receivedFileHandler.File.Write(dataBytes, (int)_receivedFileHandler.ExpectedMemoryStreamLength, dataBytes.Length - (int)_receivedFileHandler.ExpectedMemoryStreamLength);
						}

						if (_receivedFileHandler.File.Length >= _receivedFileHandler.ExpectedFileStreamLength)
						{
							CommunicationLogger.LogInfo("#04# ParseBeginTransmissionFrame - close and dispose file");
							_receivedFileHandler.File.Close();
							_receivedFileHandler.File.Dispose();
							System.GC.Collect();
							OnIncomingTransferFinished(_receivedFileHandler);
						}
					}
					else //ak je tam len IF frame
					{
						_receivedFileHandler.Stream.Write(dataBytes, 0, dataBytes.Length);
				    }
				}
				else
				{
					// An unknown tag drops the chunk and logs it in full as text.
					OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError));
					CommunicationLogger.LogInfo("TransferError - FrameTag not recognized: " + Encoding.UTF8.GetString(dataBytes));
				}
				CommunicationLogger.LogInfo("Returning with " + leftoverByte.Length + " leftovers.");
				return leftoverByte;
			}
			catch (Exception ex)
			{
				OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError));
				CommunicationLogger.LogInfo("TransferError - ExceptionOccured: " + ex.Message + " " + ex.StackTrace);
				return new byte[0];
			}
		}

		/// <summary>
		/// Continues the transfer that ParseBeginTransmissionFrame opened and returns any bytes
		/// past its end, which the parser loop parses again.
		/// </summary>
		byte[] ParseTransmissionFrame( byte[] dataBytes )
		{
			try
			{
				CommunicationLogger.LogInfo("ParseTransmissionFrame");

				byte[] leftoverByte = new byte[0];

				//mohli by sme sa chytit do goby:) ak mame file, keby sme najskor poslali monitoring frame a az potom start naseho filu
				if (dataBytes.Length > 100)
				{
					string FrameType = Encoding.UTF8.GetString(dataBytes, 38, 10);

					if (FrameType == "<XmlFrame ")
					{
						Reset();
						leftoverByte = dataBytes;

						CommunicationLogger.LogInfo("Returning with " + leftoverByte.Length + " leftovers.");
						return leftoverByte;
					}
				}

				//FileFrame
				if (_isFileFrame)
				{
					if (_isFileTransmissionInProgress)
					{
						//ak dalsia dasta dnes pojdu z tybra a tuto akcia doplni moj file, tak sa mi to nehodi
						if (_receivedFileHandler.File.Length + dataBytes.Length > _receivedFileHandler.ExpectedFileStreamLength)
						{
							leftoverByte = new byte[
							dataBytes.Length - (int)_receivedFileHandler.ExpectedFileStreamLength + (int)_receivedFileHandler.File.Length];
							Array.Copy(dataBytes, (int)_receivedFileHandler.ExpectedFileStreamLength - (int)_receivedFileHandler.File.Length, leftoverByte, 0, leftoverByte.Length);
							CommunicationLogger.LogInfo("#05# ParseTransmissionFrame - writing to file");
							_receivedFileHandler.File.Write(dataBytes, 0, (int)_receivedFileHandler.ExpectedFileStreamLength - (int)_receivedFileHandler.File.Length);
						}
						else//pokracujem v zapisovani suboru
						{
							CommunicationLogger.LogInfo("#06# ParseTransmissionFrame - writing to file");
							_receivedFileHandler.File.Write(dataBytes, 0, dataBytes.Length);
						}

						
						// Header and file bytes together are counted against ExpectedLength, and
						// the value is truncated. For example, 120 header bytes and 560 file bytes
						// against 1120 give 60.
						int progress = (int)(((float)_receivedFileHandler.Stream.Length + (float)_receivedFileHandler.File.Length) / _receivedFileHandler.ExpectedLength * 100);
						OnIncomingTransferProgressUpdate(progress);

						if (_receivedFileHandler.File.Length >= _receivedFileHandler.ExpectedFileStreamLength)
						{
							_isFileTransmissionInProgress = false;
							CommunicationLogger.LogInfo("#07# ParseTransmissionFrame - close and dispose file");
							_receivedFileHandler.File.Close();
							_receivedFileHandler.File.Dispose();
							System.GC.Collect();
							OnIncomingTransferFinished(_receivedFileHandler);
						}
					}
					else//file frame and not in progress
					{
						//dosiel drz celu IF, aj trocha filu
						int headerRemaining = (int)_receivedFileHandler.ExpectedMemoryStreamLength - (int)_receivedFileHandler.Stream.Length;
						if (dataBytes.Length > headerRemaining)
						{
							_receivedFileHandler.Stream.Write(dataBytes, 0, headerRemaining);
							_isFileTransmissionInProgress = true;
							XmlParser parsedInfFrame = new XmlParser(_receivedFileHandler.Stream);
							if (parsedInfFrame.Parameters["fileDestinition"] != null)
							{
								string destination = KeepInFolder(_requestedDestination, parsedInfFrame.Parameters["fileDestinition"]);
								Directory.CreateDirectory(Path.GetDirectoryName(destination));
								CommunicationLogger.LogInfo("#08# ParseTransmissionFrame - creating file");
								_receivedFileHandler.File = new FileStream(destination, System.IO.FileMode.Create);
							}
							else
							{
								CommunicationLogger.LogInfo("TransferError - File destinition not found.");
								OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError));
								return new byte[0];
							}
							CommunicationLogger.LogInfo("#09# ParseTransmissionFrame - writing to file");
							_receivedFileHandler.File.Write(dataBytes, headerRemaining, dataBytes.Length - headerRemaining);
							if (_receivedFileHandler.File.Length >= _receivedFileHandler.ExpectedFileStreamLength)
							{
								_isFileTransmissionInProgress = false;
								CommunicationLogger.LogInfo("#10# ParseTransmissionFrame - close and dispose file");
								_receivedFileHandler.File.Close();
								_receivedFileHandler.File.Dispose();
								System.GC.Collect();
								OnIncomingTransferFinished(_receivedFileHandler);
							}
							else
							{
								int progress = (int)(((float)_receivedFileHandler.Stream.Length + (float)_receivedFileHandler.File.Length) / _receivedFileHandler.ExpectedLength * 100);
								OnIncomingTransferProgressUpdate(progress);
							}
						}
						else//nepristiel cely frame
						{
							// The header is still incomplete, so the whole chunk goes into the
							// stream and only progress is raised.
							_receivedFileHandler.Stream.Write(dataBytes, 0, dataBytes.Length);
							int progress = (int)(((float)_receivedFileHandler.Stream.Length) / _receivedFileHandler.ExpectedLength * 100);
							OnIncomingTransferProgressUpdate(progress);
			            }
					}
				}
				else//xml
				{
					// With 500 bytes expected, 300 stored and a 250-byte chunk, 200 bytes complete
					// the frame and 50 are returned as leftovers.
					if (_receivedFileHandler.Stream.Length + dataBytes.Length >= _receivedFileHandler.ExpectedMemoryStreamLength)
					{
						leftoverByte = new byte[dataBytes.Length - (int)_receivedFileHandler.ExpectedMemoryStreamLength + (int)_receivedFileHandler.Stream.Length];
						Array.Copy(dataBytes, (int)_receivedFileHandler.ExpectedMemoryStreamLength - (int)_receivedFileHandler.Stream.Length, leftoverByte, 0, leftoverByte.Length);

						_receivedFileHandler.Stream.Write(dataBytes, 0, (int)_receivedFileHandler.ExpectedMemoryStreamLength - (int)_receivedFileHandler.Stream.Length);

						// The stream is rewound so the whole frame text can be read to look for
						// FILEDATA.
						_receivedFileHandler.Stream.Position = 0;
						StreamReader sr = new StreamReader(_receivedFileHandler.Stream, Encoding.UTF8);	
						var parsedxml = sr.ReadToEnd();

						if (parsedxml.Contains("FILEDATA"))
						{
							MMRXmlParser mmrParser = new MMRXmlParser(_receivedFileHandler.Stream);

							// The same part handling as in ParseBeginTransmissionFrame, but no
							// progress is raised for these parts.
							if (mmrParser.IndexPart == 1)
							{
								if (_fileStream != null) { _fileStream.Close(); }
								_fileStream = new FileStream(KeepInFolder(_requestedDestination, mmrParser.FileDestination), FileMode.Create);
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
						else//file nema data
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
						_receivedFileHandler.Stream.Write(dataBytes, 0, dataBytes.Length);
					}
				}
				CommunicationLogger.LogInfo("Returning with " + leftoverByte.Length + " leftovers.");
				return leftoverByte;
			}
			catch (Exception ex)
			{
				OnTransferError( new FetcherCommunicationErrorEventArgs( FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError ) );
				CommunicationLogger.LogInfo( "TransferError - ExceptionOccured: " + ex.Message + " " + ex.StackTrace );
				return new byte[0];
			}
		}

		/// <summary>
		/// The chunk is enqueued before the signal, so the woken parser finds it in the queue.
		/// </summary>
		public void AddDataFrame( byte[] dataBytes )
		{
			_receivedPacketsQueue.Enqueue( dataBytes );
			_parserManualReset.Set();
		}
		#endregion ------------------------------------------------------------

		#region --- Sending methods -----------------------------------------

		/// <summary>
		/// Runs on the caller's thread, unlike the other send methods. For example, 2500 bytes with
		/// a buffer size of 1024 give 3 packets of 1024, 1024 and 452 bytes. An empty string sends
		/// no packets but still raises started and finished.
		/// </summary>
		public void Send( string data )
		{
			try
			{
				byte[] bytesBuffer;
				MemoryStream stream = new MemoryStream( Encoding.UTF8.GetBytes( data ) );
				int numberOfPackets = Convert.ToInt32( Math.Ceiling( Convert.ToDouble( stream.Length ) / Convert.ToDouble( _bufferSize ) ) );
				int streamLength = (int)stream.Length;
				int bytesRead = 0;

				OnOutgoingTransferStarted( new StreamTransferStartedEventArgs( StreamTransferFinishedEventArgs.SocketFrameType.XmlFrame ) );

				CommunicationLogger.LogInfo( "(1)Sending packets: " + numberOfPackets );
				for ( int i = 0; i < numberOfPackets; i++ )
				{
					if ( streamLength > _bufferSize )
					{
						bytesRead = _bufferSize;
						streamLength -= bytesRead;
					}
					else
					{
						bytesRead = streamLength;
					}
					bytesBuffer = new byte[ bytesRead ];
					stream.Read( bytesBuffer, 0, bytesRead );
					_socketsManager.Send( bytesBuffer );
				}
				OnOutgoingFinished( new StreamTransferFinishedEventArgs() );
				stream.Close();
			}
			catch ( Exception ex )
			{
				OnTransferError( new FetcherCommunicationErrorEventArgs( FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError ) );
				CommunicationLogger.LogInfo( "TransferError - ExceptionOccured: " + ex.Message + " " + ex.StackTrace );

			}
		}
		/// <summary>
		/// Returns at once: each call builds and sends its XML on a new highest-priority thread.
		/// Separate calls are not ordered against each other here, and the parameters dictionary is
		/// read later on that thread.
		/// </summary>
		public void Send( string command, Dictionary<string,string> parameters )
		{
			// A file that comes back for this request is kept in the folder of its destination.
			if ( command == "FILEREQUEST" )
			{
				// Read on the caller's thread before the sending thread starts; a FILEREQUEST
				// without this key throws KeyNotFoundException to the caller.
				_requestedDestination = parameters["fileDestinition"];
			}
			Thread t = new Thread( ()=>
			{
				try
				{
					byte[] bytesBuffer;
					XmlBuilder xmlBuilder = new XmlBuilder();
					xmlBuilder.Command = command;
					xmlBuilder.Parameters = parameters;
					MemoryStream stream = xmlBuilder.Stream;
					int numberOfPackets = Convert.ToInt32( Math.Ceiling( Convert.ToDouble( stream.Length ) / Convert.ToDouble( _bufferSize ) ) );
					int streamLength = (int)stream.Length;
					int bytesRead = 0;

					OnOutgoingTransferStarted( new StreamTransferStartedEventArgs( StreamTransferFinishedEventArgs.SocketFrameType.XmlFrame ) );
					CommunicationLogger.LogInfo( "(2)Sending packets: " + numberOfPackets );
					for ( int i = 0; i < numberOfPackets; i++ )
					{
						if ( streamLength > _bufferSize )
						{
							bytesRead = _bufferSize;
							streamLength -= bytesRead;
						}
						else
						{
							bytesRead = streamLength;
						}

						bytesBuffer = new byte[ bytesRead ];
						stream.Read( bytesBuffer, 0, bytesRead );

						_socketsManager.Send( bytesBuffer );
					}
					OnOutgoingFinished( new StreamTransferFinishedEventArgs());
					stream.Close();
				}
				catch ( Exception ex )
				{
					OnTransferError( new FetcherCommunicationErrorEventArgs( FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError ) );
					CommunicationLogger.LogInfo( "TransferError - ExceptionOccured: " + ex.Message + " " + ex.StackTrace );

				}
			} );
			t.Priority= ThreadPriority.Highest;
			t.Start();
		}

		/// <summary>
		/// Sends the XML header and then the raw file. The packet that finishes the header is
		/// topped up with the start of the file, so the header and the file together fill whole
		/// packets.
		/// </summary>
		public void SendFile( string command, Dictionary<string, string> parameters, string filePath )
		{
			Thread t = new Thread( () =>
			{
				try
				{
					byte[] bytesBuffer;
					XmlBuilder xmlBuilder = new XmlBuilder();
					xmlBuilder.Command = command;
					xmlBuilder.Parameters = parameters;
					xmlBuilder.File = new FileStream(filePath, FileMode.Open, FileAccess.Read);
					MemoryStream stream = xmlBuilder.Stream;
					// Packets are counted over the header and the file together. For example, a
					// 300-byte header and a 3000-byte file with a buffer size of 1024 give 4
					// packets.
					int numberOfPackets = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(stream.Length + xmlBuilder.File.Length) / Convert.ToDouble(_bufferSize)));
					int streamLength = (int)stream.Length;
					int streamLengthFile = (int)xmlBuilder.File.Length;
					int bytesRead = 0;
					bool onlyFile = false;

					_currentProgress = 0;
					OnOutgoingTransferStarted( new StreamTransferStartedEventArgs( StreamTransferFinishedEventArgs.SocketFrameType.FileFrame ) );
					CommunicationLogger.LogInfo( "Sending file packets: " + numberOfPackets );
					for ( int i = 0; i < numberOfPackets; i++ )
					{
						Thread.Sleep( 5 );
						if ( _isSendingMarkedForAbort )
						{
							OnTransferError( new FetcherCommunicationErrorEventArgs( FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.OperationAborted ) );
							return;
						}
						if ( !onlyFile )
						{
							if ( streamLength > _bufferSize )
							{
								bytesRead = _bufferSize;
								streamLength -= bytesRead;

								bytesBuffer = new byte[bytesRead];
								stream.Read( bytesBuffer, 0, bytesRead );
								_socketsManager.Send( bytesBuffer );
							}
							else
							{
								//kopirujes Iframe a aj file
								bytesRead = streamLength;

								// If everything fits in one packet, the header and the whole file
								// go out in a single buffer.
								if (numberOfPackets == 1)
								{
									bytesBuffer = new byte[stream.Length + xmlBuilder.File.Length];
									stream.Read(bytesBuffer, 0, bytesRead);
									xmlBuilder.File.Read(bytesBuffer, bytesRead, (int)xmlBuilder.File.Length);
								}
								else
								{
									// Continuing the example: 300 header bytes and 724 file bytes
									// fill the first packet. This leaves 3000 - 1024 + 300 = 2276
									// file bytes, sent as 1024, 1024 and 228.
									bytesBuffer = new byte[_bufferSize];
									stream.Read(bytesBuffer, 0, bytesRead);
									xmlBuilder.File.Read(bytesBuffer, bytesRead, _bufferSize - bytesRead);
									streamLengthFile = streamLengthFile - _bufferSize + bytesRead;
									onlyFile = true;
								}

								_socketsManager.Send( bytesBuffer );
							}
						}
						else
						{
							if (streamLengthFile > _bufferSize)
							{
								bytesRead = _bufferSize;
								streamLengthFile -= bytesRead;

								bytesBuffer = new byte[bytesRead];
								xmlBuilder.File.Read(bytesBuffer, 0, bytesRead);
								_socketsManager.Send(bytesBuffer);
							}
							else
							{
								bytesRead = streamLengthFile;

								bytesBuffer = new byte[bytesRead];
								xmlBuilder.File.Read(bytesBuffer, 0, bytesRead);
								_socketsManager.Send(bytesBuffer);
							}
						}
						// Progress counts packets, not bytes, so 4 packets report 25, 50, 75 and
						// 100.
						int progress = ( int ) (( float ) ( i + 1 ) / ( float ) numberOfPackets * 100);
						OnOutgoingUpdateProgress( progress );
					}
					xmlBuilder.File.Close();
					stream.Close();
					var eventArgs = new StreamTransferFinishedEventArgs();
					eventArgs.FrameType = StreamTransferFinishedEventArgs.SocketFrameType.FileFrame;
					OnOutgoingFinished(eventArgs);
				}
				catch ( Exception ex )
				{
					OnTransferError( new FetcherCommunicationErrorEventArgs( FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SendingError ) );
					CommunicationLogger.LogInfo( "TransferError - ExceptionOccured: " + ex.Message + " " + ex.StackTrace );

				}
			} );
			t.Priority = ThreadPriority.Highest;
			t.Start();
		}

		/// <summary>
		/// Without a FileOperation entry, the file is cut into chunks of the buffer size. Each
		/// chunk is Base64 encoded into FileData, together with PartIndex and PartCount, rebuilt as
		/// XML through StreamMMR and sent with one Send call. These three entries are written into
		/// the caller's own dictionary. With FileOperation present, nothing is sent and only the
		/// finished event is raised.
		/// </summary>
		public void SendMmrFile(string command, Dictionary<string, string> parameters, string filePath)
		{
			Thread t = new Thread(() =>
		   {
			   try
			   {
				   byte[] bytesBuffer;

				   //je to create, ja poslem rovno file operation
				   if (!parameters.ContainsKey("FileOperation"))
				   {
					   XmlBuilder xmlBuilder = new XmlBuilder();
					   xmlBuilder.Command = command;
					   xmlBuilder.Parameters = parameters;
					   xmlBuilder.File = new FileStream(filePath, FileMode.Open, FileAccess.Read);
					   MemoryStream stream = xmlBuilder.StreamMMR;
					   // The part count comes from the file length alone. For example, 2500 bytes
					   // with a buffer size of 1024 give 3 parts.
					   int numberOfPackets = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(xmlBuilder.File.Length) / Convert.ToDouble(_bufferSize)));
					   int streamLength = (int)stream.Length;

					   _currentProgress = 0;
					   OnOutgoingTransferStarted(new StreamTransferStartedEventArgs(StreamTransferFinishedEventArgs.SocketFrameType.FileFrame));
					   CommunicationLogger.LogInfo("Sending file packets: " + numberOfPackets);

					   parameters["PartCount"] = numberOfPackets.ToString();

					   for (int i = 0; i < numberOfPackets; i++)
					   {
						   Thread.Sleep(5);
						   // A lost connection is checked before each part and ends the send with
						   // SendingError.
						   if (!_socketsManager.IsConnected)
						   {
							   OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SendingError));
							   return;
						   }
						   if (_isSendingMarkedForAbort)
						   {
							   OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.OperationAborted));
							   return;
						   }

						   bytesBuffer = new byte[_bufferSize];
						   // The buffer is cut down to the bytes actually read, so the last of the
						   // 3 parts in the example holds 452 bytes.
						   Array.Resize(ref bytesBuffer, xmlBuilder.File.Read(bytesBuffer, 0, _bufferSize));

						   parameters["PartIndex"] = (i + 1).ToString();
						   // Base64 makes each part larger than the buffer size; 1024 bytes become
						   // 1368 characters.
						   parameters["FileData"] = Convert.ToBase64String(bytesBuffer);

						   stream = xmlBuilder.StreamMMR;
						   streamLength = (int)stream.Length;

						   byte[] buffer = new byte[streamLength];
						   stream.Read(buffer, 0, streamLength);

						   _socketsManager.Send(buffer);

						   int progress = (int)((float)(i + 1) / (float)numberOfPackets * 100);
						   OnOutgoingUpdateProgress(progress);
					   }

					   xmlBuilder.File.Close();
					   stream.Close();
				   }

				   var eventArgs = new StreamTransferFinishedEventArgs();
				   eventArgs.FrameType = StreamTransferFinishedEventArgs.SocketFrameType.FileFrame;
				   OnOutgoingFinished(eventArgs);
			   }
			   catch (Exception ex)
			   {
				   OnTransferError(new FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SendingError));
				   CommunicationLogger.LogInfo("TransferError - ExceptionOccured: " + ex.Message + " " + ex.StackTrace);

			   }
		   });
			t.Priority = ThreadPriority.Highest;
			t.Start();
		}

		#endregion ---------------------------------------------------------
	}
}
