/*
 * Holds the MRU105 display range tables as static arrays of range rows. Each row gives a value
 * span, a unit label, a Multiplicity that matches the label's prefix, and a Resolution count.
 * Within each table, rows ascend and each row's MaxValue equals the next row's MinValue, so the
 * spans follow one another without gaps.
 */
namespace NorveLor.Meters.MRU.MRU105
{
    internal struct NumericResultRangeFormat
    {
        public float MinValue;
        public float MaxValue;
        public string Unit;
        public float Multiplicity;
        public int Resolution;

        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.Resolution = Resolution;
        }
    }

    public class NumericResultFormat
    {
        public string Value;
        public string Unit;
        public float Multiplicity;

        public NumericResultFormat(string Value, string Unit, float Multiplicity)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }
    }

    internal class Ranges
    {
        /// <summary>
        /// The tables are static, so they can be reached without constructing Ranges, and every
        /// caller sees the same arrays.
        /// </summary>
        public Ranges() { }

        /// <summary>
        /// Boundaries 9.995, 99.95 and 999.5 are half a last digit below 10, 100 and 1000 at 2, 1
        /// and 0 decimals. From 999.5 up, rows switch to kΩ with Multiplicity 1000.
        /// </summary>
        public static NumericResultRangeFormat[] EarthResistanceRanges =
        {
            new NumericResultRangeFormat(0.0000f, 9.995f, "Ω", 1.0f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1.0f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "Ω", 1.0f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩ", 1000f, 2),
            new NumericResultRangeFormat(9995f, 20050f, "kΩ", 1000f, 1)
        };

        /// <summary>
        /// Same stepping as the resistance table, with a sixth kΩm row that reaches 999500 at
        /// Resolution 0.
        /// </summary>
        public static NumericResultRangeFormat[] RoRanges =
        {
            new NumericResultRangeFormat(0.00000f, 9.995f, "Ωm", 1.0f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ωm", 1.0f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "Ωm", 1.0f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩm", 1000f, 2),
            new NumericResultRangeFormat(9995f, 99950f, "kΩm", 1000f, 1),
            new NumericResultRangeFormat(99950f, 999500f, "kΩm", 1000f, 0)
        };

        /// <summary>
        /// Single row covering 1 to 50.5 m at Resolution 0.
        /// </summary>
        public static NumericResultRangeFormat[] ElectrodeDistance =
        {
            new NumericResultRangeFormat(1f, 50.5f, "m", 1f, 0),
        };
    }
}
