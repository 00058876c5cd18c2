/*
 * Reuses the PAT96 command builder unchanged and adds no members of its own.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using SocketXmlServices;

namespace NorveLor.Meters
{
    class PAT95CommandBuilder:PAT96CommandBuilder
    {
    }
}
