/*
 * Sets out the MZC-310S display ranges as static arrays of NumericResultRangeFormat rows. They
 * cover voltage, frequency, and impedance and fault current in two-pole and four-pole forms. The
 * rows in each array are contiguous, with each MaxValue repeating the next MinValue. The bounds
 * stay in the base unit, while Unit and Multiplicity name the displayed scale. These types are
 * separate from the same-named ones in the other meter namespaces.
 */
namespace NorveLor.Meters.MZC.MZC310S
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

        public static NumericResultRangeFormat[] MZC310SVoltageRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0f, 880.5f, "V", 1, 0)
        };

        /// <summary>
        /// Starts at 45 Hz rather than 0, with a single row up to 65.05 Hz.
        /// </summary>
        public static NumericResultRangeFormat[] MZC310SFrequencyRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(45f, 65.05f, "Hz", 1f, 1),
        };


        public static NumericResultRangeFormat[] MZC310SZsRsXs2PRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.000f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
        };

        /// <summary>
        /// Starts at 1.15 A, so the first row, with Resolution 3, spans only 1.15 to 1.9995.
        /// </summary>
        public static NumericResultRangeFormat[] MZC310SIk2PRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(1.15f, 1.9995f, "A", 1f, 3),
            new NumericResultRangeFormat(1.9995f, 19.995f, "A", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "A", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "A", 1f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kA", 1000.0f, 2),
            new NumericResultRangeFormat(19995f, 40050f, "kA", 1000.0f, 1),
        };

        /// <summary>
        /// The bounds are in ohms while the rows show mΩ with Multiplicity 0.001, so the split at
        /// 0.19995 Ω is 199.95 mΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MZC310SZsRsXs4PRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.000f, 0.19995f, "mΩ", 0.001f, 1),
            new NumericResultRangeFormat(0.19995f, 1.9995f, "mΩ", 0.001f, 0),
        };

        /// <summary>
        /// Starts at 115 A and reaches 230500 A. Resolution restarts at 2 when the unit turns to kA
        /// at 1999.5.
        /// </summary>
        public static NumericResultRangeFormat[] MZC310SIk4PUlnRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(115.0f, 199.95f, "A", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "A", 1f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kA", 1000.0f, 2),
            new NumericResultRangeFormat(19995f, 199950f, "kA", 1000.0f, 1),
            new NumericResultRangeFormat(199950f, 230500f, "kA", 1000.0f, 0),
        };

        /// <summary>
        /// Matches MZC310SIk4PUlnRanges row for row except for the last MaxValue, which is 400500
        /// instead of 230500.
        /// </summary>
        public static NumericResultRangeFormat[] MZC310SIk4PUllRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(115.0f, 199.95f, "A", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "A", 1f, 0),
            new NumericResultRangeFormat(1999.5f, 19995f, "kA", 1000.0f, 2),
            new NumericResultRangeFormat(19995f, 199950f, "kA", 1000.0f, 1),
            new NumericResultRangeFormat(199950f, 400500f, "kA", 1000.0f, 0),
        };
    }
}
