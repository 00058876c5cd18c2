using System.Net;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.Sockets;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
    /// <summary>
    /// A network interface: the broadcast goes out from interfaceAddress to broadcastAddress.
    /// Remote searches use the catalogue's remote ports. A direct search (one given meter
    /// address) binds to any local address and sends to the meter's address.
    /// </summary>
    internal class SocketSearchObject : SearchObject
    {
        private IPAddress _interfaceAddress;
        private IPAddress _broadcastAddress;
        private bool _remote;
        private bool _direct;

        public SocketSearchObject(IPAddress interfaceAddress, IPAddress broadcastAddress, bool remote, bool direct)
        {
            _interfaceAddress = interfaceAddress;
            _broadcastAddress = broadcastAddress;
            _remote = remote;
            _direct = direct;
            Description = interfaceAddress.ToString();
        }

        public override Meter.InterfaceType Type { get { return Meter.InterfaceType.Socket; } }

        protected override ICommunicationManager CreateDataManager(Meter.MeterModel model)
        {
            MetersXmlHandler xmlHandler = new MetersXmlHandler();
            SocketSettings settings = _remote ? xmlHandler.RetrieverRemoteSocketSettings() : xmlHandler.RetrieverSocketSettings(model);
            settings.InterfaceAddress = _direct ? IPAddress.Any : _interfaceAddress;
            settings.BroadcastAddress = _broadcastAddress;
            return new SocketsManager(settings);
        }
    }
}
