using System.Threading;

namespace NorveLor.Meters
{
    /// <summary>
    /// PAT-95 specific class
    /// </summary>
    class PAT95 : Esonel
    {
        /// <summary>
        /// Init members of class
        /// </summary>
        public PAT95()
            : base()
        {
            _model = Meter.MeterModel.PAT95;
            // Both events start unsignalled, so waits block until connection or a successful
            // operation is signalled.
            _connectedManualResetEvent = new ManualResetEvent(false);
            _operationSuccessfulManualResetEvent = new ManualResetEvent(false);
        }
    }
}
