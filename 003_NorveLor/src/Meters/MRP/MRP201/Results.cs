/*
 * Two plain data holders for formatted numeric results. NumericResultRangeFormat pairs a value
 * span with a unit label, a Multiplicity and an integer Resolution. NumericResultFormat keeps a
 * value already as text, with its unit and Multiplicity. Both constructors only copy their
 * arguments into public fields.
 */
namespace NorveLor.Meters.MRP.MRP201
{
    /// <summary>
    /// Mutable struct, so a copy taken from an array element is independent of that element.
    /// </summary>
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
}
