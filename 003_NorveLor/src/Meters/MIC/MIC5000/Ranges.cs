/*
 * Defines the same band struct and text result class as the MIC30 namespace, but as separate
 * types, plus four tables of bands. Each table is a single unsigned scale, with no split by test
 * voltage.
 */
namespace NorveLor.Meters.MIC.MIC5000
{
    /// <summary>
    /// Separate from the MIC30 struct of the same name. The MIC5005 tables build their rows from
    /// this one through their using directive.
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
        /// One table from 0 Ω to 5.0005 TΩ. The last band uses TΩ with factor 1E12, so 2E12 Ω shows
        /// as 2 TΩ at Resolution 3. Bounds above 2^24 are held only as the nearest float.
        /// </summary>
        public static NumericResultRangeFormat[] MIC5000ResistanceRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999950f, "kΩ", 1000f, 1),
            new NumericResultRangeFormat(999950f, 9999500f, "MΩ", 1000000f, 3),
            new NumericResultRangeFormat(9999500f, 99995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(99995000f, 999950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(999950000f, 9999500000L, "GΩ", 1000000000f, 3),
            new NumericResultRangeFormat(9999500000L, 99995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(99995000000L, 999950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(999950000000L, 5000500000000L, "TΩ", 1000000000000f, 3)
        };
        /// <summary>
        /// Unsigned, from 0 to 2.0005 mA. Within nA and μA, Resolution goes 3, 2, 1 as the value
        /// passes each decade.
        /// </summary>
        public static NumericResultRangeFormat[] MIC5000CurrentRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.9995E-09f, "nA", 1E-09f, 3),
            new NumericResultRangeFormat(9.9995E-09f, 9.9995E-08f, "nA", 1E-09f, 2),
            new NumericResultRangeFormat(9.9995E-08f, 9.9995E-07f, "nA", 1E-09f, 1),
            new NumericResultRangeFormat(9.9995E-07f, 9.9995E-06f, "μA", 1E-06f, 3),
            new NumericResultRangeFormat(9.9995E-06f, 9.9995E-05f, "μA", 1E-06f, 2),
            new NumericResultRangeFormat(9.9995E-05f, 0.00099995f, "μA", 1E-06f, 1),
            new NumericResultRangeFormat(0.00099995f, 0.0020005f, "mA", 1E-3f, 3)
        };
        /// <summary>
        /// Single bands: 0 to 100 at Resolution 2 here, and 0 to 10000 V at Resolution 0 in the
        /// next table.
        /// </summary>
        public static NumericResultRangeFormat[] MIC5000AbsorptionCoefficients = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 100f, "", 1f, 2)
        };
        public static NumericResultRangeFormat[] MIC5000LastVoltage = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 10000f, "V", 1f, 0)
        };
    }
}
