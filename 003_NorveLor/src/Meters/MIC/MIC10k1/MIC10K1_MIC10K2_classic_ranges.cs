/*
 * Defines two plain data holders for numeric meter results: one pairs a value interval with its
 * unit, multiplicity and resolution, and the other carries the display text, unit and multiplicity
 * of a formatted result.
 */
using System;

namespace NorveLor.Meters.MIC.MIC10k1
{
    /// <summary>
    /// The constructor sets every field directly, and nothing checks that MinValue is below
    /// MaxValue.
    /// </summary>
    struct NumericResultRangeFormat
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
        public float rawValue;

        /// <summary>
        /// When rawValue is omitted it defaults to Single.NaN, so a result built without a raw
        /// number holds NaN rather than zero.
        /// </summary>
        public NumericResultFormat(string Value, string Unit, float Multiplicity, float rawValue = Single.NaN)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.rawValue = rawValue;

        }
    };
}
