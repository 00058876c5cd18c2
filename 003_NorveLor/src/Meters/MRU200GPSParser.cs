/*
 * Turns raw frames from an MRU-200GPS meter into display data. ParseVersionFrame checks an ASCII
 * identification frame and takes out the name, the software version and the board letter.
 * ParseDate unpacks a packed 32-bit timestamp. ParseData decodes one stored measurement record:
 * the low four bits of its first byte pick a record class, that class reads the bytes, and each
 * field is turned into an identified text Result, mostly through the shared Format helper and a
 * table from Ranges. The class keeps no state between calls, so ParseData's caller passes in the
 * software version string and the timestamp it needs.
 */
using System;
using System.Globalization;
using NorveLor.Meters.MRU;
using NorveLor.Meters.MRU.MRU200GPS;
using NorveLor.Structures.Base;

namespace NorveLor.Meters
{
    /// <summary>
    /// Has no fields; every method works only on its arguments, so one instance can serve any
    /// number of frames.
    /// </summary>
    class MRU200GPSParser
    {
        /// <summary>
        /// Returns null for a frame shorter than 14 bytes, for board letters A, B or D, or when the
        /// first six characters are not MRU200; otherwise returns a filled MeterBasicInformation.
        /// Layout read: characters 0-5 name, character 6 skipped, characters 7-10 software version,
        /// character 11 board letter. For example, a frame starting with MRU200, then any
        /// character, then 2.04 and then E gives name MRU200, version 2.04 and board E.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Fourteen bytes keep the Substring calls below in range, because ASCII decoding
            // yields one character per byte; a null array throws a NullReferenceException here.
            if (data.Length < 14)
                return null;
            else
            {
                // Created before the checks; on a rejected frame it is dropped and null is
                // returned.
                MeterBasicInformation meterBasicInformation = new MeterBasicInformation();
                // Bytes above 0x7F decode as '?', so each byte still maps to exactly one character
                // and string offsets match byte positions.
                string Received = System.Text.Encoding.ASCII.GetString(data);
                // Logs the whole decoded frame before any check, so rejected frames are logged as
                // well.
                Program_Log.LogError("Search: " + Received.ToString() + ": MRU-200GPS");
                // The board letter is tested before the name, so frames from boards A, B and D are
                // turned away even when they carry the MRU200 name.
                string BoardVersion = Received.Substring(11, 1);
                if ((BoardVersion == "A") || (BoardVersion == "B") || (BoardVersion == "D"))
                {
                    return null;
                }
                // An exact, case-sensitive match on the first six characters; anything else
                // returns null.
                if (Received.Substring(0, 6) != "MRU200")
                    return null;
                else
                {
                    meterBasicInformation.MeterName = Received.Substring(0, 6);
                    // The four characters 7-10 are stored as text, the same form ParseData
                    // compares against 2.04 for impact records.
                    meterBasicInformation.SoftwareVersion = Received.Substring(7, 4);
                    meterBasicInformation.BoardVer = Received.Substring(11, 1);
                }
                // Reached only after both checks pass, so a non-null result always has MeterName
                // MRU200 and a board letter other than A, B or D.
                return meterBasicInformation;
            }
        }

        /// <summary>
        /// Record kinds held in the low nibble of a record's first byte. ParseData has cases for
        /// values 0 to 7; EMPTY (0x0F) and the unlisted values 8 to 14 match none of them and yield
        /// a ResultSet with no results.
        /// </summary>
        enum Typ
        {
            Re3p_Clamps = 0x00,
            Re3p = 0x01,
            Re4p = 0x02,
            Re_Clamps_Re = 0x03,
            RE3p_Impact = 0x04,
            J = 0x05,
            RESISTIVITY = 0x06,
            Rcont = 0x07,
            EMPTY = 0x0F
        }

        /// <summary>
        /// Unpacks fields from the low bit upward: 12 bits year, 4 bits month, 5 bits day, 5 bits
        /// hour and 6 bits minute, 32 bits in all. A zero input returns new DateTime(0), which is
        /// DateTime.MinValue. Each field is added to that base; one is subtracted from year, month
        /// and day because the base already stands at year 1, month 1, day 1.
        /// </summary>
        public DateTime ParseDate(uint measDate)
        {
            DateTime time = new DateTime(0);
            if (measDate > 0)
            {
                // A year field of 0 makes AddYears(-1) on year 1, which throws
                // ArgumentOutOfRangeException; a field of 1 adds nothing.
                time = time.AddYears(Convert.ToInt32(measDate & 0xFFF) - 1);
                // Each shift drops the field just read, so the next field sits in the low bits.
                measDate >>= 12;
                // A month field of 1 adds nothing and leaves January; 0 steps back one month into
                // December of the previous year, or throws if the year is 1; values 13 to 15 roll
                // forward into the next year.
                time = time.AddMonths(Convert.ToInt32(measDate & 0xF) - 1);
                measDate >>= 4;
                // Days are added as a span, so a day field past the month's end, such as 31 with a
                // month field of 4, spills into the next month rather than failing; a day field of
                // 0 gives the last day of the previous month.
                time = time.AddDays(Convert.ToDouble(measDate & 0x1F) - 1);
                measDate >>= 5;
                // Hours and minutes have no offset: a field of 0 means hour 0. The 5-bit hour
                // field can reach 31 and the 6-bit minute field 63; values past 23 or 59 carry
                // into the next day or hour.
                time = time.AddHours(Convert.ToDouble(measDate & 0x1F));
                measDate >>= 5;
                time = time.AddMinutes(Convert.ToDouble(measDate & 0x3F));
                measDate >>= 6;
            }
            return time;
        }

        /// <summary>
        /// Returns an empty ResultSet for a record of only zero bytes, for kind J and for kinds
        /// with no case. Otherwise exactly one record object is built, and its block below adds
        /// results in a fixed order. softwareVersion only matters for impact records, and date_time
        /// is printed as the last result of each block.
        /// </summary>
        public ResultSet ParseData(byte[] data, string serialName, string softwareVersion, DateTime date_time)
        {
            // Looks for the first non-zero byte. Without this check, an erased record would be
            // decoded as kind 0 (Re3p_Clamps), because the low nibble of its first byte is zero.
            bool empty = true;
            for (int i = 0; i < data.Length; ++i)
            {
                if (data[i] > 0)
                {
                    empty = false;
                    break;
                }
            }
            // Returns an empty ResultSet rather than null. The zero test runs before data[0] is
            // read, so a zero-length array never reaches the indexing below.
            if (empty)
                return new ResultSet();

            // All start null; the switch sets at most one, and the null checks below pick the
            // single block that runs. Re3p and Re4p records are both read by the R4p class and
            // differ only in the variable used, so in the output only the mode text tells them
            // apart.
            MRU.MRU200GPS.RCONT rcont = null;
            MRU.MRU200GPS.RESISTIVITY resistivity = null;
            MRU.MRU200GPS.Clampsx2 rclampsre = null;
            MRU.MRU200GPS.R4p re4p = null;
            MRU.MRU200GPS.R4p re3p = null;
            MRU.MRU200GPS.R3p_Clamps re3pclamps = null;
            MRU.MRU200GPS.IMPACT reimpact = null;

            // Only the low four bits choose the kind; the high bits of byte 0 play no part in this
            // choice.
            Typ typ = (Typ)(data[0] & 0x0F);
            switch (typ)
            {
                case Typ.Re3p_Clamps:
                    // Each record class receives the whole array, including byte 0 with the kind
                    // nibble.
                    re3pclamps = new MRU.MRU200GPS.R3p_Clamps(data);
                    break;
                case Typ.Re3p:
                    re3p = new MRU.MRU200GPS.R4p(data);
                    break;
                case Typ.Re4p:
                    re4p = new MRU.MRU200GPS.R4p(data);
                    break;
                case Typ.Re_Clamps_Re:
                    rclampsre = new MRU.MRU200GPS.Clampsx2(data);
                    break;
                case Typ.RE3p_Impact:
                    reimpact = new MRU.MRU200GPS.IMPACT(data);
                    break;
                // Kind J gives no results at all and also skips the header-name pass at the end.
                case Typ.J:
                    return new ResultSet();
                case Typ.RESISTIVITY:
                    resistivity = new MRU.MRU200GPS.RESISTIVITY(data);
                    break;
                case Typ.Rcont:
                    rcont = new MRU.MRU200GPS.RCONT(data);
                    break;
            }

            // One ResultSet collects every Result; each Result is filled field by field and added,
            // then the variable is reused for the next one.
            ResultSet resultSet = new ResultSet();
            // Continuity block: twelve results, from the function marker through resistance, the
            // UN and FN values, frequency, three flags and the coordinates, to the time.
            if (rcont != null)
            {
                Result result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCONT;
                // The first result of each block carries the identifier for the measurement kind
                // and, as its value, the text of the ResultIdentificator member function; every
                // block below opens the same way.
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCONT_R;
                // Format picks the matching range in the table and returns the number text and the
                // unit, joined here by one space; an infinite or NaN R comes back as "error
                // unknown".
                NumericResultFormat resultR = Format(Ranges.Re3p4pRcontRanges, rcont.R);
                result.Value = resultR.Value + " " + resultR.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCONT_UN;
                // UN and FN use the shared noise voltage and noise frequency tables, the same ones
                // the Re blocks use for their UN and FN values.
                NumericResultFormat resultUN = Format(Ranges.NoiseVoltage, rcont.UN);
                result.Value = resultUN.Value + " " + resultUN.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCONT_FN;
                NumericResultFormat resultFN = Format(Ranges.NoiseFrequency, rcont.FN);
                result.Value = resultFN.Value + " " + resultFN.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCONT_FP;
                // Maps the frequency enum to fixed text; any value other than the four listed
                // shows as ---. Every block with an fp value repeats the same mapping.
                switch (rcont.Fp)
                {
                    case MRU.MRU200GPS.FP.F16_2_3:
                        result.Value = "16.66 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F50:
                        result.Value = "50 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F60:
                        result.Value = "60 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F400:
                        result.Value = "400 Hz";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                resultSet.Results.Add(result);

                result = new Result(); 
                result.Identificator = MemoryStructure.ResultIdentificator.RCONT_AUTO_ZERO;
                // Flags print YES only for Detected.YES; any other value prints NO.
                result.Value = rcont.AutoZero == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCONT_NOISE;
                result.Value = rcont.Noise == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RCONT_LIMIT;
                result.Value = rcont.Limit == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_SZGEO;
                // NaN marks a missing coordinate and prints ---. A number goes through the current
                // culture's ToString, so its decimal separator may be a comma, unlike in the
                // combined pair below.
                if (!float.IsNaN(rcont.SZGEO))
                    result.Value = rcont.SZGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_DLGEO;
                if (!float.IsNaN(rcont.DLGEO))
                    result.Value = rcont.DLGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.COORDINATES_DDD;
                // Needs both values. The pair is built as first value, comma and space, second
                // value, with each number's comma separator replaced by a dot so that the only
                // comma left separates the two. For example, 52,1 and 21,5 under a comma-decimal
                // culture become 52.1, 21.5.
                if (!float.IsNaN(rcont.DLGEO) && !float.IsNaN(rcont.SZGEO))
                    result.Value = rcont.SZGEO.ToString().Replace(",",".") + ", " + rcont.DLGEO.ToString().Replace(",", ".");
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result(); 
                result.Identificator = MemoryStructure.ResultIdentificator.RCONT_TIME;
                // Printed in the current culture's default DateTime format; this is the same
                // timestamp for every block.
                result.Value = date_time.ToString();
                resultSet.Results.Add(result);
            }
            // Resistivity block: sixteen results, from the function marker through the resistivity
            // and distance values, RH, RS, UN, FN, up, fp, delta and the flags, to the coordinates
            // and the time.
            if (resistivity != null)
            {
                Result result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RESISTIVITY;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultSet.Results.Add(result);


                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RESISTIVITY_RO;
                NumericResultFormat resultRo;
                // The record's unit flag picks the metre or the foot range table; any value other
                // than Unit.m is treated as feet.
                if (resistivity.ResultUnit == MRU.MRU200GPS.RESISTIVITY.Unit.m)
                    resultRo = Format(Ranges.RoMetersRanges, resistivity.p);
                else
                    resultRo = Format(Ranges.RoFeetRanges, resistivity.p);
                result.Value = resultRo.Value + " " + resultRo.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RESISTIVITY_DISTANCE;
                NumericResultFormat resultL;
                // Distance has its own unit flag, separate from the resistivity unit, so the two
                // results can show different units.
                if (resistivity.DistanceUnit == MRU.MRU200GPS.RESISTIVITY.Unit.m)
                    resultL = Format(Ranges.ElectrodeDistanceMeters, resistivity.L);
                else
                    resultL = Format(Ranges.ElectrodeDistanceFeet, resistivity.L);
                result.Value = resultL.Value + " " + resultL.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RH;
                // RH and RS share one table here and in every block that has them.
                NumericResultFormat resultRH = Format(Ranges.RHRSRanges, resistivity.RH);
                result.Value = resultRH.Value + " " + resultRH.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RS;
                NumericResultFormat resultRS = Format(Ranges.RHRSRanges, resistivity.RS);
                result.Value = resultRS.Value + " " + resultRS.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_UN;
                NumericResultFormat resultUN = Format(Ranges.NoiseVoltage, resistivity.un);
                result.Value = resultUN.Value + " " + resultUN.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_FN;
                NumericResultFormat resultFN = Format(Ranges.NoiseFrequency, resistivity.fn);
                result.Value = resultFN.Value + " " + resultFN.Unit;
                resultSet.Results.Add(result);

                result = new Result(); 
                result.Identificator = MemoryStructure.ResultIdentificator.RE_UP;
                // Only Up._25V prints 25 V; every other value prints 50 V.
                result.Value = (resistivity.up == MRU.MRU200GPS.Up._25V)?"25 V":"50 V";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_FP;
                switch (resistivity.fp)
                {
                    case MRU.MRU200GPS.FP.F16_2_3:
                        result.Value = "16.66 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F50:
                        result.Value = "50 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F60:
                        result.Value = "60 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F400:
                        result.Value = "400 Hz";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                resultSet.Results.Add(result);

                result = new Result(); 
                result.Identificator = MemoryStructure.ResultIdentificator.RE_DELTA;
                // delta is printed with its own ToString and a percent sign, not through Format,
                // so no range, rounding or fixed culture applies to it.
                result.Value = resistivity.delta.ToString() + " %";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                result.Value = resistivity.Noise == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMIT;
                result.Value = resistivity.Limit == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_SZGEO;
                if (!float.IsNaN(resistivity.SZGEO))
                    result.Value = resistivity.SZGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_DLGEO;
                if (!float.IsNaN(resistivity.DLGEO))
                    result.Value = resistivity.DLGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.COORDINATES_DDD;
                if (!float.IsNaN(resistivity.DLGEO) && !float.IsNaN(resistivity.SZGEO))
                    result.Value = resistivity.SZGEO.ToString().Replace(",", ".") + ", " + resistivity.DLGEO.ToString().Replace(",", ".");
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result(); 
                result.Identificator = MemoryStructure.ResultIdentificator.RE_TIME;
                result.Value = date_time.ToString();
                resultSet.Results.Add(result);
            }
            // Two-clamp block: eleven results. It has no RH, RS, UN, up, delta or limit results,
            // adds IL and ends its mode with 2xclamps.
            if (rclampsre != null)
            {
                Result result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RE;
                // RE uses the clamp table Re3pClampsRanges here, unlike the 3p and 4p blocks,
                // which use Re3p4pRcontRanges.
                NumericResultFormat resultRE = Format(Ranges.Re3pClampsRanges, rclampsre.RE);
                result.Value = resultRE.Value + " " + resultRE.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_IL;
                // IL uses IlRanges, the same table as IL in the 3p+clamps else layout.
                NumericResultFormat resultIL = Format(Ranges.IlRanges, rclampsre.IL);
                result.Value = resultIL.Value + " " + resultIL.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_FN;
                NumericResultFormat resultFN = Format(Ranges.NoiseFrequency, rclampsre.fn);
                result.Value = resultFN.Value + " " + resultFN.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_FP;
                switch (rclampsre.fp)
                {
                    case MRU.MRU200GPS.FP.F16_2_3:
                        result.Value = "16.66 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F50:
                        result.Value = "50 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F60:
                        result.Value = "60 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F400:
                        result.Value = "400 Hz";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                result.Value = rclampsre.Noise == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_MODE;
                // Fixed mode text, since this record kind has only the one mode.
                result.Value = "2xclamps";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_SZGEO;
                if (!float.IsNaN(rclampsre.SZGEO))
                    result.Value = rclampsre.SZGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_DLGEO;
                if (!float.IsNaN(rclampsre.DLGEO))
                    result.Value = rclampsre.DLGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.COORDINATES_DDD;
                if (!float.IsNaN(rclampsre.DLGEO) && !float.IsNaN(rclampsre.SZGEO))
                    result.Value = rclampsre.SZGEO.ToString().Replace(",", ".") + ", " + rclampsre.DLGEO.ToString().Replace(",", ".");
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result(); 
                result.Identificator = MemoryStructure.ResultIdentificator.RE_TIME;
                result.Value = date_time.ToString();
                resultSet.Results.Add(result);
            }
            // Four-pole block: the same sixteen results in the same order as the three-pole block
            // below.
            if (re4p != null)
            {
                Result result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RE;
                NumericResultFormat resultRE = Format(Ranges.Re3p4pRcontRanges, re4p.RE);
                result.Value = resultRE.Value + " " + resultRE.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RH;
                NumericResultFormat resultRH = Format(Ranges.RHRSRanges, re4p.RH);
                result.Value = resultRH.Value + " " + resultRH.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RS;
                NumericResultFormat resultRS = Format(Ranges.RHRSRanges, re4p.RS);
                result.Value = resultRS.Value + " " + resultRS.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_UN;
                NumericResultFormat resultUN = Format(Ranges.NoiseVoltage, re4p.UN);
                result.Value = resultUN.Value + " " + resultUN.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_FN;
                NumericResultFormat resultFN = Format(Ranges.NoiseFrequency, re4p.FN);
                result.Value = resultFN.Value + " " + resultFN.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_UP;
                result.Value = (re4p.up == MRU.MRU200GPS.Up._25V) ? "25 V" : "50 V";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_FP;
                switch (re4p.fp)
                {
                    case MRU.MRU200GPS.FP.F16_2_3:
                        result.Value = "16.66 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F50:
                        result.Value = "50 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F60:
                        result.Value = "60 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F400:
                        result.Value = "400 Hz";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_DELTA;
                result.Value = re4p.delta.ToString() + " %";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                result.Value = re4p.Noise == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMIT;
                result.Value = re4p.Limit == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_MODE;
                // This mode text is the only output that tells the 4p block from the 3p block.
                result.Value = "4p";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_SZGEO;
                if (!float.IsNaN(re4p.SZGEO))
                    result.Value = re4p.SZGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_DLGEO;
                if (!float.IsNaN(re4p.DLGEO))
                    result.Value = re4p.DLGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.COORDINATES_DDD;
                if (!float.IsNaN(re4p.DLGEO) && !float.IsNaN(re4p.SZGEO))
                    result.Value = re4p.SZGEO.ToString().Replace(",", ".") + ", " + re4p.DLGEO.ToString().Replace(",", ".");
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result(); 
                result.Identificator = MemoryStructure.ResultIdentificator.RE_TIME;
                result.Value = date_time.ToString();
                resultSet.Results.Add(result);
            }
            // Three-pole block. The record was read by R4p, so it has the same fields as 4p, and
            // only the mode text 3p marks it.
            if (re3p != null)
            {
                Result result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RE;
                NumericResultFormat resultRE = Format(Ranges.Re3p4pRcontRanges, re3p.RE);
                result.Value = resultRE.Value + " " + resultRE.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RH;
                NumericResultFormat resultRH = Format(Ranges.RHRSRanges, re3p.RH);
                result.Value = resultRH.Value + " " + resultRH.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RS;
                NumericResultFormat resultRS = Format(Ranges.RHRSRanges, re3p.RS);
                result.Value = resultRS.Value + " " + resultRS.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_UN;
                NumericResultFormat resultUN = Format(Ranges.NoiseVoltage, re3p.UN);
                result.Value = resultUN.Value + " " + resultUN.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_FN;
                NumericResultFormat resultFN = Format(Ranges.NoiseFrequency, re3p.FN);
                result.Value = resultFN.Value + " " + resultFN.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_UP;
                result.Value = (re3p.up == MRU.MRU200GPS.Up._25V) ? "25 V" : "50 V";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_FP;
                switch (re3p.fp)
                {
                    case MRU.MRU200GPS.FP.F16_2_3:
                        result.Value = "16.66 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F50:
                        result.Value = "50 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F60:
                        result.Value = "60 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F400:
                        result.Value = "400 Hz";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_DELTA;
                result.Value = re3p.delta.ToString() + " %";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                result.Value = re3p.Noise == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMIT;
                result.Value = re3p.Limit == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_MODE;
                result.Value = "3p";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_SZGEO;
                if (!float.IsNaN(re3p.SZGEO))
                    result.Value = re3p.SZGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_DLGEO;
                if (!float.IsNaN(re3p.DLGEO))
                    result.Value = re3p.DLGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.COORDINATES_DDD;
                if (!float.IsNaN(re3p.DLGEO) && !float.IsNaN(re3p.SZGEO))
                    result.Value = re3p.SZGEO.ToString().Replace(",", ".") + ", " + re3p.DLGEO.ToString().Replace(",", ".");
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result(); 
                result.Identificator = MemoryStructure.ResultIdentificator.RE_TIME;
                result.Value = date_time.ToString();
                resultSet.Results.Add(result);
            }
            // Block for 3p+clamps records. ilosc_nog chooses between two layouts of the record's
            // fields; after either layout, a shared tail adds up, fp, delta, the flags, the mode,
            // the coordinates and the time.
            if (re3pclamps != null)
            {
                Result result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultSet.Results.Add(result);
                // Copied once to a local for the range test; the later tests read the field again.
                int ilosc_nog = re3pclamps.ilosc_nog;

                // A value of 2, 3 or 4 writes RE_RE, then RE_R1 to RE_R4, then RH and RS. Any
                // other count, including 0 and 1, uses the else layout with its UN, FN and IL
                // results.
                if ((ilosc_nog == 2 || ilosc_nog == 3 || ilosc_nog == 4))
                {
                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_RE;
                    // R6 is used for RE_RE when it is a finite number; a NaN or infinite R6 falls
                    // back to CalculationRE. Both branches add the result, so RE_RE is always
                    // present in this layout.
                    if (!float.IsNaN(re3pclamps.R6) && !float.IsInfinity(re3pclamps.R6))
                    {
                        NumericResultFormat resultRE = Format(Ranges.Re3pClampsRanges, re3pclamps.R6);
                        result.Value = resultRE.Value + " " + resultRE.Unit;
                        resultSet.Results.Add(result);
                    }
                    else
                    {
                        NumericResultFormat resultRE = Format(Ranges.Re3pClampsRanges, re3pclamps.CalculationRE);
                        result.Value = resultRE.Value + " " + resultRE.Unit;
                        resultSet.Results.Add(result);
                    }

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_R1;
                    // In this layout the record's RE, UN, FN and IL fields are printed as RE_R1 to
                    // RE_R4, all through the clamp resistance table rather than the noise or
                    // current tables.
                    NumericResultFormat resultReR1 = Format(Ranges.Re3pClampsRanges, re3pclamps.RE);
                    result.Value = resultReR1.Value + " " + resultReR1.Unit;
                    resultSet.Results.Add(result);

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_R2;
                    NumericResultFormat resultReR2 = Format(Ranges.Re3pClampsRanges, re3pclamps.UN);
                    result.Value = resultReR2.Value + " " + resultReR2.Unit;
                    resultSet.Results.Add(result);

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_R3;
                    // RE_R3 gets a number only when ilosc_nog is 3 or 4; otherwise it is still
                    // added, with ---, so the number of results does not depend on the count.
                    if (re3pclamps.ilosc_nog > 2)
                    {
                        NumericResultFormat resultReR3 = Format(Ranges.Re3pClampsRanges, re3pclamps.FN);
                        result.Value = resultReR3.Value + " " + resultReR3.Unit;
                    }                       
                    else
                        result.Value = "---";
                    
                    resultSet.Results.Add(result);

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_R4;
                    // The same rule for RE_R4, which needs a count of 4.
                    if(re3pclamps.ilosc_nog > 3)
                    {
                        NumericResultFormat resultReR4 = Format(Ranges.Re3pClampsRanges, re3pclamps.IL);
                        result.Value = resultReR4.Value + " " + resultReR4.Unit;
                    }
                        
                    else
                        result.Value = "---";
                    resultSet.Results.Add(result);

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_RH;
                    // RH and RS close this layout; in the else layout they follow RE_RE directly.
                    NumericResultFormat resultRH = Format(Ranges.RHRSRanges, re3pclamps.RH);
                    result.Value = resultRH.Value + " " + resultRH.Unit;
                    resultSet.Results.Add(result);

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_RS;
                    NumericResultFormat resultRS = Format(Ranges.RHRSRanges, re3pclamps.RS);
                    result.Value = resultRS.Value + " " + resultRS.Unit;
                    resultSet.Results.Add(result);
                }
                else
                {
                    // Here each field is formatted through its own table: RE through the clamp
                    // table, UN and FN through the noise tables and IL through IlRanges.
                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_RE;
                    NumericResultFormat resultRE = Format(Ranges.Re3pClampsRanges, re3pclamps.RE);
                    result.Value = resultRE.Value + " " + resultRE.Unit;
                    resultSet.Results.Add(result);

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_RH;
                    NumericResultFormat resultRH = Format(Ranges.RHRSRanges, re3pclamps.RH);
                    result.Value = resultRH.Value + " " + resultRH.Unit;
                    resultSet.Results.Add(result);

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_RS;
                    NumericResultFormat resultRS = Format(Ranges.RHRSRanges, re3pclamps.RS);
                    result.Value = resultRS.Value + " " + resultRS.Unit;
                    resultSet.Results.Add(result);

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_UN;
                    NumericResultFormat resultUN = Format(Ranges.NoiseVoltage, re3pclamps.UN);
                    result.Value = resultUN.Value + " " + resultUN.Unit;
                    resultSet.Results.Add(result);

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_FN;
                    NumericResultFormat resultFN = Format(Ranges.NoiseFrequency, re3pclamps.FN);
                    result.Value = resultFN.Value + " " + resultFN.Unit;
                    resultSet.Results.Add(result);

                    result = new Result();
                    result.Identificator = MemoryStructure.ResultIdentificator.RE_IL;
                    NumericResultFormat resultIL = Format(Ranges.IlRanges, re3pclamps.IL);
                    result.Value = resultIL.Value + " " + resultIL.Unit;
                    resultSet.Results.Add(result);
                }



                // Start of the shared tail, which runs after both layouts.
                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_UP;
                result.Value = (re3pclamps.up == MRU.MRU200GPS.Up._25V)?"25 V":"50 V";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_FP;
                switch (re3pclamps.fp)
                {
                    case MRU.MRU200GPS.FP.F16_2_3:
                        result.Value = "16.66 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F50:
                        result.Value = "50 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F60:
                        result.Value = "60 Hz";
                        break;
                    case MRU.MRU200GPS.FP.F400:
                        result.Value = "400 Hz";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_DELTA;
                result.Value = re3pclamps.delta.ToString() + " %";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                result.Value = re3pclamps.Noise == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMIT;
                result.Value = re3pclamps.Limit == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_MODE;
                // Fixed mode text for this record kind.
                result.Value = "3p+clamps";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_SZGEO;
                if (!float.IsNaN(re3pclamps.SZGEO))
                    result.Value = re3pclamps.SZGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_DLGEO;
                if (!float.IsNaN(re3pclamps.DLGEO))
                    result.Value = re3pclamps.DLGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.COORDINATES_DDD;
                if (!float.IsNaN(re3pclamps.DLGEO) && !float.IsNaN(re3pclamps.SZGEO))
                    result.Value = re3pclamps.SZGEO.ToString().Replace(",", ".") + ", " + re3pclamps.DLGEO.ToString().Replace(",", ".");
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result(); 
                result.Identificator = MemoryStructure.ResultIdentificator.RE_TIME;
                result.Value = date_time.ToString();
                resultSet.Results.Add(result);
            }
            // Impact block: RE uses ReImpactRanges under its own identifier RE_IMPATC_RE. It has
            // no up, fp or mode result and adds a pulse-time result instead.
            if (reimpact != null)
            {
                Result result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_IMPACT;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_IMPATC_RE;
                NumericResultFormat resultReImpact = Format(Ranges.ReImpactRanges, reimpact.RE);
                result.Value = resultReImpact.Value + " " + resultReImpact.Unit;
                resultSet.Results.Add(result);
        
                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RH;
                NumericResultFormat resultRH = Format(Ranges.RHRSRanges, reimpact.RH);
                result.Value = resultRH.Value + " " + resultRH.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_RS;
                NumericResultFormat resultRS = Format(Ranges.RHRSRanges, reimpact.RS);
                result.Value = resultRS.Value + " " + resultRS.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_UN;
                NumericResultFormat resultUN = Format(Ranges.NoiseVoltage, reimpact.UN);
                result.Value = resultUN.Value + " " + resultUN.Unit;
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_FN;
                NumericResultFormat resultFN = Format(Ranges.NoiseFrequency, reimpact.FN);
                result.Value = resultFN.Value + " " + resultFN.Unit;
                resultSet.Results.Add(result);


                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_IMPACT_PULSE_TIME;
                // Versions that sort below 2.04 in string.Compare, such as 2.03, have us_8
                // replaced by us_10 before printing. A null softwareVersion compares lower than
                // any string, so it counts as older. The change is written back into the reimpact
                // object.
                if ((string.Compare(softwareVersion,"2.04")<0)&& (reimpact.Timp == MRU.MRU200GPS.TIMP.us_8))
                {
                    reimpact.Timp = MRU.MRU200GPS.TIMP.us_10;
                }
                // The pulse width is passed to Format in seconds, for example 8 * 0.000001 for
                // us_8, so the ImpactPulseTime table decides how it is scaled and labelled; any
                // other Timp value prints ---.
                switch (reimpact.Timp)
                {
                    case MRU.MRU200GPS.TIMP.us_4:
                        {
                            NumericResultFormat time_imp = Format(Ranges.ImpactPulseTime, (4*0.000001f));
                            result.Value = time_imp.Value + " " + time_imp.Unit;
                        }
                        break;
                    case MRU.MRU200GPS.TIMP.us_8:
                        {
                            NumericResultFormat time_imp = Format(Ranges.ImpactPulseTime, (8*0.000001f));
                            result.Value = time_imp.Value + " " + time_imp.Unit;
                        }
                        break;
                    case MRU.MRU200GPS.TIMP.us_10:
                        {
                            NumericResultFormat time_imp = Format(Ranges.ImpactPulseTime, (10 * 0.000001f));
                            result.Value = time_imp.Value + " " + time_imp.Unit;
                        }
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_DELTA;
                // As in the other blocks, delta does not go through Format.
                result.Value = reimpact.delta.ToString() + " %";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_NOISE;
                result.Value = reimpact.Noise == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RE_LIMIT;
                result.Value = reimpact.Limit == MRU.MRU200GPS.Detected.YES ? "YES" : "NO";
                resultSet.Results.Add(result);

               
                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_SZGEO;
                if (!float.IsNaN(reimpact.SZGEO))
                    result.Value = reimpact.SZGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.GPS_DLGEO;
                if (!float.IsNaN(reimpact.DLGEO))
                    result.Value = reimpact.DLGEO.ToString();
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.COORDINATES_DDD;
                if (!float.IsNaN(reimpact.DLGEO) && !float.IsNaN(reimpact.SZGEO))
                    result.Value = reimpact.SZGEO.ToString().Replace(",", ".") + ", " + reimpact.DLGEO.ToString().Replace(",", ".");
                else
                    result.Value = "---";
                resultSet.Results.Add(result);

                result = new Result(); 
                result.Identificator = MemoryStructure.ResultIdentificator.RE_TIME;
                result.Value = date_time.ToString();
                resultSet.Results.Add(result);
            }
            // Runs after the blocks for every record that was not returned early: each result's
            // Name comes from the header section, looked up by the ToString text of its
            // identifier. Kinds with no case reach this point with an empty list.
            MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
            for(int i=0;i<resultSet.Results.Count;i++)
            {
                resultSet.Results[i].Name = metersXmlHandler.GetHeaderName(resultSet.Results[i].Identificator.ToString());
            }
            // Results keep the order in which their block added them.
            return resultSet;
        }

        /// <summary>
        /// Renders a value through a table of ranges. The first range with MinValue &lt;= value
        /// &lt; MaxValue is used; the value is divided by that range's Multiplicity, printed in N
        /// format with Resolution decimals, and returned with the range's Unit. For example, 1500
        /// in a range with Multiplicity 1000 and Resolution 2 becomes 1.50. ranges must hold at
        /// least one entry, because ranges[0] is read before the loop; an empty array throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // NaN and infinity skip the table and return the text error, the unit unknown and 0 as
            // the third argument.
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }

            int i;
            // Underflow is judged only against the first range's MinValue, so only a table whose
            // first range is the lowest reports every too-small value as UFL.
            float MinValue = ranges[0].MinValue;
            for (i = 0; i < ranges.Length; i++)
            {
                // The lower bound is inclusive and the upper bound exclusive, so a value equal to
                // a range's MaxValue belongs to the next range if one starts there. When nothing
                // matches, i ends equal to ranges.Length.
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                    break;
            }
            // A fresh en-US culture with a dot decimal separator and an empty group separator
            // fixes the number text; N format would otherwise insert thousands separators. For
            // example, 12345.6 with Resolution 1 prints as 12345.6, not 12,345.6.
            var customCulture = new CultureInfo("en-US");
            customCulture.NumberFormat.NumberDecimalSeparator = ".";
            customCulture.NumberFormat.NumberGroupSeparator = "";

            if (i == ranges.Length)
            {
                /* Value "out of range" */
                if (value < MinValue)
                {
                    // Below the first range: the text UFL, an empty unit and 1 as the third
                    // argument.
                    return new NumericResultFormat("UFL", "", 1);
                }
                else
                {
                    // A value at or above the first MinValue that matches no range, including one
                    // in a gap between ranges, is reported as above the last range. The bound
                    // printed is MaxValue / Multiplicity minus half a step of the last shown digit
                    // (0.05 when Resolution is 1), prefixed with > and given in the last range's
                    // unit.
                    var range = ranges[ranges.Length - 1];
                    float resolution = 0.5f / (float)Math.Pow(10, range.Resolution);
                    return new NumericResultFormat((">" + (range.MaxValue / range.Multiplicity - resolution).ToString("N" + range.Resolution.ToString(),customCulture)), range.Unit, 1);
                }
            }
            // Dividing by the chosen range's Multiplicity gives the number in that range's unit,
            // which is returned with it.
            value /= ranges[i].Multiplicity;
            // The third argument is the Multiplicity used here; the error path passes 0 and the
            // out-of-range paths pass 1.
            return new NumericResultFormat(value.ToString("N" + ranges[i].Resolution.ToString(), customCulture), ranges[i].Unit, ranges[i].Multiplicity);
        }
    }
}
