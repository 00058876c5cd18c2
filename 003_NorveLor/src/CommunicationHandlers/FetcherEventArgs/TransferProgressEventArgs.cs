/*
 * Reports one integer progress value for a transfer; the code sets no range on it, and handlers
 * may overwrite it.
 */
using System;

namespace NorveLor.CommunicationHandlers.FetcherEventArgs
{
    public class TransferProgressEventArgs:EventArgs
    {
        private int _progressValue;

        public TransferProgressEventArgs(int progressValue)
        {
            _progressValue = progressValue;
        }
        public int ProgressValue
        {
            get { return _progressValue; }
            set { _progressValue = value; }
        }
    }
}
