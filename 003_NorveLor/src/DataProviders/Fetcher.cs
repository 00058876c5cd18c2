using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NorveLor.MeterDetection;
using NorveLor.Meters;

namespace NorveLor.DataProviders
{
    /// <summary>
    /// The entry point of the library: lists the meter models that can be searched for, runs a
    /// search over every link through MeterDetector and hands out the meters found.
    /// </summary>
    public class Fetcher : IDisposable
    {
        private string _ipAddress;
        private MeterDetector _meterDetector;
        private List<Meter> _availableMeters = new List<Meter>();

        public Fetcher() : this("")
        {
        }

        /// <summary>
        /// A search also probes the meter at this IP address, besides the broadcast on every
        /// interface.
        /// </summary>
        public Fetcher(string ipAddress)
        {
            _ipAddress = ipAddress;
        }

        /// <summary>
        /// The host's control; meters raise their events on its thread. Null when the host has
        /// no window (events are then raised on the communication thread).
        /// </summary>
        public static Control ParentControl { get; set; }

        /// <summary>
        /// Raised each time a link has been searched, on that link's search thread; AvailableMeters
        /// then holds what was found so far.
        /// </summary>
        public event EventHandler SearchUpdated;

        /// <summary>
        /// Raised when the search ends: every link searched (on the last search thread), the search
        /// aborted, or no link to search (on the caller's thread).
        /// </summary>
        public event EventHandler MeterSearchFinished;

        public IEnumerable<Meter> AvailableMeters
        {
            get
            {
                lock (_availableMeters)
                {
                    return new List<Meter>(_availableMeters);
                }
            }
        }

        public List<Meter.MeterModel> ListOfMeterModels()
        {
            return new MeterDetector(_ipAddress).MeterToSearch();
        }

        public void SearchMeters(List<Meter.MeterModel> listOfModels)
        {
            lock (_availableMeters)
            {
                _availableMeters.Clear();
            }
            _meterDetector = new MeterDetector(_ipAddress);
            _meterDetector.MetersDetected += OnMetersDetected;
            _meterDetector.SearchFinished += OnSearchFinished;
            _meterDetector.DetectionError += OnDetectionError;
            _meterDetector.StartAsyncMeterSearch(listOfModels);
        }

        public void AbortSearch()
        {
            if (_meterDetector != null)
            {
                _meterDetector.AbortSearch();
            }
        }

        public void Dispose()
        {
            if (_meterDetector != null)
            {
                _meterDetector.MetersDetected -= OnMetersDetected;
                _meterDetector.SearchFinished -= OnSearchFinished;
                _meterDetector.DetectionError -= OnDetectionError;
                _meterDetector = null;
            }
        }

        private void OnMetersDetected(object sender, DetectedMetersEventArgs e)
        {
            lock (_availableMeters)
            {
                _availableMeters.Clear();
                _availableMeters.AddRange(e.DetectedMeters);
            }
            if (SearchUpdated != null)
            {
                SearchUpdated(this, EventArgs.Empty);
            }
        }

        private void OnSearchFinished(object sender, DetectedMetersEventArgs e)
        {
            lock (_availableMeters)
            {
                _availableMeters.Clear();
                _availableMeters.AddRange(e.DetectedMeters);
            }
            if (MeterSearchFinished != null)
            {
                MeterSearchFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised by MeterDetector when no link has models to probe, so no thread will ever finish:
        /// the search ends here with no meters.
        /// </summary>
        private void OnDetectionError(object sender, EventArgs e)
        {
            if (MeterSearchFinished != null)
            {
                MeterSearchFinished(this, EventArgs.Empty);
            }
        }
    }
}
