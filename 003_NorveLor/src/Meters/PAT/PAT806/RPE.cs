/*
 * Decodes an earth-bond record into four parts. Bytes 0–3 hold a float reading and byte 4 a limit
 * code. Byte 6 is a setting code that gives both the method and the nominal current. Byte 7 is a
 * zero flag.
 */
using System;

namespace NorveLor.Meters.PAT.PAT806
{
    class RPE
    {
        public float rpe;
        public float limit;
        public Metod metoda;
        public float inom;
        public Boolean zero;

        public RPE(Byte[] data)
        {
            rpe = BitConverter.ToSingle(data, 0);
            // Negative readings become 0, while NaN stays NaN.
            if (!float.IsNaN(rpe) && rpe < 0)
                rpe = 0;
            limit = GetLimit(data[4]);
            // Byte 6 feeds both GetMetod and GetInom, so both fields come from one code.
            metoda = GetMetod(data[6]);
            inom = GetInom(data[6]);
            // Any non-zero byte 7 sets zero to true.
            zero = data[7] > 0 ? true : false;
        }

        private float GetInom(byte inom)
        {
            // Code 0 gives 0.2, codes 1–5 give 10, code 6 gives 25, and any other code gives NaN.
            switch (inom)
            {
                case 0:
                    return 0.2f;
                case 1:
                    return 10;                
                case 2:
                    return 10;
                case 3:
                    return 10;
                case 4:
                    return 10;
                case 5:
                    return 10;
                case 6:
                    return 25;
                default:
                    return float.NaN;
            }
        }


        private Metod GetMetod(byte metoda)
        {
            // Codes 1 and 4 give the same method and current, as do 2 and 5, and 3 and 6, so each
            // pair looks the same once decoded. Codes above 6 give Metod.empty.
            switch (metoda)
            {
                case 0:
                    return Metod.Metoda_200mA;
                case 1:
                    return Metod.Metoda_2p;
                case 2:
                    return Metod.Metoda_3p;
                case 3:
                    return Metod.Metoda_4p;
                case 4:
                    return Metod.Metoda_2p;
                case 5:
                    return Metod.Metoda_3p;
                case 6:
                    return Metod.Metoda_4p;
                default:
                    return Metod.empty;
            }
        }

        private float GetLimit(Byte Limit)
        {
            // Codes 1–199 give code × 0.01, e.g. 25 gives 0.25; other codes give NaN.
            if (Limit < 1 || Limit > 199)
                return float.NaN;
            else
                return 0.01f * Limit; ;
        }
    }
}
