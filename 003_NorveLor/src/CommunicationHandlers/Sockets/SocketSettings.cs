using System.Net;


namespace NorveLor.CommunicationHandlers.Sockets
{
    /// <summary>
    /// Plain holder for the ports and addresses used by the socket fetchers; nothing is validated,
    /// and unset addresses stay null.
    /// </summary>
    class SocketSettings
    {
        private int _tcpPort;
        private int _udpPort;
        private IPAddress _broadcastAddress;
        private IPAddress _interfaceAddress;

        public int TcpPort { get { return _tcpPort; } set { _tcpPort = value; } }
        public int UdpPort { get { return _udpPort; } set { _udpPort = value; } }
        public IPAddress BroadcastAddress { get { return _broadcastAddress; } set { _broadcastAddress = value; } }
        public IPAddress InterfaceAddress { get { return _interfaceAddress; } set { _interfaceAddress = value; } }

    }
}
