/*
 * Plain data holders with no conversion logic: a struct describing a numeric range by float
 * bounds, unit text, a float multiplier and an integer resolution, and a class carrying one
 * result.
 */
namespace NorveLor.Meters.MPI.MPI510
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
        /// <summary>
        /// Value is held as text, so any numeric formatting or rounding must be done before this
        /// object is built.
        /// </summary>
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
}
