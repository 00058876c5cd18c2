using System.Threading;
using NorveLor.Meters.MZC.MZC310S;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    /// <summary>
    /// PAT-96 specific class
    /// </summary>
    class PAT96 : Esonel
    {
        /// <summary>
        /// Init members of class
        /// </summary>
        public PAT96()
            : base()
        {
            _model = Meter.MeterModel.PAT96;
            // Both events start unsignalled, so waits block until connection or a successful
            // operation is signalled.
            _connectedManualResetEvent = new ManualResetEvent(false);
            _operationSuccessfulManualResetEvent = new ManualResetEvent(false);
        }
    }
}
