/*
 * Turns raw byte frames from an MRU-200 meter into data the program can use. ParseVersionFrame
 * checks an ASCII identification frame and takes the name, software version and board letter from
 * it. ParseDate unpacks a bit-packed 32-bit timestamp. ParseData decodes one stored measurement:
 * it picks a decoder from the low four bits of the first byte, lets that class read the bytes,
 * then turns the fields into a ResultSet of identifier/text pairs. That last step goes through
 * AddResult, AddPoleResults and the FormatText, UpToString and FpToString formatters, and then
 * every entry's Name is looked up from the "header" table by its identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Globalization;

namespace NorveLor.Meters
{
    /// <summary>
    /// Stateless parser with no fields, so one instance can serve any number of frames and calls in
    /// any order.
    /// </summary>
    internal class MRU200Parser
    {
        /// <summary>
        /// Returns null when the frame is too short, carries a C or E board letter at position 11,
        /// or does not start with "MRU200"; otherwise returns the fields cut from fixed character
        /// positions.
        /// </summary>
        public MeterBasicInformation
    ParseVersionFrame(byte[] data)
        {
            // Fourteen bytes are needed because the substrings below read up to index 11, and a
            // shorter frame would make Substring throw.
            if (data.Length < 14) return null;
           
            MeterBasicInformation m = new MeterBasicInformation();
            // Each byte maps to one character, so string positions equal byte offsets in the
            // frame.
            string str = Encoding.ASCII.GetString(data);
            Program_Log.LogError(String.Concat("Search: " + str.ToString() + ": MRU-200"));
            // The board letter is checked before the name prefix, so a frame with C or E at index
            // 11 is rejected even when it starts with "MRU200".
            string model = str.Substring(11, 1);
            if (model == "C" || model == "E")
            {
                return null;
            }
            if (str.Substring(0, 6) != "MRU200") return null;

            // Example: for a frame whose first twelve characters are "MRU200 1.23B", MeterName is
            // "MRU200", SoftwareVersion is "1.23" and BoardVer is "B"; the character at index 6 is
            // not stored.
            m.MeterName = str.Substring(0, 6);
            m.SoftwareVersion = str.Substring(7, 4);
            m.BoardVer = str.Substring(11, 1);

            return m;
        }

        /// <summary>
        /// Decodes a packed value, low bits first: 12 bits year, 4 bits month, 5 bits day, 5 bits
        /// hour, 6 bits minute; a value of 0 gives DateTime(0), that is 0001-01-01 00:00.
        /// </summary>
        public DateTime ParseDate(UInt32 measDate)
        {
            // Starts at year 1, month 1, day 1, midnight, which is why the year, month and day
            // fields below are reduced by one before they are added.
            DateTime dt = new DateTime(0);
            if (measDate > 0)
            {
                // Example: year 2023, month 5, day 17, hour 14, minute 30 gives AddYears(2022) to
                // 2023-01-01, AddMonths(4) to May, AddDays(16) to the 17th, then 14 hours and 30
                // minutes.
                dt = dt.AddYears(Convert.ToInt32(measDate & 0xFFF) - 1);
                measDate = measDate >> 12;
                // A month or day field of 0 becomes -1 and moves the date back one unit instead of
                // throwing; a year field of 0 calls AddYears(-1) on year 1, which throws
                // ArgumentOutOfRangeException.
                dt = dt.AddMonths(Convert.ToInt32(measDate & 0xF) - 1);
                measDate = measDate >> 4;
                dt = dt.AddDays(Convert.ToInt32(measDate & 0x1F) - 1);
                measDate = measDate >> 5;
                // Hour and minute are zero-based, so they are added without the minus one.
                dt = dt.AddHours(Convert.ToInt32(measDate & 0x1F));
                measDate = measDate >> 5;
                dt = dt.AddMinutes(Convert.ToInt32(measDate & 0x3F));
                measDate = measDate >> 6;
            }

            return dt;
        }

        /// <summary>
        /// Returns an empty ResultSet for an all-zero or zero-length record, for the J type, and,
        /// with no results added, for any low nibble that has no case below, such as EMPTY (0x0F).
        /// </summary>
        internal virtual NorveLor.Structures.Base.ResultSet ParseData(byte[] data, string serialName, string softwareVersion, DateTime date_time)
        {

            // A record in which every byte is zero is treated as no measurement; without this scan
            // it would decode as type 0, Re3p_Clamps.
            bool emty = true;
            for (int i = 0; i < data.Length; ++i)
            {
                if (data[i] > 0)
                {
                    emty = false;
                    break;
                }
            }

            // The rest of the method runs only for records that hold at least one non-zero byte.
            if (!emty)
            { 
            // Exactly one of these is set by the switch below, so at most one of the result blocks
            // further down adds anything.
            NorveLor.Meters.MRU.MRU120.RCONT _rcont = null;
            NorveLor.Meters.MRU.MRU120.RESISTIVITY _resistivity = null;
            NorveLor.Meters.MRU.MRU120.Clampsx2 _re120_clampsx2 = null;
            NorveLor.Meters.MRU.MRU120.R_4p _re120_4p = null;
            NorveLor.Meters.MRU.MRU120.R_4p _re120_3p = null;
            NorveLor.Meters.MRU.MRU120.R_3p_Clamps _re120_3p_clamps = null;
                             NorveLor.Meters.MRU.MRU200.IMPACT _re200_impact = null;
            // The measurement kind sits in the low four bits of the first byte, so values 0 to 15
            // are possible and only 0 to 7 have a case.
            int type = data[0] & 0x0F;
            Program_Log.LogError(type.ToString());
            // Both Re3p and Re4p records are read by the same R_4p class and differ only in the
            // mode text later passed to AddPoleResults.
            switch ((Typ)(data[0] & 0x0F))
            {
                case Typ.Re3p_Clamps:
                    _re120_3p_clamps = new NorveLor.Meters.MRU.MRU120.R_3p_Clamps(data);
                    break;
                case Typ.Re3p:
                    _re120_3p = new NorveLor.Meters.MRU.MRU120.R_4p(data);
                    break;
                case Typ.Re4p:
                    _re120_4p = new NorveLor.Meters.MRU.MRU120.R_4p(data);
                    break;
                case Typ.Re_Clamps_Re:
                    _re120_clampsx2 = new NorveLor.Meters.MRU.MRU120.Clampsx2(data);
                    break;
                case Typ.RE3p_Impact:
                    _re200_impact = new NorveLor.Meters.MRU.MRU200.IMPACT(data);
                    break;
                // J records return at once with an empty set, skipping the header-name loop.
                case Typ.J:
                    return new NorveLor.Structures.Base.ResultSet();
                case Typ.RESISTIVITY:
                    _resistivity = new NorveLor.Meters.MRU.MRU120.RESISTIVITY(data);
                    break;
                case Typ.Rcont:
                    _rcont = new NorveLor.Meters.MRU.MRU120.RCONT(data);
                    break;  
            }
            // Filled by exactly one of the blocks below, then renamed from the header table before
            // it is returned.
            NorveLor.Structures.Base.ResultSet resultSet = new NorveLor.Structures.Base.ResultSet();

                // The blocks below reach these tables by index, so the order of the Add calls is
                // fixed: 0 Re3p4pRcont, 1 RHRS, 2 Re3pClamps, 3 DoubleClamps, 4 ReImpact, 5
                // RoMeters, 6 RoFeet, 7 Il, 8 electrode distance in metres, 9 in feet, 10 noise
                // voltage, 11 noise frequency, 12 impact pulse time; inserting or reordering
                // entries changes which table each value is formatted with.
                List <NorveLor.Meters.MRU.MRU200.NumericResultRangeFormat[]> ranges = new List<NorveLor.Meters.MRU.MRU200.NumericResultRangeFormat[]>();
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.Re3p4pRcontRangesSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.RHRSRangesSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.Re3pClampsRangesSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.DoubleClampsRangesSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.ReImpactRangesSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.RoMetersRangesSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.RoFeetRangesSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.IlRangesSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.ElectrodeDistanceMetersSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.ElectrodeDistanceFeetSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.NoiseVoltageSecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.NoiseFrequencySecond);
            ranges.Add(NorveLor.Meters.MRU.MRU200.Ranges.ImpactPulseTimeSecond);

                // The enum member's own name, used as the Value of the first entry each block
                // adds, the one that marks which function the record belongs to.
                string functionName = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();

                // Continuity result: R is scaled with table 0, noise voltage and frequency with
                // tables 10 and 11, and the three Detected flags become "YES" or "NO".
                if (_rcont != null)
                {
                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT, functionName);
                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_R, FormatText(ranges[0], _rcont.R));
                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_UN, FormatText(ranges[10], _rcont.UN));
                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_FN, FormatText(ranges[11], _rcont.FN));
                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_FP, FpToString(_rcont.Fp));
                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_AUTO_ZERO, _rcont.AutoZero == NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO");
                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_NOISE, _rcont.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO");
                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_LIMIT, _rcont.Limit == NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO");
                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_TIME, date_time.ToString());
                }
                    // Resistivity and electrode distance each have their own unit flag: a metre
                    // unit picks table 5 or 8, and any other unit picks the feet table 6 or 9.
                    if (_resistivity != null)
                    {
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RESISTIVITY, functionName);
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RESISTIVITY_RO,
                                _resistivity.ResultUnit == NorveLor.Meters.MRU.MRU120.RESISTIVITY.Unit.m ? FormatText(ranges[5], _resistivity.p) : FormatText(ranges[6], _resistivity.p));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RESISTIVITY_DISTANCE,
                                _resistivity.DistanceUnit == NorveLor.Meters.MRU.MRU120.RESISTIVITY.Unit.m ? FormatText(ranges[8], _resistivity.L) : FormatText(ranges[9], _resistivity.L));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH, FormatText(ranges[1], _resistivity.RH));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS, FormatText(ranges[1], _resistivity.RS));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_UN, FormatText(ranges[10], _resistivity.un));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN, FormatText(ranges[11], _resistivity.fn));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_UP, UpToString(_resistivity.up));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_FP, FpToString(_resistivity.fp));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_DELTA, _resistivity.delta.ToString() + " %");
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE, _resistivity.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO");
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_LIMIT, _resistivity.Limit == NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO");
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME, date_time.ToString());
                    }
                    // Two-clamp earth result, with a fixed mode text of "2xclamps" and no RH, RS
                    // or voltage entries.
                    if (_re120_clampsx2 != null)
                    {   
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE, functionName);
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_DOUBLE_CLAMPS_RE, FormatText(ranges[3], _re120_clampsx2.RE));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_IL, FormatText(ranges[7], _re120_clampsx2.IL));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN, FormatText(ranges[11], _re120_clampsx2.fn));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_FP, FpToString(_re120_clampsx2.fp));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE, _re120_clampsx2.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO");
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_MODE, "2xclamps");
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME, date_time.ToString());
                    }
                    // The 4p and 3p records share one output layout; only the RE_MODE text tells
                    // them apart.
                    if (_re120_4p != null)
                    {
                            AddPoleResults(resultSet, ranges, functionName, _re120_4p, "4p", date_time);
                    }
                    if (_re120_3p != null)
                    {
                            AddPoleResults(resultSet, ranges, functionName, _re120_3p, "3p", date_time);
                    }
                    // Three-pole-with-clamps result; ilosc_nog decides whether the record carries
                    // per-leg values or a single RE with noise data.
                    if (_re120_3p_clamps != null)
                    {
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE, functionName);

                            // With 2 to 4 legs the object's fields are reported as per-leg
                            // resistances; outside that range they keep their plain meaning.
                            int legs = _re120_3p_clamps.ilosc_nog;
                            if (legs >= 2 && legs <= 4)
                            {
                                // R6 is the preferred total; when it is NaN or infinite the
                                // object's CalculationRE is shown instead, so the RE_RE entry does
                                // not become the "error" text.
                                if (!float.IsNaN(_re120_3p_clamps.R6) && !float.IsInfinity(_re120_3p_clamps.R6))
                                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RE, FormatText(ranges[2], _re120_3p_clamps.R6));
                                else
                                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RE, FormatText(ranges[2], _re120_3p_clamps.CalculationRE));

                                // In leg mode the RE, UN, FN and IL fields carry leg resistances 1
                                // to 4, all formatted with table 2.
                                AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_R1, FormatText(ranges[2], _re120_3p_clamps.RE));
                                AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_R2, FormatText(ranges[2], _re120_3p_clamps.UN));
                                // Legs that are not present show "---". Example: ilosc_nog = 3
                                // fills R3 from FN and sets R4 to "---".
                                if (_re120_3p_clamps.ilosc_nog > 2)
                                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_R3, FormatText(ranges[2], _re120_3p_clamps.FN));
                                else
                                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_R3, "---");
                                if (_re120_3p_clamps.ilosc_nog > 3)
                                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_R4, FormatText(ranges[2], _re120_3p_clamps.IL));
                                else
                                    AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_R4, "---");

                                AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH, FormatText(ranges[1], _re120_3p_clamps.RH));
                                AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS, FormatText(ranges[1], _re120_3p_clamps.RS));
                            }
                            else
                            {
                                // Outside leg mode each field is formatted with the table that
                                // matches its own quantity: voltage 10, frequency 11, current 7.
                                AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RE, FormatText(ranges[2], _re120_3p_clamps.RE));
                                AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH, FormatText(ranges[1], _re120_3p_clamps.RH));
                                AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS, FormatText(ranges[1], _re120_3p_clamps.RS));
                                AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_UN, FormatText(ranges[10], _re120_3p_clamps.UN));
                                AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN, FormatText(ranges[11], _re120_3p_clamps.FN));
                                AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_IL, FormatText(ranges[7], _re120_3p_clamps.IL));
                            }

                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_UP, UpToString(_re120_3p_clamps.up));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_FP, FpToString(_re120_3p_clamps.fp));
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_DELTA, _re120_3p_clamps.delta.ToString() + " %");
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE, _re120_3p_clamps.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO");
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_LIMIT, _re120_3p_clamps.Limit == NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO");
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_MODE, "3p+clamps");
                            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME, date_time.ToString());
                    }
                    // Impact results are added with Name set right away, but the header loop below
                    // overwrites every Name, so only Identificator and Value reach the caller.
                    if (_re200_impact != null)
                    {
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_IMPACT", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_IMPACT, Value = functionName });
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_IMPATC_RE", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_IMPATC_RE, Value = FormatText(ranges[4], _re200_impact.RE) });
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_RH", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH, Value = FormatText(ranges[1], _re200_impact.RH) });
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_RS", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS, Value = FormatText(ranges[1], _re200_impact.RS) });
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_UN", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_UN, Value = FormatText(ranges[10], _re200_impact.UN) });
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_FN", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN, Value = FormatText(ranges[11], _re200_impact.FN) });
                            // Maps the pulse-time enum to its pulse label; any other Timp value
                            // gives "---".
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_IMPACT_PULSE_TIME", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_IMPACT_PULSE_TIME, Value = (_re200_impact.Timp == NorveLor.Meters.MRU.MRU200.TIMP.us_4) ? "4 μs / 10 μs" : (_re200_impact.Timp == NorveLor.Meters.MRU.MRU200.TIMP.us_8) ? "8 μs / 20 μs" : (_re200_impact.Timp == NorveLor.Meters.MRU.MRU200.TIMP.us_10) ? "10 μs / 350 μs" : "---" });
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_DELTA", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_DELTA, Value = (_re200_impact).delta.ToString() + " %" });
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_NOISE", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE, Value = (_re200_impact).Noise ==  NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO" });
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_LIMIT", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_LIMIT, Value = (_re200_impact).Limit ==  NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO" });
                            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Name = "RE_TIME", Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME, Value = date_time.ToString() });
                    }

                    // Looks up display names in the "header" table, keyed by each identifier's
                    // enum name.
                    NorveLor.Meters.MetersXmlHandler hx = new NorveLor.Meters.MetersXmlHandler("header");

                    for (int i = 0; i < resultSet.Results.Count; ++i)
                    {

                        // AddResult leaves Name unset, so this loop is what gives those entries a
                        // name; results added after it would stay unnamed.
                        resultSet.Results[i].Name = hx.GetHeaderName(resultSet.Results[i].Identificator.ToString());

                    }

            return resultSet;
        }

        else
        {
            // All-zero or empty record: returned without calling any decoder or the header lookup.
            return new NorveLor.Structures.Base.ResultSet();
        }
    }

        /// <summary>
        /// Adds the twelve results shared by 4p and 3p records; RE uses table 0, RH and RS table 1,
        /// noise voltage and frequency tables 10 and 11, and mode becomes RE_MODE.
        /// </summary>
        private static void AddPoleResults(NorveLor.Structures.Base.ResultSet resultSet, List<NorveLor.Meters.MRU.MRU200.NumericResultRangeFormat[]> ranges, string functionName, NorveLor.Meters.MRU.MRU120.R_4p r, string mode, DateTime date_time)
        {
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE, functionName);
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RE, FormatText(ranges[0], r.RE));
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH, FormatText(ranges[1], r.RH));
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS, FormatText(ranges[1], r.RS));
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_UN, FormatText(ranges[10], r.UN));
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN, FormatText(ranges[11], r.FN));
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_UP, UpToString(r.up));
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_FP, FpToString(r.fp));
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_DELTA, r.delta.ToString() + " %");
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE, r.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO");
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_LIMIT, r.Limit == NorveLor.Meters.MRU.MRU120.Detected.YES ? "YES" : "NO");
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_MODE, mode);
            AddResult(resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME, date_time.ToString());
        }

        /// <summary>
        /// Adds an entry with Identificator and Value only; its Name is filled in later by the
        /// header loop in ParseData.
        /// </summary>
        private static void AddResult(NorveLor.Structures.Base.ResultSet resultSet, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator identificator, string value)
        {
            resultSet.Results.Add(new NorveLor.Structures.Base.Result() { Identificator = identificator, Value = value });
        }

        /// <summary>
        /// Joins the scaled number and its unit with one space; for out-of-range input this gives
        /// texts such as "UFL " with a trailing space or "error unknown".
        /// </summary>
        private static string FormatText(NorveLor.Meters.MRU.MRU200.NumericResultRangeFormat[] ranges, float value)
        {
            NorveLor.Meters.MRU.MRU200.NumericResultFormat nrf = Format(ranges, value);
            return nrf.Value + " " + nrf.Unit;
        }

        /// <summary>
        /// Accepts any value that Convert.ToInt32 can read, such as an enum or an integer; 0 maps
        /// to "25 V" and any other value to "50 V".
        /// </summary>
        private static string UpToString(object up)
        {
            return Convert.ToInt32(up) == 0 ? "25 V" : "50 V";
        }

        /// <summary>
        /// Four known frequency values map to text, and any other value, including undefined enum
        /// numbers, gives "---".
        /// </summary>
        private static string FpToString(NorveLor.Meters.MRU.MRU120.FP fp)
        {
            switch (fp)
            {
                case NorveLor.Meters.MRU.MRU120.FP.F16_2_3:
                    return "16.66 Hz";
                case NorveLor.Meters.MRU.MRU120.FP.F50:
                    return "50 Hz";
                case NorveLor.Meters.MRU.MRU120.FP.F60:
                    return "60 Hz";
                case NorveLor.Meters.MRU.MRU120.FP.F400:
                    return "400 Hz";
                default:
                    return "---";
            }
        }

    /// <summary>
    /// Returns scaled text, unit and multiplier for the first range whose MinValue &lt;= value &lt;
    /// MaxValue, "UFL" below the first range, or a "&gt;" bound above all ranges.
    /// </summary>
    private static NorveLor.Meters.MRU.MRU200.NumericResultFormat Format(NorveLor.Meters.MRU.MRU200.NumericResultRangeFormat[] ranges, float value)
        {
            // NaN and infinity are caught before the search, since neither compares inside any
            // range.
            if (float.IsInfinity(value) || float.IsNaN(value))
                return new NorveLor.Meters.MRU.MRU200.NumericResultFormat("error", "unknown", 0f);

            int i;
            // The underflow test relies on ranges[0] holding the lowest minimum; an empty array
            // would throw IndexOutOfRangeException here.
            float absMinvalue = (float)ranges[0].MinValue;

            // Upper bounds are exclusive, so a value equal to a range's MaxValue falls into the
            // next range, or past all of them when no higher range exists.
            for (i = 0; i < ranges.Length; ++i)
            {
                if ((ranges[i].MinValue <= value) &&
                    (value < ranges[i].MaxValue))
                    break;
            }

            // A fixed culture with "." as decimal point and no group separator keeps the text
            // independent of the PC's locale, so 12345.6 prints without a thousands comma.
            CultureInfo ci = new CultureInfo("en-US");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";

            // The search ran off the end, so the value is below the lowest minimum or at or above
            // every maximum.
            if (i == ranges.Length)
            {
                // NO RANGE
                if (value < absMinvalue)
                    return new NorveLor.Meters.MRU.MRU200.NumericResultFormat("UFL", "", 1F);
                else
                {
                    //uppper
                    NorveLor.Meters.MRU.MRU200.NumericResultRangeFormat rf = ranges[ranges.Length - 1];
                    // Half a unit of the last digit is taken off so the shown bound stays below
                    // the limit; example: MaxValue 2000, Multiplicity 1, Resolution 0 gives 2000 -
                    // 0.5 = 1999.5 before formatting.
                    float addifResolution = 0.5f / ((float)Math.Pow(10, rf.Resolution));
                    return new NorveLor.Meters.MRU.MRU200.NumericResultFormat(">" +
             ((float)(rf.MaxValue / rf.Multiplicity) - addifResolution).ToString("N" + rf.Resolution.ToString(), ci), rf.Unit, 1F);
                }
            }
            else
            {
                // IS
                value = value / ranges[i].Multiplicity;
                // Example: a range with Multiplicity 1000 and Resolution 2 turns 1234 into 1.234,
                // printed as "1.23" with that range's unit.
                return new NorveLor.Meters.MRU.MRU200.NumericResultFormat(value.ToString("N" + ranges[i].Resolution.ToString(), ci), ranges[i].Unit, ranges[i].Multiplicity);
            }
        }

        /// <summary>
        /// Values of the low nibble of a record's first byte; ParseData switches on them.
        /// </summary>
        private enum Typ
        {
            Re3p_Clamps = 0, // 0x00
            Re3p = 1,
            Re4p = 2,
            Re_Clamps_Re = 3,
            RE3p_Impact = 4,
            J = 5,
            RESISTIVITY = 6,
            Rcont = 7,
            /// <summary>
            /// Defined but given no case in ParseData's switch, so such a record comes back with no
            /// results.
            /// </summary>
            EMPTY = 0x0F
        }
    }

}
