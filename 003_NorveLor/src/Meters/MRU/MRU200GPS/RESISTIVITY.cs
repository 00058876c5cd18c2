/*
 * Decodes an MRU200GPS resistivity result. It reads the distance and result Unit bits from byte 0,
 * the flags from byte 1, L and delta from bytes 2 and 3, RS and RH from bytes 4 to 7, and p, un
 * and fn as floats from offsets 8 to 19. When bit 0 of byte 32 is set, SZGEO and DLGEO are
 * computed from bytes 32 to 39; otherwise they stay NaN.
 */
using System;

namespace NorveLor.Meters.MRU.MRU200GPS
{
    internal class RESISTIVITY
    {
        public float p = float.NaN;
        public float un = float.NaN;
        public float fn = float.NaN;
        public Unit DistanceUnit;
        public Unit ResultUnit;
        public Up up;
        public FP fp;
        public Detected Noise;
        public Detected Limit;
        public int L;
        public int delta;
        public UInt16 RS;
        public UInt16 RH;
        public float DLGEO = float.NaN;
        public float SZGEO = float.NaN;
        public RESISTIVITY(byte[] data)
        {
            // Bit 6 of byte 0 gives DistanceUnit and bit 7 gives ResultUnit; a set bit maps to ft
            // and a clear one to m.
            DistanceUnit = (Unit)((data[0] >> 6) & 0x01);
            ResultUnit = (Unit)((data[0] >> 7) & 0x01);
            up = (Up)((data[1] >> 0) & 0x01);
            fp = (FP)((data[1] >> 1) & 0x07);
            Noise = (Detected)((data[1] >> 6) & 0x01);
            Limit = (Detected)((data[1] >> 7) & 0x01);
            L = data[2];
            delta = data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            p = BitConverter.ToSingle(data, 8);
            un = BitConverter.ToSingle(data, 12);
            fn = BitConverter.ToSingle(data, 16);


            if ((data[32] & 0x01) != 0)
            {
                // Bits 6 and 7 of byte 32 give a flag from 0 to 3, cast unchecked to Kierunki; bit
                // 0 of the same byte is the gate tested above.
                int flaga = (data[32] >> 6) & 0x03;
                int stopnie = data[33];

                int raw = BitConverter.ToUInt16(data, 34);

                // Example: raw 16030 gives min2 30 and min1 250, so TOGooogleGPS receives 30.25.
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

        public enum Unit
        {
            m,
            ft
        }
    }
}
