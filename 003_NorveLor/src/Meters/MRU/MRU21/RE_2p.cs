/*
 * Decodes a frame with a status word in bytes 0–3 and RE as a float in bytes 4–7. It uses the same
 * section chain as RCONT: bit 25 gives the noise flag, bits 8–15 give UN, and bit 27 gives Up.
 */
using System;
using System.Collections.Specialized;

namespace NorveLor.Meters.MRU.MRU21
{
    class RE_2p
    {
        private static BitVector32.Section Flaga1 = BitVector32.CreateSection(255);
        private static BitVector32.Section Flaga2 = BitVector32.CreateSection(255, Flaga1);
        private static BitVector32.Section Flaga3 = BitVector32.CreateSection(255, Flaga2);
        private static BitVector32.Section Flaga4 = BitVector32.CreateSection(1, Flaga3);
        private static BitVector32.Section Flaga5 = BitVector32.CreateSection(1, Flaga4);
        private static BitVector32.Section Flaga6 = BitVector32.CreateSection(1, Flaga5);
        private static BitVector32.Section Flaga7 = BitVector32.CreateSection(1, Flaga6);

        BitVector32 Status;
        public Noise_ERROR_AutoZero noise;
        public Voltage Up;
        public float RE = float.NaN;
        public float UN = float.NaN;


        public RE_2p(byte[] data)
        {
            RE = BitConverter.ToSingle(data, 4);
            Status = new BitVector32(BitConverter.ToInt32(data, 0));
            noise = (Noise_ERROR_AutoZero)Status[Flaga5];
            // UN receives a whole number from 0 to 255 taken from the second 8-bit section, so
            // after construction it is never NaN and has no fractional part.
            UN = Status[Flaga2];
            Up = (Voltage)Status[Flaga7];

        }
    }
}
