/*
 * Unpacks one frame from a byte array: flag bits in byte 1, the byte at offset 3, two 16-bit
 * values at offsets 4 and 6, and three floats from offset 8. So data needs at least 20 bytes;
 * bytes 0 and 2 are not read.
 */
using System;

namespace NorveLor.Meters.MRU.MRU200
{
    class IMPACT
    {

        public TIMP Timp;
        public MRU120.Detected Noise;
        public MRU120.Detected Limit;
        public int delta;
        public ushort RS;
        public ushort RH;

        public float RE = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;

        public IMPACT(byte[] data)
        {
            // Bits 4–5 of byte 1 give a value from 0 to 3, and bits 6 and 7 each give a single 0/1
            // flag.
            Timp = (TIMP)(data[1] >> 4 & 3);
            Noise = (MRU120.Detected)(data[1] >> 6 & 1);
            Limit = (MRU120.Detected)(data[1] >> 7 & 1);
            delta = (int)data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            RE = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);
            
        }
    }
}
