/*
 * Decodes one raw result record on demand, one property per field, from an array shared with the
 * caller. The pass verdict is whatever the caller passed in.
 */
namespace NorveLor.Meters.PAT.PAT10
{
    class IT
    {

        private bool _isPass;
        private byte[] _data;

        public IT(byte[] data, bool isPass)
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
                // Four bytes from offset 8 reinterpreted as a single-precision float, so the array
                // needs at least 12 bytes.
                return System.BitConverter.ToSingle(_data, 8);
            }
        }

        public float LimitA
        {
            get
            {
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

        /// <summary>
        /// Depends only on byte 0; the flags in byte 1 do not affect it.
        /// </summary>
        public bool IsOk
        {
            get
            {
                if (_data[0] == 0x08) // 8 = "IT_OK"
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
