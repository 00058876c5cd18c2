/*
 * Carries an integer progress value to event handlers; the constructor fixes it, since
 * ProgressValue has no setter, and checks no range.
 */
using System;

namespace NorveLor.Meters
{
    public class OperationProgressEventArgs : EventArgs
    {
        private int _progressValue;

        public OperationProgressEventArgs(int progressValue)
        {
            _progressValue = progressValue;
        }

        public int ProgressValue
        {
            get
            {
                return _progressValue;
            }
        }
    }
}
