/*
 * Reads a float reading from bytes 0–3 and a limit from bytes 4–5; the limit is kept as it is when
 * it lies in 5–170, and is NaN otherwise.
 */
using System;

namespace NorveLor.Meters.PAT.PAT806
{
    class UR
    {
        public float ur;
        public float limit;

        public UR(Byte[] data)
        {
            ur = BitConverter.ToSingle(data, 0);
            limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        private float GetLimit(UInt16 Limit)
        {
            if (Limit < 5 || Limit > 170)
                return float.NaN;
            else
                return Limit;
        }
    }
}
