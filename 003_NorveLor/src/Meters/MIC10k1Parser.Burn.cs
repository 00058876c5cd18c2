/*
 * Turns one BURN_RISO record into a fixed, ordered run of labelled text results and appends them
 * to the given ResultSet. Each reading in data.Wire2 goes through this.Format with a range table,
 * and NaN or hidden values become "---". A local flag, format_Limit, is set when Riso is over
 * range or NaN, or when CISO is under range or NaN; later it blanks the Rx result. supportLength
 * decides whether capacity, length and Rx are emitted or only capacity, and some Rt values
 * formatted as "0.00" are also written back into data.Wire2.
 */
using System;
using NorveLor.Meters.MIC.MIC10k1;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    internal partial class MIC10k1Parser
	{
		/// <summary>
		/// Appends results in a fixed order and returns the same resultset instance it was given,
		/// so a consumer that reads results by position depends on this order staying as it is.
		/// </summary>
		private ResultSet Generate_Burn(BURN_RISO data, ResultSet resultset, bool supportLength)
		{
			string unit = null;
			NumericResultFormat Format;
			var format_Limit = false;
			// Picks the resistance range table from the nominal voltage Un and fills unit through
			// the out parameter; unit is later shown alone, in place of the reading, when Riso or
			// an Rt value formats as OFL or contains ">".
			var riso_range = RisoRanges(data.Wire2.Un, out unit);
			var result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO;
			// The value is the name of the enum member ResultIdentificator.function, not anything
			// read from data.
			result.Value = ResultIdentificator.function.ToString();
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_LIMIT;
			result.Value = data.Wire2.Limit ? "YES" : "NO";
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_VERDICT;
			// A verdict is reported only when a limit was set; with Limit false the result is
			// "---" even if verdict holds OK.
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
			if (data.B0)
				result.Value = "YES";
			else result.Value = "NO";
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_RISO;
			if (!float.IsNaN(data.Wire2.Riso))
			{
				Format = this.Format(riso_range, data.Wire2.Riso);
				// An over-range Riso also sets format_Limit, which later makes the Rx result "---"
				// when supportLength is true.
				if (Format.Value == "OFL" || Format.Value.Contains(">"))
				{
					format_Limit = true;
					result.Value = unit;
				}
				else
					result.Value = Format.Value + " " + Format.Unit;
			}
			else
			{
				format_Limit = true;
				result.Value = "---";
			}
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_RA;
			if (!float.IsNaN(data.Wire2.RA))
			{
				// RA shares the Riso range table but has no OFL check, so an over-range RA is
				// shown as Format.Value followed by its unit.
				Format = this.Format(riso_range, data.Wire2.RA);
				result.Value = Format.Value + " " + Format.Unit;
			}
			else
			{
				result.Value = "---";
			}
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_UN;
			result.Value = data.Wire2.Un.ToString() + " V";
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_UISO;
			if (!float.IsNaN(data.Wire2.Uiso))
			{
				// Uiso uses its own voltage range table instead of riso_range.
				Format = this.Format(Ranges.RisoUisoRanges, data.Wire2.Uiso);
				result.Value = Format.Value + " " + Format.Unit;
			}
			else
			{
				result.Value = "---";
			}
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_Rt1ISO;
			if (!float.IsNaN(data.Wire2.RT1_ISO))
			{
				Format = this.Format(riso_range, data.Wire2.RT1_ISO);
				if (Format.Value == "OFL" || Format.Value.Contains(">"))
				{
					result.Value = unit;
				}
				else
				{
					// When the reading rounds to "0.00", the unrounded value, rawValue times
					// Multiplicity, is stored in Rt1Formatted; the displayed text still reads
					// "0.00" plus the unit.
					if (Format.Value == "0.00")
						data.Wire2.Rt1Formatted = Format.rawValue * Format.Multiplicity;
					result.Value = Format.Value + " " + Format.Unit;
				}
			}
			else
			{
				result.Value = "---";
			}
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_Rt2ISO;
			if (!float.IsNaN(data.Wire2.RT2_ISO))
			{
				Format = this.Format(riso_range, data.Wire2.RT2_ISO);
				if (Format.Value == "OFL" || Format.Value.Contains(">"))
				{
					result.Value = unit;
				}
				else
				{
					// Same write-back as for Rt1, into Rt2Formatted.
					if (Format.Value == "0.00")
						data.Wire2.Rt2Formatted = Format.rawValue * Format.Multiplicity;
					result.Value = Format.Value + " " + Format.Unit;
				}
			}
			else
			{
				result.Value = "---";
			}
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_Rt3ISO;
			if (!float.IsNaN(data.Wire2.RT3_ISO))
			{
				Format = this.Format(riso_range, data.Wire2.RT3_ISO);
				if (Format.Value == "OFL" || Format.Value.Contains(">"))
				{
					result.Value = unit;
				}
				else
				{
					// Same write-back as for Rt1, into Rt3Formatted.
					if (Format.Value == "0.00")
						data.Wire2.Rt3Formatted = Format.rawValue * Format.Multiplicity;
					result.Value = Format.Value + " " + Format.Unit;
				}
			}
			else
			{
				result.Value = "---";
			}
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_AB1;
			if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
			{
				// AB1 and AB2 are shown only when absorption_flag is AB1_AB2, and DAR and PI only
				// when it is DAR_PI. They read the same two coefficient fields, so at most one
				// pair ever shows numbers.
				if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
				{
					Format = this.Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
					result.Value = Format.Value + " " + Format.Unit;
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
			result.Identificator = ResultIdentificator.BURNRISO_AB2;
			if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
			{
				if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
				{
					Format = this.Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
					result.Value = Format.Value + " " + Format.Unit;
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
			result.Identificator = ResultIdentificator.BURNRISO_DAR;
			if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
			{
				if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
				{
					Format = this.Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
					result.Value = Format.Value + " " + Format.Unit;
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
			result.Identificator = ResultIdentificator.BURNRISO_PI;
			if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
			{
				if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
				{
					Format = this.Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
					result.Value = Format.Value + " " + Format.Unit;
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
			result.Identificator = ResultIdentificator.BURNRISO_IISO;
			if (!float.IsNaN(data.Wire2.IISO))
			{
				Format = this.Format(Ranges.CurrentRanges, data.Wire2.IISO);
				result.Value = Format.Value + " " + Format.Unit;
			}
			else
			{
				result.Value = "---";
			}
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_CISO;
			if (!float.IsNaN(data.Wire2.CISO))
			{
				Format = this.Format(Ranges.CapRanges, data.Wire2.CISO);
				// Capacitance below the table's lowest range is shown as "< 1 nF" and also sets
				// format_Limit, so Rx is blanked later.
				if (Format.Value == "UFL")
				{
					format_Limit = true;
					Format.Value = "< 1";
					Format.Unit = "nF";
				}
				result.Value = Format.Value + " " + Format.Unit;
			}
			else
			{
				// A missing CISO likewise sets format_Limit.
				format_Limit = true;
				result.Value = "---";
			}
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_TISO;
			if (!float.IsNaN(data.Wire2.TISO))
			{
				Format = this.Format(Ranges.RisoTimeRanges, data.Wire2.TISO);
				result.Value = Format.Value + " " + Format.Unit;
			}
			else
			{
				result.Value = "---";
			}
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_TPISO;
			if (!float.IsNaN(data.Wire2.TPISO))
			{
				// Temperature is shown only when Temp_Flag is set; isFahrenheit chooses which
				// temperature range table formats it.
				if (data.Wire2.Temp_Flag == true)
				{
					Format = this.Format(data.Wire2.isFahrenheit ? Ranges.TemperatureFahrenheitRanges : Ranges.TemperatureCelsiusRanges, data.Wire2.TPISO);
					result.Value = Format.Value + " " + Format.Unit;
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
			result.Identificator = ResultIdentificator.BURNRISO_UNISO;
			if (!float.IsNaN(data.Wire2.UNISO))
			{
				Format = this.Format(Ranges.RisoUnRanges, data.Wire2.UNISO);
				// An under-range UNISO is shown as "---", not as "UFL".
				if (Format.Value == "UFL")
				{
					result.Value = "---";
				}
				else
				{
					result.Value = Format.Value + " " + Format.Unit;
				}
			}
			else
			{
				result.Value = "---";
			}
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_TMEAS;
			// T0_Riso has no NaN check, unlike the other readings, so it is always passed to
			// Format.
			Format = this.Format(Ranges.RisoTimeRanges, data.Wire2.T0_Riso);
			result.Value = Format.Value + " " + Format.Unit;
			resultset.Results.Add(result);
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_NOISE;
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
			result.Identificator = ResultIdentificator.BURNRISO_LIMITI;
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
			result.Identificator = ResultIdentificator.BURNRISO_HILE;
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
			result.Identificator = ResultIdentificator.BURNRISO_ACDC;
			if (data.Wire2.isDc)
			{
				result.Value = "DC";
			}
			else
			{
				result.Value = "AC";
			}
			resultset.Results.Add(result);

			// With length support, capacity, length and Rx are emitted; without it, only capacity
			// follows.
			if (supportLength)
			{
				result = new Result();
				result.Identificator = ResultIdentificator.BURNRISO_CAPACITY;
				// valueIsCapacity selects both the table and the field: true formats
				// Capacity_Length with CxRanges, false formats Capacity with CxxRanges.
				Format = this.Format(data.Wire2.valueIsCapacity ? Ranges.CxRanges : Ranges.CxxRanges, data.Wire2.valueIsCapacity ? data.Wire2.Capacity_Length : data.Wire2.Capacity);
				if (Format.Value == "UFL")
				{
					// Under range, the true case shows "---" and the false case shows "<0.1
					// nf/km".
					result.Value = data.Wire2.valueIsCapacity ? "---" : "<0.1 nf/km";

				}
				else if (Format.Value.StartsWith("error"))
				{
					result.Value = "---";

				}
				else
				{
					result.Value = Format.Value + " " + Format.Unit;
				}
				resultset.Results.Add(result);

				result = new Result();
				result.Identificator = ResultIdentificator.BURNRISO_LENGTH;
				Format = this.Format(Ranges.LenghtRanges, data.Wire2.Length);
				if (Format.Value == "UFL")
				{
					// An under-range length is shown as the text "<1 m".
					result.Value = "<1 m";
				}
				else if (Format.Value.StartsWith("error"))
				{
					result.Value = "---";

				}
				else
				{
					result.Value = Format.Value + " " + Format.Unit;
				}
				resultset.Results.Add(result);

				result = new Result();
				result.Identificator = ResultIdentificator.BURNRISO_RX;
				Format = this.Format(Ranges.RxRanges, data.Wire2.Rx);
				// format_Limit is checked before the Rx value itself, so even a valid Rx is hidden
				// when Riso or CISO was out of range or missing.
				if (format_Limit == true)
				{
					result.Value = "---";
				}
				else if (Format.Value == "UFL")
				{
					result.Value = "<1 MΩ/km";
				}
				else
				{
					result.Value = Format.Value + " " + Format.Unit;
				}
				resultset.Results.Add(result);
			}
			else
			{
				//Capacita
				result = new Result();
				result.Identificator = ResultIdentificator.BURNRISO_CAPACITY;
				// Without length support, capacity always comes from the Capacity field with
				// CxRanges, and under range shows "---".
				Format = this.Format(Ranges.CxRanges, data.Wire2.Capacity);
				if (Format.Value == "UFL")
				{
					result.Value = "---";
				}
				else if (Format.Value.StartsWith("error"))
				{
					result.Value = "---";

				}
				else
				{
					result.Value = Format.Value + " " + Format.Unit;
				}
				resultset.Results.Add(result);
			}
			result = new Result();
			result.Identificator = ResultIdentificator.BURNRISO_TIME;
			// TimeStamp is read as seconds from midnight 1970-01-01; for example, 86400 gives
			// 1970-01-02 00:00:00, and DateTime.ToString formats the result in the current
			// culture.
			DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
			dt = dt.AddSeconds(Convert.ToDouble(data.Wire2.TimeStamp));
			result.Value = dt.ToString();
			resultset.Results.Add(result);

			result = new Result();
			result.Identificator = ResultIdentificator.GT_FLAG;
			// Any GT_flag value other than Voltage is reported as "I".
			if (data.Wire2.GT_flag == GT_FLAG.Voltage)
			{
				result.Value = "U";
			}
			else
			{
				result.Value = "I";
			}
			resultset.Results.Add(result);

			return resultset;
        }
    }
}
