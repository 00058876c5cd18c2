/*
 * Decodes MMR600 replies. ParseVersionFrame checks an ASCII identification frame for the meter
 * name and extracts the software version. ParseData turns one cell reading into a ResultSet of ten
 * named results. It takes status flags from byte 0 and the test current from the low three bits of
 * byte 1. It also reads three big-endian floats at offsets 4, 8 and 12, which Format renders
 * through the range table for that current. Result names are then looked up by identifier from the
 * header section read by MetersXmlHandler.
 */
using NorveLor.Meters.MMR;
using NorveLor.Meters.MMR.MMR600;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace NorveLor.Meters
{
    internal class MMR600Parser
    {
        /// <summary>
        /// Returns null for frames under 14 bytes, or for those not starting with MMR-600. The
        /// 14-byte minimum covers the version substring, which ends at index 12; characters 7 and 8
        /// are skipped.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
                return null;

            MeterBasicInformation deviceInfo = new MeterBasicInformation();

            String textFrame = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + textFrame.ToString() + ": MMR-600");
            if (textFrame.Substring(0, 7) != "MMR-600")
                return null;

            deviceInfo.MeterName = textFrame.Substring(0, 7);
            deviceInfo.SoftwareVersion = textFrame.Substring(9, 4);
            return deviceInfo;
        }
        public ResultSet ParseData(byte[] data)
        {
            // The low three bits of byte 1 select the test current: 0 is Unknown, 1 to 6 are the
            // named currents, and 7 matches no member, so both switches fall to their default.
            Ip type = (Ip)((int)data[1] & 0x07);
            // Byte 0 flags: bit 1 clear marks a resistive object, bit 2 is noise, bit 3 is limit,
            // and bit 4 clear means battery OK. Bit 5 set lowers Format's precision, bit 6 picks
            // L(N) or L(F), and bit 7 clear means good cable order.
            DETECTED Noise = (DETECTED)((int)data[0] >> 2 & 0x01);
            DETECTED Limit = (DETECTED)((int)data[0] >> 3 & 0x01);
            bool valid_battery = ((int)data[0] >> 4 & 0x01) == 0;
            bool ResistanceAndLikelyOpen = ((int)data[0] >> 1 & 0x01) == 0;
            bool old_firmware = ((int)data[0] >> 5 & 0x01) == 0;
            DELTA delta = (DELTA)((int)data[0] >> 6 & 0x01);
            bool order = ((int)data[0] >> 7 & 0x01) == 0;
            // Each float is four bytes, most significant first: bytes 3F 80 00 00 at offset 4 give
            // 1.0.
            float mainValue = MsbBytesToFloat(data, 4);
            float rfValue = MsbBytesToFloat(data, 8);
            float rrValue = MsbBytesToFloat(data, 12);
            ResultSet MeterResult = new ResultSet();
            Result result;

            MMR.MMR600.NumericResultRangeFormat[] selectedRange;
            switch (type)
            {
                // Unknown uses the 10 A range table for the values, yet its current result below
                // shows ---.
                case Ip.Unknown:
                case Ip.A_10:
                    selectedRange = Ranges.ResistanceRanges10A;
                    break;
                case Ip.A_1:
                    selectedRange = Ranges.ResistanceRanges1A;
                    break;
                case Ip.A_0_1:
                    selectedRange = Ranges.ResistanceRanges01A;
                    break;
                case Ip.mA_10:
                    selectedRange = Ranges.ResistanceRanges10mA;
                    break;
                case Ip.mA_1:
                    selectedRange = Ranges.ResistanceRanges1mA;
                    break;
                case Ip.mA_0_1:
                    selectedRange = Ranges.ResistanceRanges01mA;
                    break;
                default:
                    selectedRange = null;
                    break;
            }
            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.R;
            // The R entry holds the enum member name, the text function.
            result.Value = (MemoryStructure.ResultIdentificator.function).ToString();
            MeterResult.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.R_NOISE;
            result.Value = (int)Noise == 0 ? "NO" : "YES";
            MeterResult.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.R_R;
            // Without a range table (current code 7), all three values read ---.
            if (selectedRange != null)
            {
                var bufor = Format(selectedRange, mainValue, !old_firmware);
                result.Value = bufor.Value + " " + bufor.Unit;
            }
            else
            {
                result.Value = "---";
            }
            MeterResult.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.R_RF;
            if (selectedRange != null)
            {
                var bufor = Format(selectedRange, rfValue, !old_firmware);
                result.Value = bufor.Value + " " + bufor.Unit;
            }
            else
            {
                result.Value = "---";
            }
            MeterResult.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.R_RR;
            if (selectedRange != null)
            {
                var bufor = Format(selectedRange, rrValue, !old_firmware);
                result.Value = bufor.Value + " " + bufor.Unit;
            }
            else
            {
                result.Value = "---";
            }
            MeterResult.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.R_I;
            switch (type)
            {
                case Ip.A_10:
                    result.Value = "10 A";
                    break;
                case Ip.A_1:
                    result.Value = "1 A";
                    break;
                case Ip.A_0_1:
                    result.Value = "0.1 A";
                    break;
                case Ip.mA_10:
                    result.Value = "10 mA";
                    break;
                case Ip.mA_1:
                    result.Value = "1 mA";
                    break;
                case Ip.mA_0_1:
                    result.Value = "0.1 mA";
                    break;
                default:
                    result.Value = "---";
                    break;
            }
            MeterResult.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.R_OBJECTTYPE;
            // A clear bit 1 gives R; otherwise bit 6 chooses L(N) for 0 and L(F) for 1.
            if (ResistanceAndLikelyOpen == true)
            {
                result.Value = "R";
            }
            else
            {
                switch (delta)
                {
                    case DELTA.Normal:
                        result.Value = "L(N)";
                        break;
                    case DELTA.Fast:
                        result.Value = "L(F)";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
            }
            MeterResult.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.R_CABLEORDER;
            result.Value = order ? "GOOD" : "BAD";
            MeterResult.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.LIMIT;
            result.Value = Limit == DETECTED.YES ? "YES" : "NO";
            MeterResult.Results.Add(result);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.R_BAT;
            result.Value = valid_battery ? "OK" : "BAT!";
            MeterResult.Results.Add(result);

            // Display names are filled only after all ten results are added, keyed by each
            // identifier's name.
            var _headerReader = new MetersXmlHandler("header");
            for (int i = 0; i < MeterResult.Results.Count; i++)
            {
                MeterResult.Results[i].Name = _headerReader.GetHeaderName(MeterResult.Results[i].Identificator.ToString());
            }

            return MeterResult;
        }
        /// <summary>
        /// Copies the four bytes at index in reverse order and reads them with BinaryReader, which
        /// reads little-endian, so the source is treated as big-endian. index+3 must lie inside
        /// data.
        /// </summary>
        private float MsbBytesToFloat(byte[] data, int index)
        {
            System.IO.MemoryStream Stream = new System.IO.MemoryStream(new byte[] { data[index + 3], data[index + 2], data[index + 1], data[index] });
            BinaryReader reader = new BinaryReader(Stream);
            return reader.ReadSingle();
        }

        /// <summary>
        /// Picks the first range where MinValue &lt;= value &lt; MaxValue, scales the value by that
        /// range's Multiplicity and prints it with Resolution decimals. NaN or infinity gives
        /// error/unknown. When no range matches, the result is UFL if the value is below the first
        /// range's MinValue, else OFL, both with multiplicity 1.
        /// </summary>
        private MMR.MMR600.NumericResultFormat Format(MMR.MMR600.NumericResultRangeFormat[] ranges, float value, bool lowerPrecision)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
                return new MMR.MMR600.NumericResultFormat("error", "unknown", 0);

            int range;
            float start = ranges[0].MinValue;
            for (range = 0; range < ranges.Length; range++)
            {
                if (ranges[range].MinValue <= value && value < ranges[range].MaxValue)
                    break;
            }
            if (range == ranges.Length)
            {
                if (value < start)
                    return new MMR.MMR600.NumericResultFormat("UFL", "", 1);
                else
                    return new MMR.MMR600.NumericResultFormat("OFL", "", 1);
            }
            else
            {
                // en-US with a dot decimal separator and no group separator keeps the text
                // independent of the machine culture: 1234.5 with resolution 2 prints as 1234.50.
                CultureInfo temporaryCulture = new CultureInfo("en-US");
                temporaryCulture.NumberFormat.NumberDecimalSeparator = ".";
                temporaryCulture.NumberFormat.NumberGroupSeparator = "";
                // Example: 2500 in a range with Multiplicity 1000 and Resolution 2 gives 2.50, or
                // 2.5 when lowerPrecision drops one decimal; a Resolution of 0 is never lowered.
                value = value / ranges[range].Multiplicity;
                int resolution = ranges[range].Resolution;
                if (resolution > 0 && lowerPrecision)
                    resolution--;
                return new MMR.MMR600.NumericResultFormat(value.ToString("N" + resolution.ToString(), temporaryCulture), ranges[range].Unit, ranges[range].Multiplicity);
            }
        }

        /// <summary>
        /// DELTA and DETECTED are cast from a single flag bit, so only 0 and 1 occur.
        /// </summary>
        private enum DELTA
        {
            Normal,
            Fast,
        }
        private enum DETECTED
        {
            NO,
            YES,
        }

        /// <summary>
        /// Members 0 to 6 follow the 3-bit current code in byte 1.
        /// </summary>
        private enum Ip
        {
            Unknown,
            A_10,
            A_1,
            A_0_1,
            mA_10,
            mA_1,
            mA_0_1,
        }
    }
}
