/*
 * Decodes the first four bytes as two 16-bit words, offset 0 into zs and offset 2 into ik, each
 * through the same Parse rules as RCD: a status code gives 0 plus a text in valueZS or valueIK,
 * any other word a scaled number.
 */
using System;

namespace NorveLor.Meters.MIE.MIE500
{
    internal class ZS
    {
        public float zs = float.NaN;
        public float ik = float.NaN;
        public string valueZS = null;
        public string valueIK = null;

        public ZS(byte[] data)
        {           
            UInt16 val;

            val = BitConverter.ToUInt16(data, 0);
            zs = Parse(val,out valueZS);
            val = BitConverter.ToUInt16(data, 2);
            ik = Parse(val, out valueIK);
        }

        /// <summary>
        /// Same decoding as RCD.Parse; e.g. 16384 + 123 = 16507 gives 12.3, and 0xFFFF gives 0 with
        /// a null text, so zs and ik never keep their NaN default.
        /// </summary>
        private float Parse(UInt16 data,out string value)
        {
            value = null;
            switch (data)
            {
                case 49714: value = "RCD"; return 0;
                case 33421: value = "OFL"; return 0;
                case 45709: value = "UFL"; return 0;
                case 58853: value = "YES"; return 0;
                case 43768: value = "NO"; return 0;

                // dodatkowe statusy
                case 43338: value = null; return 0;
                case 65535: value = null; return 0;

                default:
                    float wynik = data & 4095;

                    if ((data & 4096) != 0) // PRZEMNOZENIE x 1000 dla MEGA MILI
                        wynik *= 1000;

                    if ((data & 8192) != 0) // DZIELENIE / 100 dla MCI
                        wynik = wynik / 100;
                    else if ((data & 16384) != 0) // DZIELENIE / 10 dla MILI
                        wynik = wynik / 10;
                    return wynik;
            }
        }
    }
}
