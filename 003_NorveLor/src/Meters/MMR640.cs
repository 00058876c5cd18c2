/*
 * Sets up an MMR650 meter as the MMR640 model and gives its basic information a PIN code.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures.Base;
using System.IO.Ports;

namespace NorveLor.Meters
{
    class MMR640 : MMR650
    {
        public MMR640()
        {
            _model = Meter.MeterModel.MMR640;
			_basicInformation.PinCode = "124";
        }
    }
}
