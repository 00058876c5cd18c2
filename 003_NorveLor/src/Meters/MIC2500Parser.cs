/*
 * Turns MIC2500 replies into application objects. ParseVersionFrame reads the ASCII version reply
 * into MeterBasicInformation. ParseData decodes a 26-byte cell record into a ResultSet whose
 * entries take their display names from MetersXmlHandler. Format, which ParseData uses for every
 * numeric value, picks the range that contains the value, scales the value and prints it with a
 * fixed number of decimals.
 */
using NorveLor.Meters.MIC.MIC2500;
using NorveLor.Structures.Base;
using System;
using System.Globalization;
using System.Text;
using System.Threading;

namespace NorveLor.Meters
{
    class MIC2500Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Replies under 14 bytes, or whose text does not start with "MIC-2500", give null. The
            // name is characters 0–7, and the version is the four characters after the one at
            // index 8.
            if (data.Length < 14)
                return null;

            MeterBasicInformation mbi = new MeterBasicInformation();
            String chars = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + chars.ToString() + ": MIC-2500");
            if (chars.Substring(0,8) != "MIC-2500")
            {
                Thread.Sleep(50);
                return null;
            }
            
            mbi.MeterName = chars.Substring(0, 8);
            mbi.SoftwareVersion = chars.Substring(9, 4);

            return mbi;
        }

        public ResultSet ParseData(byte[] data)
        {
            ResultSet resultSet = new ResultSet();
            MetersXmlHandler mxh = new MetersXmlHandler("header");
            // The first byte picks the record kind: 0xFF or any value not handled below gives an
            // empty set, 0x00/0x80 an insulation record and 0x01/0x81 a resistance record.
            if (data[0] == 0xFF)
            {
                return new ResultSet();
            }
            else if (data[0] == 0x00 || data[0] == 0x80)
            {
                // Record layout: byte 1 times ten is shown in volts (for example 50 gives "500
                // V"), bytes 2–7 are three UInt16 times, bytes 8–11 are a float voltage and bytes
                // 12–23 are three float resistances.
                int testVolt = data[1] * 10;
                float value = BitConverter.ToSingle(data, 8);
                float[] t = new float[] { BitConverter.ToUInt16(data, 2), BitConverter.ToUInt16(data, 4), BitConverter.ToUInt16(data, 6) };
                float[] r = new float[] { BitConverter.ToSingle(data, 12), BitConverter.ToSingle(data, 16), BitConverter.ToSingle(data, 20) };

                Result res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO;
                // The first entry marks the function, and its value is the name of the enum member
                // function.
                res.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultSet.Results.Add(res);
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_UNOM;
                res.Value = testVolt + " V";
                resultSet.Results.Add(res);

                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
                // A negative measured voltage is shown as 0.
                if (value < 0)
                    value = 0;
                var formatter = Format(Ranges.UisoRanges, value);
                res.Value = formatter.Value + " " + formatter.Unit;
                resultSet.Results.Add(res);

                // Adding i to these enum members gives the members whose values are i higher, so
                // entry i uses the i-th identificator after R1 or T1.
                MemoryStructure.ResultIdentificator identificatorR = MemoryStructure.ResultIdentificator.RISO_R1;
                MemoryStructure.ResultIdentificator identificatorT = MemoryStructure.ResultIdentificator.RISO_T1;
                for (int i = 0; i < t.Length; i++)
                {
                    //R
                    if (r[i] != 0)
                    {
                        // A resistance entry is made only when r[i] is nonzero: -1 gives "OFL", a
                        // positive value is formatted, and any other negative value gives "---".
                        res = new Result();
                        res.Identificator = identificatorR + i;
                        if (r[i] == -1)
                            res.Value = "OFL";
                        else if (r[i] > 0)
                        {
                            formatter = Format(Ranges.RisoRanges, r[i]);
                            res.Value = formatter.Value + " " + formatter.Unit;
                        }
                        else res.Value = "---";
                        resultSet.Results.Add(res);
                    }

                    //T
                    if (r[i] != 0)
                    {
                        // The time entry is also gated on r[i], so a time appears only beside a
                        // stored resistance; a time of 0 shows "---".
                        res = new Result();
                        res.Identificator = identificatorT + i;
                        if (t[i] == 0)
                            res.Value = "---";
                        else res.Value = t[i] + " s";
                        resultSet.Results.Add(res);
                    }
                }
                for (int j = 0; j < resultSet.Results.Count; j++)
                {
                    // Names are looked up after all entries exist, using each identificator's enum
                    // name as the header key.
                    resultSet.Results[j].Name = mxh.GetHeaderName(resultSet.Results[j].Identificator.ToString());
                }
                return resultSet;
            }
            else if (data[0] == 0x01 || data[0] == 0x81)
            {
                // A resistance record holds a single float at offset 12, and a negative value is
                // shown as 0.
                float value = BitConverter.ToSingle(data, 12);
                if (value < 0)
                    value = 0;
                Result res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.R;
                res.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultSet.Results.Add(res);
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.R_R;
                var formatter = Format(Ranges.RRanges, value);
                res.Value = formatter.Value + " " + formatter.Unit;
                resultSet.Results.Add(res);
                for (int j = 0; j < resultSet.Results.Count; j++)
                {
                    resultSet.Results[j].Name = mxh.GetHeaderName(resultSet.Results[j].Identificator.ToString());
                }
                return resultSet;
            }
            else return new ResultSet();

        }

        /// <summary>
        /// Searches ranges in order for the first one whose range includes MinValue and excludes
        /// MaxValue. For example, 1250 in a range with multiplicity 1000, resolution 2 and unit kΩ
        /// becomes 1.25, printed as "1.25 kΩ".
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // Infinity and NaN cannot be placed in a range, so they become "error" with unit
            // "unknown".
            if (float.IsInfinity(value) || float.IsNaN(value))
                return new NumericResultFormat("error", "unknown", 0);
            int rangeIndex;
            float minValue = ranges[0].MinValue;
            for (rangeIndex = 0; rangeIndex < ranges.Length; rangeIndex++)
                if (ranges[rangeIndex].MinValue <= value && value < ranges[rangeIndex].MaxValue)
                    break;
            // A fixed culture with "." and no group separator makes output independent of system
            // settings, so 1250.5 prints as "1250.50" and not "1,250.50".
            CultureInfo usCulture = new CultureInfo("en-US");
            usCulture.NumberFormat.NumberDecimalSeparator = ".";
            usCulture.NumberFormat.NumberGroupSeparator = "";
            if (rangeIndex == ranges.Length)
            {
                // A value below the first range's MinValue is shown as UFL.
                if (value < minValue)
                    return new NumericResultFormat("UFL", "", 1);

                NumericResultRangeFormat lastRange = ranges[ranges.Length - 1];
                // Any other unmatched value prints ">" followed by the last range's MaxValue /
                // Multiplicity minus half a unit in the last shown digit, with that range's unit.
                float epsilon = 0.5f / (float)Math.Pow(10, lastRange.Resolution);
                return new NumericResultFormat(">" + ((lastRange.MaxValue / lastRange.Multiplicity) - epsilon).ToString("N" + lastRange.Resolution, usCulture), lastRange.Unit, 1);
            }
            value /= ranges[rangeIndex].Multiplicity;
            return new NumericResultFormat(value.ToString("N" + ranges[rangeIndex].Resolution, usCulture), ranges[rangeIndex].Unit, ranges[rangeIndex].Multiplicity);
        }
    }
}
