/*
 * MPI540PV reuses all of MPI540's file transfer logic and changes only the model.
 * MPI540PVCommandBuilder builds the parameterless BROADCAST frame.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.Structures.Base;
using NorveLor.CommunicationHandlers.MessageHandlers;
using System.Linq;

namespace NorveLor.Meters
{
    class MPI540PV : MPI540
    {
        public MPI540PV()
        {
            _model = MeterModel.MPI540PV;
        }
    }

    class MPI540PVCommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(new SocketXmlServices.XmlBuilder()
            {
                Command = "BROADCAST"

            }.Stream.ToArray(), 300);
        }
    }
}
