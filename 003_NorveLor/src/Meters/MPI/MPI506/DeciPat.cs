/*
 * Turns a six-byte packed reading into display text. getValue reads a 32-bit integer from bytes
 * 0–3 with BitConverter, in machine byte order. It then joins a "<" or ">" marker from the low
 * nibble of byte 5, the integer scaled by the code in the high nibble of byte 4, a space, a prefix
 * letter from the low nibble of byte 4, and a unit from the high nibble of byte 5. The class holds
 * no state.
 */
using System;


namespace NorveLor.Meters.MPI.MPI506
{
    class DeciPat
    {
        public DeciPat()
        {

        }

        /// <summary>
        /// Needs at least six bytes. On a little-endian machine, bytes 05 00 00 00 22 12 give: 5
        /// scaled by code 0x20 to 500, prefix 2 as "m", marker 2 as "&gt;", unit 0x10 as "V", so
        /// the result is "&gt;500 mV".
        /// </summary>
        public string getValue(byte[] data)
        {
            return tooLowTooHighChar(data[5] & 0x0f) +
                        multiperValue(data[4] & 0xf0, BitConverter.ToInt32(data, 0)) + " " +
                        prefixToString(data[4] & 0xf) +
                        getUnit(data[5] & 0xf0);
        }

        /// <summary>
        /// Only 2 and 4 mark a reading as over or under range; 0 and every other nibble give no
        /// marker.
        /// </summary>
        private string tooLowTooHighChar(int value)
        {
            if (value == 0x02)
            {
                return ">";
            }
            else if (value == 0x4)
            {
                return "<";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Compares the unshifted high nibble, which is why getValue masks with 0xf0 without
        /// shifting; 0x00 and 0xA0–0xF0 give no unit.
        /// </summary>
        private string getUnit(int value)
        {
            if (value == 0x10)
            {
                return "V";
            }
            else if (value == 0x20)
            {
                return "A";
            }
            else if (value == 0x30)
            {
                return "Ω";
            }
            else if (value == 0x40)
            {
                return "Hz";
            }
            else if (value == 0x50)
            {
                return "W";
            }
            else if (value == 0x60)
            {
                return "VA";
            }
            else if (value == 0x70)
            {
                return "var";
            }
            else if (value == 0x80)
            {
                return "%";
            }
            else if (value == 0x90)
            {
                return "s";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Codes 0x10–0x70 multiply by 10 up to 10,000,000 in int arithmetic. Codes 0x80–0xF0
        /// multiply by 1E-8 up to 0.1 in double, so the text can carry a fraction written with the
        /// current culture's decimal separator.
        /// </summary>
        private string multiperValue(int multiper, int value)
        {
            switch (multiper)
            {
                case 0x10:
                    return (value * 0x0a).ToString();

                case 0x20:
                    return (value * 0x64).ToString();

                case 0x30:
                    return (value * 0x03E8).ToString();

                case 0x40:
                    return (value * 0x2710).ToString();

                case 0x50:
                    return (value * 0x0186A0).ToString();

                case 0x60:
                    return (value * 0x0f4240).ToString();

                case 0x70:
                    return (value * 0x989680).ToString();

                case 0x80:
                    return (value * 1E-8).ToString();
                case 0x90:
                    return (value * 1E-7).ToString();
                case 0xA0:
                    return (value * 1E-6).ToString();
                case 0xB0:
                    return (value * 1E-5).ToString();
                case 0xC0:
                    return (value * 0.0001).ToString();
                case 0xD0:
                    return (value * 0.001).ToString();
                case 0xE0:
                    return (value * 0.01).ToString();
                case 0xF0:
                    return (value * 0.1).ToString();

            }
            // Code 0x00 and any value outside the cases leave the raw integer unscaled.
            return value.ToString();

        }

        /// <summary>
        /// Code 3 and codes 8–15 return no prefix, so the value reads in the base unit; code 0
        /// means nano, not none.
        /// </summary>
        private string prefixToString(int value)
        {
            switch (value)
            {
                case 0x0:
                    return "n";
                case 0x1:
                    return "µ";
                case 0x2:
                    return "m";
                case 0x4:
                    return "k";
                case 0x5:
                    return "M";
                case 0x6:
                    return "G";
                case 0x7:
                    return "T";
            }
            return "";
        }
    }
}
