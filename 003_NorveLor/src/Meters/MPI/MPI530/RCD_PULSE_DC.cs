/*
 * Decodes ten consecutive 4-byte floats at offsets 0, 4, … 36 into rcd_PULSE_DC. NaN readings stay
 * in the list, so the constructor adds exactly ten items and index i matches float i; buffers
 * under 40 bytes make BitConverter throw.
 */
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.MPI.MPI530
{
    internal class RCD_PULSE_DC
    {
        public List<float> rcd_PULSE_DC = new List<float>();
        public RCD_PULSE_DC(byte[] data)
        {
            for (int i = 0; i < 10; i++)
            {
                float value = BitConverter.ToSingle(data, 4 * i);
                if (float.IsNaN(value))
                {
                    rcd_PULSE_DC.Add(float.NaN);
                }
                else
                {
                    rcd_PULSE_DC.Add(value);
                }
            }
        }
    }
}
