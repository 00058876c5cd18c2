/*
 * Holds one IEC test record together with a result code and a pass flag that the caller has
 * already worked out. Only IsOk looks at the raw bytes, and resultToString turns the code into a
 * short label.
 */
namespace NorveLor.Meters.PAT.PAT10
{
    class IEC
    {
        public enum IECResult
        {
            Nan,
            IEC_LN_INV,
            IEC_CONT_N,
            IEC_CONT_L,
            IEC_CONT_LTON,
        }

        private IECResult _result;
        private bool _isPass;
        private byte[] _data;

        public IEC(byte[] data, bool isPass, IECResult result)
        {
            _data = data;
            _isPass = isPass;
            _result = result;
        }

        public IECResult result
        {
            get
            {
                return _result;
            }
        }

        public string resultToString
        {
            get
            {
                switch (_result)
                {
                    case IECResult.IEC_LN_INV:
                        return "L_N_SWAP";
                    case IECResult.IEC_CONT_N:
                        return "N_OPEN";
                    case IECResult.IEC_CONT_L:
                        return "L_OPEN";
                    case IECResult.IEC_CONT_LTON:
                        return "L_N_SHORT";
                    // Nan and any other unlisted value land here and read as OK.
                    default:
                        return "OK";
                }
            }
        }


        /// <summary>
        /// Only byte 0 is checked, so one byte is enough; the stored result code plays no part in
        /// this answer.
        /// </summary>
        public bool IsOk
        {
            get
            {
                if (_data[0] == 0x0A) // 10 = "IEC_OK"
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
