/*
 * Band tables built from the MIC5000 band struct, which the using directive imports, so rows keep
 * the same five fields, with bounds in base units and Multiplicity as the unit's factor.
 * Resistance has one table per named test voltage. Each table covers the whole scale from 0 Ω
 * rather than continuing from a shared base table as the MIC30 ones do. Further tables cover
 * Rcont, current, capacitance, a dimensionless coefficient, voltage, DD and time.
 */
using NorveLor.Meters.MIC.MIC5000;

namespace NorveLor.Meters.MIC.MIC5005
{
    class Ranges
    {
        /// <summary>
        /// Only static tables; the instance the empty constructor makes holds nothing.
        /// </summary>
        public Ranges(){}
        /// <summary>
        /// Unsigned, from 0 to 999.5 Ω, with no negative bands, so a negative reading lies below
        /// every row. Resolution is 2, 1, 0 across the decades, so 150 Ω falls in the second band
        /// at Resolution 1.
        /// </summary>
        public static NumericResultRangeFormat[] RcontRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(199.95f, 999.5f, "Ω", 1f, 0)
        };
        /// <summary>
        /// Every Riso table here shares the same first five bands: kΩ at Resolution 0 up to 999.5
        /// kΩ, MΩ at 2, 1, 0 up to 999.5 MΩ, then GΩ at 2 up to 9.995 GΩ. These bounds have one 9
        /// fewer than the MIC30 ones (999500 against 999950), and each Resolution is one lower.
        /// This table then has a single band at Resolution 0 up to 100.005 GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Riso50VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 100005000000L, "GΩ", 1000000000f, 0)
        };
        /// <summary>
        /// Same as the 50 V table except that the last band ends at 200.005 GΩ; in the 250 V table
        /// it ends at 500.005 GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Riso100VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 200005000000L, "GΩ", 1000000000f, 0)
        };
        public static NumericResultRangeFormat[] Riso250VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 500005000000L, "GΩ", 1000000000f, 0)
        };
        /// <summary>
        /// From 500 V upward, the GΩ range is split at 99.95 and 999.5 GΩ with Resolution 1 then 0,
        /// followed by a TΩ band with factor 1E12 at Resolution 2. Here that band ends at 1.005 TΩ,
        /// so 1E12 Ω divides to 1 TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Riso500VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 99950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(99950000000L, 999500000000L, "GΩ", 1000000000f, 0),
            new NumericResultRangeFormat(999500000000L, 1005000000000L, "TΩ", 1000000000000f, 2)
        };
        /// <summary>
        /// Only the top of the TΩ band changes from table to table: 1.505 TΩ here.
        /// </summary>
        public static NumericResultRangeFormat[] Riso750VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 99950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(99950000000L, 999500000000L, "GΩ", 1000000000f, 0),
            new NumericResultRangeFormat(999500000000L, 1505000000000L, "TΩ", 1000000000000f, 2)
        };
        /// <summary>
        /// The top is 2.005 TΩ here. From 50 V through 4000 V, the top bound comes to about 2 GΩ
        /// per volt of the table's name: 1000 V gives 2000 GΩ, and 50 V gives 100 GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Riso1000VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 99950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(99950000000L, 999500000000L, "GΩ", 1000000000f, 0),
            new NumericResultRangeFormat(999500000000L, 2005000000000L, "TΩ", 1000000000000f, 2)
        };
        /// <summary>
        /// The top is 3.005 TΩ here. The 2000, 2500, 3000, 3500 and 4000 V tables continue in steps
        /// of 1 TΩ up to 8.005 TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Riso1500VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 99950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(99950000000L, 999500000000L, "GΩ", 1000000000f, 0),
            new NumericResultRangeFormat(999500000000L, 3005000000000L, "TΩ", 1000000000000f, 2)
        };
        public static NumericResultRangeFormat[] Riso2000VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 99950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(99950000000L, 999500000000L, "GΩ", 1000000000f, 0),
            new NumericResultRangeFormat(999500000000L, 4005000000000L, "TΩ", 1000000000000f, 2)
        };
        public static NumericResultRangeFormat[] Riso2500VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 99950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(99950000000L, 999500000000L, "GΩ", 1000000000f, 0),
            new NumericResultRangeFormat(999500000000L, 5005000000000L, "TΩ", 1000000000000f, 2)
        };
        public static NumericResultRangeFormat[] Riso3000VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 99950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(99950000000L, 999500000000L, "GΩ", 1000000000f, 0),
            new NumericResultRangeFormat(999500000000L, 6005000000000L, "TΩ", 1000000000000f, 2)
        };
        public static NumericResultRangeFormat[] Riso3500VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 99950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(99950000000L, 999500000000L, "GΩ", 1000000000f, 0),
            new NumericResultRangeFormat(999500000000L, 7005000000000L, "TΩ", 1000000000000f, 2)
        };
        public static NumericResultRangeFormat[] Riso4000VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 99950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(99950000000L, 999500000000L, "GΩ", 1000000000f, 0),
            new NumericResultRangeFormat(999500000000L, 8005000000000L, "TΩ", 1000000000000f, 2)
        };
        /// <summary>
        /// This is the only Riso table with a second TΩ band: Resolution 2 up to 9.995 TΩ, then
        /// Resolution 1 up to 15.05 TΩ, about 3 GΩ per volt instead of the 2 GΩ per volt of the
        /// tables above. Floats of this size are spaced about 2^20 apart, so the stored bounds
        /// differ from the literals by up to half a million ohms.
        /// </summary>
        public static NumericResultRangeFormat[] Riso5000VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(999500f, 9995000f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(9995000f, 99950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(99950000f, 999500000f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(999500000f, 9995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(9995000000L, 99950000000L, "GΩ", 1000000000f, 1),
            new NumericResultRangeFormat(99950000000L, 999500000000L, "GΩ", 1000000000f, 0),
            new NumericResultRangeFormat(999500000000L, 9995000000000L, "TΩ", 1000000000000f, 2),
            new NumericResultRangeFormat(9995000000000L, 15050000000000L, "TΩ", 1000000000000f, 1)
        };
        /// <summary>
        /// Unsigned, from 0 to 9.995 mA, with bounds carrying one 9 fewer than the MIC30 current
        /// table. Resolution is 2, 1, 0 within nA and within μA, so 3E-06 A lands in the fourth
        /// band and shows as 3 μA.
        /// </summary>
        public static NumericResultRangeFormat[] CurrentRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.995E-09f, "nA", 1E-09f, 2),
            new NumericResultRangeFormat(9.995E-09f, 9.995E-08f, "nA", 1E-09f, 1),
            new NumericResultRangeFormat(9.995E-08f, 9.995E-07f, "nA", 1E-09f, 0),
            new NumericResultRangeFormat(9.995E-07f, 9.995E-06f, "μA", 1E-06f, 2),
            new NumericResultRangeFormat(9.995E-06f, 9.995E-05f, "μA", 1E-06f, 1),
            new NumericResultRangeFormat(9.995E-05f, 0.0009995f, "μA", 1E-06f, 0),
            new NumericResultRangeFormat(0.0009995f, 0.009995f, "mA", 1E-3f, 2)
        };
        /// <summary>
        /// The lowest bound is 0.9995 nF. The μF band runs to 49.995E-06, which is 4.9995E-05 F.
        /// </summary>
        public static NumericResultRangeFormat[] CapRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(9.995E-10f, 9.995E-07f, "nF", 1E-09f, 0),
            new NumericResultRangeFormat(9.995E-07f, 49.995E-06f, "μF", 1E-06f, 2)
        };
        /// <summary>
        /// Dimensionless, ending at exactly 1000, where the MIC30 table ends at 1000.5.
        /// </summary>
        public static NumericResultRangeFormat[] AbsorptionCoefRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.9995f, "", 1f, 3),
            new NumericResultRangeFormat(9.9995f, 99.995f, "", 1f, 2),
            new NumericResultRangeFormat(99.995f, 999.95f, "", 1f, 1),
            new NumericResultRangeFormat(999.95f, 1000f, "", 1f, 0)
        };
        /// <summary>
        /// Volts at Resolution 2, 1, 0 below 999.5 V, then kV up to 5500 V; for example, 2500 V
        /// divides by 1000 to 2.5 kV at Resolution 2.
        /// </summary>
        public static NumericResultRangeFormat[] UisoVoltageRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.995f, "V", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "V", 1f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "V", 1f, 0),
            new NumericResultRangeFormat(999.5f, 5500f, "kV", 1000f, 2)
        };
        /// <summary>
        /// A single dimensionless band from 0.001 to 9.999 at Resolution 3, so 0 and anything below
        /// 0.001 lie outside it.
        /// </summary>
        public static NumericResultRangeFormat[] RisoDDRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0.001f, 9.999f, "", 1f, 3)
        };
        /// <summary>
        /// Seconds, from 0 to 5999 s (99 min 59 s), at Resolution 0.
        /// </summary>
        public static NumericResultRangeFormat[] RisoTimeRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 5999f, "s", 1f, 0)
        };
    }
}
