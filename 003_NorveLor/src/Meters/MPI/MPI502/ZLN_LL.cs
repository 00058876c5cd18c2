/*
 * Decodes a loop record: a 4-byte flag word, the impedance Z and angle fi as floats, and two
 * voltages held as tenths. From UN and Z it derives a current IK, and it splits Z into the
 * resistive part R and the reactive part Xl.
 */
using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.MPI.MPI502
{
    class ZLN_LL
    {
        /// <summary>
        /// One-bit sections cover bits 0–7, then 8-bit sections cover bits 8–15, 16–23 and 24–31.
        /// </summary>
        protected static BitVector32.Section flaga1 = BitVector32.CreateSection(1);
        protected static BitVector32.Section flaga2 = BitVector32.CreateSection(1, flaga1);
        protected static BitVector32.Section flaga3 = BitVector32.CreateSection(1, flaga2);
        protected static BitVector32.Section flaga4 = BitVector32.CreateSection(1, flaga3);
        protected static BitVector32.Section flaga5 = BitVector32.CreateSection(1, flaga4);
        protected static BitVector32.Section flaga6 = BitVector32.CreateSection(1, flaga5);
        protected static BitVector32.Section flaga7 = BitVector32.CreateSection(1, flaga6);
        protected static BitVector32.Section flaga8 = BitVector32.CreateSection(1, flaga7);
        protected static BitVector32.Section flaga9 = BitVector32.CreateSection(255, flaga8);
        protected static BitVector32.Section flaga10 = BitVector32.CreateSection(255, flaga9);
        protected static BitVector32.Section flaga11 = BitVector32.CreateSection(255, flaga10);

        public TypPomiaru Typ;
        public CableType Cable;

        public float Z;
        public float fi;
        public float U;
        public float UN;
        public float IK;
        public float R;
        public float Xl;
        public bool Loop_Circuit;

        private BitVector32 flags;

        public ZLN_LL(byte[] data)
        {
            byte[] wall = new byte[4];
            // Reversing the first four bytes before ToInt32 makes data[0] the top byte on a
            // little-endian host. flaga11 then reads data[0], and flaga3 reads bit 2 of data[3].
            Array.Copy(data, wall, wall.Length);
            Array.Reverse(wall);
            flags = new BitVector32(BitConverter.ToInt32(wall, 0));
            Typ = (TypPomiaru)flags[flaga3];
            Cable = (CableType)flags[flaga11];
            Z = BitConverter.ToSingle(data, 4);
            fi = BitConverter.ToSingle(data, 8);
            // Raw voltages are tenths: 2300 becomes 230.0.
            U = (float)BitConverter.ToUInt16(data, 12);
            UN = (float)BitConverter.ToUInt16(data, 14);
            U = U / 10;
            // UN is compared with 0xffff before scaling; a match sets Loop_Circuit and leaves IK
            // at 0.
            if (UN == 0xffff)
                Loop_Circuit = true;
            UN = UN / 10;
            if (Z > 0 && !Loop_Circuit)
            {
                // UN 230.0 and Z 0.5 give IK 460.
                IK = UN / Z;
            }
            // fi is passed to Math.Cos and Math.Sin as radians. If Z is 200 or more, or NaN, R and
            // Xl stay 0; Z 0.5 with fi 0 gives R 0.5 and Xl 0.
            if (Z < 200)
            {
                R = (float)(Z * Math.Cos(fi));
                Xl = (float)(Z * Math.Sin(fi));
            }
        }
    }
}
