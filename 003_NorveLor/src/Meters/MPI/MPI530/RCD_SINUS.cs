/*
 * Reads ten consecutive 4-byte floats at offsets 0 to 36 into rcd_SIN. NaN readings are kept, so
 * index i always matches float i, and a buffer under 40 bytes throws.
 */
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.MPI.MPI530
{
    internal class RCD_SINUS
    {
        public List<float> rcd_SIN = new List<float>();
        public RCD_SINUS(byte[] data)
        {
            for (int i = 0; i < 10; i++)
            {
                float value = BitConverter.ToSingle(data, 4 * i);
                if (float.IsNaN(value))
                {
                    rcd_SIN.Add(float.NaN);
                }
                else
                {
                    rcd_SIN.Add(value);
                }
            }
        }
    }
}
