/*
 * Decodes one insulation record. Byte 1 holds the limit flag in bit 7, noise in bit 6, overflow in
 * bit 4 and t123 in bit 0, followed by floats Riso, Uiso and Un at bytes 2, 6 and 10.
 */
using System;

namespace NorveLor.Meters.MPI.MPI505.RISO
{
    class RISO
    {
        public L Limit;
        public Noise szum;
        public OFL ofl;
        public T123 t123;
        public float Riso;
        public float Uiso;
        public float Un;

        public RISO(byte[] data)
        {
            Limit = (L)((data[1] & 0b10000000) >> 7);
            szum = (Noise)((data[1] & 0b01000000) >> 6);
            ofl = (OFL)((data[1] & 0b00010000) >> 4);
            t123 = (T123)((data[1] & 0b00000001));
            Riso = BitConverter.ToSingle(data, 2);
            Uiso = BitConverter.ToSingle(data, 6);
            Un = BitConverter.ToSingle(data, 10);
        }
    }
}
