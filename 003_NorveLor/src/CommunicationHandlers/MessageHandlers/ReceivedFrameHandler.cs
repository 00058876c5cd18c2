

/*
 * Collects reply bytes in a buffer of a known size and tracks whether the reply is complete, a
 * negative acknowledgement, or still arriving. A handler is built from a request DataFrame or from
 * a plain byte count. The DataFrame supplies the expected length, the fixed-length flag and
 * whether the CRC is checked. Add appends a byte, checks the first three bytes for a NACK when the
 * third arrives, and marks the reply Complete when the last slot is filled. IsFrameCorrect is read
 * separately to validate the CRC.
 */
namespace NorveLor.CommunicationHandlers.MessageHandlers
{
    internal class ReceivedFrameHandler
    {
        internal enum MessageStatus
        {
            Complete = 0,
            InProgress = 1,
            NotAcknowledgeDetected = 2,
            ResendError = 3,
            IgnoreError = 4,
        }
        #region Private fields
        private int _nackByte = 0x21;
        private MessageStatus _status;
        private DataFrame _requestFrame = null;
        private byte[] _dataBytes;
        private int _length = 0;
        /// <summary>
        /// Index of the last written byte; the counting constructors start it at -1 so the first
        /// byte lands in slot 0.
        /// </summary>
        private int _lastIndex;
        private bool _isNotAcknowledge;
        private bool _FixedLenght;
        #endregion
        #region Public properties

        public int NackByte
        {
            get { return _nackByte; }
            set { _nackByte = value; }
        }
        public DataFrame RequestFrame
        {
            get
            {
                return _requestFrame;
            }
        }
        public byte[] Data
        {
            get
            {
                return _dataBytes;
            }
        }
        public int Length
        {
            get
            {
                return _length;
            }
            set { _length = value; }

        }
        public int LastIndex
        {
            get
            {
                return _lastIndex;
            }
        }
        public bool IsDataFrameComplete
        {
            get
            {
                // Example: with _length 5, bytes fill indices 0 to 4 and the frame is complete
                // when _lastIndex reaches 4.
                if (_lastIndex + 1 == _length)
                    return true;
                else
                    return false;
            }
        }

        public bool IsNotAcknowledge
        {
            get
            {
                return _isNotAcknowledge;
            }
        }
        #endregion
        #region Private methods
        private void DetectNotAcknowledgeFrame()
        {
            if (_dataBytes[0] == _nackByte)
            {
                // Only three bytes are checked, so a NACK is recognised even when a longer reply
                // was expected.
                if (Crc.Check(new byte[] { _dataBytes[0], _dataBytes[1], _dataBytes[2] }))
                {
                    _isNotAcknowledge = true;
                }
            }
        }
        public void AddByte(byte next)
        {
            _lastIndex++;
            // There is no bounds check, so a byte past _length throws IndexOutOfRangeException.
            _dataBytes[_lastIndex] = next;
            // NACK detection runs once, on the third byte; for replies shorter than three bytes it
            // never runs.
            if (_lastIndex == 2)
            {
                DetectNotAcknowledgeFrame();
            }
        }
        public void AddBytes(byte[] bytes)
        {
            for (int i=0;i<bytes.Length;i++)
            {
                AddByte(bytes[i]);
            }
        }
        public void DataBytes(int _length)
        {
            // The parameter shadows the field, so only the buffer is replaced; _length and
            // _lastIndex keep their values.
            _dataBytes = new byte[_length];
        }
        #endregion
        #region Constructor
        public ReceivedFrameHandler(byte[] data)
        {
            // Stores the array as given; _lastIndex and _length stay 0 and _status is Complete,
            // the enum's zero value.
            _dataBytes = data;
        }
        public ReceivedFrameHandler(DataFrame frame)
        {
            
            _requestFrame = frame;
            this._FixedLenght = frame.FixedLenght;
            _status = MessageStatus.InProgress;
            _lastIndex = -1;
            // The buffer is sized from the request before any byte arrives.
            _length = frame.ExpectedFrameLength;
            _dataBytes = new byte[_length];
        }
        public ReceivedFrameHandler(int numberOfBytesToRead,bool fix)
        {
            _status = MessageStatus.InProgress;
            _lastIndex = -1;
            _length = numberOfBytesToRead;
            _dataBytes = new byte[_length];
            // Sets the fixed-length flag to true whatever the bool is, so IsFrameCorrect skips the
            // CRC.
            _FixedLenght = true;
        }
        public ReceivedFrameHandler(int numberOfBytesToRead)
        {
            _status = MessageStatus.InProgress;
            _lastIndex = -1;
            _length = numberOfBytesToRead;
            // Leaves _requestFrame null and the fixed-length flag false, so IsFrameCorrect returns
            // true.
            _dataBytes = new byte[_length];
        }

        #endregion
        #region Public methods
        public bool IsFrameCorrect
        {
            get
            {
                // Order matters: fixed length passes first, then a missing request, then a request
                // with CRC disabled; only then does Crc.Check run over the whole buffer.
                if (_FixedLenght)
                {
                    return true;
                }
                else
                {
                    if (_requestFrame == null)
                        return true;
                    else
                        return !_requestFrame.IsCrcCheckEnabled || Crc.Check(_dataBytes);
                }

            }
        }
        public void Add(byte next)
        {
            AddByte(next);

            //sprawdzenie czy zostało  otrzymane  Nack
            if (this.IsNotAcknowledge)
            {
                this._status = MessageStatus.NotAcknowledgeDetected;
                return;
            }

            if (this.IsDataFrameComplete)
            {
                _status = MessageStatus.Complete;

            }

        }
        public MessageStatus Status
        {
            get
            {
                return _status;
            }
        }

        public bool FixedLenght { get => _FixedLenght; }
        #endregion


    }
}
