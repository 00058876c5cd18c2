/*
 * Builds the XML BROADCAST request whose BROADCASTRESPONSE reply PVM1530Parser reads.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using SocketXmlServices;
using System.Linq;

namespace NorveLor.Meters
{
    class PVM1530CommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(new XmlBuilder { Command = "BROADCAST" }.Stream.ToArray(), 300);
        }

       
    }
}
