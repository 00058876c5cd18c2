/*
 * Decodes one continuity result record. The flags come from byte 3, and two floats at bytes 4–7
 * and 8–11 give Rf and Rr, which are averaged into R.
 */
using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.MZC.MZC304
{
    class RCONT
    {
        private static BitVector32.Section flag1 = BitVector32.CreateSection(1);
        /// <summary>
        /// Spans bits 1–3 only as filler, so flag10 lands on bit 4 while flag1 stays on bit 0.
        /// </summary>
        private static BitVector32.Section DummyFlag = BitVector32.CreateSection(7, flag1);
        private static BitVector32.Section flag10 = BitVector32.CreateSection(1, DummyFlag);

        public Noise noise;
        public OVL ovl;
        /// <summary>
        /// R = (Rf + Rr) / 2
        /// </summary>
        public float R;


        public float Rf,Rr;

        BitVector32 flags;

        public RCONT(byte[] data)
        {
            flags = new BitVector32(data[3]);
            noise = (Noise)flags[flag1];
            ovl = (OVL)flags[flag10];
            Rf = BitConverter.ToSingle(data, 4);
            Rr = BitConverter.ToSingle(data, 8);
            R = (Rf + Rr) /2 ;

        }

    }
}
