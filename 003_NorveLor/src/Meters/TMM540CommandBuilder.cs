/*
 * Adds nothing; TMM-540 frames come from MPI540CommandBuilder as they are.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters
{
    class TMM540CommandBuilder : MPI540CommandBuilder
    {
    }
}
