/*
 * Behaves as PAT815 in every respect, except that the constructor sets the model to PAT820.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using System.Net.Sockets;

namespace NorveLor.Meters
{
    internal class PAT820 : PAT815
    {
        public PAT820()
        {
            _model = MeterModel.PAT820;
        }
    }
}
