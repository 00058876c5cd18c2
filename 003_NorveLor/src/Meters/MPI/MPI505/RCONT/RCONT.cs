/*
 * Decodes one continuity record. Bit 7 of byte 1 is the noise flag and bit 6 the overflow flag,
 * followed by floats R, RF and RR at bytes 2, 6 and 10.
 */
using System;

namespace NorveLor.Meters.MPI.MPI505.RCONT
{
    class RCONT
    {
        public float R;
        public float RF;
        public float RR;
        public Noise szum;
        public OFL ofl;

        public RCONT(byte[] data)
        {
            szum = (Noise)((data[1] & 0b10000000) >> 7);
            ofl = (OFL)((data[1] & 0b01000000) >> 6);
            R = BitConverter.ToSingle(data, 2);
            RF = BitConverter.ToSingle(data, 6);
            RR = BitConverter.ToSingle(data, 10);
        }
    }


}
