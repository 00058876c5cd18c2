/*
 * Decodes a frame with a status word at bytes 0–3 and the floats RE, RH and RS at offsets 4, 8 and
 * 12, so data needs at least 16 bytes. The status word is split with the same section chain as the
 * other readers in this namespace, and each flag or count comes from one section.
 */
using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.MRU.MRU21
{
    class RE_3p
    {
        private static BitVector32.Section Flaga1 = BitVector32.CreateSection(255);
        private static BitVector32.Section Flaga2 = BitVector32.CreateSection(255, Flaga1);
        private static BitVector32.Section Flaga3 = BitVector32.CreateSection(255, Flaga2);
        private static BitVector32.Section Flaga4 = BitVector32.CreateSection(1, Flaga3);
        private static BitVector32.Section Flaga5 = BitVector32.CreateSection(1, Flaga4);
        private static BitVector32.Section Flaga6 = BitVector32.CreateSection(1, Flaga5);
        private static BitVector32.Section Flaga7 = BitVector32.CreateSection(1, Flaga6);

        BitVector32 Status;

        //Czy wystapil szum
        public Noise_ERROR_AutoZero noise;
        // Czy wystapil blad elektrod pomiarowych
        public Noise_ERROR_AutoZero UN_error;
        public Voltage Up;
        
        public float RE = float.NaN;
        public float RH = float.NaN;
        public float RS = float.NaN;
        public float UN = float.NaN;
        public float Error_Elektrod = float.NaN;


        public RE_3p(byte[] data)
        {
            RE = BitConverter.ToSingle(data, 4);
            RH = BitConverter.ToSingle(data, 8);
            RS = BitConverter.ToSingle(data, 12);
            Status = new BitVector32(BitConverter.ToInt32(data, 0));
            // Bit 25 gives noise, bits 8–15 give UN as 0–255, and bit 27 gives Up.
            noise = (Noise_ERROR_AutoZero)Status[Flaga5];
            UN = Status[Flaga2];
            Up = (Voltage)Status[Flaga7];
            // Error_Elektrod takes the whole number 0–255 from bits 16–23, and UN_error takes bit
            // 24; after this, neither float field keeps its NaN default.
            Error_Elektrod = Status[Flaga3];
            UN_error = (Noise_ERROR_AutoZero)Status[Flaga4];
        }
    }
}
