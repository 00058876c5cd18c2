/*
 * Holds the MRU120 display range tables, one static array per measured quantity: resistance,
 * resistivity in metres and in feet, current, electrode distance and noise. Each row pairs a value
 * span with a unit label, a Multiplicity and a Resolution. The Multiplicity matches the label's
 * prefix: 1000 for k, 1000000 for M, 0.001 for mA, and 1 otherwise. Rows ascend, and each MaxValue
 * equals the next row's MinValue.
 */
namespace NorveLor.Meters.MRU.MRU120.RANGES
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
        public Ranges() { }

        /// <summary>
        /// Steps at 19.995, 199.95 and 1999.5 are half a last digit below 20, 200 and 2000 at 2, 1
        /// and 0 decimals. Above 1999.5 the unit changes to kΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Re3p4pRcontRanges =
        {
            new NumericResultRangeFormat(0.0000f, 19.995f, "Ω", 1.0f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1.0f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ω", 1.0f, 0),
            new NumericResultRangeFormat(1999.5f, 9995.0f, "kΩ", 1000f, 2),
            new NumericResultRangeFormat(9995.0f, 19950.0f, "kΩ", 1000f, 1)
        };

        /// <summary>
        /// Unlike Re3p4pRcontRanges, everything below 999.5 is a single Ω row at Resolution 0.
        /// </summary>
        public static NumericResultRangeFormat[] RHRSRanges =
        {
            new NumericResultRangeFormat(0.0000f, 999.5f, "Ω", 1.0f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩ", 1000f, 2),
            new NumericResultRangeFormat(9995f, 19950f , "kΩ", 1000f, 1)
        };

        /// <summary>
        /// Same first three rows as Re3p4pRcontRanges but with no kΩ rows, so the table ends at
        /// 1999.5 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] Re3pClampsRanges =
        {
            new NumericResultRangeFormat(0.0000f, 19.995f, "Ω", 1.0f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1.0f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ω", 1.0f, 0),
        };

        /// <summary>
        /// Two Ω rows only, ending at 149.95.
        /// </summary>
        public static NumericResultRangeFormat[] DoubleClampsRanges =
        {
            new NumericResultRangeFormat(0.0000f, 19.995f, "Ω", 1.0f, 2),
            new NumericResultRangeFormat(19.995f, 149.95f, "Ω", 1.0f, 1),
        };

        /// <summary>
        /// There is no 2-decimal row here; the first row runs from 0 to 199.95 at Resolution 1.
        /// </summary>
        public static NumericResultRangeFormat[] RoMetersRanges =
        {
            new NumericResultRangeFormat(0.00000f, 199.95f, "Ωm", 1.0f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ωm", 1.0f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kΩm", 1000f, 2),
            new NumericResultRangeFormat(19995f, 99950f, "kΩm", 1000f, 1),
            new NumericResultRangeFormat(99950f, 999500f, "kΩm", 1000f, 0)
        };

        /// <summary>
        /// The feet table steps at 99.95 and 999.5 rather than 199.95 and 1999.5. It adds a sixth
        /// MΩft row, with Multiplicity 1000000, from 999500 to 2995000.
        /// </summary>
        public static NumericResultRangeFormat[] RoFeetRanges =
        {
            new NumericResultRangeFormat(0.00000f, 99.95f, "Ωft", 1.0f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "Ωft", 1.0f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩft", 1000f, 2),
            new NumericResultRangeFormat(9995f, 99950f, "kΩft", 1000f, 1),
            new NumericResultRangeFormat(99950f, 999500f, "kΩft", 1000f, 0),
            new NumericResultRangeFormat(999500f, 2995000f, "MΩft", 1000000f, 2)
        };

        /// <summary>
        /// The bounds are stored in amperes even where the label is mA; 0.09995 is 99.95 times the
        /// 0.001 Multiplicity.
        /// </summary>
        public static NumericResultRangeFormat[] IlRanges =
        {
            new NumericResultRangeFormat(0.000000f, 0.09995f, "mA", 0.001f, 1),
            new NumericResultRangeFormat(0.09995f, 0.9995f, "mA", 0.001f, 0),
            new NumericResultRangeFormat(0.9995f, 2.99f, "A", 1f, 2),
            new NumericResultRangeFormat(2.99f, 3.005f, "A", 1f, 0)
        };

        /// <summary>
        /// The metre and feet distance tables differ only in their upper bound and label: 50.5 m
        /// against 150.5 ft.
        /// </summary>
        public static NumericResultRangeFormat[] ElectrodeDistanceMeters =
        {
            new NumericResultRangeFormat(1f, 50.5f, "m", 1f, 0),
        };

        public static NumericResultRangeFormat[] ElectrodeDistanceFeet =
        {
            new NumericResultRangeFormat(1f, 150.5f, "ft", 1f, 0),
        };

        /// <summary>
        /// Both noise tables are single rows: voltage runs from 0 to 100.5 V at Resolution 0, and
        /// frequency from 0 to 65 Hz at Resolution 2.
        /// </summary>
        public static NumericResultRangeFormat[] NoiseVoltage =
        {
            new NumericResultRangeFormat(0f, 100.5f, "V", 1f, 0),
        };

        public static NumericResultRangeFormat[] NoiseFrequency =
        {
            new NumericResultRangeFormat(0f, 65f, "Hz", 1f, 2)
        };

    }
}
