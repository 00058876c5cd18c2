/*
 * Turns raw MIC-5005 frames into display rows. ParseVersionFrame checks an ASCII identification
 * frame and takes out the name and software version. ParseData reads a 16-bit flag word, wraps the
 * bytes in a RISO structure and appends ordered Result rows for each function block whose flag bit
 * is set. Each numeric value goes through the static Format method, which picks the first matching
 * NumericResultRangeFormat from a table in Ranges, scales the value by its Multiplicity and
 * formats it with its Resolution. RisoRanges picks the resistance table once per frame from the
 * nominal voltage. GenerateRisoPoint and GenerateEmptyRisoPoint append five rows per stored point,
 * filled or all "---", and ParseData finally names every row from the "header" section of
 * MetersXmlHandler.
 */
using System;
using System.Globalization;
using System.Text;

using NorveLor.Meters.MIC.MIC5005;
using MemoryStructure = NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    /// <summary>
    /// Holds no fields, so one instance can parse any number of frames in turn; only Format is
    /// static and can be called without an instance.
    /// </summary>
    internal class MIC5005Parser
    {
        /// <summary>
        /// Returns null when the frame is shorter than 14 bytes or does not start with "MIC-5005".
        /// Otherwise it returns a MeterBasicInformation with the first eight characters as the name
        /// and characters 10 to 13 as the software version. A null array throws at the length check
        /// instead of returning null.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Fourteen bytes is the least that lets Substring(0xA, 4) read characters 10 through
            // 13, because ASCII decoding yields one character per byte; the same check keeps
            // Substring(0, 8) in range.
            if (data.Length < 14)
                return null;

            MeterBasicInformation meter_info = new MeterBasicInformation();

            // Encoding.ASCII turns bytes above 0x7F into '?', so a frame with such bytes in its
            // first eight positions cannot pass the name check.
            string frame = Encoding.ASCII.GetString(data);
            // Every frame that passes the length check is logged with the model name before the
            // comparison, so rejected frames also appear in the log.
            Program_Log.LogError("Search: " + frame.ToString() + ": " + "MIC-5005");

            // The comparison is exact and case-sensitive on the first eight characters, so any
            // leading byte or padding before the name makes the frame fail.
            if (frame.Substring(0, 8) != "MIC-5005")
                return null;

            meter_info.MeterName = frame.Substring(0, 8);
            // 0xA skips the eight name characters and the two after them, which are not stored.
            // For a frame whose text begins "MIC-5005 v1.23", index 10 is '1', so the version
            // becomes "1.23".
            meter_info.SoftwareVersion = frame.Substring(0xA, 4);

            return meter_info;
        }

        /// <summary>
        /// Builds the result rows for one measurement record. Bytes 0 and 1 form the flag word: a
        /// nonzero value in bits 14 and 15 gives an empty set, and bits 0, 1 and 2 each enable one
        /// block (RISO, DDRISO, SVRISO). Blocks are appended in that order, so a flag with several
        /// of these bits set gives several blocks, one after another, in the same set. No other
        /// flag bits are read here.
        /// </summary>
        public Structures.Base.ResultSet ParseData(byte[] data)
        {
            RISO structure;
            Structures.Base.ResultSet resultset;
            NumericResultRangeFormat[] riso_range;
            UInt16 flag;
            Structures.Base.Result result;

            // BitConverter uses the host byte order, so on little-endian hosts data[0] is the low
            // byte; a flag of 0x0005 there enables the RISO and SVRISO blocks.
            flag = BitConverter.ToUInt16(data, 0);

            // there are some results not aquired
            if (((flag >> 0xE) & 3) != 0)
            {
                // Example: 0x4001 shifted right by 14 is 1, so nothing is returned even though the
                // RISO bit is set; this early return also skips the header naming step.
                return new Structures.Base.ResultSet();
            }

            // The RISO structure is built only after the completeness check, so an incomplete
            // record is never passed to it.
            structure = new RISO(data);
            resultset = new Structures.Base.ResultSet();

            // Chosen once from the nominal voltage and shared by the main resistance row and every
            // point row in all three blocks, so all resistances in one frame use the same scale
            // table.
            riso_range = RisoRanges(structure.unom);

            #region RISO

            // The RISO block adds, in this order, a function marker, nominal voltage, resistance,
            // test voltage, current, current-limit and noise flags, time, points 1 to 3, AB1, AB2,
            // DAR, PI and capacitance: 28 rows in total.
            if ((flag & 0x01) == 0x01)  // RISO
            {
                // Value holds the text of the function identifier, not a measurement; the row's
                // own identifier (RISO here) is what tells the blocks apart.
                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_UN;
                // unom is printed with the default ToString, so it follows the current culture and
                // gets no range scaling, unlike the rows built with Format.
                result.Value = structure.unom.ToString() + " V";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO;
                // A NaN reading becomes "---" before Format is called; if Format received it, it
                // would return "error" with the unit "unknown".
                if (!float.IsNaN(structure.riso))
                {
                    NumericResultFormat formated_riso = Format(riso_range, structure.riso);
                    result.Value = formated_riso.Value + " " + formated_riso.Unit;
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
                if (!float.IsNaN(structure.uiso))
                {
                    // Test voltage and current use fixed tables from Ranges, not the table that
                    // depends on the nominal voltage.
                    NumericResultFormat formated_output_voltage = Format(Ranges.UisoVoltageRanges, structure.uiso);
                    result.Value = formated_output_voltage.Value + " " + formated_output_voltage.Unit;
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_IL;
                if (!float.IsNaN(structure.il))
                {
                    NumericResultFormat formated_current = Format(Ranges.CurrentRanges, structure.il);
                    result.Value = formated_current.Value + " " + formated_current.Unit;
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI;
                // Flag rows print plain YES or NO and never "---".
                result.Value = structure.LimitI ? "YES" : "NO";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_NOISE;
                result.Value = structure.Noise ? "YES" : "NO";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                // Times of 6000 or more print as "---"; smaller values print as their default text
                // with an " s" suffix, so 120 becomes "120 s".
                if (structure.Time >= 6000)
                    result.Value = "---";
                else
                    result.Value = structure.Time.ToString() + " s";
                resultset.Results.Add(result);

                // Each point adds five rows even when it is absent: a null point still takes its
                // slots with "---" through GenerateEmptyRisoPoint, so the t2 rows always follow
                // the t1 rows.
                if (structure.P1 != null)
                    resultset = GenerateRisoPoint(structure.P1,
                                              resultset,
                                              riso_range,
                                              MemoryStructure.ResultIdentificator.RISO_RISO_t1,
                                              MemoryStructure.ResultIdentificator.RISO_UISO_t1,
                                              MemoryStructure.ResultIdentificator.RISO_IL_t1,
                                              MemoryStructure.ResultIdentificator.RISO_LIMITI_t1,
                                              MemoryStructure.ResultIdentificator.RISO_TIME_t1);
                else
                    resultset = GenerateEmptyRisoPoint(structure.P1,
                                                   resultset,
                                                   MemoryStructure.ResultIdentificator.RISO_RISO_t1,
                                                   MemoryStructure.ResultIdentificator.RISO_UISO_t1,
                                                   MemoryStructure.ResultIdentificator.RISO_IL_t1,
                                                   MemoryStructure.ResultIdentificator.RISO_LIMITI_t1,
                                                   MemoryStructure.ResultIdentificator.RISO_TIME_t1);



                if (structure.P2 != null)
                    resultset = GenerateRisoPoint(structure.P2,
                                              resultset,
                                              riso_range,
                                              MemoryStructure.ResultIdentificator.RISO_RISO_t2,
                                              MemoryStructure.ResultIdentificator.RISO_UISO_t2,
                                              MemoryStructure.ResultIdentificator.RISO_IL_t2,
                                              MemoryStructure.ResultIdentificator.RISO_LIMITI_t2,
                                              MemoryStructure.ResultIdentificator.RISO_TIME_t2);
                else
                    resultset = GenerateEmptyRisoPoint(structure.P2,
                                                   resultset,
                                                   MemoryStructure.ResultIdentificator.RISO_RISO_t2,
                                                   MemoryStructure.ResultIdentificator.RISO_UISO_t2,
                                                   MemoryStructure.ResultIdentificator.RISO_IL_t2,
                                                   MemoryStructure.ResultIdentificator.RISO_LIMITI_t2,
                                                   MemoryStructure.ResultIdentificator.RISO_TIME_t2);


                if (structure.P3 != null)
                    resultset = GenerateRisoPoint(structure.P3,
                                              resultset,
                                              riso_range,
                                              MemoryStructure.ResultIdentificator.RISO_RISO_t3,
                                              MemoryStructure.ResultIdentificator.RISO_UISO_t3,
                                              MemoryStructure.ResultIdentificator.RISO_IL_t3,
                                              MemoryStructure.ResultIdentificator.RISO_LIMITI_t3,
                                              MemoryStructure.ResultIdentificator.RISO_TIME_t3);
                else
                    resultset = GenerateEmptyRisoPoint(structure.P3,
                                                   resultset,
                                                   MemoryStructure.ResultIdentificator.RISO_RISO_t3,
                                                   MemoryStructure.ResultIdentificator.RISO_UISO_t3,
                                                   MemoryStructure.ResultIdentificator.RISO_IL_t3,
                                                   MemoryStructure.ResultIdentificator.RISO_LIMITI_t3,
                                                   MemoryStructure.ResultIdentificator.RISO_TIME_t3);


                // AB1_AB2 decides which pair of rows gets the two stored ratios. When it is true,
                // AB1 and AB2 are shown and DAR and PI print "---"; when it is false, AB1 is shown
                // as DAR and AB2 as PI, and the AB rows print "---". All four rows are added
                // either way, so the row count does not change.
                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_AB1;
                if (structure.AB1_AB2)
                {
                    if (!float.IsNaN(structure.AB1))
                    {
                        NumericResultFormat state_ratio_ab1 = Format(Ranges.AbsorptionCoefRanges, structure.AB1);
                        result.Value = state_ratio_ab1.Value + " " + state_ratio_ab1.Unit;
                    }
                    else
                        result.Value = "---";
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_AB2;
                if (structure.AB1_AB2)
                {
                    if (!float.IsNaN(structure.AB2))
                    {
                        NumericResultFormat state_ratio_ab2 = Format(Ranges.AbsorptionCoefRanges, structure.AB2);
                        result.Value = state_ratio_ab2.Value + " " + state_ratio_ab2.Unit;
                    }
                    else
                        result.Value = "---";
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_DAR;
                if (structure.AB1_AB2 == false)
                {
                    if (!float.IsNaN(structure.AB1))
                    {
                        NumericResultFormat state_ratio_dar = Format(Ranges.AbsorptionCoefRanges, structure.AB1);
                        result.Value = state_ratio_dar.Value + " " + state_ratio_dar.Unit;
                    }
                    else
                        result.Value = "---";
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_PI;
                if (structure.AB1_AB2 == false)
                {
                    if (!float.IsNaN(structure.AB2))
                    {
                        NumericResultFormat state_ratio_pi = Format(Ranges.AbsorptionCoefRanges, structure.AB2);
                        result.Value = state_ratio_pi.Value + " " + state_ratio_pi.Unit;
                    }
                    else
                        result.Value = "---";
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_CAP;
                if (!float.IsNaN(structure.CAP))
                {
                    // A capacitance below the first CapRanges entry prints the fixed text "<1nF"
                    // instead of Format's "UFL". Only values at or above that minimum go through
                    // Format, where a value above the table still yields a ">" text.
                    if (structure.CAP < Ranges.CapRanges[0].MinValue)
                        result.Value = "<1nF";
                    else
                    {
                        NumericResultFormat formated_capacity = Format(Ranges.CapRanges, structure.CAP);
                        result.Value = formated_capacity.Value + " " + formated_capacity.Unit;
                    }
                }
                else
                    result.Value = "---";

                resultset.Results.Add(result);
            }

            #endregion RISO

            #region DDRISO

            // The DDRISO block has no current-limit, noise or point rows. It adds eight rows:
            // function marker, nominal voltage, resistance, test voltage, current, time, DD
            // coefficient and capacitance. It reuses the RISO_* identifiers for the shared rows,
            // so only its first row tells it apart from the other blocks.
            if (0x01 == ((flag >> 0x01) & 0x01))  // DDRISO
            {
                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.DDRISO;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_UN;
                result.Value = structure.unom.ToString() + " V";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO;
                if (!float.IsNaN(structure.riso))
                {
                    NumericResultFormat formated_riso = Format(riso_range, structure.riso);
                    result.Value = formated_riso.Value + " " + formated_riso.Unit;
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
                if (!float.IsNaN(structure.uiso))
                {
                    NumericResultFormat formated_output_voltage = Format(Ranges.UisoVoltageRanges, structure.uiso);
                    result.Value = formated_output_voltage.Value + " " + formated_output_voltage.Unit;
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_IL;
                if (!float.IsNaN(structure.il))
                {
                    NumericResultFormat formated_current = Format(Ranges.CurrentRanges, structure.il);
                    result.Value = formated_current.Value + " " + formated_current.Unit;
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                if (structure.Time >= 6000)
                    result.Value = "---";
                else
                    result.Value = structure.Time.ToString() + " s";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_DD_COEFF;
                // When the DD measurement was cancelled, or DD is NaN, the coefficient row prints
                // "---".
                if (structure.DDCanceled == false)
                {
                    if (!float.IsNaN(structure.DD))
                    {
                        // coeff stays 0 when |DD| is below 2.5e-10 or CAP is below 1e-9; a NaN CAP
                        // also fails the comparison and leaves 0.
                        float coeff = 0;

                        // Worked example: DD = -1e-9, uiso = 500 and CAP = 1e-6 give 1e-9 / 5e-4 =
                        // 2e-6, times 1000 = 0.002. The sign of DD is dropped, and a zero uiso
                        // makes the quotient infinite, for which Format returns "error".
                        if ((Math.Abs(structure.DD) >= 2.5e-10) && (structure.CAP >= 1e-9)) //vypocet
                            coeff = (Math.Abs(structure.DD) / ((structure.uiso) * structure.CAP)) * 1000;

                        // A coefficient below the first RisoDDRanges entry comes back as "UFL" and
                        // is shown as "< 0.001". This includes the 0 left by the threshold check
                        // whenever that first range starts above 0, and the unit is then the empty
                        // string that Format gives with UFL.
                        NumericResultFormat state_DD_coeff = Format(Ranges.RisoDDRanges, coeff);
                        if (state_DD_coeff.Value == "UFL")
                            state_DD_coeff.Value = "< 0.001";
                        if (state_DD_coeff.Value == "OFL")
                            state_DD_coeff.Value = "> 9.999";

                        result.Value = state_DD_coeff.Value + " " + state_DD_coeff.Unit;
                    }
                    else
                        result.Value = "---";
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_CAP;
                if (!float.IsNaN(structure.CAP))
                {
                    if (structure.CAP < Ranges.CapRanges[0].MinValue)
                        result.Value = "<1nF";
                    else
                    {
                        NumericResultFormat formated_capacity = Format(Ranges.CapRanges, structure.CAP);
                        result.Value = formated_capacity.Value + " " + formated_capacity.Unit;
                    }
                }
                else
                    result.Value = "---";

                resultset.Results.Add(result);
            }

            #endregion DDRISO

            #region SVRISO

            // The SVRISO block matches the RISO block up to the time row. It then adds points 1 to
            // 5 and capacitance, with no AB, DAR or PI rows: 34 rows in total.
            if (0x01 == ((flag >> 0x02) & 0x01))  // SVRisoV
            {
                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.SVRISO;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_UN;
                result.Value = structure.unom.ToString() + " V";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO;
                if (!float.IsNaN(structure.riso))
                {
                    NumericResultFormat formated_riso = Format(riso_range, structure.riso);
                    result.Value = formated_riso.Value + " " + formated_riso.Unit;
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
                if (!float.IsNaN(structure.uiso))
                {
                    NumericResultFormat formated_output_voltage = Format(Ranges.UisoVoltageRanges, structure.uiso);
                    result.Value = formated_output_voltage.Value + " " + formated_output_voltage.Unit;
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_IL;
                if (!float.IsNaN(structure.il))
                {
                    NumericResultFormat formated_current = Format(Ranges.CurrentRanges, structure.il);
                    result.Value = formated_current.Value + " " + formated_current.Unit;
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI;
                result.Value = structure.LimitI ? "YES" : "NO";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_NOISE;
                result.Value = structure.Noise ? "YES" : "NO";
                resultset.Results.Add(result);

                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME;
                if (structure.Time >= 6000)
                    result.Value = "---";
                else
                    result.Value = structure.Time.ToString() + " s";
                resultset.Results.Add(result);

                // Points 1 to 3 are filled exactly as in the RISO block, with the same t1 to t3
                // identifiers, so they share header names with it.
                if (structure.P1 != null)
                    resultset = GenerateRisoPoint(structure.P1,
                                              resultset,
                                              riso_range,
                                              MemoryStructure.ResultIdentificator.RISO_RISO_t1,
                                              MemoryStructure.ResultIdentificator.RISO_UISO_t1,
                                              MemoryStructure.ResultIdentificator.RISO_IL_t1,
                                              MemoryStructure.ResultIdentificator.RISO_LIMITI_t1,
                                              MemoryStructure.ResultIdentificator.RISO_TIME_t1);
                else
                    resultset = GenerateEmptyRisoPoint(structure.P1,
                                                   resultset,
                                                   MemoryStructure.ResultIdentificator.RISO_RISO_t1,
                                                   MemoryStructure.ResultIdentificator.RISO_UISO_t1,
                                                   MemoryStructure.ResultIdentificator.RISO_IL_t1,
                                                   MemoryStructure.ResultIdentificator.RISO_LIMITI_t1,
                                                   MemoryStructure.ResultIdentificator.RISO_TIME_t1);



                if (structure.P2 != null)
                    resultset = GenerateRisoPoint(structure.P2,
                                              resultset,
                                              riso_range,
                                              MemoryStructure.ResultIdentificator.RISO_RISO_t2,
                                              MemoryStructure.ResultIdentificator.RISO_UISO_t2,
                                              MemoryStructure.ResultIdentificator.RISO_IL_t2,
                                              MemoryStructure.ResultIdentificator.RISO_LIMITI_t2,
                                              MemoryStructure.ResultIdentificator.RISO_TIME_t2);
                else
                    resultset = GenerateEmptyRisoPoint(structure.P2,
                                                   resultset,
                                                   MemoryStructure.ResultIdentificator.RISO_RISO_t2,
                                                   MemoryStructure.ResultIdentificator.RISO_UISO_t2,
                                                   MemoryStructure.ResultIdentificator.RISO_IL_t2,
                                                   MemoryStructure.ResultIdentificator.RISO_LIMITI_t2,
                                                   MemoryStructure.ResultIdentificator.RISO_TIME_t2);


                if (structure.P3 != null)
                    resultset = GenerateRisoPoint(structure.P3,
                                              resultset,
                                              riso_range,
                                              MemoryStructure.ResultIdentificator.RISO_RISO_t3,
                                              MemoryStructure.ResultIdentificator.RISO_UISO_t3,
                                              MemoryStructure.ResultIdentificator.RISO_IL_t3,
                                              MemoryStructure.ResultIdentificator.RISO_LIMITI_t3,
                                              MemoryStructure.ResultIdentificator.RISO_TIME_t3);
                else
                    resultset = GenerateEmptyRisoPoint(structure.P3,
                                                   resultset,
                                                   MemoryStructure.ResultIdentificator.RISO_RISO_t3,
                                                   MemoryStructure.ResultIdentificator.RISO_UISO_t3,
                                                   MemoryStructure.ResultIdentificator.RISO_IL_t3,
                                                   MemoryStructure.ResultIdentificator.RISO_LIMITI_t3,
                                                   MemoryStructure.ResultIdentificator.RISO_TIME_t3);


                // Points 4 and 5 appear only in this block; the RISO block does not read P4 or P5.
                if (structure.P4 != null)
                    resultset = GenerateRisoPoint(structure.P4,
                                              resultset,
                                              riso_range,
                                              MemoryStructure.ResultIdentificator.RISO_RISO_t4,
                                              MemoryStructure.ResultIdentificator.RISO_UISO_t4,
                                              MemoryStructure.ResultIdentificator.RISO_IL_t4,
                                              MemoryStructure.ResultIdentificator.RISO_LIMITI_t4,
                                              MemoryStructure.ResultIdentificator.RISO_TIME_t4);
                else
                    resultset = GenerateEmptyRisoPoint(structure.P4,
                                                   resultset,
                                                   MemoryStructure.ResultIdentificator.RISO_RISO_t4,
                                                   MemoryStructure.ResultIdentificator.RISO_UISO_t4,
                                                   MemoryStructure.ResultIdentificator.RISO_IL_t4,
                                                   MemoryStructure.ResultIdentificator.RISO_LIMITI_t4,
                                                   MemoryStructure.ResultIdentificator.RISO_TIME_t4);


                if (structure.P5 != null)
                    resultset = GenerateRisoPoint(structure.P5,
                                              resultset,
                                              riso_range,
                                              MemoryStructure.ResultIdentificator.RISO_RISO_t5,
                                              MemoryStructure.ResultIdentificator.RISO_UISO_t5,
                                              MemoryStructure.ResultIdentificator.RISO_IL_t5,
                                              MemoryStructure.ResultIdentificator.RISO_LIMITI_t5,
                                              MemoryStructure.ResultIdentificator.RISO_TIME_t5);
                else
                    resultset = GenerateEmptyRisoPoint(structure.P5,
                                                   resultset,
                                                   MemoryStructure.ResultIdentificator.RISO_RISO_t5,
                                                   MemoryStructure.ResultIdentificator.RISO_UISO_t5,
                                                   MemoryStructure.ResultIdentificator.RISO_IL_t5,
                                                   MemoryStructure.ResultIdentificator.RISO_LIMITI_t5,
                                                   MemoryStructure.ResultIdentificator.RISO_TIME_t5);

                // Capacitance closes the SVRISO block with the same "<1nF" rule as the other two
                // blocks.
                result = new Structures.Base.Result();
                result.Identificator = MemoryStructure.ResultIdentificator.RISO_CAP;
                if (!float.IsNaN(structure.CAP))
                {
                    if (structure.CAP < Ranges.CapRanges[0].MinValue)
                        result.Value = "<1nF";
                    else
                    {
                        NumericResultFormat formated_capacity = Format(Ranges.CapRanges, structure.CAP);
                        result.Value = formated_capacity.Value + " " + formated_capacity.Unit;
                    }
                }
                else
                    result.Value = "---";

                resultset.Results.Add(result);
            }

            #endregion

            // Names are filled only after every block is built, with one lookup per row keyed by
            // the identifier's text. Because blocks reuse identifiers such as RISO_UN, those rows
            // get the same name in each block.
            MetersXmlHandler column_name_parser = new MetersXmlHandler("header");

            for (int i = 0; i < resultset.Results.Count; i++)
                resultset.Results[i].Name = column_name_parser.GetHeaderName(resultset.Results[i].Identificator.ToString());

            return resultset;
        }

        /// <summary>
        /// Appends resistance, test voltage, current, current-limit and time rows for one point and
        /// returns the set it was given. The identifiers come in as parameters, so the same code
        /// serves t1 to t5. It formats like the main rows: NaN gives "---", resistance uses the
        /// frame's riso_range, and a time of 6000 or more gives "---".
        /// </summary>
        private Structures.Base.ResultSet GenerateRisoPoint(RISOPoint data,
                                                        Structures.Base.ResultSet resultset,
                                                        NumericResultRangeFormat[] riso_range,
                                                        MemoryStructure.ResultIdentificator IDE_RISO,
                                                        MemoryStructure.ResultIdentificator IDE_UISO,
                                                        MemoryStructure.ResultIdentificator IDE_IL,
                                                        MemoryStructure.ResultIdentificator IDE_LIMITI,
                                                        MemoryStructure.ResultIdentificator IDE_TIME)
        {
            Structures.Base.Result result = new Structures.Base.Result();
            result.Identificator = IDE_RISO;
            if (!float.IsNaN(data.riso))
            {
                NumericResultFormat formated_riso = Format(riso_range, data.riso);
                result.Value = formated_riso.Value + " " + formated_riso.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Structures.Base.Result();
            result.Identificator = IDE_UISO;
            if (!float.IsNaN(data.uiso))
            {
                NumericResultFormat formated_output_voltage = Format(Ranges.UisoVoltageRanges, data.uiso);
                result.Value = formated_output_voltage.Value + " " + formated_output_voltage.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Structures.Base.Result();
            result.Identificator = IDE_IL;
            if (!float.IsNaN(data.il))
            {
                NumericResultFormat formated_current = Format(Ranges.CurrentRanges, data.il);
                result.Value = formated_current.Value + " " + formated_current.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Structures.Base.Result();
            result.Identificator = IDE_LIMITI;
            // Points report only the current-limit flag; there is no noise row per point.
            result.Value = data.LimitI ? "YES" : "NO";
            resultset.Results.Add(result);

            result = new Structures.Base.Result();
            result.Identificator = IDE_TIME;
            if (data.Time >= 6000)
                result.Value = "---";
            else
                result.Value = data.Time.ToString() + " s";
            resultset.Results.Add(result);

            return resultset;
        }

        /// <summary>
        /// Appends the same five identifiers as GenerateRisoPoint, in the same order, each with
        /// "---". ParseData calls it when the point is null, so a missing point leaves no gap in
        /// the row layout.
        /// </summary>
        private Structures.Base.ResultSet GenerateEmptyRisoPoint(RISOPoint data,
                                                        Structures.Base.ResultSet resultset,
                                                        MemoryStructure.ResultIdentificator IDE_RISO,
                                                        MemoryStructure.ResultIdentificator IDE_UISO,
                                                        MemoryStructure.ResultIdentificator IDE_IL,
                                                        MemoryStructure.ResultIdentificator IDE_LIMITI,
                                                        MemoryStructure.ResultIdentificator IDE_TIME)
        {
            Structures.Base.Result result = new Structures.Base.Result();
            result.Identificator = IDE_RISO;
            result.Value = "---";
            resultset.Results.Add(result);

            result = new Structures.Base.Result();
            result.Identificator = IDE_UISO;
            result.Value = "---";
            resultset.Results.Add(result);

            result = new Structures.Base.Result();
            result.Identificator = IDE_IL;
            result.Value = "---";
            resultset.Results.Add(result);

            result = new Structures.Base.Result();
            result.Identificator = IDE_LIMITI;
            result.Value = "---";
            resultset.Results.Add(result);

            result = new Structures.Base.Result();
            result.Identificator = IDE_TIME;
            result.Value = "---";
            resultset.Results.Add(result);

            return resultset;
        }

        /// <summary>
        /// Converts a raw value to display text using the first range where MinValue &lt;= value
        /// &lt; MaxValue, so the earlier entry wins if ranges overlap. For a range with MinValue
        /// 1000, MaxValue 1e6, Multiplicity 1000 and Resolution 1, a value of 2500 becomes 2.5,
        /// prints as "2.5" and carries that range's unit and multiplicity 1000.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // Infinity and NaN return the value "error", the unit "unknown" and multiplicity 0
            // before any range is read.
            if (Single.IsInfinity(value) || Single.IsNaN(value))
                return new NumericResultFormat("error", "unknown", 0.0f);

            // top indexes the last entry, whose MaxValue, Multiplicity, Resolution and Unit build
            // the overflow text.
            int top = ranges.Length - 1;
            int index = 0;
            // Read before the search for the underflow test, so ranges must hold at least one
            // entry; an empty array throws IndexOutOfRangeException here.
            float out_of_range_min = ranges[0].MinValue;
            // When nothing matches, index ends equal to ranges.Length, which is the signal tested
            // below.
            for (index = 0; index < ranges.Length; index++)
                if ((ranges[index].MinValue <= value) && (value < ranges[index].MaxValue))
                    break;

            // A new en-US culture with "." as the decimal separator and no group separator makes
            // the output independent of the host locale: 12345.6 with Resolution 1 prints
            // "12345.6", not "12,345.6" or "12345,6".
            CultureInfo formatter = new CultureInfo("en-US");
            formatter.NumberFormat.NumberDecimalSeparator = ".";
            formatter.NumberFormat.NumberGroupSeparator = "";

            if (index == ranges.Length)
            {
                // Only ranges[0].MinValue is compared here; a value below it returns "UFL" with an
                // empty unit and multiplicity 1.
                if (value < out_of_range_min)
                    return new NumericResultFormat("UFL", "", 1.0f);
                // Any other unmatched value, whether above the top range or in a gap between
                // ranges, returns ">" followed by the top range's upper bound in its unit, minus
                // half a step of its resolution.
                NumericResultRangeFormat riso_top = ranges[top];
                // Example: Resolution 2 gives 0.5 / 100 = 0.005, so with MaxValue / Multiplicity =
                // 1000 the bound becomes 1000 - 0.005 = 999.995 before it is formatted with N2.
                float rounding = 0.5f / (float)Math.Pow(10.0, (double)riso_top.Resolution);
                return new NumericResultFormat(">" + (riso_top.MaxValue / riso_top.Multiplicity - rounding).ToString("N" + riso_top.Resolution.ToString(), formatter), riso_top.Unit, 1.0f);
            }
            else
            {
                // Rounding happens only in ToString, after the range is fixed: with Resolution 1,
                // a scaled 999.96 prints as "1000.0" in this range's unit.
                value /= (ranges[index]).Multiplicity;
                // tady pocita zaokrouhleni nahoru a padne do dalsiho rozsahu misto
                // toho aby se vratilo to co ma zbyt: " > 999.5" m.scale()

                return new NumericResultFormat(value.ToString("N" + (ranges[index]).Resolution.ToString(), formatter), (ranges[index]).Unit, (ranges[index]).Multiplicity);
            }
        }

        /// <summary>
        /// Maps the nominal voltage to a resistance table in half-open steps: Up below 100 uses
        /// Riso50VRanges, 100 up to but not including 250 uses Riso100VRanges, and so on up to 5000
        /// and above for Riso5000VRanges. Each threshold belongs to the higher table, so exactly
        /// 500 selects Riso500VRanges.
        /// </summary>
        private NumericResultRangeFormat[] RisoRanges(float Up)
        {
            NumericResultRangeFormat[] ranges = null;

            if (Up < 100)
                ranges = Ranges.Riso50VRanges;
            else if (Up < 250)
                ranges = Ranges.Riso100VRanges;
            else if (Up < 500)
                ranges = Ranges.Riso250VRanges;
            else if (Up < 750)
                ranges = Ranges.Riso500VRanges;
            else if (Up < 1000)
                ranges = Ranges.Riso750VRanges;
            else if (Up < 1500)
                ranges = Ranges.Riso1000VRanges;
            else if (Up < 2000)
                ranges = Ranges.Riso1500VRanges;
            else if (Up < 2500)
                ranges = Ranges.Riso2000VRanges;
            else if (Up < 3000)
                ranges = Ranges.Riso2500VRanges;
            else if (Up < 3500)
                ranges = Ranges.Riso3000VRanges;
            else if (Up < 4000)
                ranges = Ranges.Riso3500VRanges;
            else if (Up < 5000)
                ranges = Ranges.Riso4000VRanges;
            else if (Up >= 5000)
                ranges = Ranges.Riso5000VRanges;
            else
                ranges = null;

            // null is returned only when Up is NaN, because every ordered comparison with NaN is
            // false, including the final Up >= 5000 test.
            return ranges;
        }
    }
}
