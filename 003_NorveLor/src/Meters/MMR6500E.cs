/*
 * Sets up an MMR650 meter as the MMR6500E model and gives its basic information a PIN code.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures.Base;
using System.IO.Ports;

namespace NorveLor.Meters
{
    class MMR6500E : MMR650
    {
        public MMR6500E()
        {
            _model = Meter.MeterModel.MMR6500E;
            _basicInformation.PinCode = "124";
        }
    }
}
