/*
 * Holds the result of a stream transfer. This is a MemoryStream that the constructor always
 * creates, a FileStream that may be assigned later, the frame type, and the expected byte count
 * for each part. ExpectedLength adds the two counts. Dispose closes whichever streams are
 * non-null, so whoever holds these args is responsible for closing both streams.
 */
using System;
using System.IO;

namespace NorveLor.CommunicationHandlers.FetcherEventArgs
{
    public class StreamTransferFinishedEventArgs:EventArgs,IDisposable
    {
        
        public enum SocketFrameType
        {
            Unknown,
            FileFrame,
            XmlFrame
        }

        

        public long ExpectedLength
        {
            // Example: 200 bytes expected in memory and 5000 in the file give 5200; for a
            // memory-only frame the file part stays 0.
            get { return _memoryStreamLength + _fileStreamLength; }
        }
        private long _memoryStreamLength;
        private long _fileStreamLength;
        private MemoryStream _stream;
        private FileStream _file;

        /// <summary>
        /// Starts as Unknown, the enum's zero value, until FrameType is set.
        /// </summary>
        private SocketFrameType _socketFrameType;

        /// <summary>
        /// Always update after loading memory stream - only for xml
        /// </summary>
        public long ExpectedMemoryStreamLength
        {
            get { return _memoryStreamLength; }
            set { _memoryStreamLength = value; }
        }

        public long ExpectedFileStreamLength
        {
            get { return _fileStreamLength; }
            set { _fileStreamLength = value; }
        }
        

        public MemoryStream Stream
        {
            get { return _stream; }
            set { _stream = value; }
        }


        public SocketFrameType FrameType
        {
            get { return _socketFrameType; }
            set { _socketFrameType = value; }
        }
        

        public FileStream File
        {
            get{return _file;}
            set{_file = value;}
        }

        public StreamTransferFinishedEventArgs()
            : base()
        {
            _stream = new MemoryStream();
        }



        public void Dispose()
        {
            // Null checks let Dispose run when no file was attached or a stream property was
            // cleared.
            if (_stream != null)
                _stream.Close();

            if(_file!=null)
                _file.Close();
        }
    }
}
