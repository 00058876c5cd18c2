/*
 * Decodes one raw RCD record. Byte 0 holds the status code, byte 1 carries option bits and bytes
 * 2–3 the time. The pass flag is stored as the caller gives it.
 */
namespace NorveLor.Meters.PAT.PAT10
{
    class RCD
    {

        private bool _isPass;
        private byte[] _data;

        public RCD(byte[] data, bool isPass)
        {
            _data = data;
            _isPass = isPass;
            System.BitConverter.ToUInt16(_data, 2);
        }

        public float Time
        {
            get
            {
                // Raw count divided by 1000, so a raw 250 reads as 0.25.
                return (System.BitConverter.ToUInt16(_data, 2) / 1000.0f);
            }
        }

        /// <summary>
        /// Bit 3 of byte 1; isPhase180 reads bit 2 of the same byte.
        /// </summary>
        public bool is5x
        {
            get
            {
                if ((_data[1] >> 3 & 0x01) == 1)
                    return true;
                else
                    return false;
            }
        }

        public bool isPhase180
        {
            get
            {
                if ((_data[1] >> 2 & 0x01) == 1)
                    return true;
                else
                    return false;
            }
        }

        public bool is30
        {
            get
            {
                if (_data[0] == 0x0C) // 12 = "RCD_30_OK"
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Codes 11 and 12 both count as OK, so a record for which is30 is true is also OK.
        /// </summary>
        public bool IsOk
        {
            get
            {
                if (_data[0] == 0x0B || _data[0] == 0x0C) // 11 = "RCD_OK"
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
