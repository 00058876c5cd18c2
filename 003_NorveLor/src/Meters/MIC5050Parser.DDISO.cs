/*
 * Turns one decoded insulation-resistance record into labelled display strings and appends them to
 * a ResultSet. Generate_DDISO branches on the record's measurement type. The two-wire case formats
 * every quantity inline. Each multi-conductor case adds a header and a limit flag, hands each
 * measured conductor pair to Generate_BURN_DD with that pair's result identifiers and DD value,
 * and ends with capacity, a cable label and a timestamp. Numbers go through Format with a range
 * table chosen per quantity, and markers it returns (OFL, UFL, '>') are rewritten, while NaN
 * fields mean no reading and become '---'.
 */
using System;
using NorveLor.Structures.Base;
using NorveLor.Meters.MIC;

namespace NorveLor.Meters
{
    internal partial class MIC5050Parser
    {
        /// <summary>
        /// Appends the readable results of one record to resultset and returns the ResultSet in use
        /// at the end, which can be the one returned by the last Generate_BURN_DD call. The caller
        /// should use the returned reference, not the one it passed in. Nothing is removed or
        /// reordered: each branch only adds entries at the end of resultset.Results, so results
        /// already in the set stay ahead of the new ones. If data.Typ_riso matches no case, the set
        /// comes back with no new entries.
        /// </summary>
        private ResultSet Generate_DDISO(MIC.MIC10k1.DD_RISO data, ResultSet resultset)
        {
			// Reused for every numeric quantity. It holds the value/unit pair from the most recent
			// Format call, and several branches change its Value and Unit before they are joined
			// into the display string.
			MIC.MIC10k1.NumericResultFormat format;
			// Each entry needs a fresh Result before its fields are set. Setting Identificator or
			// Value on the instance already added would overwrite the earlier entry instead of
			// creating a new one.
			Result result;
			// Filled only by RisoRanges in the two-wire branch, and read only there, as the text
			// that replaces an out-of-range resistance reading.
			string message;


			// Range table for the resistance-type readings (Riso, RA and the three timed
			// readings), chosen from the nominal test voltage rather than fixed like the other
			// range tables.
			MIC.MIC10k1.NumericResultRangeFormat[] risoRanges;
			// One case per record layout. Each case reads only its own nested structure (Wire2,
			// Auto_3Cable, Auto_4Wire and so on) plus the shared DD_n values, so any other nested
			// structure in data is ignored.
			switch (data.Typ_riso)
            {
				// Two-wire measurement: 28 entries are appended in a fixed order, all built
				// directly from data.Wire2 and data.DD_0 without calling Generate_BURN_DD.
				case MIC.MIC10k1.TYPE_RISO.Wire_2:
					// Writes a fixed text through the error-level logger each time a two-wire
					// record is processed. The multi-conductor branches log nothing here.
					Program_Log.LogError("Read Data: DD ISO" );
					// The out parameter below always assigns message, so this null is overwritten
					// before message is read.
					message = null;
					// Must run before the Riso and timed-resistance entries, because both the
					// range table and the substitute text it returns are used there. Both depend
					// on Wire2.Un, so two records with different test voltages can format the same
					// resistance with different ranges.
					risoRanges = RisoRanges(data.Wire2.Un, out message);

					// Header entry marking the start of a two-wire block. The multi-conductor
					// cases use DDAUTOISO here instead, which lets the two record kinds be told
					// apart by their first entry.
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO;
					// The value is the ToString text of the identifier member 'function', not a
					// reading taken from data.
					result.Value = MemoryStructure.ResultIdentificator.function.ToString();
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_LIMIT;
					// Only the flag is shown here. The verdict entry that follows also depends on
					// it.
					result.Value = (data.Wire2.Limit ? "YES" : "NO");
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_VERDICT;
					// A verdict is only shown when a limit was active. Without one, the device's
					// verdict field is ignored and the entry shows '---' whatever it holds.
					if (data.Wire2.Limit)
					{
						// Verdict mapping: OK becomes GOOD, NOT_OK becomes BAD, and any other
						// verdict value, including ones that may be added to the enum later, falls
						// to the dash.
						switch (data.Wire2.verdict)
						{
							case MIC.MIC10k1.Verdict.OK:
								result.Value = "GOOD";
								break;
							case MIC.MIC10k1.Verdict.NOT_OK:
								result.Value = "BAD";
								break;
							// Catches every verdict that is neither OK nor NOT_OK.
							default:
								result.Value = "---";
								break;
						}
					}
					else
					{
						// Limit flag off: a verdict entry is still appended, so the entry count
						// does not depend on the flag.
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// The DD coefficient for the two-wire case comes from data.DD_0, outside the
					// Wire2 structure. In the multi-conductor cases the same slot, or another
					// DD_n, goes to Generate_BURN_DD instead.
					result.Identificator = MemoryStructure.ResultIdentificator.DD_DDISO;
					// A NaN field marks a quantity with no reading. It is shown as '---' and never
					// passed to Format. This check pattern repeats for most numeric quantities
					// below.
					if (!float.IsNaN(data.DD_0))
					{
						// Uses the fixed CoefficientDDRanges table, not risoRanges, so the DD
						// value's scaling does not depend on the test voltage.
						format = Format(MIC.MIC10k1.Ranges.CoefficientDDRanges, data.DD_0);
						result.Value = format.Value + " " + format.Unit;
					}
                    else
                    {
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Main insulation resistance. It is formatted with the voltage-dependent range
					// table taken from RisoRanges.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_RISO;
					if (!float.IsNaN(data.Wire2.Riso))
					{
						format = Format(risoRanges, data.Wire2.Riso);
						// When Format reports overflow (the exact text OFL) or a bounded 'greater
						// than' value (any text containing '>'), the whole entry, unit included,
						// is replaced by the message from RisoRanges. For example, a Value of OFL
						// yields message alone, with no unit appended.
						if (format.Value == "OFL" || format.Value.Contains(">"))
						{
							// The unit is dropped, so message is expected to carry any unit text
							// of its own.
							result.Value = message;
						}
						else
						{
							// In-range case: value and unit are joined with one space, the same
							// shape used for every numeric entry in this method.
							result.Value = format.Value + " " + format.Unit;
						}
					}
                    else
                    {
						result.Value = "---";
                    }
					resultset.Results.Add(result);
					result = new Result();
					// RA uses the same voltage-dependent ranges as Riso, but without the overflow
					// substitution. An OFL or '>' result here is shown as returned, followed by
					// its unit.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_RA;
					if (!float.IsNaN(data.Wire2.RA))
					{
						format = Format(risoRanges, data.Wire2.RA);
						result.Value = format.Value + " " + format.Unit;
					}
					else
					{
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Nominal voltage is not passed through Format. It is written with its plain
					// ToString text and a fixed ' V' suffix, so 1000 gives '1000 V'. It is also
					// not checked for NaN.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_UN;
					result.Value = data.Wire2.Un.ToString() + " V";
					resultset.Results.Add(result);
					result = new Result();
					// Measured test voltage. Unlike the nominal value above, it is range-scaled
					// through RisoUisoRanges and checked for NaN.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_UISO;
					if (!float.IsNaN(data.Wire2.Uiso))
					{
						format = Format(MIC.MIC10k1.Ranges.RisoUisoRanges, data.Wire2.Uiso);
						result.Value = format.Value + " " + format.Unit;
					}
					else
					{
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// First timed resistance reading. It is handled exactly like Riso:
					// voltage-dependent ranges, with OFL or '>' replaced by message.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_Rt1ISO;
					if (!float.IsNaN(data.Wire2.RT1_ISO))
					{
						format = Format(risoRanges, data.Wire2.RT1_ISO);
						// Same overflow rule as Riso. Keep all four resistance readings consistent
						// if the condition changes.
						if (format.Value == "OFL" || format.Value.Contains(">"))
						{
							result.Value = message;
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
					}
					else
					{
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Second timed resistance reading, with the same formatting and overflow
					// replacement as Riso and Rt1.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_Rt2ISO;
					if (!float.IsNaN(data.Wire2.RT2_ISO))
					{
						format = Format(risoRanges, data.Wire2.RT2_ISO);
						// Same OFL and '>' replacement as the other resistance readings.
						if (format.Value == "OFL" || format.Value.Contains(">"))
						{
							result.Value = message;
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
					}
					else
					{
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Third timed resistance reading, with the same rules as the two before it.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_Rt3ISO;
					if (!float.IsNaN(data.Wire2.RT3_ISO))
					{
						format = Format(risoRanges, data.Wire2.RT3_ISO);
						// Same OFL and '>' replacement as the other resistance readings.
						if (format.Value == "OFL" || format.Value.Contains(">"))
						{
							result.Value = message;
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
					}
					else
					{
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Wire2.coefficientAb1Dar holds one of two quantities, and absorption_flag
					// says which. The same number feeds both the AB1 entry and the DAR entry
					// below, and exactly one of them shows it. For example, with the flag at
					// AB1_AB2 and a valid value, AB1 shows the formatted value and DAR shows
					// '---'.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_AB1;
					if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
					{
						// Only the AB1_AB2 flag makes this number an AB1 value. Under DAR_PI, or
						// any other flag value, the entry shows '---' even though the number is
						// present.
						if (data.Wire2.absorption_flag == MIC.MIC10k1.Absorption_FLAG.AB1_AB2)
						{
							format = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
							result.Value = format.Value + " " + format.Unit;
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
					result = new Result();
					// Wire2.coefficientAb2Pi is shared in the same way: AB2 under AB1_AB2 and PI
					// under DAR_PI. Its display mirrors the AB1/DAR pair.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_AB2;
					if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
					{
						// Shows AB2 only when the flag marks the pair as AB1/AB2, otherwise '---'.
						if (data.Wire2.absorption_flag == MIC.MIC10k1.Absorption_FLAG.AB1_AB2)
						{
							format = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
							result.Value = format.Value + " " + format.Unit;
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
					result = new Result();
					// Reads the same coefficientAb1Dar field as AB1. Since the flag test is the
					// opposite one, at most one of AB1 and DAR carries a number, and with any flag
					// other than the two named values both show '---'.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_DAR;
					if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
					{
						// Only DAR_PI makes this number a DAR value.
						if (data.Wire2.absorption_flag == MIC.MIC10k1.Absorption_FLAG.DAR_PI)
						{
							format = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
							result.Value = format.Value + " " + format.Unit;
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
					result = new Result();
					// Reads the same coefficientAb2Pi field as AB2 and shows it only under DAR_PI,
					// so AB2 and PI are never both filled.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_PI;
					if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
					{
						// Same flag rule as DAR above.
						if(data.Wire2.absorption_flag == MIC.MIC10k1.Absorption_FLAG.DAR_PI)
						{
							format = Format(MIC.MIC10k1.Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
							result.Value = format.Value + " " + format.Unit;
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
					result = new Result();
					// Leakage current, scaled through the shared CurrentRanges table.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_IISO;
					if (!float.IsNaN(data.Wire2.IISO))
                    {
                        format = Format(MIC.MIC10k1.Ranges.CurrentRanges, data.Wire2.IISO);
						result.Value = format.Value + " " + format.Unit;
					}
                    else
                    {
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Capacitance, scaled through CapRanges. An underflow is not dashed out but
					// shown as a below-minimum reading.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_CISO;
                    if (!float.IsNaN(data.Wire2.CISO))
                    {
                        format = Format(MIC.MIC10k1.Ranges.CapRanges, data.Wire2.CISO);
                        // For UFL, the value and unit are replaced with a fixed '< 1 nF' before
                        // the join below. So the entry reads '< 1 nF' instead of 'UFL' with
                        // whatever unit Format gave.
                        if (format.Value == "UFL")
                        {
                            format.Value = "< 1";
                            format.Unit = "nF";
                        }
                        result.Value = format.Value + " " + format.Unit;
                    }
                    else
                    {
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Length value, scaled through RisoWireLengthRanges. Underflow is shown as a
					// below-minimum reading, like the capacitance above.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_LISO;
					if(!float.IsNaN(data.Wire2.LISO))
                    {
						format = Format(MIC.MIC10k1.Ranges.RisoWireLengthRanges, data.Wire2.LISO);
						// UFL becomes '< 1 m' through the same rewrite of value and unit.
						if (format.Value == "UFL")
						{
							format.Value = "< 1";
							format.Unit = "m";
						}
						result.Value = format.Value + " " + format.Unit;
					}
                    else
                    {
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Duration, scaled through RisoTimeRanges. Only NaN is checked; overflow or
					// underflow markers are shown as returned.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_TISO;
					if(!float.IsNaN(data.Wire2.TISO))
                    {
                        format = Format(MIC.MIC10k1.Ranges.RisoTimeRanges, data.Wire2.TISO);
                        result.Value = format.Value + " " + format.Unit;
					}
                    else
                    {
						result.Value = "---";
                    }
					resultset.Results.Add(result);
					result = new Result();
					// Temperature is shown only when Wire2.Temp_Flag is set. A valid number with
					// the flag off still gives '---'.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_TPISO;
					if(!float.IsNaN(data.Wire2.TPISO))
                    {
						if (data.Wire2.Temp_Flag)
						{
							// Wire2.isFahrenheit picks the range table, so the unit in the result
							// follows the device's temperature setting rather than a fixed unit.
							format = Format(data.Wire2.isFahrenheit ? MIC.MIC10k1.Ranges.TemperatureFahrenheitRanges : MIC.MIC10k1.Ranges.TemperatureCelsiusRanges, data.Wire2.TPISO);
							result.Value = format.Value + " " + format.Unit;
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
					result = new Result();
					// Formatted through RisoUnRanges. Unlike capacitance and length, an underflow
					// here is shown as '---' rather than as a '< 1' reading.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_UNISO;
					if(!float.IsNaN(data.Wire2.UNISO))
                    {
						format = Format(MIC.MIC10k1.Ranges.RisoUnRanges, data.Wire2.UNISO);
						// UFL is treated as no reading here.
						if (format.Value == "UFL")
						{
							result.Value = "---";
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
					}
                    else
                    {
						result.Value = "---";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Duration taken from T0_Riso. It gets no NaN check, so a NaN value goes
					// straight to Format, and whatever that returns is shown with its unit.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_TMEAS;
					format = Format(MIC.MIC10k1.Ranges.RisoTimeRanges, data.Wire2.T0_Riso);
					result.Value = format.Value + " " + format.Unit;
					resultset.Results.Add(result);
					result = new Result();
					// The boolean flags below are turned into fixed YES/NO text rather than
					// formatted numbers.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_NOISE;
					if (data.Wire2.Noise)
					{
						result.Value = "YES";
					}
					else
					{
						result.Value = "NO";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Flag from Wire2.LimitI, shown as YES or NO.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_LIMITI;
					if (data.Wire2.LimitI)
					{
						result.Value = "YES";
					}
					else
					{
						result.Value = "NO";
					}
					resultset.Results.Add(result);
					result = new Result();
					// The HILE entry comes from Wire2.overflow.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_HILE;
					if (data.Wire2.overflow)
					{
						result.Value = "YES";
					}
					else
					{
						result.Value = "NO";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Wire2.isDc true gives DC, false gives AC. No third state is possible.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_ACDC;
					if (data.Wire2.isDc)
					{
						result.Value = "DC";
					}
					else
					{
						result.Value = "AC";
					}
					resultset.Results.Add(result);
					result = new Result();
					// Capacity, scaled through CxRanges. It gets no NaN check, and an underflow is
					// shown as '---'. The same handling is repeated at the end of every
					// multi-conductor case.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_CAPACITY;
					// Any marker other than UFL, including OFL, reaches the display unchanged.
					format = Format(MIC.MIC10k1.Ranges.CxRanges, data.Wire2.Capacity);
					if (format.Value == "UFL")
					{
						result.Value = "---";
					}
					else
					{
						result.Value = format.Value + " " + format.Unit;
					}
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_TIME;
					// TimeStamp is a count of seconds after 1970-01-01 00:00:00, added to a
					// DateTime that carries no time-zone kind and turned into text with the
					// current culture's default format. For example, 90061 seconds (one day plus 1
					// h 1 min 1 s) becomes 1970-01-02 01:01:01 in that culture's layout.
					result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Wire2.TimeStamp)).ToString();
					resultset.Results.Add(result);
					// No fall-through: each case ends with break, so a record adds only one
					// layout's entries.
					break;
                // Three-cable auto measurement: three conductor pairs, each expanded by
                // Generate_BURN_DD. Absorption flag, nominal voltage, RA and limit are taken once
                // from the Auto_3Cable structure and given to every pair.
                case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_3Cable:
					result = new Result();
					// The DDAUTOISO header identifies a multi-conductor block, unlike the DDRISO
					// header of the two-wire case.
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO;
					result.Value = MemoryStructure.ResultIdentificator.function.ToString();
					resultset.Results.Add(result);
					result = new Result();
					// The same DDRISO_LIMIT identifier as the two-wire case, so the limit flag
					// reads the same way for every layout.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_LIMIT;
					result.Value = (data.Auto_3Cable.Limit ? "YES" : "NO");
					resultset.Results.Add(result);
					// Arguments, in order: the pair's own data, the set being built, four values
					// shared by the whole configuration, 23 per-pair identifiers (verdict through
					// AC/DC), that pair's DD identifier, and then false, the pair's DD value,
					// false. The reassignment keeps the returned ResultSet, which later calls and
					// the trailing entries then use. This pair uses slot DD_0.
					resultset = Generate_BURN_DD(data.Auto_3Cable.L1G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1G, false, data.DD_0, false);

					// Second pair. The argument layout matches the call above, with the L2G
					// identifiers and slot DD_1.
					resultset = Generate_BURN_DD(data.Auto_3Cable.L2G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_ACDC, MemoryStructure.ResultIdentificator.DD_DDL2G, false, data.DD_1, false);


					// Third pair, with slot DD_2. Pair blocks are appended in call order, so L1G,
					// L2G, L3G is the order in the result set.
					resultset = Generate_BURN_DD(data.Auto_3Cable.L3G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_ACDC, MemoryStructure.ResultIdentificator.DD_DDL3G, false, data.DD_2, false);

					// Trailing entries come after all pair blocks: capacity, cable label, then
					// timestamp.
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_CAPACITY;
					// The capacity comes from the configuration structure, not from a pair. It
					// uses the same CxRanges and UFL-to-dash rule as the two-wire capacity.
					format = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_3Cable.Capacity);
					if (format.Value == "UFL")
					{
						result.Value = "---";
					}
					else
					{
						result.Value = format.Value + " " + format.Unit;
					}
					resultset.Results.Add(result);
					result = new Result();
					// The configuration is reported as a fixed text label under DDRISO_CABLE
					// rather than derived from the data. Each auto case writes its own label.
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_CABLE;
					result.Value = "3-cable AUTO-ISO®";
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_TIME;
					// Same seconds-since-1970 conversion as the two-wire timestamp, read from
					// Auto_3Cable.
					result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_3Cable.TimeStamp)).ToString();
					resultset.Results.Add(result);
					break;
				// Four-cable auto measurement: the same three pairs and DD slots as the
				// three-cable case, plus one more pair (NG) using slot DD_3. Shared arguments come
				// from Auto_4Cable.
				case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_4Cable:
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO;
					result.Value = MemoryStructure.ResultIdentificator.function.ToString();
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_LIMIT;
					result.Value = (data.Auto_4Cable.Limit ? "YES" : "NO");
					resultset.Results.Add(result);
					// First pair, L1G, with slot DD_0, as in the three-cable case.
					resultset = Generate_BURN_DD(data.Auto_4Cable.L1G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1G, false, data.DD_0, false);

					// L2G with slot DD_1.
					resultset = Generate_BURN_DD(data.Auto_4Cable.L2G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_ACDC, MemoryStructure.ResultIdentificator.DD_DDL2G, false, data.DD_1, false);


					// L3G with slot DD_2.
					resultset = Generate_BURN_DD(data.Auto_4Cable.L3G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_ACDC, MemoryStructure.ResultIdentificator.DD_DDL3G, false, data.DD_2, false);

					// The extra pair in this layout uses the RNG identifiers and slot DD_3.
					resultset = Generate_BURN_DD(data.Auto_4Cable.NG, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_ACDC, MemoryStructure.ResultIdentificator.DD_DDNG, false, data.DD_3, false);

					// Capacity from Auto_4Cable, with UFL shown as '---'.
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_CAPACITY;
					format = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_4Cable.Capacity);
					if (format.Value == "UFL")
					{
						result.Value = "---";
					}
					else
					{
						result.Value = format.Value + " " + format.Unit;
					}
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_CABLE;
					// Label for the four-cable layout.
					result.Value = "4-cable AUTO-ISO®";
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_TIME;
					// Timestamp from Auto_4Cable, seconds since 1970.
					result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_4Cable.TimeStamp)).ToString();
					resultset.Results.Add(result);
					break;
				// Five-cable auto measurement: the four pairs of the four-cable case with the same
				// DD slots, plus a PEG pair using DD_4. Shared arguments come from Auto_5Cable.
				case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_5Cable:
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO;
					result.Value = MemoryStructure.ResultIdentificator.function.ToString();
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_LIMIT;
					result.Value = (data.Auto_5Cable.Limit ? "YES" : "NO");
					resultset.Results.Add(result);
					// L1G with slot DD_0.
					resultset = Generate_BURN_DD(data.Auto_5Cable.L1G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1G_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1G, false, data.DD_0, false);

					// L2G with slot DD_1.
					resultset = Generate_BURN_DD(data.Auto_5Cable.L2G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2G_ACDC, MemoryStructure.ResultIdentificator.DD_DDL2G, false, data.DD_1, false);


					// L3G with slot DD_2.
					resultset = Generate_BURN_DD(data.Auto_5Cable.L3G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3G_ACDC, MemoryStructure.ResultIdentificator.DD_DDL3G, false, data.DD_2, false);

					// NG with slot DD_3.
					resultset = Generate_BURN_DD(data.Auto_5Cable.NG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RNG_ACDC, MemoryStructure.ResultIdentificator.DD_DDNG, false, data.DD_3, false);

					// Fifth pair, PEG, with its RPEG identifiers and slot DD_4. It is the last
					// pair block before the trailing entries.
					resultset = Generate_BURN_DD(data.Auto_5Cable.PEG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RPEG_ACDC, MemoryStructure.ResultIdentificator.DD_DDPEG, false, data.DD_4, false);

					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_CAPACITY;
					// Capacity from Auto_5Cable, with UFL shown as '---'.
					format = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_5Cable.Capacity);
					if (format.Value == "UFL")
					{
						result.Value = "---";
					}
					else
					{
						result.Value = format.Value + " " + format.Unit;
					}
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_CABLE;
					// Label for the five-cable layout.
					result.Value = "5-cable AUTO-ISO®";
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_TIME;
					// Timestamp from Auto_5Cable.
					result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_5Cable.TimeStamp)).ToString();
					resultset.Results.Add(result);
					break;
				// Three-wire auto measurement with three pairs. The DD slots do not follow call
				// order: NPE takes DD_0, L1N takes DD_2 and L1PE takes DD_1. Each wire pair keeps
				// the same slot in the four- and five-wire cases too, for example L1N is DD_2
				// everywhere.
				case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_3Wire:
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO;
					result.Value = MemoryStructure.ResultIdentificator.function.ToString();
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_LIMIT;
					result.Value = (data.Auto_3Wire.Limit ? "YES" : "NO");
					resultset.Results.Add(result);
					// NPE pair, with slot DD_0. It is appended first, ahead of the line pairs.
					resultset = Generate_BURN_DD(data.Auto_3Wire.NPE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_ACDC, MemoryStructure.ResultIdentificator.DD_DDNPE, false, data.DD_0, false);
					// L1N pair, with slot DD_2, although it is the second block appended.
					resultset = Generate_BURN_DD(data.Auto_3Wire.L1N, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1N, false, data.DD_2, false);
					// L1PE pair, with slot DD_1, appended third. Changing the order of these calls
					// changes entry order but not which DD value each pair shows.
					resultset = Generate_BURN_DD(data.Auto_3Wire.L1PE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1PE, false, data.DD_1, false);

					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_CAPACITY;
					// Capacity from Auto_3Wire, with UFL shown as '---'.
					format = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_3Wire.Capacity);
					if (format.Value == "UFL")
					{
						result.Value = "---";
					}
					else
					{
						result.Value = format.Value + " " + format.Unit;
					}
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_CABLE;
					// Label for the three-wire layout.
					result.Value = "3-wire AUTO-ISO®";
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_TIME;
					// Timestamp from Auto_3Wire.
					result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_3Wire.TimeStamp)).ToString();
					resultset.Results.Add(result);
					break;
				// Four-wire auto measurement: three line-to-N pairs and three line-to-line pairs,
				// with no NPE or PE pair. Slots run DD_2 through DD_7 in call order. Shared
				// arguments come from Auto_4Wire.
				case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_4Wire:
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO;
					result.Value = MemoryStructure.ResultIdentificator.function.ToString();
					resultset.Results.Add(result);

					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_LIMIT;
					result.Value = (data.Auto_4Wire.Limit ? "YES" : "NO");
					resultset.Results.Add(result);
					// L1N with slot DD_2, the same slot it has in the three- and five-wire cases.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L1N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1N, false, data.DD_2, false);
					// L2N with slot DD_3.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L2N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_ACDC, MemoryStructure.ResultIdentificator.DD_DDL2N, false, data.DD_3, false);
					// L3N with slot DD_4.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L3N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_ACDC, MemoryStructure.ResultIdentificator.DD_DDL3N, false, data.DD_4, false);
					// L1L2 with slot DD_5.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L1L2, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1L2, false, data.DD_5, false);
					// L1L3 with slot DD_6.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L1L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1L3, false, data.DD_6, false);
					// L2L3 with slot DD_7. It is the last pair block in this layout.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L2L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_ACDC, MemoryStructure.ResultIdentificator.DD_DDL2L3, false, data.DD_7, false);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_CAPACITY;
					// Capacity from Auto_4Wire, with UFL shown as '---'.
					format = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_4Wire.Capacity);
					if (format.Value == "UFL")
					{
						result.Value = "---";
					}
					else
					{
						result.Value = format.Value + " " + format.Unit;
					}
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_CABLE;
					// Label for the four-wire layout.
					result.Value = "4-wire AUTO-ISO®";
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_TIME;
					// Timestamp from Auto_4Wire.
					result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_4Wire.TimeStamp)).ToString();
					resultset.Results.Add(result);

					break;
				// Five-wire auto measurement with ten pairs, using slots DD_0 through DD_9 with
				// none repeated. Pairs are appended in the order NPE, L1N, L1PE, L1L2, L2N, L2PE,
				// L1L3, L2L3, L3N, L3PE, which is neither slot order nor the four-wire order.
				case MIC.MIC10k1.TYPE_RISO.AutoISO_5000_5Wire:
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO;
					result.Value = MemoryStructure.ResultIdentificator.function.ToString();
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_LIMIT;
					result.Value = (data.Auto_5Wire.Limit ? "YES" : "NO");
					resultset.Results.Add(result);
					// NPE with slot DD_0, as in the three-wire case.
					resultset = Generate_BURN_DD(data.Auto_5Wire.NPE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RNPE_ACDC, MemoryStructure.ResultIdentificator.DD_DDNPE, false, data.DD_0, false);
					// L1N with slot DD_2.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L1N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1N_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1N, false, data.DD_2, false);
					// L1PE with slot DD_1.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L1PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1PE_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1PE, false, data.DD_1, false);
					// L1L2 with slot DD_5, as in the four-wire case.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L1L2, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L2_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1L2, false, data.DD_5, false);
					// L2N with slot DD_3.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L2N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2N_ACDC, MemoryStructure.ResultIdentificator.DD_DDL2N, false, data.DD_3, false);
					// L2PE, a pair only this layout measures, with slot DD_8.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L2PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2PE_ACDC, MemoryStructure.ResultIdentificator.DD_DDL2PE, false, data.DD_8, false);
					// L1L3 with slot DD_6.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L1L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL1L3_ACDC, MemoryStructure.ResultIdentificator.DD_DDL1L3, false, data.DD_6, false);
					// L2L3 with slot DD_7.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L2L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL2L3_ACDC, MemoryStructure.ResultIdentificator.DD_DDL2L3, false, data.DD_7, false);
					// L3N with slot DD_4.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L3N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3N_ACDC, MemoryStructure.ResultIdentificator.DD_DDL3N, false, data.DD_4, false);
					// L3PE, the other pair only this layout has, with slot DD_9. It is the last
					// block before the trailing entries.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L3PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_VERDICT, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_RISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_UISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_RA, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_UN,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_Rt1ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_Rt2ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_Rt3ISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_AB1, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_AB2,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_PI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_DAR, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_IISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_CISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_LISO,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_TISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_TPISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_UNISO, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_TMEAS, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_NOISE,
						MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_LIMITI, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_HILE, MemoryStructure.ResultIdentificator.DDAUTOISO_RL3PE_ACDC, MemoryStructure.ResultIdentificator.DD_DDL3PE, false, data.DD_9, false);

					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_CAPACITY;
					// Capacity from Auto_5Wire, with UFL shown as '---'.
					format = Format(MIC.MIC10k1.Ranges.CxRanges, data.Auto_5Wire.Capacity);
					if (format.Value == "UFL")
					{
						result.Value = "---";
					}
					else
					{
						result.Value = format.Value + " " + format.Unit;
					}
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDRISO_CABLE;
					// Label for the five-wire layout.
					result.Value = "5-wire AUTO-ISO®";
					resultset.Results.Add(result);
					result = new Result();
					result.Identificator = MemoryStructure.ResultIdentificator.DDAUTOISO_TIME;
					// Timestamp from Auto_5Wire, the last entry of this layout.
					result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_5Wire.TimeStamp)).ToString();
					resultset.Results.Add(result);
					break;
			}
			// Returns the ResultSet reference currently held, which in the multi-conductor cases
			// is the one the last Generate_BURN_DD call returned.
			return resultset;
        }
	}
}
