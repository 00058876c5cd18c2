/*
 * Reads six pairs of floats from a 96-byte slice, at byte offsets 4 and 8, 20 and 24, and so on up
 * to 84 and 88, giving twelve list entries. Each finite value is divided by 1000, so 25 becomes
 * 0.025. NaN or infinity is stored as NaN.
 */
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.MPI.MPI502
{
    class RCD_PULSE
    {
        public List<float> rcd_pulse = new List<float>();

        public RCD_PULSE(byte[] data)
        {
            for (int i = 4; i < 96; i += 16)
            {
                var x = BitConverter.ToSingle(data, i);
                var y = BitConverter.ToSingle(data, 4 + i);
                if (Single.IsNaN(x) || Single.IsInfinity(x))
                    rcd_pulse.Add(float.NaN);
                else
                    rcd_pulse.Add((float)(x) / 1000);

                if (Single.IsNaN(y) || Single.IsInfinity(y))
                    rcd_pulse.Add(float.NaN);
                else
                    rcd_pulse.Add((float)(y) / 1000);
            }
        }
    }
}
