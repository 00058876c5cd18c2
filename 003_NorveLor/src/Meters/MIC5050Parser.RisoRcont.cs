/*
 * Turns decoded MIC10k1 insulation-resistance and continuity records into ordered rows of labelled
 * text, appended to a ResultSet. Each generator adds one Result per quantity in a fixed order.
 * Numbers go through Format with a range table, and a row falls back to "---" when the value is
 * NaN or the record's flags mark it as not applicable. The insulation generators share RisoRanges,
 * which picks the resistance range table from the test voltage and supplies the text shown in
 * place of an over-range reading. Generate_SVnISO reuses Generate_RISO or Generate_AUTOISO for a
 * step-voltage section, then relabels the first row that call added. The generators append to the
 * ResultSet they receive and hand it back, so the row order in the set follows the order of calls.
 */
using NorveLor.Meters.MIC;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    internal partial class MIC5050Parser
    {
        /// <summary>
        /// Appends exactly 23 rows for one measured point of an auto-ISO test. The caller supplies
        /// every row label, so the same layout can be written under any set of identificators. The
        /// rows come in this order: verdict, Riso, RA, UN, Uiso, the t1 to t3 resistances, AB1,
        /// AB2, DAR, PI, then current, capacitance, length, time, temperature, UNiso, measuring
        /// time and the four flags. This is not the parameter order, so anything that reads rows by
        /// position must follow this sequence.
        /// </summary>
        private ResultSet Gererate_AUTOISO_POINT(
            MIC.MIC10k1.RISOpoint data,
            ResultSet resultset,
            MIC.MIC10k1.Absorption_FLAG absorption_FLAG,
            ushort UN,
            float RA,
            bool limit,
            ResultIdentificator Verdict_IDN,
            ResultIdentificator Riso_IDN,
            ResultIdentificator Uiso_IDN,
            ResultIdentificator RA_IDN,
            ResultIdentificator UN_IDN,
            ResultIdentificator RT1_IDN,
            ResultIdentificator RT2_IDN,
            ResultIdentificator RT3_IDN,
            ResultIdentificator AB1_IDN,
            ResultIdentificator AB2_IDN,
            ResultIdentificator PI_IDN,
            ResultIdentificator DAR_IDN,
            ResultIdentificator Iiso_IDN,
            ResultIdentificator Ciso_IDN,
            ResultIdentificator Liso_IDN,
            ResultIdentificator Tiso_IDN,
            ResultIdentificator TPiso_IDN,
            ResultIdentificator UNiso_IDN,
            ResultIdentificator Tmeas_IDN,
            ResultIdentificator Noise_IDN,
            ResultIdentificator LimitI_IDN,
            ResultIdentificator HILE_IDN,
            ResultIdentificator ACDC_IDN)
        {
            // Reused scratch value. Each numeric row overwrites it with the Value/Unit pair from
            // Format before building its text.
            MIC.MIC10k1.NumericResultFormat t;
            var title = ""; var r = new MIC.MIC10k1.NumericResultRangeFormat[] { };
            // The resistance range table depends on the test voltage UN. The title returned here
            // is what the resistance rows print when Format reports the reading as beyond range.
            r = RisoRanges(UN,out title);
            var result = new Result();
            result.Identificator = Verdict_IDN;
            // A verdict only means something when a limit was set. Without one, the row is "---"
            // whatever data.verdict holds.
            if (limit == true)
            {
                switch (data.verdict)
                {
                    case MIC.MIC10k1.Verdict.OK:
                        result.Value = "GOOD";
                        break;
                    case MIC.MIC10k1.Verdict.NOT_OK:
                        result.Value = "BAD";
                        break;
                    // A verdict value other than OK or NOT_OK shows as "---" rather than being
                    // guessed as good or bad.
                    default:
                        result.Value = "---";
                        break;
                }
            }
            else
            { result.Value = "---"; }
            resultset.Results.Add(result);

            result = new Result();//RISO
            result.Identificator = Riso_IDN;
            // NaN marks a reading the meter did not deliver. It always becomes "---" and never
            // reaches Format.
            if (float.IsNaN(data.Riso) == false)
            {
                t = Format(r, data.Riso);
                // An over-range resistance comes back from Format as "OFL" or as text containing
                // ">". In that case the row shows the title from RisoRanges instead of Format's
                // own text.
                if (t.Value == "OFL" || t.Value.Contains(">"))
                { result.Value = title; }
                else { result.Value = t.Value + " " + t.Unit; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = RA_IDN;
            // RA goes through the same voltage-dependent table r as Riso, but it skips the OFL/">"
            // substitution. An over-range RA therefore shows Format's raw text and unit.
            if (float.IsNaN(RA) == false)
            {
                t = Format(r, RA);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = UN_IDN;
            // The nominal voltage is printed as a raw integer with no range scaling. For example,
            // UN = 5000 gives "5000 V".
            result.Value = UN.ToString() + " V";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = Uiso_IDN;
            if (float.IsNaN(data.Uiso) == false)
            {
                // Uiso uses its own fixed voltage table, not the UN-dependent resistance table.
                t = Format(MIC.MIC10k1.Ranges.RisoUisoRanges, data.Uiso);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            // Resistances read at t1, t2 and t3 follow the same rule as Riso. NaN gives "---", and
            // over-range gives the RisoRanges title.
            result = new Result();//RISO t1
            result.Identificator = RT1_IDN;
            if (float.IsNaN(data.Rt1) == false)
            {
                t = Format(r, data.Rt1);
                if (t.Value == "OFL" || t.Value.Contains(">"))
                { result.Value = title; }
                else { result.Value = t.Value + " " + t.Unit; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();//RISO t2
            result.Identificator = RT2_IDN;
            if (float.IsNaN(data.Rt2) == false)
            {
                t = Format(r, data.Rt2);
                if (t.Value == "OFL" || t.Value.Contains(">"))
                { result.Value = title; }
                else { result.Value = t.Value + " " + t.Unit; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();//RISO t3
            result.Identificator = RT3_IDN;
            if (float.IsNaN(data.Rt3) == false)
            {
                t = Format(r, data.Rt3);
                if (t.Value == "OFL" || t.Value.Contains(">"))
                { result.Value = title; }
                else { result.Value = t.Value + " " + t.Unit; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            // coefficientAb1Dar feeds both the AB1 row and the DAR row, and coefficientAb2Pi feeds
            // both AB2 and PI. absorption_FLAG decides which pair gets the numbers. With AB1_AB2,
            // AB1 and AB2 are filled and DAR and PI show "---". With DAR_PI it is the reverse. Any
            // other flag value leaves all four as "---".
            result = new Result();
            result.Identificator = AB1_IDN;
            if (float.IsNaN(data.coefficientAb1Dar) == false)
            {
                if (absorption_FLAG == MIC.MIC10k1.Absorption_FLAG.AB1_AB2)
                {
                    t = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = t.Value + " " + t.Unit;
                }
                else { result.Value = "---"; }
            }
            else { result.Value = "---"; }

            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = AB2_IDN;
            if (float.IsNaN(data.coefficientAb2Pi) == false)
            {
                if (absorption_FLAG == MIC.MIC10k1.Absorption_FLAG.AB1_AB2)
                {
                    t = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = t.Value + " " + t.Unit;
                }
                else { result.Value = "---"; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            // Same coefficient as the AB1 row above, shown here only when the flag is DAR_PI.
            result = new Result();
            result.Identificator = DAR_IDN;
            if (float.IsNaN(data.coefficientAb1Dar) == false)
            {
                if (absorption_FLAG == MIC.MIC10k1.Absorption_FLAG.DAR_PI)
                {
                    t = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = t.Value + " " + t.Unit;
                }
                else { result.Value = "---"; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = PI_IDN;
            if (float.IsNaN(data.coefficientAb2Pi) == false)
            {
                if (absorption_FLAG == MIC.MIC10k1.Absorption_FLAG.DAR_PI)
                {
                    t = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = t.Value + " " + t.Unit;
                }
                else { result.Value = "---"; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = Iiso_IDN;
            if (float.IsNaN(data.Iiso) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.CurrentRanges, data.Iiso);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = Ciso_IDN;
            if (float.IsNaN(data.Ciso) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.CapRanges, data.Ciso);
                // When the capacitance is below the lowest range, Format gives "UFL". That is
                // rewritten as "< 1 nF" so the row still carries a bound and a unit.
                if (t.Value == "UFL") { t.Value = "< 1"; t.Unit = "nF"; }
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = Liso_IDN;
            if (float.IsNaN(data.Liso) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.RisoWireLengthRanges, data.Liso);
                // A wire length below the lowest range is rewritten the same way, as "< 1 m".
                if (t.Value == "UFL") { t.Value = "< 1"; t.Unit = "m"; }
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = Tiso_IDN;
            if (float.IsNaN(data.Tiso) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.RisoTimeRanges, data.Tiso);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = TPiso_IDN;
            if (float.IsNaN(data.TPiso) == false)
            {
                // Temperature needs a value and also Temp_Flag. If either is missing the row is
                // "---". isFahrenhaitTemp only chooses which temperature table, and so which unit,
                // Format uses.
                if (data.Temp_Flag == true)
                {
                    t = Format(data.isFahrenhaitTemp == true ? MIC.MIC10k1.Ranges.TemperatureFahrenheitRanges : MIC.MIC10k1.Ranges.TemperatureCelsiusRanges, data.TPiso);
                    result.Value = t.Value + " " + t.Unit;
                }
                else { result.Value = "---"; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = UNiso_IDN;
            if (float.IsNaN(data.UNiso) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.RisoUnRanges, data.UNiso);
                // An under-range UNiso gives "---", unlike Ciso and Liso, which keep a "< 1"
                // bound.
                if (t.Value == "UFL")
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = t.Value + " " + t.Unit;
                }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = Tmeas_IDN;
            // Tmeas has no NaN check. Whatever Format returns for a NaN input ends up in this row.
            t = Format(MIC.MIC10k1.Ranges.RisoTimeRanges, data.Tmeas);
            result.Value = t.Value + " " + t.Unit;
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = Noise_IDN;
            // The four flag rows always produce a value and never "---". Noise, LimitI and the
            // HILE row (driven by data.ovl) become YES or NO. The last row becomes DC or AC.
            if (data.Noise == true) { result.Value = "YES"; }
            else { result.Value = "NO"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = LimitI_IDN;
            if (data.LimitI == true) { result.Value = "YES"; }
            else { result.Value = "NO"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = HILE_IDN;
            if (data.ovl == true) { result.Value = "YES"; }
            else { result.Value = "NO"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = ACDC_IDN;
            if (data.isDC == true) { result.Value = "DC"; }
            else { result.Value = "AC"; }
            resultset.Results.Add(result);
            // The same ResultSet instance is returned after 23 additions, so the caller may keep
            // using either reference.
            return resultset;
        }
        /// <summary>
        /// Each step-voltage section (SV1 to SV5) is a whole RISO record of one step. It gives the
        /// same rows as a plain or auto-ISO insulation measurement, under an SVRISO function row
        /// in place of the RISO or AUTOISO one, as the other MIC parsers head their SV groups.
        /// </summary>
        private ResultSet Generate_SVnISO(MIC.MIC10k1.RISO data, ResultSet resultset, SV step)
        {
            // Writes the step and the record's RISO type to the log before any rows are built.
            Program_Log.LogError("Read Data: " + step.ToString() + " type " + data.Typ_riso.ToString());
            // Remembers where this step's rows will begin, so the first row added below can be
            // found even if the set already holds rows from earlier steps. For example, with 27
            // rows already present, first is 27 and index 27 is this step's first row.
            int first = resultset.Results.Count;
            // Two-wire records go to the plain RISO layout. Every other TYPE_RISO value is treated
            // as auto-ISO.
            if (data.Typ_riso == MIC.MIC10k1.TYPE_RISO.Wire_2)
            {
                resultset = Generate_RISO(data, resultset);
            }
            else
            {
                resultset = Generate_AUTOISO(data, resultset);
            }
            // Relabels only when the called generator actually appended something. Otherwise index
            // first would be past the end of the list.
            if (resultset.Results.Count > first)
            {
                // Only the identificator changes. The row's Value and all following rows stay as
                // the generator wrote them.
                resultset.Results[first].Identificator = ResultIdentificator.SVRISO;
            }
            return resultset;
        }

        /// <summary>
        /// Appends 27 rows for a two-wire insulation record read from data.Wire2. It opens with a
        /// RISO function row and a limit row, then follows the same quantity order and formatting
        /// rules as Gererate_AUTOISO_POINT. It ends with capacity and a timestamp row that the
        /// point generator does not have. Generate_SVnISO depends on the function row being the
        /// first row added here.
        /// </summary>
        private ResultSet Generate_RISO(MIC.MIC10k1.RISO data, ResultSet resultset)
        {
            MIC.MIC10k1.NumericResultFormat t;
            var title = ""; var r = new MIC.MIC10k1.NumericResultRangeFormat[] { };
            // The range table and the over-range title come from Wire2.Un, the voltage this record
            // was measured at.
            r = RisoRanges(data.Wire2.Un,out title );
            var result = new Result();
            result.Identificator = (ResultIdentificator.RISO);
            // The value of the function row is the enum member's name as text, the same in every
            // RISO and RCONT header row.
            result.Value = (ResultIdentificator.function.ToString());
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_LIMIT);
            // The limit row reports whether a limit was set. The verdict row below is only filled
            // when it is.
            result.Value = (data.Wire2.Limit == true ? "YES" : "NO");
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_VERDICT);
            // Without a limit the verdict is "---". With one, anything other than OK or NOT_OK
            // also falls back to "---".
            if (data.Wire2.Limit == true)
            {
                switch (data.Wire2.verdict)
                {
                    case MIC.MIC10k1.Verdict.OK:
                        result.Value = "GOOD";
                        break;
                    case MIC.MIC10k1.Verdict.NOT_OK:
                        result.Value = "BAD";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
            }
            else
            { result.Value = "---"; }
            resultset.Results.Add(result);

            result = new Result();//RISO
            result.Identificator = (ResultIdentificator.RISO_RISO);
            if (float.IsNaN(data.Wire2.Riso) == false)
            {
                // An "OFL" reading or a value containing ">" is replaced by the RisoRanges title.
                // Otherwise value and unit are joined with a space.
                t = Format(r, data.Wire2.Riso);
                if (t.Value == "OFL" || t.Value.Contains(">"))
                { result.Value = title; }
                else { result.Value = t.Value + " " + t.Unit; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_RA);
            if (float.IsNaN(data.Wire2.RA) == false)
            {
                // RA shares the resistance table but never takes the over-range title.
                t = Format(r, data.Wire2.RA);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_UN);
            // Printed as a raw integer in volts, without range formatting.
            result.Value = data.Wire2.Un.ToString() + " V";
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_UISO);
            if (float.IsNaN(data.Wire2.Uiso) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.RisoUisoRanges, data.Wire2.Uiso);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();//RISO t1
            result.Identificator = (ResultIdentificator.RISO_RISO_t1);
            if (float.IsNaN(data.Wire2.RT1_ISO) == false)
            {
                t = Format(r, data.Wire2.RT1_ISO);
                if (t.Value == "OFL" || t.Value.Contains(">"))
                { result.Value = title; }
                else { result.Value = t.Value + " " + t.Unit; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();//RISO t2
            result.Identificator = (ResultIdentificator.RISO_RISO_t2);
            if (float.IsNaN(data.Wire2.RT2_ISO) == false)
            {
                t = Format(r, data.Wire2.RT2_ISO);
                if (t.Value == "OFL" || t.Value.Contains(">"))
                { result.Value = title; }
                else { result.Value = t.Value + " " + t.Unit; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();//RISO t3
            result.Identificator = (ResultIdentificator.RISO_RISO_t3);
            if (float.IsNaN(data.Wire2.RT3_ISO) == false)
            {
                t = Format(r, data.Wire2.RT3_ISO);
                if (t.Value == "OFL" || t.Value.Contains(">"))
                { result.Value = title; }
                else { result.Value = t.Value + " " + t.Unit; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_AB1);
            // Wire2.absorption_flag picks which pair of rows shows the two coefficients: AB1/AB2
            // or DAR/PI. The other pair shows "---", and both pairs do if the flag is neither
            // value.
            if (float.IsNaN(data.Wire2.coefficientAb1Dar) == false)
            {
                if (data.Wire2.absorption_flag == MIC.MIC10k1.Absorption_FLAG.AB1_AB2)
                {
                    t = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
                    result.Value = t.Value + " " + t.Unit;
                }
                else { result.Value = "---"; }
            }
            else { result.Value = "---"; }

            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_AB2);
            if (float.IsNaN(data.Wire2.coefficientAb2Pi) == false)
            {
                if (data.Wire2.absorption_flag == MIC.MIC10k1.Absorption_FLAG.AB1_AB2)
                {
                    t = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
                    result.Value = t.Value + " " + t.Unit;
                }
                else { result.Value = "---"; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_DAR);
            // DAR reuses coefficientAb1Dar, the same number the AB1 row would show under the other
            // flag.
            if (float.IsNaN(data.Wire2.coefficientAb1Dar) == false)
            {
                if (data.Wire2.absorption_flag == MIC.MIC10k1.Absorption_FLAG.DAR_PI)
                {
                    t = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
                    result.Value = t.Value + " " + t.Unit;
                }
                else { result.Value = "---"; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_PI);
            if (float.IsNaN(data.Wire2.coefficientAb2Pi) == false)
            {
                if (data.Wire2.absorption_flag == MIC.MIC10k1.Absorption_FLAG.DAR_PI)
                {
                    t = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
                    result.Value = t.Value + " " + t.Unit;
                }
                else { result.Value = "---"; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_IISO);
            if (float.IsNaN(data.Wire2.IISO) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.CurrentRanges, data.Wire2.IISO);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_CISO);
            if (float.IsNaN(data.Wire2.CISO) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.CapRanges, data.Wire2.CISO);
                // An under-range capacitance is shown as the bound "< 1 nF" rather than the text
                // "UFL".
                if (t.Value == "UFL") { t.Value = "< 1"; t.Unit = "nF"; }
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_LISO);
            if (float.IsNaN(data.Wire2.LISO) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.RisoWireLengthRanges, data.Wire2.LISO);
                // An under-range wire length is shown as "< 1 m".
                if (t.Value == "UFL") { t.Value = "< 1"; t.Unit = "m"; }
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_TISO);
            if (float.IsNaN(data.Wire2.TISO) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.RisoTimeRanges, data.Wire2.TISO);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_TPISO);
            if (float.IsNaN(data.Wire2.TPISO) == false)
            {
                // Requires both a non-NaN TPISO and Temp_Flag. isFahrenheit then picks the
                // Fahrenheit or Celsius table.
                if (data.Wire2.Temp_Flag == true)
                {
                    t = Format(data.Wire2.isFahrenheit == true ? MIC.MIC10k1.Ranges.TemperatureFahrenheitRanges : MIC.MIC10k1.Ranges.TemperatureCelsiusRanges, data.Wire2.TPISO);
                    result.Value = t.Value + " " + t.Unit;
                }
                else { result.Value = "---"; }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_UNISO);
            if (float.IsNaN(data.Wire2.UNISO) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.RisoUnRanges, data.Wire2.UNISO);
                // An under-range UNISO is hidden as "---".
                if (t.Value == "UFL")
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = t.Value + " " + t.Unit;
                }
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_TMEAS);
            // The measuring time T0_Riso has no NaN check before formatting.
            t = Format(MIC.MIC10k1.Ranges.RisoTimeRanges, data.Wire2.T0_Riso);
            result.Value = t.Value + " " + t.Unit;
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_NOISE);
            if (data.Wire2.Noise == true) { result.Value = "YES"; }
            else { result.Value = "NO"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_LIMITI);
            if (data.Wire2.LimitI == true) { result.Value = "YES"; }
            else { result.Value = "NO"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_HILE);
            // The HILE row reflects Wire2.overflow.
            if (data.Wire2.overflow == true) { result.Value = "YES"; }
            else { result.Value = "NO"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_ACDC);
            if (data.Wire2.isDc == true) { result.Value = "DC"; }
            else { result.Value = "AC"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_CAPACITY);
            // Capacity skips the NaN check that other rows make. Only a UFL result is turned into
            // "---".
            t = Format(MIC.MIC10k1.Ranges.CxRanges, data.Wire2.Capacity);
            if (t.Value == "UFL")
            {
                result.Value = "---";
            }
            else
            {
                result.Value = t.Value + " " + t.Unit;
            }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RISO_TIME);
            // TimeStamp is taken as seconds since midnight on 1 January 1970, with no time-zone
            // conversion. For example, 90061 gives 2 January 1970 01:01:01. The text uses the
            // current culture's default DateTime format.
            var lt = new System.DateTime(1970, 1, 1, 0, 0, 0);
            lt = lt.AddSeconds(System.Convert.ToDouble(data.Wire2.TimeStamp));
            result.Value = lt.ToString();
            resultset.Results.Add(result);
            // Returns the same set after 27 additions.
            return resultset;
        }
        /// <summary>
        /// Appends 10 rows for a continuity record. These are a function row, a limit row, a
        /// verdict, four resistances on one shared range table, a noise flag, temperature and a
        /// timestamp. Identificators are fixed RCONT_* values.
        /// </summary>
        private ResultSet Generate_RCONT(MIC.MIC10k1.RCONT data, ResultSet resultset)
        {
            MIC.MIC10k1.NumericResultFormat t;
            var result = new Result();
            result.Identificator = (ResultIdentificator.RCONT);
            // Same header convention as the RISO rows: the value is the function member's name.
            result.Value = (ResultIdentificator.function.ToString());
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RCONT_LIMIT);
            result.Value = (data.Limit == true ? "YES" : "NO");
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RCONT_VERDICT);
            // A verdict is reported only when a limit was set. An unrecognised verdict value gives
            // "---".
            if (data.Limit == true)
            {
                switch (data.verdict)
                {
                    case MIC.MIC10k1.Verdict.OK:
                        result.Value = "GOOD";
                        break;
                    case MIC.MIC10k1.Verdict.NOT_OK:
                        result.Value = "BAD";
                        break;
                    default:
                        result.Value = "---";
                        break;
                }
            }
            else
            { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RCONT_R);
            if (float.IsNaN(data.R) == false)
            {
                // R, RA, RF and RR all use RcontRanges and print "---" only for NaN. There is no
                // over-range substitution here, so Format's own OFL text would pass through.
                t = Format(MIC.MIC10k1.Ranges.RcontRanges, data.R);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RCONT_RA);
            if (float.IsNaN(data.RA) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.RcontRanges, data.RA);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RCONT_RF);
            if (float.IsNaN(data.RF) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.RcontRanges, data.RF);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RCONT_RR);
            if (float.IsNaN(data.RR) == false)
            {
                t = Format(MIC.MIC10k1.Ranges.RcontRanges, data.RR);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RCONT_NOISE);
            result.Value = (data.Noise == true ? "YES" : "NO");
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RCONT_TEMP);
            // Only Temp_Flag is checked, not NaN. TEMP_IN_FAHRENHEIR chooses the unit table.
            if (data.Temp_Flag == true)
            {
                t = Format(data.TEMP_IN_FAHRENHEIR == true ? MIC.MIC10k1.Ranges.TemperatureFahrenheitRanges : MIC.MIC10k1.Ranges.TemperatureCelsiusRanges, data.TEMP);
                result.Value = t.Value + " " + t.Unit;
            }
            else { result.Value = "---"; }
            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = (ResultIdentificator.RCONT_TIME);
            // Same epoch conversion as the RISO timestamp: seconds added to midnight 1 January
            // 1970. For example, 3600 becomes 01:00:00 on that day.
            var lt = new System.DateTime(1970, 1, 1, 0, 0, 0);
            lt = lt.AddSeconds(System.Convert.ToDouble(data.TimeStamp));
            result.Value = lt.ToString();
            resultset.Results.Add(result);
            // Returns the same set after 10 additions.
            return resultset;
        }
    }
}
