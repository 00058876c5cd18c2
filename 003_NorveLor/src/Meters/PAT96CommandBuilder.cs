/*
 * Builds the version query: an XML message with the command BROADCAST, serialized to bytes and
 * wrapped in a DataFrame together with the value 300.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using SocketXmlServices;

namespace NorveLor.Meters
{
    class PAT96CommandBuilder
    {
        public DataFrame VersionFrame()
        {

            return new DataFrame(new XmlBuilder()
            {
                Command = "BROADCAST"

            }.Stream.ToArray(), 300);
        }
    }
}
