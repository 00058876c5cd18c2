/*
 * Turns raw MZC306 meter frames into display results. ParseVersionFrame checks a text reply for
 * the meter name and reads its software version. ParseData sorts binary measurement frames by
 * their first byte into at most three measurement objects. It then passes each one to its section
 * builder, which appends fixed-order rows of identifier and text to one shared ResultSet. Every
 * numeric row goes through Format, which picks a range from a table, scales and rounds the value
 * with a '.' decimal separator and adds the unit; header names are looked up after all rows exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using NorveLor.Meters.MZC.MZC306;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    /// <summary>
    /// Holds no fields, so one instance can be reused for any number of calls; Format is static and
    /// can also be called without an instance.
    /// </summary>
    class MZC306Parser
    {
        /// <summary>
        /// Returns null when the reply is too short or does not start with the meter name;
        /// otherwise only MeterName and SoftwareVersion are filled in.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Fourteen bytes is the minimum accepted reply length; shorter input is rejected
            // before any decoding.
            if (data.Length < 14) return null;

            MeterBasicInformation result = new MeterBasicInformation();

            // The whole buffer is decoded, and the name and version are then read from fixed
            // character positions of the text rather than from byte offsets.
            string s1 = Encoding.UTF8.GetString(data);
            if (s1.Substring(0, 6) != "MZC306") return null;
            result.MeterName = s1.Substring(0, 6);
            // Character 6, between the name and the version, is skipped, so the version is the
            // four characters at positions 7 to 10.
            result.SoftwareVersion = s1.Substring(7, 4);

            return result;
        }
        /// <summary>
        /// Builds one ResultSet from a list of measurement frames. Each frame's first byte picks
        /// its type, and a frame with any other first byte is ignored. If two frames share a type,
        /// the later one in the list replaces the earlier one. An empty list gives an empty
        /// ResultSet.
        /// </summary>
        public NorveLor.Structures.Base.ResultSet ParseData(List<byte[]> data)
        {
            NorveLor.Meters.MZC.MZC306.ZLN_LL zll = null;
            NorveLor.Meters.MZC.MZC306.ZLPE zlpe = null;
            NorveLor.Meters.MZC.MZC306.ZLPE_RCD zlpercd = null;

            for (int i = 0; i < data.Count; i++)
            {
                // The leading byte acts as the frame type tag, and the whole frame, tag included,
                // is passed to the matching constructor.
                switch (data[i][0])
                {
                    case 0x00:
                        zll = new NorveLor.Meters.MZC.MZC306.ZLN_LL(data[i]);
                        break;
                    case 0x01:
                        zlpe = new NorveLor.Meters.MZC.MZC306.ZLPE(data[i]);
                        break;
                    case 0x02:
                        zlpercd = new NorveLor.Meters.MZC.MZC306.ZLPE_RCD(data[i]);
                        break;
                }
            }

            // Sections are appended in a fixed order, line impedance first, then ZLPE, then
            // ZLPE_RCD, whatever order the frames arrived in. Each builder receives and returns
            // the same ResultSet, so rows accumulate.
            NorveLor.Structures.Base.ResultSet resultSet = new NorveLor.Structures.Base.ResultSet();
            if (zll != null)
                resultSet = generate_zll(zll, resultSet);
            if (zlpe != null)
                resultSet = Generate_zlpe(zlpe, resultSet);
            if (zlpercd != null)
                resultSet = Generate_zlpercd(zlpercd, resultSet);

            // The header handler maps each row's identifier text to a display name; it is built
            // once and shared by the whole loop below.
            MetersXmlHandler xml = new MetersXmlHandler("header");

            // Names are filled in here, after every builder has run, so the builders only set
            // Identificator and Value and leave Name to this loop.
            for (int i = 0; i < resultSet.Results.Count; i++)
            {
                resultSet.Results[i].Name = xml.GetHeaderName(resultSet.Results[i].Identificator.ToString());
            }

            return resultSet;
        }

        /// <summary>
        /// Appends eight rows for a line measurement, with either the ZLN_* or the ZLL_*
        /// identifiers depending on dane.Typ. Both branches write the same sequence: a heading row,
        /// impedance, short-circuit current, R, Xl, measured voltage, nominal voltage and the IK
        /// basis flag. Every row is always added, using "---" in place of a value that cannot be
        /// shown, so the row count per section does not vary.
        /// </summary>
        private NorveLor.Structures.Base.ResultSet generate_zll(NorveLor.Meters.MZC.MZC306.ZLN_LL dane, NorveLor.Structures.Base.ResultSet ResultSet)
        {
            NorveLor.Structures.Base.Result res;
            NorveLor.Meters.MZC.MZC306.NumericResultFormat formated;
            // The LN type selects the ZLN identifiers, and any other type falls through to the ZLL
            // identifiers in the else branch.
            if (dane.Typ == NorveLor.Meters.MZC.MZC306.TypPomiaru.LN)
            {
                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLN;
                // The heading row carries the text of ResultIdentificator.function, not a measured
                // value, and the same text appears in every section.
                res.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(res);

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLN_ZLN;
                // Z is formatted without a NaN check, so a NaN or infinite impedance shows as
                // "error unknown", the fallback Format returns.
                formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505ZsRanges, dane.Z);
                res.Value = formated.Value + " " + formated.Unit;
                ResultSet.Results.Add(res);

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLN_IK;
                // A NaN current shows as "---", and so does a current below the first IK range,
                // where Format returns the text "UFL".
                if (!float.IsNaN(dane.IK))
                {
                    formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505IkRanges, dane.IK);
                    if (formated.Value != "UFL")
                    {
                        res.Value = formated.Value + " " + formated.Unit;
                    }
                    else
                    {
                        res.Value = "---";
                    }
                    ResultSet.Results.Add(res);
                }
                else
                {
                    res.Value = "---";
                    ResultSet.Results.Add(res);
                }

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLN_R;
                // A NaN resistance shows "---". An out-of-range resistance keeps Format's own
                // "UFL" or ">max" text, because no UFL check is made here.
                if (!float.IsNaN(dane.R))
                {
                    formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, dane.R);
                    res.Value = formated.Value + " " + formated.Unit;
                    ResultSet.Results.Add(res);
                }
                else
                {
                    res.Value = "---";
                    ResultSet.Results.Add(res);
                }

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLN_XL;
                if (!float.IsNaN(dane.Xl))
                {
                    // The magnitude is formatted and the sign is added back, so -1.5 and 1.5 take
                    // the same range, digits and unit and differ only by the leading "-".
                    if (dane.Xl < 0)
                    {
                        formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, -dane.Xl);
                        res.Value = "-" + formated.Value + " " + formated.Unit;
                        ResultSet.Results.Add(res);
                    }
                    else
                    {
                        formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, dane.Xl);
                        res.Value = formated.Value + " " + formated.Unit;
                        ResultSet.Results.Add(res);
                    }
                }
                else
                {
                    res.Value = "---";
                    ResultSet.Results.Add(res);
                }

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLN_ULN;
                // The measured voltage uses the MZC306VOLTAGE table, while the nominal voltage
                // below uses MPI505VoltageRanges.
                formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MZC306VOLTAGE, dane.U);
                res.Value = formated.Value + " " + formated.Unit;
                ResultSet.Results.Add(res);

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLN_UN;
                // The nominal-voltage row is gated on IK, not on UN: a NaN current gives "---"
                // here as well.
                if (!float.IsNaN(dane.IK))
                {
                    formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505VoltageRanges, dane.UN);
                    // Only the exact text ">750" is replaced by "---". Any other text Format
                    // returns, including other over-range strings, is shown with its unit.
                    if (formated.Value != ">750")
                    {
                        res.Value = formated.Value + " " + formated.Unit;
                    }
                    else
                    {
                        res.Value = "---";
                    }
                    ResultSet.Results.Add(res);
                }
                else
                {
                    res.Value = "---";
                    ResultSet.Results.Add(res);
                }

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLN_IKUN;
                // The flag picks the label naming the voltage the short-circuit current was based
                // on: true gives "IK(U)", false gives "IK(Un)".
                res.Value = (dane.flagU_UN) ? "IK(U)" : "IK(Un)";
                ResultSet.Results.Add(res);

            }
            else
            {
                // This branch mirrors the LN branch step for step, with only the identifiers
                // changed to their ZLL_* forms.
                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLL;
                res.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(res);

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLL_ZLL;
                formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505ZsRanges, dane.Z);
                res.Value = formated.Value + " " + formated.Unit;
                ResultSet.Results.Add(res);

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLL_IK;
                if (!float.IsNaN(dane.IK))
                {
                    formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505IkRanges, dane.IK);
                    if (formated.Value != "UFL")
                    {
                        res.Value = formated.Value + " " + formated.Unit;
                    }
                    else
                    {
                        res.Value = "---";
                    }
                    ResultSet.Results.Add(res);
                }
                else
                {
                    res.Value = "---";
                    ResultSet.Results.Add(res);
                }

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLL_R;
                if (!float.IsNaN(dane.R))
                {
                    formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, dane.R);
                    res.Value = formated.Value + " " + formated.Unit;
                    ResultSet.Results.Add(res);
                }
                else
                {
                    res.Value = "---";
                    ResultSet.Results.Add(res);
                }

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLL_XL;
                if (!float.IsNaN(dane.Xl))
                {
                    if (dane.Xl < 0)
                    {
                        formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, -dane.Xl);
                        res.Value = "-" + formated.Value + " " + formated.Unit;
                        ResultSet.Results.Add(res);
                    }
                    else
                    {
                        formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, dane.Xl);
                        res.Value = formated.Value + " " + formated.Unit;
                        ResultSet.Results.Add(res);
                    }
                }
                else
                {
                    res.Value = "---";
                    ResultSet.Results.Add(res);
                }

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLL_ULL;
                formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MZC306VOLTAGE, dane.U);
                res.Value = formated.Value + " " + formated.Unit;
                ResultSet.Results.Add(res);

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLL_UN;
                if (!float.IsNaN(dane.IK))
                {
                    formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505VoltageRanges, dane.UN);
                    if (formated.Value != ">750")
                    {
                        res.Value = formated.Value + " " + formated.Unit;
                    }
                    else
                    {
                        res.Value = "---";
                    }
                    ResultSet.Results.Add(res);
                }
                else
                {
                    res.Value = "---";
                    ResultSet.Results.Add(res);
                }

                res = new NorveLor.Structures.Base.Result();
                res.Identificator = ResultIdentificator.ZLL_IKUN;
                res.Value = (dane.flagU_UN) ? "IK(U)" : "IK(Un)";
                ResultSet.Results.Add(res);
            }
            return ResultSet;
        }

        /// <summary>
        /// Appends eight rows for a ZLPE measurement, in the same order and with the same "---"
        /// rules as the line builder. It differs in reading Zl_PE for the impedance and UL_PE for
        /// the measured voltage.
        /// </summary>
        private NorveLor.Structures.Base.ResultSet Generate_zlpe(NorveLor.Meters.MZC.MZC306.ZLPE dane, NorveLor.Structures.Base.ResultSet ResultSet)
        {
            NorveLor.Structures.Base.Result res;
            NorveLor.Meters.MZC.MZC306.NumericResultFormat formated;

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPE;
            res.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(res);

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPE_ZLPE;
            // As in the line builder, the impedance is not checked for NaN and relies on Format's
            // "error" fallback.
            formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505ZsRanges, dane.Zl_PE);
            res.Value = formated.Value + " " + formated.Unit;
            ResultSet.Results.Add(res);

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPE_IK;
            if (!float.IsNaN(dane.IK))
            {
                formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505IkRanges, dane.IK);
                if (formated.Value != "UFL")
                {
                    res.Value = formated.Value + " " + formated.Unit;
                }
                else
                {
                    res.Value = "---";
                }
                ResultSet.Results.Add(res);
            }
            else
            {
                res.Value = "---";
                ResultSet.Results.Add(res);
            }

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPE_R;
            if (!float.IsNaN(dane.R))
            {
                formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, dane.R);
                res.Value = formated.Value + " " + formated.Unit;
                ResultSet.Results.Add(res);
            }
            else
            {
                res.Value = "---";
                ResultSet.Results.Add(res);
            }

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPE_XL;
            if (!float.IsNaN(dane.Xl))
            {
                if (dane.Xl < 0)
                {
                    formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, -dane.Xl);
                    res.Value = "-" + formated.Value + " " + formated.Unit;
                    ResultSet.Results.Add(res);
                }
                else
                {
                    formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, dane.Xl);
                    res.Value = formated.Value + " " + formated.Unit;
                    ResultSet.Results.Add(res);
                }
            }
            else
            {
                res.Value = "---";
                ResultSet.Results.Add(res);
            }

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPE_ULPE;
            // The measured L-PE voltage is formatted without a NaN check, so NaN shows as "error
            // unknown".
            formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MZC306VOLTAGE, dane.UL_PE);
            res.Value = formated.Value + " " + formated.Unit;
            ResultSet.Results.Add(res);

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPE_UN;
            // As in the other sections, IK being NaN, not UN, decides whether the nominal voltage
            // is shown.
            if (!float.IsNaN(dane.IK))
            {
                formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505VoltageRanges, dane.UN);
                if (formated.Value != ">750")
                {
                    res.Value = formated.Value + " " + formated.Unit;
                }
                else
                {
                    res.Value = "---";
                }
                ResultSet.Results.Add(res);
            }
            else
            {
                res.Value = "---";
                ResultSet.Results.Add(res);
            }

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPE_IKUN;
            res.Value = (dane.flagU_UN) ? "IK(U)" : "IK(Un)";
            ResultSet.Results.Add(res);

            return ResultSet;
        }

        /// <summary>
        /// Appends nine rows for a ZLPE_RCD measurement. These are the same eight as the ZLPE
        /// section under ZLPERCD_* identifiers, plus a noise row placed just before the IK basis
        /// flag.
        /// </summary>
        private NorveLor.Structures.Base.ResultSet Generate_zlpercd(NorveLor.Meters.MZC.MZC306.ZLPE_RCD dane, NorveLor.Structures.Base.ResultSet ResultSet)
        {
            NorveLor.Structures.Base.Result res;
            NorveLor.Meters.MZC.MZC306.NumericResultFormat formated;

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPERCD;
            res.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(res);

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPERCD_ZLPE;
            formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505ZsRanges, dane.Zl_PE);
            res.Value = formated.Value + " " + formated.Unit;
            ResultSet.Results.Add(res);

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPERCD_IK;
            if (!float.IsNaN(dane.IK))
            {
                formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505IkRanges, dane.IK);
                if (formated.Value != "UFL")
                {
                    res.Value = formated.Value + " " + formated.Unit;
                }
                else
                {
                    res.Value = "---";
                }
                ResultSet.Results.Add(res);
            }
            else
            {
                res.Value = "---";
                ResultSet.Results.Add(res);
            }

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPERCD_R;
            if (!float.IsNaN(dane.R))
            {
                formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, dane.R);
                res.Value = formated.Value + " " + formated.Unit;
                ResultSet.Results.Add(res);
            }
            else
            {
                res.Value = "---";
                ResultSet.Results.Add(res);
            }

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPERCD_XL;
            if (!float.IsNaN(dane.Xl))
            {
                if (dane.Xl < 0)
                {
                    formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, -dane.Xl);
                    res.Value = "-" + formated.Value + " " + formated.Unit;
                    ResultSet.Results.Add(res);
                }
                else
                {
                    formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505RsXsRanges, dane.Xl);
                    res.Value = formated.Value + " " + formated.Unit;
                    ResultSet.Results.Add(res);
                }
            }
            else
            {
                res.Value = "---";
                ResultSet.Results.Add(res);
            }

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPERCD_ULPE;
            formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MZC306VOLTAGE, dane.UL_PE);
            res.Value = formated.Value + " " + formated.Unit;
            ResultSet.Results.Add(res);

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPERCD_UN;
            if (!float.IsNaN(dane.IK))
            {
                formated = Format(NorveLor.Meters.MZC.MZC306.Ranges.MPI505VoltageRanges, dane.UN);
                if (formated.Value != ">750")
                {
                    res.Value = formated.Value + " " + formated.Unit;
                }
                else
                {
                    res.Value = "---";
                }
                ResultSet.Results.Add(res);
            }
            else
            {
                res.Value = "---";
                ResultSet.Results.Add(res);
            }

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPERCD_NOISE;
            // The noise field is cast to int and compared with 0: zero maps to "YES" and any other
            // value maps to "NO".
            if ((int)dane.szum == 0)
            {
                res.Value = "YES";
            }
            else
            {
                res.Value = "NO";
            }
            ResultSet.Results.Add(res);

            res = new NorveLor.Structures.Base.Result();
            res.Identificator = ResultIdentificator.ZLPERCD_IKUN;
            res.Value = (dane.flagU_UN) ? "IK(U)" : "IK(Un)";
            ResultSet.Results.Add(res);

            return ResultSet;
        }

        /// <summary>
        /// Formats one value against an ordered table of ranges and returns its text, unit and
        /// multiplicity. The table must have at least one entry, since its first and last entries
        /// are read. The value is matched to the first range with MinValue &lt;= value &lt;
        /// MaxValue, divided by that range's Multiplicity and rounded to its Resolution digits. NaN
        /// or infinity gives ("error", "unknown", 0).
        /// </summary>
        public static NorveLor.Meters.MZC.MZC306.NumericResultFormat Format(NorveLor.Meters.MZC.MZC306.NumericResultRangeFormat[] ranges, float value)
        {
            if (float.IsInfinity(value) || float.IsNaN(value)) return new NorveLor.Meters.MZC.MZC306.NumericResultFormat("error", "unknown", 0);

            //znajdź właściwy zakres
            int i;
            // Only the first range's minimum serves as the underflow limit, so the table is
            // expected to start with its lowest range.
            float ufl = ranges[0].MinValue;
            // The loop stops at the first match; if no range matches, i ends equal to
            // ranges.Length, which the check below tests.
            for (i = 0; i < ranges.Length; i++)
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                    break;
            //znaleziono właściwy zakres

            var ci = new CultureInfo("en-US");
            // The separators are set explicitly so the "N" format always gives text such as
            // "1234.5", with no thousands separators and a '.' decimal point.
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";

            if (i == ranges.Length)
            { //UFL lub >MAX bo nie znaleziono zakresu
                // Values below the first range give "UFL" with an empty unit, which callers
                // compare against to show "---". Any other unmatched value, including one in a gap
                // between ranges, is reported as over-range.
                if (value < ufl)
                {
                    return new NorveLor.Meters.MZC.MZC306.NumericResultFormat("UFL", "", 1);
                }
                else
                {
                    NorveLor.Meters.MZC.MZC306.NumericResultRangeFormat lastRangeMax = ranges[ranges.Length - 1];
                    // Half of the last displayed digit: Resolution 2 gives 0.5 / 100 = 0.005.
                    float halfDigit = 0.5f / (float)Math.Pow(10, lastRangeMax.Resolution);
                    // The over-range text is ">" followed by the last range's limit in display
                    // units, less half a digit, rounded to that range's resolution. For example, a
                    // last range with MaxValue 2000, Multiplicity 1 and Resolution 2 formats about
                    // 1999.995, prefixed with ">".
                    return new NorveLor.Meters.MZC.MZC306.NumericResultFormat(">" + (lastRangeMax.MaxValue / lastRangeMax.Multiplicity - halfDigit).ToString("N" + lastRangeMax.Resolution, ci), lastRangeMax.Unit, 1);
                }
            }

            // Scaling to display units: 1234.5 in a range with Multiplicity 1000 becomes 1.2345.
            value = value / ranges[i].Multiplicity; //dzielimy przez mnożnik
            // Rounds to the range's Resolution, so 1.2345 with Resolution 2 gives "1.23"; the
            // range's unit and multiplicity are returned alongside the text.
            return new NorveLor.Meters.MZC.MZC306.NumericResultFormat(value.ToString("N" + ranges[i].Resolution, ci), ranges[i].Unit, ranges[i].Multiplicity);
        }
    }
}
