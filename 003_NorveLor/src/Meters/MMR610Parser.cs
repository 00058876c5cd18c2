/*
 * Decodes meter replies. ParseVersionFrame reads the reply as ASCII and returns the name and
 * software version only when the reply starts with the model text. ParseData turns one 18-byte
 * cell record into a ResultSet of ten Results: status bits come from byte 0, the current code from
 * the low three bits of byte 1, and three big-endian floats from bytes 4, 8 and 12. The floats are
 * scaled through the range table picked by that current. Format does the scaling and rounding, and
 * display names come from a MetersXmlHandler header lookup.
 */
using System;
using System.Text;
using NorveLor.Meters.MMR;
using NorveLor.Structures.Base;
using NorveLor.Meters.MMR.MMR610;
using System.Globalization;
using System.IO;

namespace NorveLor.Meters
{
    class MMR610Parser
    {
        /// <summary>
        /// NO is 0 and YES is 1, so a single extracted bit casts straight to a member.
        /// </summary>
        enum DETECTED
        {
            NO, YES
        }
        
        enum DELTA
        {
            Normal, Fast
        }

        /// <summary>
        /// Current codes start at 1; codes 0 and 7 have no member.
        /// </summary>
        enum Ip
        {
            A_10 = 0x01,
            A_1,
            A_0_1,
            mA_10,
            mA_1,
            mA_0_1

        }
        
        /// <summary>
        /// Returns null when fewer than 14 bytes arrive or the text does not begin with the model
        /// string; the length guard covers Substring(9, 4), which needs 13 characters.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
                return null;
            MeterBasicInformation meter = new MeterBasicInformation();
            string search_rez = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + search_rez.ToString() + ": MMR-610");
            if(search_rez.Substring(0, 7) == "MMR-610")
            {
                meter.MeterName = search_rez.Substring(0, 7);
                meter.SoftwareVersion = search_rez.Substring(9, 4);
            }
            else
            {
                return null;
            }

            return meter;
        }

        public ResultSet ParseData(byte[] data)
        {
            // Masking with 0x07 gives 0 to 7; 0 and 7 lie outside the named codes and are handled
            // in the switches below.
            Ip i = (Ip)(data[1] & 0x07);
            // Byte 0: bit 2 feeds R_NOISE, bit 3 R_LIMITI, bit 4 R_BAT, bit 1 R_OBJECTTYPE, bit 5
            // the decimal places of the three values, bit 6 the L variant and bit 7 R_CABLEORDER.
            // bat, b_r_L, ncflag and sp are true when their bit is 0.
            DETECTED r = (DETECTED)((data[0] >> 2) & 0x1);
            DETECTED rAT = (DETECTED)((data[0] >> 3) & 0x1);
            bool bat = (((data[0] >> 4) & 0x1) == 0);
            bool b_r_L = (((data[0] >> 1) & 0x1) == 0);
            bool ncflag = (((data[0] >> 5) & 0x1) == 0);
            DELTA delta = (DELTA)((data[0] >> 6) & 0x1);
            bool sp = (((data[0] >> 7) & 0x1) == 0);
            
            // Three 4-byte values at offsets 4, 8 and 12, most significant byte first.
            float calcRi = MsbBytesToFloat(data, 4);
            float calcRf = MsbBytesToFloat(data, 8);
            float calcRr = MsbBytesToFloat(data, 12);

            ResultSet tmp = new ResultSet();
            Result tmpResult;
            
            NumericResultFormat tmpNrf;
            NumericResultRangeFormat[] range = null;

            // Code 0 uses the same table as A_10; code 7 leaves range null, so all three values
            // show ---.
            switch (i)
            {
                case Ip.A_10:
                case 0:
                    range = Ranges.ResistanceRanges10A;
                    break;
                case Ip.A_1:
                    range = Ranges.ResistanceRanges1A;
                    break;
                case Ip.A_0_1:
                    range = Ranges.ResistanceRanges01A;
                    break;
                case Ip.mA_10:
                    range = Ranges.ResistanceRanges10mA;
                    break;
                case Ip.mA_1:
                    range = Ranges.ResistanceRanges1mA;
                    break;
                case Ip.mA_0_1:
                    range = Ranges.ResistanceRanges01mA;
                    break;
                default:
                    range = null;
                    break;
            };
            tmpResult = new Result();

            tmpResult.Identificator = MemoryStructure.ResultIdentificator.R;
            tmpResult.Value = MemoryStructure.ResultIdentificator.function.ToString();
            tmp.Results.Add(tmpResult);
                        
            tmpResult = new Result();
            tmpResult.Identificator = MemoryStructure.ResultIdentificator.R_NOISE;
            tmpResult.Value = ((int)r) == 0 ? "NO" : "YES";
            tmp.Results.Add(tmpResult);

            tmpResult = new Result();
            tmpResult.Identificator = MemoryStructure.ResultIdentificator.R_R;
            if (range != null)
            {
                // lowerPrecision is set when bit 5 is 1 and drops one decimal place.
                tmpNrf = Format(range, calcRi, !ncflag);
                tmpResult.Value = tmpNrf.Value + " " + tmpNrf.Unit;
            }
            else
            {
                tmpResult.Value = "---";
            }
            tmp.Results.Add(tmpResult);

            tmpResult = new Result();
            tmpResult.Identificator = MemoryStructure.ResultIdentificator.R_RF;
            if (range != null)
            {
                tmpNrf = Format(range, calcRf, !ncflag);
                tmpResult.Value = tmpNrf.Value + " " + tmpNrf.Unit;
            }
            else
            {
                tmpResult.Value = "---";
            }
            tmp.Results.Add(tmpResult);


            tmpResult = new Result();
            tmpResult.Identificator = MemoryStructure.ResultIdentificator.R_RR;
            if (range != null)
            {
                tmpNrf = Format(range, calcRr, !ncflag);
                tmpResult.Value = tmpNrf.Value + " " + tmpNrf.Unit;
            }
            else
            {
                tmpResult.Value = "---";
            }
            tmp.Results.Add(tmpResult);

            tmpResult = new Result();
            tmpResult.Identificator = MemoryStructure.ResultIdentificator.R_I;
            // Code 0 has no case here, so it shows --- while its values are still formatted with
            // the 10 A table.
            switch (i)
            {
                case Ip.A_10:
                    tmpResult.Value = "10 A";
                    break;
                case Ip.A_1:
                    tmpResult.Value = "1 A";
                    break;
                case Ip.A_0_1:
                    tmpResult.Value = "0.1 A";
                    break;
                case Ip.mA_10:
                    tmpResult.Value = "10 mA";
                    break;
                case Ip.mA_1:
                    tmpResult.Value = "1 mA";
                    break;
                case Ip.mA_0_1:
                    tmpResult.Value = "0.1 mA";
                    break;
                default:
                    tmpResult.Value = "---";
                    break;
            };
            tmp.Results.Add(tmpResult);

            tmpResult = new Result();
            tmpResult.Identificator = MemoryStructure.ResultIdentificator.R_OBJECTTYPE;
            // Bit 1 clear gives R; when it is set, bit 6 picks L(N) for 0 or L(F) for 1.
            if (b_r_L)
                tmpResult.Value = "R";
            else
            {
                if ((int)delta == 0)
                    tmpResult.Value = "L(N)";
                else if (delta == DELTA.Fast)
                    tmpResult.Value = "L(F)";
                else
                    tmpResult.Value = "---";
            }
            tmp.Results.Add(tmpResult);

            tmpResult = new Result();
            tmpResult.Identificator = MemoryStructure.ResultIdentificator.R_CABLEORDER;
            tmpResult.Value = sp ? "GOOD" : "BAD";
            tmp.Results.Add(tmpResult);
            
            tmpResult = new Result();
            tmpResult.Identificator = MemoryStructure.ResultIdentificator.R_LIMITI;
            tmpResult.Value = rAT == DETECTED.YES ? "YES" : "NO";
            tmp.Results.Add(tmpResult);

            tmpResult = new Result();
            tmpResult.Identificator = MemoryStructure.ResultIdentificator.R_BAT;
            tmpResult.Value = bat ? "OK" : "BAT!";
            tmp.Results.Add(tmpResult);
            
            // Names are filled after all ten Results are added, looked up by the text of each
            // identificator.
            MetersXmlHandler xmlHandler = new MetersXmlHandler("header");
            for (int j = 0; j < tmp.Results.Count; j++)
            {
                tmp.Results[j].Name = xmlHandler.GetHeaderName(tmp.Results[j].Identificator.ToString());
            }
            return tmp;
        }

        /// <summary>
        /// BinaryReader reads little-endian, so the four bytes are reversed first; bytes 3F 80 00
        /// 00 at index give 1.0. index+3 must lie within data.
        /// </summary>
        float MsbBytesToFloat(byte[] data, int index)
        {
           return new BinaryReader(new MemoryStream(new Byte[] { data[index + 3], data[index + 2], data[index + 1], data[index] })).ReadSingle();
        }

        /// <summary>
        /// Picks the first range where MinValue &lt;= value &lt; MaxValue. If no range matches, the
        /// result is UFL when value is below ranges[0].MinValue and OFL otherwise, so ranges[0] is
        /// treated as the lowest range. NaN and infinities give "error".
        /// </summary>
        NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value, bool lowerPrecision)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
                return new NumericResultFormat("error", "unknown", 0);

            int i;
            float minValue = ranges[0].MinValue;
            for (i = 0; i < ranges.Length; i++)
            {
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                    break;
            }

            if (i == ranges.Length)
            {
                if (value < minValue)
                    return new NumericResultFormat("UFL", "", 1);
                return new NumericResultFormat("OFL", "", 1);
            }

            // en-US with an empty group separator gives a dot as the decimal mark and no thousands
            // grouping: 12345.6 with resolution 1 prints as 12345.6.
            var cultureInfo = new CultureInfo("en-US");

            cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
            cultureInfo.NumberFormat.NumberGroupSeparator = "";
            
            // Example: a range with Multiplicity 1000 and Resolution 3 turns 1500 into 1.500, or
            // 1.50 when lowerPrecision is set; a resolution of 0 is never lowered.
            value /= ranges[i].Multiplicity;
            int resolution = ranges[i].Resolution;
            if (resolution > 0 & lowerPrecision)
                resolution--;

            return new NumericResultFormat(value.ToString("N" + resolution, cultureInfo), ranges[i].Unit, ranges[i].Multiplicity);
        }

    }
}
