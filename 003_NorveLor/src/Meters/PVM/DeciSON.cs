/*
 * Decodes one 8-byte measurement field into display text: an optional > or < mark, a scaled
 * number, a space, an SI prefix and a unit symbol. Bytes 0 to 3 hold a signed 32-bit mantissa. The
 * high nibble of byte 4 holds a decimal-scale code and its low nibble a prefix code, byte 5 holds
 * a status code and byte 6 a unit code. An all-zero field, status 1, or any exception while
 * decoding gives '---'. Clamp, Diode, Isc, Rcont and IrmSonde all pass their fields through
 * getValue.
 */
using NorveLor.Structures.Base;
using System;

namespace NorveLor.Meters.PVM
{
    class DeciSON
    {
        /// <summary>
        /// Worked example on a little-endian host: bytes D2 04 00 00 66 00 01 00 give mantissa
        /// 1234, scale code 0x60 = 96 giving 1.234, prefix 6 giving m, unit 1 giving V and status 0
        /// giving no mark, so the result is '1.234 mV'. With status 2 the same bytes give
        /// '&gt;1.234 mV'.
        /// </summary>
        public string getValue(byte[] data)
        {
            try
            {
                // All eight bytes zero, byte 7 included, counts as no reading. An array shorter
                // than eight bytes throws here and ends in the catch.
                if (BitConverter.ToInt64(data, 0) == 0)
                {
                    return "---";
                }
                else
                if (isEmpty(data[5]))
                {
                    // Status 1 gives the same '---' as an all-zero field, before any byte is
                    // formatted.
                    return "---";
                }
                // Bytes 0 to 3 are read in host byte order. Number formatting follows the current
                // culture, so the decimal separator may be a comma. The mark from byte 5 is
                // prepended, and getFlags adds nothing to the end.
                return tooLowTooHighChar(data[5])
                    + multiperValue(BitConverter.ToInt32(data, 0), data[4] & 0xF0) + " " //Hodnota
                    + prefixToString(data[4] & 0x0F) //Prefix
                    + getUnit(data[6])//Jednotka
                    + getFlags(data[5]);//Flag
            }
            catch (Exception)
            {
                return "---";
            }
        }

        /// <summary>
        /// A status byte of 1 marks a field that holds no reading.
        /// </summary>
        private bool isEmpty(int value)
        {
            return value == 1;
        }

        /// <summary>
        /// Ignores its argument and returns an empty string, so byte 5 affects the text only
        /// through isEmpty and tooLowTooHighChar.
        /// </summary>
        private string getFlags(int value)
        {
            return "";
        }

        /// <summary>
        /// multiper is byte 4 masked with 0xF0, so it is a multiple of 16 from 0 to 240. Codes 0 to
        /// 128 scale the mantissa by 1E-9 up to 1E-1, each step of 16 adding one power of ten, and
        /// print exactly as many decimals as the exponent's magnitude. Codes 160 to 240 multiply by
        /// 10 up to 1E6 in integer arithmetic. Any other code, 144 included, prints the mantissa
        /// unscaled.
        /// </summary>
        private string multiperValue(int value, int multiper)
        {
            if (multiper == 0)
            {
                // A zero mantissa skips the format call and returns fixed text whose separator is
                // always a dot, whatever the culture.
                if (value != 0)
                {
                    // For example, mantissa 1500 at code 0 gives 0.000001500.
                    return String.Format("{0:0.000000000}", (value) * 1E-9);
                }
                return "0.000000000";
            }
            else if (multiper == 16)
            {
                if (value != 0)
                {
                    return String.Format("{0:0.00000000}", (value) * 1E-8);
                }
                return "0.00000000";
            }
            else if (multiper == 32)
            {
                if (value != 0)
                {
                    return String.Format("{0:0.0000000}", (value) * 1E-7);
                }
                return "0.0000000";
            }
            else if (multiper == 48)
            {
                if (value != 0)
                {
                    return String.Format("{0:0.000000}", (value) * 1E-6);
                }
                return "0.000000";
            }
            else if (multiper == 64)
            {
                if (value != 0)
                {
                    return String.Format("{0:0.00000}", (value) * 1E-5);
                }
                return "0.00000";
            }
            else if (multiper == 80)
            {
                if (value != 0)
                {
                    return String.Format("{0:0.0000}", (value) * 1E-4);
                }
                return "0.0000";
            }
            else if (multiper == 96)
            {
                if (value != 0)
                {
                    return String.Format("{0:0.000}", (value) * 1E-3);
                }
                return "0.000";
            }
            else if (multiper == 112)
            {
                if (value != 0)
                {
                    return String.Format("{0:0.00}", (value) * 1E-2);
                }
                return "0.00";
            }
            else if (multiper == 128)
            {
                if (value != 0)
                {
                    return String.Format("{0:0.0}", (value) * 1E-1);
                }
                return "0.0";
            }
            else if (multiper == 160)
            {
                // For example, mantissa 25 at code 160 gives 250; from this code on the output has
                // no decimals.
                return (value * 10).ToString();
            }
            else if (multiper == 176)
            {
                return (value * 100).ToString();
            }
            else if (multiper == 192)
            {
                return (value * 1000).ToString();
            }
            else if (multiper == 208)
            {
                return (value * 10000).ToString();
            }
            else if (multiper == 224)
            {
                return (value * 100000).ToString();
            }
            else if (multiper == 240)
            {
                return (value * 1000000).ToString();
            }
            else
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Maps the low nibble of byte 4, always 0 to 15 after masking, to an SI prefix symbol; 0
        /// means no prefix.
        /// </summary>
        private string prefixToString(int value)
        {
            if (value == 0)
            {
                return "";
            }

            if (value == 1)
            {
                return "a";//Atto 1E-18
            }
            if (value == 2)
            {
                return "f";//Fe 1E-15
            }
            if (value == 3)
            {
                return "p";//Piko 1E-12
            }
            if (value == 4)
            {
                return "n";//Nano 1E-9
            }
            if (value == 5)
            {
                return "µ";//Mikro 1E-6
            }
            if (value == 6)
            {
                return "m";//Mili 1E-3
            }

            if (value == 7)
            {
                return "c";//Centi 1E-2
            }
            if (value == 8)
            {
                return "d";//Deci 1E-1
            }
            if (value == 9)
            {
                return "da";//Deka 1E+1
            }
            if (value == 10)
            {
                return "h";//Hekto 1E+2
            }
            if (value == 11)
            {
                return "k";//Kilo 1E+3
            }
            if (value == 12)
            {
                return "M";//Mega 1E+6
            }
            if (value == 13)
            {
                return "G";//Giga 1E+9
            }
            if (value == 14)
            {
                return "T";//Tera 1E+12
            }
            if (value == 15)
            {
                return "P";//Peta 1E+15
            }
            return String.Empty;
        }
        /// <summary>
        /// Maps byte 6 to a unit symbol. Codes 0 and 10 to 15, and any code above 37, give an empty
        /// unit.
        /// </summary>
        private string getUnit(int value)
        {
            if (value == 0)
            {
                return "";
            }

            if (value == 1)
            {
                return "V";
            }
            if (value == 2)
            {
                return "A";
            }
            if (value == 3)
            {
                return "Ω";
            }
            if (value == 4)
            {
                return "Hz";
            }
            if (value == 5)
            {
                return "W";
            }
            if (value == 6)
            {
                return "VA";
            }
            if (value == 7)
            {
                return "Var";
            }
            if (value == 8)
            {
                return "%";
            }
            if (value == 9)
            {
                return "s";
            }

            if (value == 16)
            {
                return "F";
            }
            if (value == 17)
            {
                return "H";
            }
            if (value == 18)
            {
                return "m";
            }
            if (value == 19)
            {
                return "K";
            }
            if (value == 20)
            {
                return "°C";
            }
            if (value == 21)
            {
                return "°F";
            }
            if (value == 22)
            {
                return "g";
            }
            if (value == 23)
            {
                return "J";
            }
            if (value == 24)
            {
                return "Ωm";
            }
            if (value == 25)
            {
                return "°";
            }
            if (value == 26)
            {
                return "rad";
            }
            if (value == 27)
            {
                return "lux";
            }
            if (value == 28)
            {
                return "lm";
            }
            if (value == 29)
            {
                return "Ah";
            }
            if (value == 30)
            {
                return "dB";
            }
            if (value == 31)
            {
                return "dBm";
            }
            if (value == 32)
            {
                return "W/m²";
            }
            if (value == 33)
            {
                return "Wh";
            }
            if (value == 34)
            {
                return "VAh";
            }
            if (value == 35)
            {
                return "Varh";
            }
            if (value == 36)
            {
                return "min";
            }
            if (value == 37)
            {
                return "h";
            }
            return String.Empty;
        }

        /// <summary>
        /// Status 2 prefixes '&gt;' and status 4 prefixes '&lt;'. Other statuses add no mark, apart
        /// from 1, which getValue has already turned into '---'.
        /// </summary>
        private string tooLowTooHighChar(int value)
        {
            if (value == 2)
            {
                return ">";
            }
            if (value == 4)
            {
                return "<";
            }
            return "";
        }
    }
}
