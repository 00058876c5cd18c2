/*
 * Turns MIC-5000 replies into application values. ParseVersionFrame checks an identification
 * reply, and parseData decodes one cell record into a ResultSet of named, formatted results.
 * Format scales a number into the first matching range of a table and prints it with fixed
 * decimals, or as "UFL" or a ">" limit. parseData calls Format with range tables from
 * MIC.MIC5000.Ranges and names every result through MetersXmlHandler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using NorveLor.Meters.MIC;
using System.Globalization;

namespace NorveLor.Meters
{
    class MIC5000Parser
    {
        /// <summary>
        /// Returns null for fewer than 16 bytes or when the UTF-8 text does not start with
        /// "MIC-5000". Otherwise the name is characters 0–7 and the version characters 9–12;
        /// character 8 is skipped.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 16)
                return null;

            MeterBasicInformation meterInfo = new MeterBasicInformation();
            string parserData = Encoding.UTF8.GetString(data);
            Program_Log.LogError("Search: " + parserData.ToString() + ": MIC-5000");

            if (parserData.Substring(0, 8) != "MIC-5000")
            {
                System.Threading.Thread.Sleep(50);
                return null;
            }

            meterInfo.MeterName = parserData.Substring(0, 8);
            meterInfo.SoftwareVersion = parserData.Substring(9, 4);

            return meterInfo;
        }

        /// <summary>
        /// Record layout: a UInt16 at offset 2, float triples at 4/8/12 and 16/20/24, a float at 28
        /// and UInt16 values at 32/34/36. Every offset moves by one when the first byte is 0x3F, so
        /// with 40 bytes the last field ends at byte 38 or 39.
        /// </summary>
        public ResultSet parseData(List<byte> data, int cells)
        {
            var startr = 0;
            if (data[0] == 0x3F)
                startr = 1;
            uint serial = BitConverter.ToUInt16(data.ToArray(), 2 + startr);
            //Parse data for result
            float[] soloResult = new float[3] { BitConverter.ToSingle(data.ToArray(), 4 + startr),
                                                BitConverter.ToSingle(data.ToArray(), 8 + startr),
                                                BitConverter.ToSingle(data.ToArray(), 12 + startr) };
            float[] soloCurr = new float[3] { BitConverter.ToSingle(data.ToArray(), 16 + startr),
                                              BitConverter.ToSingle(data.ToArray(), 20 + startr),
                                              BitConverter.ToSingle(data.ToArray(), 24 + startr) };
            float isoMil = BitConverter.ToSingle(data.ToArray(), 28 + startr);
            float[] soloVolt = new float[3] { BitConverter.ToUInt16(data.ToArray(), 32 + startr),
                                              BitConverter.ToUInt16(data.ToArray(), 34 + startr),
                                              BitConverter.ToUInt16(data.ToArray(), 36 + startr) };
            //Prepare results for module
            MIC.MIC5000.NumericResultFormat result;
            ResultSet resultSet = new ResultSet();
            Result rt;
            rt = new Result();
            rt.Identificator = MemoryStructure.ResultIdentificator.RISO;
            // The value is the text name of the function identifier, not a measured number.
            rt.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultSet.Results.Add(rt);

            rt = new Result();
            rt.Identificator = MemoryStructure.ResultIdentificator.RISO_UNOM;
            // The UInt16 at offset 2 is shown as a whole number followed by " V".
            rt.Value = serial.ToString() + " V";
            resultSet.Results.Add(rt);

            rt = new Result();
            rt.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
            // Negative values are clamped to 0 before formatting, so they show the bottom of the
            // voltage table instead of "UFL" or an error.
            if (isoMil < 0)
            {
                isoMil = 0;
            }
            result = Format(MIC.MIC5000.Ranges.MIC5000LastVoltage, isoMil);
            rt.Value = result.Value + " " + result.Unit;
            resultSet.Results.Add(rt);

            MemoryStructure.ResultIdentificator startResist = MemoryStructure.ResultIdentificator.RISO_R1;
            MemoryStructure.ResultIdentificator startCurr = MemoryStructure.ResultIdentificator.RISO_I1;
            MemoryStructure.ResultIdentificator startTime = MemoryStructure.ResultIdentificator.RISO_T1;


            // Adds three results per pass in the order R, I, T, so the list reads R1, I1, T1, R2,
            // and so on. The identifiers come from adding i to the first of each kind, which
            // relies on the three members being consecutive in the enum.
            for (int i = 0; i < 3; i++)
            {
                rt = new Result();
                rt.Identificator = startResist + i;
                // -1 and any non-positive resistance show "---"; for currents, -1 shows "--" while
                // other non-positive values show "---".
                if (soloResult[i] == -1.0)
                {
                    rt.Value = "---";
                }
                else if (soloResult[i] > 0.0)
                {
                    result = Format(MIC.MIC5000.Ranges.MIC5000ResistanceRanges, soloResult[i]);
                    rt.Value = result.Value + " " + result.Unit;
                }
                else rt.Value = "---";

                resultSet.Results.Add(rt);

                rt = new Result();
                rt.Identificator = startCurr + i;
                if (soloCurr[i] == -1.0)
                {
                    rt.Value = "--";
                }
                else if (soloCurr[i] > 0.0)
                {
                    result = Format(MIC.MIC5000.Ranges.MIC5000CurrentRanges, soloCurr[i]);
                    rt.Value = result.Value + " " + result.Unit;
                }
                else rt.Value = "---";

                resultSet.Results.Add(rt);

                rt = new Result();
                rt.Identificator = startTime + i;
                // The UInt16 at offsets 32/34/36 is printed raw without a unit only when it lies
                // in 1..600; 0 and values above 600 show "---".
                if (soloVolt[i] <= 600 && soloVolt[i] > 0)
                {
                    rt.Value = soloVolt[i].ToString();
                }
                else rt.Value = "---";

                resultSet.Results.Add(rt);
            }

            // NaN marks a ratio that could not be formed, and it becomes "---" below.
            var Cx1 = float.NaN;
            var Cx2 = float.NaN;
            try
            {
                // Ratios are formed only when both operands are positive, e.g. R1 = 100 and R2 =
                // 250 give Cx1 = 2.5, while R1 = -1 leaves Cx1 as NaN.
                if (soloResult[0] != -1.0 && soloResult[1] != -1.0 &&
                soloResult[0] > 0.0 && soloResult[1] > 0.0)
                    Cx1 = soloResult[1] / soloResult[0];
                if (soloResult[1] != -1.0 && soloResult[2] != -1.0 &&
                   soloResult[1] > 0.0 && soloResult[2] > 0.0)
                    Cx2 = soloResult[2] / soloResult[1];

            }
            catch (Exception)
            { }

            //Współczynnik 15s/60s
            rt = new Result();
            rt.Identificator = MemoryStructure.ResultIdentificator.RISO_AB1;
            if (!float.IsNaN(Cx1))
            {
                result = Format(MIC.MIC5000.Ranges.MIC5000AbsorptionCoefficients, Cx1);
                rt.Value = result.Value + " " + result.Unit;
            }
            else
                rt.Value = "---";

            resultSet.Results.Add(rt);

            //Współczynnik 60s/10min
            rt = new Result();
            rt.Identificator = MemoryStructure.ResultIdentificator.RISO_AB2;
            if (!float.IsNaN(Cx2))
            {
                result = Format(MIC.MIC5000.Ranges.MIC5000AbsorptionCoefficients, Cx2);
                rt.Value = result.Value + " " + result.Unit;
            }
            else
                rt.Value = "---";
            resultSet.Results.Add(rt);

            // Runs last, so every result added above, including both ratios, gets a display name
            // looked up by the identifier's text.
            MetersXmlHandler headerHandler = new MetersXmlHandler("header");
            for (int i = 0; i < resultSet.Results.Count; i++)
            {
                resultSet.Results[i].Name =
                headerHandler.GetHeaderName(resultSet.Results[i].Identificator.ToString());
            }

            return resultSet;
        }

        /// <summary>
        /// Infinity and NaN return "error"/"unknown". Otherwise it picks the first range with
        /// MinValue &lt;= value &lt; MaxValue. If none matches, a value below the first range's
        /// minimum gives "UFL", and any other unmatched value gives "&gt;" plus the last range's
        /// limit.
        /// </summary>
        public static MIC.MIC5000.NumericResultFormat Format(MIC.MIC5000.NumericResultRangeFormat[] ranges, float value)
        {
            MIC.MIC5000.NumericResultRangeFormat range;
            int i;

            if (float.IsInfinity(value) || float.IsNaN(value))
                return new MIC.MIC5000.NumericResultFormat("error", "unknown", 0);

            float firstRangeMin = ranges[0].MinValue;

            for (i = 0; i < ranges.Length; i++)
            {
                range = ranges[i];
                if (range.MinValue <= value && value < range.MaxValue)
                    break;
            }

            // A fixed culture with "." as decimal separator and no group separator makes the text
            // independent of the machine, e.g. 1234.5 with "N1" prints "1234.5", not "1,234.5".
            CultureInfo provider = new CultureInfo("en-US");
            provider.NumberFormat.NumberDecimalSeparator = ".";
            provider.NumberFormat.NumberGroupSeparator = "";

            if (i == ranges.Length)
            {
                if (value < firstRangeMin)
                    return new MIC.MIC5000.NumericResultFormat("UFL", "", 1);
                else
                {
                    range = ranges[ranges.Length - 1];
                    // Half a step of the last digit is taken off the limit; for MaxValue 10000,
                    // Multiplicity 1000 and Resolution 2 that is 10 − 0.005 = 9.995 before
                    // formatting with two decimals.
                    float correction = 0.5f / (float)Math.Pow(10.0, (double)range.Resolution);
                    return new MIC.MIC5000.NumericResultFormat(
                    ">" + (range.MaxValue / range.Multiplicity - correction).ToString("N" + range.Resolution,
                    provider), range.Unit, 1);
                }
            }

            // For a range with Multiplicity 1000 and Resolution 2, 2500 becomes 2.5 and prints
            // "2.50" with that range's unit. The "UFL" and ">" results above pass 1 as the third
            // value instead.
            value /= ranges[i].Multiplicity;
            return new MIC.MIC5000.NumericResultFormat(value.ToString("N" + ranges[i].Resolution, provider),
            ranges[i].Unit, ranges[i].Multiplicity);
        }


    }
}
