/*
 * Decodes one RCD record from a byte block: an optional header of flag bits and two floats,
 * followed by two 96-byte slices. RCD_SINUS parses the first slice and RCD_PULSE the second. The
 * block must hold at least 208 bytes, because the second slice starts at 112.
 */
using System;
using System.Collections.Generic;

namespace NorveLor.Meters.MPI.MPI502
{
    class RCD
    {
        public bool AGB;
        public Kind KIND;
        public RCDType RCDtype;
        public ULVoltage ul;
        public Tryb tryb;
        public bool OFL;
        public float UB = float.NaN;
        public float RE = float.NaN;
        public ushort idn;
        /// <summary>
        /// Start positions of the sine and pulse slices; 16 + 96 = 112, so the slices sit back to
        /// back after the header.
        /// </summary>
        private int[] offset = new int[2] { 16, 112 };

        public RCD_SINUS rcdsinus;
        public RCD_PULSE rcdpulse;
        internal enum Kind
        {
            AC,
            A
        };

        internal enum RCDType
        {
            GENERAL_PURPOSE,
            SHORT_DELAY,
            SELECTIVE,
            NONE
        };
        
        internal enum ULVoltage
        {
            UL12_5,
            UL25V,
            UL50V
        };

        internal enum Tryb
        {
            Manual,
            Auto_std,
            Auto_Full
        };

        public RCD(byte[] data, uint flags)
        {
            // The header is read only when bit 12 of flags is clear. Otherwise the enums keep
            // their zero values and UB and RE stay NaN.
            if (((flags >> 12) & 0x0001) == 0)
            {
                // Bit map of this word: bit 0 AGB, bits 1–2 KIND, bits 3–4 RCDtype, bits 5–6 ul,
                // bits 7–8 tryb, bit 9 OFL.
                uint z = BitConverter.ToUInt16(data, 2);
                AGB = ((z & 0x0001) == 1);
                KIND = (Kind)((z >> 1) & 0x0003);
                RCDtype = (RCDType)((z >> 3) & 0x0003);
                ul = (ULVoltage)((z >> 5) & 0x0003);
                tryb = (Tryb)((z >> 7) & 0x0003);
                // OFL is true when bit 9 is clear, the opposite sense of the AGB test.
                OFL = ((z >> 9) & 0x0001) == 0;
                UB = BitConverter.ToSingle(data, 4);
                RE = BitConverter.ToSingle(data, 8);
                idn = BitConverter.ToUInt16(data, 14);
            }
            var wall = new List<byte[]>();

            for(int i=0; i < 2; i++)
            {
                byte[] p = new byte[96];
                // Array.Copy throws if data is shorter than the offset plus 96 bytes.
                Array.Copy(data, offset[i], p, 0, 96);
                wall.Add(p);
            }

            rcdsinus = new RCD_SINUS(wall[0]);
            rcdpulse = new RCD_PULSE(wall[1]);
        }
    }
}
