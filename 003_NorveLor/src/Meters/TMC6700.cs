/*
 * Sets up an MMR650 meter as the TMC6700 model; the constructor changes only the model value.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures.Base;
using System.IO.Ports;

namespace NorveLor.Meters
{
    class TMC6700 : MMR650
    {
        public TMC6700()
        {
            _model = Meter.MeterModel.TMC6700;
        }
    }
}
