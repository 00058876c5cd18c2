/*
 * Holds static lookup tables that pair numeric bounds with a unit label, a multiplicity and a
 * resolution, plus a small holder for an already formatted value. The tables are only data here:
 * nothing in this file picks a row for a value.
 */
namespace NorveLor.Meters.MIC.MIC1000
{
    /// <summary>
    /// Each table row has its bounds in base units, the label of the display unit, the factor that
    /// unit stands for, and a resolution.
    /// </summary>
    internal struct NumericResultRangeFormat
    {
        public float MinValue, MaxValue;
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

    /// <summary>
    /// Holds a value that is already text, with its unit and multiplicity kept alongside it.
    /// </summary>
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
        /// Each MaxValue equals the next row's MinValue, so a value exactly on a boundary fits two
        /// rows, and the comparison used by whatever code searches the table decides which row
        /// wins. The multiplicity matches each unit's prefix, so 5,000,000 Ω falls in the third
        /// row, whose MΩ unit has multiplicity 1,000,000.
        /// </summary>
        public static NumericResultRangeFormat[] RisoRanges = {
            new NumericResultRangeFormat(0f, 99995, "kΩ", 1000, 2),
            new NumericResultRangeFormat(99995f, 999950, "kΩ", 1000, 1),
            new NumericResultRangeFormat(999950, 9999500, "MΩ", 1000 * 1000, 3),
            new NumericResultRangeFormat(9999500, 99995000, "MΩ", 1000 * 1000, 2),
            new NumericResultRangeFormat(99995000, 999950000, "MΩ", 1000 * 1000, 1),
            new NumericResultRangeFormat(999950000, 9999500000, "GΩ", 1000*1000*1000, 3),
            new NumericResultRangeFormat(9999500000, 99995000000, "GΩ", 1000*1000*1000, 2),
            new NumericResultRangeFormat(99995000000, 110050000000, "GΩ", 1000*1000*1000, 1)
        };



        /// <summary>
        /// Only one row, covering 0 to 399.95 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] RRanges =  {
            new NumericResultRangeFormat(0f, 399.95f, "Ω", 1, 1),
        };


        /// <summary>
        /// A unitless range from 0 to 100 with multiplicity 1.
        /// </summary>
        public static NumericResultRangeFormat[] AbRanges = {
            new NumericResultRangeFormat(0f, 100f, "", 1, 2)
        };


        /// <summary>
        /// The last row switches the label to kV with multiplicity 1000, while its bounds stay in
        /// volts, so 1000 V falls in that row.
        /// </summary>
        public static NumericResultRangeFormat[] UisoRanges = {
            new NumericResultRangeFormat(0f, 9.9995f,"V", 1f, 3),
            new NumericResultRangeFormat(9.9995f, 99.995f, "V", 1f, 2),
            new NumericResultRangeFormat(99.995f, 999.95f, "V", 1f, 1),
            new NumericResultRangeFormat(999.95f, 1100f, "kV", 1000f, 3)};
    }
}
