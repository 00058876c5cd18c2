/*
 * Turns raw frames from an MIE-500 tester into display results. ParseVersionFrame checks an ASCII
 * identity reply and pulls out the name and software version. ParseData splits a measurement frame
 * into an optional loop impedance (ZS) block and an optional RCD block. It formats each numeric
 * reading through Format against a range table chosen per quantity and, for RCD currents and earth
 * resistance, per rated current text. It appends Result rows in a fixed order and finally fills
 * each row's Name from the "header" entries of MetersXmlHandler. Format is static and is the one
 * formatting path for every helper here.
 */
using System;
using System.Linq;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using NorveLor.Meters.MIE.MIE500;


namespace NorveLor.Meters
{
    internal class MIE500Parser
    {
        #region VERSION_FRAME_RECEIVED
        /// <summary>
        /// Parse the Version Frame received
        /// </summary>
        /// <param name="data">bytes array received from the tester</param>
        /// <returns>basic meter information, or null when the frame is not recognized</returns>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Frames under 14 bytes are rejected before decoding; the check below repeats the idea
            // with 13 characters once leading '?' characters are stripped.
            if (data.Length < 14)
                return null;
            MeterBasicInformation result = new MeterBasicInformation();
            // ASCII decoding turns every byte above 127 into '?', so such leading bytes are
            // removed by the TrimStart below together with literal '?' characters; the decoded
            // text is logged whether or not it matches.
            string tmpData = System.Text.Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + tmpData.ToString() + ": MIE-500");

            tmpData = tmpData.TrimStart('?');
            if (tmpData.Length < 13)
                return null;

            // On a name mismatch the thread sleeps 50 ms before null is returned; a matching reply
            // never sleeps.
            if (tmpData.Substring(0, 7) != "MIE-500")
            {
                System.Threading.Thread.Sleep(50);
                return null;
            }
            result.MeterName = tmpData.Substring(0, 7);
            // The version is the 4 characters after the 7-character name and a 2-character gap,
            // e.g. "MIE-500 v1.23" gives "1.23". Replies left with fewer than 13 characters after
            // trimming were rejected above.
            result.SoftwareVersion = tmpData.Substring(9, 4);
            return result;
        }
        #endregion

        #region RECEIVED IDDATA RESULTSET

        /// <summary>
        /// A 56-byte frame carries flags in its first two bytes: 254 in byte 0 means bytes 50 to 53
        /// hold the ZS data, and any byte 1 other than 255 means the whole frame is handed to RCD.
        /// Both blocks may be present, or neither, in which case the returned set is empty. Any
        /// other length is read as a ZS-only frame with its data in bytes 2 to 5, so such a frame
        /// needs at least 6 bytes or Array.Copy throws.
        /// </summary>
        public ResultSet ParseData(byte[] data)
        {
            ZS zs = null;
            RCD rcd = null;
            if (data.Length == 56)
            {
                if (data[0] == 254)
                {
                    byte[] arrZs = new byte[4];
                    Array.Copy(data, 50, arrZs, 0, 4);
                    zs = new ZS(arrZs);
                }
                if (data[1] != 255)
                {
                    rcd = new RCD(data);
                }
            }
            else
            {
                byte[] arrZs = new byte[4];
                Array.Copy(data, 2, arrZs, 0, 4);
                zs = new ZS(arrZs);
            }
            ResultSet resultset = new ResultSet();
            // This first Result is added only when a ZS block exists; the RCD branch starts with a
            // fresh instance.
            Result temp = new Result();
            // Each block opens with a marker row whose Value is the text of
            // ResultIdentificator.function, followed by its readings.
            if (zs != null)
            {
                temp.Identificator = ResultIdentificator.ZS;
                temp.Value = ResultIdentificator.function.ToString();
                resultset.Results.Add(temp);

                temp = new Result();
                temp.Identificator = ResultIdentificator.ZS_ZS;
                // A non-null valueZS replaces the reading with "---"; only a null one lets zs.zs
                // go through Format with the ZS ranges. IK below follows the same rule with its
                // own ranges.
                if (zs.valueZS == null)
                {
                    NumericResultFormat zSResult = Format(Ranges.ZsRanges, zs.zs);
                    temp.Value = zSResult.Value + " " + zSResult.Unit;
                }
                else
                    temp.Value = "---";
                resultset.Results.Add(temp);

                temp = new Result();
                temp.Identificator = ResultIdentificator.ZS_IK;
                if (zs.valueIK == null)
                {
                    NumericResultFormat iKResult = Format(Ranges.IkRanges, zs.ik);
                    temp.Value = iKResult.Value + " " + iKResult.Unit;
                }
                else
                    temp.Value = "---";
                resultset.Results.Add(temp);
            }
            if (rcd != null)
            {
                temp = new Result();
                temp.Identificator = ResultIdentificator.RCD;
                temp.Value = ResultIdentificator.function.ToString();
                resultset.Results.Add(temp);
                // Each of the sixteen trip-time readings is added only when it is not NaN, so a
                // NaN shape produces no row at all rather than "---"; all of them share the
                // trip-time range table.
                if (!float.IsNaN(rcd.ta0_5SinPLUS))
                    resultset = GenerateShapeRCDTA(rcd.ta0_5SinPLUS, resultset, ResultIdentificator.RCD_ta05xSINplus);
                if (!float.IsNaN(rcd.ta0_5SinMIN))
                    resultset = GenerateShapeRCDTA(rcd.ta0_5SinMIN, resultset, ResultIdentificator.RCD_ta05xSINmin);
                if (!float.IsNaN(rcd.ta1SinPLUS))
                    resultset = GenerateShapeRCDTA(rcd.ta1SinPLUS, resultset, ResultIdentificator.RCD_ta1xSINplus);
                if (!float.IsNaN(rcd.ta1SinMIN))
                    resultset = GenerateShapeRCDTA(rcd.ta1SinMIN, resultset, ResultIdentificator.RCD_ta1xSINmin);
                if (!float.IsNaN(rcd.ta2SinPLUS))
                    resultset = GenerateShapeRCDTA(rcd.ta2SinPLUS, resultset, ResultIdentificator.RCD_ta2xSINplus);
                if (!float.IsNaN(rcd.ta2SinMIN))
                    resultset = GenerateShapeRCDTA(rcd.ta2SinMIN, resultset, ResultIdentificator.RCD_ta2xSINmin);
                if (!float.IsNaN(rcd.ta5SinPLUS))
                    resultset = GenerateShapeRCDTA(rcd.ta5SinPLUS, resultset, ResultIdentificator.RCD_ta5xSINplus);
                if (!float.IsNaN(rcd.ta5SinMIN))
                    resultset = GenerateShapeRCDTA(rcd.ta5SinMIN, resultset, ResultIdentificator.RCD_ta5xSINmin);
                if (!float.IsNaN(rcd.ta0_5PulsePLUS))
                    resultset = GenerateShapeRCDTA(rcd.ta0_5PulsePLUS, resultset, ResultIdentificator.RCD_ta05xPULSEplus);
                if (!float.IsNaN(rcd.ta0_5PulseMIN))
                    resultset = GenerateShapeRCDTA(rcd.ta0_5PulseMIN, resultset, ResultIdentificator.RCD_ta05xPULSEmin);
                if (!float.IsNaN(rcd.ta1PulsePLUS))
                    resultset = GenerateShapeRCDTA(rcd.ta1PulsePLUS, resultset, ResultIdentificator.RCD_ta1xPULSEplus);
                if (!float.IsNaN(rcd.ta1PulseMIN))
                    resultset = GenerateShapeRCDTA(rcd.ta1PulseMIN, resultset, ResultIdentificator.RCD_ta1xPULSEmin);
                if (!float.IsNaN(rcd.ta2PulsePLUS))
                    resultset = GenerateShapeRCDTA(rcd.ta2PulsePLUS, resultset, ResultIdentificator.RCD_ta2xPULSEplus);
                if (!float.IsNaN(rcd.ta2PulseMIN))
                    resultset = GenerateShapeRCDTA(rcd.ta2PulseMIN, resultset, ResultIdentificator.RCD_ta2xPULSEmin);
                if (!float.IsNaN(rcd.ta5PulsePLUS))
                    resultset = GenerateShapeRCDTA(rcd.ta5PulsePLUS, resultset, ResultIdentificator.RCD_ta5xPULSEplus);
                if (!float.IsNaN(rcd.ta5PulseMIN))
                    resultset = GenerateShapeRCDTA(rcd.ta5PulseMIN, resultset, ResultIdentificator.RCD_ta5xPULSEmin);
                // Trip-current readings also skip NaN, and their range table depends on the rated
                // current text in rcd.idn and on sine versus pulse.
                if (!float.IsNaN(rcd.iaSinPLUS))
                    resultset = GenerateShapeRCDIA(rcd.iaSinPLUS, resultset, ResultIdentificator.RCD_IaSINplus, rcd.idn, true);
                if (!float.IsNaN(rcd.iaSinMIN))
                    resultset = GenerateShapeRCDIA(rcd.iaSinMIN, resultset, ResultIdentificator.RCD_IaSINminus, rcd.idn, true);
                if (!float.IsNaN(rcd.iaPulsePLUS))
                    resultset = GenerateShapeRCDIA(rcd.iaPulsePLUS, resultset, ResultIdentificator.RCD_IaPULSEplus, rcd.idn, false);
                if (!float.IsNaN(rcd.iaPulseMIN))
                    resultset = GenerateShapeRCDIA(rcd.iaPulseMIN, resultset, ResultIdentificator.RCD_IaPULSEminus, rcd.idn, false);
                // These rows are added unconditionally whenever an RCD block exists, in this
                // order: auto sine, auto pulse, selective, rated current, UL, UB, RE.
                temp = new Result();
                temp.Identificator = ResultIdentificator.RCD_AUTOSIN;
                temp.Value = rcd.autoSin ? "YES" : "NO";
                resultset.Results.Add(temp);

                temp = new Result();
                temp.Identificator = ResultIdentificator.RCD_AUTOPULSE;
                temp.Value = rcd.autoPuls ? "YES" : "NO";
                resultset.Results.Add(temp);

                temp = new Result();
                temp.Identificator = ResultIdentificator.RCD_SE;
                temp.Value = rcd.selective ? "YES" : "NO";
                resultset.Results.Add(temp);

                temp = new Result();
                temp.Identificator = ResultIdentificator.RCD_IDN;
                if (rcd.idn != null)
                    temp.Value = rcd.idn;
                else
                    temp.Value = "---";
                resultset.Results.Add(temp);

                temp = new Result();
                temp.Identificator = ResultIdentificator.RCD_UL;
                if (rcd.ul != null)
                    temp.Value = rcd.ul;
                else
                    temp.Value = "---";
                resultset.Results.Add(temp);

                temp = new Result();
                temp.Identificator = ResultIdentificator.RCD_UB;
                // UB shows "---" when it is NaN or when valueUB is set; only a real number with a
                // null valueUB is formatted.
                if (!float.IsNaN(rcd.ub))
                {
                    if (rcd.valueUB == null)
                    {
                        NumericResultFormat ubResult = Format(Ranges.RCDUbRanges, rcd.ub);
                        temp.Value = ubResult.Value + " " + ubResult.Unit;
                    }
                    else
                        temp.Value = "---";
                }
                else
                    temp.Value = "---";
                resultset.Results.Add(temp);

                temp = new Result();
                temp.Identificator = ResultIdentificator.RCD_RE;
                if (!float.IsNaN(rcd.re))
                {
                    if (rcd.valueRE == null)
                    {
                        // RE uses a range table per rated current. An idn matching none of the
                        // five cases leaves temp.Value unassigned, yet the row is still added
                        // below.
                        switch (rcd.idn)
                        {
                            case "10 mA":
                                NumericResultFormat re10Result = Format(Ranges.RCDRe10mARanges, rcd.re);
                                temp.Value = re10Result.Value + " " + re10Result.Unit;
                                break;
                            case "30 mA":
                                NumericResultFormat re30Result = Format(Ranges.RCDRe30mARanges, rcd.re);
                                temp.Value = re30Result.Value + " " + re30Result.Unit;
                                break;
                            case "100 mA":
                                NumericResultFormat re100Result = Format(Ranges.RCDRe100mARanges, rcd.re);
                                temp.Value = re100Result.Value + " " + re100Result.Unit;
                                break;
                            case "300 mA":
                                NumericResultFormat re300Result = Format(Ranges.RCDRe300mARanges, rcd.re);
                                temp.Value = re300Result.Value + " " + re300Result.Unit;
                                break;
                            case "500 mA":
                                NumericResultFormat re500Result = Format(Ranges.RCDRe500mARanges, rcd.re);
                                temp.Value = re500Result.Value + " " + re500Result.Unit;
                                break;
                        }
                    }
                    else
                        temp.Value = "---";
                }
                else
                    temp.Value = "---";
                resultset.Results.Add(temp);
            }
            // Display names are filled last, after all rows exist, by looking up each identifier's
            // name; a new handler is created on every call.
            MetersXmlHandler header = new MetersXmlHandler("header");
            for (int i = 0; i < resultset.Results.Count; i++)
            {
                resultset.Results[i].Name = header.GetHeaderName(resultset.Results[i].Identificator.ToString());
            }
            return resultset;
        }
        /// <summary>
        /// Picks the trip-current range table from the rated current text and the sine flag,
        /// formats shapeData, and appends one row to the same resultset it returns. For example,
        /// idn "30 mA" with SIN false uses RCDIaPuls30mARanges. For "500 mA" only sine has a table;
        /// a pulse reading there, or any idn outside the five cases including null, leaves value
        /// null and adds no row.
        /// </summary>
        private ResultSet GenerateShapeRCDIA(float shapeData, ResultSet resultset, ResultIdentificator ShapeName, string idn, bool SIN)
        {
            Result tempRes = new Result();
            NumericResultFormat value = null;
            tempRes.Identificator = ShapeName;
            switch (idn)
            {
                case "10 mA":
                    if (SIN)
                    {
                        value = Format(Ranges.RCDIaSin10mARanges, shapeData);
                        break;
                    }
                    value = Format(Ranges.RCDIaPuls10mARanges, shapeData);
                    break;
                case "30 mA":
                    if (SIN)
                    {
                        value = Format(Ranges.RCDIaSin30mARanges, shapeData);
                        break;
                    }
                    value = Format(Ranges.RCDIaPuls30mARanges, shapeData);
                    break;
                case "100 mA":
                    if (SIN)
                    {
                        value = Format(Ranges.RCDIaSin100mARanges, shapeData);
                        break;
                    }
                    value = Format(Ranges.RCDIaPuls100mARanges, shapeData);
                    break;
                case "300 mA":
                    if (SIN)
                    {
                        value = Format(Ranges.RCDIaSin300mARanges, shapeData);
                        break;
                    }
                    value = Format(Ranges.RCDIaPuls300mARanges, shapeData);
                    break;
                case "500 mA":
                    if (SIN)
                    {
                        value = Format(Ranges.RCDIaSin500mARanges, shapeData);
                        break;
                    }

                    break;
            }
            if (value != null)
            {
                tempRes.Value = value.Value + " " + value.Unit;
                resultset.Results.Add(tempRes);
            }
            return resultset;
        }
        /// <summary>
        /// Formats a trip time with the shared trip-time ranges and appends exactly one row, even
        /// when Format returns its error, underflow or overflow text.
        /// </summary>
        private ResultSet GenerateShapeRCDTA(float shapeData, ResultSet resultset, ResultIdentificator ShapeName)
        {
            Result tempRes = new Result();
            tempRes.Identificator = ShapeName;

            NumericResultFormat tr = Format(Ranges.RCDtaRanges, shapeData);
            tempRes.Value = tr.Value + " " + tr.Unit;

            resultset.Results.Add(tempRes);
            return resultset;
        }
        /// <summary>
        /// Uses the first range whose [MinValue, MaxValue) contains the value, so ranges are tried
        /// in array order. ranges must be non-empty because ranges[0] is read as the underflow
        /// bound. Example: a range from 1000 to 10000 with Multiplicity 1000 and Resolution 2 turns
        /// 1234 into "1.23" with that range's unit.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // NaN and infinities give text "error", unit "unknown" and multiplier 0 without
            // reading ranges at all.
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }

            int i;

            // Only the first range's minimum serves as the lower bound, so an unmatched value
            // counts as underflow only when it is below ranges[0].MinValue; anything else,
            // including a value in a gap between ranges, is reported as overflow of the last
            // range.
            float overloadIndicator = ranges[0].MinValue;

            for (i = 0; i < ranges.Length; i++)
            {
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                {
                    break;
                }
            }

            // An en-US culture with "." as decimal separator and no group separator keeps output
            // independent of the machine culture, e.g. 12345.6 with N1 prints "12345.6".
            System.Globalization.CultureInfo ci =
                new System.Globalization.CultureInfo("en-US");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            if (i == ranges.Length)
            {
                if (value < overloadIndicator)
                {
                    return
                        new NumericResultFormat(
                            "UFL",
                            "",
                            1);
                }
                else
                {
                    NumericResultRangeFormat lastRange =
                        ranges[ranges.Length - 1];
                    // Overflow text is the last range's top divided by its Multiplicity, minus
                    // half a display step, prefixed with ">". Example: MaxValue 1000, Multiplicity
                    // 1 and Resolution 1 give rest 0.05 and 999.95 before formatting with N1.
                    float rest = 0.5f /
                        (float)Math.Pow(10, lastRange.Resolution);
                    return
                        new NumericResultFormat(
                            ">" +
                                ((lastRange.MaxValue / lastRange.Multiplicity) - rest).ToString(
                                    "N" + lastRange.Resolution,
                                    ci),
                            lastRange.Unit,
                            1);
                }
            }
            else
            {
                // An in-range value is divided by the range's Multiplicity and formatted to
                // Resolution decimals, and that Multiplicity is returned as the third field.
                value = value / ranges[i].Multiplicity;
                return
                    new NumericResultFormat(
                        value.ToString("N" + ranges[i].Resolution, ci),
                        ranges[i].Unit,
                        ranges[i].Multiplicity);
            }
        }
        #endregion
    }
}
