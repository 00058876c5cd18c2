/*
 * Turns a decoded burn and insulation-resistance record into a flat list of Result entries, each
 * pairing a ResultIdentificator with a display string. Generate_Burn reads a BURN_RISO record,
 * mostly its Wire2 part. Generate_BURN_DD renders a single RISOpoint and takes every identificator
 * as a parameter, so one body can fill entries for whichever slot the caller names. Both methods
 * first call RisoRanges with the nominal voltage to get the resistance range table and a
 * substitute text, then append entries to the given ResultSet in a fixed sequence and return that
 * same set. Numeric fields go through Format, while NaN readings and several flag-driven cases
 * become "---".
 */
using NorveLor.Meters.MIC.MIC10k1;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using System;
using System.Linq;

namespace NorveLor.Meters
{
    partial class MIC5050Parser
    {
        /// <summary>
        /// Builds one entry per burn reading field and appends each to resultset.Results in place.
        /// The returned object is the one passed in, so any entries already present stay ahead of
        /// these. Every value comes from data.Wire2 except the YES/NO entry taken from data.B0.
        /// </summary>
        private ResultSet Generate_Burn(BURN_RISO data, ResultSet resultset)
        {

            // Filled by RisoRanges. It replaces the text of a resistance reading whenever Format
            // returns "OFL" or a text containing ">", so the Riso and RT entries never show those
            // markers directly.
            string zeroString = null;
            // The table is picked from the nominal voltage Un, so it has to exist before any
            // resistance is formatted. RA and all three RT readings use this same table as Riso.
            NumericResultRangeFormat[] risoRanges = RisoRanges(data.Wire2.Un, out zeroString);

            // This first entry holds no measurement, only the string form of
            // ResultIdentificator.function.
            Result result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO;
            result.Value = ResultIdentificator.function.ToString();
            // Each entry is a new Result that is added as soon as it is filled. The variable is
            // then pointed at a fresh object for the next entry.
            resultset.Results.Add(result);

            result = new Result();
            // Limit is shown as YES or NO and also gates the verdict entry that follows.
            result.Identificator = ResultIdentificator.BURNRISO_LIMIT;
            result.Value = data.Wire2.Limit ? "YES" : "NO";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_VERDICT;
            // A verdict is reported only when a limit was set. With Limit false the entry is "---"
            // whatever verdict holds, and a verdict other than OK or NOT_OK also gives "---".
            if (data.Wire2.Limit)
                switch (data.Wire2.verdict)
                {
                    case Verdict.OK:
                        result.Value = "GOOD";
                        break;
                    case Verdict.NOT_OK:
                        result.Value = "BAD";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_LN;
            // Reused for every formatted field below. Each branch assigns it before reading it, so
            // no value carries over from one entry to the next.
            NumericResultFormat value;
            if (data.B0)
                result.Value = "YES";
            else
                result.Value = "NO";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_RISO;
            // NaN marks a reading that is absent. It is checked before Format, so such a field
            // reads "---" and Format is not called.
            if (!float.IsNaN(data.Wire2.Riso))
            {
                value = Format(risoRanges, data.Wire2.Riso);

                // A bare "OFL", or any text containing ">", is swapped for zeroString with no unit
                // added. For example, if Format yields "OFL" for Riso, the entry holds exactly
                // zeroString.
                if (value.Value == "OFL" || value.Value.Contains(">"))
                    result.Value = zeroString;
                else
                    result.Value = value.Value + " " + value.Unit;
            }
            else result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_RA;
            // RA is formatted on the same resistance table as Riso. Unlike Riso, it keeps any
            // "OFL" or ">" text exactly as Format returns it, with the unit appended.
            if (!float.IsNaN(data.Wire2.RA))
            {
                value = Format(risoRanges, data.Wire2.RA);
                result.Value = value.Value + " " + value.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_UN;
            // Un is printed as a plain number with a volt suffix and does not go through Format.
            // For example, 500 becomes "500 V".
            result.Value = data.Wire2.Un.ToString() + " V";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_UISO;
            if (!float.IsNaN(data.Wire2.Uiso))
            {
                // The measured test voltage is formatted on its own voltage table, not on
                // risoRanges.
                value = Format(Ranges.RisoUisoRanges, data.Wire2.Uiso);
                result.Value = value.Value + " " + value.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_Rt1ISO;
            // The three timed resistance readings follow the Riso rule. NaN gives "---", "OFL" or
            // a ">" text gives zeroString, and anything else gives value plus unit.
            if (!float.IsNaN(data.Wire2.RT1_ISO))
            {
                value = Format(risoRanges, data.Wire2.RT1_ISO);
                if (value.Value == "OFL" || value.Value.Contains(">"))
                    result.Value = zeroString;
                else
                    result.Value = value.Value + " " + value.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_Rt2ISO;
            if (!float.IsNaN(data.Wire2.RT2_ISO))
            {
                value = Format(risoRanges, data.Wire2.RT2_ISO);
                if (value.Value == "OFL" || value.Value.Contains(">"))
                    result.Value = zeroString;
                else
                    result.Value = value.Value + " " + value.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_Rt3ISO;
            if (!float.IsNaN(data.Wire2.RT3_ISO))
            {
                value = Format(risoRanges, data.Wire2.RT3_ISO);
                if (value.Value == "OFL" || value.Value.Contains(">"))
                    result.Value = zeroString;
                else
                    result.Value = value.Value + " " + value.Unit;
            }
            else result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_AB1;
            // The AB1/DAR pair and the AB2/PI pair share the two coefficient fields, and
            // absorption_flag decides which pair is filled. With AB1_AB2, the AB1 and AB2 entries
            // show the values and DAR and PI read "---". With DAR_PI it is the reverse, and with a
            // flag that is neither, all four read "---". All four entries are added in every case.
            if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
                {
                    // Both coefficients are formatted on the absorption coefficient table,
                    // whichever pair they are shown under.
                    value = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
                    result.Value = value.Value + " " + value.Unit;
                }
                else
                    result.Value = "---";
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_AB2;
            if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
                {
                    value = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
                    result.Value = value.Value + " " + value.Unit;
                }
                else
                    result.Value = "---";
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            // Reads the same field as AB1 above, but shows it only when the flag is DAR_PI.
            result.Identificator = ResultIdentificator.BURNRISO_DAR;
            if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
                {
                    value = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
                    result.Value = value.Value + " " + value.Unit;
                }
                else
                    result.Value = "---";
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            // Reads the same field as AB2 above, but shows it only when the flag is DAR_PI.
            result.Identificator = ResultIdentificator.BURNRISO_PI;
            if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
                {
                    value = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
                    result.Value = value.Value + " " + value.Unit;
                }
                else
                    result.Value = "---";
            }
            else result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_IISO;
            if (!float.IsNaN(data.Wire2.IISO))
            {
                // IISO is formatted on the current table, with no marker substitution.
                value = Format(Ranges.CurrentRanges, data.Wire2.IISO);
                result.Value = value.Value + " " + value.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_CISO;
            if (!float.IsNaN(data.Wire2.CISO))
            {
                // A "UFL" result from the capacitance table is rewritten as "< 1" with unit "nF",
                // so the entry reads "< 1 nF" instead of the bare marker.
                value = Format(Ranges.CapRanges, data.Wire2.CISO);
                if (value.Value == "UFL")
                {
                    value.Value = "< 1";
                    value.Unit = "nF";
                }
                result.Value = value.Value + " " + value.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_LISO;
            if (!float.IsNaN(data.Wire2.LISO))
            {
                // Handles "UFL" the same way as CISO, here giving "< 1 m".
                value = Format(Ranges.RisoWireLengthRanges, data.Wire2.LISO);
                if (value.Value == "UFL")
                {
                    value.Value = "< 1";
                    value.Unit = "m";
                }
                result.Value = value.Value + " " + value.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_TISO;
            if (!float.IsNaN(data.Wire2.TISO))
            {
                // TISO and the TMEAS entry below both use RisoTimeRanges.
                value = Format(Ranges.RisoTimeRanges, data.Wire2.TISO);
                result.Value = value.Value + " " + value.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_TPISO;
            if (!float.IsNaN(data.Wire2.TPISO))
            {
                // The temperature is shown only when Temp_Flag is set. isFahrenheit then selects
                // the Fahrenheit or Celsius table, so the unit follows the record's own flag.
                if (data.Wire2.Temp_Flag)
                {
                    value = Format(data.Wire2.isFahrenheit ? Ranges.TemperatureFahrenheitRanges : Ranges.TemperatureCelsiusRanges, data.Wire2.TPISO);
                    result.Value = value.Value + " " + value.Unit;
                }
                else
                    result.Value = "---";
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_UNISO;
            if (!float.IsNaN(data.Wire2.UNISO))
            {
                // Unlike CISO and LISO, a "UFL" result here yields "---" rather than a "< 1" text.
                value = Format(Ranges.RisoUnRanges, data.Wire2.UNISO);
                if (value.Value == "UFL")
                    result.Value = "---";
                else
                    result.Value = value.Value + " " + value.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_TMEAS;
            // T0_Riso goes straight to Format with no NaN branch, using the same time table as
            // TISO.
            value = Format(Ranges.RisoTimeRanges, data.Wire2.T0_Riso);
            result.Value = value.Value + " " + value.Unit;
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_NOISE;
            // Noise, LimitI and the overflow flag are each rendered as YES or NO.
            if (data.Wire2.Noise)
                result.Value = "YES";
            else
                result.Value = "NO";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_LIMITI;
            if (data.Wire2.LimitI)
                result.Value = "YES";
            else
                result.Value = "NO";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_HILE;
            // The overflow flag is stored under the HILE identificator.
            if (data.Wire2.overflow)
                result.Value = "YES";
            else
                result.Value = "NO";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_ACDC;
            // isDc true gives "DC" and false gives "AC".
            if (data.Wire2.isDc)
                result.Value = "DC";
            else
                result.Value = "AC";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_CAPACITY;
            // Capacity is formatted on CxRanges with no NaN branch. A "UFL" result becomes "---",
            // whereas for CISO it becomes "< 1 nF".
            value = Format(Ranges.CxRanges, data.Wire2.Capacity);
            if (value.Value == "UFL")
                result.Value = "---";
            else
                result.Value = value.Value + " " + value.Unit;
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_TIME;
            // TimeStamp is read as seconds since 1970-01-01 00:00:00; for example, 86400 gives
            // 1970-01-02 00:00:00. The DateTime has unspecified kind and no time zone shift is
            // applied. ToString uses the current culture's format, so the text depends on culture
            // settings.
            DateTime date = new DateTime(1970, 1, 1, 0, 0, 0);
            date = date.AddSeconds(Convert.ToDouble(data.Wire2.TimeStamp));
            result.Value = date.ToString();
            resultset.Results.Add(result);

            // Returns the same ResultSet instance that was passed in, now with all the burn
            // entries appended.
            return resultset;
        }
        /// <summary>
        /// Renders one RISOpoint into the result set under caller-supplied identificators, so the
        /// same code can write different points under different identificators. Values that
        /// Generate_Burn reads from Wire2 arrive here as separate arguments: the absorption flag,
        /// nominal voltage, RA and limit. isBurn chooses what Burn_DD_IDN holds, either the BURN
        /// flag as YES/NO or the DD coefficient. Unlike Generate_Burn, it writes no function,
        /// limit, line, capacity or time entries.
        /// </summary>
        private ResultSet Generate_BURN_DD(RISOpoint data, ResultSet resultset, Absorption_FLAG absorption_FLAG, ushort UN, float RA, bool limit, ResultIdentificator Verdict_IDN, ResultIdentificator Riso_IDN, ResultIdentificator Uiso_IDN, ResultIdentificator RA_IDN, ResultIdentificator UN_IDN, ResultIdentificator RT1_IDN, ResultIdentificator RT2_IDN, ResultIdentificator RT3_IDN, ResultIdentificator AB1_IDN, ResultIdentificator AB2_IDN, ResultIdentificator PI_IDN, ResultIdentificator DAR_IDN, ResultIdentificator Iiso_IDN, ResultIdentificator Ciso_IDN, ResultIdentificator Liso_IDN, ResultIdentificator Tiso_IDN, ResultIdentificator TPiso_IDN, ResultIdentificator UNiso_IDN, ResultIdentificator Tmeas_IDN, ResultIdentificator Noise_IDN, ResultIdentificator LimitI_IDN, ResultIdentificator HILE_IDN, ResultIdentificator ACDC_IDN, ResultIdentificator Burn_DD_IDN, bool BURN, float DD, bool isBurn)
        {


            string zeroString = null;
            // The range table and substitute text come from the UN argument, not from data. Every
            // resistance entry below depends on them.
            NumericResultRangeFormat[] risoRanges = RisoRanges(UN, out zeroString);

            Result result = new Result();
            result.Identificator = Verdict_IDN;
            // The verdict comes from data.verdict but is gated by the limit argument. For example,
            // limit false with verdict OK still gives "---".
            if (limit)
                switch (data.verdict)
                {
                    case Verdict.OK:
                        result.Value = "GOOD";
                        break;
                    case Verdict.NOT_OK:
                        result.Value = "BAD";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
            else
                result.Value = "---";
            resultset.Results.Add(result);


            // Both branches write under Burn_DD_IDN, so exactly one entry with that identificator
            // is added in either mode.
            if (isBurn)
            {
                result = new Result();
                result.Identificator = Burn_DD_IDN;
                // In burn mode, DD is ignored and the BURN argument gives YES or NO.
                if (BURN)
                    result.Value = "YES";
                else
                    result.Value = "NO";
                resultset.Results.Add(result);
            }
            else
            {
                result = new Result();
                result.Identificator = Burn_DD_IDN;
                // In DD mode, the BURN argument is ignored. A NaN DD gives "---", and any other
                // value is formatted on CoefficientDDRanges.
                if (!float.IsNaN(DD))
                {
                    NumericResultFormat value = Format(Ranges.CoefficientDDRanges, DD);
                    result.Value = value.Value + " " + value.Unit;
                }
                else
                    result.Value = "---";
                resultset.Results.Add(result);

            }

            // Shared by all the formatted entries below, and each branch assigns it before use.
            NumericResultFormat value2;

            result = new Result();
            result.Identificator = Riso_IDN;
            if (!float.IsNaN(data.Riso))
            {
                value2 = Format(risoRanges, data.Riso);
                // Uses the same zeroString substitution as Generate_Burn: "OFL" or any ">" text is
                // replaced and no unit is appended.
                if (value2.Value == "OFL" || value2.Value.Contains(">"))
                    result.Value = zeroString;
                else
                    result.Value = value2.Value + " " + value2.Unit;
            }
            else result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = RA_IDN;
            // RA is an argument, not a field of data. It is formatted on the same risoRanges
            // table, with no substitution.
            if (!float.IsNaN(RA))
            {
                value2 = Format(risoRanges, RA);
                result.Value = value2.Value + " " + value2.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = UN_IDN;
            // The UN argument is printed with a volt suffix; for example, 1000 gives "1000 V".
            result.Value = UN.ToString() + " V";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = Uiso_IDN;
            if (!float.IsNaN(data.Uiso))
            {
                value2 = Format(Ranges.RisoUisoRanges, data.Uiso);
                result.Value = value2.Value + " " + value2.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);


            result = new Result();
            result.Identificator = RT1_IDN;
            // Rt1 through Rt3 follow the Riso rule, including the zeroString substitution.
            if (!float.IsNaN(data.Rt1))
            {
                value2 = Format(risoRanges, data.Rt1);
                if (value2.Value == "OFL" || value2.Value.Contains(">"))
                    result.Value = zeroString;
                else
                    result.Value = value2.Value + " " + value2.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = RT2_IDN;
            if (!float.IsNaN(data.Rt2))
            {
                value2 = Format(risoRanges, data.Rt2);
                if (value2.Value == "OFL" || value2.Value.Contains(">"))
                    result.Value = zeroString;
                else
                    result.Value = value2.Value + " " + value2.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = RT3_IDN;
            if (!float.IsNaN(data.Rt3))
            {
                value2 = Format(risoRanges, data.Rt3);
                if (value2.Value == "OFL" || value2.Value.Contains(">"))
                    result.Value = zeroString;
                else
                    result.Value = value2.Value + " " + value2.Unit;
            }
            else result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = AB1_IDN;
            // The absorption_FLAG argument, not a field of data, picks which pair of entries shows
            // the two coefficients. The other pair reads "---", and all four entries are added.
            if (!float.IsNaN(data.coefficientAb1Dar))
            {
                if (absorption_FLAG == Absorption_FLAG.AB1_AB2)
                {
                    value2 = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = value2.Value + " " + value2.Unit;
                }
                else
                    result.Value = "---";
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = AB2_IDN;
            if (!float.IsNaN(data.coefficientAb2Pi))
            {
                if (absorption_FLAG == Absorption_FLAG.AB1_AB2)
                {
                    value2 = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = value2.Value + " " + value2.Unit;
                }
                else
                    result.Value = "---";
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            // Reads the same field as AB1, but shows it only when the flag is DAR_PI.
            result.Identificator = DAR_IDN;
            if (!float.IsNaN(data.coefficientAb1Dar))
            {
                if (absorption_FLAG == Absorption_FLAG.DAR_PI)
                {
                    value2 = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = value2.Value + " " + value2.Unit;
                }
                else
                    result.Value = "---";
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            // Reads the same field as AB2, but shows it only when the flag is DAR_PI.
            result.Identificator = PI_IDN;
            if (!float.IsNaN(data.coefficientAb2Pi))
            {
                if (absorption_FLAG  == Absorption_FLAG.DAR_PI)
                {
                    value2 = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = value2.Value + " " + value2.Unit;
                }
                else
                    result.Value = "---";
            }
            else result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = Iiso_IDN;
            if (!float.IsNaN(data.Iiso))
            {
                value2 = Format(Ranges.CurrentRanges, data.Iiso);
                result.Value = value2.Value + " " + value2.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = Ciso_IDN;
            if (!float.IsNaN(data.Ciso))
            {
                // A "UFL" result becomes "< 1 nF", as in Generate_Burn.
                value2 = Format(Ranges.CapRanges, data.Ciso);
                if (value2.Value == "UFL")
                {
                    value2.Value = "< 1";
                    value2.Unit = "nF";
                }
                result.Value = value2.Value + " " + value2.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = Liso_IDN;
            if (!float.IsNaN(data.Liso))
            {
                // A "UFL" result becomes "< 1 m", as in Generate_Burn.
                value2 = Format(Ranges.RisoWireLengthRanges, data.Liso);
                if (value2.Value == "UFL")
                {
                    value2.Value = "< 1";
                    value2.Unit = "m";
                }
                    result.Value = value2.Value + " " + value2.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = Tiso_IDN;
            if (!float.IsNaN(data.Tiso))
            {
                value2 = Format(Ranges.RisoTimeRanges, data.Tiso);
                result.Value = value2.Value + " " + value2.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = TPiso_IDN;
            if (!float.IsNaN(data.TPiso))
            {
                // The temperature needs both a non-NaN TPiso and Temp_Flag. isFahrenhaitTemp then
                // picks the Fahrenheit or Celsius table.
                if (data.Temp_Flag)
                {
                    value2 = Format(data.isFahrenhaitTemp ? Ranges.TemperatureFahrenheitRanges : Ranges.TemperatureCelsiusRanges, data.TPiso);
                    result.Value = value2.Value + " " + value2.Unit;
                }
                else
                    result.Value = "---";
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = UNiso_IDN;
            if (!float.IsNaN(data.UNiso))
            {
                // A "UFL" result here gives "---", as in Generate_Burn.
                value2 = Format(Ranges.RisoUnRanges, data.UNiso);
                if (value2.Value == "UFL")
                    result.Value = "---";
                else
                    result.Value = value2.Value + " " + value2.Unit;
            }
            else
                result.Value = "---";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = Tmeas_IDN;
            // Tmeas goes to Format with no NaN branch.
            value2 = Format(Ranges.RisoTimeRanges, data.Tmeas);
            result.Value = value2.Value + " " + value2.Unit;
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = Noise_IDN;
            // Noise and LimitI are each rendered as YES or NO from the point's own flags.
            if (data.Noise)
                result.Value = "YES";
            else
                result.Value = "NO";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = LimitI_IDN;
            if (data.LimitI)
                result.Value = "YES";
            else
                result.Value = "NO";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = HILE_IDN;
            // The ovl flag is written under HILE_IDN.
            if (data.ovl)
                result.Value = "YES";
            else
                result.Value = "NO";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ACDC_IDN;
            // isDC true gives "DC" and false gives "AC".
            if (data.isDC)
                result.Value = "DC";
            else
                result.Value = "AC";
            resultset.Results.Add(result);

            // Returns the caller's ResultSet, with this point's entries appended after any that
            // were already present.
            return resultset;
        }
    }
}
