/*
 * Decodes an insulation record into three values: a float reading from bytes 0–3, a limit code
 * from bytes 4–5 and a nominal-voltage code from bytes 6–7. Each code is mapped to a physical
 * value, or to NaN when it is out of range.
 */
using System;

namespace NorveLor.Meters.PAT.PAT805
{
    class RISO
    {
        public float riso;
        public float limit;
        public float unom;

        public RISO(Byte[] data)
        {
            riso = BitConverter.ToSingle(data, 0);
            limit = GetLimit(BitConverter.ToUInt16(data, 4));
            unom = GetUnom(BitConverter.ToUInt16(data, 6));
        }

        private float GetUnom(UInt16 Unom)
        {
            // Codes 1, 2 and 3 give 100, 250 and 500; any other code gives NaN.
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
            // Codes 1–99 give code × 100000, e.g. 20 gives 2000000; the integer product is at most
            // 9900000 before it becomes a float.
            if (Limit < 1 || Limit > 99)
                return float.NaN;
            else
                return 100000 * Limit;
        }
    }
}
