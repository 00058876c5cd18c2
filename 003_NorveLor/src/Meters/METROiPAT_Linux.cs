/*
 * Defines the METROiPAT_Linux as an MMR650 that assigns its own model value and a fixed pin code
 * once the base constructor has run.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using NorveLor.Structures;

namespace NorveLor.Meters
{
    class METROiPAT_Linux : MMR650
    {
        public METROiPAT_Linux()
            : base()
        {
            _model = Meter.MeterModel.METROiPAT_Linux;
            _basicInformation.PinCode = "123";
        }
    }
}
