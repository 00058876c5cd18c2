/*
 * Holds fixed display range tables for each kind of reading, plus two plain data types.
 * NumericResultRangeFormat ties a value band to a unit, that unit's size in base units, and an
 * integer resolution. NumericResultFormat pairs a value string with a unit and its multiplicity.
 * Besides the tables shared with other readings, there are tables for the IL, IP, UR and UP
 * readings.
 */
using System;

namespace NorveLor.Meters.PAT.PAT806
{
    class Ranges
    {
        /// <summary>
        /// Values up to 0.2005 are shown in mA with multiplicity 0.001, and higher values up to
        /// 25.5 in A, e.g. 0.2 falls in the first entry and 25 in the second.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806INOMRanges = new NumericResultRangeFormat[2]
        {
            new NumericResultRangeFormat(0.000F, 0.2005F, "mA", 0.001F, 0),
            new NumericResultRangeFormat(0.2005F, 25.5F, "A", 1, 0)
        };

        public static NumericResultRangeFormat[] PAT806UNOMRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0.000F, 500.5F, "V", 1, 0)
        };

        /// <summary>
        /// The bands meet at 0.9995: e.g. 0.05 falls in the mΩ entry, and 1.2 in the Ω entry with
        /// resolution 2.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806RPERanges = new NumericResultRangeFormat[2]
        {
            new NumericResultRangeFormat(0.0000F, 0.9995F, "mΩ", 0.001F, 0),
            new NumericResultRangeFormat(0.9995F, 1.995F, "Ω", 1, 2)
        };

        public static NumericResultRangeFormat[] PAT806R200mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0.0000F, 19.995F, "Ω", 1, 2)
        };

        /// <summary>
        /// The kΩ band ends at 1999500, and the MΩ bands split at 19995000. The top bound here is
        /// 99950000.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806RISO100VRanges = new NumericResultRangeFormat[3]
        {
            new NumericResultRangeFormat(0, 1999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(1999500, 19995000, "MΩ", 1000000, 2),
            new NumericResultRangeFormat(19995000, 99950000, "MΩ", 1000000, 1)
        };

        /// <summary>
        /// Same first two bands as the 100 V table; only the top bound changes, to 199950000.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806RISO250VRanges = new NumericResultRangeFormat[3]
        {
            new NumericResultRangeFormat(0, 1999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(1999500, 19995000, "MΩ", 1000000, 2),
            new NumericResultRangeFormat(19995000, 199950000, "MΩ", 1000000, 1)
        };

        /// <summary>
        /// Same first two bands again, with the top bound raised to 599950000.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806RISO500VRanges = new NumericResultRangeFormat[3]
        {
            new NumericResultRangeFormat(0, 1999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(1999500, 19995000, "MΩ", 1000000, 2),
            new NumericResultRangeFormat(19995000, 599950000, "MΩ", 1000000, 1)
        };

        /// <summary>
        /// One table shared by three current readings: both bands are in mA and differ only in
        /// resolution, 2 below 0.003995 and 1 above.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806ISUBIPEIDELTARanges = new NumericResultRangeFormat[2]
        {
            new NumericResultRangeFormat(0, 0.003995F, "mA", 0.001F, 2),
            new NumericResultRangeFormat(0.003995F, 0.01995F, "mA", 0.001F, 1)
        };

        public static NumericResultRangeFormat[] PAT806ITRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0, 0.0049995F, "mA", 0.001F, 3)
        };

        /// <summary>
        /// One mA band up to 0.014995 with resolution 2; the IP table below has the same values.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806ILRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0, 0.014995F, "mA", 0.001F, 2)
        };

        public static NumericResultRangeFormat[] PAT806IPRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0, 0.014995F, "mA", 0.001F, 2)
        };

        /// <summary>
        /// Starts at 5 rather than 0, which matches the 5–170 limit range accepted by UR and
        /// Manual_UR.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806URRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(5.0000F, 170.500F, "V", 1.000000F, 1)
        };

        /// <summary>
        /// Starts at 5, which matches the 5–240 limit range accepted by UP.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806UPRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(5.0000F, 240.500F, "V", 1.000000F, 1)
        };

        /// <summary>
        /// Below 999.5 the unit is VA; above that it is kVA with multiplicity 1000, up to 3995.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806POWERSRanges = new NumericResultRangeFormat[2]
        {
            new NumericResultRangeFormat(0.000F, 999.5F, "VA", 1, 0),
            new NumericResultRangeFormat(999.5F, 3995, "kVA", 1000, 2)
        };

        public static NumericResultRangeFormat[] PAT806POWERIRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0.000F, 15.995F, "A", 1, 2)
        };

        /// <summary>
        /// Unlike the PAT805 power-voltage table, this band starts at 187 rather than 0.
        /// </summary>
        public static NumericResultRangeFormat[] PAT806POWERURanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(187.00F, 265.50F, "V", 1, 1)
        };
    }

    /// <summary>
    /// MinValue and MaxValue bound a band, Unit names how it is shown, Multiplicity gives that
    /// unit's size in base units (e.g. 0.001 for mA) and Resolution is an integer from 0 to 2 in
    /// these tables.
    /// </summary>
    struct NumericResultRangeFormat
    {
        public float MinValue;
        public float MaxValue;
        public String Unit;
        public float Multiplicity;
        public int Resolution;

        public NumericResultRangeFormat(float MinValue, float MaxValue, String Unit, float Multiplicity, int Resolution)
        {
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.Resolution = Resolution;
        }
    }
    /// <summary>
    /// Carries a value already in string form together with its unit and multiplicity.
    /// </summary>
    public class NumericResultFormat
    {
        public String Value;
        public String Unit;
        public float Multiplicity;

        public NumericResultFormat(String Value, String Unit, float Multiplicity)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }
    }
}
