/*
 * Holds the MZC-303E display-range tables as arrays of NumericResultRangeFormat rows. Each row
 * gives a value span, a unit, a scaling factor and a Resolution. Within a table the rows share
 * their boundaries: one row's MaxValue equals the next row's MinValue, so the covered span has no
 * gap. NumericResultFormat pairs a value already turned into text with its unit and factor. All
 * the tables are static fields, so no Ranges instance is needed to read them.
 */
namespace NorveLor.Meters.MZC.MZC303E
{
    struct NumericResultRangeFormat
    {
        /// <summary>
        /// The parameters reuse the field names, so every assignment needs this. to reach the
        /// field. A struct constructor must also set all five fields before it returns.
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


     class Ranges
    {
        public Ranges() {
            
        }
    #region MZC-303E

         public static NumericResultRangeFormat[] MZC30XZsRsXsRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
        };

         public static NumericResultRangeFormat[] MZC30XPhaseAngleRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(-90.0f, 90.05f, "°", 1f, 1),
        };

         public static NumericResultRangeFormat[] MZC30XIkRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(1.15f, 19.995f, "A", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "A", 1f, 1),
            new NumericResultRangeFormat(199.95f, 1999.5f, "A", 1f, 0),
            new NumericResultRangeFormat(1999.5f, 23050f, "kA", 1000.0f, 1),
        };

         public static NumericResultRangeFormat[] MZC30XZsRCDRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 1999.5f, "Ω", 1f, 0),
        };

        public static NumericResultRangeFormat[] MZC30XIkRCDRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.115f, 1.9995f, "A", 1f, 3),
            new NumericResultRangeFormat(1.9995f, 19.995f, "A", 1f, 2),
            new NumericResultRangeFormat(19.995f, 199.95f, "A", 1f, 1),
            new NumericResultRangeFormat(199.95f, 230.5f, "A", 1f, 0),
        };

    #endregion


    }
}
