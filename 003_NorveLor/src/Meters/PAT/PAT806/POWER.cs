/*
 * Splits twelve bytes into three floats S, U and I, read from offsets 0, 4 and 8.
 */
using System;

namespace NorveLor.Meters.PAT.PAT806
{
    class POWER
    {
        public float S;
        public float U;
        public float I;

        public POWER(Byte[] data)
        {
            S = BitConverter.ToSingle(data, 0);
            U = BitConverter.ToSingle(data, 4);
            I = BitConverter.ToSingle(data, 8);
        }
    }
}
