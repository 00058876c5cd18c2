/*
 * Reuses all MPI506 behaviour; only the constructor sets the model to MPI507.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class MPI507: MPI506
    {
        public MPI507()
        {
            _model = Meter.MeterModel.MPI507;
        }
    }
}
