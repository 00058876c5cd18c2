/*
 * Decodes an MRU200GPS continuity result. AutoZero, FP, Noise and Limit come from byte 1, and R,
 * UN and FN are floats at offsets 8, 12 and 16. SZGEO and DLGEO are filled only when bit 0 of byte
 * 32 is set. Each is built from a 2-bit direction flag, a whole byte and a packed 16-bit value
 * passed through TOGooogleGPS.
 */
using System;

namespace NorveLor.Meters.MRU.MRU200GPS
{
    internal class RCONT
    {
        public float R = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;
        public Detected AutoZero;
        public Detected Noise;
        public Detected Limit;
        public FP Fp;
        public float DLGEO = float.NaN;
        public float SZGEO = float.NaN;
        public RCONT(byte[] data)
        {
            AutoZero = (Detected)((data[1] >> 0) & 0x01);
            Fp = (FP)((data[1] >> 1) & 0x07);
            Noise = (Detected)((data[1] >> 6) & 0x01);
            Limit = (Detected)((data[1] >> 7) & 0x01);
            R = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);
            // Bytes 20 to 31 are skipped; the position block starts at byte 32, so at least 33
            // bytes are required.
            if ((data[32] & 0x01) != 0)
            {
                int flaga = (data[32] >> 6) & 0x03;
                int stopnie = data[33];
                int raw = BitConverter.ToUInt16(data, 34);
                // The low 6 bits become min2 and bits 6 to 15 become min1, passed on as min2 +
                // min1/1000.
                int min2 = (raw) & 0x3F;
                int min1 = (raw >> 6) & 0x3FF;
                Kierunki kierunki = (Kierunki)flaga;
                TOGooogleGPS gps = new TOGooogleGPS(stopnie, min2 + ((float)min1) / 1000, kierunki);
                SZGEO = gps.GPS;
                flaga = (data[36] >> 6) & 0x03;
                stopnie = data[37];
                raw = BitConverter.ToUInt16(data, 38);
                min2 = (raw) & 0x3F;
                min1 = (raw >> 6) & 0x3FF;
                kierunki = (Kierunki)flaga;
                gps = new TOGooogleGPS(stopnie, min2 + ((float)min1) / 1000, kierunki);
                DLGEO = gps.GPS;
            }
        }
    }
}
