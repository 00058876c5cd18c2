/*
 * Declares the MIC2500 band tables for Riso, R, Ab and Uiso values. Each band pairs a value range
 * with a unit, the size of that unit and a Resolution count. NumericResultFormat pairs a value
 * string with its unit and size.
 */
namespace NorveLor.Meters.MIC.MIC2500
{
    struct NumericResultRangeFormat
    {
        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.Resolution = Resolution;
        }

        public float MinValue;
        public float MaxValue;
        public string Unit;
        public float Multiplicity;
        public int Resolution;
    }

    public class NumericResultFormat
    {
        public NumericResultFormat(string Value, string Unit, float Multiplicity)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }

        public string Value;
        public string Unit;
        public float Multiplicity;
    }

    class Ranges
    {
        public Ranges() { }

        /// <summary>
        /// The bands run upward without gaps, each MinValue equal to the previous MaxValue. The
        /// bounds fall where a value reaches the next decade: 99995 Ω is 99.995 kΩ, and above it
        /// Resolution drops from 2 to 1. At 999950 Ω the unit switches to MΩ with Resolution 3.
        /// </summary>
        public static NumericResultRangeFormat[] RisoRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 99995.0f, "kΩ", 1000.0f, 2),
            new NumericResultRangeFormat(99995.0f, 999950.0f, "kΩ", 1000.0f, 1),
            new NumericResultRangeFormat(999950.0f, 9999500.0f, "MΩ", 1000000.0f, 3),
            new NumericResultRangeFormat(9999500.0f, 99995000.0f, "MΩ", 1000000.0f, 2),
            new NumericResultRangeFormat(99995000.0f, 999950000.0f, "MΩ", 1000000.0f, 1),
            new NumericResultRangeFormat(999950000.0f, 9999500000.0f, "GΩ", 1000000000.0f, 3),
            new NumericResultRangeFormat(9999500000.0f, 99995000000.0f, "GΩ", 1000000000.0f, 2),
            new NumericResultRangeFormat(99995000000.0f, 999950000000.0f, "GΩ", 1000000000.0f, 1),
            new NumericResultRangeFormat(999950000000.0f, 1100500000000.0f, "GΩ", 1000000000.0f, 0)
        };

        public static NumericResultRangeFormat[] RRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 399.95f, "Ω", 1.0f, 1),
        };

        public static NumericResultRangeFormat[] AbRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 100.0f, "", 1.0f, 2),
        };

        /// <summary>
        /// The last band switches to kV with a size of 1000 and Resolution 3, so its top bound of
        /// 2750 V is 2.75 in that unit.
        /// </summary>
        public static NumericResultRangeFormat[] UisoRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 9.9995f, "V", 1.0f, 3),
            new NumericResultRangeFormat(9.9995f, 99.995f, "V", 1.0f, 2),
            new NumericResultRangeFormat(99.995f, 999.95f, "V", 1.0f, 1),
            new NumericResultRangeFormat(999.95f, 2750.0f, "kV", 1000.0f, 3),
        };
    }
}
