/*
 * Lists the MZC-306 display ranges, including tables prefixed MPI505, as static arrays of
 * NumericResultRangeFormat rows. They cover voltage, loop impedance, its resistive and reactive
 * parts, fault current and continuity. The rows in each array are contiguous, with each MaxValue
 * repeating the next row's MinValue, and the bounds stay in the base unit. These types belong to
 * the MZC306 namespace and are distinct from the same-named types of the other meters.
 */
namespace NorveLor.Meters.MZC.MZC306
{
    struct NumericResultRangeFormat
    {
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

        /// <summary>
        /// One row up to 750.5 V with Resolution 0. The integer 1 converts to the float
        /// Multiplicity.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505VoltageRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0f, 750.5f, "V", 1, 0)
        };

        /// <summary>
        /// Splits the same 0–750.5 V span at 249.95, with Resolution 1 below the split and 0 above
        /// it.
        /// </summary>
        public static NumericResultRangeFormat[] MZC306VOLTAGE = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0f, 249.95f, "V", 1f, 1),
            new NumericResultRangeFormat(249.95f, 750.5f, "V", 1f, 0)
        };

        public static NumericResultRangeFormat[] MPI505ZsRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.000f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "Ω", 1f, 0),
        };

        /// <summary>
        /// Unlike the MZC-304 RsXs table, this one starts at 0 and has no rows for negative values.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505RsXsRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
        };

        /// <summary>
        /// Holds the same six rows as IkRanges in the MZC304 namespace, switching from A to kA at
        /// 1999.5.
        /// </summary>
        public static NumericResultRangeFormat[] MPI505IkRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.058f, 1.9995f, "A", 1f, 3),
            new NumericResultRangeFormat(1.9995f, 19.995f, "A", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "A", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "A", 1f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kA", 1000.0f, 2),
            new NumericResultRangeFormat(19995f, 40050f, "kA", 1000.0f, 1),
        };


        public static NumericResultRangeFormat[] MPI505RcontRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.000f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
            new NumericResultRangeFormat(199.95f, 400.50f, "Ω", 1f, 0),
        };
    }
}
