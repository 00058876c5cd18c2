/*
 * Carries one response string for an event; the constructor sets it and handlers can read or
 * replace it.
 */
using System;

namespace NorveLor.CommunicationHandlers.FetcherEventArgs
{
    public class RemoteCotrollEventArgs:EventArgs
    {
        private String _response;

        public String Response
        {
            get { return _response; }
            set { _response = value; }
        }

        public RemoteCotrollEventArgs(String response)
        {
            _response = response;
        }
    }
}
