/*
 * Decodes one measurement record from a raw byte array, reading fixed offsets with BitConverter in
 * the machine's byte order. The constructor reads a config word, a status word and the main
 * readings. Then, depending on config bits, it reads three or five 16-byte point blocks from
 * offset 32 into RISOPoint objects and forms two ratios from the accepted points. Float fields
 * that no branch assigns keep their NaN initial value.
 */
using NorveLor.Meters.MIC.MIC5000;
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.MIC.MIC5005
{
    class RISO
    {
        public bool LimitI;
        public bool Noise;
        public bool HILE;
        public bool AB1_AB2;
        public bool DDCanceled;
        public float CAP = float.NaN;
        public ushort Time;
        public float riso = float.NaN;
        public float il = float.NaN;
        public float uiso = float.NaN;
        public bool empty;
        public ushort unom;
        public float AB1 = float.NaN;
        public float AB2 = float.NaN;
        public float DD = float.NaN;
        public RISOPoint P1;
        public RISOPoint P2;
        public RISOPoint P3;
        public RISOPoint P4;
        public RISOPoint P5;
        /// <summary>
        /// The array needs at least 122 bytes, because the last fixed read takes the ushort at
        /// offset 120; shorter input makes BitConverter throw.
        /// </summary>
        public RISO(byte[] data)
        {
            ushort config = BitConverter.ToUInt16(data, 0);
            // Bit 0 of config marks a float at offset 12; without it, CAP stays NaN.
            if ((config & 0x1) == 1)
            {
                CAP = BitConverter.ToSingle(data, 12);
            }
            ushort result = BitConverter.ToUInt16(data, 16);
            LimitI = (result >> 1 & 0x1) == 1; // I cannot ... too high LIMITI_BIT is 2
            Noise = (result >> 2 & 0x1) == 1;
            HILE = (result >> 3 & 0x1) == 1; // 1 - HI  0 - LE
            // The test is inverted: AB1_AB2 is true when bit 4 is clear.
            AB1_AB2 = (result >> 4 & 0x1) == 0;
            DDCanceled = (result >> 6 & 0x1) == 1;
            // Either of the top two status bits set marks the record as empty. The same two-bit
            // test gates each point below.
            empty = ((result >> 14) & 3) != 0;
            Time = BitConverter.ToUInt16(data, 18);
            riso = BitConverter.ToSingle(data, 20);
            il = BitConverter.ToSingle(data, 24);
            uiso = BitConverter.ToSingle(data, 28);
            unom = BitConverter.ToUInt16(data, 120);

            // Read as an unsigned 16-bit word and widened to float, so DD always holds a whole
            // number from 0 to 65535.
            DD = BitConverter.ToUInt16(data, 116);
            List<byte[]> points = new List<byte[]>();
            // Points are read only when config bit 1 is clear. Bit 2 then selects five blocks
            // instead of three, at offsets 32, 48, 64, 80 and 96.
            if ((config >> 1 & 0x1) == 0)
            {
                int N = 3;
                if ((config >> 2 & 0x1) == 1) N = 5;
                for (int i = 0; i < N; i++)
                {
                    byte[] point = new byte[16];
                    Array.Copy(data, 32 + i * 16, point, 0, 16);
                    points.Add(point);
                }
                if (N == 3)
                {
                    ushort sres = BitConverter.ToUInt16(points[0], 0);
                    if (((sres >> 14) & 3) == 0)
                        P1 = new RISOPoint(points[0]);
                    sres = BitConverter.ToUInt16(points[1], 0);
                    // A point is kept only if its own top two status bits are clear and every
                    // earlier point was kept. The first rejected point therefore ends the chain:
                    // if block 2 fails, P3 stays null even when its block is valid.
                    if (P1 != null && ((sres >> 14) & 3) == 0)
                        P2 = new RISOPoint(points[1]);


                    sres = BitConverter.ToUInt16(points[2], 0);
                    if (P2 != null && P1 != null && ((sres >> 14) & 3) == 0)
                        P3 = new RISOPoint(points[2]);
                }
                else if (N == 5)
                {
                    ushort sres = BitConverter.ToUInt16(points[0], 0);
                    if (((sres >> 14) & 3) == 0)
                        P1 = new RISOPoint(points[0]);
                    sres = BitConverter.ToUInt16(points[1], 0);
                    if (P1 != null && ((sres >> 14) & 3) == 0)
                        P2 = new RISOPoint(points[1]);


                    sres = BitConverter.ToUInt16(points[2], 0);
                    if (P2 != null && P1 != null && ((sres >> 14) & 3) == 0)
                        P3 = new RISOPoint(points[2]);

                    sres = BitConverter.ToUInt16(points[3], 0);
                    if (P3 != null && P2 != null && P1 != null && ((sres >> 14) & 3) == 0)
                        P4 = new RISOPoint(points[3]);

                    sres = BitConverter.ToUInt16(points[4], 0);
                    if (P4 != null && P3 != null && P2 != null && P1 != null && ((sres >> 14) & 3) == 0)
                        P5 = new RISOPoint(points[4]);
                }

                // A ratio is formed only when its divisor is positive. For example, P1.riso 1E9
                // and P2.riso 2.5E9 give AB1 = 2.5; otherwise AB1 and AB2 stay NaN.
                if (P1 != null && P2 != null && P1.riso > 0)
                    AB1 = P2.riso / P1.riso;
                if (P1 != null && P2 != null && P3 != null && P2.riso > 0)
                    AB2 = P3.riso / P2.riso;
            }
        }

    }
    /// <summary>
    /// One 16-byte point block: a status word at 0, a ushort time at 2 widened to uint, then three
    /// floats at 4, 8 and 12.
    /// </summary>
    class RISOPoint
    {
        public bool LimitI;
        public uint Time;
        public float riso = float.NaN;
        public float il = float.NaN;
        public float uiso = float.NaN;
        public RISOPoint(byte[] data)
        {
            LimitI = (data[1] >> 1 & 0x1) == 1; // I cannot ... too high LIMITI_BIT is 2
            Time = BitConverter.ToUInt16(data, 2);
            riso = BitConverter.ToSingle(data, 4);
            il = BitConverter.ToSingle(data, 8);
            uiso = BitConverter.ToSingle(data, 12);
        }
    }
}
