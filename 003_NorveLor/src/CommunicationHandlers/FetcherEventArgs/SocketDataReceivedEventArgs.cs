/*
 * Pairs received bytes with the IPEndPoint they came from; with only the default constructor, both
 * start null until assigned.
 */
using System;
using System.Net;

namespace NorveLor.CommunicationHandlers.FetcherEventArgs
{
    class SocketDataReceivedEventArgs:EventArgs
    {
        private byte[] _data;

        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }

        IPEndPoint _ip;

        public IPEndPoint Ip
        {
          get { return _ip; }
          set { _ip = value; }
        } 
    }
}
