/*
 * Decodes MIC30 Riso results: the record holds three 68-byte wire blocks, and each wire block
 * holds its own summary plus three 16-byte points. A wire or point is decoded only when its bits
 * allow it, and any that are skipped stay null.
 */
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.MIC.MIC30
{
    class RISO
    {
        public RISO_WIRE LN;
        public RISO_WIRE LPE;
        public RISO_WIRE NPE;

        public bool WS_04;

        public RISO(byte[] data)
        {
            List<byte[]> parts = new List<byte[]>();

            for (int i = 0; i < 3; i++)
            {
                byte[] slot = new byte[68];
                Array.Copy(data, i * 68, slot, 0, 68);
                parts.Add(slot);
            }

            // Bit 4 of byte 15 of the first block chooses between decoding all three wires and
            // decoding LN alone. When that bit is clear, LN is also skipped unless bits 6 and 7 of
            // the same byte are both zero.
            WS_04 = (data[15] >> 4 & 0x01) == 1;

            if (WS_04)
            {
                LN = new RISO_WIRE(parts[0]);
                LPE = new RISO_WIRE(parts[1]);
                NPE = new RISO_WIRE(parts[2]);
            }
            else
            {
                if ((parts[0][15] >> 6 & 0x03) == 0)
                    LN = new RISO_WIRE(parts[0]);
            }
        }
    }

    class RISO_POINT
    {
        public float riso = float.NaN;
        public float IL = float.NaN;
        public float uiso = float.NaN;
        public uint time;

        public bool NOISE;
        public bool Limit;
        public bool Hile;

        public RISO_POINT(byte[] data)
        {
            // Byte 15 holds Limit in bit 0, NOISE in bit 1 and Hile in bit 2. The floats riso, IL
            // and uiso sit at 0, 4 and 8, and the 16-bit time at 12.
            Limit = (data[15] & 0x01) == 1;
            NOISE = ((data[15] >> 1) & 0x01) == 1;
            Hile = ((data[15] >> 2) & 0x01) == 1;

            riso = BitConverter.ToSingle(data, 0);
            IL = BitConverter.ToSingle(data, 4);
            uiso = BitConverter.ToSingle(data, 8);

            time = BitConverter.ToUInt16(data, 12);
        }
    }

    class RISO_WIRE
    {
        public uint time;

        public bool NOISE;
        public bool Limit;
        public bool Hile;

        public RISO_POINT P1;
        public RISO_POINT P2;
        public RISO_POINT P3;

        public float riso = float.NaN;
        public float IL = float.NaN;
        public float uiso = float.NaN;

        public float Capacitance = float.NaN;

        public float AB1 = float.NaN;
        public float AB2 = float.NaN;

        public RISO_WIRE(byte[] data)
        {
            Limit = (data[15] & 0x01) == 1;
            NOISE = ((data[15] >> 1) & 0x01) == 1;
            Hile = ((data[15] >> 2) & 0x01) == 1;

            riso = BitConverter.ToSingle(data, 0);
            IL = BitConverter.ToSingle(data, 4);
            uiso = BitConverter.ToSingle(data, 8);

            time = BitConverter.ToUInt16(data, 12);

            // Capacitance comes from the last four bytes of the 68-byte block; the three points
            // lie at 16, 32 and 48.
            Capacitance = BitConverter.ToSingle(data, 64);

            List<byte[]> parts = new List<byte[]>();

            for (int i = 0; i < 3; i++)
            {
                byte[] slot = new byte[16];
                Array.Copy(data, 16 + i * 16, slot, 0, 16);
                parts.Add(slot);
            }

            // A point is decoded only when bits 6 and 7 of its own byte 15 are both zero;
            // otherwise it stays null.
            if ((parts[0][15] >> 6 & 0x03) == 0)
                P1 = new RISO_POINT(parts[0]);

            if ((parts[1][15] >> 6 & 0x03) == 0)
                P2 = new RISO_POINT(parts[1]);

            if ((parts[2][15] >> 6 & 0x03) == 0)
                P3 = new RISO_POINT(parts[2]);

            // The ratios stay NaN when a needed point is missing or its riso is not positive; for
            // example, P1 at 2e9 and P2 at 3e9 give AB1 1.5. AB2 needs all three points.
            if (P1 != null && P2 != null)
                if (P1.riso > 0f)
                    AB1 = P2.riso / P1.riso;

            if (P1 != null && P2 != null && P3 != null)
                if (P2.riso > 0f)
                    AB2 = P3.riso / P2.riso;
        }
    }
}
