/*
 * Defines the MZC-304 display ranges as static arrays of NumericResultRangeFormat rows. There is
 * one array per quantity: voltage, frequency, loop impedance, fault current, continuity, and RCD
 * earth resistance for each test current. Rows rise in value, and each row's MaxValue equals the
 * next row's MinValue. MinValue and MaxValue are in the base unit, while Multiplicity is the
 * factor of the displayed unit, 1000 for kA and kΩ. These types are redeclared in each meter
 * namespace, so MZC304 rows are a separate type from the other meters' rows.
 */
namespace NorveLor.Meters.MZC.MZC304
{
    struct NumericResultRangeFormat
    {
        /// <summary>
        /// The parameter names match the fields, so this. is what makes each assignment reach the
        /// struct rather than the parameter.
        /// </summary>
        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.Resolution = Resolution;
        }

        public float MinValue;
        public float MaxValue;
        public string Unit;
        public float Multiplicity;
        public int Resolution;
    }

    public class NumericResultFormat
    {
        public NumericResultFormat(string Value, string Unit, float Multiplicity)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }

        public string Value;
        public string Unit;
        public float Multiplicity;
    }

    //   ranges, where first range is fetched, if measured value does not match that range the program passes measured value to next range in list
    class Ranges
    {
        public Ranges() {
            
        }
        #region MZC-304
        public static NumericResultRangeFormat[] VoltageRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 299.95f, "V", 1f, 1),
            new NumericResultRangeFormat(299.95f, 500.5f, "V", 1f, 0),
        };

        public static NumericResultRangeFormat[] Frequency = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 65.5f, "Hz", 1f, 1),
        };

        public static NumericResultRangeFormat[] ZsReRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ω", 1f, 0),
        };

        /// <summary>
        /// Covers negative values as well. The two negative rows mirror the positive ones, with
        /// Resolution 1 beyond ±19.995 and 2 inside it, and the second and third rows share 0.0.
        /// </summary>
        public static NumericResultRangeFormat[] RsXsRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(-199.95f, -19.995f, "Ω", 1f, 1),
            new NumericResultRangeFormat(-19.995f, 0.0f, "Ω", 1f, 2),
            new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
        };

        /// <summary>
        /// Six rows from 0.058 to 40050 A. Resolution falls from 3 to 0 as the A rows grow, then
        /// restarts at 2 when the unit switches to kA at 1999.5.
        /// </summary>
        public static NumericResultRangeFormat[] IkRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.058f, 1.9995f, "A", 1f, 3),
            new NumericResultRangeFormat(1.9995f, 19.995f, "A", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "A", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "A", 1f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kA", 1000.0f, 2),
            new NumericResultRangeFormat(19995f, 40050f, "kA", 1000.0f, 1),
        };


        public static NumericResultRangeFormat[] RcontRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(199.95f, 400.50f, "Ω", 1f, 0),
        };

        public static NumericResultRangeFormat[] RCDUbRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 99.95f, "V", 1f, 1),
        };


        /// <summary>
        /// MaxValue 5005 is in ohms like the other bounds, while Unit kΩ and Multiplicity 1000 name
        /// the displayed scale.
        /// </summary>
        public static NumericResultRangeFormat[] RCDRe10mARanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 5005.0f, "kΩ", 1000.0f, 2),
        };

        public static NumericResultRangeFormat[] RCDRe30mARanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 1665.0f, "kΩ", 1000.0f, 2),
        };

        /// <summary>
        /// From 100 mA on, the earth resistance tables stay in Ω with Multiplicity 1, and their
        /// upper bounds shrink as the current in the name grows: 500.5, 166.5, 100.5.
        /// </summary>
        public static NumericResultRangeFormat[] RCDRe100mARanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 500.50f, "Ω", 1f, 0),
        };

        public static NumericResultRangeFormat[] RCDRe300mARanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 166.5f, "Ω", 1f, 0),
        };

        public static NumericResultRangeFormat[] RCDRe500mARanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 100.50f, "Ω", 1f, 0),
        };
        #endregion
    }
}
