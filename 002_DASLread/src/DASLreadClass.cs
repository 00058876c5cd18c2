/*
 * Runs a meter download for COM callers, who start it and then poll an integer progress state.
 * StartReadingDevice creates a fetcher and starts a search for meters. From there the work moves
 * through library events: the end of the search picks the first meter, the end of config retrieval
 * starts the structure read, and the end of the structure read writes the measurements as indented
 * text to the data file. Each stage writes the shared _progress field, which
 * GetProgressReadingDevice returns. Caught exceptions stop the fetcher and set PROGRES_ERR, and a
 * library operation error also sets it. InitLib must name a dump log first, or both dumpWrite
 * overloads return without writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using NorveLor;
using NorveLor.DataProviders;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;

namespace DASLread
{
    // The fixed GUID gives COM clients a stable class identity, and AutoDual exposes the public
    // methods through a dual interface for both early and late binding.
    [GuidAttribute("8CF92D53-A1FC-4ef3-A021-E7F9BDC03880")]
    [ClassInterface(ClassInterfaceType.AutoDual)]

    #region DASLreadClass
    public class DASLreadClass
    {
        // enumerator defining exported progress function states
        public enum DASLreadPROGRES
        {
            /// <summary>
            /// Negative means failure, 0 means idle or stopped, 1 and 3 are stages in progress, and
            /// 2, 4 and 5 are final outcomes of a download.
            /// </summary>
            PROGRES_ERR       = -1,
            PROGRES_STOP      = 0,
            PROGRES_SEARCH    = 1,
            PROGRES_NO_METER  = 2,
            PROGRES_READ_CONF = 3,
            PROGRES_DATA_OK   = 4,
            PROGRES_NO_DATA   = 5,

            /// <summary>
            /// Values above 100 carry read progress. A library progress of 40 is reported as 140,
            /// so callers test for &gt;= 100 rather than for equality.
            /// </summary>
            PROGRES_READ_DATA = 100	// + DataProgress(0-100)
        };

        /// <summary>
        /// Created by each StartReadingDevice, then disposed and set to null by StopReadingDevice.
        /// Null means there is no active session.
        /// </summary>
        private NorveLor.DataProviders.Fetcher _fetcher;
        /// <summary>
        /// Rebuilt from the fetcher on every search update, and only element 0 is ever used.
        /// </summary>
        private List<Meter> _availableMeters;
        /// <summary>
        /// Carries this class's event handlers from config retrieval to the end of the read. The
        /// handlers are detached when the read finishes or an error is raised.
        /// </summary>
        private Meter _selectedMeter;

        /// <summary>
        /// Written by the event handlers and read by GetProgressReadingDevice, which is the only
        /// status channel to the caller.
        /// </summary>
        private int _progress;
        /// <summary>
        /// Set by StopReadingDevice and cleared by StartReadingDevice. The write loops in
        /// OnStructureReadingFinished check it so they can stop early.
        /// </summary>
        private bool fullStop;

        private enum OperationErrorType
        {
            Aborted,
            ConnectionLost,
            PinInvalid,
            FileNotFound,
            FileAlreadyExists,
            TransferError,
            NotEnoughSpace,
            TreeError,
            BluetoothError,
            Unknown_Format
        }


        #region constructor
        public DASLreadClass()
        {
        }
        #endregion

        #region destructor
        /// <summary>
        /// When the garbage collector finalizes the object, this releases any remaining fetcher and
        /// writes the END marker if a dump file was named.
        /// </summary>
        ~DASLreadClass()
        {
            StopReadingDevice();
            dumpWrite("END =====================");
        }
        #endregion


        #region InitLib
        public void InitLib(string dumpFName)
        {
            // The dump file must be named before the first dumpWrite, or the START line below is
            // lost.
            dumpInit(dumpFName); // dumping facility initialization

            // get program version
            string sVer = string.Empty;
            try
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // If the resource is missing, GetManifestResourceStream returns null and the
                // StreamReader constructor throws, which leads to the "???" fallback.
                using (Stream stream = assembly.GetManifestResourceStream("DASLread.pd_ver.h"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    sVer = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                sVer = "???";
            }
            // ToShortDateString follows the current culture, so the date layout in the log depends
            // on the machine.
            dumpWrite("START ver " + sVer + " " + System.DateTime.Now.ToShortDateString() + " =====================");
        }
        #endregion

        #region CloseLib
        public void CloseLib()
        {
			dumpWrite("> CloseLib()");
			// The fetcher is disposed and _progress ends at PROGRES_STOP.
			StopReadingDevice();
		}
		#endregion

        #region StartReadingDevice
        public void StartReadingDevice(string dataFName, string dataHeader)
        {
            // Stopping first disposes any earlier fetcher, so a second start never leaves two
            // searches running.
            dumpWrite("> StartReadingDevice(" + dataFName + ")");
            // stop data download
            StopReadingDevice();

            // set flags
            fullStop = false;

            // pass string
            dataFileName = dataFName;
            // Both values are read later by OnStructureReadingFinished, after the events have
            // fired.
            dataFileHeader = dataHeader;

            // create fetcher object
		    try 
		    {
                // Setting PROGRES_SEARCH here means that if the call fails, StopReadingDevice sees
                // a search state and tries to abort it.
                _progress = (int) DASLreadPROGRES.PROGRES_SEARCH;

                _fetcher = new NorveLor.DataProviders.Fetcher();
                _availableMeters = new List<Meter>();
            }
		    catch (Exception ex) 
		    {
                dumpWrite("StartReadingDevice ERR: " + ex.Message);
                StopReadingDevice();
                // PROGRES_ERR must be set after StopReadingDevice, because that method's finally
                // block always resets _progress to PROGRES_STOP.
                _progress = (int) DASLreadPROGRES.PROGRES_ERR;
                return;
            }

            //=======
            // search meters
            doSearch();
        }
        #endregion

        #region GetProgressReadingDevice
        public int GetProgressReadingDevice()
        {
            // Returns a snapshot of the state. Values 100–200 mean the structure read is in
            // progress.
            return _progress;
        }
        #endregion

        #region StopReadingDevice
        public void StopReadingDevice()
        {
	        // Setting fullStop first makes any write loop still running leave at its next check.
	        fullStop = true;
            try
            {
                if (_fetcher != null)
                {
                    // AbortSearch is called only while a search is the current stage. In later
                    // stages the fetcher is only disposed.
                    if(_progress == (int) DASLreadPROGRES.PROGRES_SEARCH )
			            _fetcher.AbortSearch();
                    _fetcher.Dispose();
                    _fetcher = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even when abort or dispose throws, so a stop always ends at PROGRES_STOP.
                // The error paths then replace it with PROGRES_ERR.
                _progress = (int) DASLreadPROGRES.PROGRES_STOP;
            }
        }
        #endregion


        #region intrr. doSearch + events
        private void doSearch()
        {
            dumpWrite("> doSearch");
            try
            {
                _progress = (int) DASLreadPROGRES.PROGRES_SEARCH;

                // The handlers are attached before SearchMeters, so a search that finishes at once
                // still reaches them.
                _fetcher.MeterSearchFinished += new EventHandler(OnMeterSearchFinished);
                _fetcher.SearchUpdated += new EventHandler(OnSearchUpdated);

                // Here we search for every meter model the library knows.
                List<Meter.MeterModel> metersModels = _fetcher.ListOfMeterModels();
                // Requests a search for every model the fetcher lists, so any supported meter can
                // be found.
                _fetcher.SearchMeters(metersModels);
            }
            catch (Exception ex)
            {
                dumpWrite("doSearch ERR: " + ex.Message);
                StopReadingDevice();
                _progress = (int) DASLreadPROGRES.PROGRES_ERR;
                return;
            }

            dumpWrite("Searching for meters...");
        }

        private void OnSearchUpdated(object sender, EventArgs e)
        {
            // The search has been updated. At most a meter is finded.
            dumpWrite("* OnSearchUpdated");
            // Called on every partial result, so the list follows the fetcher's current set of
            // meters during the search.
            UpdateList();
        }

        private void UpdateList()
        {
            try
            {
                dumpWrite("AvailableMeters:");
                // Clearing before copying keeps the list from gathering duplicates across repeated
                // updates.
                this._availableMeters.Clear();
                foreach (Meter meter in _fetcher.AvailableMeters)
                {
                    _availableMeters.Add(meter);
                    dumpWrite("\t" + meter.ToString());
                }
            }
            catch (Exception ex)
            {
                dumpWrite("UpdateList ERR: " + ex.Message);
                StopReadingDevice();
                _progress = (int) DASLreadPROGRES.PROGRES_ERR;
            }
        }

        private void OnMeterSearchFinished(object sender, EventArgs e)
        {
        	dumpWrite("* OnMeterSearchFinished");
            try
            {
                // Removing through a new delegate works because delegate removal matches the
                // target and method, not the instance.
                _fetcher.MeterSearchFinished -= new EventHandler(OnMeterSearchFinished);
                _fetcher.SearchUpdated -= new EventHandler(OnSearchUpdated);
            }
            catch (Exception ex)
            {
                dumpWrite("OnMeterSearchFinished ERR: " + ex.Message);
                StopReadingDevice();
                _progress = (int) DASLreadPROGRES.PROGRES_ERR;
                return;
            }
            // The list is refreshed once more so it holds the final search result before the count
            // is checked.
            UpdateList();
            // Search Finished

            dumpWrite("Search Finished");
            // With no meter found, the session ends at PROGRES_NO_METER and the fetcher stays
            // alive until the next stop or start.
            if (this._availableMeters.Count == 0)
            {
                // no device connected
                _progress = (int) DASLreadPROGRES.PROGRES_NO_METER;
        		return;
            }
            // download first device
            _selectedMeter = this._availableMeters[0];
            // Only the first meter found is read, and only its TREE memory is requested.
            DoDownload(MemoryStructure.MemoryType.TREE);
        }

        /// <summary>
        /// Download the data of the meter.
        /// </summary>
        /// <param name="mType">Data to download</param>
        private void DoDownload(MemoryStructure.MemoryType mType)
        {
            // Download the data
            dumpWrite("Downloading " + mType.ToString() + " ...");
            _progress = (int) DASLreadPROGRES.PROGRES_READ_CONF;
            try
            {
                // The search is aborted before talking to the meter, because the download starts
                // while the search may still be active.
                _fetcher.AbortSearch();
                _selectedMeter.OperationError +=
                    new EventHandler<OperationErrorEventArgs>(OnOperationError);
                _selectedMeter.OperationProgress +=
                    new EventHandler<OperationProgressEventArgs>(OnConfigRetrievingProgress);
                _selectedMeter.ConfigRetrievingFinished +=
                    new EventHandler<ConfigRetrievedEventArgs>(OnConfigRetrievingFinished);
                // Returns before the config arrives. The result comes through
                // ConfigRetrievingFinished, and failures come through OnOperationError.
                _selectedMeter.RetrieveStructureConfig(mType);

                dumpWrite("after RetrieveStructureConfig");
            }
            catch (Exception ex)
            {
                dumpWrite("DoDownload ERR: " + ex.Message);
                StopReadingDevice();
                _progress = (int) DASLreadPROGRES.PROGRES_ERR;
            }
        }

        /// <summary>
        /// Does nothing. It is attached only while the config is being retrieved, and
        /// OnConfigRetrievingFinished swaps it for OnReadStructureProgress.
        /// </summary>
        private void OnConfigRetrievingProgress(object sender, OperationProgressEventArgs e)
        {
            // Raised when each configuration value has been arrived.
        }

        /// <summary>
        /// Configuration of the device has been downloaded correctly.
        /// </summary>
        /// <param name="sender">One meter object</param>
        /// <param name="e">One protocol state</param>
        private void OnConfigRetrievingFinished(object sender, ConfigRetrievedEventArgs e)
        {
            // This is set first so that OnReadStructureProgress's guard (>= 100) accepts progress
            // events from the read that follows.
            _progress = (int) DASLreadPROGRES.PROGRES_READ_DATA;

            dumpWrite("* OnConfigRetrievingFinished");
            try
            {

            _selectedMeter.OperationProgress -=
                new EventHandler<OperationProgressEventArgs>(OnConfigRetrievingProgress);
            _selectedMeter.OperationProgress +=
                new EventHandler<OperationProgressEventArgs>(OnReadStructureProgress);
            _selectedMeter.ConfigRetrievingFinished -=
                new EventHandler<ConfigRetrievedEventArgs>(OnConfigRetrievingFinished);
            _selectedMeter.StructureReadingFinished +=
                new EventHandler<StructureReadEventArgs>(OnStructureReadingFinished);
            // The config just retrieved defines what ReadStructure downloads. Its result arrives
            // through OnStructureReadingFinished.
            _selectedMeter.ReadStructure(e.Config);

            dumpWrite("after ReadStructure");
        }
            catch (Exception ex)
            {
                dumpWrite("OnConfigRetrievingFinished ERR: " + ex.Message);
                StopReadingDevice();
                _progress = (int) DASLreadPROGRES.PROGRES_ERR;
            }
        }

        private void OnReadStructureProgress(object sender, OperationProgressEventArgs e)
        {
            // Raised when each structure has been downloaded
            try
            {
                dumpWrite("* OnReadStructureProgress " + e.ProgressValue.ToString());

                // The guard keeps late progress events from overwriting a state already set to
                // stop, error, DATA_OK or NO_DATA.
                if (_progress >= (int) DASLreadPROGRES.PROGRES_READ_DATA)
                {
                    // For example, a ProgressValue of 75 gives 175.
                    _progress = (int) DASLreadPROGRES.PROGRES_READ_DATA + e.ProgressValue;
                }

            }
            catch (Exception ex)
            {
                dumpWrite("OnReadStructureProgress ERR: " + ex.Message);
                StopReadingDevice();
                _progress = (int) DASLreadPROGRES.PROGRES_ERR;
            }

        }

        private void OnStructureReadingFinished(object sender, StructureReadEventArgs e)
        {
            //Raised when the data download has finished. Now the program
            //could show the measurements.

            bool someDataDownloaded = false;
            dumpWrite("* OnStructureReadingFinished");
            StreamWriter sw = null;

            try
            {
                // open the file
                long prevLength = File.Exists(dataFileName) ? new FileInfo(dataFileName).Length : -1;
                // Opened in append mode, so earlier downloads in the same file are kept and each
                // run adds a header and its data after them.
                sw = new StreamWriter(dataFileName, true);

                // The header is written before any reading, so even an empty download creates the
                // file; it is taken back below when nothing was written.
                sw.WriteLine(dataFileHeader);

                // Failures while walking the structure go to this inner catch, which deletes the
                // data file. The outer catch covers opening, closing and truncating the file.
                try
                {
                    // All remaining handlers are detached before writing, so no further events
                    // from this read reach the class.
                    _selectedMeter.OperationError -= new EventHandler<OperationErrorEventArgs>(OnOperationError);
                    _selectedMeter.OperationProgress -= new EventHandler<OperationProgressEventArgs>(OnReadStructureProgress);
                    _selectedMeter.StructureReadingFinished -= new EventHandler<StructureReadEventArgs>(OnStructureReadingFinished);

                    // Here there's the structure that we've selected to download
                    // and must be saved to the file.
                    int x = 0; int y = 0;
                    int v = 0; int vx = 0; int vy = 0;

                    // Any other structure type writes only the header. It then takes the no-data
                    // path, which removes the header again.
                    switch (e.Structure.StructureType)
                    {
                        // Output is nested by tabs and counted from 1. For example: "\tBank: 1",
                        // then "\t\tCell: 1", then "\t\t\tMeas: ID=<…> Name=<…> Value=<…> ".
                        case MemoryStructure.MemoryType.BANKSANDCELLS:
                            dumpWrite("BANKSANDCELLS:");

                            x = 0;
                            foreach (List<ResultSet> bank in ((BanksAndCellsStructure)e.Structure).Structure)
                            {
                                // A stop leaves the measurements already written in the file. The
                                // final state then depends on whether any measurement was written.
                                if (fullStop)   break;

                                x++;
                                string sB = "\tBank: " + x.ToString();
                                dumpWrite(sB);
                                sw.WriteLine(sB);

                                y = 0;
                                foreach (ResultSet cell in bank)
                                {
                                    if (fullStop)   break;

                                    y++;
                                    string sC = "\t\tCell: " + y.ToString();
                                    dumpWrite(sC);
                                    sw.WriteLine(sC);

                                    v = 0;
                                    foreach (Result result in cell.Results)
                                    {
                                        v++;
                                        // here stop if needed
                                        if (fullStop)   break;

                                        string sR = string.Format("\t\t\tMeas: ID=<{0}> Name=<{1}> Value=<{2}> ",
                                            result.Identificator.ToString(),
                                            result.Name.ToString(),
                                            result.Value.ToString());
                                        
                                        dumpWrite(sR); sw.WriteLine(sR);

                                        // Only a measurement line counts as data. Bank and cell
                                        // headers alone leave the flag false.
                                        someDataDownloaded = true;
                                    }
                                }
                            }
                            break;

                        case MemoryStructure.MemoryType.CELLS:
                            dumpWrite("CELLS:");

                            y = 0;
                            // Cells are counted from 1 with one tab fewer than in the bank layout,
                            // because there is no bank level.
                            foreach (ResultSet result in ((CellsStructure)e.Structure).Structure)
                            {
                                if (fullStop)   break;

                                y++;
                                string sC = "\tCell: " + y.ToString();
                                dumpWrite(sC);
                                sw.WriteLine(sC);

                                v = 0;
                                foreach (Result result2 in result.Results)
                                {
                                    // here stop if needed
                                    if (fullStop)   break;

                                    v++;
                                    string sR = string.Format("\t\tMeas: ID=<{0}> Name=<{1}> Value=<{2}> ",
                                        result2.Identificator.ToString(),
                                        result2.Name.ToString(),
                                        result2.Value.ToString());

                                    dumpWrite(sR); sw.WriteLine(sR);

                                    someDataDownloaded = true;
                                }
                            }
                            break;


                        case MemoryStructure.MemoryType.TREE:
                            dumpWrite("TREE:");
                            // For Tree structure, there's no cells
                            x = 0;
                            // Each node is numbered, each of its result sets is numbered within
                            // the node, and then its measurements are listed.
                            foreach (Node node in ((TreeStructure)e.Structure).Structure.Results)
                            {
                                if (fullStop)   break;

                                x++;
                                string sX = "\tNode: " + x.ToString();
                                dumpWrite(sX);
                                sw.WriteLine(sX);

                                vx = 0;
                                foreach (ResultSet value in node.Value)
                                {
                                    if (fullStop)   break;

                                    vx++;
                                    string sVX = "\t\tResultset: " + vx.ToString();
                                    dumpWrite(sVX);
                                    sw.WriteLine(sVX);

                                    vy = 0;
                                    foreach (Result result in value.Results)
                                    {
                                        // here stop if needed
                                        if (fullStop)   break;

                                        vy++;
                                        string sR = string.Format("\t\t\tMeas: ID=<{0}> Name=<{1}> Value=<{2}> ",
                                            result.Identificator.ToString(),
                                            result.Name.ToString(),
                                            result.Value.ToString());

                                        dumpWrite(sR); sw.WriteLine(sR);

                                        someDataDownloaded = true;
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    dumpWrite("OnStructureReadingFinished ERR: " + ex.Message);
                    StopReadingDevice();
                    // Set after StopReadingDevice, whose finally block would otherwise leave
                    // PROGRES_STOP.
                    _progress = (int) DASLreadPROGRES.PROGRES_ERR;
                    sw.Close();
                    // The writer is closed first so the file is not held open. The whole file is
                    // then deleted, including content from earlier runs.
                    File.Delete(dataFileName);
                    return;
                }
                // Closing flushes the appended text before the file is truncated or deleted below.
                sw.Close();

                if (someDataDownloaded)
                {
                    dumpWrite("Download Finished DATA OK.");
                    _progress = (int) DASLreadPROGRES.PROGRES_DATA_OK;
                }
                else
                {
                    // With no measurements, the header just appended is removed (a file created by
                    // this call is deleted) and PROGRES_NO_DATA is reported instead of PROGRES_DATA_OK.
                    if (prevLength >= 0)
                    {
                        using (FileStream fs = new FileStream(dataFileName, FileMode.Open, FileAccess.Write))
                        {
                            // For example, if the file held 2,000 bytes before the run and only a
                            // header was added, SetLength(2000) restores it exactly.
                            fs.SetLength(prevLength);
                        }
                    }
                    else
                        File.Delete(dataFileName);
                    dumpWrite("Download Finished NO DATA.");
                    _progress = (int) DASLreadPROGRES.PROGRES_NO_DATA;
                }
            }
            catch (Exception ex)
            {
                // Each cleanup step below runs in its own try, so a failure to close the writer
                // does not stop the file from being deleted.
                dumpWrite("OnConfigRetrievingFinished ERR write-file: " + ex.Message);
                StopReadingDevice();
                _progress = (int) DASLreadPROGRES.PROGRES_ERR;
                try
                {
                    if (sw != null) sw.Close();
                }
                catch (Exception)
                {
                }
                try
                {
                    File.Delete(dataFileName);
                }
                catch (Exception)
                {
                }
            }
       }

        /// <summary>
        /// Some error has been detected.
        /// </summary>
        /// <param name="sender">One meter object</param>
        /// <param name="e">One error</param>
        private void OnOperationError(object sender, OperationErrorEventArgs e)
        {
            // Every handler that DoDownload or OnConfigRetrievingFinished may have added is
            // detached here. Removing one that is not attached does nothing. The error is written
            // to the dump and the progress state is set to PROGRES_ERR.
            try
            {

            // Remove the event handlers.
            this._selectedMeter.OperationError -=
                new EventHandler<OperationErrorEventArgs>(OnOperationError);
            this._selectedMeter.OperationProgress -=
                new EventHandler<OperationProgressEventArgs>(OnConfigRetrievingProgress);
            this._selectedMeter.OperationProgress -=
                new EventHandler<OperationProgressEventArgs>(OnReadStructureProgress);
            this._selectedMeter.StructureReadingFinished -=
                new EventHandler<StructureReadEventArgs>(OnStructureReadingFinished);
            this._selectedMeter.ConfigRetrievingFinished -=
                new EventHandler<ConfigRetrievedEventArgs>(OnConfigRetrievingFinished);
            }
            catch (Exception)
            {
            }

            // Writes the name of the library's error type to the dump.
            dumpWrite(e.ErrorType.ToString());
            // Unlike the catch paths, this does not dispose the fetcher. The next
            // StartReadingDevice or CloseLib disposes it.
            _progress = (int) DASLreadPROGRES.PROGRES_ERR;
		}
		#endregion

        // dump debug file stuff
        private string dataFileName = string.Empty;
        private string dataFileHeader = string.Empty;
        private string DumpFileName = string.Empty;
        /// <summary>
        /// Taken once when the object is built and used with _startTick as the base for the
        /// timestamps in the dump.
        /// </summary>
        private DateTime _startDateTime = DateTime.Now;
        private int _startTick = Environment.TickCount;

        private void dumpInit(string dumpFName)
        {
            // An empty name leaves DumpFileName empty, which keeps logging off.
            if (dumpFName == string.Empty)    return;

            DumpFileName = dumpFName;
        }

		public void dumpWrite(string s)
		{
            if (DumpFileName == string.Empty)    return;

			// Writes a timestamp at the start of the line and CRLF at the end.
			dumpWrite(s, true, true);
		}

        public void dumpWrite(string sTxt, bool addTime, bool addCRLF)
		{
            // Checked again because this public overload can be called directly.
            if (DumpFileName == string.Empty)    return;

            DateTime dt = DateTimeMsNow();
            // ToLongTimeString follows the current culture, and "d3" pads the milliseconds, so 45
            // ms becomes ".045", as in "14:03:07.045 ".
            string sTime = string.Format("{0}.{1} ", dt.ToLongTimeString(), (dt.Millisecond % 1000).ToString("d3"));

            // The file is opened in append mode and closed for every line, so no handle stays open
            // between writes and each line reaches the disk at once.
            StreamWriter tw = new StreamWriter(DumpFileName, true);
            try
            {
                if (addTime) tw.Write(sTime);
                tw.Write("DASLreadClass:: ");
                tw.Write(sTxt);
                if (addCRLF) tw.Write("\r\n");

                tw.Flush();
                tw.Close();
            }
            finally
            {
                // Disposing a writer that is already closed does nothing more, so this adds no
                // second write.
                if (tw != null) tw.Dispose();
            }
		}

        private DateTime DateTimeMsNow()
        {
            // Adds the milliseconds elapsed since construction to the start time. If the object
            // was built at 10:00:00.000 and 1,500 ticks have passed, the result is 10:00:01.500.
            return _startDateTime.AddMilliseconds(Environment.TickCount - _startTick);
        }
	}
	#endregion

}
