/*
 * Turns decoded insulation-resistance and continuity-resistance records into labelled text rows
 * appended, in a fixed order, to a ResultSet. Generate_RISO and Generate_RCONT each write one
 * Result per quantity. Generate_SVnISO reuses Generate_RISO or Generate_AUTOISO for one
 * step-voltage section and relabels that section's heading row. Every numeric value goes through
 * Format, which finds the display range holding the value and returns text, unit, multiplier and
 * the rounded number. Insulation readings use a range table chosen from the nominal test voltage
 * by RisoRanges, which also supplies the text shown when a reading is over range; readings stored
 * as NaN are shown as "---".
 */
using NorveLor.Meters.MIC.MIC10k1;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using System;
using System.Globalization;
using System.Linq;

namespace NorveLor.Meters
{
    partial class MIC10k1Parser
    {
        /// <summary>
        /// Page identifiers stored as 16-bit values; Free takes the all-ones value 0xFFFF, and
        /// BadPages is the highest value below Description's 0x8000.
        /// </summary>
        private enum PageID : ushort
        {
            TreeIdxRoot  = 0,
            TreeIdxLeaf0 = 1, // four consequent IDs are used
            BadPages = 0x7FFF,
            Description  = 0x8000,
            TwoPoints    = 0x9000,

            PointPart0   = 0xA000, //fotur consequent IDs are used
            PointPart1 = 0xA001,
            PointPart2 = 0xA002,
            PointPart3 = 0xA003,

            Free = 0xFFFF
        }

        private struct Registration
        {
            public ushort RISO;
            public ushort DD;
            public ushort SV;
            public ushort BURN;
        }
        /// <summary>
        /// Step-voltage sections numbered 0 to 4, so a step can serve as a zero-based index, and
        /// ToString gives "SV1" to "SV5" for the log line in Generate_SVnISO.
        /// </summary>
        private enum SV
        {
            SV1 = 0,
            SV2,
            SV3,
            SV4,
            SV5
        }
        /// <summary>
        /// Offsets of eleven consecutive blocks: each entry is the previous offset plus the
        /// previous ClientSize entry, e.g. 70 + 484 = 554, so the blocks sit back to back and the
        /// last one ends at 3523 + 486 = 4009.
        /// </summary>
        private int[] ClientOffset = new int[] {    0,
                                                    38,
                                                    70,
                                                    554,
                                                    579,
                                                    1103,
                                                    1587,
                                                    2071,
                                                    2555,
                                                    3039,
                                                    3523,
            };
        /// <summary>
        /// Lengths that pair with ClientOffset index by index; both arrays must keep the same count
        /// and order, or the offsets no longer match the sizes.
        /// </summary>
        private int[] ClientSize = new int[] {     38,
                                                   32,
                                                   484,
                                                   25,
                                                   524,
                                                   484,
                                                   484,
                                                   484,
                                                   484,
                                                   484,
                                                   486,
            };

        /// <summary>
        /// Each step-voltage section (SV1 to SV5) is a whole RISO record of one step. It gives the
        /// same rows as a plain or auto-ISO insulation measurement, under an SVRISO function row
        /// in place of the RISO or AUTOISO one, as the other MIC parsers head their SV groups.
        /// </summary>
        private ResultSet Generate_SVnISO(RISO data, ResultSet resultset, SV step, bool supportLength)
        {
            // Writes the step name and record type through the error log before any rows are
            // added.
            Program_Log.LogError("Read Data: " + step.ToString() + " type " + data.Typ_riso.ToString());
            // Row count before this step's rows are appended, i.e. the index where the first new
            // row will land, so the relabel below touches only this section and never rows from
            // earlier steps.
            int first = resultset.Results.Count;
            // A two-wire record goes through Generate_RISO; every other record type goes through
            // Generate_AUTOISO.
            if (data.Typ_riso == TYPE_RISO.Wire_2)
            {
                resultset = Generate_RISO(data, resultset, supportLength);
            }
            else
            {
                resultset = Generate_AUTOISO(data, resultset, supportLength);
            }
            // Generate_RISO adds its RISO function row first, so the row at index first becomes
            // the SVRISO heading; the guard skips the relabel when the generator added no rows.
            if (resultset.Results.Count > first)
            {
                resultset.Results[first].Identificator = ResultIdentificator.SVRISO;
            }
            return resultset;
        }

        /// <summary>
        /// Builds the row list for a two-wire insulation measurement from data.Wire2, always in the
        /// same order, with the length rows depending on supportLength. Two locals carry state down
        /// the method. overflowFlag is set when the main reading, the capacitance or the cable
        /// length is over range or missing, and later blanks the per-kilometre resistance row.
        /// tempCorrectionAvailable is set only when the main reading is in range and a temperature
        /// was recorded, and it enables the four corrected-resistance rows.
        /// </summary>
        private ResultSet Generate_RISO(RISO data, ResultSet resultset, bool supportLength)
        {
            bool overflowFlag = false;
            NumericResultFormat result;
            string overflowMessage = null;
            bool tempCorrectionAvailable = false;
            // Range table and over-range text follow the nominal test voltage Un; e.g. Un 500
            // selects the 500 V table and ">2TΩ". Below 50 V the table is null.
            var ranges = RisoRanges(data.Wire2.Un, out overflowMessage);
            var r = new Result();
            r.Identificator = ResultIdentificator.RISO;
            // The value is the name of the enum member ResultIdentificator.function, marking the
            // start of the RISO group.
            r.Value = ResultIdentificator.function.ToString();
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_LIMIT;
            r.Value = data.Wire2.Limit ? "YES" : "NO";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_VERDICT;
            // A verdict is shown only when a limit was set; without a limit the row is "---"
            // whatever the verdict field holds.
            if (data.Wire2.Limit == true)
            {
                switch (data.Wire2.verdict)
                {
                    case Verdict.OK:
                        r.Value = "GOOD";
                        break;
                    case Verdict.NOT_OK:
                        r.Value = "BAD";
                        break;
                    default:
                        r.Value = "---";
                        break;
                }
            }
            else
            {
                r.Value = "---";
            }
            resultset.Results.Add(r);


            r = new Result();
            r.Identificator = ResultIdentificator.RISO_RISO;
            // A NaN reading counts as overflow here, so the Rx row is blanked later.
            if (!float.IsNaN(data.Wire2.Riso))
            {
                result = Format(ranges, data.Wire2.Riso);
                // Format marks a value above its last range with a leading ">", so such text is
                // replaced by the voltage-specific message from RisoRanges, and the flag blanks Rx
                // later.
                if (result.Value == "OFL" || result.Value.Contains(">"))
                {
                    overflowFlag = true;
                    r.Value = overflowMessage;
                }
                else
                {
                    r.Value = result.Value + " " + result.Unit;
                    // Temperature correction needs both an in-range reading and a recorded
                    // temperature; over-range or NaN readings leave it false.
                    tempCorrectionAvailable = data.Wire2.Temp_Flag;
                }
            }
            else
            {
                overflowFlag = true;
                r.Value = "---";
            }
            resultset.Results.Add(r);

            //RA - Minimalna wartość rezystancji

            r = new Result();
            // RA uses the same voltage-based table but prints Format's own text even when over
            // range; no overflow message is substituted.
            r.Identificator = ResultIdentificator.RISO_RA;
            if (!float.IsNaN(data.Wire2.RA))
            {
                result = Format(ranges, data.Wire2.RA);
                r.Value = result.Value + " " + result.Unit;
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_UN;
            // The nominal voltage is printed as stored, without range formatting.
            r.Value = data.Wire2.Un.ToString() + " V";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_UISO;
            if (!float.IsNaN(data.Wire2.Uiso))
            {
                // The measured test voltage uses its own fixed range table, independent of Un.
                result = Format(Ranges.RisoUisoRanges, data.Wire2.Uiso);
                r.Value = result.Value + " " + result.Unit;
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            // For the three timed readings an over-range value shows the overflow message but does
            // not set overflowFlag.
            r.Identificator = ResultIdentificator.RISO_RISO_t1;
            if (!float.IsNaN(data.Wire2.RT1_ISO))
            {
                result = Format(ranges, data.Wire2.RT1_ISO);
                if (result.Value == "OFL" || result.Value.Contains(">"))
                {
                    r.Value = overflowMessage;
                }
                else
                {
                    // For an in-range text other than "0.00", rawValue is the rounded number
                    // parsed back from the text, so rawValue times Multiplicity gives the rounded
                    // reading in base units. For example, a range with Multiplicity 1000000000 and
                    // Resolution 2 turns 2.346e9 into "2.35" and stores 2.35e9; a "0.00" text
                    // leaves Rt1Formatted as it was.
                    if (result.Value != "0.00")
                    {
                        data.Wire2.Rt1Formatted = result.rawValue * result.Multiplicity;
                    }
                    r.Value = result.Value + " " + result.Unit;
                }
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_RISO_t2;
            if (!float.IsNaN(data.Wire2.RT2_ISO))
            {
                result = Format(ranges, data.Wire2.RT2_ISO);
                if (result.Value == "OFL" || result.Value.Contains(">"))
                {
                    r.Value = overflowMessage;
                }
                else
                {
                    // Same rule as t1: a "0.00" text leaves Rt2Formatted untouched.
                    if (result.Value != "0.00")
                    {
                        data.Wire2.Rt2Formatted = result.rawValue * result.Multiplicity;
                    }
                    r.Value = result.Value + " " + result.Unit;
                }
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_RISO_t3;
            if (!float.IsNaN(data.Wire2.RT3_ISO))
            {
                result = Format(ranges, data.Wire2.RT3_ISO);
                if (result.Value == "OFL" || result.Value.Contains(">"))
                {
                    r.Value = overflowMessage;
                }
                else
                {
                    // Same rule as t1: a "0.00" text leaves Rt3Formatted untouched.
                    if (result.Value != "0.00")
                    {
                        data.Wire2.Rt3Formatted = result.rawValue * result.Multiplicity;
                    }
                    r.Value = result.Value + " " + result.Unit;
                }
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_AB1;
            // The same two stored coefficients feed both the AB1/AB2 and the DAR/PI rows;
            // absorption_flag decides which pair gets numbers, and the other pair shows "---".
            if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
                {
                    result = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
                    r.Value = result.Value + " " + result.Unit;
                }
                else
                {
                    r.Value = "---";
                }
            }
            else
            {
                r.Value = "---";
            }
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_AB2;
            if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
                {
                    result = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
                    r.Value = result.Value + " " + result.Unit;
                }
                else
                {
                    r.Value = "---";
                }
            }
            else
            {
                r.Value = "---";
            }
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_DAR;
            // DAR reads coefficientAb1Dar again and is filled only when absorption_flag is DAR_PI.
            if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
                {
                    result = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
                    r.Value = result.Value + " " + result.Unit;
                }
                else
                {
                    r.Value = "---";
                }
            }
            else
            {
                r.Value = "---";
            }
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_PI;
            // PI reads coefficientAb2Pi again and is filled only when absorption_flag is DAR_PI.
            if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
                {
                    result = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
                    r.Value = result.Value + " " + result.Unit;
                }
                else
                {
                    r.Value = "---";
                }
            }
            else
            {
                r.Value = "---";
            }
            resultset.Results.Add(r);


            r = new Result();
            r.Identificator = ResultIdentificator.RISO_IISO;
            if (!float.IsNaN(data.Wire2.IISO))
            {
                result = Format(Ranges.CurrentRanges, data.Wire2.IISO);
                r.Value = result.Value + " " + result.Unit;
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_CISO;
            if (!float.IsNaN(data.Wire2.CISO))
            {
                result = Format(Ranges.CapRanges, data.Wire2.CISO);
                // A capacitance below the lowest range prints "< 1 nF" and counts as overflow, as
                // does a missing one, so either case later blanks the Rx row.
                if (result.Value == "UFL")
                {
                    overflowFlag = true;
                    result.Value = "< 1";
                    result.Unit = "nF";
                }
                r.Value = result.Value + " " + result.Unit;
            }
            else
            {
                overflowFlag = true;
                r.Value = "---";
            }
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_TISO;
            if (!float.IsNaN(data.Wire2.TISO))
            {
                result = Format(Ranges.RisoTimeRanges, data.Wire2.TISO);
                r.Value = result.Value + " " + result.Unit;
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_TPISO;
            if (!float.IsNaN(data.Wire2.TPISO))
            {
                // The temperature is shown only when Temp_Flag is set, using the Fahrenheit or
                // Celsius table according to isFahrenheit.
                if (data.Wire2.Temp_Flag)
                {
                    result = Format(data.Wire2.isFahrenheit ? Ranges.TemperatureFahrenheitRanges : Ranges.TemperatureCelsiusRanges, data.Wire2.TPISO);
                    r.Value = result.Value + " " + result.Unit;
                }
                else
                {
                    r.Value = "---";
                }
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            var TempCorrection = new TempCorrection();
            var r0 = new Result();
            var r1 = new Result();
            r0.Identificator = ResultIdentificator.RISO_k20Solid;
            r1.Identificator = ResultIdentificator.RISO_k20Oil;
            if (tempCorrectionAvailable)
            {
                // Each corrected value is the raw Riso times a factor that TempCorrection computes
                // from the temperature in Celsius, converting first when the stored temperature is
                // in Fahrenheit.
                var tempCelcjusTemp = data.Wire2.isFahrenheit ? TempCorrection.fahrenheitToCelsius(data.Wire2.TPISO) : data.Wire2.TPISO;
                result = Format(Ranges.RisoCorrection, data.Wire2.Riso * TempCorrection.calculateFactors20_SOLID(tempCelcjusTemp));
                r0.Value = result.Value + " " + result.Unit;

                result = Format(Ranges.RisoCorrection, data.Wire2.Riso * TempCorrection.calculateFactors20_OIL(tempCelcjusTemp));
                r1.Value = result.Value + " " + result.Unit;
            }
            else
            {
                r0.Value = "---";
                r1.Value = "---";
            }
            // The oil row is added before the solid row, the reverse of the order they were built
            // in.
            resultset.Results.Add(r1);
            resultset.Results.Add(r0);

            var r2 = new Result();
            var r3 = new Result();
            r2.Identificator = ResultIdentificator.RISO_k40Solid;
            r3.Identificator = ResultIdentificator.RISO_k40Oil;
            if (tempCorrectionAvailable)
            {

                // Same temperature conversion for the 40-degree factors; the oil row again goes in
                // before the solid row.
                var tempCelcjusTemp = data.Wire2.isFahrenheit ? TempCorrection.fahrenheitToCelsius(data.Wire2.TPISO) : data.Wire2.TPISO;
                result = Format(Ranges.RisoCorrection, data.Wire2.Riso * TempCorrection.calculateFactors40_SOLID(tempCelcjusTemp));
                r2.Value = result.Value + " " + result.Unit;

                result = Format(Ranges.RisoCorrection, data.Wire2.Riso * TempCorrection.calculateFactors40_OIL(tempCelcjusTemp));
                r3.Value = result.Value + " " + result.Unit;

            }
            else
            {
                r2.Value = "---";
                r3.Value = "---";
            }
            resultset.Results.Add(r3);
            resultset.Results.Add(r2);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_UNISO;
            if (!float.IsNaN(data.Wire2.UNISO))
            {
                result = Format(Ranges.RisoUnRanges, data.Wire2.UNISO);
                // A voltage below the lowest range shows "---" rather than a "<" text.
                if (result.Value == "UFL")
                {
                    r.Value = "---";
                }
                else
                {
                    r.Value = result.Value + " " + result.Unit;
                }
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_TMEAS;
            // There is no NaN check here: a NaN or infinite time comes back from Format as "error"
            // with unit "unknown", and both words are printed.
            result = Format(Ranges.RisoTimeRanges, data.Wire2.T0_Riso);
            r.Value = result.Value + " " + result.Unit;
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_NOISE;
            if (data.Wire2.Noise == true)
                r.Value = "YES";
            else
                r.Value = "NO";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_LIMITI;
            if (data.Wire2.LimitI == true)
                r.Value = "YES";
            else
                r.Value = "NO";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_HILE;
            // The HILE row reflects the stored overflow field, not the local overflowFlag.
            if (data.Wire2.overflow)
                r.Value = "YES";
            else
                r.Value = "NO";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RISO_ACDC;
            if (data.Wire2.isDc == true)
                r.Value = "DC";
            else
                r.Value = "AC";
            resultset.Results.Add(r);

            // With supportLength the record gives capacitance, length and resistance per length;
            // without it only a capacitance row is added.
            if (supportLength)
            {
                r = new Result();
                r.Identificator = ResultIdentificator.RISO_CAPACITY;
                // When valueIsCapacity is set, Capacity_Length is formatted with CxRanges,
                // otherwise Capacity with CxxRanges; the underflow text follows the same flag.
                result = Format(data.Wire2.valueIsCapacity ? Ranges.CxRanges : Ranges.CxxRanges, data.Wire2.valueIsCapacity ? (data.Wire2.Capacity_Length) : (data.Wire2.Capacity));
                if (result.Value == "UFL")
                {
                    r.Value = data.Wire2.valueIsCapacity ? ("---") : ("<0.1 nf/km");
                }
                else if (result.Value.StartsWith("error"))
                {
                    // Format returns text starting with "error" only for NaN or infinite input.
                    r.Value = "---";
                }
                else
                {
                    r.Value = result.Value + " " + result.Unit;
                }
                resultset.Results.Add(r);

                r = new Result();
                r.Identificator = ResultIdentificator.RISO_LENGTH;
                result = Format(Ranges.LenghtRanges, data.Wire2.Length);
                if (result.Value == "UFL")
                {
                    r.Value = "<1 m";
                }
                else if (result.Value.StartsWith("error"))
                {
                    // A NaN or infinite length sets overflowFlag, which blanks the Rx row just
                    // below.
                    overflowFlag = true;
                    r.Value = "---";
                }
                else
                {
                    r.Value = result.Value + " " + result.Unit;
                }
                resultset.Results.Add(r);

                r = new Result();
                r.Identificator = ResultIdentificator.RISO_RX;
                result = Format(Ranges.RxRanges, data.Wire2.Rx);
                // Any earlier overflow (main reading over range or missing, capacitance missing or
                // under range, length NaN or infinite) blanks Rx before its own underflow check.
                if (overflowFlag)
                    r.Value = "---";
                else if (result.Value == "UFL")
                {
                    r.Value = "<1 MΩ/km";
                }
                else
                {
                    r.Value = result.Value + " " + result.Unit;
                }
                resultset.Results.Add(r);
            }
            else
            {
                r = new Result();
                r.Identificator = ResultIdentificator.RISO_CAPACITY;
                // Without length support the row always reads Capacity_Length with CxRanges, and
                // both underflow and error print "---".
                result = Format(Ranges.CxRanges, data.Wire2.Capacity_Length);
                if (result.Value == "UFL")
                {
                    r.Value = "---";
                }
                else if (result.Value.StartsWith("error"))
                {
                    r.Value = "---";
                }
                else
                {
                    r.Value = result.Value + " " + result.Unit;
                }
                resultset.Results.Add(r);
            }


            r = new Result();
            r.Identificator = ResultIdentificator.RISO_TIME;
            // TimeStamp counts seconds from the Unix epoch; e.g. 3600 gives one hour past that
            // midnight. The DateTime has unspecified kind, so no time-zone shift is applied, and
            // ToString uses the current culture's format.
            DateTime time = new DateTime(1970, 1, 1, 0, 0, 0);
            time = time.AddSeconds(Convert.ToDouble(data.Wire2.TimeStamp));
            r.Value = time.ToString();
            resultset.Results.Add(r);


            r = new Result();
            r.Identificator = ResultIdentificator.GT_FLAG;
            // Voltage gives "U"; any other GT_flag value gives "I".
            if (data.Wire2.GT_flag == GT_FLAG.Voltage)
                r.Value = "U";
            else
                r.Value = "I";
            resultset.Results.Add(r);

            return resultset;
        }
        /// <summary>
        /// Builds the continuity-resistance row list: a function row, then limit and verdict rows
        /// handled as in Generate_RISO, then the four resistances R, RA, RF and RR, all formatted
        /// with RcontRanges. Noise, temperature and time stamp rows follow. No overflow state is
        /// kept; each NaN resistance simply shows "---".
        /// </summary>
        private ResultSet Generate_RCONT(RCONT data, ResultSet resultset)
        {
            NumericResultFormat result;

            var r = new Result();
            r.Identificator = ResultIdentificator.RCONT;
            r.Value = ResultIdentificator.function.ToString();
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RCONT_LIMIT;
            r.Value = data.Limit ? "YES" : "NO";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RCONT_VERDICT;
            if (data.Limit == true)
            {
                switch (data.verdict)
                {
                    case Verdict.OK:
                        r.Value = "GOOD";
                        break;
                    case Verdict.NOT_OK:
                        r.Value = "BAD";
                        break;
                    default:
                        r.Value = "---";
                        break;
                }
            }
            else
            {
                r.Value = "---";
            }
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RCONT_R;
            if (!float.IsNaN(data.R))
            {
                result = Format(Ranges.RcontRanges, data.R);
                r.Value = result.Value + " " + result.Unit;
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RCONT_RA;
            if (!float.IsNaN(data.RA))
            {
                result = Format(Ranges.RcontRanges, data.RA);
                r.Value = result.Value + " " + result.Unit;
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RCONT_RF;
            if (!float.IsNaN(data.RF))
            {
                result = Format(Ranges.RcontRanges, data.RF);
                r.Value = result.Value + " " + result.Unit;
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RCONT_RR;
            if (!float.IsNaN(data.RR))
            {
                result = Format(Ranges.RcontRanges, data.RR);
                r.Value = result.Value + " " + result.Unit;
            }
            else
                r.Value = "---";
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RCONT_NOISE;
            r.Value = (data.Noise ? "YES" : "NO");
            resultset.Results.Add(r);

            r = new Result();
            r.Identificator = ResultIdentificator.RCONT_TEMP;
            // Only Temp_Flag guards this row: a NaN temperature with the flag set comes out as
            // Format's "error unknown" text.
            if (data.Temp_Flag)
            {
                result = Format(data.TEMP_IN_FAHRENHEIR ? Ranges.TemperatureFahrenheitRanges : Ranges.TemperatureCelsiusRanges, data.TEMP);
                r.Value = result.Value + " " + result.Unit;
            }
            else
            {
                r.Value = "---";
            }
            resultset.Results.Add(r);


            r = new Result();
            r.Identificator = ResultIdentificator.RCONT_TIME;
            DateTime time = new DateTime(1970, 1, 1, 0, 0, 0);
            // Same epoch conversion as the RISO time row.
            time = time.AddSeconds(Convert.ToDouble(data.TimeStamp));
            r.Value = time.ToString();
            resultset.Results.Add(r);

            return resultset;
        }

        /// <summary>
        /// Picks the auto-ISO range table and over-range text by testing thresholds from the
        /// highest down, so the first threshold the voltage reaches wins. For example, 750 V fails
        /// 1000, passes 500, and gets the 500 V table and "&gt;200GΩ". Below 50 V it returns null
        /// with an empty message.
        /// </summary>
        public NumericResultRangeFormat[] AUtoIsoRange(float voltage, out string overFlowMessage)
        {
            NumericResultRangeFormat[] res = null;
            overFlowMessage = string.Empty;
            if (voltage >= 1000)
            {
                res = Ranges.AutoRiso1000VRanges;
                overFlowMessage = "> 400GΩ";
            }
            else if (voltage >= 500)
            {
                res = Ranges.AutoRiso500VRanges;
                overFlowMessage = ">200GΩ";
            }
            else if (voltage >= 250)
            {
                res = Ranges.AutoRiso250VRanges;
                overFlowMessage = ">100GΩ";
            }
            else if (voltage >= 100)
            {
                res = Ranges.AutoRiso100VRanges;
                overFlowMessage = ">40GΩ";
            }
            else if (voltage >= 50)
            {
                res = Ranges.AutoRiso50VRanges;
                overFlowMessage = ">20GΩ";
            }
            return res;
        }

        /// <summary>
        /// Same descending threshold scan for plain insulation measurements, with the over-range
        /// text rising with the voltage; e.g. 2200 V fails every test down to 2000 and gets the
        /// 2000 V table and "&gt;8TΩ". Below 50 V it returns null with an empty message.
        /// </summary>
        public NumericResultRangeFormat[] RisoRanges(float voltage, out string overFlowMessage)
        {
            NumericResultRangeFormat[] res = null;
            overFlowMessage = string.Empty;
            // Exact equality: only 10000 itself selects this table, and any voltage above 10000
            // falls through to the 9000 branch.
            if (voltage == 10000)
            {
                res = Ranges.Riso10000VRanges;
                overFlowMessage = "> 40TΩ";
            }
            else if (voltage >= 9000)
            {
                res = Ranges.Riso9000VRanges;
                overFlowMessage = "> 36TΩ";
            }
            else if (voltage >= 8000)
            {
                res = Ranges.Riso8000VRanges;
                overFlowMessage = "> 32TΩ";
            }
            else if (voltage >= 7000)
            {
                res = Ranges.Riso7000VRanges;
                overFlowMessage = "> 28TΩ";
            }
            else if (voltage >= 6000)
            {
                res = Ranges.Riso6000VRanges;
                overFlowMessage = "> 24TΩ";
            }
            else if (voltage >= 5000)
            {
                res = Ranges.Riso5000VRanges;
                overFlowMessage = "> 20TΩ";
            }
            else if (voltage >= 4500)
            {
                res = Ranges.Riso4500VRanges;
                overFlowMessage = "> 18TΩ";
            }
            else if (voltage >= 4000)
            {
                res = Ranges.Riso4000VRanges;
                overFlowMessage = "> 16TΩ";
            }
            else if (voltage >= 3500)
            {
                res = Ranges.Riso3500VRanges;
                overFlowMessage = "> 14TΩ";
            }
            else if (voltage >= 3000)
            {
                res = Ranges.Riso3000VRanges;
                overFlowMessage = "> 12TΩ";
            }
            else if (voltage >= 2500)
            {
                res = Ranges.Riso2500VRanges;
                overFlowMessage = "> 10TΩ";
            }
            else if (voltage >= 2000)
            {
                res = Ranges.Riso2000VRanges;
                overFlowMessage = ">8TΩ";
            }
            else if (voltage >= 1500)
            {
                res = Ranges.Riso1500VRanges;
                overFlowMessage = ">6TΩ";
            }
            else if (voltage >= 1000)
            {
                res = Ranges.Riso1000VRanges;
                overFlowMessage = ">4TΩ";
            }
            else if (voltage >= 750)
            {
                res = Ranges.Riso750VRanges;
                overFlowMessage = ">3TΩ";
            }
            else if (voltage >= 500)
            {
                res = Ranges.Riso500VRanges;
                overFlowMessage = ">2TΩ";
            }
            else if (voltage >= 250)
            {
                res = Ranges.Riso250VRanges;
                overFlowMessage = ">1TΩ";
            }
            else if (voltage >= 100)
            {
                res = Ranges.Riso100VRanges;
                overFlowMessage = ">400GΩ";
            }
            else if (voltage >= 50)
            {
                res = Ranges.Riso50VRanges;
                overFlowMessage = ">200GΩ";
            }
            return res;
        }

        /// <summary>
        /// Formats one value with the first range whose half-open interval from MinValue to
        /// MaxValue holds it. An in-range result carries that range's unit and Multiplicity and the
        /// number parsed back from its text. Underflow gives "UFL", overflow a "&gt;" text and NaN
        /// or infinity "error"; all three carry NaN as the number. ranges must be non-null with at
        /// least one entry, since ranges[0] is read before the loop.
        /// </summary>
        private NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0, float.NaN);
            }

            int i;
            // Underflow is judged only against the first range's minimum, so tables list ranges in
            // ascending order. A value at or above that minimum that no range holds, including one
            // at or beyond the last MaxValue, is reported as over range.
            float minValue = ranges[0].MinValue;

            for (i = 0; i < ranges.Length; i++)
            {
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                    break;
            }

            // A fixed en-US culture with "." as decimal separator and no group separator keeps the
            // text independent of the machine's locale and lets float.Parse read it back, e.g.
            // "1234.6" rather than "1,234.6".
            CultureInfo standardizedCulture = new CultureInfo("en-US");
            standardizedCulture.NumberFormat.NumberDecimalSeparator = ".";
            standardizedCulture.NumberFormat.NumberGroupSeparator = "";
            if (i == ranges.Length)
            {
                if (value < minValue)
                {
                    return new NumericResultFormat("UFL", "", 1, float.NaN);
                }
                else
                {
                    var range = ranges[ranges.Length - 1];
                    // Over-range text is the last range's maximum in display units minus half a
                    // step of the last shown digit, formatted to that range's resolution; with
                    // Resolution 2 the half step is 0.005.
                    var delta = 0.5F / (float)Math.Pow(10, (double)range.Resolution);
                    var str = ">" + ((range.MaxValue / range.Multiplicity) - delta).ToString("N" + range.Resolution, standardizedCulture);
                    return new NumericResultFormat(str, range.Unit, 1, float.NaN);
                }
            }
            else
            {
                // In range, the value is divided by Multiplicity and rounded to Resolution digits;
                // e.g. 1234567 with Multiplicity 1000 and Resolution 1 gives "1234.6", and the
                // parsed number is 1234.6.
                value /= ranges[i].Multiplicity;
                string str = value.ToString("N" + ranges[i].Resolution, standardizedCulture);
                return new NumericResultFormat(str, ranges[i].Unit, ranges[i].Multiplicity, float.Parse(str, standardizedCulture));
            }
        }

    }
}
