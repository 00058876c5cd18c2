/*
 * Drives an MMR620 meter through two request/reply sequences over the shared
 * SearchObject.DataManager link. RetrieveStructureConfig sends an enable command and retries it on
 * a non-ACK reply. It then asks banks 1 to 10 in turn for their last used cell and reports a
 * BanksAndCellsConfig. ReadStructure takes such a config and keeps the banks with a positive last
 * cell; GetData and ReceivedMesType then alternate, one cell per request, until every selected
 * cell is read. Each reply handler unsubscribes itself before the next request subscribes again,
 * so one reply handler is attached at a time. _isOperationInProgress blocks overlapping runs, and
 * RaiseCommunicationError tears everything down on failure.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Threading;

namespace NorveLor.Meters
{
    internal class MMR620 : Meter
    {
		private StructureConfig _currentReadingConfig;
        /// <summary>
        /// Only read in RaiseCommunicationError, where it turns the reported error into Aborted;
        /// both the normal finish of a data read and the error path reset it to false.
        /// </summary>
        private bool _isMarkedForAbort;
        private MemoryStructure _currentStructure;
        private MemoryStructure.MemoryType structType;
        /// <summary>
        /// Sum of LastCellInBank over the selected banks and the denominator of the percentage
        /// GetData reports; it is positive whenever GetData runs, because GetData is only started
        /// when at least one bank has a last cell above zero.
        /// </summary>
        private int progress;
        /// <summary>
        /// 0-based index into List_Banks for the bank being read; List_CellsInBank[BankCount*2] and
        /// [BankCount*2+1] hold that bank's first and last cell.
        /// </summary>
        private int BankCount;
        /// <summary>
        /// Cell number of the data request currently in flight.
        /// </summary>
        private int CellsCount;
        /// <summary>
        /// Number of GetData calls made in this read, used as the progress numerator.
        /// </summary>
        private int progressBar;
        /// <summary>
        /// Number of enable retries already sent after a non-ACK reply.
        /// </summary>
        private int enable_count;
        private List<int> List_Banks = new List<int> { };
        /// <summary>
        /// Flat (first, last) pairs parallel to List_Banks: bank 3 with cells 5 to 20 is appended
        /// as 5, then 20.
        /// </summary>
        private List<int> List_CellsInBank = new List<int> { };
        /// <summary>
        /// Reply bytes gathered across DataFrameReceived calls until a complete reply is
        /// recognised.
        /// </summary>
        private List<byte> data = new List<byte> { };
        /// <summary>
        /// Result0 to Result9 collect parsed cells for bank numbers 1 to 10 and are added to the
        /// structure in this order.
        /// </summary>
        private List<ResultSet> Result0 = new List<ResultSet> { };
        private List<ResultSet> Result1 = new List<ResultSet> { };
        private List<ResultSet> Result2 = new List<ResultSet> { };
        private List<ResultSet> Result3 = new List<ResultSet> { };
        private List<ResultSet> Result4 = new List<ResultSet> { };
        private List<ResultSet> Result5 = new List<ResultSet> { };
        private List<ResultSet> Result6 = new List<ResultSet> { };
        private List<ResultSet> Result7 = new List<ResultSet> { };
        private List<ResultSet> Result8 = new List<ResultSet> { };
        private List<ResultSet> Result9 = new List<ResultSet> { };
        /// <summary>
        /// This is 1-based and counts up to 10 during config reading; it is reset to 1 at the
        /// start of each config read.
        /// </summary>
        private int bank = 1;
        /// <summary>
        /// Last-cell values from the config replies; index i holds the reply for bank i+1.
        /// </summary>
        private List<int> LastInBank= new List<int> { };
        public MMR620() 
		{
			_model = Meter.MeterModel.MMR620;
		}
		
		/// <summary>
		/// Does nothing while another operation runs. For BANKSANDCELLS it resets all per-read
		/// state, gathers the banks to read and starts the cell loop; with no bank to read, or with
		/// another memory type, it reports completion at once without contacting the meter.
		/// </summary>
		public override void ReadStructure(StructureConfig config)
        {
			Program_Log.LogError("Meter model:  " + _model.ToString());
			if (!_isOperationInProgress)
            {
				if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
				{
					this._currentStructure = new BanksAndCellsStructure((BanksAndCellsConfig)config);
					List_Banks.Clear();
					List_CellsInBank.Clear();
					data.Clear();
					progress = 0;
					progressBar = 0;
					BankCount = 0;
					CellsCount = 0;
					Result0 = new List<ResultSet> { };
					Result1 = new List<ResultSet> { };
					Result2 = new List<ResultSet> { };
					Result3 = new List<ResultSet> { };
					Result4 = new List<ResultSet> { };
					Result5 = new List<ResultSet> { };
					Result6 = new List<ResultSet> { };
					Result7 = new List<ResultSet> { };
					Result8 = new List<ResultSet> { };
					Result9 = new List<ResultSet> { };
					// The local bank is the 0-based CellRanges index and hides the 1-based field;
					// ranges whose LastCellInBank is 0 or less are skipped, and List_Banks stores
					// bank+1.
					for (int bank = 0; bank < ((BanksAndCellsConfig)config).CellRanges.Count; bank++)
					{
						this.InvokeOperationProgress((Meter)this, new OperationProgressEventArgs(0));
						if (((BanksAndCellsConfig)config).CellRanges[bank].LastCellInBank > 0)
						{
							List_Banks.Add(bank + 1);
							List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[bank].FirstCellInBank);
							List_CellsInBank.Add(((BanksAndCellsConfig)config).CellRanges[bank].LastCellInBank);
							progress += ((BanksAndCellsConfig)config).CellRanges[bank].LastCellInBank;
						}
						// Sets CellsCount one below the first bank's first cell, so GetData's
						// increment makes that cell the first request; a first cell of 0 leaves
						// CellsCount at 0 and reading starts at cell 1. Example: first cell 5
						// gives 4, and the first request is for cell 5.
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
						
					}
					if (List_Banks.Count != 0)
					{
						this._isOperationInProgress = true;
						SearchObject.Initialize(Meter.MeterModel.MMR620);
						SearchObject.DataManager.CommunicationErrorOccured += this.OnCommunicationErrorOccured;
						SearchObject.DataManager.StartCommunication();
						Thread.Sleep(50);
						GetData();
					}
					else
					{
						this.InvokeStructureReadingFinished((Meter)this, new StructureReadEventArgs(this._currentStructure));
					}
				}
				else
				{
					this.InvokeStructureReadingFinished((Meter)this, new StructureReadEventArgs(this._currentStructure));
				}
			}
        }

		/// <summary>
		/// Called once to start and again from ReceivedMesType after each complete reply, sending
		/// at most one request per call. It advances CellsCount within the current bank and moves
		/// to the next bank when the last cell is passed. When all banks are done it closes the
		/// link and publishes the results.
		/// </summary>
		private void GetData()
		{
			// Example: progress 40 after 10 earlier calls reports 25 percent.
			float percent = (float)progressBar / (float)progress * 100f;
			this.InvokeOperationProgress((Meter)this, new OperationProgressEventArgs((int)percent));
			progressBar++;
			CellsCount++;
			// Still inside the current bank, so this cell is requested.
			if (CellsCount <= List_CellsInBank[BankCount * 2 + 1])
			{
				Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
				SearchObject.DataManager.DataFrameReceived += this.ReceivedMesType;
				DataFrame frame = new MMR620CommandBuilder().GetData(List_Banks[BankCount], CellsCount);
				SearchObject.DataManager.Send(frame);
				return;
			}
			else
			{
				// The next bank's first request uses its own first cell, or 1 when that is 0,
				// directly and without the increment, since CellsCount is assigned here and then
				// sent.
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
					Program_Log.LogError("Read Data: Bank - " + List_Banks[BankCount].ToString() + " Cells - " + CellsCount.ToString());
					SearchObject.DataManager.DataFrameReceived += this.ReceivedMesType;
					DataFrame frame = new MMR620CommandBuilder().GetData(List_Banks[BankCount], CellsCount);
					SearchObject.DataManager.Send(frame);
					return;
				}
				else
				{
					// Last bank finished. All ten lists are added, including empty ones for banks
					// not read, so Structure[n-1] belongs to bank n.
					SearchObject.DataManager.StopCommunication();
					SearchObject.DataManager.DataFrameReceived -= this.ReceivedMesType;
					SearchObject.DataManager.CommunicationErrorOccured -= this.OnCommunicationErrorOccured;
					((BanksAndCellsStructure)_currentStructure).Structure.Add(Result0);
					((BanksAndCellsStructure)_currentStructure).Structure.Add(Result1);
					((BanksAndCellsStructure)_currentStructure).Structure.Add(Result2);
					((BanksAndCellsStructure)_currentStructure).Structure.Add(Result3);
					((BanksAndCellsStructure)_currentStructure).Structure.Add(Result4);
					((BanksAndCellsStructure)_currentStructure).Structure.Add(Result5);
					((BanksAndCellsStructure)_currentStructure).Structure.Add(Result6);
					((BanksAndCellsStructure)_currentStructure).Structure.Add(Result7);
					((BanksAndCellsStructure)_currentStructure).Structure.Add(Result8);
					((BanksAndCellsStructure)_currentStructure).Structure.Add(Result9);
					_isMarkedForAbort = false;
					_isOperationInProgress = false;
					this.InvokeStructureReadingFinished((Meter)this, new StructureReadEventArgs(_currentStructure));
				}
			}
			
		}
        /// <summary>
        /// A reply may arrive in pieces, so bytes accumulate in data. At exactly 18 bytes the cell
        /// is parsed; at 3 bytes beginning with 255 an empty ResultSet takes the cell's place, so
        /// positions still follow cell order. Any other length waits for more bytes. Both complete
        /// cases unsubscribe, pause 20 ms, clear the buffer and call GetData for the next cell.
        /// </summary>
        private void ReceivedMesType(object _, FetcherDataReceivedEventArgs e)
        {
			
			data.AddRange(e.Data);
			
			if (data.Count == 18)
			{
				Program_Log.LogError(e.Data);
				MMR620Parser parser = new MMR620Parser();

				// Routes by bank number, not by BankCount, so bank 4 goes to Result3 however many
				// earlier banks were skipped.
				switch (List_Banks[BankCount])
				{
					case 1: Result0.Add(parser.ParseData(data.ToArray()));break;
					case 2: Result1.Add(parser.ParseData(data.ToArray()));break;
					case 3: Result2.Add(parser.ParseData(data.ToArray()));break; 
					case 4: Result3.Add(parser.ParseData(data.ToArray()));break; 
					case 5: Result4.Add(parser.ParseData(data.ToArray()));break; 
					case 6: Result5.Add(parser.ParseData(data.ToArray()));break; 
					case 7: Result6.Add(parser.ParseData(data.ToArray()));break; 
					case 8: Result7.Add(parser.ParseData(data.ToArray()));break; 
					case 9: Result8.Add(parser.ParseData(data.ToArray()));break; 
					case 10: Result9.Add(parser.ParseData(data.ToArray()));break; 
				}

				SearchObject.DataManager.DataFrameReceived -= this.ReceivedMesType;
				Thread.Sleep(20);
				data.Clear();
				GetData();
			}
			else if (data.Count == 3 && data[0] == 255)
			{
				Program_Log.LogError(e.Data);
				SearchObject.DataManager.DataFrameReceived -= this.ReceivedMesType;
				switch (List_Banks[BankCount])
				{
					case 1: Result0.Add(new ResultSet()); break;
					case 2: Result1.Add(new ResultSet()); break;
					case 3: Result2.Add(new ResultSet()); break;
					case 4: Result3.Add(new ResultSet()); break;
					case 5: Result4.Add(new ResultSet()); break;
					case 6: Result5.Add(new ResultSet()); break;
					case 7: Result6.Add(new ResultSet()); break;
					case 8: Result7.Add(new ResultSet()); break;
					case 9: Result8.Add(new ResultSet()); break;
					case 10: Result9.Add(new ResultSet()); break;
				}
				Thread.Sleep(20);
				data.Clear();
				GetData();
			}

		}
        /// <summary>
        /// Throws OperationIsNotSupportedException for any memory type other than BANKSANDCELLS, or
        /// while another operation runs. Otherwise it resets the config-read state, creates an
        /// empty BanksAndCellsConfig and sends the enable command; the rest continues in
        /// EnableMeter and ReadConfig as replies arrive.
        /// </summary>
        public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
        {
			Program_Log.LogError("Meter model:  " + _model.ToString());
			structType = structureType;
			if (!_isOperationInProgress)
            {
				if (structureType == MemoryStructure.MemoryType.BANKSANDCELLS)
				{
					bank = 1;
					LastInBank.Clear();
					enable_count = 0;
					InvokeOperationProgress(this, new OperationProgressEventArgs(0));
					_currentReadingConfig = new BanksAndCellsConfig(Meter.MeterModel.MMR620);
					this._isOperationInProgress = true;
					Program_Log.LogError("EnableMeter");
                    SearchObject.Initialize(Meter.MeterModel.MMR620);
                    SearchObject.DataManager.StartCommunication();
					SearchObject.DataManager.CommunicationErrorOccured += this.OnCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived += this.EnableMeter;
                    var builder = new MMR620CommandBuilder();
                    SearchObject.DataManager.Send(builder.EnableMeter());
                }
                else
                {
                    throw new OperationIsNotSupportedException();
                }
            }
            else
            {
                throw new OperationIsNotSupportedException();
            }
        }
		/// <summary>
		/// Checks only the first reply byte. On ACK the bank queries start; otherwise the enable
		/// command is resent while enable_count is below 3, giving at most four attempts before a
		/// ConnectionLost error.
		/// </summary>
		private void EnableMeter(object _, FetcherDataReceivedEventArgs e)
		{
			Program_Log.LogError(e.Data);
			SearchObject.DataManager.DataFrameReceived -= this.EnableMeter;
			if (e.Data[0] == (byte)ResponseControlCodes.ACK)
			{
				ReadConfig();
			}
			else
			{
				if (enable_count < 3)
				{
					enable_count++;
					SearchObject.DataManager.DataFrameReceived += this.EnableMeter;
                    var builder = new MMR620CommandBuilder();
                    SearchObject.DataManager.Send(builder.EnableMeter());
                }
				else
				{
					this.RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
				}
			}
		}
		/// <summary>
		/// Sends one LastInBank query per call for banks 1 to 10, reporting 10 to 100 percent as it
		/// goes. When bank reaches 11 it closes the link, writes each collected value into
		/// CellRanges at index i for bank i+1, and raises ConfigRetrievingFinished.
		/// </summary>
		private void ReadConfig()
		{
			if (bank < 11)
			{
				Program_Log.LogError("Read Config: Bank - " + bank.ToString());
				InvokeOperationProgress(this, new OperationProgressEventArgs(bank * 10));
				SearchObject.DataManager.DataFrameReceived += this.ReceivedConfigBanks;
                var builder = new MMR620CommandBuilder();
                DataFrame frame = builder.LastInBank(bank);
				SearchObject.DataManager.Send(frame);
			}
			else
			{
				SearchObject.DataManager.StopCommunication();
				_isOperationInProgress = false;
				SearchObject.DataManager.DataFrameReceived -= this.ReceivedConfigBanks;
				SearchObject.DataManager.CommunicationErrorOccured -= this.OnCommunicationErrorOccured;
				ConfigRetrievedEventArgs e;
				for (int i = 0; i < LastInBank.Count; i++)
				{
					((BanksAndCellsConfig)_currentReadingConfig).CellRanges[i].LastCellInBank = LastInBank[i];
				}
				e = new ConfigRetrievedEventArgs(_currentReadingConfig);
				InvokeConfigRetrievingFinished(this, e);
			}
		}
        
		/// <summary>
		/// Takes the first reply byte as that bank's last cell, so the value is always 0 to 255,
		/// then moves on to the next bank.
		/// </summary>
		private void ReceivedConfigBanks(object _, FetcherDataReceivedEventArgs e)
		{
			Program_Log.LogError(e.Data);
			SearchObject.DataManager.DataFrameReceived -= this.ReceivedConfigBanks;
			LastInBank.Add((int)e.Data[0]);
			bank++;
			ReadConfig();
		}
		private void OnCommunicationErrorOccured(object _, FetcherCommunicationErrorEventArgs e)
        {
            RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
        }
        /// <summary>
        /// Shared failure path: detaches every handler this class may have attached, closes the
        /// link, clears the busy flag and raises OperationError, reporting Aborted instead when an
        /// abort was marked.
        /// </summary>
        private void RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType errorType)	
		{
			if (_isMarkedForAbort)
            {
                errorType = OperationErrorEventArgs.OperationErrorType.Aborted;
            }
			SearchObject.DataManager.CommunicationErrorOccured -= this.OnCommunicationErrorOccured;
			SearchObject.DataManager.DataFrameReceived -= this.EnableMeter;
			SearchObject.DataManager.DataFrameReceived -= this.ReceivedConfigBanks;
			SearchObject.DataManager.DataFrameReceived -= this.ReceivedMesType;
			SearchObject.DataManager.StopCommunication();
			_isOperationInProgress = false;
			InvokeOperationError(this, new OperationErrorEventArgs(errorType));
			_isMarkedForAbort = false;
        }
    }
}
