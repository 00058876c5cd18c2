/*
 * Decodes an insulation record into a float reading from bytes 0–3, a limit code from bytes 4–5, a
 * nominal-voltage code from byte 6 and an info flag from byte 7.
 */
using System;

namespace NorveLor.Meters.PAT.PAT806
{
    class RISO
    {
        public float riso;
        public float limit;
        public float unom;
        public Boolean info;
        public RISO(Byte[] data)
        {
            riso = BitConverter.ToSingle(data, 0);
            limit = GetLimit(BitConverter.ToUInt16(data, 4));
            // Only byte 6 feeds the voltage code: 1, 2 and 3 give 100, 250 and 500, and any other
            // code gives NaN.
            unom = GetUnom(Convert.ToUInt16(data[6]));
            // Any non-zero byte makes info true.
            info = Convert.ToBoolean(data[7]);
        }

        private float GetUnom(UInt16 Unom)
        {
            switch (Unom)
            {
                case 1:
                    return 100;
                case 2:
                    return 250;
                case 3:
                    return 500;
                default:
                    return float.NaN;
            }
        }

        private float GetLimit(UInt16 Limit)
        {
            // Codes 1–99 give code × 100000, e.g. 5 gives 500000; other codes give NaN.
            if (Limit < 1 || Limit > 99)
                return float.NaN;
            else
                return 100000 * Limit;
        }
    }
}
