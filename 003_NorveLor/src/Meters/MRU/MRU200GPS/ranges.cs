/*
 * Holds the MRU200GPS display range tables as static arrays, alongside the range row struct and a
 * text result holder. Each row gives a value span, a unit label, a Multiplicity matching the
 * label's prefix, and a Resolution. The Multiplicity is 1000 for k, 1000000 for M, 0.001 for mA
 * and 0.000001 for μs. Within a table, rows ascend and each MaxValue equals the next row's
 * MinValue.
 */
namespace NorveLor.Meters.MRU.MRU200GPS
{
    /// <summary>
    /// Plain struct: reading an array element into a variable copies it, so changing the copy
    /// leaves the table unchanged.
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

    /// <summary>
    /// Holds a value already formatted as text, with its unit and Multiplicity; nothing in this
    /// file creates one.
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
        public Ranges() { }

        /// <summary>
        /// Starts at 3 decimals below 3.9995 and drops one decimal at each tenfold step, switching
        /// to kΩ above 3999.5.
        /// </summary>
        public static NumericResultRangeFormat[] Re3p4pRcontRanges =
        {
            new NumericResultRangeFormat(0.0000f, 3.9995f, "Ω", 1.0f, 3),
            new NumericResultRangeFormat(3.9995f, 39.995f, "Ω", 1.0f, 2),
            new NumericResultRangeFormat(39.995f, 399.95f, "Ω", 1.0f, 1),
            new NumericResultRangeFormat(399.95f, 3999.5f, "Ω", 1.0f, 0),
            new NumericResultRangeFormat(3999.5f, 19995.0f, "kΩ", 1000f, 2) 
        };

        public static NumericResultRangeFormat[] RHRSRanges =
        {
            new NumericResultRangeFormat(0.0000f, 999.5f, "Ω", 1.0f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩ", 1000f, 2),
            new NumericResultRangeFormat(9995f, 19950f , "kΩ", 1000f, 1) 
        };

        /// <summary>
        /// Shares its first three rows with Re3p4pRcontRanges but stays in Ω, ending at 1999.5.
        /// </summary>
        public static NumericResultRangeFormat[] Re3pClampsRanges =
{
            new NumericResultRangeFormat(0.0000f, 3.9995f, "Ω", 1.0f, 3),
            new NumericResultRangeFormat(3.9995f, 39.995f, "Ω", 1.0f, 2),
            new NumericResultRangeFormat(39.995f, 399.95f, "Ω", 1.0f, 1),
            new NumericResultRangeFormat(399.95f, 1999.5f, "Ω", 1.0f, 0)
        };

        public static NumericResultRangeFormat[] DoubleClampsRanges =
        {
            new NumericResultRangeFormat(0.0000f, 19.995f, "Ω", 1.0f, 2),
            new NumericResultRangeFormat(19.995f, 149.95f, "Ω", 1.0f, 1)
        };

        /// <summary>
        /// Two Ω rows: 1 decimal below 99.95, then 0 decimals up to 299.5.
        /// </summary>
        public static NumericResultRangeFormat[] ReImpactRanges =
        {
            new NumericResultRangeFormat(0.0000f, 99.95f, "Ω", 1.0f, 1),
            new NumericResultRangeFormat(99.95f, 299.5f, "Ω", 1.0f, 0)
        };

        public static NumericResultRangeFormat[] RoMetersRanges =
        {
            new NumericResultRangeFormat(0.00000f, 199.95f, "Ωm", 1.0f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ωm", 1.0f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kΩm", 1000f, 2),
            new NumericResultRangeFormat(19995f, 99950f, "kΩm", 1000f, 1),
            new NumericResultRangeFormat(99950f, 999500f, "kΩm", 1000f, 0)
        };

        /// <summary>
        /// The Ωft rows use the same 199.95 and 1999.5 steps as the metre table, and the MΩft row
        /// reaches 3995000.
        /// </summary>
        public static NumericResultRangeFormat[] RoFeetRanges =
        {
            new NumericResultRangeFormat(0.00000f, 199.95f, "Ωft", 1.0f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ωft", 1.0f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kΩft", 1000f, 2),
            new NumericResultRangeFormat(19995f, 99950f, "kΩft", 1000f, 1),
            new NumericResultRangeFormat(99950f, 999500f, "kΩft", 1000f, 0),
            new NumericResultRangeFormat(999500f, 3995000f, "MΩft", 1000000f, 2)
        };

        /// <summary>
        /// mA rows cover values below 0.9995 and A rows continue up to 300.5; the mA bounds are
        /// stored in amperes, so 0.09995 is 99.95 mA.
        /// </summary>
        public static NumericResultRangeFormat[] IlRanges =
        {
            new NumericResultRangeFormat(0.000000f, 0.09995f, "mA", 0.001f, 1),
            new NumericResultRangeFormat(0.09995f, 0.9995f, "mA", 0.001f, 0),
            new NumericResultRangeFormat(0.9995f, 4.995f, "A", 1f, 2),
            new NumericResultRangeFormat(4.995f, 9.995f, "A", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "A", 1f, 1),
            new NumericResultRangeFormat(99.95f, 300.5f, "A", 1f, 0)
        };

        public static NumericResultRangeFormat[] ElectrodeDistanceMeters =
        {
            new NumericResultRangeFormat(1f, 50.5f, "m", 1f, 0),
        };

        public static NumericResultRangeFormat[] ElectrodeDistanceFeet =
        {
            new NumericResultRangeFormat(1f, 150.5f, "ft", 1f, 0),
        };

        public static NumericResultRangeFormat[] NoiseVoltage =
        {
            new NumericResultRangeFormat(0f, 100.5f, "V", 1f, 0),
        };

        /// <summary>
        /// Frequency reaches 450.5 Hz at Resolution 2.
        /// </summary>
        public static NumericResultRangeFormat[] NoiseFrequency =
        {
            new NumericResultRangeFormat(0f, 450.5f, "Hz", 1f, 2)
        };

        /// <summary>
        /// Bounds are in seconds, from 4e-6 to 1.5e-5, labelled μs with Multiplicity 1e-6, which is
        /// 4 to 15 in that unit.
        /// </summary>
        public static NumericResultRangeFormat[] ImpactPulseTime =
{
            new NumericResultRangeFormat(4.000000e-006f,  1.500000e-005f, "μs", 1.000000e-006f, 0),
        };
    }
}
