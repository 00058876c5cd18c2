using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.MPI.MPI502
{
    internal class RCONT
    {
        public Noise noise;
        public OVL ovl;

        private static BitVector32.Section flag1 = BitVector32.CreateSection(1);
        private static BitVector32.Section DummyFlag = BitVector32.CreateSection(7, flag1);
        private static BitVector32.Section flag10 = BitVector32.CreateSection(1, DummyFlag);
        public float R;
        public float Rf;
        public float Rr;

        private BitVector32 flags;

        /// <summary>
        /// Only byte 3 is used for flags: bit 0 gives noise and bit 4 gives ovl, the three bits
        /// between are skipped.
        /// </summary>
        public RCONT(byte[] data)
        {
            flags = new BitVector32((Int32)data[3]);
            noise = (Noise)flags[flag1];
            ovl = (OVL)flags[flag10];
            Rf = BitConverter.ToSingle(data, 4);
            Rr = BitConverter.ToSingle(data, 8);
            // R is the mean of the two readings, e.g. 0.20 and 0.30 give 0.25; a NaN in either
            // makes R NaN.
            R = (Rf + Rr) / 2;
        }
    }
}
