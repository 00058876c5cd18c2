/*
 * Decodes a result record into a float reading from bytes 0–3 and a limit code from bytes 4–5,
 * which GetLimit scales.
 */
using System;

namespace NorveLor.Meters.PAT.PAT805
{
    class IT
    {
        public float it;
        public float limit;

        public IT(Byte[] data)
        {
            it = BitConverter.ToSingle(data, 0);
            limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        private float GetLimit(UInt16 Limit)
        {
            // Codes 1–990 give code × 0.00001, e.g. 990 gives 0.0099; other codes give NaN.
            if (Limit < 1 || Limit > 990)
                return float.NaN;
            else
                return 0.00001f * Limit;
        }
    }
}
