/*
 * Defines the METROiPATplus_Linux as an MMR650 that assigns its own model value and a fixed pin
 * code once the base constructor has run.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Diagnostics.Eventing.Reader;
using System.Security.Policy;
using System.Security.Principal;
using System.Security.AccessControl;
using Renci.SshNet;
using Renci.SshNet.Messages;
using System.Diagnostics.Eventing;
using NorveLor.Structures;

namespace NorveLor.Meters
{
    class METROiPATplus_Linux : MMR650
    {
        public METROiPATplus_Linux()
            : base()
        {
            _model = Meter.MeterModel.METROiPATplus_Linux;
            // _basicInformation must already exist after base(), or this assignment throws a
            // NullReferenceException.
            _basicInformation.PinCode = "123";
        }
    }
}
