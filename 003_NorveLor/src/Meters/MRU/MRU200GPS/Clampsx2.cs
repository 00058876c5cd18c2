/*
 * Decodes an MRU200GPS two-clamp result. FP and Noise come from byte 1 and floats from offsets 8,
 * 16 and 20. When bit 0 of byte 32 is set, two position values are also built through TOGooogleGPS
 * from bytes 32 to 39; otherwise SZGEO and DLGEO stay NaN. Byte 32 is always read, so the array
 * needs 33 bytes, or 40 when the bit is set.
 */
using System;

namespace NorveLor.Meters.MRU.MRU200GPS
{
    internal class Clampsx2
    {
        public float RE = float.NaN;
        public float fn = float.NaN;
        public float IL = float.NaN;
        public FP fp;
        public Detected Noise;
        public float DLGEO = float.NaN;
        public float SZGEO = float.NaN;
        public Clampsx2(byte[] data)
        {
            fp = (FP)((data[1] >> 1) & 0x07);
            Noise = (Detected)((data[1] >> 6) & 0x01);
            RE = BitConverter.ToSingle(data, 8);
            fn = BitConverter.ToSingle(data, 16);
            IL = BitConverter.ToSingle(data, 20);


            if ((data[32] & 0x01) != 0)
            {
                int flaga = (data[32] >> 6) & 0x03;
                int stopnie = data[33];

                int raw = BitConverter.ToUInt16(data, 34);

                // The 16-bit raw value splits into min2 (low 6 bits) and min1 (bits 6 to 15),
                // which are combined as min2 + min1/1000.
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
