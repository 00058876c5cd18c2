/*
 * Reads twelve floats as six pairs from a 96-byte slice, with the pairs starting 16 bytes apart
 * from offset 4. Each finite value is divided by 1000, so 30 becomes 0.03, while NaN or infinity
 * becomes NaN.
 */
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.MPI.MPI502
{
    class RCD_SINUS
    {
        public List<float> rcd_sinus = new List<float>();

        public RCD_SINUS(byte[] data)
        {
            for (int i = 4; i < 96; i += 16)
            {
                var x = BitConverter.ToSingle(data, i);
                var y = BitConverter.ToSingle(data, 4 + i);
                if (Single.IsNaN(x) || Single.IsInfinity(x))
                    rcd_sinus.Add(float.NaN);
                else
                    rcd_sinus.Add((float)(x) / 1000);

                if (Single.IsNaN(y) || Single.IsInfinity(y))
                    rcd_sinus.Add(float.NaN);
                else
                    rcd_sinus.Add((float)(y) / 1000);
            }
        }
    }
}
