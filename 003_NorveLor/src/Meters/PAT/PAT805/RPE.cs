/*
 * Decodes an earth-bond record into a float reading from bytes 0–3, a limit code from byte 4 and a
 * setting code from byte 6. The setting code yields both a nominal current and a method.
 */
using System;

namespace NorveLor.Meters.PAT.PAT805
{
	class RPE
	{
		public float rpe;
		public float Limit;
		public Byte ranges_rpe;
		public float inom;
		public Metod metoda;

		public RPE(Byte[] data)
		{
			rpe = BitConverter.ToSingle(data, 0);
			// Negative readings are clamped to 0, while NaN passes through unchanged.
			if (!float.IsNaN(rpe) && rpe < 0)
				rpe = 0;
			Limit = GetLimit(data[4]);
			// The raw setting code is kept next to the two values derived from it.
			ranges_rpe = data[6];
            inom = GetInom(data[6]);
            metoda = GetMetod(data[6]);
        }

		private float GetLimit(Byte Limit)
		{
			// Codes 1–199 give code × 0.01, e.g. 150 gives 1.5; other codes give NaN.
			if (Limit < 1 || Limit > 199)
				return float.NaN;
			else
				return 0.01f * Limit;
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
            // Codes 1 and 4 give the same method and the same current from GetInom, as do 2 and 5,
            // and 3 and 6; only ranges_rpe keeps such pairs apart. Codes above 6 give Metod.empty.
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
    }
}
