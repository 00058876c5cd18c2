/*
 * Decodes a frame whose bytes 0–3 form a status word and bytes 4–7 a float R, so data needs at
 * least 8 bytes. The section chain splits the status word into three 8-bit fields over bits 0–23,
 * then single bits 24, 25, 26 and 27. Only bit 25 (Noise) and bit 26 (AutoZero) are read here.
 */
using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.MRU.MRU21
{
    class RCONT
    {
        /// <summary>
        /// Each section starts right after the one it is chained to, so reordering or resizing any
        /// of them shifts the bit positions of every later one.
        /// </summary>
        private static BitVector32.Section Flaga1 = BitVector32.CreateSection(255);
        private static BitVector32.Section Flaga2 = BitVector32.CreateSection(255, Flaga1);
        private static BitVector32.Section Flaga3 = BitVector32.CreateSection(255, Flaga2);
        private static BitVector32.Section Flaga4 = BitVector32.CreateSection(1, Flaga3);
        private static BitVector32.Section Flaga5 = BitVector32.CreateSection(1, Flaga4);
        private static BitVector32.Section Flaga6 = BitVector32.CreateSection(1, Flaga5);
        private static BitVector32.Section Flaga7 = BitVector32.CreateSection(1, Flaga6);
        BitVector32 Status;
        public Noise_ERROR_AutoZero Noise;
        public Noise_ERROR_AutoZero AutoZero;
        public float R = float.NaN;

        public RCONT(byte[] data)
        {
            Status = new BitVector32(BitConverter.ToInt32(data, 0));
            Noise = (Noise_ERROR_AutoZero)Status[Flaga5];
            AutoZero = (Noise_ERROR_AutoZero)Status[Flaga6];

            R = BitConverter.ToSingle(data, 4);
        }
    }
}
