/*
 * Display-range tables for this namespace, using the same row struct and result class as the
 * MRU200 set. Each row gives its bounds in the base unit, a unit with its factor, and a digit
 * count. Rows in each table run from low to high, and each MinValue equals the previous MaxValue.
 */
namespace NorveLor.Meters.MRU.MRU21
{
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
        public NumericResultFormat(string Value, string Unit, float Multiplicity)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }
    }
    class Ranges
    {
        public Ranges() { }
        /// <summary>
        /// Ohm rows up to 1995 Ω, switching to kΩ with two decimals from 999.5 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] ReRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "Ω", 1f, 0),
            new NumericResultRangeFormat(999.5f, 1995f, "kΩ", 1000f, 2),
        };
        /// <summary>
        /// The only table here with negative bounds: it is symmetric around zero, with two decimals
        /// between −9.995 and 9.995 and fewer as the magnitude grows. For example, −50 Ω falls in
        /// the one-decimal row.
        /// </summary>
        public static NumericResultRangeFormat[] RcontRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(-199.5f, -99.95f, "Ω", 1f, 0),
            new NumericResultRangeFormat(-99.95f, -9.995f, "Ω", 1f, 1),
            new NumericResultRangeFormat(-9.995f, 9.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(99.95f, 199.5f, "Ω", 1f, 0),
        };
        /// <summary>
        /// Top bound is 50000.05 Ω, shown in kΩ with one decimal above 9995 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] RHRSRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999.5f, "Ω", 1f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩ", 1000f, 2),           
            new NumericResultRangeFormat(9995f, 50000.05f, "kΩ", 1000f, 1)
        };
        /// <summary>
        /// Single row, whole volts up to 100.5 V.
        /// </summary>
        public static NumericResultRangeFormat[] NoiseVoltageRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 100.5f, "V", 1f, 0),


        };
    }
}
