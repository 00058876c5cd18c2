/*
 * Holds lookup tables that split a measured quantity into value bands, each band giving a display
 * unit, that unit's scale factor and an integer Resolution. NumericResultRangeFormat is one band,
 * and Ranges exposes the tables as public static arrays, so no instance is needed and every reader
 * shares the same arrays. The resistance tables come in two layers: RisoBaseRanges runs up to
 * 99995000 Ω, and every voltage-named table begins exactly there, so the base table followed by
 * one voltage table gives an unbroken scale.
 */
namespace NorveLor.Meters.MIC.MIC30
{
    /// <summary>
    /// One band: values between MinValue and MaxValue are shown in Unit. As a struct, a copy read
    /// out of an array is independent, so changing the copy leaves the table row as it was, while
    /// assigning through the array index changes it for every reader.
    /// </summary>
    struct NumericResultRangeFormat
    {
        /// <summary>
        /// Bounds are in the base unit, not in Unit; for example, 999950 in RisoBaseRanges is
        /// 999.95 kΩ.
        /// </summary>
        public float MinValue;
        public float MaxValue;
        public string Unit;
        /// <summary>
        /// In every row shown, this is the SI factor of Unit, so dividing by it gives the value in
        /// Unit: 9999500 / 1000000 = 9.9995 MΩ.
        /// </summary>
        public float Multiplicity;
        /// <summary>
        /// Within one unit, Resolution drops by one each time the magnitude passes a decade and
        /// goes back up when the unit changes. In RisoBaseRanges, for example, it is 1 for kΩ, then
        /// 3 and 2 for the two MΩ bands.
        /// </summary>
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
    /// Holds a value already as text together with a unit and a scale factor. Unlike the band
    /// struct, it is a public class, so it is passed by reference and is visible outside the
    /// assembly.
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
    /// <summary>
    /// The public, writable static arrays mean that replacing a field or an element affects every
    /// later reader.
    /// </summary>
    class Ranges
    {
        public Ranges() { }
        public static NumericResultRangeFormat[] RisoBaseRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999950f, "kΩ", 1000f, 1),
            new NumericResultRangeFormat(999950f, 9999500f, "MΩ", 1000000f, 3),
            new NumericResultRangeFormat(9999500f, 99995000f, "MΩ", 1000000f, 2)
        };
        /// <summary>
        /// Single-band tops: 250050000 Ω here is 250.05 MΩ, and the next two tables end at 350.05
        /// and 500.05 MΩ, all at Resolution 1.
        /// </summary>
        public static NumericResultRangeFormat[] Riso50VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 250050000f, "MΩ", 1000000f, 1)
        };
        public static NumericResultRangeFormat[] Riso50V_70VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 350050000f, "MΩ", 1000000f, 1)
        };
        public static NumericResultRangeFormat[] Riso70V_150VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 500050000f, "MΩ", 1000000f, 1)
        };
        /// <summary>
        /// Past 999950000 Ω (999.95 MΩ) the scale switches to GΩ at Resolution 3. The top rises
        /// with the named voltage: 1.0005 GΩ here, then 2.0005 and 5.0005 GΩ in the next two
        /// tables.
        /// </summary>
        public static NumericResultRangeFormat[] Riso150V_200VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 999950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(999950000f, 1000500000f, "GΩ", 1000000000f, 3)
        };
        public static NumericResultRangeFormat[] Riso200V_300VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 999950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(999950000f, 2000500000f, "GΩ", 1000000000f, 3)
        };
        public static NumericResultRangeFormat[] Riso300V_350VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 999950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(999950000f, 5000500000f, "GΩ", 1000000000f, 3)
        };
        /// <summary>
        /// The long literals convert implicitly to float. Above 2^24 a float cannot hold every
        /// integer, so 9999500000 is stored as the nearest float, which near 1E10 means within 512
        /// Ω. This table adds a third GΩ band at Resolution 2, from 9.9995 to 10.005 GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Riso350V_450VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 999950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(999950000f, 9999500000L, "GΩ", 1000000000f, 3),
            new NumericResultRangeFormat(9999500000L, 10005000000L, "GΩ", 1000000000f, 2)
        };
        /// <summary>
        /// These bands are the same as in the 350–450 table, and only the top differs: 20.005 GΩ
        /// here, then 40.005, 50.005 and 75.005 GΩ in the three tables that follow.
        /// </summary>
        public static NumericResultRangeFormat[] Riso450V_600VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 999950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(999950000f, 9999500000L, "GΩ", 1000000000f, 3),
            new NumericResultRangeFormat(9999500000L, 20005000000L, "GΩ", 1000000000f, 2)
        };
        public static NumericResultRangeFormat[] Riso600V_700VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 999950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(999950000f, 9999500000L, "GΩ", 1000000000f, 3),
            new NumericResultRangeFormat(9999500000L, 40005000000L, "GΩ", 1000000000f, 2)
        };
        public static NumericResultRangeFormat[] Riso700V_800VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 999950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(999950000f, 9999500000L, "GΩ", 1000000000f, 3),
            new NumericResultRangeFormat(9999500000L, 50005000000L, "GΩ", 1000000000f, 2)
        };
        public static NumericResultRangeFormat[] Riso800V_900VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 999950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(999950000f, 9999500000L, "GΩ", 1000000000f, 3),
            new NumericResultRangeFormat(9999500000L, 75005000000L, "GΩ", 1000000000f, 2)
        };
        /// <summary>
        /// This is the only table here with a fourth GΩ band: Resolution 1 from 99.995 to 100.005
        /// GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Riso900V_1000VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(99995000f, 999950000f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(999950000f, 9999500000L, "GΩ", 1000000000f, 3),
            new NumericResultRangeFormat(9999500000L, 99995000000L, "GΩ", 1000000000f, 2),
            new NumericResultRangeFormat(99995000000L, 100005000000L, "GΩ", 1000000000f, 1)
        };
        /// <summary>
        /// Signed scale from -1999.5 to 1999.5 Ω. On the positive side, Resolution falls 2, 1, 0 as
        /// the value passes 19.995 and 199.95 Ω, so 150 Ω is shown in Ω at Resolution 1.
        /// </summary>
        public static NumericResultRangeFormat[] RcontRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(-1999.5f, - 199.95f, "Ω", 1f, 0),
            new NumericResultRangeFormat(-199.95f, 0f, "Ω", 1f, 1),
            new NumericResultRangeFormat(0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ω", 1f, 0)
        };
        /// <summary>
        /// Signed current in amperes, up to about ±10 mA. The positive half runs nA, μA, mA with
        /// Resolution 2, 1, 0 inside each unit. For example, 5E-07 A lies between 9.9995E-08 and
        /// 9.9995E-07, so it divides by 1E-09 to 500 nA.
        /// </summary>
        public static NumericResultRangeFormat[] CurrentRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(-0.00999995f, - 0.00099995f, "mA", 1E-3f, 2),
            new NumericResultRangeFormat(-0.00099995f, - 9.9995E-05f, "μA", 1E-06f, 0),
            new NumericResultRangeFormat(-9.9995E-05f, - 9.9995E-06f, "μA", 1E-06f, 1),
            new NumericResultRangeFormat(-9.9995E-06f, - 9.9995E-07f, "μA", 1E-06f, 2),
            new NumericResultRangeFormat(-9.9995E-07f, - 9.9995E-08f, "nA", 1E-09f, 0),
            new NumericResultRangeFormat(-9.9995E-08f, - 9.9995E-09f, "nA", 1E-09f, 1),
            new NumericResultRangeFormat(0f, 9.9995E-09f, "nA", 1E-09f, 2),
            new NumericResultRangeFormat(9.9995E-09f, 9.9995E-08f, "nA", 1E-09f, 1),
            new NumericResultRangeFormat(9.9995E-08f, 9.9995E-07f, "nA", 1E-09f, 0),
            new NumericResultRangeFormat(9.9995E-07f, 9.9995E-06f, "μA", 1E-06f, 2),
            new NumericResultRangeFormat(9.9995E-06f, 9.9995E-05f, "μA", 1E-06f, 1),
            new NumericResultRangeFormat(9.9995E-05f, 0.00099995f, "μA", 1E-06f, 0),
            new NumericResultRangeFormat(0.00099995f, 0.00999995f, "mA", 1E-3f, 2)
        };
        /// <summary>
        /// Starts at 9.995E-10 F (0.9995 nF), so smaller capacitances lie below every band. The μF
        /// band at Resolution 2 ends at 9.995 μF.
        /// </summary>
        public static NumericResultRangeFormat[] CapRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(9.995E-10f, 9.995E-07f, "nF", 1E-09f, 0),
            new NumericResultRangeFormat(9.995E-07f, 9.995E-06f, "μF", 1E-06f, 2)
        };
        public static NumericResultRangeFormat[] AbsorptionCoefRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 9.9995f, "", 1f, 3),
            new NumericResultRangeFormat(9.9995f, 99.995f, "", 1f, 2),
            new NumericResultRangeFormat(99.995f, 999.95f, "", 1f, 1),
            new NumericResultRangeFormat(999.95f, 1000.5f, "", 1f, 0)
        };
        /// <summary>
        /// Volts at Resolution 0 up to 999.5 V, then kV with factor 1000, so 1500 V becomes 1.5 kV
        /// at Resolution 2.
        /// </summary>
        public static NumericResultRangeFormat[] UisoVoltageRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 999.5f, "V", 1f, 0),
            new NumericResultRangeFormat(999.5f, 1999.5f, "kV", 1000f, 2)
        };
        public static NumericResultRangeFormat[] UnVoltageRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 1000.5f, "V", 1f, 0)
        };
    }
}
