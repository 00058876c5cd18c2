/*
 * Sets up an MPI506 meter as the MPI502F model; the constructor changes only the model value.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures.Base;
using System.IO.Ports;

namespace NorveLor.Meters
{
    class MPI502F : MPI506
    {
        public MPI502F()
        {
            _model = Meter.MeterModel.MPI502F;
        }
    }
}
