/*
 * Turns one decoded DD insulation-resistance record into display rows. Each row is a new Result
 * holding an identifier and a text value, and rows are appended to the caller's ResultSet in a
 * fixed sequence. A switch on the record's type picks one layout. The two-wire layout formats
 * every field of data.Wire2 inline. Each AUTO-ISO layout adds two header rows, passes every pair
 * sub-record (L1G, NPE, L1L2 and so on) to Generate_BURN_DD with that pair's identifiers and DD
 * slot, then adds shared trailing rows. Numbers go through Format with a range table and are shown
 * as value, space, unit; "---" is shown for NaN, flagged-off or rejected readings.
 */
using System;
using System.Linq;

using NorveLor;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using NorveLor.Meters.MIC.MIC10k1;

namespace NorveLor.Meters
{
    partial class MIC10k1Parser
    {
        /// <summary>
        /// Appends rows describing data to resultset and returns the set that ends up holding them.
        /// In the AUTO-ISO branches that is whatever the last Generate_BURN_DD call returned,
        /// because each call's return value replaces resultset. supportLength chooses between a
        /// capacity, length and Rx block and a single capacity row. A TYPE_RISO value that matches
        /// no case adds nothing, and the method returns resultset exactly as it was passed in.
        /// </summary>
        private ResultSet Generate_DDISO(DD_RISO data, ResultSet resultset, bool supportLength)
        {
            // Scratch holder for Format output. Each row reads Value, Unit and sometimes rawValue
            // and Multiplicity right after the Format call that filled it. No row relies on what
            // an earlier row left here.
            NumericResultFormat tempResult;
            // Every row gets a fresh Result before its fields are set. Reassigning this variable
            // therefore never changes rows already added to resultset.Results.
            Result resultTemp;
            // Rebuilt from the Unix epoch start in every branch before seconds are added, so
            // nothing carries over between branches.
            DateTime dt;

            // Controls only the Rx row in the two-wire layout with supportLength. It becomes true
            // when the Riso reading is NaN, formats as "OFL" or contains ">". It also becomes true
            // when the CISO reading is NaN or formats as "UFL". Both checks run before the Rx row
            // is built. Moving the Rx row above either check would let Rx show a number that these
            // rules meant to hide.
            bool CxX_isNA = false;

            // Each case reads only the sub-record for its own type (Wire2, Auto_3Cable, Auto_5Wire
            // and so on), plus the DD_n values on data itself.
            switch (data.Typ_riso)
            {
                // Two-wire layout, built entirely here without Generate_BURN_DD. The row order is:
                // function, limit, verdict, DD, Riso, RA, Un, Uiso, three timed resistances, AB1,
                // AB2, DAR, PI, current, capacitance, time, temperature, UNISO, measurement time,
                // noise, current limit, HILE, AC/DC, the capacity block, timestamp and GT flag.
                case TYPE_RISO.Wire_2:

                    // Starts the branch with the Rx row allowed; the steps below only ever set the
                    // flag to true, never back to false.
                    CxX_isNA = false; 

                    // Writes a read marker through Program_Log.LogError each time a two-wire
                    // record is turned into rows.
                    Program_Log.LogError("Read Data: DD ISO");

                    // Filled by the out parameter of RisoRanges on the next line. This text
                    // replaces any Riso, Rt1, Rt2 or Rt3 reading that formats as "OFL" or contains
                    // ">".
                    string Ofl_replacer = null;
                    // RisoRanges chooses the resistance range table from the nominal voltage Un.
                    // The same table formats Riso, RA and the three timed readings. All five
                    // resistance rows therefore use one scale for a given Un.
                    NumericResultRangeFormat[] risoRanges = RisoRanges(data.Wire2.Un, out Ofl_replacer);

                    resultTemp = new Result();

                    // Header row whose value is the name of the enum member
                    // ResultIdentificator.function produced by ToString. Nothing in data affects
                    // it.
                    resultTemp.Identificator = ResultIdentificator.DDRISO;
                    resultTemp.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_LIMIT;
                    // Shows whether limit checking was on. The verdict row below depends on the
                    // same Limit flag.
                    resultTemp.Value = data.Wire2.Limit ? "YES" : "NO";
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    // Verdict row. When Limit is off it is "---" whatever verdict holds.
                    resultTemp.Identificator = ResultIdentificator.DDRISO_VERDICT;

                    if (data.Wire2.Limit)
                    {
                        // Maps the verdict only while Limit is on. Verdict.OK gives "GOOD",
                        // Verdict.NOT_OK gives "BAD", and any other enum value gives "---". For
                        // example, Limit true with NOT_OK yields "BAD", and Limit false with
                        // NOT_OK yields "---".
                        resultTemp.Value = data.Wire2.verdict == Verdict.OK ? "GOOD" : data.Wire2.verdict == Verdict.NOT_OK ? "BAD" : "---";     
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    // The DD row takes its value from data.DD_0 on the record itself, not from
                    // Wire2. AUTO-ISO branches pass the same slot to their first L1G or NPE pair.
                    resultTemp.Identificator = ResultIdentificator.DD_DDISO;

                    if (!float.IsNaN(data.DD_0))
                    {
                        // Coefficient values use their own CoefficientDDRanges table rather than
                        // the resistance table chosen from Un.
                        tempResult = Format(Ranges.CoefficientDDRanges, data.DD_0);

                        resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    // Main insulation-resistance row. It is the only resistance row whose outcome
                    // can suppress Rx.
                    resultTemp.Identificator = ResultIdentificator.DDRISO_RISO;

                    if (!float.IsNaN(data.Wire2.Riso))
                    {
                        // Three outcomes are possible. NaN shows "---". Format text equal to
                        // "OFL", or containing ">", shows Ofl_replacer. Any other text shows value
                        // and unit. Either of the first two outcomes sets CxX_isNA.
                        tempResult = Format(risoRanges, data.Wire2.Riso);

                        // Matches the exact marker "OFL" or any text with a ">" in it. A text that
                        // only starts with "OF", for example, falls through to normal display.
                        if (tempResult.Value == "OFL" || tempResult.Value.Contains(">"))
                        {
                            CxX_isNA = true;
                            // Ofl_replacer is used as it came from RisoRanges. It is not combined
                            // with a unit here, so any unit must already be part of that text.
                            resultTemp.Value = Ofl_replacer;
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                    }
                    else
                    {
                        // A missing Riso reading also blocks Rx, just as an out-of-range one does.
                        CxX_isNA = true;
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    // RA shares the Un-based resistance table with Riso. It has no "OFL" or ">"
                    // substitution and does not affect CxX_isNA, so Format's own text is shown
                    // with its unit.
                    resultTemp.Identificator = ResultIdentificator.DDRISO_RA;

                    if (!float.IsNaN(data.Wire2.RA))
                    {
                        tempResult = Format(risoRanges, data.Wire2.RA);

                        resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_UN;
                    // Un is printed straight through ToString with " V" appended. It has no NaN
                    // check and no range table, so its digits follow the current culture's default
                    // number formatting.
                    resultTemp.Value = data.Wire2.Un.ToString() + " V";
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_UISO;

                    if (!float.IsNaN(data.Wire2.Uiso))
                    {
                        // Test voltage Uiso is formatted with RisoUisoRanges, separate from the
                        // resistance table that Un selects.
                        tempResult = Format(Ranges.RisoUisoRanges, data.Wire2.Uiso);

                        resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    // First of three timed resistance rows. They are identical except for the
                    // field read and the field written back.
                    resultTemp.Identificator = ResultIdentificator.DDRISO_Rt1ISO;

                    if (!float.IsNaN(data.Wire2.RT1_ISO))
                    {
                        // Same "OFL" or ">" substitution as Riso, but it leaves CxX_isNA
                        // untouched. An out-of-range Rt1 does not hide Rx.
                        tempResult = Format(risoRanges, data.Wire2.RT1_ISO);

                        if (tempResult.Value == "OFL" || tempResult.Value.Contains(">"))
                        {
                            resultTemp.Value = Ofl_replacer;
                        }
                        else
                        {
                            // Only the exact text "0.00" triggers the write-back below. Texts such
                            // as "0.000" or "0" do not, and neither does a NaN or out-of-range
                            // reading, which never reaches this point.
                            if(tempResult.Value == "0.00")
                            {
                                // Stores rawValue times Multiplicity from Format into
                                // data.Wire2.Rt1Formatted. For example, a rawValue of 4 with a
                                // Multiplicity of 0.001 stores 0.004. The displayed text is still
                                // "0.00" plus the unit.
                                data.Wire2.Rt1Formatted = tempResult.rawValue * tempResult.Multiplicity;
                            }
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_Rt2ISO;

                    // Second timed reading. It uses the same rules as Rt1 and writes back into
                    // Rt2Formatted.
                    if (!float.IsNaN(data.Wire2.RT2_ISO))
                    {
                        tempResult = Format(risoRanges, data.Wire2.RT2_ISO);

                        if (tempResult.Value == "OFL" || tempResult.Value.Contains(">"))
                        {
                            resultTemp.Value = Ofl_replacer;
                        }
                        else
                        {
                            if (tempResult.Value == "0.00")
                            {
                                // Same "0.00" rule as Rt1: stores rawValue times Multiplicity,
                                // this time into Rt2Formatted.
                                data.Wire2.Rt2Formatted = tempResult.rawValue * tempResult.Multiplicity;
                            }
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_Rt3ISO;

                    // Third timed reading. It uses the same rules as Rt1 and writes back into
                    // Rt3Formatted.
                    if (!float.IsNaN(data.Wire2.RT3_ISO))
                    {
                        tempResult = Format(risoRanges, data.Wire2.RT3_ISO);

                        if (tempResult.Value == "OFL" || tempResult.Value.Contains(">"))
                        {
                            resultTemp.Value = Ofl_replacer;
                        }
                        else
                        {
                            if (tempResult.Value == "0.00")
                            {
                                // Same "0.00" rule: the rawValue times Multiplicity product goes
                                // into Rt3Formatted.
                                data.Wire2.Rt3Formatted = tempResult.rawValue * tempResult.Multiplicity;
                            }
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    // AB1 and DAR both read the single field coefficientAb1Dar. absorption_flag
                    // decides which of the two rows shows the number and which shows "---".
                    resultTemp.Identificator = ResultIdentificator.DDRISO_AB1;

                    if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
                    {
                        // Only the AB1_AB2 flag fills this row. For example, coefficientAb1Dar 1.4
                        // with flag AB1_AB2 shows the formatted 1.4 here and "---" in the DAR row.
                        if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
                        {
                            tempResult = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);

                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        else
                        {
                            resultTemp.Value = "---";
                        }
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    // AB2 and PI both read coefficientAb2Pi. This row is filled only under
                    // AB1_AB2, mirroring AB1.
                    resultTemp.Identificator = ResultIdentificator.DDRISO_AB2;

                    if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
                    {
                        if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
                        {
                            // All four absorption rows use AbsorptionCoefRanges, so the rows
                            // differ only in which field and flag they test.
                            tempResult = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);

                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        else
                        {
                            resultTemp.Value = "---";
                        }
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    // DAR reuses coefficientAb1Dar. Under DAR_PI this row gets the number and the
                    // AB1 row shows "---". Under any flag other than AB1_AB2 or DAR_PI, all four
                    // absorption rows show "---".
                    resultTemp.Identificator = ResultIdentificator.DDRISO_DAR;

                    if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
                    {
                        // Only the DAR_PI flag fills this row. A NaN coefficient shows "---"
                        // before the flag is even looked at.
                        if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
                        {
                            tempResult = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);

                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        else
                        {
                            resultTemp.Value = "---";
                        }
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    // PI reuses coefficientAb2Pi and is filled only under DAR_PI, mirroring the
                    // DAR row.
                    resultTemp.Identificator = ResultIdentificator.DDRISO_PI;

                    if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
                    {
                        if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
                        {
                            tempResult = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);

                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        else
                        {
                            resultTemp.Value = "---";
                        }
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_IISO;

                    if (!float.IsNaN(data.Wire2.IISO))
                    {
                        // Current is formatted with the shared CurrentRanges table; NaN shows
                        // "---".
                        tempResult = Format(Ranges.CurrentRanges, data.Wire2.IISO);

                        resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    // Capacitance row. It is the second place, after Riso, that can suppress Rx.
                    resultTemp.Identificator = ResultIdentificator.DDRISO_CISO;

                    if (!float.IsNaN(data.Wire2.CISO))
                    {
                        tempResult = Format(Ranges.CapRanges, data.Wire2.CISO);

                        // A "UFL" result is rewritten instead of being shown. Both Value and Unit
                        // are overwritten, so the row reads "< 1 nF" no matter which unit Format
                        // chose. CxX_isNA is also set, so a later Rx row shows "---".
                        if(tempResult.Value == "UFL")
                        {
                            CxX_isNA = true;

                            tempResult.Value = "< 1";
                            tempResult.Unit = "nF";
                        }

                        resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                    }
                    else
                    {
                        // A missing capacitance also blocks Rx, matching the NaN handling for
                        // Riso.
                        CxX_isNA = true;
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_TISO;

                    if (!float.IsNaN(data.Wire2.TISO))
                    {
                        // TISO uses RisoTimeRanges, the same table as the measurement-time row
                        // further down.
                        tempResult = Format(Ranges.RisoTimeRanges, data.Wire2.TISO);

                        resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_TPISO;

                    if (!float.IsNaN(data.Wire2.TPISO))
                    {
                        // Temperature is shown only when Temp_Flag is set. A valid number with the
                        // flag off still shows "---".
                        if (data.Wire2.Temp_Flag)
                        {
                            // isFahrenheit chooses between the Fahrenheit and Celsius tables.
                            // TPISO is passed in unchanged, so no unit conversion happens here;
                            // the table only decides how the value is formatted.
                            tempResult = Format(data.Wire2.isFahrenheit ? Ranges.TemperatureFahrenheitRanges : Ranges.TemperatureCelsiusRanges, data.Wire2.TPISO);

                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        else
                        {
                            resultTemp.Value = "---";
                        }
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_UNISO;

                    if (!float.IsNaN(data.Wire2.UNISO))
                    {
                        // UNISO uses RisoUnRanges. Unlike Un above, it passes through a range
                        // table.
                        tempResult = Format(Ranges.RisoUnRanges, data.Wire2.UNISO);

                        // A "UFL" result is hidden as "---" rather than shown as the marker.
                        if(tempResult.Value == "UFL")
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        
                    }
                    else
                    {
                        resultTemp.Value = "---";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_TMEAS;

                    // T0_Riso is formatted without a NaN check, unlike TISO. A NaN here shows
                    // whatever text Format produces for it.
                    tempResult = Format(Ranges.RisoTimeRanges, data.Wire2.T0_Riso);

                    resultTemp.Value = tempResult.Value + " " + tempResult.Unit;

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_NOISE;

                    // Boolean flags are shown as "YES" or "NO", the same convention as the limit
                    // row.
                    if (data.Wire2.Noise)
                    {
                        resultTemp.Value = "YES";
                    }
                    else
                    {
                        resultTemp.Value = "NO";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_LIMITI;

                    // The current-limit flag uses the same YES/NO mapping.
                    if (data.Wire2.LimitI)
                    {
                        resultTemp.Value = "YES";
                    }
                    else
                    {
                        resultTemp.Value = "NO";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_HILE;

                    // The HILE row takes its value from the overflow field.
                    if (data.Wire2.overflow)
                    {
                        resultTemp.Value = "YES";
                    }
                    else
                    {
                        resultTemp.Value = "NO";
                    }

                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_ACDC;

                    // isDc true shows "DC"; false shows "AC".
                    if (data.Wire2.isDc)
                    {
                        resultTemp.Value = "DC";
                    }
                    else
                    {
                        resultTemp.Value = "AC";
                    }

                    resultset.Results.Add(resultTemp);

                    // With supportLength set, three rows are added: capacity (per length or
                    // absolute), length and Rx. Without it, only one absolute capacity row is
                    // added, and no length or Rx row appears.
                    if (supportLength)
                    {
                        resultTemp = new Result();

                        resultTemp.Identificator = ResultIdentificator.DDRISO_CAPACITY;

                        // valueIsCapacity selects both the table and the field. True formats
                        // Capacity_Length with CxRanges. False formats Capacity with CxxRanges.
                        tempResult = Format(data.Wire2.valueIsCapacity ? Ranges.CxRanges : Ranges.CxxRanges, data.Wire2.valueIsCapacity ? data.Wire2.Capacity_Length : data.Wire2.Capacity);

                        // Two checks run here. "UFL" shows "---" when valueIsCapacity is true and
                        // "<0.1 nf/km" when it is false. Any text starting with "error" shows
                        // "---". Other text is shown with its unit.
                        if (tempResult.Value == "UFL")
                        {
                            resultTemp.Value = data.Wire2.valueIsCapacity ? "---" : "<0.1 nf/km";
                        }
                        else if (tempResult.Value.StartsWith("error"))
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }

                        resultset.Results.Add(resultTemp);

                        resultTemp = new Result();

                        resultTemp.Identificator = ResultIdentificator.DDRISO_LENGTH;

                        // Length is formatted with LenghtRanges. "UFL" becomes "<1 m", and text
                        // starting with "error" becomes "---".
                        tempResult = Format(Ranges.LenghtRanges, data.Wire2.Length);

                        if(tempResult.Value == "UFL")
                        {
                            resultTemp.Value = "<1 m";
                        }
                        else if (tempResult.Value.StartsWith("error"))
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }

                        resultset.Results.Add(resultTemp);

                        resultTemp = new Result();

                        resultTemp.Identificator = ResultIdentificator.DDRISO_RX;

                        // Format always runs for Rx, but its output is ignored when CxX_isNA is
                        // true.
                        tempResult = Format(Ranges.RxRanges, data.Wire2.Rx);

                        // CxX_isNA, set earlier by the Riso and CISO checks, wins over any Rx
                        // value. For example, Riso "OFL" with Rx 50 still shows "---".
                        if (CxX_isNA)
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            // When Rx is allowed, "UFL" is shown as "<1 MΩ/km". Other text is
                            // shown with its unit; there is no "error" prefix check here.
                            if(tempResult.Value == "UFL")
                            {
                                resultTemp.Value = "<1 MΩ/km";
                            }
                            else
                            {
                                resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                            }
                            
                        }
                        

                        resultset.Results.Add(resultTemp);
                    }
                    else
                    {
                        // Single capacity row without length support. It always formats Capacity
                        // with CxRanges, whatever valueIsCapacity holds.
                        resultTemp = new Result();

                        resultTemp.Identificator = ResultIdentificator.DDRISO_CAPACITY;

                        tempResult = Format(Ranges.CxRanges, data.Wire2.Capacity);

                        // Both "UFL" and text starting with "error" collapse to "---".
                        if(tempResult.Value == "UFL")
                        {
                            resultTemp.Value = "---";
                        }
                        else if(tempResult.Value.StartsWith("error"))
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        
                        resultset.Results.Add(resultTemp);
                    }

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.DDRISO_TIME;

                    // Starts from midnight at the start of the Unix epoch. The DateTime has
                    // unspecified kind, so no time-zone conversion is applied.
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    // TimeStamp is treated as seconds and converted to double for AddSeconds. For
                    // example, 3600 gives one hour after the epoch start.
                    dt = dt.AddSeconds(Convert.ToDouble(data.Wire2.TimeStamp));

                    // Parameterless ToString, so the date text follows the current culture's
                    // format.
                    resultTemp.Value = dt.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();

                    resultTemp.Identificator = ResultIdentificator.GT_FLAG;

                    // GT_FLAG.Voltage shows "U"; every other value shows "I".
                    resultTemp.Value = data.Wire2.GT_flag == GT_FLAG.Voltage ? "U" : "I";

                    resultset.Results.Add(resultTemp);
                    break;

                // The AUTO-ISO layouts share one pattern. First come a function header and a limit
                // row, then one Generate_BURN_DD call per pair sub-record. The branch ends with an
                // optional shared capacity row, a fixed cable label, a timestamp and a GT flag.
                // Only the 2-wire branch adds a top-level verdict row.
                case TYPE_RISO.AutoISO_5000_3Cable:

                    resultTemp = new Result();
                    // AUTO-ISO results use DDAUTOISO as the header identifier. The value still
                    // comes from the name of ResultIdentificator.function.
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO;
                    resultTemp.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    // The limit row reuses the DDRISO_LIMIT identifier from the two-wire layout,
                    // so both layouts report it under the same key.
                    resultTemp.Identificator = ResultIdentificator.DDRISO_LIMIT;
                    resultTemp.Value = data.Auto_3Cable.Limit ? "YES" : "NO";
                    resultset.Results.Add(resultTemp);

                    // Argument pattern for every pair call: the pair sub-record and resultset,
                    // then the parent's absorption_flag, Un, RA and Limit. Next come the pair's
                    // row identifiers, then its DD identifier, false, its DD value and false
                    // again. Last are its capacity, length and Rx identifiers, plus supportLength.
                    // The return value replaces resultset. L1G uses slot DD_0.
                    resultset = Generate_BURN_DD(data.Auto_3Cable.L1G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit, ResultIdentificator.DDAUTOISO_RL1G_VERDICT, ResultIdentificator.DDAUTOISO_RL1G_RISO, ResultIdentificator.DDAUTOISO_RL1G_UISO, ResultIdentificator.DDAUTOISO_RL1G_RA, ResultIdentificator.DDAUTOISO_RL1G_UN, ResultIdentificator.DDAUTOISO_RL1G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1G_AB1, ResultIdentificator.DDAUTOISO_RL1G_AB2, ResultIdentificator.DDAUTOISO_RL1G_PI, ResultIdentificator.DDAUTOISO_RL1G_DAR, ResultIdentificator.DDAUTOISO_RL1G_IISO, ResultIdentificator.DDAUTOISO_RL1G_CISO, ResultIdentificator.DDAUTOISO_RL1G_LISO, ResultIdentificator.DDAUTOISO_RL1G_TISO, ResultIdentificator.DDAUTOISO_RL1G_TPISO, ResultIdentificator.DDAUTOISO_RL1G_UNISO, ResultIdentificator.DDAUTOISO_RL1G_TMEAS, ResultIdentificator.DDAUTOISO_RL1G_NOISE, ResultIdentificator.DDAUTOISO_RL1G_LIMITI, ResultIdentificator.DDAUTOISO_RL1G_HILE, ResultIdentificator.DDAUTOISO_RL1G_ACDC, ResultIdentificator.DD_DDL1G, false, data.DD_0, false, ResultIdentificator.DDAUTOISO_RL1G_CAPACITY, ResultIdentificator.DDAUTOISO_RL1G_LENGTH, ResultIdentificator.DDAUTOISO_RL1G_RX, supportLength);
                    // L2G uses slot DD_1 and its own RL2G identifier set. The parent-level
                    // arguments are the same as for L1G.
                    resultset = Generate_BURN_DD(data.Auto_3Cable.L2G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit, ResultIdentificator.DDAUTOISO_RL2G_VERDICT, ResultIdentificator.DDAUTOISO_RL2G_RISO, ResultIdentificator.DDAUTOISO_RL2G_UISO, ResultIdentificator.DDAUTOISO_RL2G_RA, ResultIdentificator.DDAUTOISO_RL2G_UN, ResultIdentificator.DDAUTOISO_RL2G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2G_AB1, ResultIdentificator.DDAUTOISO_RL2G_AB2, ResultIdentificator.DDAUTOISO_RL2G_PI, ResultIdentificator.DDAUTOISO_RL2G_DAR, ResultIdentificator.DDAUTOISO_RL2G_IISO, ResultIdentificator.DDAUTOISO_RL2G_CISO, ResultIdentificator.DDAUTOISO_RL2G_LISO, ResultIdentificator.DDAUTOISO_RL2G_TISO, ResultIdentificator.DDAUTOISO_RL2G_TPISO, ResultIdentificator.DDAUTOISO_RL2G_UNISO, ResultIdentificator.DDAUTOISO_RL2G_TMEAS, ResultIdentificator.DDAUTOISO_RL2G_NOISE, ResultIdentificator.DDAUTOISO_RL2G_LIMITI, ResultIdentificator.DDAUTOISO_RL2G_HILE, ResultIdentificator.DDAUTOISO_RL2G_ACDC, ResultIdentificator.DD_DDL2G, false, data.DD_1, false, ResultIdentificator.DDAUTOISO_RL2G_CAPACITY, ResultIdentificator.DDAUTOISO_RL2G_LENGTH, ResultIdentificator.DDAUTOISO_RL2G_RX, supportLength);
                    // L3G uses slot DD_2. The pairs are passed in order L1G, L2G, L3G, which is
                    // the order their calls are made.
                    resultset = Generate_BURN_DD(data.Auto_3Cable.L3G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit, ResultIdentificator.DDAUTOISO_RL3G_VERDICT, ResultIdentificator.DDAUTOISO_RL3G_RISO, ResultIdentificator.DDAUTOISO_RL3G_UISO, ResultIdentificator.DDAUTOISO_RL3G_RA, ResultIdentificator.DDAUTOISO_RL3G_UN, ResultIdentificator.DDAUTOISO_RL3G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3G_AB1, ResultIdentificator.DDAUTOISO_RL3G_AB2, ResultIdentificator.DDAUTOISO_RL3G_PI, ResultIdentificator.DDAUTOISO_RL3G_DAR, ResultIdentificator.DDAUTOISO_RL3G_IISO, ResultIdentificator.DDAUTOISO_RL3G_CISO, ResultIdentificator.DDAUTOISO_RL3G_LISO, ResultIdentificator.DDAUTOISO_RL3G_TISO, ResultIdentificator.DDAUTOISO_RL3G_TPISO, ResultIdentificator.DDAUTOISO_RL3G_UNISO, ResultIdentificator.DDAUTOISO_RL3G_TMEAS, ResultIdentificator.DDAUTOISO_RL3G_NOISE, ResultIdentificator.DDAUTOISO_RL3G_LIMITI, ResultIdentificator.DDAUTOISO_RL3G_HILE, ResultIdentificator.DDAUTOISO_RL3G_ACDC, ResultIdentificator.DD_DDL3G, false, data.DD_2, false, ResultIdentificator.DDAUTOISO_RL3G_CAPACITY, ResultIdentificator.DDAUTOISO_RL3G_LENGTH, ResultIdentificator.DDAUTOISO_RL3G_RX, supportLength);

                    // Without length support, one capacity row for the whole record is added here.
                    // Otherwise no record-level capacity row is added.
                    if (!supportLength)
                    {
                        resultTemp = new Result();
                        resultTemp.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
                        tempResult = Format(Ranges.CxRanges, data.Auto_3Cable.Capacity);
                        // Only the "UFL" marker is replaced with "---". Any other formatted text
                        // is shown with its unit.
                        if (tempResult.Value == "UFL")
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        resultset.Results.Add(resultTemp);
                    }

                    resultTemp = new Result();
                    // The cable label is fixed text chosen by the branch, not read from data. The
                    // other AUTO-ISO branches use the same identifier with their own label.
                    resultTemp.Identificator = ResultIdentificator.DDRISO_CABLE;
                    resultTemp.Value = "3-cable AUTO-ISO®";
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Same epoch-seconds conversion as the two-wire timestamp, reading
                    // Auto_3Cable.TimeStamp.
                    dt = dt.AddSeconds(Convert.ToDouble(data.Auto_3Cable.TimeStamp));
                    resultTemp.Value = dt.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.GT_FLAG;
                    // Same U/I mapping, read from the 3-cable sub-record.
                    resultTemp.Value = data.Auto_3Cable.GT_flag == GT_FLAG.Voltage ? "U" : "I";
                    resultset.Results.Add(resultTemp);
                    break;
                // 4-cable layout: the same pattern as 3-cable, with an NG pair added after L1G,
                // L2G and L3G.
                case TYPE_RISO.AutoISO_5000_4Cable:

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO;
                    resultTemp.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDRISO_LIMIT;
                    resultTemp.Value = data.Auto_4Cable.Limit ? "YES" : "NO";
                    resultset.Results.Add(resultTemp);

                    // L1G keeps slot DD_0 and the same RL1G identifiers as in the 3-cable layout.
                    // A given pair reports under the same keys in both layouts.
                    resultset = Generate_BURN_DD(data.Auto_4Cable.L1G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit, ResultIdentificator.DDAUTOISO_RL1G_VERDICT, ResultIdentificator.DDAUTOISO_RL1G_RISO, ResultIdentificator.DDAUTOISO_RL1G_UISO, ResultIdentificator.DDAUTOISO_RL1G_RA, ResultIdentificator.DDAUTOISO_RL1G_UN, ResultIdentificator.DDAUTOISO_RL1G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1G_AB1, ResultIdentificator.DDAUTOISO_RL1G_AB2, ResultIdentificator.DDAUTOISO_RL1G_PI, ResultIdentificator.DDAUTOISO_RL1G_DAR, ResultIdentificator.DDAUTOISO_RL1G_IISO, ResultIdentificator.DDAUTOISO_RL1G_CISO, ResultIdentificator.DDAUTOISO_RL1G_LISO, ResultIdentificator.DDAUTOISO_RL1G_TISO, ResultIdentificator.DDAUTOISO_RL1G_TPISO, ResultIdentificator.DDAUTOISO_RL1G_UNISO, ResultIdentificator.DDAUTOISO_RL1G_TMEAS, ResultIdentificator.DDAUTOISO_RL1G_NOISE, ResultIdentificator.DDAUTOISO_RL1G_LIMITI, ResultIdentificator.DDAUTOISO_RL1G_HILE, ResultIdentificator.DDAUTOISO_RL1G_ACDC, ResultIdentificator.DD_DDL1G, false, data.DD_0, false, ResultIdentificator.DDAUTOISO_RL1G_CAPACITY, ResultIdentificator.DDAUTOISO_RL1G_LENGTH, ResultIdentificator.DDAUTOISO_RL1G_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_4Cable.L2G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit, ResultIdentificator.DDAUTOISO_RL2G_VERDICT, ResultIdentificator.DDAUTOISO_RL2G_RISO, ResultIdentificator.DDAUTOISO_RL2G_UISO, ResultIdentificator.DDAUTOISO_RL2G_RA, ResultIdentificator.DDAUTOISO_RL2G_UN, ResultIdentificator.DDAUTOISO_RL2G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2G_AB1, ResultIdentificator.DDAUTOISO_RL2G_AB2, ResultIdentificator.DDAUTOISO_RL2G_PI, ResultIdentificator.DDAUTOISO_RL2G_DAR, ResultIdentificator.DDAUTOISO_RL2G_IISO, ResultIdentificator.DDAUTOISO_RL2G_CISO, ResultIdentificator.DDAUTOISO_RL2G_LISO, ResultIdentificator.DDAUTOISO_RL2G_TISO, ResultIdentificator.DDAUTOISO_RL2G_TPISO, ResultIdentificator.DDAUTOISO_RL2G_UNISO, ResultIdentificator.DDAUTOISO_RL2G_TMEAS, ResultIdentificator.DDAUTOISO_RL2G_NOISE, ResultIdentificator.DDAUTOISO_RL2G_LIMITI, ResultIdentificator.DDAUTOISO_RL2G_HILE, ResultIdentificator.DDAUTOISO_RL2G_ACDC, ResultIdentificator.DD_DDL2G, false, data.DD_1, false, ResultIdentificator.DDAUTOISO_RL2G_CAPACITY, ResultIdentificator.DDAUTOISO_RL2G_LENGTH, ResultIdentificator.DDAUTOISO_RL2G_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_4Cable.L3G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit, ResultIdentificator.DDAUTOISO_RL3G_VERDICT, ResultIdentificator.DDAUTOISO_RL3G_RISO, ResultIdentificator.DDAUTOISO_RL3G_UISO, ResultIdentificator.DDAUTOISO_RL3G_RA, ResultIdentificator.DDAUTOISO_RL3G_UN, ResultIdentificator.DDAUTOISO_RL3G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3G_AB1, ResultIdentificator.DDAUTOISO_RL3G_AB2, ResultIdentificator.DDAUTOISO_RL3G_PI, ResultIdentificator.DDAUTOISO_RL3G_DAR, ResultIdentificator.DDAUTOISO_RL3G_IISO, ResultIdentificator.DDAUTOISO_RL3G_CISO, ResultIdentificator.DDAUTOISO_RL3G_LISO, ResultIdentificator.DDAUTOISO_RL3G_TISO, ResultIdentificator.DDAUTOISO_RL3G_TPISO, ResultIdentificator.DDAUTOISO_RL3G_UNISO, ResultIdentificator.DDAUTOISO_RL3G_TMEAS, ResultIdentificator.DDAUTOISO_RL3G_NOISE, ResultIdentificator.DDAUTOISO_RL3G_LIMITI, ResultIdentificator.DDAUTOISO_RL3G_HILE, ResultIdentificator.DDAUTOISO_RL3G_ACDC, ResultIdentificator.DD_DDL3G, false, data.DD_2, false, ResultIdentificator.DDAUTOISO_RL3G_CAPACITY, ResultIdentificator.DDAUTOISO_RL3G_LENGTH, ResultIdentificator.DDAUTOISO_RL3G_RX, supportLength);
                    // The added NG pair reads slot DD_3 and uses the RNG identifier set.
                    resultset = Generate_BURN_DD(data.Auto_4Cable.NG, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit, ResultIdentificator.DDAUTOISO_RNG_VERDICT, ResultIdentificator.DDAUTOISO_RNG_RISO, ResultIdentificator.DDAUTOISO_RNG_UISO, ResultIdentificator.DDAUTOISO_RNG_RA, ResultIdentificator.DDAUTOISO_RNG_UN, ResultIdentificator.DDAUTOISO_RNG_Rt1ISO, ResultIdentificator.DDAUTOISO_RNG_Rt2ISO, ResultIdentificator.DDAUTOISO_RNG_Rt3ISO, ResultIdentificator.DDAUTOISO_RNG_AB1, ResultIdentificator.DDAUTOISO_RNG_AB2, ResultIdentificator.DDAUTOISO_RNG_PI, ResultIdentificator.DDAUTOISO_RNG_DAR, ResultIdentificator.DDAUTOISO_RNG_IISO, ResultIdentificator.DDAUTOISO_RNG_CISO, ResultIdentificator.DDAUTOISO_RNG_LISO, ResultIdentificator.DDAUTOISO_RNG_TISO, ResultIdentificator.DDAUTOISO_RNG_TPISO, ResultIdentificator.DDAUTOISO_RNG_UNISO, ResultIdentificator.DDAUTOISO_RNG_TMEAS, ResultIdentificator.DDAUTOISO_RNG_NOISE, ResultIdentificator.DDAUTOISO_RNG_LIMITI, ResultIdentificator.DDAUTOISO_RNG_HILE, ResultIdentificator.DDAUTOISO_RNG_ACDC, ResultIdentificator.DD_DDNG, false, data.DD_3, false, ResultIdentificator.DDAUTOISO_RNG_CAPACITY, ResultIdentificator.DDAUTOISO_RNG_LENGTH, ResultIdentificator.DDAUTOISO_RNG_RX, supportLength);

                    // Shared capacity row, reading Auto_4Cable.Capacity with the same "UFL" rule.
                    if (!supportLength)
                    {
                        resultTemp = new Result();
                        resultTemp.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
                        tempResult = Format(Ranges.CxRanges, data.Auto_4Cable.Capacity);
                        if (tempResult.Value == "UFL")
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        resultset.Results.Add(resultTemp);
                    }

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDRISO_CABLE;
                    resultTemp.Value = "4-cable AUTO-ISO®";
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Epoch-seconds conversion of Auto_4Cable.TimeStamp.
                    dt = dt.AddSeconds(Convert.ToDouble(data.Auto_4Cable.TimeStamp));
                    resultTemp.Value = dt.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.GT_FLAG;
                    resultTemp.Value = data.Auto_4Cable.GT_flag == GT_FLAG.Voltage ? "U" : "I";
                    resultset.Results.Add(resultTemp);
                    break;

                // 5-cable layout: the 4-cable pairs plus a PEG pair, five Generate_BURN_DD calls
                // in all.
                case TYPE_RISO.AutoISO_5000_5Cable:

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO;
                    resultTemp.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDRISO_LIMIT;
                    resultTemp.Value = data.Auto_5Cable.Limit ? "YES" : "NO";
                    resultset.Results.Add(resultTemp);

                    // Slots follow the pair, as in the other cable layouts: L1G through NG read
                    // DD_0 to DD_3.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.L1G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit, ResultIdentificator.DDAUTOISO_RL1G_VERDICT, ResultIdentificator.DDAUTOISO_RL1G_RISO, ResultIdentificator.DDAUTOISO_RL1G_UISO, ResultIdentificator.DDAUTOISO_RL1G_RA, ResultIdentificator.DDAUTOISO_RL1G_UN, ResultIdentificator.DDAUTOISO_RL1G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1G_AB1, ResultIdentificator.DDAUTOISO_RL1G_AB2, ResultIdentificator.DDAUTOISO_RL1G_PI, ResultIdentificator.DDAUTOISO_RL1G_DAR, ResultIdentificator.DDAUTOISO_RL1G_IISO, ResultIdentificator.DDAUTOISO_RL1G_CISO, ResultIdentificator.DDAUTOISO_RL1G_LISO, ResultIdentificator.DDAUTOISO_RL1G_TISO, ResultIdentificator.DDAUTOISO_RL1G_TPISO, ResultIdentificator.DDAUTOISO_RL1G_UNISO, ResultIdentificator.DDAUTOISO_RL1G_TMEAS, ResultIdentificator.DDAUTOISO_RL1G_NOISE, ResultIdentificator.DDAUTOISO_RL1G_LIMITI, ResultIdentificator.DDAUTOISO_RL1G_HILE, ResultIdentificator.DDAUTOISO_RL1G_ACDC, ResultIdentificator.DD_DDL1G, false, data.DD_0, false, ResultIdentificator.DDAUTOISO_RL1G_CAPACITY, ResultIdentificator.DDAUTOISO_RL1G_LENGTH, ResultIdentificator.DDAUTOISO_RL1G_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_5Cable.L2G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit, ResultIdentificator.DDAUTOISO_RL2G_VERDICT, ResultIdentificator.DDAUTOISO_RL2G_RISO, ResultIdentificator.DDAUTOISO_RL2G_UISO, ResultIdentificator.DDAUTOISO_RL2G_RA, ResultIdentificator.DDAUTOISO_RL2G_UN, ResultIdentificator.DDAUTOISO_RL2G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2G_AB1, ResultIdentificator.DDAUTOISO_RL2G_AB2, ResultIdentificator.DDAUTOISO_RL2G_PI, ResultIdentificator.DDAUTOISO_RL2G_DAR, ResultIdentificator.DDAUTOISO_RL2G_IISO, ResultIdentificator.DDAUTOISO_RL2G_CISO, ResultIdentificator.DDAUTOISO_RL2G_LISO, ResultIdentificator.DDAUTOISO_RL2G_TISO, ResultIdentificator.DDAUTOISO_RL2G_TPISO, ResultIdentificator.DDAUTOISO_RL2G_UNISO, ResultIdentificator.DDAUTOISO_RL2G_TMEAS, ResultIdentificator.DDAUTOISO_RL2G_NOISE, ResultIdentificator.DDAUTOISO_RL2G_LIMITI, ResultIdentificator.DDAUTOISO_RL2G_HILE, ResultIdentificator.DDAUTOISO_RL2G_ACDC, ResultIdentificator.DD_DDL2G, false, data.DD_1, false, ResultIdentificator.DDAUTOISO_RL2G_CAPACITY, ResultIdentificator.DDAUTOISO_RL2G_LENGTH, ResultIdentificator.DDAUTOISO_RL2G_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_5Cable.L3G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit, ResultIdentificator.DDAUTOISO_RL3G_VERDICT, ResultIdentificator.DDAUTOISO_RL3G_RISO, ResultIdentificator.DDAUTOISO_RL3G_UISO, ResultIdentificator.DDAUTOISO_RL3G_RA, ResultIdentificator.DDAUTOISO_RL3G_UN, ResultIdentificator.DDAUTOISO_RL3G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3G_AB1, ResultIdentificator.DDAUTOISO_RL3G_AB2, ResultIdentificator.DDAUTOISO_RL3G_PI, ResultIdentificator.DDAUTOISO_RL3G_DAR, ResultIdentificator.DDAUTOISO_RL3G_IISO, ResultIdentificator.DDAUTOISO_RL3G_CISO, ResultIdentificator.DDAUTOISO_RL3G_LISO, ResultIdentificator.DDAUTOISO_RL3G_TISO, ResultIdentificator.DDAUTOISO_RL3G_TPISO, ResultIdentificator.DDAUTOISO_RL3G_UNISO, ResultIdentificator.DDAUTOISO_RL3G_TMEAS, ResultIdentificator.DDAUTOISO_RL3G_NOISE, ResultIdentificator.DDAUTOISO_RL3G_LIMITI, ResultIdentificator.DDAUTOISO_RL3G_HILE, ResultIdentificator.DDAUTOISO_RL3G_ACDC, ResultIdentificator.DD_DDL3G, false, data.DD_2, false, ResultIdentificator.DDAUTOISO_RL3G_CAPACITY, ResultIdentificator.DDAUTOISO_RL3G_LENGTH, ResultIdentificator.DDAUTOISO_RL3G_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_5Cable.NG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit, ResultIdentificator.DDAUTOISO_RNG_VERDICT, ResultIdentificator.DDAUTOISO_RNG_RISO, ResultIdentificator.DDAUTOISO_RNG_UISO, ResultIdentificator.DDAUTOISO_RNG_RA, ResultIdentificator.DDAUTOISO_RNG_UN, ResultIdentificator.DDAUTOISO_RNG_Rt1ISO, ResultIdentificator.DDAUTOISO_RNG_Rt2ISO, ResultIdentificator.DDAUTOISO_RNG_Rt3ISO, ResultIdentificator.DDAUTOISO_RNG_AB1, ResultIdentificator.DDAUTOISO_RNG_AB2, ResultIdentificator.DDAUTOISO_RNG_PI, ResultIdentificator.DDAUTOISO_RNG_DAR, ResultIdentificator.DDAUTOISO_RNG_IISO, ResultIdentificator.DDAUTOISO_RNG_CISO, ResultIdentificator.DDAUTOISO_RNG_LISO, ResultIdentificator.DDAUTOISO_RNG_TISO, ResultIdentificator.DDAUTOISO_RNG_TPISO, ResultIdentificator.DDAUTOISO_RNG_UNISO, ResultIdentificator.DDAUTOISO_RNG_TMEAS, ResultIdentificator.DDAUTOISO_RNG_NOISE, ResultIdentificator.DDAUTOISO_RNG_LIMITI, ResultIdentificator.DDAUTOISO_RNG_HILE, ResultIdentificator.DDAUTOISO_RNG_ACDC, ResultIdentificator.DD_DDNG, false, data.DD_3, false, ResultIdentificator.DDAUTOISO_RNG_CAPACITY, ResultIdentificator.DDAUTOISO_RNG_LENGTH, ResultIdentificator.DDAUTOISO_RNG_RX, supportLength);
                    // PEG reads slot DD_4 and uses the RPEG identifier set.
                    resultset = Generate_BURN_DD(data.Auto_5Cable.PEG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit, ResultIdentificator.DDAUTOISO_RPEG_VERDICT, ResultIdentificator.DDAUTOISO_RPEG_RISO, ResultIdentificator.DDAUTOISO_RPEG_UISO, ResultIdentificator.DDAUTOISO_RPEG_RA, ResultIdentificator.DDAUTOISO_RPEG_UN, ResultIdentificator.DDAUTOISO_RPEG_Rt1ISO, ResultIdentificator.DDAUTOISO_RPEG_Rt2ISO, ResultIdentificator.DDAUTOISO_RPEG_Rt3ISO, ResultIdentificator.DDAUTOISO_RPEG_AB1, ResultIdentificator.DDAUTOISO_RPEG_AB2, ResultIdentificator.DDAUTOISO_RPEG_PI, ResultIdentificator.DDAUTOISO_RPEG_DAR, ResultIdentificator.DDAUTOISO_RPEG_IISO, ResultIdentificator.DDAUTOISO_RPEG_CISO, ResultIdentificator.DDAUTOISO_RPEG_LISO, ResultIdentificator.DDAUTOISO_RPEG_TISO, ResultIdentificator.DDAUTOISO_RPEG_TPISO, ResultIdentificator.DDAUTOISO_RPEG_UNISO, ResultIdentificator.DDAUTOISO_RPEG_TMEAS, ResultIdentificator.DDAUTOISO_RPEG_NOISE, ResultIdentificator.DDAUTOISO_RPEG_LIMITI, ResultIdentificator.DDAUTOISO_RPEG_HILE, ResultIdentificator.DDAUTOISO_RPEG_ACDC, ResultIdentificator.DD_DDPEG, false, data.DD_4, false, ResultIdentificator.DDAUTOISO_RPEG_CAPACITY, ResultIdentificator.DDAUTOISO_RPEG_LENGTH, ResultIdentificator.DDAUTOISO_RPEG_RX, supportLength);

                    // Shared capacity row for the 5-cable record; only "UFL" becomes "---".
                    if (!supportLength)
                    {
                        resultTemp = new Result();
                        resultTemp.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
                        tempResult = Format(Ranges.CxRanges, data.Auto_5Cable.Capacity);
                        if (tempResult.Value == "UFL")
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        resultset.Results.Add(resultTemp);
                    }

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDRISO_CABLE;
                    resultTemp.Value = "5-cable AUTO-ISO®";
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Epoch-seconds conversion of Auto_5Cable.TimeStamp.
                    dt = dt.AddSeconds(Convert.ToDouble(data.Auto_5Cable.TimeStamp));
                    resultTemp.Value = dt.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.GT_FLAG;
                    resultTemp.Value = data.Auto_5Cable.GT_flag == GT_FLAG.Voltage ? "U" : "I";
                    resultset.Results.Add(resultTemp);
                    break;

                // 3-wire layout with three pairs: NPE, L1N and L1PE.
                case TYPE_RISO.AutoISO_5000_3Wire:

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO;
                    resultTemp.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDRISO_LIMIT;
                    resultTemp.Value = data.Auto_3Wire.Limit ? "YES" : "NO";
                    resultset.Results.Add(resultTemp);

                    // NPE reads slot DD_0. In the wire layouts, slots are tied to the pair rather
                    // than the call order, and 5-wire uses the same mapping.
                    resultset = Generate_BURN_DD(data.Auto_3Wire.NPE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit, ResultIdentificator.DDAUTOISO_RNPE_VERDICT, ResultIdentificator.DDAUTOISO_RNPE_RISO, ResultIdentificator.DDAUTOISO_RNPE_UISO, ResultIdentificator.DDAUTOISO_RNPE_RA, ResultIdentificator.DDAUTOISO_RNPE_UN, ResultIdentificator.DDAUTOISO_RNPE_Rt1ISO, ResultIdentificator.DDAUTOISO_RNPE_Rt2ISO, ResultIdentificator.DDAUTOISO_RNPE_Rt3ISO, ResultIdentificator.DDAUTOISO_RNPE_AB1, ResultIdentificator.DDAUTOISO_RNPE_AB2, ResultIdentificator.DDAUTOISO_RNPE_PI, ResultIdentificator.DDAUTOISO_RNPE_DAR, ResultIdentificator.DDAUTOISO_RNPE_IISO, ResultIdentificator.DDAUTOISO_RNPE_CISO, ResultIdentificator.DDAUTOISO_RNPE_LISO, ResultIdentificator.DDAUTOISO_RNPE_TISO, ResultIdentificator.DDAUTOISO_RNPE_TPISO, ResultIdentificator.DDAUTOISO_RNPE_UNISO, ResultIdentificator.DDAUTOISO_RNPE_TMEAS, ResultIdentificator.DDAUTOISO_RNPE_NOISE, ResultIdentificator.DDAUTOISO_RNPE_LIMITI, ResultIdentificator.DDAUTOISO_RNPE_HILE, ResultIdentificator.DDAUTOISO_RNPE_ACDC, ResultIdentificator.DD_DDNPE, false, data.DD_0, false, ResultIdentificator.DDAUTOISO_RNPE_CAPACITY, ResultIdentificator.DDAUTOISO_RNPE_LENGTH, ResultIdentificator.DDAUTOISO_RNPE_RX, supportLength);
                    // L1N reads slot DD_2 even though it is the second call. The 4-wire and 5-wire
                    // layouts also give L1N slot DD_2.
                    resultset = Generate_BURN_DD(data.Auto_3Wire.L1N, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit, ResultIdentificator.DDAUTOISO_RL1N_VERDICT, ResultIdentificator.DDAUTOISO_RL1N_RISO, ResultIdentificator.DDAUTOISO_RL1N_UISO, ResultIdentificator.DDAUTOISO_RL1N_RA, ResultIdentificator.DDAUTOISO_RL1N_UN, ResultIdentificator.DDAUTOISO_RL1N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1N_AB1, ResultIdentificator.DDAUTOISO_RL1N_AB2, ResultIdentificator.DDAUTOISO_RL1N_PI, ResultIdentificator.DDAUTOISO_RL1N_DAR, ResultIdentificator.DDAUTOISO_RL1N_IISO, ResultIdentificator.DDAUTOISO_RL1N_CISO, ResultIdentificator.DDAUTOISO_RL1N_LISO, ResultIdentificator.DDAUTOISO_RL1N_TISO, ResultIdentificator.DDAUTOISO_RL1N_TPISO, ResultIdentificator.DDAUTOISO_RL1N_UNISO, ResultIdentificator.DDAUTOISO_RL1N_TMEAS, ResultIdentificator.DDAUTOISO_RL1N_NOISE, ResultIdentificator.DDAUTOISO_RL1N_LIMITI, ResultIdentificator.DDAUTOISO_RL1N_HILE, ResultIdentificator.DDAUTOISO_RL1N_ACDC, ResultIdentificator.DD_DDL1N, false, data.DD_2, false, ResultIdentificator.DDAUTOISO_RL1N_CAPACITY, ResultIdentificator.DDAUTOISO_RL1N_LENGTH, ResultIdentificator.DDAUTOISO_RL1N_RX, supportLength);
                    // L1PE reads slot DD_1. It is the third call, but it uses the slot that 5-wire
                    // also gives it.
                    resultset = Generate_BURN_DD(data.Auto_3Wire.L1PE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit, ResultIdentificator.DDAUTOISO_RL1PE_VERDICT, ResultIdentificator.DDAUTOISO_RL1PE_RISO, ResultIdentificator.DDAUTOISO_RL1PE_UISO, ResultIdentificator.DDAUTOISO_RL1PE_RA, ResultIdentificator.DDAUTOISO_RL1PE_UN, ResultIdentificator.DDAUTOISO_RL1PE_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1PE_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1PE_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1PE_AB1, ResultIdentificator.DDAUTOISO_RL1PE_AB2, ResultIdentificator.DDAUTOISO_RL1PE_PI, ResultIdentificator.DDAUTOISO_RL1PE_DAR, ResultIdentificator.DDAUTOISO_RL1PE_IISO, ResultIdentificator.DDAUTOISO_RL1PE_CISO, ResultIdentificator.DDAUTOISO_RL1PE_LISO, ResultIdentificator.DDAUTOISO_RL1PE_TISO, ResultIdentificator.DDAUTOISO_RL1PE_TPISO, ResultIdentificator.DDAUTOISO_RL1PE_UNISO, ResultIdentificator.DDAUTOISO_RL1PE_TMEAS, ResultIdentificator.DDAUTOISO_RL1PE_NOISE, ResultIdentificator.DDAUTOISO_RL1PE_LIMITI, ResultIdentificator.DDAUTOISO_RL1PE_HILE, ResultIdentificator.DDAUTOISO_RL1PE_ACDC, ResultIdentificator.DD_DDL1PE, false, data.DD_1, false, ResultIdentificator.DDAUTOISO_RL1PE_CAPACITY, ResultIdentificator.DDAUTOISO_RL1PE_LENGTH, ResultIdentificator.DDAUTOISO_RL1PE_RX, supportLength);

                    // Shared capacity row for the 3-wire record, added only without length
                    // support.
                    if (!supportLength)
                    {
                        resultTemp = new Result();
                        resultTemp.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
                        tempResult = Format(Ranges.CxRanges, data.Auto_3Wire.Capacity);
                        if (tempResult.Value == "UFL")
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        resultset.Results.Add(resultTemp);
                    }

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDRISO_CABLE;
                    resultTemp.Value = "3-wire AUTO-ISO®";
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Epoch-seconds conversion of Auto_3Wire.TimeStamp.
                    dt = dt.AddSeconds(Convert.ToDouble(data.Auto_3Wire.TimeStamp));
                    resultTemp.Value = dt.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.GT_FLAG;
                    resultTemp.Value = data.Auto_3Wire.GT_flag == GT_FLAG.Voltage ? "U" : "I";
                    resultset.Results.Add(resultTemp);
                    break;

                // 4-wire layout with six pairs: three line-to-N pairs, then three line-to-line
                // pairs. There is no NPE or L1PE pair, so slots DD_0 and DD_1 are not read here.
                case TYPE_RISO.AutoISO_5000_4Wire:

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO;
                    resultTemp.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDRISO_LIMIT;
                    resultTemp.Value = data.Auto_4Wire.Limit ? "YES" : "NO";
                    resultset.Results.Add(resultTemp);

                    // The line-to-N pairs read slots DD_2, DD_3 and DD_4 in turn, the same slots
                    // 5-wire gives them.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L1N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.DDAUTOISO_RL1N_VERDICT, ResultIdentificator.DDAUTOISO_RL1N_RISO, ResultIdentificator.DDAUTOISO_RL1N_UISO, ResultIdentificator.DDAUTOISO_RL1N_RA, ResultIdentificator.DDAUTOISO_RL1N_UN, ResultIdentificator.DDAUTOISO_RL1N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1N_AB1, ResultIdentificator.DDAUTOISO_RL1N_AB2, ResultIdentificator.DDAUTOISO_RL1N_PI, ResultIdentificator.DDAUTOISO_RL1N_DAR, ResultIdentificator.DDAUTOISO_RL1N_IISO, ResultIdentificator.DDAUTOISO_RL1N_CISO, ResultIdentificator.DDAUTOISO_RL1N_LISO, ResultIdentificator.DDAUTOISO_RL1N_TISO, ResultIdentificator.DDAUTOISO_RL1N_TPISO, ResultIdentificator.DDAUTOISO_RL1N_UNISO, ResultIdentificator.DDAUTOISO_RL1N_TMEAS, ResultIdentificator.DDAUTOISO_RL1N_NOISE, ResultIdentificator.DDAUTOISO_RL1N_LIMITI, ResultIdentificator.DDAUTOISO_RL1N_HILE, ResultIdentificator.DDAUTOISO_RL1N_ACDC, ResultIdentificator.DD_DDL1N, false, data.DD_2, false, ResultIdentificator.DDAUTOISO_RL1N_CAPACITY, ResultIdentificator.DDAUTOISO_RL1N_LENGTH, ResultIdentificator.DDAUTOISO_RL1N_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L2N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.DDAUTOISO_RL2N_VERDICT, ResultIdentificator.DDAUTOISO_RL2N_RISO, ResultIdentificator.DDAUTOISO_RL2N_UISO, ResultIdentificator.DDAUTOISO_RL2N_RA, ResultIdentificator.DDAUTOISO_RL2N_UN, ResultIdentificator.DDAUTOISO_RL2N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2N_AB1, ResultIdentificator.DDAUTOISO_RL2N_AB2, ResultIdentificator.DDAUTOISO_RL2N_PI, ResultIdentificator.DDAUTOISO_RL2N_DAR, ResultIdentificator.DDAUTOISO_RL2N_IISO, ResultIdentificator.DDAUTOISO_RL2N_CISO, ResultIdentificator.DDAUTOISO_RL2N_LISO, ResultIdentificator.DDAUTOISO_RL2N_TISO, ResultIdentificator.DDAUTOISO_RL2N_TPISO, ResultIdentificator.DDAUTOISO_RL2N_UNISO, ResultIdentificator.DDAUTOISO_RL2N_TMEAS, ResultIdentificator.DDAUTOISO_RL2N_NOISE, ResultIdentificator.DDAUTOISO_RL2N_LIMITI, ResultIdentificator.DDAUTOISO_RL2N_HILE, ResultIdentificator.DDAUTOISO_RL2N_ACDC, ResultIdentificator.DD_DDL2N, false, data.DD_3, false, ResultIdentificator.DDAUTOISO_RL2N_CAPACITY, ResultIdentificator.DDAUTOISO_RL2N_LENGTH, ResultIdentificator.DDAUTOISO_RL2N_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L3N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.DDAUTOISO_RL3N_VERDICT, ResultIdentificator.DDAUTOISO_RL3N_RISO, ResultIdentificator.DDAUTOISO_RL3N_UISO, ResultIdentificator.DDAUTOISO_RL3N_RA, ResultIdentificator.DDAUTOISO_RL3N_UN, ResultIdentificator.DDAUTOISO_RL3N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3N_AB1, ResultIdentificator.DDAUTOISO_RL3N_AB2, ResultIdentificator.DDAUTOISO_RL3N_PI, ResultIdentificator.DDAUTOISO_RL3N_DAR, ResultIdentificator.DDAUTOISO_RL3N_IISO, ResultIdentificator.DDAUTOISO_RL3N_CISO, ResultIdentificator.DDAUTOISO_RL3N_LISO, ResultIdentificator.DDAUTOISO_RL3N_TISO, ResultIdentificator.DDAUTOISO_RL3N_TPISO, ResultIdentificator.DDAUTOISO_RL3N_UNISO, ResultIdentificator.DDAUTOISO_RL3N_TMEAS, ResultIdentificator.DDAUTOISO_RL3N_NOISE, ResultIdentificator.DDAUTOISO_RL3N_LIMITI, ResultIdentificator.DDAUTOISO_RL3N_HILE, ResultIdentificator.DDAUTOISO_RL3N_ACDC, ResultIdentificator.DD_DDL3N, false, data.DD_4, false, ResultIdentificator.DDAUTOISO_RL3N_CAPACITY, ResultIdentificator.DDAUTOISO_RL3N_LENGTH, ResultIdentificator.DDAUTOISO_RL3N_RX, supportLength);
                    // The line-to-line pairs L1L2, L1L3 and L2L3 read slots DD_5, DD_6 and DD_7.
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L1L2, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.DDAUTOISO_RL1L2_VERDICT, ResultIdentificator.DDAUTOISO_RL1L2_RISO, ResultIdentificator.DDAUTOISO_RL1L2_UISO, ResultIdentificator.DDAUTOISO_RL1L2_RA, ResultIdentificator.DDAUTOISO_RL1L2_UN, ResultIdentificator.DDAUTOISO_RL1L2_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1L2_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1L2_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1L2_AB1, ResultIdentificator.DDAUTOISO_RL1L2_AB2, ResultIdentificator.DDAUTOISO_RL1L2_PI, ResultIdentificator.DDAUTOISO_RL1L2_DAR, ResultIdentificator.DDAUTOISO_RL1L2_IISO, ResultIdentificator.DDAUTOISO_RL1L2_CISO, ResultIdentificator.DDAUTOISO_RL1L2_LISO, ResultIdentificator.DDAUTOISO_RL1L2_TISO, ResultIdentificator.DDAUTOISO_RL1L2_TPISO, ResultIdentificator.DDAUTOISO_RL1L2_UNISO, ResultIdentificator.DDAUTOISO_RL1L2_TMEAS, ResultIdentificator.DDAUTOISO_RL1L2_NOISE, ResultIdentificator.DDAUTOISO_RL1L2_LIMITI, ResultIdentificator.DDAUTOISO_RL1L2_HILE, ResultIdentificator.DDAUTOISO_RL1L2_ACDC, ResultIdentificator.DD_DDL1L2, false, data.DD_5, false, ResultIdentificator.DDAUTOISO_RL1L2_CAPACITY, ResultIdentificator.DDAUTOISO_RL1L2_LENGTH, ResultIdentificator.DDAUTOISO_RL1L2_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L1L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.DDAUTOISO_RL1L3_VERDICT, ResultIdentificator.DDAUTOISO_RL1L3_RISO, ResultIdentificator.DDAUTOISO_RL1L3_UISO, ResultIdentificator.DDAUTOISO_RL1L3_RA, ResultIdentificator.DDAUTOISO_RL1L3_UN, ResultIdentificator.DDAUTOISO_RL1L3_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1L3_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1L3_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1L3_AB1, ResultIdentificator.DDAUTOISO_RL1L3_AB2, ResultIdentificator.DDAUTOISO_RL1L3_PI, ResultIdentificator.DDAUTOISO_RL1L3_DAR, ResultIdentificator.DDAUTOISO_RL1L3_IISO, ResultIdentificator.DDAUTOISO_RL1L3_CISO, ResultIdentificator.DDAUTOISO_RL1L3_LISO, ResultIdentificator.DDAUTOISO_RL1L3_TISO, ResultIdentificator.DDAUTOISO_RL1L3_TPISO, ResultIdentificator.DDAUTOISO_RL1L3_UNISO, ResultIdentificator.DDAUTOISO_RL1L3_TMEAS, ResultIdentificator.DDAUTOISO_RL1L3_NOISE, ResultIdentificator.DDAUTOISO_RL1L3_LIMITI, ResultIdentificator.DDAUTOISO_RL1L3_HILE, ResultIdentificator.DDAUTOISO_RL1L3_ACDC, ResultIdentificator.DD_DDL1L3, false, data.DD_6, false, ResultIdentificator.DDAUTOISO_RL1L3_CAPACITY, ResultIdentificator.DDAUTOISO_RL1L3_LENGTH, ResultIdentificator.DDAUTOISO_RL1L3_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_4Wire.L2L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.DDAUTOISO_RL2L3_VERDICT, ResultIdentificator.DDAUTOISO_RL2L3_RISO, ResultIdentificator.DDAUTOISO_RL2L3_UISO, ResultIdentificator.DDAUTOISO_RL2L3_RA, ResultIdentificator.DDAUTOISO_RL2L3_UN, ResultIdentificator.DDAUTOISO_RL2L3_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2L3_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2L3_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2L3_AB1, ResultIdentificator.DDAUTOISO_RL2L3_AB2, ResultIdentificator.DDAUTOISO_RL2L3_PI, ResultIdentificator.DDAUTOISO_RL2L3_DAR, ResultIdentificator.DDAUTOISO_RL2L3_IISO, ResultIdentificator.DDAUTOISO_RL2L3_CISO, ResultIdentificator.DDAUTOISO_RL2L3_LISO, ResultIdentificator.DDAUTOISO_RL2L3_TISO, ResultIdentificator.DDAUTOISO_RL2L3_TPISO, ResultIdentificator.DDAUTOISO_RL2L3_UNISO, ResultIdentificator.DDAUTOISO_RL2L3_TMEAS, ResultIdentificator.DDAUTOISO_RL2L3_NOISE, ResultIdentificator.DDAUTOISO_RL2L3_LIMITI, ResultIdentificator.DDAUTOISO_RL2L3_HILE, ResultIdentificator.DDAUTOISO_RL2L3_ACDC, ResultIdentificator.DD_DDL2L3, false, data.DD_7, false, ResultIdentificator.DDAUTOISO_RL2L3_CAPACITY, ResultIdentificator.DDAUTOISO_RL2L3_LENGTH, ResultIdentificator.DDAUTOISO_RL2L3_RX, supportLength);

                    // Shared capacity row for the 4-wire record; only "UFL" becomes "---".
                    if (!supportLength)
                    {
                        resultTemp = new Result();
                        resultTemp.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
                        tempResult = Format(Ranges.CxRanges, data.Auto_4Wire.Capacity);
                        if (tempResult.Value == "UFL")
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        resultset.Results.Add(resultTemp);
                    }

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDRISO_CABLE;
                    resultTemp.Value = "4-wire AUTO-ISO®";
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Epoch-seconds conversion of Auto_4Wire.TimeStamp.
                    dt = dt.AddSeconds(Convert.ToDouble(data.Auto_4Wire.TimeStamp));
                    resultTemp.Value = dt.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.GT_FLAG;
                    resultTemp.Value = data.Auto_4Wire.GT_flag == GT_FLAG.Voltage ? "U" : "I";
                    resultset.Results.Add(resultTemp);
                    break;

                // 5-wire layout with ten pair calls. Rows come out in call order: NPE, L1N, L1PE,
                // L1L2, L2N, L2PE, L1L3, L2L3, L3N, L3PE. This differs from the 4-wire grouping.
                case TYPE_RISO.AutoISO_5000_5Wire:

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO;
                    resultTemp.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDRISO_LIMIT;
                    resultTemp.Value = data.Auto_5Wire.Limit ? "YES" : "NO";
                    resultset.Results.Add(resultTemp);

                    // NPE, L1N and L1PE keep the slots DD_0, DD_2 and DD_1 used in the 3-wire
                    // layout.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.NPE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.DDAUTOISO_RNPE_VERDICT, ResultIdentificator.DDAUTOISO_RNPE_RISO, ResultIdentificator.DDAUTOISO_RNPE_UISO, ResultIdentificator.DDAUTOISO_RNPE_RA, ResultIdentificator.DDAUTOISO_RNPE_UN, ResultIdentificator.DDAUTOISO_RNPE_Rt1ISO, ResultIdentificator.DDAUTOISO_RNPE_Rt2ISO, ResultIdentificator.DDAUTOISO_RNPE_Rt3ISO, ResultIdentificator.DDAUTOISO_RNPE_AB1, ResultIdentificator.DDAUTOISO_RNPE_AB2, ResultIdentificator.DDAUTOISO_RNPE_PI, ResultIdentificator.DDAUTOISO_RNPE_DAR, ResultIdentificator.DDAUTOISO_RNPE_IISO, ResultIdentificator.DDAUTOISO_RNPE_CISO, ResultIdentificator.DDAUTOISO_RNPE_LISO, ResultIdentificator.DDAUTOISO_RNPE_TISO, ResultIdentificator.DDAUTOISO_RNPE_TPISO, ResultIdentificator.DDAUTOISO_RNPE_UNISO, ResultIdentificator.DDAUTOISO_RNPE_TMEAS, ResultIdentificator.DDAUTOISO_RNPE_NOISE, ResultIdentificator.DDAUTOISO_RNPE_LIMITI, ResultIdentificator.DDAUTOISO_RNPE_HILE, ResultIdentificator.DDAUTOISO_RNPE_ACDC, ResultIdentificator.DD_DDNPE, false, data.DD_0, false, ResultIdentificator.DDAUTOISO_RNPE_CAPACITY, ResultIdentificator.DDAUTOISO_RNPE_LENGTH, ResultIdentificator.DDAUTOISO_RNPE_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.DDAUTOISO_RL1N_VERDICT, ResultIdentificator.DDAUTOISO_RL1N_RISO, ResultIdentificator.DDAUTOISO_RL1N_UISO, ResultIdentificator.DDAUTOISO_RL1N_RA, ResultIdentificator.DDAUTOISO_RL1N_UN, ResultIdentificator.DDAUTOISO_RL1N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1N_AB1, ResultIdentificator.DDAUTOISO_RL1N_AB2, ResultIdentificator.DDAUTOISO_RL1N_PI, ResultIdentificator.DDAUTOISO_RL1N_DAR, ResultIdentificator.DDAUTOISO_RL1N_IISO, ResultIdentificator.DDAUTOISO_RL1N_CISO, ResultIdentificator.DDAUTOISO_RL1N_LISO, ResultIdentificator.DDAUTOISO_RL1N_TISO, ResultIdentificator.DDAUTOISO_RL1N_TPISO, ResultIdentificator.DDAUTOISO_RL1N_UNISO, ResultIdentificator.DDAUTOISO_RL1N_TMEAS, ResultIdentificator.DDAUTOISO_RL1N_NOISE, ResultIdentificator.DDAUTOISO_RL1N_LIMITI, ResultIdentificator.DDAUTOISO_RL1N_HILE, ResultIdentificator.DDAUTOISO_RL1N_ACDC, ResultIdentificator.DD_DDL1N, false, data.DD_2, false, ResultIdentificator.DDAUTOISO_RL1N_CAPACITY, ResultIdentificator.DDAUTOISO_RL1N_LENGTH, ResultIdentificator.DDAUTOISO_RL1N_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.DDAUTOISO_RL1PE_VERDICT, ResultIdentificator.DDAUTOISO_RL1PE_RISO, ResultIdentificator.DDAUTOISO_RL1PE_UISO, ResultIdentificator.DDAUTOISO_RL1PE_RA, ResultIdentificator.DDAUTOISO_RL1PE_UN, ResultIdentificator.DDAUTOISO_RL1PE_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1PE_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1PE_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1PE_AB1, ResultIdentificator.DDAUTOISO_RL1PE_AB2, ResultIdentificator.DDAUTOISO_RL1PE_PI, ResultIdentificator.DDAUTOISO_RL1PE_DAR, ResultIdentificator.DDAUTOISO_RL1PE_IISO, ResultIdentificator.DDAUTOISO_RL1PE_CISO, ResultIdentificator.DDAUTOISO_RL1PE_LISO, ResultIdentificator.DDAUTOISO_RL1PE_TISO, ResultIdentificator.DDAUTOISO_RL1PE_TPISO, ResultIdentificator.DDAUTOISO_RL1PE_UNISO, ResultIdentificator.DDAUTOISO_RL1PE_TMEAS, ResultIdentificator.DDAUTOISO_RL1PE_NOISE, ResultIdentificator.DDAUTOISO_RL1PE_LIMITI, ResultIdentificator.DDAUTOISO_RL1PE_HILE, ResultIdentificator.DDAUTOISO_RL1PE_ACDC, ResultIdentificator.DD_DDL1PE, false, data.DD_1, false, ResultIdentificator.DDAUTOISO_RL1PE_CAPACITY, ResultIdentificator.DDAUTOISO_RL1PE_LENGTH, ResultIdentificator.DDAUTOISO_RL1PE_RX, supportLength);
                    // L1L2 reads DD_5 and L2N reads DD_3, as in the 4-wire layout. Call order here
                    // does not match slot order.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1L2, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.DDAUTOISO_RL1L2_VERDICT, ResultIdentificator.DDAUTOISO_RL1L2_RISO, ResultIdentificator.DDAUTOISO_RL1L2_UISO, ResultIdentificator.DDAUTOISO_RL1L2_RA, ResultIdentificator.DDAUTOISO_RL1L2_UN, ResultIdentificator.DDAUTOISO_RL1L2_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1L2_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1L2_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1L2_AB1, ResultIdentificator.DDAUTOISO_RL1L2_AB2, ResultIdentificator.DDAUTOISO_RL1L2_PI, ResultIdentificator.DDAUTOISO_RL1L2_DAR, ResultIdentificator.DDAUTOISO_RL1L2_IISO, ResultIdentificator.DDAUTOISO_RL1L2_CISO, ResultIdentificator.DDAUTOISO_RL1L2_LISO, ResultIdentificator.DDAUTOISO_RL1L2_TISO, ResultIdentificator.DDAUTOISO_RL1L2_TPISO, ResultIdentificator.DDAUTOISO_RL1L2_UNISO, ResultIdentificator.DDAUTOISO_RL1L2_TMEAS, ResultIdentificator.DDAUTOISO_RL1L2_NOISE, ResultIdentificator.DDAUTOISO_RL1L2_LIMITI, ResultIdentificator.DDAUTOISO_RL1L2_HILE, ResultIdentificator.DDAUTOISO_RL1L2_ACDC, ResultIdentificator.DD_DDL1L2, false, data.DD_5, false, ResultIdentificator.DDAUTOISO_RL1L2_CAPACITY, ResultIdentificator.DDAUTOISO_RL1L2_LENGTH, ResultIdentificator.DDAUTOISO_RL1L2_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L2N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.DDAUTOISO_RL2N_VERDICT, ResultIdentificator.DDAUTOISO_RL2N_RISO, ResultIdentificator.DDAUTOISO_RL2N_UISO, ResultIdentificator.DDAUTOISO_RL2N_RA, ResultIdentificator.DDAUTOISO_RL2N_UN, ResultIdentificator.DDAUTOISO_RL2N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2N_AB1, ResultIdentificator.DDAUTOISO_RL2N_AB2, ResultIdentificator.DDAUTOISO_RL2N_PI, ResultIdentificator.DDAUTOISO_RL2N_DAR, ResultIdentificator.DDAUTOISO_RL2N_IISO, ResultIdentificator.DDAUTOISO_RL2N_CISO, ResultIdentificator.DDAUTOISO_RL2N_LISO, ResultIdentificator.DDAUTOISO_RL2N_TISO, ResultIdentificator.DDAUTOISO_RL2N_TPISO, ResultIdentificator.DDAUTOISO_RL2N_UNISO, ResultIdentificator.DDAUTOISO_RL2N_TMEAS, ResultIdentificator.DDAUTOISO_RL2N_NOISE, ResultIdentificator.DDAUTOISO_RL2N_LIMITI, ResultIdentificator.DDAUTOISO_RL2N_HILE, ResultIdentificator.DDAUTOISO_RL2N_ACDC, ResultIdentificator.DD_DDL2N, false, data.DD_3, false, ResultIdentificator.DDAUTOISO_RL2N_CAPACITY, ResultIdentificator.DDAUTOISO_RL2N_LENGTH, ResultIdentificator.DDAUTOISO_RL2N_RX, supportLength);
                    // L2PE is unique to this layout and reads slot DD_8.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L2PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.DDAUTOISO_RL2PE_VERDICT, ResultIdentificator.DDAUTOISO_RL2PE_RISO, ResultIdentificator.DDAUTOISO_RL2PE_UISO, ResultIdentificator.DDAUTOISO_RL2PE_RA, ResultIdentificator.DDAUTOISO_RL2PE_UN, ResultIdentificator.DDAUTOISO_RL2PE_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2PE_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2PE_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2PE_AB1, ResultIdentificator.DDAUTOISO_RL2PE_AB2, ResultIdentificator.DDAUTOISO_RL2PE_PI, ResultIdentificator.DDAUTOISO_RL2PE_DAR, ResultIdentificator.DDAUTOISO_RL2PE_IISO, ResultIdentificator.DDAUTOISO_RL2PE_CISO, ResultIdentificator.DDAUTOISO_RL2PE_LISO, ResultIdentificator.DDAUTOISO_RL2PE_TISO, ResultIdentificator.DDAUTOISO_RL2PE_TPISO, ResultIdentificator.DDAUTOISO_RL2PE_UNISO, ResultIdentificator.DDAUTOISO_RL2PE_TMEAS, ResultIdentificator.DDAUTOISO_RL2PE_NOISE, ResultIdentificator.DDAUTOISO_RL2PE_LIMITI, ResultIdentificator.DDAUTOISO_RL2PE_HILE, ResultIdentificator.DDAUTOISO_RL2PE_ACDC, ResultIdentificator.DD_DDL2PE, false, data.DD_8, false, ResultIdentificator.DDAUTOISO_RL2PE_CAPACITY, ResultIdentificator.DDAUTOISO_RL2PE_LENGTH, ResultIdentificator.DDAUTOISO_RL2PE_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L1L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.DDAUTOISO_RL1L3_VERDICT, ResultIdentificator.DDAUTOISO_RL1L3_RISO, ResultIdentificator.DDAUTOISO_RL1L3_UISO, ResultIdentificator.DDAUTOISO_RL1L3_RA, ResultIdentificator.DDAUTOISO_RL1L3_UN, ResultIdentificator.DDAUTOISO_RL1L3_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1L3_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1L3_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1L3_AB1, ResultIdentificator.DDAUTOISO_RL1L3_AB2, ResultIdentificator.DDAUTOISO_RL1L3_PI, ResultIdentificator.DDAUTOISO_RL1L3_DAR, ResultIdentificator.DDAUTOISO_RL1L3_IISO, ResultIdentificator.DDAUTOISO_RL1L3_CISO, ResultIdentificator.DDAUTOISO_RL1L3_LISO, ResultIdentificator.DDAUTOISO_RL1L3_TISO, ResultIdentificator.DDAUTOISO_RL1L3_TPISO, ResultIdentificator.DDAUTOISO_RL1L3_UNISO, ResultIdentificator.DDAUTOISO_RL1L3_TMEAS, ResultIdentificator.DDAUTOISO_RL1L3_NOISE, ResultIdentificator.DDAUTOISO_RL1L3_LIMITI, ResultIdentificator.DDAUTOISO_RL1L3_HILE, ResultIdentificator.DDAUTOISO_RL1L3_ACDC, ResultIdentificator.DD_DDL1L3, false, data.DD_6, false, ResultIdentificator.DDAUTOISO_RL1L3_CAPACITY, ResultIdentificator.DDAUTOISO_RL1L3_LENGTH, ResultIdentificator.DDAUTOISO_RL1L3_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L2L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.DDAUTOISO_RL2L3_VERDICT, ResultIdentificator.DDAUTOISO_RL2L3_RISO, ResultIdentificator.DDAUTOISO_RL2L3_UISO, ResultIdentificator.DDAUTOISO_RL2L3_RA, ResultIdentificator.DDAUTOISO_RL2L3_UN, ResultIdentificator.DDAUTOISO_RL2L3_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2L3_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2L3_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2L3_AB1, ResultIdentificator.DDAUTOISO_RL2L3_AB2, ResultIdentificator.DDAUTOISO_RL2L3_PI, ResultIdentificator.DDAUTOISO_RL2L3_DAR, ResultIdentificator.DDAUTOISO_RL2L3_IISO, ResultIdentificator.DDAUTOISO_RL2L3_CISO, ResultIdentificator.DDAUTOISO_RL2L3_LISO, ResultIdentificator.DDAUTOISO_RL2L3_TISO, ResultIdentificator.DDAUTOISO_RL2L3_TPISO, ResultIdentificator.DDAUTOISO_RL2L3_UNISO, ResultIdentificator.DDAUTOISO_RL2L3_TMEAS, ResultIdentificator.DDAUTOISO_RL2L3_NOISE, ResultIdentificator.DDAUTOISO_RL2L3_LIMITI, ResultIdentificator.DDAUTOISO_RL2L3_HILE, ResultIdentificator.DDAUTOISO_RL2L3_ACDC, ResultIdentificator.DD_DDL2L3, false, data.DD_7, false, ResultIdentificator.DDAUTOISO_RL2L3_CAPACITY, ResultIdentificator.DDAUTOISO_RL2L3_LENGTH, ResultIdentificator.DDAUTOISO_RL2L3_RX, supportLength);
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L3N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.DDAUTOISO_RL3N_VERDICT, ResultIdentificator.DDAUTOISO_RL3N_RISO, ResultIdentificator.DDAUTOISO_RL3N_UISO, ResultIdentificator.DDAUTOISO_RL3N_RA, ResultIdentificator.DDAUTOISO_RL3N_UN, ResultIdentificator.DDAUTOISO_RL3N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3N_AB1, ResultIdentificator.DDAUTOISO_RL3N_AB2, ResultIdentificator.DDAUTOISO_RL3N_PI, ResultIdentificator.DDAUTOISO_RL3N_DAR, ResultIdentificator.DDAUTOISO_RL3N_IISO, ResultIdentificator.DDAUTOISO_RL3N_CISO, ResultIdentificator.DDAUTOISO_RL3N_LISO, ResultIdentificator.DDAUTOISO_RL3N_TISO, ResultIdentificator.DDAUTOISO_RL3N_TPISO, ResultIdentificator.DDAUTOISO_RL3N_UNISO, ResultIdentificator.DDAUTOISO_RL3N_TMEAS, ResultIdentificator.DDAUTOISO_RL3N_NOISE, ResultIdentificator.DDAUTOISO_RL3N_LIMITI, ResultIdentificator.DDAUTOISO_RL3N_HILE, ResultIdentificator.DDAUTOISO_RL3N_ACDC, ResultIdentificator.DD_DDL3N, false, data.DD_4, false, ResultIdentificator.DDAUTOISO_RL3N_CAPACITY, ResultIdentificator.DDAUTOISO_RL3N_LENGTH, ResultIdentificator.DDAUTOISO_RL3N_RX, supportLength);
                    // L3PE is the last call and reads slot DD_9, the highest slot any branch uses.
                    resultset = Generate_BURN_DD(data.Auto_5Wire.L3PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.DDAUTOISO_RL3PE_VERDICT, ResultIdentificator.DDAUTOISO_RL3PE_RISO, ResultIdentificator.DDAUTOISO_RL3PE_UISO, ResultIdentificator.DDAUTOISO_RL3PE_RA, ResultIdentificator.DDAUTOISO_RL3PE_UN, ResultIdentificator.DDAUTOISO_RL3PE_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3PE_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3PE_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3PE_AB1, ResultIdentificator.DDAUTOISO_RL3PE_AB2, ResultIdentificator.DDAUTOISO_RL3PE_PI, ResultIdentificator.DDAUTOISO_RL3PE_DAR, ResultIdentificator.DDAUTOISO_RL3PE_IISO, ResultIdentificator.DDAUTOISO_RL3PE_CISO, ResultIdentificator.DDAUTOISO_RL3PE_LISO, ResultIdentificator.DDAUTOISO_RL3PE_TISO, ResultIdentificator.DDAUTOISO_RL3PE_TPISO, ResultIdentificator.DDAUTOISO_RL3PE_UNISO, ResultIdentificator.DDAUTOISO_RL3PE_TMEAS, ResultIdentificator.DDAUTOISO_RL3PE_NOISE, ResultIdentificator.DDAUTOISO_RL3PE_LIMITI, ResultIdentificator.DDAUTOISO_RL3PE_HILE, ResultIdentificator.DDAUTOISO_RL3PE_ACDC, ResultIdentificator.DD_DDL3PE, false, data.DD_9, false, ResultIdentificator.DDAUTOISO_RL3PE_CAPACITY, ResultIdentificator.DDAUTOISO_RL3PE_LENGTH, ResultIdentificator.DDAUTOISO_RL3PE_RX, supportLength);

                    // Shared capacity row for the 5-wire record, added only without length
                    // support.
                    if (!supportLength)
                    {
                        resultTemp = new Result();
                        resultTemp.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
                        tempResult = Format(Ranges.CxRanges, data.Auto_5Wire.Capacity);
                        if (tempResult.Value == "UFL")
                        {
                            resultTemp.Value = "---";
                        }
                        else
                        {
                            resultTemp.Value = tempResult.Value + " " + tempResult.Unit;
                        }
                        resultset.Results.Add(resultTemp);
                    }

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDRISO_CABLE;
                    resultTemp.Value = "5-wire AUTO-ISO®";
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.DDAUTOISO_TIME;
                    dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Epoch-seconds conversion of Auto_5Wire.TimeStamp.
                    dt = dt.AddSeconds(Convert.ToDouble(data.Auto_5Wire.TimeStamp));
                    resultTemp.Value = dt.ToString();
                    resultset.Results.Add(resultTemp);

                    resultTemp = new Result();
                    resultTemp.Identificator = ResultIdentificator.GT_FLAG;
                    resultTemp.Value = data.Auto_5Wire.GT_flag == GT_FLAG.Voltage ? "U" : "I";
                    resultset.Results.Add(resultTemp);
                    break;
            }

            // Every branch ends with break, so exactly one layout's rows are added per call before
            // the set is returned.
            return resultset;
        }
    }
}
