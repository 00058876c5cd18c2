/*
 * Decodes fault-loop records in two classes that share one layout from byte 2 on. That layout is a
 * float impedance, a float angle fi used as radians, and two 16-bit voltages at bytes 10 and 12.
 * Each class sets IK to UN divided by the impedance, except when the impedance is not positive or
 * UN is 65535. When the impedance is below 200, each splits it into R and Xl. ZL_PE_RCD also reads
 * an inverted noise flag from byte 1.
 */
using System;

namespace NorveLor.Meters.MPI.MPI505.Z
{
    class ZL_PE
    {
        public float Zl_PE;
        public float UL_PE;
        public float fi;
        public float UN;
        public float IK;
        public float R;
        public float Xl;

        public ZL_PE(byte[] data)
        {
            Zl_PE = BitConverter.ToSingle(data, 2);
            fi = BitConverter.ToSingle(data, 6);
            UL_PE = BitConverter.ToUInt16(data, 10);
            UN = BitConverter.ToUInt16(data, 12);

            // For example UN 230 and Zl_PE 0.5 give IK 460. When the test fails, IK stays 0, and R
            // and Xl stay 0 for impedances of 200 or more.
            if (Zl_PE > 0 && UN != 65535) IK = UN / Zl_PE;
            if (Zl_PE < 200)
            {
                R = (float)(Zl_PE * Math.Cos(fi));
                Xl = (float)(Zl_PE * Math.Sin(fi));
            }
        }
    }
    class ZL_PE_RCD
    {
        public Noise szum;
        public float Zl_PE;
        public float UL_PE;
        public float fi;
        public float UN;
        public float IK;
        public float R;
        public float Xl;

        public ZL_PE_RCD(byte[] data)
        {
            // The complement is taken before masking, so the result is 0 or 1,
            // e.g. a set bit gives 0 and a clear bit gives 1.
            szum = (Noise)((~data[1] & 0b10000000) >> 7);
            Zl_PE = BitConverter.ToSingle(data, 2);
            fi = BitConverter.ToSingle(data, 6);
            UL_PE = BitConverter.ToUInt16(data, 10);
            UN = BitConverter.ToUInt16(data, 12);

            if (Zl_PE > 0 && UN != 65535) IK = UN / Zl_PE;
            if (Zl_PE < 200)
            {
                R = (float)(Zl_PE * Math.Cos(fi));
                Xl = (float)(Zl_PE * Math.Sin(fi));
            }
        }
    }
}
