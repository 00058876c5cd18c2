/*
 * Turns MMR630 replies into application data. ParseVersionFrame reads the ASCII identity reply.
 * ParseData decodes an 18-byte record: flag bits from byte 0, a current code from byte 1, and
 * three big-endian floats. Each float is formatted with the range table that code selects, and the
 * results form a ResultSet whose display names come from the XML header section.
 */
using System.IO;
using NorveLor.Meters.MMR.MMR630;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    class MMR630Parser
    {
        private enum Ip : int
        {
            A_10  = 1,
            A_1   = 2,
            A_0_1 = 3,
            mA_10  = 4,
            mA_1   = 5,
            mA_0_1 = 6,
        }

        private enum DETECTED : int 
        {
            NO  = 0,
            YES = 1,
        }

        private enum DELTA : int
        {
            Normal = 0,
            Fast   = 1,
        }

        /// <summary>
        /// Needs at least 14 bytes and a text starting with "MMR-630". The version is the four
        /// characters from index 9, giving "2.65" for the sample in the comment below.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14) return null;

            var basicInformation = new MeterBasicInformation();

            //MMR-630 V2.65 SN 700014 MSBW-0 19
            var label = System.Text.Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + label + ": MMR-630");
            if (label.Substring(0, 7) != "MMR-630") return null;

            basicInformation.MeterName = label.Substring(0, 7);
            basicInformation.SoftwareVersion = label.Substring(9, 4);

            return basicInformation;
        }

        /// <summary>
        /// Byte 0 holds the flags: bit 1 clear means a resistance object, bit 2 noise, bit 3 limit,
        /// bit 4 battery error, bit 5 precision, bit 6 delta type and bit 7 cable-order error.
        /// Bytes 4-7, 8-11 and 12-15 fill R_R, R_RF and R_RR in that order.
        /// </summary>
        public ResultSet ParseData(byte[] data)
        {
            var ip = (Ip)(data[1] & 0b111);

            var detectedNoise = (DETECTED)((data[0] >> 2) & 0b1);
            var detectedLimit = (DETECTED)((data[0] >> 3) & 0b1);
            var isBatteryOK   = ((data[0] >> 4) & 0b1) == 0; // "1" = BATTERY ERROR
            var isR    = ((data[0] >> 1) & 0b1) == 0; // "0" = resistance
            var isLowPrecision = ((data[0] >> 5) & 0b1) == 0;
            var deltaType = (DELTA)((data[0] >> 6) & 0b1);
            var isCableOrderOK = ((data[0] >> 7) & 0b1) == 0; // "1" = CABLE ORDER ERROR

            var deltaRR = MsbBytesToFloat(data, 4);
            var deltaRF = MsbBytesToFloat(data, 8);
            var deltaIF = MsbBytesToFloat(data, 12);

            var result = new ResultSet();

            NumericResultRangeFormat[] ranges = null;
            switch (ip)
            {
                // Code 0 still uses the 10 A ranges for the values, but its R_I entry shows "---"
                // because the current switch below has no case 0.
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


            {
                var r = new Result();
                r.Identificator = MemoryStructure.ResultIdentificator.R;
                // The R entry holds the name of the function member as text, whatever the record
                // contains.
                r.Value = MemoryStructure.ResultIdentificator.function.ToString();
                result.Results.Add(r);
            }

            {
                var r = new Result();
                r.Identificator = MemoryStructure.ResultIdentificator.R_NOISE;
                r.Value = detectedNoise == DETECTED.NO ? "NO" : "YES";
                result.Results.Add(r);
            }

            {
                var r = new Result();
                r.Identificator = MemoryStructure.ResultIdentificator.R_R;
                if (ranges != null)
                {
                    // Setting bit 5 makes isLowPrecision false, which passes true as
                    // lowerPrecision and drops one decimal place.
                    var f = Format(ranges, deltaRR, !isLowPrecision);
                    r.Value = $"{f.Value} {f.Unit}";
                }
                else
                {
                    r.Value = "---";
                }
                result.Results.Add(r);
            }

            {
                var r = new Result();
                r.Identificator = MemoryStructure.ResultIdentificator.R_RF;
                if (ranges != null)
                {
                    var f = Format(ranges, deltaRF, !isLowPrecision);
                    r.Value = $"{f.Value} {f.Unit}";
                }
                else
                {
                    r.Value = "---";
                }
                result.Results.Add(r);
            }

            {
                var r = new Result();
                r.Identificator = MemoryStructure.ResultIdentificator.R_RR;
                if (ranges != null)
                {
                    var f = Format(ranges, deltaIF, !isLowPrecision);
                    r.Value = $"{f.Value} {f.Unit}";
                }
                else
                {
                    r.Value = "---";
                }
                result.Results.Add(r);
            }

            {
                var r = new Result();
                r.Identificator = MemoryStructure.ResultIdentificator.R_I;
                switch (ip)
                {
                    case Ip.A_10:
                        r.Value = "10 A";
                        break;
                    case Ip.A_1:
                        r.Value = "1 A";
                        break;
                    case Ip.A_0_1:
                        r.Value = "0.1 A";
                        break;
                    case Ip.mA_10:
                        r.Value = "10 mA";
                        break;
                    case Ip.mA_1:
                        r.Value = "1 mA";
                        break;
                    case Ip.mA_0_1:
                        r.Value = "0.1 mA";
                        break;
                    default:
                        r.Value = "---";
                        break;
                }
                result.Results.Add(r);
            }

            {
                var r = new Result();
                r.Identificator = MemoryStructure.ResultIdentificator.R_OBJECTTYPE;
                if (isR)
                {
                    r.Value = "R";
                }
                else if (deltaType == DELTA.Normal)
                {
                    r.Value = "L(N)";
                }
                else if (deltaType == DELTA.Fast)
                {
                    r.Value = "L(F)";
                }
                else
                {
                    r.Value = "---";
                }
                result.Results.Add(r);
            }

            {
                var r = new Result();
                r.Identificator = MemoryStructure.ResultIdentificator.R_CABLEORDER;
                r.Value = isCableOrderOK ? "GOOD" : "BAD";
                result.Results.Add(r);
            }

            {
                var r = new Result();
                r.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
                r.Value = detectedLimit == DETECTED.YES ? "YES" : "NO";
                result.Results.Add(r);
            }

            {
                var r = new Result();
                r.Identificator = MemoryStructure.ResultIdentificator.R_BAT;
                r.Value = isBatteryOK ? "OK" : "BAT!";
                result.Results.Add(r);
            }

            // Display names are looked up by each identificator's enum name in the "header"
            // section.
            var handler = new MetersXmlHandler("header");
            for (int j = 0; j < result.Results.Count; j++)
            {
                result.Results[j].Name = handler.GetHeaderName(result.Results[j].Identificator.ToString());
            }

            return result;
        }

        /// <summary>
        /// Reverses the four bytes so BinaryReader, which reads little-endian, decodes a big-endian
        /// float; bytes 3F 80 00 00 give 1.0.
        /// </summary>
        private float MsbBytesToFloat(byte[] data, int index)
        {
            return new BinaryReader(new MemoryStream(new byte[] { data[index + 3], data[index + 2], data[index + 1], data[index] })).ReadSingle();
        }

        /// <summary>
        /// Picks the first range where MinValue &lt;= value &lt; MaxValue, divides by its
        /// Multiplicity and prints Resolution decimals. Example: a range with Multiplicity 1000 and
        /// Resolution 3 turns 1500 into "1.500", or "1.50" with lowerPrecision.
        /// </summary>
        private NumericResultFormat Format(NumericResultRangeFormat[]ranges, float value, bool lowerPrecision)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0f);
            }

            int i = 0;
            float minimumValue = ranges[0].MinValue;

            for (; i < ranges.Length; i++)
            {
                if ((ranges[i].MinValue <= value) && (value < ranges[i].MaxValue)) break;
            }
            if (i == ranges.Length)
            {
                // Only the first range's MinValue separates UFL from OFL, so a value in a gap
                // between ranges is reported as OFL.
                if (value < minimumValue) return new NumericResultFormat ("UFL", "", 1f);
                return new NumericResultFormat("OFL", "", 1f);
            }

            // A fixed "." separator and no group separator make the text the same on any machine
            // culture.
            var provider = new System.Globalization.CultureInfo("en-US");
            provider.NumberFormat.NumberDecimalSeparator = ".";
            provider.NumberFormat.NumberGroupSeparator = "";

            value /= ranges[i].Multiplicity;
            var resolution = ranges[i].Resolution;
            if ((resolution > 0) && lowerPrecision) resolution -= 1;

            return new NumericResultFormat(value.ToString("N"+resolution, provider), ranges[i].Unit, ranges[i].Multiplicity);
        }
    }
}
