using System.Net;


namespace NorveLor.CommunicationHandlers.Sockets
{
    /// <summary>
    /// Plain holder for the ports, addresses and SFTP login used by the socket fetchers; nothing is
    /// validated, and unset addresses stay null.
    /// </summary>
    class SocketSettings
    {
        private int _tcpPort;
        private int _udpPort;
        private IPAddress _broadcastAddress;
        private IPAddress _interfaceAddress;
        private int _sftpPort = 2222;
        private string _sftpUser = "test";
        private string _sftpPassword = "test";

        public int TcpPort { get { return _tcpPort; } set { _tcpPort = value; } }
        public int UdpPort { get { return _udpPort; } set { _udpPort = value; } }
        public IPAddress BroadcastAddress { get { return _broadcastAddress; } set { _broadcastAddress = value; } }
        public IPAddress InterfaceAddress { get { return _interfaceAddress; } set { _interfaceAddress = value; } }
        public int SftpPort { get { return _sftpPort; } set { _sftpPort = value; } }
        public string SftpUser { get { return _sftpUser; } set { _sftpUser = value; } }
        public string SftpPassword { get { return _sftpPassword; } set { _sftpPassword = value; } }

    }
}
