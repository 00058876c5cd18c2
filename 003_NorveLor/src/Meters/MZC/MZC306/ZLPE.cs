/*
 * Decodes one MZC-306 L-PE loop record with the same layout as ZLN_LL, minus the type bit. It
 * derives fault current and the resistive and reactive parts of Zl_PE.
 */
using System;

namespace NorveLor.Meters.MZC.MZC306
{
    class ZLPE
    {
	    public float Zl_PE;
        public float UL_PE;
        public float fi;
        public float UN;
        public float IK;
        public float R;
        public float Xl;

        public bool flagU_UN;
       

        /// <summary>
        /// Creates Result with Z (byte 10 - 11 contains measured voltage)
        /// </summary>
        /// <param name="data"></param>
        public ZLPE(byte[] data)
        {
            flagU_UN = ((data[1] & 0x20) >> 5) == 0;

            Zl_PE = BitConverter.ToSingle(data, 2);  // 2 - 5
            fi = BitConverter.ToSingle(data, 6); //  6 - 9

            UL_PE = BitConverter.ToUInt16(data, 10); //  10 - 11
            UL_PE /= 10.0f;
            UN =  BitConverter.ToUInt16(data, 12);  // 12 - 13

            // Example: raw UL_PE 2300 gives 230.0 V, and with Zl_PE of 0.46 and bit 5 clear, IK is
            // 500. If Zl_PE is 0 or less, IK stays 0.
            if ((Zl_PE > 0) && (UL_PE > 0) && flagU_UN)
            {
                IK = UL_PE / Zl_PE;
            }
            else if ((Zl_PE > 0) && (UN != 0xFFFF))
            {
                IK = UN / Zl_PE;
            };

            if (Zl_PE < 200)
            {
                R = (float)(Zl_PE * Math.Cos(fi));
                Xl = (float)(Zl_PE * Math.Sin(fi));
            };

          
        }
    }
}
