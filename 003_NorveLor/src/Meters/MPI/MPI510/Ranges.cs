/*
 * Holds static display tables, one NumericResultRangeFormat array per measured quantity, each
 * listing bands in rising order. Within an array the upper bound of one row equals the lower bound
 * of the next, so the bands adjoin without gaps. The fourth argument follows the unit text: 1000
 * with k units, 1000000 with MΩ, 1E+09 with GΩ, 0.001 with ms and with LoggerIRanges' mA rows, and
 * 1 otherwise. Within one unit, the fifth argument drops by one as a band's values gain a digit.
 */
namespace NorveLor.Meters.MPI.MPI510
{
    internal class Ranges
    {
        public static NumericResultRangeFormat[] VoltageRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 440.5f, "V", 1f, 0)
        };

        /// <summary>
        /// Bounds such as 19.995 are the half-step at which a value rounded to the row's two
        /// decimals would reach 20.00, so the next row, with one decimal, starts there.
        /// </summary>
        public static NumericResultRangeFormat[] ZsReRanges = new NumericResultRangeFormat[3]
        {
            new NumericResultRangeFormat(0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ω", 1f, 0)
        };

        /// <summary>
        /// Ends at 199.95, just below the Z &lt; 200 test under which the impedance classes compute
        /// R and Xl.
        /// </summary>
        public static NumericResultRangeFormat[] RsXsRanges = new NumericResultRangeFormat[2]
        {
            new NumericResultRangeFormat(0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1)
        };

        /// <summary>
        /// Starts at 0.058 rather than 0 and switches to kA at 1999.5; the first kA row pairs 1000
        /// with two decimals.
        /// </summary>
        public static NumericResultRangeFormat[] IkRanges = new NumericResultRangeFormat[6]
        {
            new NumericResultRangeFormat(0.058f, 1.9995f, "A", 1f, 3),
            new NumericResultRangeFormat(1.9995f, 19.995f, "A", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "A", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "A", 1f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kA", 1000f, 2),
            new NumericResultRangeFormat(19995f, 40050f, "kA", 1000f, 1)
        };

        /// <summary>
        /// Same bands as ZsReRanges up to 199.95, with a lower ceiling of 400.5.
        /// </summary>
        public static NumericResultRangeFormat[] RcontRanges = new NumericResultRangeFormat[3]
        {
            new NumericResultRangeFormat(0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(199.95f, 400.5f, "Ω", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDUbRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 50.05f, "V", 1f, 1)
        };

        /// <summary>
        /// Across the six RCDRe tables, the upper bound times the rated current stays near 50: 5005
        /// × 0.01 = 50.05 and 1665 × 0.03 = 49.95, down to 50.5 × 1 = 50.5. This matches the 50.05
        /// V ceiling of RCDUbRanges. Only the 10 mA and 30 mA tables use kΩ.
        /// </summary>
        public static NumericResultRangeFormat[] RCDRe10mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 5005f, "kΩ", 1000f, 2)
        };

        public static NumericResultRangeFormat[] RCDRe30mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 1665f, "kΩ", 1000f, 2)
        };

        public static NumericResultRangeFormat[] RCDRe100mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 500.5f, "Ω", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDRe300mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 166.5f, "Ω", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDRe500mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 100.5f, "Ω", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDRe1000mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 50.5f, "Ω", 1f, 0)
        };

        /// <summary>
        /// In the sinusoidal tables, the lower bound is 0.3 or 0.33 times the rated current and the
        /// upper bound sits just above the rating; for example, 30 mA runs from 9 to 30.05.
        /// </summary>
        public static NumericResultRangeFormat[] RCDIaSin10mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(3.3f, 10.05f, "mA", 1f, 1)
        };

        public static NumericResultRangeFormat[] RCDIaSin30mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(9f, 30.05f, "mA", 1f, 1)
        };

        public static NumericResultRangeFormat[] RCDIaSin100mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(33f, 100.5f, "mA", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDIaSin300mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(90f, 300.5f, "mA", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDIaSin500mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(150f, 500.5f, "mA", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDIaSin1000mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(330f, 1000.5f, "mA", 1f, 0)
        };

        /// <summary>
        /// The pulse tables run from 0.4 to about 1.4 times the rated current, except 10 mA, which
        /// reaches 20.05, twice the rating.
        /// </summary>
        public static NumericResultRangeFormat[] RCDIaPuls10mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(4f, 20.05f, "mA", 1f, 1)
        };

        public static NumericResultRangeFormat[] RCDIaPuls30mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(12f, 42.05f, "mA", 1f, 1)
        };

        public static NumericResultRangeFormat[] RCDIaPuls100mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(40f, 140.5f, "mA", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDIaPuls300mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(120f, 420.5f, "mA", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDIaPuls500mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(200f, 700.5f, "mA", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDIaPuls1000mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(400f, 1400.5f, "mA", 1f, 0)
        };

        /// <summary>
        /// The DC tables run from 0.4 to about 2 times the rated current; 30 mA shows no decimals
        /// here, where the pulse table shows one.
        /// </summary>
        public static NumericResultRangeFormat[] RCDIaDC10mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(4f, 20.05f, "mA", 1f, 1)
        };

        public static NumericResultRangeFormat[] RCDIaDC30mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(12f, 60.5f, "mA", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDIaDC100mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(40f, 200.5f, "mA", 1f, 0)
        };

        public static NumericResultRangeFormat[] RCDIaDC300mARanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(120f, 600.5f, "mA", 1f, 0)
        };

        /// <summary>
        /// Uses the 0.001 factor with ms, the same pairing LoggerIRanges uses for mA, over a single
        /// band up to 0.5005.
        /// </summary>
        public static NumericResultRangeFormat[] RCDtaRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 0.5005f, "ms", 0.001f, 0)
        };

        /// <summary>
        /// The three Riso tables share their lower bands and differ in the ceiling: 1.0005E+09 at
        /// 250 V, 1.9995E+09 at 500 V, and 3.005E+09 at 1000 V, which adds a GΩ band. The kΩ band
        /// ends at 1999500, which the 1000 factor brings to 1999.5.
        /// </summary>
        public static NumericResultRangeFormat[] Riso250VRanges = new NumericResultRangeFormat[4]
        {
            new NumericResultRangeFormat(0f, 1999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(1999500f, 1.9995E+07f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(1.9995E+07f, 1.9995E+08f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(1.9995E+08f, 1.0005E+09f, "MΩ", 1000000f, 0)
        };

        public static NumericResultRangeFormat[] Riso500VRanges = new NumericResultRangeFormat[4]
        {
            new NumericResultRangeFormat(0f, 1999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(1999500f, 1.9995E+07f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(1.9995E+07f, 1.9995E+08f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(1.9995E+08f, 1.9995E+09f, "MΩ", 1000000f, 0)
        };

        public static NumericResultRangeFormat[] Riso1000VRanges = new NumericResultRangeFormat[5]
        {
            new NumericResultRangeFormat(0f, 1999500f, "kΩ", 1000f, 0),
            new NumericResultRangeFormat(1999500f, 1.9995E+07f, "MΩ", 1000000f, 2),
            new NumericResultRangeFormat(1.9995E+07f, 1.9995E+08f, "MΩ", 1000000f, 1),
            new NumericResultRangeFormat(1.9995E+08f, 1.9995E+09f, "MΩ", 1000000f, 0),
            new NumericResultRangeFormat(1.9995E+09f, 3.005E+09f, "GΩ", 1E+09f, 2)
        };

        /// <summary>
        /// One band up to 1200 V with one decimal.
        /// </summary>
        public static NumericResultRangeFormat[] RisoUisoRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 1200f, "V", 1f, 1)
        };

        public static NumericResultRangeFormat[] LoggerFrequencyRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(45f, 65.5f, "Hz", 1f, 1)
        };

        /// <summary>
        /// The two mA rows end at 0.09995 and 0.9995 and use 0.001, while rows from 0.9995 up
        /// switch to A with 1.
        /// </summary>
        public static NumericResultRangeFormat[] LoggerIRanges = new NumericResultRangeFormat[5]
        {
            new NumericResultRangeFormat(0f, 0.09995f, "mA", 0.001f, 1),
            new NumericResultRangeFormat(0.09995f, 0.9995f, "mA", 0.001f, 0),
            new NumericResultRangeFormat(0.9995f, 9.995f, "A", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "A", 1f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "A", 1f, 0)
        };

        /// <summary>
        /// LoggerPRanges, LoggerSRanges and LoggerQRanges share the same six bounds and decimals
        /// and differ only in unit text. Each switches to its k unit at 999.5 and ends at 445000.
        /// </summary>
        public static NumericResultRangeFormat[] LoggerPRanges = new NumericResultRangeFormat[6]
        {
            new NumericResultRangeFormat(0f, 9.995f, "W", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "W", 1f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "W", 1f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kW", 1000f, 2),
            new NumericResultRangeFormat(9995f, 99950f, "kW", 1000f, 1),
            new NumericResultRangeFormat(99950f, 445000f, "kW", 1000f, 0)
        };

        public static NumericResultRangeFormat[] LoggerSRanges = new NumericResultRangeFormat[6]
        {
            new NumericResultRangeFormat(0f, 9.995f, "VA", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "VA", 1f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "VA", 1f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kVA", 1000f, 2),
            new NumericResultRangeFormat(9995f, 99950f, "kVA", 1000f, 1),
            new NumericResultRangeFormat(99950f, 445000f, "kVA", 1000f, 0)
        };

        public static NumericResultRangeFormat[] LoggerQRanges = new NumericResultRangeFormat[6]
        {
            new NumericResultRangeFormat(0f, 9.995f, "var", 1f, 2),
            new NumericResultRangeFormat(9.995f, 99.95f, "var", 1f, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "var", 1f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kvar", 1000f, 2),
            new NumericResultRangeFormat(9995f, 99950f, "kvar", 1000f, 1),
            new NumericResultRangeFormat(99950f, 445000f, "kvar", 1000f, 0)
        };

        /// <summary>
        /// Power factor is shown with no unit text and two decimals, up to 1.005.
        /// </summary>
        public static NumericResultRangeFormat[] LoggercosfiRanges = new NumericResultRangeFormat[1]
        {
            new NumericResultRangeFormat(0f, 1.005f, "", 1f, 2)
        };
    }
}
