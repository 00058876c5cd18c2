/*
 * Decodes a raw measurement record of at least 50 bytes into RCD results. Byte 1 is a status byte
 * read through eight one-bit BitVector32 sections, giving the auto and selective flags and the ul
 * and idn texts; 16-bit words at offsets 46 and 48 and at the even offsets 4 to 44 each pass
 * through Parse, which turns a status code into 0 plus a text, or a packed number into a float. A
 * result slot holding 0xFFFF is skipped and keeps its NaN default.
 */
using System;
using System.Collections.Specialized;


namespace NorveLor.Meters.MIE.MIE500
{
    internal class RCD
    {     
        /// <summary>
        /// Each CreateSection with maximum 1 takes one bit, and the chained form places it just
        /// above the previous section, so Flaga1 to Flaga8 read bits 0 to 7 of the status byte.
        /// </summary>
        private static BitVector32.Section Flaga1 = BitVector32.CreateSection((short)1);
        private static BitVector32.Section Flaga2 = BitVector32.CreateSection((short)1, Flaga1);
        private static BitVector32.Section Flaga3 = BitVector32.CreateSection((short)1, Flaga2);
        private static BitVector32.Section Flaga4 = BitVector32.CreateSection((short)1, Flaga3);
        private static BitVector32.Section Flaga5 = BitVector32.CreateSection((short)1, Flaga4);
        private static BitVector32.Section Flaga6 = BitVector32.CreateSection((short)1, Flaga5);
        private static BitVector32.Section Flaga7 = BitVector32.CreateSection((short)1, Flaga6);
        private static BitVector32.Section Flaga8 = BitVector32.CreateSection((short)1, Flaga7);

        public string idn;
        public string ul;
        public bool selective;

        public bool autoSin;
        public bool autoPuls;
        public float ub = float.NaN;
        public float re = float.NaN;

        public float ta0_5SinPLUS = float.NaN;
        public float ta0_5SinMIN = float.NaN;
        public float ta1SinPLUS = float.NaN;
        public float ta1SinMIN = float.NaN;
        public float ta2SinPLUS = float.NaN;
        public float ta2SinMIN = float.NaN;
        public float ta5SinPLUS = float.NaN;
        public float ta5SinMIN = float.NaN;
        public float iaSinPLUS = float.NaN;
        public float iaSinMIN = float.NaN;

        public float ta0_5PulsePLUS = float.NaN;
        public float ta0_5PulseMIN = float.NaN;
        public float ta1PulsePLUS = float.NaN;
        public float ta1PulseMIN = float.NaN;
        public float ta2PulsePLUS = float.NaN;
        public float ta2PulseMIN = float.NaN;
        public float ta5PulsePLUS = float.NaN;
        public float ta5PulseMIN = float.NaN;
        public float iaPulsePLUS = float.NaN;
        public float iaPulseMIN = float.NaN;

        public string valueUB = null;
        public string valueRE = null;
        private string valueSHAPE = null;

        private BitVector32 status;

        public RCD(byte[] data)
        {
            status = new BitVector32((int)data[1]);
            // autoPuls and autoSin are true when bits 4 and 5 are clear, selective when bit 6 is
            // set.
            autoPuls = status[Flaga5] == 0 ? true : false;
            autoSin = status[Flaga6] == 0 ? true : false;
            selective = status[Flaga7] != 0 ? true : false;
            // Section values are 0 or 1, so bit 7 then bit 3 form a two-character key; e.g. bit 7
            // clear and bit 3 set gives "01" and 25 V, and both set leave ul null.
            String bin = status[Flaga8].ToString() + status[Flaga4].ToString(); 
            switch (bin)
            {
                case "00": ul = "12,5 V"; break;
                case "01": ul = "25 V"; break;
                case "10": ul = "50 V"; break;
                case "11": ul = null; break;
                default:
                    break;
            }
            // Bits 2, 1 and 0 form a three-character key; 101, 110 and 111 match no case and leave
            // idn null.
            bin = status[Flaga3].ToString() + status[Flaga2].ToString() + status[Flaga1].ToString(); 
            switch (bin)
            {
                case "000": idn = "10 mA"; break;
                case "001": idn = "30 mA"; break;
                case "010": idn = "100 mA"; break;
                case "011": idn = "300 mA"; break;
                case "100": idn = "500 mA"; break;
                default:
                    idn = null; break;
            }

            UInt16 val;

            // BitConverter reads in machine byte order. Unlike the loop below, these two words are
            // parsed even when 0xFFFF, which gives 0 rather than NaN.
            val = BitConverter.ToUInt16(data, 46);
            ub = Parse(val,out valueUB);
            val = BitConverter.ToUInt16(data, 48);
            re = Parse(val, out valueRE);

            // Offset 24 matches no case and is ignored; 0xFFFF in a slot skips it, so that field
            // stays NaN. Every slot writes its status text to the same valueSHAPE, so afterwards
            // it holds only the last parsed slot's text.
            for (int i = 4; i <= 44; i += 2)
            {
                val = BitConverter.ToUInt16(data, i);
                switch (i)
                {
                    case 4: if (val == UInt16.MaxValue) continue; ta0_5SinPLUS = Parse(val,out valueSHAPE); break;
                    case 6: if (val == UInt16.MaxValue) continue; ta0_5SinMIN = Parse(val, out valueSHAPE); break;
                    case 8: if (val == UInt16.MaxValue) continue; ta1SinPLUS = Parse(val, out valueSHAPE); break;
                    case 10: if (val == UInt16.MaxValue) continue; ta1SinMIN = Parse(val, out valueSHAPE); break;
                    case 12: if (val == UInt16.MaxValue) continue; ta2SinPLUS = Parse(val, out valueSHAPE); break;
                    case 14: if (val == UInt16.MaxValue) continue; ta2SinMIN = Parse(val, out valueSHAPE); break;
                    case 16: if (val == UInt16.MaxValue) continue; ta5SinPLUS = Parse(val, out valueSHAPE); break;
                    case 18: if (val == UInt16.MaxValue) continue; ta5SinMIN = Parse(val, out valueSHAPE); break;
                    case 20: if (val == UInt16.MaxValue) continue; iaSinPLUS = Parse(val, out valueSHAPE); break;
                    case 22: if (val == UInt16.MaxValue) continue; iaSinMIN = Parse(val, out valueSHAPE); break;

                    case 26: if (val == UInt16.MaxValue) continue; ta0_5PulsePLUS = Parse(val, out valueSHAPE); break;
                    case 28: if (val == UInt16.MaxValue) continue; ta0_5PulseMIN = Parse(val, out valueSHAPE); break;
                    case 30: if (val == UInt16.MaxValue) continue; ta1PulsePLUS = Parse(val, out valueSHAPE); break;
                    case 32: if (val == UInt16.MaxValue) continue; ta1PulseMIN = Parse(val, out valueSHAPE); break;
                    case 34: if (val == UInt16.MaxValue) continue; ta2PulsePLUS = Parse(val, out valueSHAPE); break;
                    case 36: if (val == UInt16.MaxValue) continue; ta2PulseMIN = Parse(val, out valueSHAPE); break;
                    case 38: if (val == UInt16.MaxValue) continue; ta5PulsePLUS = Parse(val, out valueSHAPE); break;
                    case 40: if (val == UInt16.MaxValue) continue; ta5PulseMIN = Parse(val, out valueSHAPE); break;
                    case 42: if (val == UInt16.MaxValue) continue; iaPulsePLUS = Parse(val, out valueSHAPE); break;
                    case 44: if (val == UInt16.MaxValue) continue; iaPulseMIN = Parse(val, out valueSHAPE); break;
                }                    
            }           
        }

        /// <summary>
        /// The fixed status codes are checked first and return 0 with their text, or 0 with null
        /// for 43338 and 65535; any other word is decoded as a number.
        /// </summary>
        private float Parse(UInt16 data, out string value)
        {
            value = null;
            switch (data)
            {
                case 49714: value = "RCD";  return 0;
                case 33421: value = "OFL"; return 0;
                case 45709: value = "UFL"; return 0;
                case 58853: value = "YES"; return 0;
                case 43768: value = "NO"; return 0;

                // dodatkowe statusy
                case 43338: value = null; return 0;
                case 65535: value = null; return 0;

                default:
                    // The low 12 bits give 0 to 4095; bit 12 multiplies by 1000, then bit 13
                    // divides by 100 and, only without it, bit 14 divides by 10. Bit 15 is not
                    // read. E.g. 8192 + 1234 = 9426 gives 12.34, and 16384 + 250 = 16634 gives 25.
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
