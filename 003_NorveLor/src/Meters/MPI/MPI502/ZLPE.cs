/*
 * Decodes a loop record with the same byte layout as ZLN_LL: a reversed 4-byte flag word, Z and fi
 * as floats, and two voltages held as tenths. Typ comes from bit 7 and noise from bit 0 of that
 * word. From UN and Z it derives IK, and it splits Z into R and Xl.
 */
using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.MPI.MPI502
{
    class ZLPE
    {
        /// <summary>
        /// Bits 0–7 are one-bit sections, and bits 8–15, 16–23 and 24–31 are 8-bit sections.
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

        public TypPomiaru_RCD Typ;
        public CableType Cable;
        public Noise noise;

        public float Z;
        public float fi;
        public float U;
        public float UN;
        public float IK;
        public float R;
        public float Xl;
        public bool Loop_Circuit;

        private BitVector32 flags;

        public ZLPE(byte[] data)
        {
            byte[] wall = new byte[4];
            Array.Copy(data, wall, wall.Length);
            // After the reversal on a little-endian host, data[3] holds the low byte, so flaga8
            // reads its bit 7, flaga1 its bit 0, and flaga11 reads all of data[0].
            Array.Reverse(wall);
            flags = new BitVector32(BitConverter.ToInt32(wall, 0));
            Typ = (TypPomiaru_RCD)flags[flaga8];
            Cable = (CableType)flags[flaga11];
            noise = (Noise)flags[flaga1];

            Z = BitConverter.ToSingle(data, 4);
            fi = BitConverter.ToSingle(data, 8);
            // Both voltages are read as raw tenths and scaled by dividing by 10.
            U = (float)BitConverter.ToUInt16(data, 12);
            UN = (float)BitConverter.ToUInt16(data, 14);
            U = U / 10;
            // 0xffff in UN is checked before scaling; a match sets Loop_Circuit, and UN still
            // becomes 6553.5.
            if (UN == 0xffff)
                Loop_Circuit = true;
            UN = UN / 10;
            // IK is computed only for positive Z without Loop_Circuit, so zero, negative or NaN Z
            // leaves it at 0; UN 230.0 and Z 0.46 give 500.
            if (Z > 0 && !Loop_Circuit)
            {
                IK = UN / Z;
            }
            // Z below 200 splits into R = Z·cos fi and Xl = Z·sin fi with fi in radians; NaN fails
            // both tests, leaving R and Xl at 0.
            if (Z < 200)
            {
                R = (float)(Z * Math.Cos(fi));
                Xl = (float)(Z * Math.Sin(fi));
            }
        }
    }
}
