/*
 * Turns one RISOpoint record into display strings and appends them to a ResultSet, one Result per
 * identificator, in a fixed order. Numeric fields are formatted through Format with a range table.
 * The table for the resistance values comes from AUtoIsoRange, chosen by UN, which also supplies
 * the text shown when a resistance is over range. A local flag notes when Riso or Ciso cannot be
 * used, and it later blanks the Rx entry. The method also writes the Rt1Formatted, Rt2Formatted
 * and Rt3Formatted values into the data argument.
 */
namespace NorveLor.Meters
{
    internal partial class MIC10k1Parser
    {
        /// <summary>
        /// Adds results to the given resultset and returns that same instance. Each block adds
        /// exactly one Result on every path, so there are 22 entries when supportLength is false
        /// and 25 when it is true. Their order follows the order of the Add calls below. The
        /// Liso_IDN parameter is accepted here, but this method never reads it.
        /// </summary>
        private NorveLor.Structures.Base.ResultSet Gererate_AUTOISO_POINT(NorveLor.Meters.MIC.MIC10k1.RISOpoint data, NorveLor.Structures.Base.ResultSet resultset, NorveLor.Meters.MIC.MIC10k1.Absorption_FLAG absorption_FLAG, ushort UN, float RA, bool limit, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator Verdict_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator Riso_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator Uiso_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator RA_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator UN_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator RT1_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator RT2_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator RT3_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator AB1_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator AB2_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator PI_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator DAR_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator Iiso_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator Ciso_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator Liso_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator Tiso_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator TPiso_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator UNiso_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator Tmeas_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator Noise_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator LimitI_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator HILE_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator ACDC_IDN, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator CAP, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator Length, NorveLor.Structures.Base.MemoryStructure.ResultIdentificator RX, bool supportLength)
        {
            NorveLor.Meters.MIC.MIC10k1.NumericResultFormat numericResultFormat;
            // Becomes true when Riso is NaN or over range, or when Ciso is NaN or formats as UFL.
            // It is read only when building the Rx entry, which it replaces with "---".
            bool flag = false;
            string text;
            // The returned ranges are shared by Riso, RA and Rt1 to Rt3. The out text is what
            // those resistances show in place of an over-range value.
            NorveLor.Meters.MIC.MIC10k1.NumericResultRangeFormat[] ranges = this.AUtoIsoRange(UN, out text);
            NorveLor.Structures.Base.Result result = new NorveLor.Structures.Base.Result();
            result.Identificator = Verdict_IDN;
            // A verdict is shown only when limit is set. Without it the entry is "---" whatever
            // data.verdict holds. With limit set, OK gives "GOOD", NOT_OK gives "BAD", and any
            // other verdict gives "---".
            if (limit)
            {
                NorveLor.Meters.MIC.MIC10k1.Verdict verdict = data.verdict;
                if (verdict != NorveLor.Meters.MIC.MIC10k1.Verdict.OK)
                {
                    if (verdict != NorveLor.Meters.MIC.MIC10k1.Verdict.NOT_OK)
                    {
                        result.Value = "---";
                    }
                    else
                    {
                        result.Value = "BAD";
                    }
                }
                else
                {
                    result.Value = "GOOD";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = Riso_IDN;
            // Throughout this method a NaN field means no value. It is shown as "---" and Format
            // is not called.
            if (!float.IsNaN(data.Riso))
            {
                numericResultFormat = this.Format(ranges, data.Riso);
                // Over range is detected in two ways: the literal "OFL" or any formatted string
                // containing ">". In both cases the UN-dependent text is shown in place of a
                // number and unit.
                if (numericResultFormat.Value == "OFL" || numericResultFormat.Value.Contains(">"))
                {
                    // Marks Riso as unusable, so the Rx entry at the end shows "---" when
                    // supportLength is set.
                    flag = true;
                    result.Value = text;
                }
                else
                {
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
                }
            }
            else
            {
                // A missing Riso counts the same as an over-range one for the Rx entry.
                flag = true;
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = RA_IDN;
            // RA uses the same UN-based ranges as Riso but has no over-range substitution.
            // Whatever Format returns, including "OFL", is shown with the unit appended.
            if (!float.IsNaN(RA))
            {
                numericResultFormat = this.Format(ranges, RA);
                result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = UN_IDN;
            // UN is printed as a plain integer with " V", for example 500 becomes "500 V".
            result.Value = UN.ToString() + " V";
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = Uiso_IDN;
            if (!float.IsNaN(data.Uiso))
            {
                // Uiso uses a fixed table rather than the UN-dependent ranges.
                numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.RisoUisoRanges, data.Uiso);
                result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = RT1_IDN;
            if (!float.IsNaN(data.Rt1))
            {
                // Rt1 to Rt3 follow the Riso pattern, but they do not set flag, so over-range
                // values here never blank Rx.
                numericResultFormat = this.Format(ranges, data.Rt1);
                if (numericResultFormat.Value == "OFL" || numericResultFormat.Value.Contains(">"))
                {
                    result.Value = text;
                }
                else
                {
                    // A formatted "0.00" leaves Rt1Formatted as it was. Any other value stores
                    // rawValue times Multiplicity, for example 2.5 × 1000 = 2500.
                    if (numericResultFormat.Value != "0.00")
                    {
                        data.Rt1Formatted = numericResultFormat.rawValue * numericResultFormat.Multiplicity;
                    }
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = RT2_IDN;
            if (!float.IsNaN(data.Rt2))
            {
                numericResultFormat = this.Format(ranges, data.Rt2);
                if (numericResultFormat.Value == "OFL" || numericResultFormat.Value.Contains(">"))
                {
                    result.Value = text;
                }
                else
                {
                    // Same rule as Rt1: Rt2Formatted is only assigned when the formatted text is
                    // not "0.00".
                    if (numericResultFormat.Value != "0.00")
                    {
                        data.Rt2Formatted = numericResultFormat.rawValue * numericResultFormat.Multiplicity;
                    }
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = RT3_IDN;
            if (!float.IsNaN(data.Rt3))
            {
                numericResultFormat = this.Format(ranges, data.Rt3);
                if (numericResultFormat.Value == "OFL" || numericResultFormat.Value.Contains(">"))
                {
                    result.Value = text;
                }
                else
                {
                    // Same rule for Rt3Formatted.
                    if (numericResultFormat.Value != "0.00")
                    {
                        data.Rt3Formatted = numericResultFormat.rawValue * numericResultFormat.Multiplicity;
                    }
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = AB1_IDN;
            if (!float.IsNaN(data.coefficientAb1Dar))
            {
                // AB1 and AB2 show numbers only when absorption_FLAG equals the enum's zero value.
                // Any other flag value gives "---" here.
                if (absorption_FLAG == default(NorveLor.Meters.MIC.MIC10k1.Absorption_FLAG))
                {
                    numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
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
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = AB2_IDN;
            if (!float.IsNaN(data.coefficientAb2Pi))
            {
                // Reads the same coefficientAb2Pi field that the PI entry uses below. Which entry
                // shows it depends only on absorption_FLAG.
                if (absorption_FLAG == default(NorveLor.Meters.MIC.MIC10k1.Absorption_FLAG))
                {
                    numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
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
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = DAR_IDN;
            if (!float.IsNaN(data.coefficientAb1Dar))
            {
                // DAR reads the same coefficientAb1Dar field as AB1, but it is shown only when the
                // flag is DAR_PI. Any other value, including the zero value, gives "---" unless
                // DAR_PI is itself that zero value.
                if (absorption_FLAG == NorveLor.Meters.MIC.MIC10k1.Absorption_FLAG.DAR_PI)
                {
                    numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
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
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = PI_IDN;
            if (!float.IsNaN(data.coefficientAb2Pi))
            {
                // PI is shown under the same DAR_PI condition as DAR.
                if (absorption_FLAG == NorveLor.Meters.MIC.MIC10k1.Absorption_FLAG.DAR_PI)
                {
                    numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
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
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = Iiso_IDN;
            if (!float.IsNaN(data.Iiso))
            {
                // Iiso is formatted with CurrentRanges and has no special handling for underflow
                // or overflow markers.
                numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.CurrentRanges, data.Iiso);
                result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = Ciso_IDN;
            if (!float.IsNaN(data.Ciso))
            {
                numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.CapRanges, data.Ciso);
                // An underflowing capacitance is shown as "< 1 nF" rather than "UFL". It also sets
                // flag, so Rx is blanked.
                if (numericResultFormat.Value == "UFL")
                {
                    flag = true;
                    numericResultFormat.Value = "< 1";
                    numericResultFormat.Unit = "nF";
                }
                result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
            }
            else
            {
                // A missing Ciso also blanks Rx later.
                flag = true;
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = Tiso_IDN;
            if (!float.IsNaN(data.Tiso))
            {
                numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.RisoTimeRanges, data.Tiso);
                result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = TPiso_IDN;
            if (!float.IsNaN(data.TPiso))
            {
                // The temperature appears only when Temp_Flag is set, even if TPiso holds a
                // number. isFahrenhaitTemp chooses between the Fahrenheit and Celsius range
                // tables.
                if (data.Temp_Flag)
                {
                    numericResultFormat = this.Format(data.isFahrenhaitTemp ? NorveLor.Meters.MIC.MIC10k1.Ranges.TemperatureFahrenheitRanges : NorveLor.Meters.MIC.MIC10k1.Ranges.TemperatureCelsiusRanges, data.TPiso);
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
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
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = UNiso_IDN;
            if (!float.IsNaN(data.UNiso))
            {
                numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.RisoUnRanges, data.UNiso);
                // For UNiso an underflow is shown as "---" rather than the "UFL" marker.
                if (numericResultFormat.Value == "UFL")
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = Tmeas_IDN;
            // Unlike the other numeric fields, Tmeas has no NaN check. It is always passed to
            // Format, and the result is shown with its unit.
            numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.RisoTimeRanges, data.Tmeas);
            result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = Noise_IDN;
            // The boolean fields Noise, LimitI and ovl are each rendered as "YES" or "NO".
            if (data.Noise)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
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
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = HILE_IDN;
            // The HILE entry is driven by data.ovl.
            if (data.ovl)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);
            result = new NorveLor.Structures.Base.Result();
            result.Identificator = ACDC_IDN;
            // isDC true gives "DC", false gives "AC".
            if (data.isDC)
            {
                result.Value = "DC";
            }
            else
            {
                result.Value = "AC";
            }
            resultset.Results.Add(result);
            // The three entries CAP, Length and Rx are added only when supportLength is true.
            // Otherwise the set ends after ACDC.
            if (supportLength)
            {
                result = new NorveLor.Structures.Base.Result();
                result.Identificator = CAP;
                // valueIsCapacity selects between CxRanges and CxxRanges. On underflow the first
                // shows "---" and the second shows "<0.1 nf/km". A Format result starting with
                // "error" is shown as "---" in both cases.
                numericResultFormat = this.Format(data.valueIsCapacity ? NorveLor.Meters.MIC.MIC10k1.Ranges.CxRanges : NorveLor.Meters.MIC.MIC10k1.Ranges.CxxRanges, data.Capacity);
                if (numericResultFormat.Value == "UFL")
                {
                    result.Value = (data.valueIsCapacity ? "---" : "<0.1 nf/km");
                }
                else if (numericResultFormat.Value.StartsWith("error"))
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
                }
                resultset.Results.Add(result);
                result = new NorveLor.Structures.Base.Result();
                result.Identificator = Length;
                // Length has no NaN check. Underflow is shown as "<1 m", and an "error…" result is
                // shown as "---".
                numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.LenghtRanges, data.Length);
                if (numericResultFormat.Value == "UFL")
                {
                    result.Value = "<1 m";
                }
                else if (numericResultFormat.Value.StartsWith("error"))
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
                }
                resultset.Results.Add(result);
                result = new NorveLor.Structures.Base.Result();
                result.Identificator = RX;
                // Rx is formatted before flag is tested, but flag takes precedence. If Riso or
                // Ciso was missing or out of range, Rx is "---" whatever Format returned. For
                // example, Ciso formatting as UFL gives "---" here even when Rx would otherwise
                // print a number.
                numericResultFormat = this.Format(NorveLor.Meters.MIC.MIC10k1.Ranges.RxRanges, data.Rx);
                if (flag)
                {
                    result.Value = "---";
                }
                else if (numericResultFormat.Value == "UFL")
                {
                    // Without flag, an Rx underflow is shown as "<1 MΩ/km". Unlike CAP and Length,
                    // an "error…" result is not checked, so it passes through with the unit
                    // appended.
                    result.Value = "<1 MΩ/km";
                }
                else
                {
                    result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
                }
                resultset.Results.Add(result);
            }
            // The same ResultSet instance that was passed in is returned, now holding the added
            // entries.
            return resultset;
        }
    }
}
