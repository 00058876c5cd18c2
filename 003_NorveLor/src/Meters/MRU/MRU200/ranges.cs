/*
 * Holds fixed display-range tables for this namespace. Each table is an array of rows, and each
 * row bounds a span of a quantity and gives a unit, that unit's factor against the base unit and a
 * digit count. Within every table the rows run from low to high, and each MinValue equals the
 * previous row's MaxValue. The two jagged arrays at the end gather the thirteen tables into a
 * First and a Second set in one fixed order, so the same index picks the same quantity in both
 * sets.
 */
namespace NorveLor.Meters.MRU.MRU200
{
    /// <summary>
    /// One row of a range table. Its bounds are stated in the base unit, so the row 999.5 to 1995
    /// is given in ohms even though it shows kΩ.
    /// </summary>
    struct NumericResultRangeFormat
    {
        public float MinValue;
        public float MaxValue;
        public string Unit;
        /// <summary>
        /// Factor of Unit against the base unit: 1000 for kΩ, 0.001 for mA and 0.000001 for μs. For
        /// example, 1500 Ω corresponds to 1.5 kΩ.
        /// </summary>
        public float Multiplicity;
        /// <summary>
        /// Read as a number of decimals, each upper bound sits at half a step of the last digit
        /// shown (9.995 with 2, 99.95 with 1, 999.5 with 0). The next row therefore starts where
        /// rounding would add a digit.
        /// </summary>
        public int Resolution;
        public NumericResultRangeFormat(float MinValue,float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.Resolution = Resolution;
        }
    }
    /// <summary>
    /// Result already turned into text, paired with the unit and factor of the row it was made for;
    /// unlike the row struct, it is a public reference type.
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
    class Ranges
    {
        /// <summary>
        /// All tables are static, so an instance carries no data of its own.
        /// </summary>
        public Ranges() { }


        /// <summary>
        /// From 0.01 Ω steps up to 19950 Ω; at 999.5 Ω it changes to kΩ with two decimals, and from
        /// 1995 Ω with one decimal.
        /// </summary>
        public static NumericResultRangeFormat[] Re3p4pRcontRangesFirst =  new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "Ω", 1f, 0),
            new NumericResultRangeFormat(999.5f, 1995f, "kΩ", 1000f, 2),
            new NumericResultRangeFormat(1995f, 19950f, "kΩ", 1000f, 1)
        };
        /// <summary>
        /// Shows no decimals in ohms up to 999.5 Ω, then kΩ with two and then one decimal; its
        /// content is the same as RHRSRangesSecond.
        /// </summary>
        public static NumericResultRangeFormat[] RHRSRangesFirst = new NumericResultRangeFormat[]
        {            
            new NumericResultRangeFormat(0f, 999.5f, "Ω", 1f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩ", 1000f, 2),           
            new NumericResultRangeFormat(9995f, 19950f, "kΩ", 1000f, 1)
        };

        /// <summary>
        /// Same rows as Re3p4pRcontRangesFirst, but it ends at 1995 Ω, so the one-decimal kΩ row is
        /// absent.
        /// </summary>
        public static NumericResultRangeFormat[] Re3pClampsRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "Ω", 1f, 0),
            new NumericResultRangeFormat(999.5f, 1995f, "kΩ", 1000f, 2)
        };
        /// <summary>
        /// Narrowest resistance table, ending at 149.5 Ω; its one-decimal row stops at 19.95 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] DoubleClampsRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(9.995f, 19.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(19.95f, 149.5f, "Ω", 1f, 0)
        };


        /// <summary>
        /// Two rows up to 299.5 Ω; ReImpactRangesSecond holds the same values.
        /// </summary>
        public static NumericResultRangeFormat[] ReImpactRangesFirst = new NumericResultRangeFormat[]
        {            
            new NumericResultRangeFormat(0f, 99.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(99.95f, 299.5f, "Ω", 1f, 0)
        };


        /// <summary>
        /// Per-metre units up to 999500; the three kΩm rows step down from two decimals to one to
        /// none as the value grows tenfold.
        /// </summary>
        public static NumericResultRangeFormat[] RoMetersRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 99.95f, "Ωm", 1f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "Ωm", 1f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩm", 1000f, 2),
            new NumericResultRangeFormat(9995f, 99950f, "kΩm", 1000f, 1),
            new NumericResultRangeFormat(99950f, 999500f, "kΩm", 1000f, 0)
        };
        /// <summary>
        /// Same steps as RoMetersRangesFirst, plus one MΩft row with factor 1000000 reaching
        /// 2995000.
        /// </summary>
        public static NumericResultRangeFormat[] RoFeetRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 99.95f, "Ωft", 1f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "Ωft", 1f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩft", 1000f, 2),
            new NumericResultRangeFormat(9995f, 99950f, "kΩft", 1000f, 1),
            new NumericResultRangeFormat(99950f, 999500f, "kΩft", 1000f, 0),
            new NumericResultRangeFormat(999500f, 2995000f, "MΩft", 1000000f, 2)
        };

        /// <summary>
        /// Current in amperes; below 0.9995 A it is shown in mA with factor 0.001. For example,
        /// 0.05 A reads 50.0 mA with one decimal. The 0.9995–4.995 and 4.995–9.995 rows share the
        /// same unit and decimals.
        /// </summary>
        public static NumericResultRangeFormat[] IlRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 0.09995f, "mA", 0.001f, 1),
            new NumericResultRangeFormat(0.09995f, 0.9995f, "mA", 0.001f, 0),
            new NumericResultRangeFormat(0.9995f, 4.995f, "A", 1f, 2),
            new NumericResultRangeFormat(4.995f, 9.995f, "A", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "A",  1f, 1),
            new NumericResultRangeFormat(99.95f, 300.5f, "A",  1f, 0)
        };
        /// <summary>
        /// Single-row tables for distance: 1 to 50.5 m here and 1 to 150.5 ft below, both shown as
        /// whole numbers.
        /// </summary>
        public static NumericResultRangeFormat[] ElectrodeDistanceMetersFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1f, 50.5f, "m",  1.0f, 0)
        };

        public static NumericResultRangeFormat[] ElectrodeDistanceFeetFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1f, 150.5f, "ft", 1f, 0)
        };

        /// <summary>
        /// Whole volts from 0 to 100.5 V.
        /// </summary>
        public static NumericResultRangeFormat[] NoiseVoltageFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 100.5f, "V",  1f, 0)
        };
        /// <summary>
        /// 0 to 450.5 Hz with two decimals.
        /// </summary>
        public static NumericResultRangeFormat[] NoiseFrequencyFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 450.5f, "Hz",  1f, 2)
        };


        /// <summary>
        /// Bounds are in seconds (4 to 15 microseconds), shown as whole μs through factor 0.000001.
        /// </summary>
        public static NumericResultRangeFormat[] ImpactPulseTimeFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0.000004f, 0.000015f, "μs", 0.000001f, 0)
        };


        /// <summary>
        /// Finer counterpart of the first set: three decimals below 3.9995 Ω, with bounds at
        /// 4-based steps, reaching 19995 Ω as kΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Re3p4pRcontRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 3.9995f, "Ω", 1f, 3),
            new NumericResultRangeFormat(3.9995f, 39.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(39.995f, 399.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(399.95f, 3999.5f, "Ω", 1f, 0),
            new NumericResultRangeFormat(3999.5f, 19995f, "kΩ", 1000f, 2),
        };
        /// <summary>
        /// Same rows as RHRSRangesFirst.
        /// </summary>
        public static NumericResultRangeFormat[] RHRSRangesSecond = new NumericResultRangeFormat[]
        {            
            new NumericResultRangeFormat(0f, 999.5f, "Ω", 1f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩ", 1000f, 2),           
            new NumericResultRangeFormat(9995f, 19950f, "kΩ", 1000f, 1)
        };

        /// <summary>
        /// Like Re3p4pRcontRangesSecond, but it stays in Ω up to 1999.5 and has no kΩ row.
        /// </summary>
        public static NumericResultRangeFormat[] Re3pClampsRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 3.9995f, "Ω", 1f, 3),
            new NumericResultRangeFormat(3.9995f, 39.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(39.995f, 399.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(399.95f, 1999.5f, "Ω", 1f, 0)
        };
        /// <summary>
        /// Two rows up to 149.95 Ω, starting with two decimals instead of the first set's three-row
        /// split.
        /// </summary>
        public static NumericResultRangeFormat[] DoubleClampsRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 149.95f, "Ω", 1f, 1)
        };


        /// <summary>
        /// Same values as ReImpactRangesFirst.
        /// </summary>
        public static NumericResultRangeFormat[] ReImpactRangesSecond = new NumericResultRangeFormat[]
        {            
            new NumericResultRangeFormat(0f, 99.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(99.95f, 299.5f, "Ω", 1f, 0)
        };


        /// <summary>
        /// At the low end the bounds are twice those of the first set (199.95, 1999.5, 19995); from
        /// 99950 they match it.
        /// </summary>
        public static NumericResultRangeFormat[] RoMetersRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 199.95f, "Ωm", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ωm", 1f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kΩm", 1000f, 2),
            new NumericResultRangeFormat(19995f, 99950f, "kΩm", 1000f, 1),
            new NumericResultRangeFormat(99950f, 999500f, "kΩm", 1000f, 0)
        };
        /// <summary>
        /// Feet version of RoMetersRangesSecond, plus one MΩft row reaching 3995000.
        /// </summary>
        public static NumericResultRangeFormat[] RoFeetRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 199.95f, "Ωft", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ωft", 1f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kΩft", 1000f, 2),
            new NumericResultRangeFormat(19995f, 99950f, "kΩft", 1000f, 1),
            new NumericResultRangeFormat(99950f, 999500f, "kΩft", 1000f, 0),
            new NumericResultRangeFormat(999500f, 3995000f, "MΩft", 1000000f, 2)
        };

        /// <summary>
        /// Same values as IlRangesFirst.
        /// </summary>
        public static NumericResultRangeFormat[] IlRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 0.09995f, "mA", 0.001f, 1),
            new NumericResultRangeFormat(0.09995f, 0.9995f, "mA", 0.001f, 0),
            new NumericResultRangeFormat(0.9995f, 4.995f, "A", 1f, 2),
            new NumericResultRangeFormat(4.995f, 9.995f, "A", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "A",  1f, 1),
            new NumericResultRangeFormat(99.95f, 300.5f, "A",  1f, 0)
        };
        /// <summary>
        /// This table and the four after it repeat their First counterparts value for value.
        /// </summary>
        public static NumericResultRangeFormat[] ElectrodeDistanceMetersSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1f, 50.5f, "m",  1.0f, 0)
        };

        public static NumericResultRangeFormat[] ElectrodeDistanceFeetSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1f, 150.5f, "ft", 1f, 0)
        };

        public static NumericResultRangeFormat[] NoiseVoltageSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 100.5f, "V",  1f, 0)
        };
        public static NumericResultRangeFormat[] NoiseFrequencySecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 450.5f, "Hz",  1f, 2)
        };


        public static NumericResultRangeFormat[] ImpactPulseTimeSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0.000004f, 0.000015f, "μs", 0.000001f, 0)
        };


        /// <summary>
        /// Positions 0 to 12 fix which quantity each entry stands for. Static initializers run in
        /// textual order, so every table listed here must be declared above this field, or its
        /// entry would be null.
        /// </summary>
        public static NumericResultRangeFormat[][] MRU200First = new NumericResultRangeFormat[][]
        {
            Re3p4pRcontRangesFirst,
            RHRSRangesFirst,
            Re3pClampsRangesFirst,
            DoubleClampsRangesFirst,
            ReImpactRangesFirst,
            RoMetersRangesFirst,
            RoFeetRangesFirst,
            IlRangesFirst,
            ElectrodeDistanceMetersFirst,
            ElectrodeDistanceFeetFirst,
            NoiseVoltageFirst,
            NoiseFrequencyFirst,
            ImpactPulseTimeFirst

        };
        /// <summary>
        /// Same order and length as MRU200First; for example, index 7 is the current table in both.
        /// </summary>
        public static NumericResultRangeFormat[][] MRU200Second = new NumericResultRangeFormat[][]
        {
            Re3p4pRcontRangesSecond,
            RHRSRangesSecond,
            Re3pClampsRangesSecond,
            DoubleClampsRangesSecond,
            ReImpactRangesSecond,
            RoMetersRangesSecond,
            RoFeetRangesSecond,
            IlRangesSecond,
            ElectrodeDistanceMetersSecond,
            ElectrodeDistanceFeetSecond,
            NoiseVoltageSecond,
            NoiseFrequencySecond,
            ImpactPulseTimeSecond
        };

    }
}
