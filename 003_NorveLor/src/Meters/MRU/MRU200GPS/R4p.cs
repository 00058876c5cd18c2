/*
 * Decodes an MRU200GPS four-pole result. It reads the byte 1 flags, delta from byte 3, RS and RH
 * from bytes 4 to 7, and three floats from offsets 8 to 19. Only when bit 0 of byte 32 is set does
 * it compute SZGEO and DLGEO through TOGooogleGPS, from bytes 32 to 35 and 36 to 39; without that
 * bit both stay NaN.
 */
using System;

namespace NorveLor.Meters.MRU.MRU200GPS
{
    internal class R4p
    {
        public float RE = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;
        public Up up;
        public FP fp;
        public Detected Noise;
        public Detected Limit;
        public int delta;
        public UInt16 RS;
        public UInt16 RH;
        public float DLGEO = float.NaN;
        public float SZGEO = float.NaN;
        public R4p(byte[] data)
        {
            up = (Up)((data[1] >> 0) & 0x01);
            fp = (FP)((data[1] >> 1) & 0x07);
            Noise = (Detected)((data[1] >> 6) & 0x01);
            Limit = (Detected)((data[1] >> 7) & 0x01);
            // Byte 2 is not read in this layout.
            delta = data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            RE = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);

            // Byte 32 is read unconditionally, so data must hold at least 33 bytes, and 40 once
            // this bit is set.
            if ((data[32] & 0x01) != 0)
            {
                int flaga = (data[32] >> 6) & 0x03;
                int stopnie = data[33];

                int raw = BitConverter.ToUInt16(data, 34);

                // min2 is the low 6 bits and min1 the upper 10 bits; for example, raw 16030 gives
                // 30 + 250/1000 = 30.25.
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
