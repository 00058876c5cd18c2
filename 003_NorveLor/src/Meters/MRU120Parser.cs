/*
 * Turns raw frames from an MRU-120 meter into text results. ParseVersionFrame checks an ASCII
 * identification frame and takes the model name and software version from it. ParseData decodes
 * one measurement record into a ResultSet of labelled text values. It picks the record layout from
 * the low four bits of the first byte, passes the whole byte array to the matching structure
 * class, and then emits a fixed sequence of Result entries for that measurement kind. Numeric
 * readings go through Format, which uses a range table to choose scale, decimal count and unit, or
 * gives underflow, overflow or error text.
 */
using NorveLor.Structures;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using NorveLor.Meters.MRU.MRU120;
using System;
using System.Linq;
using System.Text;

namespace NorveLor.Meters
{
  /// <summary>
  /// Holds no fields, so one instance can parse any number of frames; both public methods depend
  /// only on their arguments and can be called in any order.
  /// </summary>
  class MRU120Parser
	{         
		/// <summary>
		/// Measurement kinds keyed by the low nibble of the first record byte. Values 0x04, 0x05
		/// and 0x08 to 0x0E have no member; the cast still succeeds but matches no switch case in
		/// ParseData, and neither does EMPTY, so such records yield a ResultSet with no results.
		/// </summary>
		enum Typ
		{
            /// <summary>
            /// Decoded by R_3p_Clamps and reported with mode text "3p+clamps".
            /// </summary>
            Re3p_Clamps = 0x00,
            /// <summary>
            /// Decoded with the same R_4p layout as Re4p; only the mode text "3p" tells the two
            /// apart in the output.
            /// </summary>
            Re3p = 0x01,
            Re4p = 0x02,
            Re_Clamps_Re = 0x03,

            RESISTIVITY = 0x06,
            Rcont = 0x07,

            EMPTY = 0x0F
        };

        /// <summary>
        /// Returns null for a frame shorter than 14 bytes, for one whose first six characters are
        /// not "MRU120", and for any text containing "MRU120HD"; otherwise returns the name and
        /// version.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // The 14-byte minimum keeps both Substring calls below in range, since the version
            // reaches index 10.
            if(data.Length < 14)
            {
                return null;
            }

            MeterBasicInformation meterInfo = new MeterBasicInformation();
            // ASCII gives one character per byte, so character positions equal byte offsets in the
            // frame.
            string receivedData = System.Text.Encoding.ASCII.GetString(data);
            // Logged on every call and before any check, so rejected frames also appear in the
            // log.
            Program_Log.LogError("Search: " + receivedData.ToString() + ": MRU-120");
            // Both tests matter: a frame starting with "MRU120HD" passes the prefix test and is
            // rejected only by the Contains check.
            if (receivedData.Substring(0, 6) != "MRU120" || receivedData.ToString().Contains("MRU120HD"))
                return null;

            // Always the literal prefix that was just matched.
            meterInfo.MeterName = receivedData.Substring(0, 6);
            // Skips the character at index 6 and takes indexes 7 to 10; for text "MRU120 1.23xyz"
            // the version would be "1.23".
            meterInfo.SoftwareVersion = receivedData.Substring(7, 4);
            return meterInfo;
        }

        /// <summary>
        /// Decodes one stored measurement record into labelled text results stamped with date_time.
        /// An all-zero record or an unmatched kind gives an empty ResultSet rather than null.
        /// </summary>
        public ResultSet ParseData(byte[] data, DateTime date_time)
        {
            // A record with no nonzero byte is treated as an empty slot; a zero-length array also
            // counts as empty because the loop never runs.
            bool isEmpty = true;
            for(int i = 0; i < data.Length; i++)
            {
                if(data[i] > 0)
                {
                    isEmpty = false;
                    break;
                }
            }
            // data[0] is read only after this return, so an empty array never reaches the indexer.
            if (isEmpty)
                return new ResultSet();

            // Only the low four bits choose the kind and the high nibble is ignored; for example
            // 0x32 and 0x02 both select Re4p.
            Typ typ = (Typ)(data[0] & 0xf);

            // The switch sets at most one of these six, so at most one of the output blocks below
            // runs.
            R_3p_Clamps d_Re3p = null;
            R_4p d_Re3p4p = null;
            R_4p d_Re4p = null;
            Clampsx2 d_Re2p2cl = null;
            RESISTIVITY d_Rho = null;
            RCONT d_Rcont = null;

            // Each structure class receives the whole byte array and does its own field decoding.
            switch (typ)
            {

                case Typ.Re3p_Clamps:
                    d_Re3p = new R_3p_Clamps(data);
                    break;
                case Typ.Re3p:
                    d_Re3p4p = new R_4p(data);
                    break;
                case Typ.Re4p:
                    d_Re4p = new R_4p(data);
                    break;
                case Typ.Re_Clamps_Re:
                    d_Re2p2cl = new Clampsx2(data);
                    break;
                case Typ.RESISTIVITY:
                    d_Rho = new RESISTIVITY(data);
                    break;
                case Typ.Rcont:
                    d_Rcont = new RCONT(data);
                    break;
            }

            // Each block starts with an entry holding the kind's identifier, whose value is the
            // string form of ResultIdentificator.function. Its readings and flags follow, and the
            // time stamp comes last.
            ResultSet result = new ResultSet();
            if (d_Rcont != null)
            {
                Result buffer;
                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RCONT;
                buffer.Value = ResultIdentificator.function.ToString();
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RCONT_R;
                // Shares its range table with the 3p and 4p earth resistance readings.
                var r = Format(MRU.MRU120.RANGES.Ranges.Re3p4pRcontRanges, d_Rcont.R);
                buffer.Value = r.Value + " " + r.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RCONT_UN;
                var un = Format(MRU.MRU120.RANGES.Ranges.NoiseVoltage, d_Rcont.UN);
                buffer.Value = un.Value + " " + un.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RCONT_FN;
                var fn = Format(MRU.MRU120.RANGES.Ranges.NoiseFrequency, d_Rcont.FN);
                buffer.Value = fn.Value + " " + fn.Unit;
                result.Results.Add(buffer);
                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RCONT_FP;
                // Any Fp value other than the four listed is shown as "---".
                switch(d_Rcont.Fp)
                {
                    case FP.F16_2_3:
                        buffer.Value = "16.66 Hz";
                        break;
                    case FP.F50:
                        buffer.Value = "50 Hz";
                        break;
                    case FP.F60:
                        buffer.Value = "60 Hz";
                        break;
                    case FP.F400:
                        buffer.Value = "400 Hz";
                        break;
                    default:
                        buffer.Value = "---";
                        break;
                }
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RCONT_AUTO_ZERO;
                // Each flag prints "YES" only for Detected.YES; every other value prints "NO".
                buffer.Value = (d_Rcont.AutoZero == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RCONT_NOISE;
                buffer.Value = (d_Rcont.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RCONT_LIMIT;
                buffer.Value = (d_Rcont.Limit == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RCONT_TIME;
                // Uses the current culture, unlike numbers from Format, which always use "." and
                // no grouping.
                buffer.Value = date_time.ToString();
                result.Results.Add(buffer);
            }

            // Resistivity record. The p reading and the electrode distance each choose the metre
            // or foot table from their own unit field, so the two can differ in unit.
            if (d_Rho != null)
            {
                Result buffer;
                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RESISTIVITY;
                buffer.Value = ResultIdentificator.function.ToString();
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RESISTIVITY_RO;
                var ro = d_Rho.ResultUnit == NorveLor.Meters.MRU.MRU120.RESISTIVITY.Unit.m ?
                    Format(MRU.MRU120.RANGES.Ranges.RoMetersRanges, d_Rho.p) : Format(MRU.MRU120.RANGES.Ranges.RoFeetRanges, d_Rho.p);
                buffer.Value = ro.Value + " " + ro.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RESISTIVITY_DISTANCE;
                // DistanceUnit is checked separately from ResultUnit.
                var l = d_Rho.DistanceUnit == MRU.MRU120.RESISTIVITY.Unit.m ?
                    Format(MRU.MRU120.RANGES.Ranges.ElectrodeDistanceMeters, d_Rho.L) : Format(MRU.MRU120.RANGES.Ranges.ElectrodeDistanceFeet, d_Rho.L);
                buffer.Value = l.Value + " " + l.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_RH;
                // RH and RS share one range table here and in every other block.
                var rh = Format(MRU.MRU120.RANGES.Ranges.RHRSRanges, d_Rho.RH);
                buffer.Value = rh.Value + " " + rh.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_RS;
                var rs = Format(MRU.MRU120.RANGES.Ranges.RHRSRanges, d_Rho.RS);
                buffer.Value = rs.Value + " " + rs.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_UN;
                var un = Format(MRU.MRU120.RANGES.Ranges.NoiseVoltage, d_Rho.un);
                buffer.Value = un.Value + " " + un.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_FN;
                var fn = Format(MRU.MRU120.RANGES.Ranges.NoiseFrequency, d_Rho.fn);
                buffer.Value = fn.Value + " " + fn.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_UP;
                // A raw up of 0 shows as "25 V"; any other value shows "50 V".
                buffer.Value = ((int)d_Rho.up == 0) ? "25 V" : "50 V";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_FP;
                switch (d_Rho.fp)
                {
                    case FP.F16_2_3:
                        buffer.Value = "16.66 Hz";
                        break;
                    case FP.F50:
                        buffer.Value = "50 Hz";
                        break;
                    case FP.F60:
                        buffer.Value = "60 Hz";
                        break;
                    case FP.F400:
                        buffer.Value = "400 Hz";
                        break;
                    default:
                        buffer.Value = "---";
                        break;
                }
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_DELTA;
                // delta is printed with its own ToString plus " %" and does not go through a range
                // table, so its decimals and separator follow the current culture.
                buffer.Value = d_Rho.delta.ToString() + " %";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_NOISE;
                buffer.Value = (d_Rho.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_LIMIT;
                buffer.Value = (d_Rho.Limit == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_TIME;
                buffer.Value = date_time.ToString();
                result.Results.Add(buffer);
            }

            // Double-clamp record. Its output is shorter than the others: there is no RH, RS,
            // noise voltage, delta, limit or mode entry.
            if (d_Re2p2cl != null)
            {
                Result buffer;
                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_CLAMPSx2;
                buffer.Value = ResultIdentificator.function.ToString();
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_RE;
                // Only this kind uses the DoubleClampsRanges table.
                var re = Format(MRU.MRU120.RANGES.Ranges.DoubleClampsRanges, d_Re2p2cl.RE);
                buffer.Value = re.Value + " " + re.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_FN;
                var fn = Format(MRU.MRU120.RANGES.Ranges.NoiseFrequency, d_Re2p2cl.fn);
                buffer.Value = fn.Value + " " + fn.Unit;
                result.Results.Add(buffer);
                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_FP;
                switch (d_Re2p2cl.fp)
                {
                    case FP.F16_2_3:
                        buffer.Value = "16.66 Hz";
                        break;
                    case FP.F50:
                        buffer.Value = "50 Hz";
                        break;
                    case FP.F60:
                        buffer.Value = "60 Hz";
                        break;
                    case FP.F400:
                        buffer.Value = "400 Hz";
                        break;
                    default:
                        buffer.Value = "---";
                        break;
                }
                result.Results.Add(buffer);
                
                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_NOISE;
                buffer.Value = (d_Re2p2cl.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_TIME;
                buffer.Value = date_time.ToString();
                result.Results.Add(buffer);
            }

            // Four-pole record. The RE identifier also heads the Re3p and 3p+clamps output, and
            // only the RE_MODE entry distinguishes them.
            if (d_Re4p != null)
            {
                Result buffer;
                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE;
                buffer.Value = ResultIdentificator.function.ToString();
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_RE;
                var re = Format(MRU.MRU120.RANGES.Ranges.Re3p4pRcontRanges, d_Re4p.RE);
                buffer.Value = re.Value + " " + re.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_RH;
                var rh = Format(MRU.MRU120.RANGES.Ranges.RHRSRanges, d_Re4p.RH);
                buffer.Value = rh.Value + " " + rh.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_RS;
                var rs = Format(MRU.MRU120.RANGES.Ranges.RHRSRanges, d_Re4p.RS);
                buffer.Value = rs.Value + " " + rs.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_UN;
                var un = Format(MRU.MRU120.RANGES.Ranges.NoiseVoltage, d_Re4p.UN);
                buffer.Value = un.Value + " " + un.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_FN;
                var fn = Format(MRU.MRU120.RANGES.Ranges.NoiseFrequency, d_Re4p.FN);
                buffer.Value = fn.Value + " " + fn.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_UP;
                buffer.Value = ((int)d_Re4p.up == 0) ? "25 V" : "50 V";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_FP;
                switch (d_Re4p.fp)
                {
                    case FP.F16_2_3:
                        buffer.Value = "16.66 Hz";
                        break;
                    case FP.F50:
                        buffer.Value = "50 Hz";
                        break;
                    case FP.F60:
                        buffer.Value = "60 Hz";
                        break;
                    case FP.F400:
                        buffer.Value = "400 Hz";
                        break;
                    default:
                        buffer.Value = "---";
                        break;
                }
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_DELTA;
                buffer.Value = d_Re4p.delta.ToString() + " %";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_NOISE;
                buffer.Value = (d_Re4p.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_LIMIT;
                buffer.Value = (d_Re4p.Limit == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_MODE;
                // This mode text is what separates this output from the Re3p output, because both
                // come from R_4p.
                buffer.Value = "4p";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_TIME;
                buffer.Value = date_time.ToString();
                result.Results.Add(buffer);
            }

            // Record of kind Re3p, decoded by R_4p. The entries follow the same order as the
            // four-pole block.
            if (d_Re3p4p != null)
            {
                Result buffer;
                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE;
                buffer.Value = ResultIdentificator.function.ToString();
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_RE;
                var re = Format(MRU.MRU120.RANGES.Ranges.Re3p4pRcontRanges, d_Re3p4p.RE);
                buffer.Value = re.Value + " " + re.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_RH;
                var rh = Format(MRU.MRU120.RANGES.Ranges.RHRSRanges, d_Re3p4p.RH);
                buffer.Value = rh.Value + " " + rh.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_RS;
                var rs = Format(MRU.MRU120.RANGES.Ranges.RHRSRanges, d_Re3p4p.RS);
                buffer.Value = rs.Value + " " + rs.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_UN;
                var un = Format(MRU.MRU120.RANGES.Ranges.NoiseVoltage, d_Re3p4p.UN);
                buffer.Value = un.Value + " " + un.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_FN;
                var fn = Format(MRU.MRU120.RANGES.Ranges.NoiseFrequency, d_Re3p4p.FN);
                buffer.Value = fn.Value + " " + fn.Unit;
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_UP;
                buffer.Value = ((int)d_Re3p4p.up == 0) ? "25 V" : "50 V";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_FP;
                switch (d_Re3p4p.fp)
                {
                    case FP.F16_2_3:
                        buffer.Value = "16.66 Hz";
                        break;
                    case FP.F50:
                        buffer.Value = "50 Hz";
                        break;
                    case FP.F60:
                        buffer.Value = "60 Hz";
                        break;
                    case FP.F400:
                        buffer.Value = "400 Hz";
                        break;
                    default:
                        buffer.Value = "---";
                        break;
                }
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_DELTA;
                buffer.Value = d_Re3p4p.delta.ToString() + " %";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_NOISE;
                buffer.Value = (d_Re3p4p.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_LIMIT;
                buffer.Value = (d_Re3p4p.Limit == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_MODE;
                buffer.Value = "3p";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_TIME;
                buffer.Value = date_time.ToString();
                result.Results.Add(buffer);
            }

            // Three-pole-with-clamps record whose layout depends on ilosc_nog. Counts 2 to 4 give
            // a per-leg view with R1 to R4, and any other count gives the plain view with noise
            // and IL readings.
            if (d_Re3p != null)
            {
                Result buffer;
                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE;
                buffer.Value = ResultIdentificator.function.ToString();
                result.Results.Add(buffer);

                int ilosc_nog = d_Re3p.ilosc_nog;
                if (ilosc_nog >= 2 && ilosc_nog <= 4)
                {
                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_RE;
                    // A finite R6 is shown as RE. If R6 is NaN or infinite, CalculationRE is shown
                    // instead, so an RE entry is present in both cases.
                    if (float.IsNaN(d_Re3p.R6) == false && float.IsInfinity(d_Re3p.R6) == false)
                    {
                        var re = Format(MRU.MRU120.RANGES.Ranges.Re3pClampsRanges, d_Re3p.R6);
                        buffer.Value = re.Value + " " + re.Unit;
                        result.Results.Add(buffer);
                    }
                    else
                    {
                        var re = Format(MRU.MRU120.RANGES.Ranges.Re3pClampsRanges, d_Re3p.CalculationRE);
                        buffer.Value = re.Value + " " + re.Unit;
                        result.Results.Add(buffer);
                    }

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_R1;
                    // In this view R1 is taken from the RE field, R2 from UN, R3 from FN and R4
                    // from IL, all on the Re3pClampsRanges table.
                    var r1 = Format(MRU.MRU120.RANGES.Ranges.Re3pClampsRanges, d_Re3p.RE);
                    buffer.Value = r1.Value + " " + r1.Unit;
                    result.Results.Add(buffer);

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_R2;
                    var r2 = Format(MRU.MRU120.RANGES.Ranges.Re3pClampsRanges, d_Re3p.UN);
                    buffer.Value = r2.Value + " " + r2.Unit;
                    result.Results.Add(buffer);

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_R3;
                    // With ilosc_nog 2, R3 and R4 are "---"; with 3, only R4 is "---"; with 4, all
                    // four are formatted. The R3 and R4 entries are added every time, so the entry
                    // count is the same for all three counts.
                    if (d_Re3p.ilosc_nog > 2)
                    {
                        var r3 = Format(MRU.MRU120.RANGES.Ranges.Re3pClampsRanges, d_Re3p.FN);
                        buffer.Value = r3.Value + " " + r3.Unit;
                    }
                    else
                    {
                        buffer.Value = "---";
                    }
                    result.Results.Add(buffer);

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_R4;
                    if (d_Re3p.ilosc_nog > 3)
                    {
                        var r4 = Format(MRU.MRU120.RANGES.Ranges.Re3pClampsRanges, d_Re3p.IL);
                        buffer.Value = r4.Value + " " + r4.Unit;
                    }
                    else
                    {
                        buffer.Value = "---";
                    }
                    result.Results.Add(buffer);

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_RH;
                    var rh = Format(MRU.MRU120.RANGES.Ranges.RHRSRanges, d_Re3p.RH);
                    buffer.Value = rh.Value + " " + rh.Unit;
                    result.Results.Add(buffer);

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_RS;
                    var rs = Format(MRU.MRU120.RANGES.Ranges.RHRSRanges, d_Re3p.RS);
                    buffer.Value = rs.Value + " " + rs.Unit;
                    result.Results.Add(buffer);
                }
                else
                {
                    // Taken when ilosc_nog is below 2 or above 4, for example 0 or 5.
                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_RE;

                    var re = Format(MRU.MRU120.RANGES.Ranges.Re3pClampsRanges, d_Re3p.RE);
                    buffer.Value = re.Value + " " + re.Unit;
                    result.Results.Add(buffer);

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_RH;
                    var rh = Format(MRU.MRU120.RANGES.Ranges.RHRSRanges, d_Re3p.RH);
                    buffer.Value = rh.Value + " " + rh.Unit;
                    result.Results.Add(buffer);

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_RS;
                    var rs = Format(MRU.MRU120.RANGES.Ranges.RHRSRanges, d_Re3p.RS);
                    buffer.Value = rs.Value + " " + rs.Unit;
                    result.Results.Add(buffer);

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_UN;
                    var un = Format(MRU.MRU120.RANGES.Ranges.NoiseVoltage, d_Re3p.UN);
                    buffer.Value = un.Value + " " + un.Unit;
                    result.Results.Add(buffer);

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_FN;
                    var fn = Format(MRU.MRU120.RANGES.Ranges.NoiseFrequency, d_Re3p.FN);
                    buffer.Value = fn.Value + " " + fn.Unit;
                    result.Results.Add(buffer);

                    buffer = new Result();
                    buffer.Identificator = ResultIdentificator.RE_IL;
                    // IL gets its own range table here, while the per-leg view formats the IL
                    // field on the resistance table as R4.
                    var il = Format(MRU.MRU120.RANGES.Ranges.IlRanges, d_Re3p.IL);
                    buffer.Value = il.Value + " " + il.Unit;
                    result.Results.Add(buffer);
                }

                // The remaining entries are emitted for both views.
                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_UP;
                buffer.Value = ((int)d_Re3p.up == 0) ? "25 V" : "50 V";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_FP;
                switch (d_Re3p.fp)
                {
                    case FP.F16_2_3:
                        buffer.Value = "16.66 Hz";
                        break;
                    case FP.F50:
                        buffer.Value = "50 Hz";
                        break;
                    case FP.F60:
                        buffer.Value = "60 Hz";
                        break;
                    case FP.F400:
                        buffer.Value = "400 Hz";
                        break;
                    default:
                        buffer.Value = "---";
                        break;
                }
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_DELTA;
                buffer.Value = d_Re3p.delta.ToString() + " %";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_NOISE;
                buffer.Value = (d_Re3p.Noise == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_LIMIT;
                buffer.Value = (d_Re3p.Limit == NorveLor.Meters.MRU.MRU120.Detected.YES) ? "YES" : "NO";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_MODE;
                buffer.Value = "3p+clamps";
                result.Results.Add(buffer);

                buffer = new Result();
                buffer.Identificator = ResultIdentificator.RE_TIME;
                buffer.Value = date_time.ToString();
                result.Results.Add(buffer);

            }
            // Runs after all blocks, so every entry, including the time stamp, gets a display name
            // looked up by the string form of its identifier.
            var xmlHeader = new MetersXmlHandler("header");
            for(int i = 0; i< result.Results.Count; i++)
            {
                result.Results[i].Name = xmlHeader.GetHeaderName(result.Results[i].Identificator.ToString());
            }
            return result;
		}

        /// <summary>
        /// Picks the first range whose half-open interval from MinValue to MaxValue holds value,
        /// divides by its Multiplicity, and prints the result with Resolution decimals and the
        /// range's unit. ranges must hold at least one entry, since its first MinValue is read.
        /// </summary>
        private static NorveLor.Meters.MRU.MRU120.RANGES.NumericResultFormat Format(NorveLor.Meters.MRU.MRU120.RANGES.NumericResultRangeFormat[] ranges, float value)
        {
            // NaN and infinities return value "error" with unit "unknown", which the callers join
            // into "error unknown".
            if(float.IsInfinity(value) || float.IsNaN(value) == true)
            {
                return new NorveLor.Meters.MRU.MRU120.RANGES.NumericResultFormat("error", "unknown", 0);
            }
            int i;
            // Only the first entry's MinValue serves as the underflow limit.
            var UFL = ranges[0].MinValue;
            // The loop leaves i at the first match, or at ranges.Length when no range matches. The
            // bounds are compared in raw units, before any division.
            for (i = 0; i < ranges.Length; i++)
			{
			    if ((ranges[i].MinValue <= value) && (value < ranges[i].MaxValue))
			    {
			        break;
			    }
			}
            // Uses en-US with "." as the decimal separator and an empty group separator, so output
            // looks like "12345.6" whatever the machine's culture.
            var usCulture = new System.Globalization.CultureInfo("en-US");
            usCulture.NumberFormat.NumberDecimalSeparator = ".";
            usCulture.NumberFormat.NumberGroupSeparator = "";
            // No range matched. A value below the first MinValue becomes "UFL" with an empty unit,
            // so callers show "UFL ". Any other value, including one in a gap between ranges, is
            // shown as above the last range's limit.
            if (i == ranges.Length)
		    {
			    if (value < UFL)
			    {
			        return new NorveLor.Meters.MRU.MRU120.RANGES.NumericResultFormat("UFL", "", 1);
			    }

			    {
			        var range = ranges[ranges.Length - 1];
			        // Half a step of the last shown decimal, e.g. 0.005 for Resolution 2. For a
			        // last range with MaxValue 20000, Multiplicity 1000 and Resolution 2, the text
			        // is ">" followed by 19.995 printed with two decimals, plus that range's unit.
			        float epsilon = 0.5f / (float)Math.Pow(10, range.Resolution);
			        return new NorveLor.Meters.MRU.MRU120.RANGES.NumericResultFormat(">" + ((range.MaxValue/range.Multiplicity) - epsilon).ToString("N" + range.Resolution, usCulture),
			            range.Unit, 1);
			    }
			}
            // For example, value 1234 in a range with Multiplicity 1000 and Resolution 2 becomes
            // 1.234 and prints as "1.23" with that range's unit. The Multiplicity is returned
            // alongside the text.
            value = value / ranges[i].Multiplicity;
            return new NorveLor.Meters.MRU.MRU120.RANGES.NumericResultFormat(
                value.ToString("N" + ranges[i].Resolution.ToString(), usCulture), 
                ranges[i].Unit, ranges[i].Multiplicity);
		}
	}
}
