/*
 * Turns one insulation-resistance record plus the caller's settings into text results and appends
 * them to the given ResultSet in a fixed order, each tagged with the caller-supplied identificator
 * for that slot. Numeric readings go through Format with a range table chosen per quantity, and a
 * NaN reading becomes "---". The resistance readings share one range table and one out-of-range
 * text, both chosen from the test voltage UN. A local flag raised while handling Riso and Ciso is
 * read only at the end, where it blanks the RX result, so those sections must stay ahead of RX.
 * The RT1–RT3 sections also write a rebuilt value back onto the data record.
 */
using System;
using NorveLor.Meters.MIC.MIC10k1;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    internal partial class MIC10k1Parser
    {
        #region generation functions
        /// <summary>
        /// Appends one result per section, always 23 of them, plus capacitance, length and RX when
        /// supportLength is true, so 26. Every section adds its result even when the value is
        /// missing, which keeps positions in the set stable. isBurn decides what fills the shared
        /// Burn_DD_IDN slot. absorption_FLAG decides whether the two coefficient fields appear as
        /// AB1/AB2 or as DAR/PI. limit decides whether the verdict is shown at all.
        /// </summary>
        private ResultSet Generate_BURN_DD(RISOpoint data, ResultSet resultset, Absorption_FLAG absorption_FLAG,
                    UInt16 UN, float RA, bool limit,
                    ResultIdentificator Verdict_IDN, ResultIdentificator Riso_IDN, ResultIdentificator Uiso_IDN, ResultIdentificator RA_IDN, ResultIdentificator UN_IDN,
                    ResultIdentificator RT1_IDN, ResultIdentificator RT2_IDN, ResultIdentificator RT3_IDN, ResultIdentificator AB1_IDN,
                    ResultIdentificator AB2_IDN, ResultIdentificator PI_IDN, ResultIdentificator DAR_IDN, ResultIdentificator Iiso_IDN,
                    ResultIdentificator Ciso_IDN, ResultIdentificator Liso_IDN, ResultIdentificator Tiso_IDN, ResultIdentificator TPiso_IDN,
                    ResultIdentificator UNiso_IDN, ResultIdentificator Tmeas_IDN, ResultIdentificator Noise_IDN, ResultIdentificator LimitI_IDN,
                    ResultIdentificator HILE_IDN, ResultIdentificator ACDC_IDN, ResultIdentificator Burn_DD_IDN, bool BURN, float DD, bool isBurn, ResultIdentificator CAP,
                    ResultIdentificator Length, ResultIdentificator RX, bool supportLength = false)
        {
            Result result;
            string UFLResult = null;

            // The table chosen here from UN serves Riso, RA and RT1–RT3. UFLResult receives the
            // text that replaces Riso or an RT value when that value formats as "OFL" or as a
            // string containing ">".
            NumericResultRangeFormat[] _resultRanges = AUtoIsoRange(UN, out UFLResult);
            NumericResultFormat formated;
            // Becomes true when Riso is NaN or over range, or when Ciso is NaN or under range.
            // Only the RX section reads it, and it makes RX show "---" instead of a number.
            bool limitFormatBecauseOfCapacity = false;

            #region verdict
            result = new Result();
            result.Identificator = Verdict_IDN;
            // With limit false the verdict is "---" whatever data.verdict holds. With limit true,
            // a verdict other than OK or NOT_OK also gives "---".
            if (limit)
            {
                switch (data.verdict)
                {
                    case NorveLor.Meters.MIC.MIC10k1.Verdict.OK:
                        result.Value = "GOOD";
                        break;

                    case NorveLor.Meters.MIC.MIC10k1.Verdict.NOT_OK:
                        result.Value = "BAD";
                        break;

                    default:
                        result.Value = "---";
                        break;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region Burn/D/D
            // Both branches fill the same Burn_DD_IDN slot. A burn test reports the BURN flag as
            // YES/NO, and any other test reports the DD coefficient, or "---" when DD is NaN.
            if (isBurn)
            {
                result = new Result();
                result.Identificator = Burn_DD_IDN;
                if (BURN)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                resultset.Results.Add(result);
            }
            else
            {
                result = new Result();
                result.Identificator = Burn_DD_IDN;
                if (!float.IsNaN(DD))
                {
                    formated = Format(Ranges.CoefficientDDRanges, DD);
                    result.Value = formated.Value + " " + formated.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                resultset.Results.Add(result);
            }
            #endregion

            #region Riso
            result = new Result();
            result.Identificator = Riso_IDN;
            if (!float.IsNaN(data.Riso))
            {
                formated = Format(_resultRanges, data.Riso);
                // Overflow is detected from the formatted text and not from the number. Either
                // "OFL" or any value containing ">" counts, so the text from AUtoIsoRange replaces
                // it.
                if (formated.Value == "OFL" || formated.Value.Contains(">"))
                {
                    limitFormatBecauseOfCapacity = true;
                    result.Value = UFLResult;
                }
                else
                {
                    result.Value = formated.Value + " " + formated.Unit;
                }
            }
            else
            {
                // A missing Riso raises the same flag as an overflow, so RX is blanked in both
                // cases.
                limitFormatBecauseOfCapacity = true;
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region RA MΩ/km
            result = new Result();
            result.Identificator = RA_IDN;
            if (!float.IsNaN(RA))
            {
                // RA uses the same voltage-dependent table as Riso but has no overflow
                // substitution, so "OFL" or ">" text is shown with its unit as Format returned it.
                formated = Format(_resultRanges, RA);
                result.Value = formated.Value + " " + formated.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region UN V
            result = new Result();
            result.Identificator = UN_IDN;
            // UN is printed as the raw integer with " V" and no range formatting. For example, UN
            // 1000 gives "1000 V".
            result.Value = UN.ToString() + " V";
            resultset.Results.Add(result);
            #endregion

            #region Uiso V
            result = new Result();
            result.Identificator = Uiso_IDN;
            if (!float.IsNaN(data.Uiso))
            {
                formated = Format(Ranges.RisoUisoRanges, data.Uiso);
                result.Value = formated.Value + " " + formated.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region RT1 function
            result = new Result();
            result.Identificator = RT1_IDN;
            if (!float.IsNaN(data.Rt1))
            {
                formated = Format(_resultRanges, data.Rt1);

                if (formated.Value == "OFL" || formated.Value.Contains(">"))
                {
                    result.Value = UFLResult;
                }
                else
                {
                    // The rebuilt value rawValue × Multiplicity is stored only for a non-zero
                    // display. When the text is "0.00", over range or NaN, Rt1Formatted is left as
                    // it was, so it may still hold an earlier value.
                    if (formated.Value != "0.00")
                    {
                        data.Rt1Formatted = formated.rawValue * formated.Multiplicity; //update rt1 value
                    }
                    result.Value = formated.Value + " " + formated.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region RT2 function
            result = new Result();
            result.Identificator = RT2_IDN;
            if (!float.IsNaN(data.Rt2))
            {
                formated = Format(_resultRanges, data.Rt2);

                if (formated.Value == "OFL" || formated.Value.Contains(">"))
                {
                    result.Value = UFLResult;
                }
                else
                {
                    if (formated.Value != "0.00")
                    {
                        // Same rule as RT1: Rt2Formatted changes only when RT2 formats to
                        // something other than "0.00" and is not over range.
                        data.Rt2Formatted = formated.rawValue * formated.Multiplicity; //update rt2 value
                    }
                    result.Value = formated.Value + " " + formated.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region RT3 function
            result = new Result();
            result.Identificator = RT3_IDN;
            if (!float.IsNaN(data.Rt3))
            {
                formated = Format(_resultRanges, data.Rt3);

                if (formated.Value == "OFL" || formated.Value.Contains(">"))
                {
                    result.Value = UFLResult;
                }
                else
                {
                    if (formated.Value != "0.00")
                    {
                        // Same rule as RT1 and RT2, applied to Rt3Formatted.
                        data.Rt3Formatted = formated.rawValue * formated.Multiplicity; //update rt3 value
                    }
                    result.Value = formated.Value + " " + formated.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region AB1 function

            // coefficientAb1Dar holds either AB1 or DAR, and the flag decides which slot shows it.
            // Under AB1_AB2 only AB1 gets the number, and DAR later gets "---". Under any other
            // flag value AB1 is "---".
            result = new Result();
            result.Identificator = AB1_IDN;
            if (!float.IsNaN(data.coefficientAb1Dar)) //Ab1
            {
                if (absorption_FLAG == Absorption_FLAG.AB1_AB2)
                {
                    formated = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = formated.Value + " " + formated.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            #endregion

            #region AB2 function

            // coefficientAb2Pi is shared in the same way: AB2 shows it only under AB1_AB2, and PI
            // shows it only under DAR_PI.
            result = new Result();
            result.Identificator = AB2_IDN;
            if (!float.IsNaN(data.coefficientAb2Pi)) //Ab2
            {
                if (absorption_FLAG == Absorption_FLAG.AB1_AB2)
                {
                    formated = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = formated.Value + " " + formated.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            #endregion

            #region DAR function

            // The same field as AB1 is read again here. Under DAR_PI it appears as DAR, so AB1 and
            // DAR never both hold a number.
            result = new Result();
            result.Identificator = DAR_IDN;
            if (!float.IsNaN(data.coefficientAb1Dar)) //Dar
            {
                if (absorption_FLAG == Absorption_FLAG.DAR_PI)
                {
                    formated = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = formated.Value + " " + formated.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            #endregion

            #region PI function

            // Mirrors AB2: the second coefficient appears as PI only under DAR_PI.
            result = new Result();
            result.Identificator = PI_IDN;
            if (!float.IsNaN(data.coefficientAb2Pi)) //Pi
            {
                if (absorption_FLAG == Absorption_FLAG.DAR_PI)
                {
                    formated = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = formated.Value + " " + formated.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            #endregion

            #region Iiso A
            result = new Result();
            result.Identificator = Iiso_IDN;
            if (!float.IsNaN(data.Iiso))
            {
                formated = Format(Ranges.CurrentRanges, data.Iiso);
                result.Value = formated.Value + " " + formated.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region Ciso measured Capacity function
            result = new Result();
            result.Identificator = Ciso_IDN;
            if (!float.IsNaN(data.Ciso))
            {
                formated = Format(Ranges.CapRanges, data.Ciso);
                // A capacitance below range is shown as "< 1 nF" rather than "UFL". It also raises
                // the flag, as a missing Ciso does, so RX is reported as "---".
                if (formated.Value == "UFL")
                {
                    limitFormatBecauseOfCapacity = true;
                    formated.Value = "< 1";
                    formated.Unit = "nF";
                }
                result.Value = formated.Value + " " + formated.Unit;
            }
            else
            {
                limitFormatBecauseOfCapacity = true;
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region Tiso s
            result = new Result();
            result.Identificator = Tiso_IDN;
            if (!float.IsNaN(data.Tiso))
            {
                formated = Format(Ranges.RisoTimeRanges, data.Tiso);
                result.Value = formated.Value + " " + formated.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region TPiso °C
            result = new Result();
            result.Identificator = TPiso_IDN;
            if (!float.IsNaN(data.TPiso))
            {
                // A present TPiso is still hidden unless Temp_Flag is set. isFahrenhaitTemp picks
                // the Fahrenheit or Celsius table, which also sets the unit text.
                if (data.Temp_Flag)
                {
                    formated = Format(data.isFahrenhaitTemp ? Ranges.TemperatureFahrenheitRanges : Ranges.TemperatureCelsiusRanges, data.TPiso);
                    result.Value = formated.Value + " " + formated.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region UNiso V
            result = new Result();
            result.Identificator = UNiso_IDN;
            if (!float.IsNaN(data.UNiso))
            {
                formated = Format(Ranges.RisoUnRanges, data.UNiso);
                // An under-range UNiso is shown as "---", the same as a missing one.
                if (formated.Value == "UFL")
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = formated.Value + " " + formated.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            #endregion

            #region Tmeas s
            result = new Result();
            result.Identificator = Tmeas_IDN;
            // Tmeas has no NaN check and is always passed to Format, so its result is whatever
            // Format returns for that value.
            formated = Format(Ranges.RisoTimeRanges, data.Tmeas);
            result.Value = formated.Value + " " + formated.Unit;
            resultset.Results.Add(result);
            #endregion

            #region Noise
            result = new Result();
            result.Identificator = Noise_IDN;
            // Noise, LimitI and HILE (from data.ovl) are plain YES/NO flags with no "---" case.
            if (data.Noise)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);
            #endregion

            #region I_limit
            result = new Result();
            result.Identificator = LimitI_IDN;
            if (data.LimitI)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);
            #endregion

            #region HILE
            result = new Result();
            result.Identificator = HILE_IDN;
            if (data.ovl)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);
            #endregion

            #region AC/DC state
            result = new Result();
            result.Identificator = ACDC_IDN;
            // Reports "AC" whenever isDC is false, since there is no unknown state.
            if (data.isDC)
            {
                result.Value = "DC";
            }
            else
            {
                result.Value = "AC";
            }
            resultset.Results.Add(result);
            #endregion

            #region cable length
            // The three results below are added only when supportLength is true, so a caller
            // reading results by position must know which layout applies.
            if (supportLength)
            {
                #region Capacitance
                result = new Result();
                result.Identificator = CAP;
                // valueIsCapacity picks the table and also the under-range text. A capacity
                // reading shows "---", and the other kind shows "<0.1 nf/km". Any formatted text
                // starting with "error" becomes "---" for either kind.
                formated = Format(data.valueIsCapacity ? Ranges.CxRanges : Ranges.CxxRanges, data.Capacity);
                if(formated.Value == "UFL")
                {
                    result.Value = data.valueIsCapacity ? "---" : "<0.1 nf/km";
                }
                else if(formated.Value.StartsWith("error"))
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = formated.Value + " " + formated.Unit;
                }
                resultset.Results.Add(result);
                #endregion

                #region Length
                result = new Result();
                result.Identificator = Length;
                // An under-range length is shown as "<1 m", and "error" text from Format is shown
                // as "---".
                formated = Format(Ranges.LenghtRanges, data.Length);
                if (formated.Value == "UFL")
                {
                    result.Value = "<1 m";
                }
                else if (formated.Value.StartsWith("error"))
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = formated.Value + " " + formated.Unit;
                }
                resultset.Results.Add(result);
                #endregion

                #region RX
                result = new Result();
                result.Identificator = RX;
                // RX is formatted before the flag is checked, but the flag takes priority. When
                // Riso or Ciso was missing or out of range, RX shows "---" even if it formatted as
                // "UFL" or as a normal number.
                formated = Format(Ranges.RxRanges, data.Rx);
                if (limitFormatBecauseOfCapacity)
                {
                    result.Value = "---";
                }
                else if (formated.Value == "UFL")
                {
                    result.Value = "<1 MΩ/km";
                }
                else
                {
                    result.Value = formated.Value + " " + formated.Unit;
                }
                resultset.Results.Add(result);
                #endregion
            }
            #endregion

            // The same ResultSet instance passed in is returned, with the new results appended
            // after any it already held.
            return resultset;
        }
        #endregion
    }
}
