/*
 * Decodes raw frames from a MIC-30 meter into lists of named, display-ready results.
 * ParseVersionFrame reads an ASCII identity frame, checks the meter name and takes the software
 * version from fixed character positions. ParseData reads a 16-bit flag word and, for data frames,
 * decodes a fixed-offset payload into insulation and continuity results. Each value is converted
 * to text through Format against range tables chosen by value type, and for insulation resistance
 * by the test voltage via GetRisoRanges. The result list is filled in a fixed order, and display
 * names are attached only after every result has been added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorveLor.Structures.Base;
using NorveLor.Meters.MIC.MIC30;
using static NorveLor.Structures.Base.MemoryStructure;
using System.Globalization;

namespace NorveLor.Meters
{
    /// <summary>
    /// Has no fields, so calls share no state apart from the static range tables in Ranges and the
    /// header lookup built per data frame.
    /// </summary>
    class MIC30Parser
    {
        /// <summary>
        /// Returns null both when the frame is too short and when its text does not start with the
        /// expected meter name, so a null result means "not recognised" rather than an error.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Substring(10, 4) needs at least 14 characters, and ASCII decoding yields one
            // character per byte, so 14 bytes is the smallest frame for which every index below
            // exists.
            if (data.Length < 14) return null;

            MeterBasicInformation mbi = new MeterBasicInformation();

            // ASCII decoding maps each byte to one character (bytes above 0x7F become '?'), so
            // character positions line up with byte offsets in the frame.
            string verison = Encoding.ASCII.GetString(data);
            // Writes the decoded frame text and the searched meter name through the error log on
            // every call, whether or not the match below succeeds.
            Program_Log.LogError("Search: " + verison.ToString() + ": " + "MIC-30");
            // Ordinal, case-sensitive comparison of the first six characters; any other prefix
            // gives null without touching the result object.
            if (verison.Substring(0, 6) != "MIC-30") return null;
            mbi.MeterName = verison.Substring(0, 6);
            // Characters 6 to 9 are skipped and characters 10 to 13 become the version; in a
            // 14-byte frame the version is exactly the last four characters.
            mbi.SoftwareVersion = verison.Substring(10, 4);

            return mbi;
        }

        /// <summary>
        /// Frame layout used below: bytes 0-1 flags, 2-3 test voltage, 4-7 continuity resistance as
        /// a float, 8-211 insulation block; only the sections whose flag bits are set are read.
        /// </summary>
        public ResultSet ParseData(byte[] data)
        {
            // The flag word is read in host byte order; on a little-endian host the bytes C0 00
            // give 0x00C0, which sets bits 6 and 7.
            ushort flags = BitConverter.ToUInt16(data, 0);
            // The top two bits select the frame kind, giving 0 to 3; for example 0x4000 yields 1
            // and 0x00C0 yields 0.
            ushort frame_type = (ushort)((flags >> 14) & 0x03);

            // Only kind 0 is decoded; kinds 1 to 3 fall to the else branch and yield an empty
            // ResultSet rather than null.
            if (frame_type == 0) //data frame
            {

                // Every section below appends to this one list, so the result order is: insulation
                // results first, then continuity, each in the fixed order written out here.
                ResultSet resultset = new ResultSet();
                // Scratch variables reused for every result; a fresh Result is created before each
                // assignment so no two entries share an object.
                NorveLor.Structures.Base.Result res;
                NumericResultFormat num_res;

                #region RISO
                // Bit 6 marks an insulation block; when clear, bytes 2-3 and 8-211 are never read.
                if (((flags >> 6) & 0x01) == 1)
                {
                    //get UN
                    ushort un_riso = BitConverter.ToUInt16(data, 2);
                    // True when bit 11 is clear; it decides which identificators the AB1 and AB2
                    // fields are reported under, e.g. flags 0x0840 (bits 6 and 11 set) gives false
                    // and routes them to DAR and PI.
                    bool uiso = ((flags >> 11) & 0x01) == 0;

                    //get data
                    byte[] buff = new byte[204];
                    // Requires at least 212 bytes in the frame when bit 6 is set; with fewer,
                    // Array.Copy throws ArgumentException before any result is produced.
                    Array.Copy(data, 8, buff, 0, 204);

                    //parse
                    RISO riso = new RISO(buff);

                    //get ranges
                    NorveLor.Meters.MIC.MIC30.NumericResultRangeFormat[] ranges = GetRisoRanges(un_riso);

                    //add r=riso function
                    if (riso.WS_04)
                    {
                        // Branch taken when the parsed block reports WS_04; it emits up to three
                        // measurement sections (LN, LPE, NPE) under AUTOISO identificators,
                        // whereas the else branch further down uses LN alone under RISO
                        // identificators.
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO;
                        // The value is the enum member's name text, so this entry acts as a marker
                        // whose identificator, not its value, tells which measurement follows.
                        res.Value = ResultIdentificator.function.ToString();
                        resultset.Results.Add(res);

                    //UN
                    res = new NorveLor.Structures.Base.Result();
                    // In this branch the test voltage entry is added even when all three sections
                    // are null, so the list holds at least the marker and this entry.
                    res.Identificator = ResultIdentificator.RISO_UN;
                    // The 16-bit voltage is widened to float for Format; any value outside
                    // UnVoltageRanges comes back as "UFL" or as a ">" limit text instead of
                    // failing.
                    num_res = Format(Ranges.UnVoltageRanges, un_riso);
                    res.Value = num_res.Value + " " + num_res.Unit;
                    resultset.Results.Add(res);


                    #region LN
                    // Each section appends 29 entries in a fixed order: six main values, three
                    // points of six entries each, then AB1, AB2, DAR, PI and CAP; a null section
                    // adds nothing.
                    if (riso.LN != null)
                    {
                        //RISO
                        res = new NorveLor.Structures.Base.Result();
                        // The resistance is formatted against the voltage-dependent table built
                        // from UN, so the same reading can get a different unit or precision at a
                        // different test voltage.
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_RISO;
                        // NaN marks an absent reading and becomes "---"; infinity is not caught
                        // here and reaches Format, which returns the text "error unknown".
                        if (!float.IsNaN(riso.LN.riso))
                        {
                            num_res = Format(ranges, riso.LN.riso);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else res.Value = "---";
                        // The entry is added whether or not a number was available, keeping the
                        // section's entry count fixed.
                        resultset.Results.Add(res);

                        //UISO
                        res = new NorveLor.Structures.Base.Result();
                        // Measured test voltage, formatted against UisoVoltageRanges rather than
                        // the nominal-voltage table used for UN.
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_UISO;
                        if (!float.IsNaN(riso.LN.uiso))
                        {
                            num_res = Format(Ranges.UisoVoltageRanges, riso.LN.uiso);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else
                            res.Value = "---";
                        resultset.Results.Add(res);

                        //IL
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_IL;
                        // Leakage current; as with the other readings, only NaN is turned into the
                        // "---" placeholder before formatting.
                        if (!float.IsNaN(riso.LN.IL))
                        {
                            num_res = Format(Ranges.CurrentRanges, riso.LN.IL);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else
                            res.Value = "---";
                        resultset.Results.Add(res);

                        //limit
                        res = new NorveLor.Structures.Base.Result();
                        // Boolean fields are rendered as "YES" or "NO" and never as "---", because
                        // a bool has no absent state.
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_LIMITI;
                        res.Value = riso.LN.Limit ? "YES" : "NO";
                        resultset.Results.Add(res);

                        //noise
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_NOISE;
                        res.Value = riso.LN.NOISE ? "YES" : "NO";
                        resultset.Results.Add(res);

                        //time
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_TIME;
                        // Time is printed with the default ToString of its type followed by " s",
                        // without going through Format or the fixed culture used there.
                        res.Value = riso.LN.time.ToString() + " s";
                        resultset.Results.Add(res);

                        //points
                        if (riso.LN.P1 != null)
                        {
                            // Point 1 depends only on P1; when P1 is null the helper below emits
                            // six "---" entries under the same t1 identificators.
                            resultset = GenerateRisoPoint
                                    (riso.LN.P1, resultset, ranges,
                                    ResultIdentificator.AUTOISO_RLN_RISO_t1,
                                    ResultIdentificator.AUTOISO_RLN_UISO_t1,
                                    ResultIdentificator.AUTOISO_RLN_IL_t1,
                                    ResultIdentificator.AUTOISO_RLN_LIMITI_t1,
                                    ResultIdentificator.AUTOISO_RLN_NOISE_t1,
                                    ResultIdentificator.AUTOISO_RLN_TIME_t1
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.AUTOISO_RLN_RISO_t1,
                                    ResultIdentificator.AUTOISO_RLN_UISO_t1,
                                    ResultIdentificator.AUTOISO_RLN_IL_t1,
                                    ResultIdentificator.AUTOISO_RLN_LIMITI_t1,
                                    ResultIdentificator.AUTOISO_RLN_NOISE_t1,
                                    ResultIdentificator.AUTOISO_RLN_TIME_t1);

                        // Point 2 is shown only when P1 also exists; with P1 null, P2 is ignored
                        // and t2 gets placeholders even if P2 holds data.
                        if (riso.LN.P2 != null && riso.LN.P1 != null)
                        {
                            resultset = GenerateRisoPoint
                                    (riso.LN.P2, resultset, ranges,
                                    ResultIdentificator.AUTOISO_RLN_RISO_t2,
                                    ResultIdentificator.AUTOISO_RLN_UISO_t2,
                                    ResultIdentificator.AUTOISO_RLN_IL_t2,
                                    ResultIdentificator.AUTOISO_RLN_LIMITI_t2,
                                    ResultIdentificator.AUTOISO_RLN_NOISE_t2,
                                    ResultIdentificator.AUTOISO_RLN_TIME_t2
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.AUTOISO_RLN_RISO_t2,
                                    ResultIdentificator.AUTOISO_RLN_UISO_t2,
                                    ResultIdentificator.AUTOISO_RLN_IL_t2,
                                    ResultIdentificator.AUTOISO_RLN_LIMITI_t2,
                                    ResultIdentificator.AUTOISO_RLN_NOISE_t2,
                                    ResultIdentificator.AUTOISO_RLN_TIME_t2);

                        // Point 3 needs all three points; for example P1 present, P2 null and P3
                        // present gives real t1 values and placeholders for t2 and t3.
                        if (riso.LN.P3 != null && riso.LN.P2 != null && riso.LN.P1 != null)
                        {
                            resultset = GenerateRisoPoint
                                    (riso.LN.P3, resultset, ranges,
                                    ResultIdentificator.AUTOISO_RLN_RISO_t3,
                                    ResultIdentificator.AUTOISO_RLN_UISO_t3,
                                    ResultIdentificator.AUTOISO_RLN_IL_t3,
                                    ResultIdentificator.AUTOISO_RLN_LIMITI_t3,
                                    ResultIdentificator.AUTOISO_RLN_NOISE_t3,
                                    ResultIdentificator.AUTOISO_RLN_TIME_t3
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.AUTOISO_RLN_RISO_t3,
                                    ResultIdentificator.AUTOISO_RLN_UISO_t3,
                                    ResultIdentificator.AUTOISO_RLN_IL_t3,
                                    ResultIdentificator.AUTOISO_RLN_LIMITI_t3,
                                    ResultIdentificator.AUTOISO_RLN_NOISE_t3,
                                    ResultIdentificator.AUTOISO_RLN_TIME_t3);

                        //AB1
                        res = new NorveLor.Structures.Base.Result();
                        // AB1 is reported here only when bit 11 was clear; otherwise this entry is
                        // "---" and the same field is reported as DAR below.
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_AB1;
                        if (uiso)
                        {
                            if (!float.IsNaN(riso.LN.AB1))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LN.AB1);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";
                        }
                        else res.Value = "---";

                        resultset.Results.Add(res);
                        //AB2
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_AB2;
                        // Mirrors AB1: with bit 11 set this entry is always "---", and the field
                        // AB2 is reported as PI instead.
                        if (uiso)
                        {
                            if (!float.IsNaN(riso.LN.AB2))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LN.AB2);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);


                        //D/R
                        res = new NorveLor.Structures.Base.Result();
                        // Reuses the AB1 field, not a separate one; exactly one of AB1 and DAR can
                        // carry a number, decided by bit 11.
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_DAR;
                        if (!uiso)
                        {
                            if (!float.IsNaN(riso.LN.AB1))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LN.AB1);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);
                        //A/B
                        res = new NorveLor.Structures.Base.Result();
                        // Reuses the AB2 field under the PI identificator when bit 11 was set; the
                        // coefficient range table is the same as for AB2.
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_PI;
                        if (!uiso)
                        {
                            if (!float.IsNaN(riso.LN.AB2))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LN.AB2);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);

                        //CAP
                        res = new NorveLor.Structures.Base.Result();
                        // Capacitance below the lower limit of the first CapRanges entry is shown
                        // as the literal "<1nF" instead of Format's "UFL" text.
                        res.Identificator = ResultIdentificator.AUTOISO_RLN_CAP;
                        if (!float.IsNaN(riso.LN.Capacitance))
                        {
                            // Only the first entry's MinValue is checked, which is also the
                            // threshold Format itself uses for underflow.
                            if (riso.LN.Capacitance < Ranges.CapRanges[0].MinValue)
                                res.Value = "<1nF";
                            else
                            {
                                num_res = Format(Ranges.CapRanges, riso.LN.Capacitance);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                        }
                        else res.Value = "---";
                        // This closes the LN section; the LPE and NPE sections below follow the
                        // same 29-entry layout with their own identificators.
                        resultset.Results.Add(res);
                    }
                    #endregion LN

                    #region LPE
                    // Same layout as LN, read from the LPE part of the parsed block and reported
                    // under AUTOISO_RLPE identificators.
                    if (riso.LPE != null)
                    {
                        //RISO
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_RISO;
                        if (!float.IsNaN(riso.LPE.riso))
                        {
                            // Uses the same voltage-dependent table as LN, since all sections
                            // share the single UN value from bytes 2-3.
                            num_res = Format(ranges, riso.LPE.riso);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);

                        //UISO
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_UISO;
                        // Measured test voltage of this section; NaN gives "---".
                        if (!float.IsNaN(riso.LPE.uiso))
                        {
                            num_res = Format(Ranges.UisoVoltageRanges, riso.LPE.uiso);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else
                            res.Value = "---";
                        resultset.Results.Add(res);

                        //IL
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_IL;
                        if (!float.IsNaN(riso.LPE.IL))
                        {
                            num_res = Format(Ranges.CurrentRanges, riso.LPE.IL);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else
                            res.Value = "---";
                        resultset.Results.Add(res);

                        //limit
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_LIMITI;
                        // Limit flag for this section; "YES" or "NO".
                        res.Value = riso.LPE.Limit ? "YES" : "NO";
                        resultset.Results.Add(res);

                        //noise
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_NOISE;
                        res.Value = riso.LPE.NOISE ? "YES" : "NO";
                        resultset.Results.Add(res);

                        //time
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_TIME;
                        res.Value = riso.LPE.time.ToString() + " s";
                        resultset.Results.Add(res);

                        //points
                        if (riso.LPE.P1 != null)
                        {
                            // Point handling is identical to LN: each later point needs every
                            // earlier one, otherwise its six entries are "---".
                            resultset = GenerateRisoPoint
                                    (riso.LPE.P1, resultset, ranges,
                                    ResultIdentificator.AUTOISO_RLPE_RISO_t1,
                                    ResultIdentificator.AUTOISO_RLPE_UISO_t1,
                                    ResultIdentificator.AUTOISO_RLPE_IL_t1,
                                    ResultIdentificator.AUTOISO_RLPE_LIMITI_t1,
                                    ResultIdentificator.AUTOISO_RLPE_NOISE_t1,
                                    ResultIdentificator.AUTOISO_RLPE_TIME_t1
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.AUTOISO_RLPE_RISO_t1,
                                    ResultIdentificator.AUTOISO_RLPE_UISO_t1,
                                    ResultIdentificator.AUTOISO_RLPE_IL_t1,
                                    ResultIdentificator.AUTOISO_RLPE_LIMITI_t1,
                                    ResultIdentificator.AUTOISO_RLPE_NOISE_t1,
                                    ResultIdentificator.AUTOISO_RLPE_TIME_t1);

                        // P2 is reported only together with P1.
                        if (riso.LPE.P2 != null && riso.LPE.P1 != null)
                        {
                            resultset = GenerateRisoPoint
                                    (riso.LPE.P2, resultset, ranges,
                                    ResultIdentificator.AUTOISO_RLPE_RISO_t2,
                                    ResultIdentificator.AUTOISO_RLPE_UISO_t2,
                                    ResultIdentificator.AUTOISO_RLPE_IL_t2,
                                    ResultIdentificator.AUTOISO_RLPE_LIMITI_t2,
                                    ResultIdentificator.AUTOISO_RLPE_NOISE_t2,
                                    ResultIdentificator.AUTOISO_RLPE_TIME_t2
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.AUTOISO_RLPE_RISO_t2,
                                    ResultIdentificator.AUTOISO_RLPE_UISO_t2,
                                    ResultIdentificator.AUTOISO_RLPE_IL_t2,
                                    ResultIdentificator.AUTOISO_RLPE_LIMITI_t2,
                                    ResultIdentificator.AUTOISO_RLPE_NOISE_t2,
                                    ResultIdentificator.AUTOISO_RLPE_TIME_t2);

                        // P3 is reported only when P1 and P2 are both present.
                        if (riso.LPE.P3 != null && riso.LPE.P2 != null && riso.LPE.P1 != null)
                        {
                            resultset = GenerateRisoPoint
                                    (riso.LPE.P3, resultset, ranges,
                                    ResultIdentificator.AUTOISO_RLPE_RISO_t3,
                                    ResultIdentificator.AUTOISO_RLPE_UISO_t3,
                                    ResultIdentificator.AUTOISO_RLPE_IL_t3,
                                    ResultIdentificator.AUTOISO_RLPE_LIMITI_t3,
                                    ResultIdentificator.AUTOISO_RLPE_NOISE_t3,
                                    ResultIdentificator.AUTOISO_RLPE_TIME_t3
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.AUTOISO_RLPE_RISO_t3,
                                    ResultIdentificator.AUTOISO_RLPE_UISO_t3,
                                    ResultIdentificator.AUTOISO_RLPE_IL_t3,
                                    ResultIdentificator.AUTOISO_RLPE_LIMITI_t3,
                                    ResultIdentificator.AUTOISO_RLPE_NOISE_t3,
                                    ResultIdentificator.AUTOISO_RLPE_TIME_t3);

                        //AB1
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_AB1;
                        // AB1 under AB1 identificator only when bit 11 was clear.
                        if (uiso)
                        {
                            if (!float.IsNaN(riso.LPE.AB1))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LPE.AB1);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";
                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);

                        //AB2
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_AB2;
                        if (uiso)
                        {
                            if (!float.IsNaN(riso.LPE.AB2))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LPE.AB2);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);


                        //D/R
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_DAR;
                        // DAR entry takes AB1 only when bit 11 was set, the opposite condition to
                        // the AB1 entry above.
                        if (!uiso)
                        {
                            if (!float.IsNaN(riso.LPE.AB1))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LPE.AB1);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);
                        //A/B
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_PI;
                        if (!uiso)
                        {
                            if (!float.IsNaN(riso.LPE.AB2))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LPE.AB2);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);

                        //CAP
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RLPE_CAP;
                        if (!float.IsNaN(riso.LPE.Capacitance))
                        {
                            // Same "<1nF" floor as in the LN section.
                            if (riso.LPE.Capacitance < Ranges.CapRanges[0].MinValue)
                                res.Value = "<1nF";
                            else
                            {
                                num_res = Format(Ranges.CapRanges, riso.LPE.Capacitance);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);
                    }
                    #endregion LPE

                    #region NPE
                    // Third section, read from the NPE part and reported under AUTOISO_RNPE
                    // identificators, with the same 29-entry layout.
                    if (riso.NPE != null)
                    {
                        //RISO
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_RISO;
                        if (!float.IsNaN(riso.NPE.riso))
                        {
                            // Resistance formatted against the UN-dependent table.
                            num_res = Format(ranges, riso.NPE.riso);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);

                        //UISO
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_UISO;
                        if (!float.IsNaN(riso.NPE.uiso))
                        {
                            num_res = Format(Ranges.UisoVoltageRanges, riso.NPE.uiso);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else
                            res.Value = "---";
                        resultset.Results.Add(res);

                        //IL
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_IL;
                        // Leakage current; NaN gives "---".
                        if (!float.IsNaN(riso.NPE.IL))
                        {
                            num_res = Format(Ranges.CurrentRanges, riso.NPE.IL);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else
                            res.Value = "---";
                        resultset.Results.Add(res);

                        //limit
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_LIMITI;
                        res.Value = riso.NPE.Limit ? "YES" : "NO";
                        resultset.Results.Add(res);

                        //noise
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_NOISE;
                        res.Value = riso.NPE.NOISE ? "YES" : "NO";
                        resultset.Results.Add(res);

                        //time
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_TIME;
                        // Time text with " s" appended.
                        res.Value = riso.NPE.time.ToString() + " s";
                        resultset.Results.Add(res);

                        //points
                        if (riso.NPE.P1 != null)
                        {
                            // Points follow the same chaining rule as the other sections.
                            resultset = GenerateRisoPoint
                                    (riso.NPE.P1, resultset, ranges,
                                    ResultIdentificator.AUTOISO_RNPE_RISO_t1,
                                    ResultIdentificator.AUTOISO_RNPE_UISO_t1,
                                    ResultIdentificator.AUTOISO_RNPE_IL_t1,
                                    ResultIdentificator.AUTOISO_RNPE_LIMITI_t1,
                                    ResultIdentificator.AUTOISO_RNPE_NOISE_t1,
                                    ResultIdentificator.AUTOISO_RNPE_TIME_t1
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.AUTOISO_RNPE_RISO_t1,
                                    ResultIdentificator.AUTOISO_RNPE_UISO_t1,
                                    ResultIdentificator.AUTOISO_RNPE_IL_t1,
                                    ResultIdentificator.AUTOISO_RNPE_LIMITI_t1,
                                    ResultIdentificator.AUTOISO_RNPE_NOISE_t1,
                                    ResultIdentificator.AUTOISO_RNPE_TIME_t1);

                        if (riso.NPE.P2 != null && riso.NPE.P1 != null)
                        {
                            resultset = GenerateRisoPoint
                                    (riso.NPE.P2, resultset, ranges,
                                    ResultIdentificator.AUTOISO_RNPE_RISO_t2,
                                    ResultIdentificator.AUTOISO_RNPE_UISO_t2,
                                    ResultIdentificator.AUTOISO_RNPE_IL_t2,
                                    ResultIdentificator.AUTOISO_RNPE_LIMITI_t2,
                                    ResultIdentificator.AUTOISO_RNPE_NOISE_t2,
                                    ResultIdentificator.AUTOISO_RNPE_TIME_t2
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.AUTOISO_RNPE_RISO_t2,
                                    ResultIdentificator.AUTOISO_RNPE_UISO_t2,
                                    ResultIdentificator.AUTOISO_RNPE_IL_t2,
                                    ResultIdentificator.AUTOISO_RNPE_LIMITI_t2,
                                    ResultIdentificator.AUTOISO_RNPE_NOISE_t2,
                                    ResultIdentificator.AUTOISO_RNPE_TIME_t2);

                        if (riso.NPE.P3 != null && riso.NPE.P2 != null && riso.NPE.P1 != null)
                        {
                            resultset = GenerateRisoPoint
                                    (riso.NPE.P3, resultset, ranges,
                                    ResultIdentificator.AUTOISO_RNPE_RISO_t3,
                                    ResultIdentificator.AUTOISO_RNPE_UISO_t3,
                                    ResultIdentificator.AUTOISO_RNPE_IL_t3,
                                    ResultIdentificator.AUTOISO_RNPE_LIMITI_t3,
                                    ResultIdentificator.AUTOISO_RNPE_NOISE_t3,
                                    ResultIdentificator.AUTOISO_RNPE_TIME_t3
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.AUTOISO_RNPE_RISO_t3,
                                    ResultIdentificator.AUTOISO_RNPE_UISO_t3,
                                    ResultIdentificator.AUTOISO_RNPE_IL_t3,
                                    ResultIdentificator.AUTOISO_RNPE_LIMITI_t3,
                                    ResultIdentificator.AUTOISO_RNPE_NOISE_t3,
                                    ResultIdentificator.AUTOISO_RNPE_TIME_t3);

                        //AB1
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_AB1;
                        // AB1 reported only when bit 11 was clear.
                        if (uiso)
                        {
                            if (!float.IsNaN(riso.NPE.AB1))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.NPE.AB1);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";
                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);

                        //AB2
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_AB2;
                        if (uiso)
                        {
                            if (!float.IsNaN(riso.NPE.AB2))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.NPE.AB2);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);

                        //D/R
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_DAR;
                        // DAR takes AB1 only when bit 11 was set.
                        if (!uiso)
                        {
                            if (!float.IsNaN(riso.NPE.AB1))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.NPE.AB1);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);
                        //A/B
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_PI;
                        if (!uiso)
                        {
                            if (!float.IsNaN(riso.NPE.AB2))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.NPE.AB2);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);

                        //CAP
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.AUTOISO_RNPE_CAP;
                        if (!float.IsNaN(riso.NPE.Capacitance))
                        {
                            // Capacitance below the first range limit shows as "<1nF".
                            if (riso.NPE.Capacitance < Ranges.CapRanges[0].MinValue)
                                res.Value = "<1nF";
                            else
                            {
                                num_res = Format(Ranges.CapRanges, riso.NPE.Capacitance);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);
                    }
                    #endregion NPE

                }
                #region WORK
                else
                {
                    // Branch taken when WS_04 is false; only the LN part is used, and if it is
                    // null nothing at all is added, not even the marker or test voltage.
                    if (riso.LN != null)
                    {
                        //add r=riso function
                        res = new NorveLor.Structures.Base.Result();
                        // Marker entry under the RISO identificator instead of AUTOISO, so the two
                        // branches never emit the same identificators.
                        res.Identificator = ResultIdentificator.RISO;
                        res.Value = ResultIdentificator.function.ToString();
                        resultset.Results.Add(res);

                        //UN
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_UN;
                        // Test voltage is formatted here only inside the LN check, unlike the
                        // other branch where it is added unconditionally.
                        num_res = Format(Ranges.UnVoltageRanges, un_riso);
                        res.Value = num_res.Value + " " + num_res.Unit;
                        resultset.Results.Add(res);

                        //RISO
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_RISO;
                        if (!float.IsNaN(riso.LN.riso))
                        {
                            // Same voltage-dependent resistance formatting as the other branch,
                            // reported under RISO_RISO.
                            num_res = Format(ranges, riso.LN.riso);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);

                        //UISO
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_UISO;
                        if (!float.IsNaN(riso.LN.uiso))
                        {
                            num_res = Format(Ranges.UisoVoltageRanges, riso.LN.uiso);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else
                            res.Value = "---";
                        resultset.Results.Add(res);

                        //IL
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_IL;
                        if (!float.IsNaN(riso.LN.IL))
                        {
                            num_res = Format(Ranges.CurrentRanges, riso.LN.IL);
                            res.Value = num_res.Value + " " + num_res.Unit;
                        }
                        else
                            res.Value = "---";
                        resultset.Results.Add(res);

                        //limit
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_LIMITI;
                        // Limit flag as "YES" or "NO".
                        res.Value = riso.LN.Limit ? "YES" : "NO";
                        resultset.Results.Add(res);

                        //noise
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_NOISE;
                        res.Value = riso.LN.NOISE ? "YES" : "NO";
                        resultset.Results.Add(res);

                        //time
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_TIME;
                        res.Value = riso.LN.time.ToString() + " s";
                        resultset.Results.Add(res);

                        //points
                        if (riso.LN.P1 != null)
                        {
                            // The three points use RISO_*_t1..t3 identificators with the same rule
                            // that a point needs all earlier points.
                            resultset = GenerateRisoPoint
                                    (riso.LN.P1, resultset, ranges,
                                    ResultIdentificator.RISO_RISO_t1,
                                    ResultIdentificator.RISO_UISO_t1,
                                    ResultIdentificator.RISO_IL_t1,
                                    ResultIdentificator.RISO_LIMITI_t1,
                                    ResultIdentificator.RISO_NOISE_t1,
                                    ResultIdentificator.RISO_TIME_t1
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.RISO_RISO_t1,
                                    ResultIdentificator.RISO_UISO_t1,
                                    ResultIdentificator.RISO_IL_t1,
                                    ResultIdentificator.RISO_LIMITI_t1,
                                    ResultIdentificator.RISO_NOISE_t1,
                                    ResultIdentificator.RISO_TIME_t1);

                        if (riso.LN.P2 != null && riso.LN.P1 != null)
                        {
                            resultset = GenerateRisoPoint
                                    (riso.LN.P2, resultset, ranges,
                                    ResultIdentificator.RISO_RISO_t2,
                                    ResultIdentificator.RISO_UISO_t2,
                                    ResultIdentificator.RISO_IL_t2,
                                    ResultIdentificator.RISO_LIMITI_t2,
                                    ResultIdentificator.RISO_NOISE_t2,
                                    ResultIdentificator.RISO_TIME_t2
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.RISO_RISO_t2,
                                    ResultIdentificator.RISO_UISO_t2,
                                    ResultIdentificator.RISO_IL_t2,
                                    ResultIdentificator.RISO_LIMITI_t2,
                                    ResultIdentificator.RISO_NOISE_t2,
                                    ResultIdentificator.RISO_TIME_t2);

                        if (riso.LN.P3 != null && riso.LN.P2 != null && riso.LN.P1 != null)
                        {
                            resultset = GenerateRisoPoint
                                    (riso.LN.P3, resultset, ranges,
                                    ResultIdentificator.RISO_RISO_t3,
                                    ResultIdentificator.RISO_UISO_t3,
                                    ResultIdentificator.RISO_IL_t3,
                                    ResultIdentificator.RISO_LIMITI_t3,
                                    ResultIdentificator.RISO_NOISE_t3,
                                    ResultIdentificator.RISO_TIME_t3
                                    );
                        }
                        else resultset = GenerateRisoPoint_Empty(resultset, ResultIdentificator.RISO_RISO_t3,
                                    ResultIdentificator.RISO_UISO_t3,
                                    ResultIdentificator.RISO_IL_t3,
                                    ResultIdentificator.RISO_LIMITI_t3,
                                    ResultIdentificator.RISO_NOISE_t3,
                                    ResultIdentificator.RISO_TIME_t3);

                        //AB1
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_AB1;
                        // With bit 11 clear, AB1 and AB2 carry numbers and DAR and PI below are
                        // "---"; with it set, the reverse.
                        if (uiso)
                        {
                            if (!float.IsNaN(riso.LN.AB1))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LN.AB1);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";
                        }
                        else res.Value = "---";

                        resultset.Results.Add(res);
                        //AB2
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_AB2;
                        if (uiso)
                        {
                            if (!float.IsNaN(riso.LN.AB2))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LN.AB2);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);


                        //D/R
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_DAR;
                        if (!uiso)
                        {
                            if (!float.IsNaN(riso.LN.AB1))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LN.AB1);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);
                        //A/B
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_PI;
                        if (!uiso)
                        {
                            if (!float.IsNaN(riso.LN.AB2))
                            {
                                num_res = Format(Ranges.AbsorptionCoefRanges, riso.LN.AB2);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                            else res.Value = "---";

                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);

                        //CAP
                        res = new NorveLor.Structures.Base.Result();
                        res.Identificator = ResultIdentificator.RISO_CAP;
                        if (!float.IsNaN(riso.LN.Capacitance))
                        {
                            // Same "<1nF" floor for capacitance as in the other branch.
                            if (riso.LN.Capacitance < Ranges.CapRanges[0].MinValue)
                                res.Value = "<1nF";
                            else
                            {
                                num_res = Format(Ranges.CapRanges, riso.LN.Capacitance);
                                res.Value = num_res.Value + " " + num_res.Unit;
                            }
                        }
                        else res.Value = "---";
                        resultset.Results.Add(res);
                    }
                }
                #endregion WORK
                }

                #endregion RISO

                #region RCONT

                // Bit 7 marks a continuity reading; it is independent of bit 6, so a frame may
                // carry either section, both or neither, and neither gives an empty list.
                if (((flags >> 7) & 0x01) == 1)
                {
                    // Float at bytes 4-7 in host byte order; the frame must hold at least 8 bytes
                    // when this bit is set.
                    float rcont = BitConverter.ToSingle(data, 4);

                    //add rcont function
                    res = new NorveLor.Structures.Base.Result();
                    res.Identificator = ResultIdentificator.RCONT;
                    // Marker entry for continuity, built the same way as the insulation markers.
                    res.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(res);

                    res = new NorveLor.Structures.Base.Result();
                    res.Identificator = ResultIdentificator.RCONT_R;
                    // NaN gives "---"; other values go through RcontRanges, where out-of-range
                    // readings become "UFL" or a ">" limit text.
                    if (!float.IsNaN(rcont))
                    {
                        num_res = Format(Ranges.RcontRanges, rcont);
                        res.Value = num_res.Value + " " + num_res.Unit;
                    }
                    else res.Value = "---";
                    resultset.Results.Add(res);
                }
                #endregion RCONT


                // Names are attached only after all results exist, so the lookup covers every
                // entry, placeholders and markers included.
                MetersXmlHandler m = new MetersXmlHandler("header");
                // Each name is looked up by the identificator's enum name text, so renaming an
                // enum member changes which header name it receives.
                for (int i = 0; i < resultset.Results.Count; i++)
                    resultset.Results[i].Name = m.GetHeaderName(resultset.Results[i].Identificator.ToString());

                return resultset;
            }
            else
            {//synq and error frames

                // Frame kinds 1 to 3 produce an empty ResultSet without reading anything past the
                // flag word.
                return new ResultSet();
            }

        }

        /// <summary>
        /// Appends six entries for one point (resistance, voltage, current, limit, noise, time) in
        /// the same order as the placeholder helper, so a point's entry count is the same whether
        /// or not it exists.
        /// </summary>
        private ResultSet GenerateRisoPoint(RISO_POINT data, ResultSet resultset, NorveLor.Meters.MIC.MIC30.NumericResultRangeFormat[] RisoRanges,
            ResultIdentificator IDE_RISO, ResultIdentificator IDE_USIO, ResultIdentificator IDE_IL, ResultIdentificator IDE_LIMITI, ResultIdentificator IDE_NOISE, ResultIdentificator IDE_TIME)
        {
            NorveLor.Structures.Base.Result res = new NorveLor.Structures.Base.Result();
            NumericResultFormat num_res;

            //RISO
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_RISO;
            if (!float.IsNaN(data.riso))
            {
                // The caller passes the same UN-dependent table used for the section's main
                // resistance, so point values share its units and precision.
                num_res = Format(RisoRanges, data.riso);
                res.Value = num_res.Value + " " + num_res.Unit;
            }
            else res.Value = "---";
            resultset.Results.Add(res);

            //UISO
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_USIO;
            if (!float.IsNaN(data.uiso))
            {
                // Point voltage uses the fixed UisoVoltageRanges table, not the table passed in.
                num_res = Format(Ranges.UisoVoltageRanges, data.uiso);
                res.Value = num_res.Value + " " + num_res.Unit;
            }
            else
                res.Value = "---";
            resultset.Results.Add(res);

            //IL
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_IL;
            if (!float.IsNaN(data.IL))
            {
                num_res = Format(Ranges.CurrentRanges, data.IL);
                res.Value = num_res.Value + " " + num_res.Unit;
            }
            else
                res.Value = "---";
            resultset.Results.Add(res);

            //limit
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_LIMITI;
            // Booleans become "YES"/"NO"; they are never placeholders when the point exists.
            res.Value = data.Limit ? "YES" : "NO";
            resultset.Results.Add(res);

            //noise
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_NOISE;
            res.Value = data.NOISE ? "YES" : "NO";
            resultset.Results.Add(res);

            //time
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_TIME;
            // Time text is built the same way as for the section's main time entry.
            res.Value = data.time.ToString() + " s";
            resultset.Results.Add(res);

            // The same ResultSet instance that was passed in is modified and returned, so the
            // caller's reassignment changes nothing but is harmless.
            return resultset;

        }

        /// <summary>
        /// Emits six "---" entries under the given identificators, in the same order as
        /// GenerateRisoPoint, so every point slot appears in the output even when the point is
        /// absent.
        /// </summary>
        private ResultSet GenerateRisoPoint_Empty(ResultSet resultset, ResultIdentificator IDE_RISO, ResultIdentificator IDE_USIO, ResultIdentificator IDE_IL,
            ResultIdentificator IDE_LIMITI, ResultIdentificator IDE_NOISE, ResultIdentificator IDE_TIME)
        {
            NorveLor.Structures.Base.Result res = new NorveLor.Structures.Base.Result();

            //RISO
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_RISO;
            // The placeholder includes the boolean slots, which in a present point can only be
            // "YES" or "NO".
            res.Value = "---";
            resultset.Results.Add(res);

            //UISO
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_USIO;
            res.Value = "---";
            resultset.Results.Add(res);

            //IL
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_IL;
            res.Value = "---";
            resultset.Results.Add(res);

            //limit
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_LIMITI;
            res.Value = "---";
            resultset.Results.Add(res);

            //noise
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_NOISE;
            res.Value = "---";
            resultset.Results.Add(res);

            //time
            res = new NorveLor.Structures.Base.Result();
            res.Identificator = IDE_TIME;
            res.Value = "---";
            resultset.Results.Add(res);

            // Returns the instance it was given, matching GenerateRisoPoint so both can be used in
            // the same assignment.
            return resultset;
        }


        /// <summary>
        /// Builds the resistance table for a test voltage by placing the base ranges first and then
        /// exactly one voltage-band table; the caller passes the 16-bit voltage widened to float.
        /// </summary>
        private static NorveLor.Meters.MIC.MIC30.NumericResultRangeFormat[] GetRisoRanges(float UN)
        {
            List<NorveLor.Meters.MIC.MIC30.NumericResultRangeFormat> combined_ranges = new List<NorveLor.Meters.MIC.MIC30.NumericResultRangeFormat>();

            // Base ranges come first, and Format takes the first range that matches, so where a
            // base range and a band range overlap the base range wins.
            combined_ranges.AddRange(Ranges.RisoBaseRanges);

            // Each bound is inclusive at the top: 50 uses the 50 V table, 51 the 50-70 V table,
            // and 250 falls to the 200-300 V table.
            if (UN <= 50)
                combined_ranges.AddRange(Ranges.Riso50VRanges);
            else if (UN <= 70)
                combined_ranges.AddRange(Ranges.Riso50V_70VRanges);
            else if (UN <= 150)
                combined_ranges.AddRange(Ranges.Riso70V_150VRanges);
            else if (UN <= 200)
                combined_ranges.AddRange(Ranges.Riso150V_200VRanges);
            else if (UN <= 300)
                combined_ranges.AddRange(Ranges.Riso200V_300VRanges);
            else if (UN <= 350)
                combined_ranges.AddRange(Ranges.Riso300V_350VRanges);
            else if (UN <= 450)
                combined_ranges.AddRange(Ranges.Riso350V_450VRanges);
            else if (UN <= 600)
                combined_ranges.AddRange(Ranges.Riso450V_600VRanges);
            else if (UN <= 700)
                combined_ranges.AddRange(Ranges.Riso600V_700VRanges);
            else if (UN <= 800)
                combined_ranges.AddRange(Ranges.Riso700V_800VRanges);
            else if (UN <= 900)
                combined_ranges.AddRange(Ranges.Riso800V_900VRanges);
            else
                combined_ranges.AddRange(Ranges.Riso900V_1000VRanges);

            // A new array is built on each call, so callers never share or modify the static
            // tables through it.
            return combined_ranges.ToArray();
        }


        /// <summary>
        /// Converts a value to text using the first range whose half-open interval [MinValue,
        /// MaxValue) contains it, dividing by that range's Multiplicity and printing Resolution
        /// decimals; out-of-range values give "UFL" or a "&gt;" limit.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            //checking for nan and inf
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                // NaN and infinity return the text "error" with unit "unknown" and multiplicity 0,
                // so callers show "error unknown" for an infinite reading.
                return new NumericResultFormat("error", "unknown", 0);
            }

            // The underflow threshold is the first entry's MinValue, not the smallest MinValue in
            // the array; an empty array makes this index throw.
            float minrange = ranges[0].MinValue;

            int rangeindex = 0;
            // After a match, rangeindex keeps the matching index; without one it ends equal to
            // ranges.Length, which is what the check below tests.
            for (rangeindex = 0; rangeindex < ranges.Length; rangeindex++)
                if (ranges[rangeindex].MinValue <= value && value < ranges[rangeindex].MaxValue)
                    break; //found our range

            // Fixes "." as the decimal separator and removes grouping, so for example 12345
            // printed with zero decimals reads "12345" rather than containing a comma, whatever
            // the machine culture.
            CultureInfo culture = new CultureInfo("en-US");
            culture.NumberFormat.NumberDecimalSeparator = ".";
            culture.NumberFormat.NumberGroupSeparator = "";

            // Reached when no interval contains the value: either it lies below the first
            // MinValue, or it is above every range or sits in a gap between ranges, which is
            // reported as above the last range.
            if (rangeindex == ranges.Length) //none of the ranges succeeded
            {
                // Underflow returns "UFL" with an empty unit, so callers display "UFL " with a
                // trailing space.
                if (value < minrange)
                    return new NumericResultFormat("UFL", "", 1);

                NumericResultRangeFormat lr = ranges[ranges.Length - 1];
                // Half of one unit in the last displayed digit: Resolution 2 gives 0.005,
                // Resolution 0 gives 0.5.
                float rounder = 0.5f / (float)Math.Pow(10, lr.Resolution);

                // Prints the last range's limit in its own unit minus that half digit, for example
                // MaxValue 10000, Multiplicity 1000, Resolution 1 gives 10 minus 0.05, which is
                // 9.95, before formatting to one decimal with the ">" prefix.
                return new NumericResultFormat(">" + (lr.MaxValue / lr.Multiplicity - rounder).ToString("N" + lr.Resolution, culture),
                    lr.Unit, 1
                    );
            }
            else
            {
                // Scales into the range's unit, for example 2500 with Multiplicity 1000 becomes
                // 2.5, which with Resolution 1 prints as "2.5".
                value /= ranges[rangeindex].Multiplicity;
                // "N" with the range's Resolution rounds to that many decimals; the unit and
                // multiplicity of the matched range travel with the text.
                return new NumericResultFormat(value.ToString("N" + ranges[rangeindex].Resolution, culture),
                    ranges[rangeindex].Unit,
                    ranges[rangeindex].Multiplicity
                    );
            }

        }
    }
}
