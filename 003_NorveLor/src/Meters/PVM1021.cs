/*
 * Behaves exactly as PVM1020, except that it reports its model as PVM1021.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using static NorveLor.Meters.Meter;

namespace NorveLor.Meters
{
    internal class PVM1021 : PVM1020
    {
        public PVM1021()
        {
            _model = MeterModel.PVM1021;
        }
    }
}
