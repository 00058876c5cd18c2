/*
 * Decodes an impedance record: Typ from bit 3 of byte 1, floats Z and fi at bytes 2 and 6, and
 * 16-bit U and UN at 10 and 12. IK = UN / Z is set only when Z is above 0 and UN is not 65535. R
 * and Xl are derived only when Z is below 200, with fi passed to Math.Cos and Math.Sin as radians.
 */
using System;

namespace NorveLor.Meters.MPI.MPI505.Z
{
    class ZLN_LL
    {
        public TypPomiaru Typ;
        public float Z;
        public float fi;
        public float U;
        public float UN;
        public float IK;
        public float R;
        public float Xl;

        public ZLN_LL(byte[] data)
        {
            Typ = (TypPomiaru)((data[1] & 0b00001000) >> 3);
            Z = BitConverter.ToSingle(data, 2);
            fi = BitConverter.ToSingle(data, 6);
            U = BitConverter.ToUInt16(data, 10);
            UN = BitConverter.ToUInt16(data, 12);

            if (Z > 0 && UN != 65535) IK = UN / Z;
            if (Z < 200)
            {
                R = (float)(Z * Math.Cos(fi));
                Xl = (float)(Z * Math.Sin(fi));
            }
        }
    }
}
