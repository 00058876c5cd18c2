/*
 * Sets up an Esonel meter as the MIC2511 model, with two manual-reset events for connection and
 * operation success that both start unsignalled.
 */
using System.IO.Ports;

namespace NorveLor.Meters
{
    class MIC2511 : Esonel
    {
        public MIC2511()
        {
            _model = Meter.MeterModel.MIC2511;
            _connectedManualResetEvent = new System.Threading.ManualResetEvent(false);
            _operationSuccessfulManualResetEvent = new System.Threading.ManualResetEvent(false);
        }
    }
}
