/*
 * Event data holding a list of meters, passed from the detection threads on to Fetcher.
 */
using System;
using System.Collections.Generic;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
    /// <summary>
    /// Carries the meters found so far.
    /// </summary>
    public class DetectedMetersEventArgs : EventArgs
    {
        private List<Meter> _detectedMeters;

        public List<Meter> DetectedMeters { get { return _detectedMeters; } }

        public DetectedMetersEventArgs(List<Meter> detectedMeters)
        {
            // The list is kept by reference, not copied.
            _detectedMeters = detectedMeters;
        }
    }
}
