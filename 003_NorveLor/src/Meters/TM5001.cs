/*
 * Reuses MIC5001 behavior and only sets the reported model to TM5001 once the base constructor has
 * run.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    class TM5001 : MIC5001
    {
        public TM5001()
        {
            _model = Meter.MeterModel.TM5001;
        }
    }
}
