/*
 * Decodes MMR620 replies into program objects. ParseVersionFrame reads an ASCII identification
 * reply and accepts it only when it starts with MMR-620. ParseData splits a cell reply into a
 * status byte, a test-current code and three big-endian floats. From these it builds a ResultSet
 * of ten entries, whose resistance values Format scales and rounds against the range table chosen
 * by the current code. Entry display names come from the header section read through
 * MetersXmlHandler.
 */
using System.IO;
using System.Text;
using NorveLor.Meters;
using NorveLor.Meters.MMR;
using NorveLor.Meters.MMR.MMR620;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    internal class MMR620Parser
    {
        /// <summary>
        /// Test-current codes held in the low three bits of byte 1; codes 0 and 7 have no name
        /// here.
        /// </summary>
        enum Ip
        {
            A_10 = 0x01,
            A_1 = 0x02,
            A_0_1 = 0x03,
            mA_10 = 0x04,
            mA_1 = 0x05,
            mA_0_1 = 0x06
        }

        enum DELTA
        {
            Normal = 0,
            Fast = 1
        }

        enum DETECTED
        {
            NO = 0,
            YES = 1
        }


        /// <summary>
        /// Needs at least 14 bytes so the substrings at characters 0 to 6 and 9 to 12 exist.
        /// Example: text starting "MMR-620" gives MeterName "MMR-620" and the four characters from
        /// index 9 as SoftwareVersion.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
                return null;

            MeterBasicInformation metadata = new MeterBasicInformation();

            string price = Encoding.ASCII.GetString(data);

            Program_Log.LogError("Search: " + price.ToString() + ": MMR-620");
            if (price.Substring(0, 7) != "MMR-620")
            {
                return null;
            }
            metadata.MeterName = price.Substring(0, 7);
            metadata.SoftwareVersion = price.Substring(9, 4);

            return metadata;
        }
        /// <summary>
        /// Reads bytes 0 to 15: byte 0 carries flags, byte 1 the current code, and bytes 4, 8 and
        /// 12 start the R, RF and RR floats.
        /// </summary>
        public ResultSet ParseData(byte[] data)
        {
            // Flags in byte 0: bit 1 clear means resistance, bit 2 noise, bit 3 limit, bit 4 set
            // means low battery, bit 5 set lowers precision by one digit, bit 6 selects delta
            // Fast, and bit 7 set means bad cable order. Example: 0x0C reports noise and limit
            // with everything else normal.
            Ip current = (Ip)(data[1] & 0b0_0000_111);
            DETECTED detectedNoise = (DETECTED)((data[0] >> 2) & 1);
            DETECTED detectedLimit = (DETECTED)((data[0] >> 3) & 1);
            bool goodBattery = ((data[0] >> 4) & 1) == 0;
            bool isResistance = ((data[0] >> 1) & 1) == 0;
            bool normalPrecision = ((data[0] >> 5) & 1) == 0;
            DELTA DeltaStatus = (DELTA)((data[0] >> 6) & 1);
            bool goodCableOrder = ((data[0] >> 7) & 1) == 0;

            float r = MsbBytesToFloat(data, 4);
            float rf = MsbBytesToFloat(data, 8);
            float rr = MsbBytesToFloat(data, 12);

            ResultSet resultSet = new ResultSet();
            NumericResultRangeFormat[] ranges = null;

            switch (current)
            {
                // Code 0 is read with the 10 A ranges, although the R_I entry shows "---" for it;
                // code 7 has no range table, so all three resistances show "---".
                case 0:
                case Ip.A_10:
                    ranges = Ranges.ResistanceRanges10A;
                    break;

                case Ip.A_1:
                    ranges = Ranges.ResistanceRanges1A;
                    break;

                case Ip.A_0_1:
                    ranges = Ranges.ResistanceRanges01A;
                    break;

                case Ip.mA_10:
                    ranges = Ranges.ResistanceRanges10mA;
                    break;

                case Ip.mA_1:
                    ranges = Ranges.ResistanceRanges1mA;
                    break;

                case Ip.mA_0_1:
                    ranges = Ranges.ResistanceRanges01mA;
                    break;

                default:
                    ranges = null;
                    break;
            }
            Result R = new Result();
            R.Identificator = MemoryStructure.ResultIdentificator.R;
            // The R entry holds the name of the function identificator, not a measurement.
            R.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultSet.Results.Add(R);
            R = new Result();
            R.Identificator = MemoryStructure.ResultIdentificator.R_NOISE;
            R.Value = detectedNoise == DETECTED.NO ? "NO" : "YES";
            resultSet.Results.Add(R);
            R = new Result();
            R.Identificator = MemoryStructure.ResultIdentificator.R_R;
            if (ranges != null)
            {
                NumericResultFormat formatted = Format(ranges, r, !normalPrecision);
                R.Value = formatted.Value + " " + formatted.Unit;
            }
            else
            {
                R.Value = "---";
            }
            resultSet.Results.Add(R);
            R = new Result();
            R.Identificator = MemoryStructure.ResultIdentificator.R_RF;
            if (ranges != null)
            {
                NumericResultFormat formatted = Format(ranges, rf, !normalPrecision);
                R.Value = formatted.Value + " " + formatted.Unit;
            }
            else
            {
                R.Value = "---";
            }
            resultSet.Results.Add(R);
            
            R = new Result();
            R.Identificator = MemoryStructure.ResultIdentificator.R_RR;
            if (ranges != null)
            {
                NumericResultFormat formatted = Format(ranges, rr, !normalPrecision);
                R.Value = formatted.Value + " " + formatted.Unit;
            }
            else
            {
                R.Value = "---";
            }
            resultSet.Results.Add(R);
            R = new Result();
            R.Identificator = MemoryStructure.ResultIdentificator.R_I;
            switch (current)
            {
                case Ip.A_10: R.Value = "10 A"; break;
                case Ip.A_1: R.Value = "1 A"; break;
                case Ip.A_0_1: R.Value = "0.1 A"; break;
                case Ip.mA_10: R.Value = "10 mA"; break;
                case Ip.mA_1: R.Value = "1 mA"; break;
                case Ip.mA_0_1: R.Value = "0.1 mA"; break;
                default: R.Value = "---"; break;
            }
            resultSet.Results.Add(R);
            R = new Result();
            R.Identificator = MemoryStructure.ResultIdentificator.R_OBJECTTYPE;
            // Bit 6 only matters for non-resistance objects, where it gives L(N) or L(F).
            if (isResistance == true)
            {
                R.Value = "R";
            }
            else
            {
                switch (DeltaStatus)
                {
                    case DELTA.Normal: R.Value = "L(N)"; break;
                    case DELTA.Fast: R.Value = "L(F)"; break;
                    default: R.Value = "---"; break;
                }
            }
            resultSet.Results.Add(R);
            R = new Result();
            R.Identificator = MemoryStructure.ResultIdentificator.R_CABLEORDER;
            R.Value = goodCableOrder ? "GOOD" : "BAD";
            resultSet.Results.Add(R);
            R = new Result();
            R.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            R.Value = detectedLimit == DETECTED.YES ? "YES" : "NO";
            resultSet.Results.Add(R);
            R = new Result();
            R.Identificator = MemoryStructure.ResultIdentificator.R_BAT;
            R.Value = goodBattery ? "OK" : "BAT!";
            resultSet.Results.Add(R);
            // Each entry's display name is looked up by the name of its identificator.
            MetersXmlHandler xml = new MetersXmlHandler("header");
            for (int i = 0; i < resultSet.Results.Count; i++)
            {
                resultSet.Results[i].Name = xml.GetHeaderName(resultSet.Results[i].Identificator.ToString());
            }
            return resultSet;
        }
        /// <summary>
        /// Reverses the four bytes because the meter sends the most significant byte first, while
        /// BinaryReader.ReadSingle reads little-endian IEEE 754.
        /// </summary>
        private float MsbBytesToFloat(byte[] data, int index)
        {
            return (new BinaryReader(new MemoryStream(new byte[]
            {
            data[index+3],
            data[index+2],
            data[index+1],
            data[index]
            }))).ReadSingle();
        }
        /// <summary>
        /// NaN or infinity gives "error". Otherwise the first range with MinValue &lt;= value &lt;
        /// MaxValue is used. With no match, a value below the first range's minimum is UFL, and any
        /// other value, such as one in a gap between ranges, is OFL. The value is divided by the
        /// range's Multiplicity and printed with Resolution decimals, one fewer when lowerPrecision
        /// is set and Resolution is above 0. Example: Multiplicity 1000 and Resolution 3 turn 2500
        /// into "2.500", or "2.50" with lower precision.
        /// </summary>
        private NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value, bool lowerPrecision)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }

            int i;
            float min = ranges[0].MinValue;

            for (i = 0; i < ranges.Length; ++i)
            {
                if (value >= ranges[i].MinValue && value < ranges[i].MaxValue)
                {
                    break;
                }
            }

            if (i == ranges.Length)
            {
                if (value < min)
                {
                    return new NumericResultFormat("UFL", "", 1);
                }
                else
                {
                    return new NumericResultFormat("OFL", "", 1);
                }
            }

            // en-US with a "." decimal separator and no group separator, so text such as 1234.50
            // doesn't depend on the machine's culture.
            System.Globalization.CultureInfo EnUsFormat = new System.Globalization.CultureInfo("en-US");
            EnUsFormat.NumberFormat.NumberDecimalSeparator = ".";
            EnUsFormat.NumberFormat.NumberGroupSeparator = "";

            value /= ranges[i].Multiplicity;
            int r = ranges[i].Resolution;
            if (r > 0 & lowerPrecision)
            {
                r--;
            }
            return new NumericResultFormat(value.ToString("N" + r.ToString(), EnUsFormat), ranges[i].Unit, ranges[i].Multiplicity);
        }

    }
}
