/*
 * Display-range tables for this namespace, with the same row layout as the other families: bounds
 * in the base unit, unit text, its factor, and a digit count. The tables cover plain and two-clamp
 * Re, a signed RCONT span, per-length values in feet and metres in long and short forms, current,
 * RHRS, and a signed UN span. Two of these, RCONT and UN, reach below zero.
 */
namespace NorveLor.Meters.MRU.MRU30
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
        /// The top row runs from 199.95 to 9999 Ω and there is no kΩ row, so large values stay in
        /// ohms with no decimals.
        /// </summary>
        public static NumericResultRangeFormat[] Re = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(199.95f, 9999f, "Ω", 1f, 0)
        };
        /// <summary>
        /// Stops at 99.95 Ω with one decimal.
        /// </summary>
        public static NumericResultRangeFormat[] Re2xClamps = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 99.95f, "Ω", 1f, 1)
        };
        /// <summary>
        /// Rows mirror around zero, so −5 Ω and 5 Ω both take the two-decimal middle row, and ±500
        /// Ω take the outer whole-number rows.
        /// </summary>
        public static NumericResultRangeFormat[] RCONT = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(-1999.95f, -99.995f, "Ω", 1f, 0),
            new NumericResultRangeFormat(-99.995f, -9.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(-9.995f, 9.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(99.995f, 1999.95f, "Ω", 1f, 0)
        };
        /// <summary>
        /// Per-foot values; from about 1000 they switch to kΩft with factor 1000, and the top bound
        /// is 299999.95.
        /// </summary>
        public static NumericResultRangeFormat[] LenghtFT = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.995f, "Ωft", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ωft", 1f, 1),
            new NumericResultRangeFormat(99.995f, 999.95f, "Ωft", 1f, 0),
            new NumericResultRangeFormat(999.995f, 9999.95f, "kΩft", 1000f, 2),
            new NumericResultRangeFormat(9999.995f, 99999.95f, "kΩft", 1000f, 1),
            new NumericResultRangeFormat(99999.99f, 299999.95f, "kΩft", 1000f, 0)
        };
        /// <summary>
        /// Same bounds and decimals as LenghtFT, in metres.
        /// </summary>
        public static NumericResultRangeFormat[] LenghtM = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.995f, "Ωm", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ωm", 1f, 1),
            new NumericResultRangeFormat(99.995f, 999.95f, "Ωm", 1f, 0),
            new NumericResultRangeFormat(999.995f, 9999.95f, "kΩm", 1000f, 2),
            new NumericResultRangeFormat(9999.995f, 99999.95f, "kΩm", 1000f, 1),
            new NumericResultRangeFormat(99999.99f, 299999.95f, "kΩm", 1000f, 0)
        };
        /// <summary>
        /// Short variant: the top zero-decimal kΩft row is dropped, so the table ends at 99999.95.
        /// </summary>
        public static NumericResultRangeFormat[] LenghtFTshort = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.995f, "Ωft", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ωft", 1f, 1),
            new NumericResultRangeFormat(99.995f, 999.95f, "Ωft", 1f, 0),
            new NumericResultRangeFormat(999.995f, 9999.95f, "kΩft", 1000f, 2),
            new NumericResultRangeFormat(9999.995f, 99999.95f, "kΩft", 1000f, 1)
        };
        /// <summary>
        /// Metre counterpart of LenghtFTshort, also ending at 99999.95.
        /// </summary>
        public static NumericResultRangeFormat[] LenghtMshort = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.995f, "Ωm", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ωm", 1f, 1),
            new NumericResultRangeFormat(99.995f, 999.95f, "Ωm", 1f, 0),
            new NumericResultRangeFormat(999.995f, 9999.95f, "kΩm", 1000f, 2),
            new NumericResultRangeFormat(9999.995f, 99999.95f, "kΩm", 1000f, 1)
        };
        /// <summary>
        /// Current below 0.995 A is shown in mA. For example, 0.2 A falls in the second row and
        /// reads 200 with no decimals. Above that, amperes with two decimals up to 5.95 A.
        /// </summary>
        public static NumericResultRangeFormat[] IL = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 0.09995f, "mA", 0.001f, 1),
            new NumericResultRangeFormat(0.09995f, 0.995f, "mA", 0.001f, 0),
            new NumericResultRangeFormat(0.995f, 5.95f, "A", 1f, 2)
        };
        /// <summary>
        /// Rows up to 19899.95 Ω, shown in kΩ from 999.9995 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] RHRS = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999.9995f, "Ω", 1f, 0),
            new NumericResultRangeFormat(999.9995f, 9999.999f, "kΩ", 1000f, 2),
            new NumericResultRangeFormat(9999.999f, 19899.95f, "kΩ", 1000f, 1)
        };
        /// <summary>
        /// Single signed row: whole volts between −100.995 and 100.995 V.
        /// </summary>
        public static NumericResultRangeFormat[] UN = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(-100.995f, 100.995f, "V", 1f, 0)
        };





    }
}
