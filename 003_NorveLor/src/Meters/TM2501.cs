/*
 * Reuses MIC2501 behavior, reporting the TM2501 model and setting a fixed PIN code in its basic
 * information.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    class TM2501 : MIC2501
    {
        public TM2501()
        {
            _model = Meter.MeterModel.TM2501;
            _basicInformation.PinCode = "123";
        }
    }
}
