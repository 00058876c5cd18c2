/*
 * Wraps a byte array for an event; the reference is stored as given, so sender and handlers share
 * the array.
 */
using System;


namespace NorveLor.CommunicationHandlers.FetcherEventArgs
{
    public class InternalDataEventArgs:EventArgs
    {
        private byte[] _data;

        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }
        public InternalDataEventArgs(byte[] data)
        {
            _data = data;
        }
    }

}
