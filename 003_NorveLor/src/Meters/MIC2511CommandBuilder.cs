/*
 * Builds the request frame for a MIC-2511 meter by serializing an XML message whose command is
 * BROADCAST.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using SocketXmlServices;

namespace NorveLor.Meters
{
    internal class MIC2511CommandBuilder
    {

        public DataFrame VersionFrame()
        {
            var xml = new XmlBuilder();
            xml.Command = "BROADCAST";
            return new DataFrame(xml.Stream.ToArray(), 300);
        }
    }
}
