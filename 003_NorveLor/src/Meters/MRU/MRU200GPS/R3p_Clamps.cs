/*
 * Decodes an MRU200GPS three-pole clamp result. Status bits come from byte 1, ilosc_nog and delta
 * from bytes 2 and 3, RS and RH from bytes 4 to 7, and six floats from offsets 8 to 31. If bit 0
 * of byte 32 is set, two coordinates are built by TOGooogleGPS from bytes 32 to 39. CalculationRE
 * then combines the stored floats on demand.
 */
using System;

namespace NorveLor.Meters.MRU.MRU200GPS
{
    internal class R3p_Clamps
    {
        /// <summary>
        /// Adds the reciprocals of the first ilosc_nog fields among RE, UN, FN and IL (2 to 4 of
        /// them) and inverts the sum; other counts return 0. Example: ilosc_nog 2 with RE 10 and UN
        /// 10 gives 1/0.2 = 5.
        /// </summary>
        public float CalculationRE
        {
            get
            {
                switch (ilosc_nog)
                {
                    case 2:
                        return 1 / ((1 / RE) + (1 / UN));
                    case 3:
                        return 1 / ((1 / RE) + (1 / UN) + (1 / FN));
                    case 4:
                        return 1 / ((1 / RE) + (1 / UN) + (1 / FN) + (1 / IL));
                    default:
                        return 0;
                }
            }
        }

        public float RE = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;
        public float IL = float.NaN;
        public float R5 = float.NaN;
        public float R6 = float.NaN;
        public Up up;
        public FP fp;
        public int ilosc_nog;
        public Detected Noise;
        public Detected Limit;
        public int delta;
        public UInt16 RS;
        public UInt16 RH;
        public float DLGEO = float.NaN;
        public float SZGEO = float.NaN;
        public R3p_Clamps(byte[] data)
        {
            up = (Up)((data[1] >> 0) & 0x01);
            fp = (FP)((data[1] >> 1) & 0x07);
            Noise = (Detected)((data[1] >> 6) & 0x01);
            Limit = (Detected)((data[1] >> 7) & 0x01);
            ilosc_nog = data[2];
            delta = data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            RE = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);
            IL = BitConverter.ToSingle(data, 20);
            R5 = BitConverter.ToSingle(data, 24);
            R6 = BitConverter.ToSingle(data, 28);


            if ((data[32] & 0x01) != 0)
            {
                // Bits 6 and 7 of byte 32 give a flag from 0 to 3, which is cast unchecked to
                // Kierunki; bit 0 of the same byte is the gate tested above.
                int flaga = (data[32] >> 6) & 0x03;
                int stopnie = data[33];

                int raw = BitConverter.ToUInt16(data, 34);

                // raw splits into min2 (low 6 bits) and min1 (bits 6 to 15), and TOGooogleGPS
                // receives min2 + min1/1000. Example: raw 16030 gives min2 30 and min1 250, so
                // 30.25.
                int min2 = (raw) & 0x3F;
                int min1 = (raw >> 6) & 0x3FF;

                Kierunki kierunki = (Kierunki)flaga;
                TOGooogleGPS gps = new TOGooogleGPS(stopnie, min2 + ((float)min1) / 1000, kierunki);

                SZGEO = gps.GPS;

                // The second value repeats the same decoding on bytes 36 to 39; bit 0 of byte 36
                // is not checked.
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
