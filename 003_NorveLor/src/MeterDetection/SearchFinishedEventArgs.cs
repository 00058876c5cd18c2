using System;

namespace NorveLor.MeterDetection
{
    /// <summary>
    /// Tells whether a meter's search found it.
    /// </summary>
    public class SearchFinishedEventArgs : EventArgs
    {
        private bool _isMeterFound;

        public bool IsMeterFound { get { return _isMeterFound; } }

        public SearchFinishedEventArgs(bool isMeterFound)
        {
            _isMeterFound = isMeterFound;
        }
    }
}
