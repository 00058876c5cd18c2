/*
 * Reads cell records from an MRU106 meter over the shared SearchObject.DataManager link, using a
 * chain of event handlers in which each reply handler unsubscribes itself and sends the next
 * request. RetrieveStructureConfig runs an enable handshake of up to three attempts, then asks for
 * the last cell and stores it as LastCellInBank in a new CellsConfig. ReadStructure then fetches
 * cells one at a time from FirstCellInBank up to that last cell, parsing each 16-byte reply into a
 * ResultSet. Both operations return silently while _isOperationInProgress is set, and any
 * communication error goes through RaiseCommunicationError, which detaches the handlers and stops
 * communication.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Threading;

#nullable disable
namespace NorveLor.Meters;

internal class MRU106 : Meter
{
  /// <summary>
  /// Parsed cells collected during ReadStructure; cleared at each start and copied into the
  /// finished CellsStructure.
  /// </summary>
  private List<ResultSet> result = new List<ResultSet>();
  /// <summary>
  /// Accumulates reply bytes until a complete 16-byte cell frame is held, since one frame may
  /// arrive over several DataFrameReceived events.
  /// </summary>
  private List<byte> data = new List<byte>();
  /// <summary>
  /// When set, the next communication error is reported as Aborted instead of its own type; it is
  /// cleared after each reported error and at the end of a cell read.
  /// </summary>
  private bool _isMarkedForAbort;
  private MemoryStructure _currentStructure;
  private MemoryStructure.MemoryType structType;
  private StructureConfig _currentReadingConfig;
  /// <summary>
  /// Next cell number to request; advanced after each parsed reply and compared with endcells to
  /// decide when reading stops.
  /// </summary>
  private int startcells;
  /// <summary>
  /// Last cell to read, inclusive, taken from LastCellInBank.
  /// </summary>
  private int endcells;
  /// <summary>
  /// False means the next reply in Enable is the first handshake answer, used to build the second
  /// enable frame; true means it is the final acknowledgement.
  /// </summary>
  private bool Enable_Meter;
  /// <summary>
  /// Failed handshake attempts; the third failure raises ConnectionLost.
  /// </summary>
  private int Enable_Meter_Count;

  public MRU106() => this._model = Meter.MeterModel.MRU106;

  /// <summary>
  /// Only CELLS configs are accepted. A LastCellInBank of zero or less finishes at once with an
  /// empty CellsStructure and no communication; otherwise communication starts and ReadData sends
  /// the first request.
  /// </summary>
  public override void ReadStructure(StructureConfig config)
  {
    if (this._isOperationInProgress)
      return;
    Program_Log.LogError("Meter model:  " + this._model.ToString());
    this._currentReadingConfig = config;
    if (config.MemoryType != MemoryStructure.MemoryType.CELLS)
      throw new OperationIsNotSupportedException();
    this.InvokeOperationProgress((object) this, new OperationProgressEventArgs(0));
    if (((CellsConfig) this._currentReadingConfig).Range.LastCellInBank <= 0)
    {
      this._currentStructure = (MemoryStructure) new CellsStructure((CellsConfig) this._currentReadingConfig);
      this.InvokeStructureReadingFinished((object) this, new StructureReadEventArgs(this._currentStructure));
    }
    else
    {
      this.startcells = ((CellsConfig) this._currentReadingConfig).Range.FirstCellInBank;
      // Cell numbering starts at 1, so a first cell of 0 is read as 1.
      if (this.startcells == 0)
        ++this.startcells;
      this.endcells = ((CellsConfig) this._currentReadingConfig).Range.LastCellInBank;
      this.result.Clear();
      this.data.Clear();
      this._isOperationInProgress = true;
      Thread.Sleep(100);
      SearchObject.Initialize(Meter.MeterModel.MRU106);
      SearchObject.DataManager.Timeout(3000);
      SearchObject.DataManager.StartCommunication();
      // Subscribed before the first send so errors during the whole read reach
      // RaiseCommunicationError.
      SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(this.OnCommunicationErrorOccured);
      this.ReadData();
    }
  }

  /// <summary>
  /// One step of the read loop: while startcells has not passed endcells it reports progress and
  /// requests that cell, and the reply handler calls back here; once past the end it detaches
  /// handlers, stops communication and publishes the results.
  /// </summary>
  private void ReadData()
  {
    if (this.startcells <= this.endcells)
    {
      Program_Log.LogError("Read Config: Cells - " + this.startcells.ToString());
      // Progress is measured against the end cell, not the range: with an end cell of 200,
      // requesting cell 50 reports 25 even if reading began at cell 40.
      float num = (float) this.startcells / (float) this.endcells * 100f;
      this.InvokeOperationProgress((object) this, new OperationProgressEventArgs((int) num));
      // Added per request and removed by the handler once a full frame arrives, so one
      // subscription is active at a time.
      SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(this.OnRetrieveReadDataFrameReceived);
      SearchObject.DataManager.Send(new MRU105CommandBuilder().GetData(this.startcells));
    }
    else
    {
      SearchObject.DataManager.StopCommunication();
      SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(this.OnRetrieveReadDataFrameReceived);
      SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(this.OnCommunicationErrorOccured);
      this._isMarkedForAbort = false;
      this._isOperationInProgress = false;
      // A new CellsStructure is built from the same config and filled with the collected
      // ResultSets in cell order.
      this._currentStructure = (MemoryStructure) new CellsStructure((CellsConfig) this._currentReadingConfig);
      ((CellsStructure) this._currentStructure).Structure.AddRange((IEnumerable<ResultSet>) this.result);
      this.InvokeStructureReadingFinished((object) this, new StructureReadEventArgs(this._currentStructure));
    }
  }

  /// <summary>
  /// Bytes are appended until exactly 16 are held; then the frame is parsed, the next cell chosen
  /// and the buffer emptied before ReadData sends the next request.
  /// </summary>
  private void OnRetrieveReadDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
  {
    this.data.AddRange((IEnumerable<byte>) e.Data);
    if (this.data.Count != 16)
      return;
    Program_Log.LogError(this.data.ToArray(), "");
    // Unsubscribe before ReadData resubscribes; otherwise the handler would be attached twice and
    // each frame handled twice.
    SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(this.OnRetrieveReadDataFrameReceived);
    this.result.Add(new MRU105Parser().ParseData(this.data.ToArray()));
    ++this.startcells;
    Thread.Sleep(50);
    this.data.Clear();
    this.ReadData();
  }

  /// <summary>
  /// Builds a fresh CellsConfig for MRU106 and starts the enable handshake; LastCellInBank is
  /// filled in later by OnRetrieveStructureConfigDataFrameReceived. The structure type is stored
  /// before the in-progress check, so it changes even when the call returns early.
  /// </summary>
  public override void RetrieveStructureConfig(MemoryStructure.MemoryType structureType)
  {
    Program_Log.LogError("Meter model:  " + this._model.ToString());
    this.structType = structureType;
    if (this._isOperationInProgress)
      return;
    if (structureType != MemoryStructure.MemoryType.CELLS)
      throw new OperationIsNotSupportedException();
    this.InvokeOperationProgress((object) this, new OperationProgressEventArgs(0));
    this._currentReadingConfig = (StructureConfig) new CellsConfig(Meter.MeterModel.MRU106);
    this._isOperationInProgress = true;
    // Reset so the handshake starts at its first step with all three attempts available.
    this.Enable_Meter = false;
    this.Enable_Meter_Count = 0;
    SearchObject.Initialize(Meter.MeterModel.MRU106);
    SearchObject.DataManager.StartCommunication();
    SearchObject.DataManager.CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(this.OnCommunicationErrorOccured);
    this.EnableMeter();
  }

  /// <summary>
  /// Subscribes Enable before sending the enable frame so the reply is not missed.
  /// </summary>
  private void EnableMeter()
  {
    Program_Log.LogError("EnableMeter");
    SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(this.Enable);
    SearchObject.DataManager.Send(new MRU105CommandBuilder().EnableMeter());
  }

  /// <summary>
  /// Two-step handshake: the first reply goes to EnableMeter(e.Data) to build a second frame; the
  /// second reply, decoded from nibbles, must start with byte 6 to go on to ReadConfig. Any other
  /// value restarts from the first step, and after three failed replies ConnectionLost is raised.
  /// </summary>
  private void Enable(object sender, FetcherDataReceivedEventArgs e)
  {
    // Removed first and added back only when another reply is expected, so at most one Enable
    // subscription exists.
    SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(this.Enable);
    if (!this.Enable_Meter)
    {
      SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(this.Enable);
      DataFrame dataFrame = new MRU105CommandBuilder().EnableMeter(e.Data);
      this.Enable_Meter = true;
      SearchObject.DataManager.Send(dataFrame);
    }
    else
    {
      Program_Log.LogError(e.Data, "");
      if (new MRU105Parser().ConvertToSingleByteFormat(e.Data, e.Data.Length)[0] == (byte)6)
      {
        this.ReadConfig();
      }
      else
      {
        ++this.Enable_Meter_Count;
        // Counts 1 and 2 retry and count 3 stops, so the meter gets three tries in all.
        if (this.Enable_Meter_Count < 3)
        {
          this.Enable_Meter = false;
          this.EnableMeter();
        }
        else
          this.RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
      }
    }
  }

  /// <summary>
  /// Asks for the last cell number with a timeout of 2000, shorter than the 3000 set for reading.
  /// </summary>
  private void ReadConfig()
  {
    Program_Log.LogError("Read Config: Cells - " + this.startcells.ToString());
    SearchObject.DataManager.DataFrameReceived += new EventHandler<FetcherDataReceivedEventArgs>(this.OnRetrieveStructureConfigDataFrameReceived);
    DataFrame dataframe = new MRU105CommandBuilder().LastCell();
    SearchObject.DataManager.Timeout(2000);
    SearchObject.DataManager.Send(dataframe);
  }

  /// <summary>
  /// This reply ends config retrieval: communication stops and handlers are removed before the
  /// value is decoded.
  /// </summary>
  private void OnRetrieveStructureConfigDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
  {
    Program_Log.LogError(e.Data, "");
    SearchObject.DataManager.StopCommunication();
    SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(this.OnRetrieveStructureConfigDataFrameReceived);
    SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(this.OnCommunicationErrorOccured);
    this._isOperationInProgress = false;
    // The reply is nibble-encoded; after halving, its first two bytes are read as an unsigned
    // 16-bit value in BitConverter's machine byte order, so bytes 0x2C 0x01 give 300 on a
    // little-endian machine.
    byte[] numArray = new MRU105Parser().ConvertToSingleByteFormat(e.Data, e.Data.Length);
    ((CellsConfig) this._currentReadingConfig).Range.LastCellInBank = (int) BitConverter.ToUInt16(numArray, 0);
    ConfigRetrievedEventArgs args = new ConfigRetrievedEventArgs(this._currentReadingConfig);
    this.InvokeConfigRetrievingFinished((object) this, args);
  }

  /// <summary>
  /// Every fetcher error is mapped to ConnectionLost.
  /// </summary>
  private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
  {
    this.RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
  }

  private void RaiseCommunicationError(
    OperationErrorEventArgs.OperationErrorType errorType)
  {
    // When an abort is pending, the error is reported as Aborted; the flag is cleared first, so
    // the recursive call takes the else branch.
    if (this._isMarkedForAbort)
    {
      this._isMarkedForAbort = false;
      this.RaiseCommunicationError(OperationErrorEventArgs.OperationErrorType.Aborted);
    }
    else
    {
      // Removes each handler this class may attach, so an error in any phase leaves no
      // subscription from it behind.
      SearchObject.DataManager.CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(this.OnCommunicationErrorOccured);
      SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(this.Enable);
      SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(this.OnRetrieveStructureConfigDataFrameReceived);
      SearchObject.DataManager.DataFrameReceived -= new EventHandler<FetcherDataReceivedEventArgs>(this.OnRetrieveReadDataFrameReceived);
      SearchObject.DataManager.StopCommunication();
      this._isOperationInProgress = false;
      // The in-progress flag is cleared before the error is raised, so a listener can start a new
      // operation from its handler.
      this.InvokeOperationError((object) this, new OperationErrorEventArgs(errorType));
      this._isMarkedForAbort = false;
    }
  }
}
