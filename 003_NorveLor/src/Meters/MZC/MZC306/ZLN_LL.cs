/*
 * Decodes one MZC-306 loop impedance record: flag bits from byte 1, including the type at bit 3,
 * impedance and phase angle as floats from bytes 2–9, and two 16-bit voltages. From these it
 * derives fault current, resistance and reactance.
 */
using System;

namespace NorveLor.Meters.MZC.MZC306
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

        public bool flagU_UN;

        /// <summary>
        /// Creates Result with Z (byte 10 - 11 contains measured voltage)
        /// </summary>
        /// <param name="data"></param>
        public ZLN_LL(byte[] data)
        {
            // True when bit 5 of byte 1 is clear. Only then may the measured voltage U be used for
            // IK; otherwise UN is used unless it reads 0xFFFF.
            flagU_UN = ((data[1] & 0x20) >> 5) == 0;
            Typ = (TypPomiaru)((data[1] & 0x08) >> 3);

            Z = BitConverter.ToSingle(data, 2);  // 2 - 5
            fi = BitConverter.ToSingle(data, 6); //  6 - 9

            U = BitConverter.ToUInt16(data, 10); //  10 - 11
            U /= 10.0f;
            UN = BitConverter.ToUInt16(data, 12);  // 12 - 13

            if ((Z > 0) && (U > 0) && flagU_UN)
            {
                IK = U / Z;
            }
            else if ((Z > 0) && (UN != 0xFFFF))
            {
                IK = UN / Z;
            };

            if (Z < 200)
            {
                R = (float)(Z * Math.Cos(fi));
                Xl = (float)(Z * Math.Sin(fi));
            };

           
        }
    }
}
