/*
 * Decodes three insulation records with the same eight-byte layout into three groups of fields,
 * one group per array passed in. Each group takes a float reading from bytes 0–3, a limit code
 * from bytes 4–5, a voltage code from byte 6 and a flag from byte 7. All three groups map their
 * codes with the same GetLimit and GetUnom rules.
 */
using System;

namespace NorveLor.Meters.PAT.PAT806
{
    class RISO3x
    {
        public float riso_LnPE;
        public float limit_LnPE;
        public float unom_LnPE;
        public Boolean info_LnPE;

        public float riso_LnS;
        public float limit_LnS;
        public float unom_LnS;
        public Boolean info_LnS;

        public float riso_PES;
        public float limit_PES;
        public float unom_PES;
        public Boolean info_PES;

        public RISO3x(Byte[] Riso_LnPE, Byte[] Riso_LnS, Byte[] Riso_PES)
        {
            // The constructor's argument order decides which record fills which group, so swapping
            // arrays at the call site swaps the suffixed fields.
            riso_LnPE = BitConverter.ToSingle(Riso_LnPE, 0);
            limit_LnPE = GetLimit(BitConverter.ToUInt16(Riso_LnPE, 4));
            unom_LnPE = GetUnom(Convert.ToUInt16(Riso_LnPE[6]));
            // Convert.ToBoolean treats any non-zero byte as true.
            info_LnPE = Convert.ToBoolean(Riso_LnPE[7]);

            riso_LnS = BitConverter.ToSingle(Riso_LnS, 0);
            limit_LnS = GetLimit(BitConverter.ToUInt16(Riso_LnS, 4));
            unom_LnS = GetUnom(Convert.ToUInt16(Riso_LnS[6]));
            info_LnS = Convert.ToBoolean(Riso_LnS[7]);

            riso_PES = BitConverter.ToSingle(Riso_PES, 0);
            limit_PES = GetLimit(BitConverter.ToUInt16(Riso_PES, 4));
            unom_PES = GetUnom(Convert.ToUInt16(Riso_PES[6]));
            info_PES = Convert.ToBoolean(Riso_PES[7]);
        }

        private float GetUnom(UInt16 Unom)
        {
            // Codes 1, 2 and 3 give 100, 250 and 500; any other code gives NaN.
            switch (Unom)
            {
                case 1:
                    return 100;
                case 2:
                    return 250;
                case 3:
                    return 500;
                default:
                    return float.NaN;
            }
        }

        private float GetLimit(UInt16 Limit)
        {
            // Codes 1–99 give code × 100000, so 99 gives 9900000; 0 or any code above 99 gives
            // NaN.
            if (Limit < 1 || Limit > 99)
                return float.NaN;
            else
                return 100000 * Limit;
        }
    }
}
