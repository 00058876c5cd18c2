/*
 * Wraps one raw result record and reads each field from the stored array only when its property is
 * asked for. The array is kept by reference, not copied. The caller supplies the pass flag
 * separately, and nothing here checks it against the data.
 */
namespace NorveLor.Meters.PAT.PAT10
{
    class IDelta
    {

        private bool _isPass;
        /// <summary>
        /// Layout the getters rely on: byte 0 is the status code, byte 1 holds flags, bytes 2–3 the
        /// time, 4–7 the limit and 8–11 a float. An array under 12 bytes makes Value throw.
        /// </summary>
        private byte[] _data;

        public IDelta(byte[] data, bool isPass)
        {
            _data = data;
            _isPass = isPass;
        }

        public bool isProbe
        {
            get
            {
                if ((_data[1] >> 1 & 0x01) == 1)
                    return true;
                else
                    return false;
            }
        }

        public float Value
        {
            get
            {
                return System.BitConverter.ToSingle(_data, 8);
            }
        }

        public float LimitA
        {
            get
            {
                // Unsigned raw count divided by one million, so a raw 30000 reads as 0.03.
                return System.BitConverter.ToUInt32(_data, 4) / 1000000F;
            }
        }

        public int Time
        {
            get
            {
                return System.BitConverter.ToUInt16(_data, 2);
            }
        }

        public bool IsOk
        {
            get
            {
                if (_data[0] == 0x07) // 7 = "IDELTA_OK"
                    return true;
                else
                    return false;
            }
        }

        public bool IsPass
        {
            get
            {
                return _isPass;
            }
        }
    }
}
