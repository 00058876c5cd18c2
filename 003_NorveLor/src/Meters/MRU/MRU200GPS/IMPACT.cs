/*
 * Decodes the same fields at the same offsets as the MRU200 frame up to byte 19. When bit 0 of
 * byte 32 is set, it also reads two packed coordinates from bytes 32–39 and turns each into a
 * float through TOGooogleGPS. Without that bit, DLGEO and SZGEO stay NaN.
 */
using System;

namespace NorveLor.Meters.MRU.MRU200GPS
{
    class IMPACT
    {
        public TIMP Timp;
        public Detected Noise;
        public Detected Limit;
        public int delta;
        public ushort RS;
        public ushort RH;

        public float RE = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;

        public float DLGEO = float.NaN;
        public float SZGEO = float.NaN;


        public IMPACT(byte[] data)
        {
            Timp = (TIMP)(data[1] >> 4 & 3);
            Noise = (Detected)(data[1] >> 6 & 1);
            Limit = (Detected)(data[1] >> 7 & 1);
            delta = (int)data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            RE = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);
            // Byte 32 is read for every frame, so data needs at least 33 bytes even without
            // coordinates, and 40 bytes when the bit is set.
            if ((data[32] & 1) != 0)
            {
                // Bits 6–7 of byte 32 give the direction and byte 33 the whole degrees. The 16-bit
                // word at offset 34 holds minutes in its low 6 bits (0–63) and a 10-bit fraction
                // (0–1023) above them.
                Kierunki latDirection = (Kierunki)(data[32] >> 6 & 3);
                byte latDegrees = data[33];
                ushort latPacked = BitConverter.ToUInt16(data, 34);
                int latMinutes = latPacked & 63;
                int latFraction = (latPacked >> 6) & 1023;
                // The fraction is divided by 1000, so 12 minutes with fraction 345 gives 12.345
                // minutes; this first coordinate goes to SZGEO.
                TOGooogleGPS gps=new TOGooogleGPS(latDegrees,latMinutes+latFraction/1000.0f, latDirection);
                SZGEO = gps.GPS;
                // The same layout at bytes 36–39 gives the second coordinate, stored in DLGEO.
                Kierunki lonDirection = (Kierunki)(data[36] >> 6 & 3);
                byte lonDegrees = data[37];
                ushort lonPacked = BitConverter.ToUInt16(data, 38);
                int lonMinutes = lonPacked & 63;
                int lonFraction = (lonPacked >> 6) & 1023;
                TOGooogleGPS dlgps = new TOGooogleGPS(lonDegrees, lonMinutes + lonFraction / 1000.0f, lonDirection);
                DLGEO = dlgps.GPS;
            }
        }
    }
}
