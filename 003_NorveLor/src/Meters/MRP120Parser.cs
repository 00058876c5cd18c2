/*
 * Turns raw frames from an MRP-120 meter into display data. ParseVersionFrame checks an ASCII
 * identification reply and extracts the model name and software version. ParseData decodes a
 * 16-byte RCD measurement frame into an ordered ResultSet of named entries. Its numeric entries
 * pass through Format, which finds the range table row containing the value and renders it with
 * that row's unit, scale and decimal count. The Re and Ia range tables depend on the idn decoded
 * from the frame, so they are chosen before any of those readings is formatted.
 */
using NorveLor.Meters.MRP.MRP120;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using System;
using System.Globalization;

namespace NorveLor.Meters
{
    /// <summary>
    /// Holds no state; each call works only on its argument, so one instance can serve any number
    /// of frames.
    /// </summary>
    class MRP120Parser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            Program_Log.LogError("MRP-200");
            // Replies shorter than 14 bytes are rejected before any decoding.
            if (data.Length < 14)
            {
                return null;
            }

            MeterBasicInformation result = new MeterBasicInformation();

            // Format MRP120
            // MRP-120 / V-XXXX 
            // XXXX - SW verzia
            string str;
            // ASCII decoding turns any byte above 0x7F into '?', so trimming leading '?' removes
            // such leading bytes as well as literal question marks before the model text.
            str = System.Text.Encoding.ASCII.GetString(data);
            str = str.TrimStart('?');
            // After trimming, at least 13 characters are needed because the version is read from
            // indices 9 through 12.
            if (str.Length < 13)
            {
                return null;
            }
            Program_Log.LogError("Search: " + str.ToString() + ": MRP-120");

            // Only the exact prefix MRP-120 is accepted; a mismatch blocks the calling thread for
            // 50 ms and then returns null.
            if (str.Substring(0, 7) != "MRP-120")
            {
                System.Threading.Thread.Sleep(50);
                return null;
            }
            result.MeterName = str.Substring(0, 7);
            // Characters 7 and 8 are skipped; the version is the four characters starting at index
            // 9.
            result.SoftwareVersion = str.Substring(9, 4);

            return result;
        }

        public ResultSet ParseData(byte[] data)
        {
            // Only 16-byte frames are decoded; any other length, like a frame whose idn is Empty,
            // yields an empty ResultSet rather than null.
            if (data.Length == 16)
            {
                RCD rcd = new RCD(data);
                if (rcd.idn == RCD.IDN.Empty)
                {
                    return new ResultSet();
                }

                ResultSet results = new ResultSet();
                Result result;
                NumericResultFormat formatRe;
                NumericResultRangeFormat[] rangesRe = null;
                NumericResultRangeFormat[] rangesIa = null;
                // Picks the Re and Ia range tables that match the idn; ta and UB use fixed tables
                // further down, so only those two readings depend on this switch.
                switch (rcd.idn)
                {
                    case RCD.IDN.mA_10:
                        rangesRe = Ranges.RCDRe10mARanges;
                        rangesIa = Ranges.RCDIaSin10mARanges;
                        break;
                    case RCD.IDN.mA_30:
                        rangesRe = Ranges.RCDRe30mARanges;
                        rangesIa = Ranges.RCDIaSin30mARanges;
                        break;
                    case RCD.IDN.mA_100:
                        rangesRe = Ranges.RCDRe100mARanges;
                        rangesIa = Ranges.RCDIaSin100mARanges;
                        break;
                    case RCD.IDN.mA_300:
                        rangesRe = Ranges.RCDRe300mARanges;
                        rangesIa = Ranges.RCDIaSin300mARanges;
                        break;
                    case RCD.IDN.mA_500:
                        rangesRe = Ranges.RCDRe500mARanges;
                        rangesIa = Ranges.RCDIaSin500mARanges;
                        break;
                }

                // RCD protection function
                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD;
                // The stored value is the enum member's name, the text function, not a
                // measurement.
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                results.Results.Add(result);

                // ta×½ SIN(+)
                if (!Single.IsNaN(rcd.taSin_Plus))
                {
                    // A NaN reading leaves the entry out entirely, while a non-null
                    // Value_taSin_Plus keeps the entry but shows --- instead of a number; every
                    // measured reading below follows the same pattern.
                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta1xSINplus;
                    if (rcd.Value_taSin_Plus == null)
                    {
                        formatRe = Format(Ranges.RCDtaRanges, rcd.taSin_Plus);
                        result.Value = formatRe.Value + " " + formatRe.Unit;
                    }
                    else result.Value = "---";
                    results.Results.Add(result);
                }
                // ta×½ SIN(−)
                if (!Single.IsNaN(rcd.taSin_Min))
                {
                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_ta1xSINmin;
                    if (rcd.Value_taSin_Min == null)
                    {
                        formatRe = Format(Ranges.RCDtaRanges, rcd.taSin_Min);
                        result.Value = formatRe.Value + " " + formatRe.Unit;
                    }
                    else result.Value = "---";
                    results.Results.Add(result);
                }
                // Ia×½ SIN(+)
                if (!Single.IsNaN(rcd.iaSin_Plus))
                {
                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_IaSINplus;
                    if (rcd.Value_iaSin_Plus == null)
                    {
                        formatRe = Format(rangesIa, rcd.iaSin_Plus);
                        result.Value = formatRe.Value + " " + formatRe.Unit;
                    }
                    else result.Value = "---";
                    results.Results.Add(result);
                }
                // Ia×½ SIN(−)
                if (!Single.IsNaN(rcd.iaSin_Min))
                {
                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_IaSINminus;
                    if (rcd.Value_iaSin_Min == null)
                    {
                        formatRe = Format(rangesIa, rcd.iaSin_Min);
                        result.Value = formatRe.Value + " " + formatRe.Unit;
                    }
                    else result.Value = "---";
                    results.Results.Add(result);
                }
                // S (SE)
                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_SE;
                // The RCD, SE, IDN and UL entries are added unconditionally, so a decoded
                // non-empty frame gives at least four entries and at most ten.
                result.Value = rcd.Selective ? "YES" : "NO";
                results.Results.Add(result);
                // IDN
                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_IDN;
                // Any idn other than the five listed values shows --- here.
                switch (rcd.idn)
                {
                    case RCD.IDN.mA_10:
                        result.Value = "10 mA";
                        break;
                    case RCD.IDN.mA_30:
                        result.Value = "30 mA";
                        break;
                    case RCD.IDN.mA_100:
                        result.Value = "100 mA";
                        break;
                    case RCD.IDN.mA_300:
                        result.Value = "300 mA";
                        break;
                    case RCD.IDN.mA_500:
                        result.Value = "500 mA";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                results.Results.Add(result);

                // RE
                if (!Single.IsNaN(rcd.RE))
                {
                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_RE;
                    if (rcd.Value_RE == null)
                    {
                        formatRe = Format(rangesRe, rcd.RE);
                        result.Value = formatRe.Value + " " + formatRe.Unit;
                    }
                    else result.Value = "---";
                    results.Results.Add(result);
                }
                // UB
                if (!Single.IsNaN(rcd.UB))
                {
                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RCD_UB;
                    if (rcd.Value_UB == null)
                    {
                        formatRe = Format(Ranges.RCDUbRanges, rcd.UB);
                        result.Value = formatRe.Value + " " + formatRe.Unit;
                    }
                    else result.Value = "---";
                    results.Results.Add(result);
                }

                // UL
                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCD_UL;
                switch (rcd.ul)
                {
                    case RCD.UL.V_12_5:
                        result.Value = "12.5 V";
                        break;
                    case RCD.UL.V_25:
                        result.Value = "25 V";
                        break;
                    case RCD.UL.V_50:
                        result.Value = "50 V";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                results.Results.Add(result);

                // Display names are attached only after all entries exist, using each
                // Identificator's enum name as the lookup key in a handler created for header.
                MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
                for (int i = 0; i < results.Results.Count; i++)
                {
                    results.Results[i].Name = metersXmlHandler.GetHeaderName(results.Results[i].Identificator.ToString());
                }

                return results;
            }
            return new ResultSet();
        }

        /// <summary>
        /// Picks the first row whose half-open interval [MinValue, MaxValue) contains the value;
        /// ranges needs at least one row because ranges[0] is read unconditionally.
        /// </summary>
        private static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            if (Single.IsInfinity(value) || Single.IsNaN(value))
            {
                // Infinity and NaN produce the text error with unit unknown and multiplicity 0
                // instead of a number.
                return new NumericResultFormat("error", "unknown", 0);
}

            int i;
            Single lowest = ranges[0].MinValue;
            for (i = 0; i < ranges.Length; i++)
            {
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                    break;
            }

            // The en-US culture is adjusted so N formatting uses a dot as decimal separator and no
            // group separator, giving 1234.5 rather than 1,234.5 with N1.
            CultureInfo invCulture = new CultureInfo("en-US");
            invCulture.NumberFormat.NumberDecimalSeparator = ".";
            invCulture.NumberFormat.NumberGroupSeparator = "";

            // No row matched: values below the first row's MinValue report UFL, and all other
            // values are treated as over range.
            if (i == ranges.Length)
            {
                if (value < lowest)
                    return new NumericResultFormat("UFL", "", 1);

                NumericResultRangeFormat lastRange = ranges[ranges.Length - 1];
                // The over-range text is the last row's top divided by its multiplicity, minus
                // half a display step: MaxValue 2000, Multiplicity 1 and Resolution 1 give dec
                // 0.05 and 1999.95, formatted with one decimal and prefixed with >.
                Single dec = (Single)(0.5 / Math.Pow(10, lastRange.Resolution));

                return new NumericResultFormat(">" + ((Single)(lastRange.MaxValue / lastRange.Multiplicity - dec)).ToString("N" + lastRange.Resolution, invCulture), lastRange.Unit, 1);
            }

            // In range, the value is divided by the row's multiplicity and shown with Resolution
            // decimals: 1234 in a row with Multiplicity 1000 and Resolution 2 becomes 1.234 and
            // prints as 1.23.
            value /= ranges[i].Multiplicity;
            return new NumericResultFormat(value.ToString("N" + ranges[i].Resolution, invCulture), ranges[i].Unit, ranges[i].Multiplicity);
        }
    }
}
