using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.Meters.Exceptions;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System.Threading;
using static NorveLor.Structures.Base.MemoryStructure;
using System.Windows;
using System.Net.Sockets;
using NorveLor.CommunicationHandlers.Sockets;

namespace NorveLor.Meters
{
    /// <summary>
    /// Uses the Esonel behaviour; the two reset events are created unset, so waiting on them
    /// blocks until they are signalled.
    /// </summary>
    internal class PVM1530 : Esonel
    {
        public PVM1530()
        {
            _model = MeterModel.PVM1530;
            _connectedManualResetEvent = new ManualResetEvent(false);
            _operationSuccessfulManualResetEvent = new ManualResetEvent(false);
        }
    }
}
