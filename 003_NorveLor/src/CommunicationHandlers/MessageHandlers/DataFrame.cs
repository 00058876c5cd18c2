using System;

namespace NorveLor.CommunicationHandlers.MessageHandlers
{
    /// <summary>
    /// Class for encapsulating a message frame.
    /// </summary>
    class DataFrame
    {
        /// <summary>
        /// Expected length of each response frame in bytes.
        /// </summary>
        private int _expectedFrameLength;
        private byte[] _dataBytes;

        #region Properties

        /// <summary>
        /// Gets or sets expected response frames count.
        /// </summary>
        public int ExpectedResponseFrames
        {
            get
            {
                return _expectedResponseFrames;
            }
            set
            {
                _expectedResponseFrames = value;
            }
        }

        /// <summary>
        /// Gets or sets expected frame length
        /// </summary>
        public int ExpectedFrameLength
        {
            get
            {
                return _expectedFrameLength;
            }
            set
            {
                _expectedFrameLength = value;
            }
        }

        /// <summary>
        /// Gets or sets if CRC check is enabled.
        /// </summary>
        public bool IsCrcCheckEnabled
        {
            get
            {
                return _isCrcCheckEnabled;
            }

            set
            {
                _isCrcCheckEnabled = value;
            }
        }
        #endregion

        /// <summary>
        /// Gets frame data bytes.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _dataBytes;
            }
        }

        /// <summary>
        /// Defaults apply to constructors that do not set them: one response frame, CRC check on.
        /// </summary>
        private int _expectedResponseFrames = 1;
        private bool _isCrcCheckEnabled = true;
        private bool _FixedLenght;


        /// <summary>
        /// Constructor with CRC check setting.
        /// </summary>
        /// <param name="dataBytes">Message data bytes.</param>
        /// <param name="maxResponseLength">Maximum response length in bytes.</param>
        /// <param name="FixedLenght">Whether the response length is fixed.</param>
        /// <param name="checCRC">Whether CRC check is enabled.</param>
        public DataFrame(byte[] dataBytes, int maxResponseLength, Boolean FixedLenght, Boolean checCRC)
        {
            _dataBytes = dataBytes;
            _isCrcCheckEnabled = checCRC;  
            _expectedFrameLength = maxResponseLength;
            _FixedLenght = FixedLenght;
        }

        /// <summary>
        /// Leaves the CRC check at its default of enabled.
        /// </summary>
        public DataFrame(byte[] dataBytes, int maxResponseLength, Boolean FixedLenght)
        {
            _dataBytes = dataBytes;            
            _expectedFrameLength = maxResponseLength;
            _FixedLenght = FixedLenght;
        }
        /// <summary>
        /// Expects a single response frame of at most expectedResponseLength bytes, length not
        /// fixed.
        /// </summary>
        public DataFrame(byte[] dataBytes, int expectedResponseLength)
        {
            _dataBytes = dataBytes;
            _expectedFrameLength = expectedResponseLength;
            _FixedLenght = false;
        }

        /// <summary>
        /// Two int arguments select this overload, so passing frame length and count here differs
        /// from the bool overloads.
        /// </summary>
        public DataFrame(byte[] dataBytes, int expectedFrameLength, int numberOfFrames)
        {
            _dataBytes = dataBytes;
            _expectedFrameLength = expectedFrameLength;
            _expectedResponseFrames = numberOfFrames;
            _FixedLenght = false;
        }

        /// <summary>
        /// Gets if length of response for this request is fixed number.
        /// </summary>
        public Boolean FixedLenght  {
            get {
                return _FixedLenght;
            }
        }

    }
}
