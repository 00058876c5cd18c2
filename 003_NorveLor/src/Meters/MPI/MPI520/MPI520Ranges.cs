/*
 * Holds the MPI-520 display-range tables: each table is an array of rows, and each row is a
 * half-open span of result values in a base unit, with the display unit, that unit's size in the
 * base unit, and the decimals to show. Within a table the rows run upward, each one starting at
 * the bound where the one before ends, so a value falls in at most one row. NumericResultFormat
 * keeps a value as text together with its unit and multiplicity.
 */
namespace NorveLor.Meters.MPI.MPI520
{
    /// <summary>
    /// One row of a table; its bounds are in the measurement's base unit (A, V, Ω, s, Hz), not in
    /// Unit, so a kΩ row is bounded in Ω.
    /// </summary>
    struct NumericResultRangeFormat
    {
        // Min value of range [inclusive]
        public float MinValue;
        // Max value of range [exclusive]
        public float MaxValue;
        // Engineering unit (Ω, mΩ, Hz, kWh, μF)
        public string Unit;
        // Ratio between unit and base-unit of a given measurement, for example: mΩ multiplicity = 1000 (1000 mΩ in 1 Ω)
        public float Multiplicity;
        // Shown precision of a result
        public int Resolution;
        /// <summary>
        /// Parameters share the field names, so each assignment needs this. to reach the field;
        /// rows are built positionally as (min, max, unit, multiplicity, resolution).
        /// </summary>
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
    /// Pairs a value held as a string with its unit and multiplicity; nothing here converts between
    /// them.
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
    /// The MPI-520 display ranges, named as MPI520Parser reads them. The tables are those of the
    /// sibling MPI-530 (MPI/MPI530/MpiTypes.cs); the frequency table is the MPI-502 one.
    /// </summary>
    class Ranges
    {
        /// <summary>
        /// One row from 0 up to 65.5 Hz, shown in hertz with one decimal.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520Frequency = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 65.5f, "Hz", 1, 1),
        } ;

        /// <summary>
        /// Worked value: 2500 A is at least 1999.5 and below 19995, so the fifth row applies, and
        /// 2500 / 1000 gives 2.50 kA at two decimals. Each upper bound is half a last digit below
        /// the next power of ten at that row's resolution (2.000 − 0.0005 = 1.9995), and the row
        /// above starts there with one decimal fewer. Currents under 0.058 A match no row.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520IkRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.058f, 1.9995f, "A", 1, 3),
        new NumericResultRangeFormat(
        1.9995f, 19.995f, "A", 1, 2),
        new NumericResultRangeFormat(
        19.995f, 199.95f, "A", 1, 1),
        new NumericResultRangeFormat(
        199.95f, 1999.5f, "A", 1, 0),
        new NumericResultRangeFormat(
        1999.5f, 19995f, "kA", 1000, 2),
        new NumericResultRangeFormat(
        19995f, 40050f, "kA", 1000, 1),
        } ;

        /// <summary>
        /// Noise voltage up to 100.5 V, whole volts only.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520NoiseVoltage = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0f, 100.5f, "V", 1, 0),
        } ;

        /// <summary>
        /// RCD current bounds are in amperes while Unit is mA; multiplicity 1/1000 makes 0.02 A
        /// read 0.02 / 0.001 = 20 mA. This row spans 20 to 200.5 mA in whole milliamperes.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RCDIaDC100mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.02f, 0.2005f, "mA", 1f/1000f, 0),
        } ;

        /// <summary>
        /// The 10 mA rows, here and in the pulse and sine tables, keep one decimal: 0.002 A shows
        /// as 2.0 mA.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RCDIaDC10mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.002f, 0.02005f, "mA", 1f/1000f, 1),
        } ;

        /// <summary>
        /// Spans 6 to 1000.5 mA, starting at the same 6 mA as the DC 30 mA row.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RCDIaDC300mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.006f, 1.0005f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDIaDC30mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.006f, 0.06005f, "mA", 1f/1000f, 0),
        } ;

        /// <summary>
        /// Each RCD table has a single row, so a value outside its span matches no row in that
        /// table.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RCDIaPuls100mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.035f, 0.1405f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDIaPuls10mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.0035f, 0.02005f, "mA", 1f/1000f, 1),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDIaPuls300mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.105f, 0.4205f, "mA", 1f/1000f, 0),
        } ;

        /// <summary>
        /// The pulse and sine 30 mA rows keep one decimal, while the DC 30 mA row keeps none.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RCDIaPuls30mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.0105f, 0.04205f, "mA", 1f/1000f, 1),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDIaPuls500mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.175f, 0.7005f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDIaSin1000mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.3f, 1.0005f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDIaSin100mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.03f, 0.1005f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDIaSin10mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.003f, 0.01005f, "mA", 1f/1000f, 1),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDIaSin300mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.09f, 0.3005f, "mA", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDIaSin30mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.009f, 0.03005f, "mA", 1f/1000f, 1),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDIaSin500mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0.15f, 0.5005f, "mA", 1f/1000f, 0),
        } ;

        /// <summary>
        /// Each Re table is one row from 0, and its top falls as the current rises: 50.5 Ω at 1000
        /// mA, 100.5 at 500 mA, 166.5 at 300 mA, 500.5 at 100 mA.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RCDRe1000mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 50.5f, "Ω", 1, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDRe100mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 500.5f, "Ω", 1, 0),
        } ;

        /// <summary>
        /// Bounds stay in Ω while Unit is kΩ: the top bound 5005 Ω is 5005 / 1000 = 5.005 kΩ, and
        /// the 30 mA table's 1665 Ω is 1.665 kΩ.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RCDRe10mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 5005f, "kΩ", 1000, 2),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDRe300mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 166.5f, "Ω", 1, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDRe30mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1665f, "kΩ", 1000, 2),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDRe500mARanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 100.5f, "Ω", 1, 0),
        } ;

        /// <summary>
        /// Ub up to 50.05 V with one decimal.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RCDUbRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 50.05f, "V", 1, 1),
        } ;

        /// <summary>
        /// The ta tables hold times in seconds shown in ms, so 0.3005 s is 300.5 ms. Tops fall
        /// along the suffixes: 300.5, 150.5 and 40.5 ms for the general tables, 500.5, 200.5 and
        /// 150.5 ms for the selective ones.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RCDtaGeneralShort_x05_x1_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.3005f, "ms", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDtaGeneralShort_x2_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.1505f, "ms", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDtaGeneralShort_x5_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.0405f, "ms", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDtaSelective_x05_x1_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.5005f, "ms", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDtaSelective_x2_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.2005f, "ms", 1f/1000f, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RCDtaSelective_x5_Ranges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 0.1505f, "ms", 1f/1000f, 0),
        } ;

        /// <summary>
        /// Worked value: 1500 Ω falls in the second row, and 1500 / 1000 gives 1.50 kΩ; from 9995 Ω
        /// the third row shows one decimal, up to 49950 Ω, which is 49.95 kΩ.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RHRSRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 999.5f, "Ω", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 9995f, "kΩ", 1000, 2),
        new NumericResultRangeFormat(
        9995f, 49950, "kΩ", 1000, 1),
        } ;

        /// <summary>
        /// Stays in Ω and drops a decimal at each decade: 5 Ω shows as 5.00, 50 Ω as 50.0, 250 Ω as
        /// 250.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520RcontRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 19.995f, "Ω", 1, 2),
        new NumericResultRangeFormat(
        19.995f, 199.95f, "Ω", 1, 1),
        new NumericResultRangeFormat(
        199.95f, 400.5f, "Ω", 1, 0),
        } ;

        /// <summary>
        /// The last row switches to kΩ at 999.5 Ω and ends at 1995 Ω, which is 1.995 kΩ.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520Re3pRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 9.995f, "Ω", 1, 2),
        new NumericResultRangeFormat(
        9.995f, 99.95f, "Ω", 1, 1),
        new NumericResultRangeFormat(
        99.95f, 999.5f, "Ω", 1, 0),
        new NumericResultRangeFormat(
        999.5f, 1995f, "kΩ", 1000, 2),
        } ;

        /// <summary>
        /// Riso bounds are in Ω: 5e6 Ω falls in the second row and gives 5e6 / 1e6 = 5.00 MΩ. This
        /// table goes on into GΩ above 999.5 MΩ, up to 10005e6 Ω.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520Riso1000VRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.99995e6f, "kΩ", 1000, 0),
        new NumericResultRangeFormat(
        1.99995e6f, 19.995e6f, "MΩ", 1000000, 2),
        new NumericResultRangeFormat(
        19.995e6f, 199.95e6f, "MΩ", 1000000, 1),
        new NumericResultRangeFormat(
        199.95e6f, 999.5e6f, "MΩ", 1000000, 0),
        new NumericResultRangeFormat(
        999.5e6f, 10005e6f, "GΩ", 1000000000, 2),
        } ;

        /// <summary>
        /// The 100 V, 250 V and 50 V tables end in MΩ, at 500.5, 1000.5 and 250.5 MΩ.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520Riso100VRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.9995e6f, "kΩ", 1000, 0),
        new NumericResultRangeFormat(
        1.9995e6f, 19.995e6f, "MΩ", 1000000, 2),
        new NumericResultRangeFormat(
        19.995e6f, 199.95e6f, "MΩ", 1000000, 1),
        new NumericResultRangeFormat(
        199.95e6f, 500.5e6f, "MΩ", 1000000, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520Riso250VRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.9995e6f, "kΩ", 1000, 0),
        new NumericResultRangeFormat(
        1.9995e6f, 19.995e6f, "MΩ", 1000000, 2),
        new NumericResultRangeFormat(
        19.995e6f, 199.95e6f, "MΩ", 1000000, 1),
        new NumericResultRangeFormat(
        199.95e6f, 1000.5e6f, "MΩ", 1000000, 0),
        } ;

        /// <summary>
        /// Like the 1000 V table it has a GΩ row, ending here at 2005e6 Ω, which is 2.005 GΩ.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520Riso500VRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.9995e6f, "kΩ", 1000, 0),
        new NumericResultRangeFormat(
        1.9995e6f, 19.995e6f, "MΩ", 1000000, 2),
        new NumericResultRangeFormat(
        19.995e6f, 199.95e6f, "MΩ", 1000000, 1),
        new NumericResultRangeFormat(
        199.95e6f, 999.5e6f, "MΩ", 1000000, 0),
        new NumericResultRangeFormat(
        999.5e6f, 2005e6f, "GΩ", 1000000000, 2),
        } ;

        static public NumericResultRangeFormat[] MPI520Riso50VRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1.9995e6f, "kΩ", 1000, 0),
        new NumericResultRangeFormat(
        1.9995e6f, 19.995e6f, "MΩ", 1000000, 2),
        new NumericResultRangeFormat(
        19.995e6f, 199.95e6f, "MΩ", 1000000, 1),
        new NumericResultRangeFormat(
        199.95e6f, 250.5e6f, "MΩ", 1000000, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RisoUisoRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 1200, "V", 1, 0),
        } ;

        static public NumericResultRangeFormat[] MPI520RsXsRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 19.9995f, "Ω", 1, 3),
        } ;

        /// <summary>
        /// 230 V is below 299.95 and shows as 230.0 V; 400 V falls in the second row and shows as
        /// 400 V.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520VoltageRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 299.95f, "V", 1, 1),
        new NumericResultRangeFormat(
        299.95f, 500.5f, "V", 1, 0),
        } ;

        /// <summary>
        /// Three decimals below 19.9995 Ω, two up to 199.995 Ω, one up to 1999.95 Ω, so 0.5 Ω shows
        /// as 0.500 Ω.
        /// </summary>
        static public NumericResultRangeFormat[] MPI520ZsReRanges = new NumericResultRangeFormat[]{new NumericResultRangeFormat(
        0, 19.9995f, "Ω", 1, 3),
        new NumericResultRangeFormat(
        19.9995f, 199.995f, "Ω", 1, 2),
        new NumericResultRangeFormat(
        199.995f, 1999.95f, "Ω", 1, 1),
        } ;
    }
}
