/*
 * Declares an empty class with no members in the SDS namespace.
 */
namespace NorveLor.CommunicationHandlers.SDS
{
    class SDSManager
    {
    }
}
