/*
 * Defines the METROiPAT as a PAT815 whose only difference is the model value its constructor
 * assigns after the base constructor has run.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace NorveLor.Meters
{
    class METROiPAT : PAT815
    {
        public METROiPAT()
            : base()
        {
            _model = Meter.MeterModel.METROiPAT;
        }
    }
}
