/*
 * Decodes one MZC-304 loop impedance record: a 32-bit flag word from bytes 0–3, impedance and
 * phase angle as floats, and two voltages in tenths of a volt. From these it derives fault current
 * from the nominal voltage and splits the impedance into resistance and reactance.
 */
using System;
using System.Linq;
using System.Collections.Specialized;

namespace NorveLor.Meters.MZC.MZC304
{
    class ZLN_LL
    {
        /// <summary>
        /// The sections are chained. flaga1–flaga8 take bits 0–7, one bit each, and flaga9, flaga10
        /// and flaga11 take whole bytes at bits 8, 16 and 24.
        /// </summary>
        protected static BitVector32.Section flaga1 = BitVector32.CreateSection(1);
        protected static BitVector32.Section flaga2 = BitVector32.CreateSection(1,flaga1);
        /// <summary>
        ///Typ of measurement: TypPomiaru.ZIU, TypPomiaru.ZII
        /// </summary>
        protected static BitVector32.Section flaga3 = BitVector32.CreateSection(1,flaga2);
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

        BitVector32 flags;

        public ZLN_LL(byte[] data)
        {

            byte[] tmp = new byte[4];
            Array.Copy(data, tmp, tmp.Length);
            // Reversed so that data[0] ends up in the top byte on a little-endian host. flaga11
            // therefore reads data[0], and flaga3 reads bit 2 of data[3].
            Array.Reverse(tmp);

            this.flags = new BitVector32(BitConverter.ToInt32(tmp, 0));

            Typ = (TypPomiaru)flags[flaga3];
            Cable = (CableType)flags[flaga11];

             Z = BitConverter.ToSingle(data, 4);  // 4 - 7
            fi = BitConverter.ToSingle(data, 8); //  8 - 11

            U = BitConverter.ToUInt16(data, 12); //  12 - 13
            U /= 10.0f;
            UN = BitConverter.ToUInt16(data, 14);  // 14 - 15
            // Tested on the raw reading, before scaling. 0xFFFF marks Loop_Circuit and also keeps
            // IK at 0 below.
            if (UN == 0xFFFF)
            {
                Loop_Circuit = true;
            };

            UN /= 10.0f;

            if ((Z > 0) && !Loop_Circuit)
            {
                // Example: raw UN 2300 gives 230.0 V, and with Z of 0.5 this yields IK 460.
                IK = UN / Z;
            };

            if (Z < 200)
            {
                // Math.Cos and Math.Sin take radians, so fi is used as radians. For Z of 200 or
                // more, R and Xl stay 0.
                R = (float)(Z * Math.Cos(fi));
                Xl = (float)(Z * Math.Sin(fi));
            };
        }
    }
}
