/*
 * Reports per-test pass flags from two status bytes: seven tests come from data[0] and six from
 * data[1]. Each flag is a single bit located by one of eight shared one-bit sections. A property
 * is true when its bit is 1.
 */
using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.PAT.PAT806
{
    class Pass
    {
        BitVector32 status1;
        BitVector32 status2;

        /// <summary>
        /// The sections chain from bit 0 (Flaga1) to bit 7 (Flaga8). They are reused for both
        /// bytes, so one Flaga name points at different tests in status1 and status2.
        /// </summary>
        static BitVector32.Section Flaga1 = BitVector32.CreateSection(1);
        static BitVector32.Section Flaga2 = BitVector32.CreateSection(1, Flaga1);
        static BitVector32.Section Flaga3 = BitVector32.CreateSection(1, Flaga2);
        static BitVector32.Section Flaga4 = BitVector32.CreateSection(1, Flaga3);
        static BitVector32.Section Flaga5 = BitVector32.CreateSection(1, Flaga4);
        static BitVector32.Section Flaga6 = BitVector32.CreateSection(1, Flaga5);
        static BitVector32.Section Flaga7 = BitVector32.CreateSection(1, Flaga6);
        static BitVector32.Section Flaga8 = BitVector32.CreateSection(1, Flaga7);

        public Pass(Byte[] data)
        {
            status1 = new BitVector32(data[0]);
            status2 = new BitVector32(data[1]);
        }

        public Boolean Pass_RLN
        {
            get { return status1[Flaga1] == 1; }
        }

        public Boolean Pass_RPE
        {
            get { return status1[Flaga2] == 1; }
        }

        public Boolean Pass_RISO
        {
            get { return status1[Flaga3] == 1; }
        }

        public Boolean Pass_RISO3x
        {
            get { return status1[Flaga4] == 1; }
        }

        public Boolean Pass_ISUB
        {
            // No property reads bit 4 of the first byte, so ISUB reads bit 5.
            get { return status1[Flaga6] == 1; }
        }

        public Boolean Pass_IPE
        {
            get { return status1[Flaga7] == 1; }
        }

        public Boolean Pass_IDELTA
        {
            get { return status1[Flaga8] == 1; }
        }

        public Boolean Pass_IT
        {
            // Tests from IT onward read the second byte, starting again at bit 0.
            get { return status2[Flaga1] == 1; }
        }

        public Boolean Pass_IL
        {
            get { return status2[Flaga2] == 1; }
        }

        public Boolean Pass_IP
        {
            get { return status2[Flaga3] == 1; }
        }

        public Boolean Pass_UR
        {
            get { return status2[Flaga4] == 1; }
        }

        public Boolean Pass_UP
        {
            get { return status2[Flaga5] == 1; }
        }

        public Boolean Pass_POWER
        {
            // Example: data[1] = 0x21 sets bits 0 and 5, so Pass_IT and Pass_POWER are true. Bits
            // 6 and 7 of this byte are not read here.
            get { return status2[Flaga6] == 1; }
        }
    }
}
