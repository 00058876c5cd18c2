/*
 * Describes how measured numbers are laid out for display. Ranges holds static tables of
 * NumericResultRangeFormat bands per quantity, each band giving a value span in base units, the
 * display unit, the size of that unit and the number of decimals; NumericResultFormat carries a
 * finished result as text with its unit and multiplier. In every table the bands are sorted upward
 * and each MinValue equals the previous MaxValue, so a table covers one continuous span.
 */
namespace NorveLor.Meters.MIC.MIC5010
{
    /// <summary>
    /// One display band: Multiplicity is the size of one Unit in base units (1E6 for MΩ), so a
    /// value between MinValue and MaxValue such as 5.2E6 Ω reads as 5.20 MΩ with Resolution 2.
    /// </summary>
    internal struct NumericResultRangeFormat
    {
        public float MinValue;		//!> Wartość minimum	
        public float MaxValue;		//!> Wartość maksimum	
        public string Unit;			//!> Jednostka	
        public float Multiplicity;	//!> Mnożnik	
        public int Resolution;		//!> Maksymalna rozdzielczość po przecinku, w przypadku wyniku całkowitoliczbowego np. pojemności wynosi 0 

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
    /// Value is kept as text; Multiplicity gives the size of one Unit in base units, the same way
    /// the range tables use it.
    /// </summary>
    public class NumericResultFormat // klasa wyniku liczbowego
    {
        public string Value;		//!> Wartość wyniku
        public string Unit;			//!> Jednostka wyniku
        public float Multiplicity;	//!> Mnożnik wyniku

        public NumericResultFormat(string Value, string Unit, float Multiplicity)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }
    }

    /// <summary>
    /// Holds only static tables, so the empty constructor adds nothing. Band edges sit where
    /// rounding at the band's decimals would gain a digit, and the next band drops one decimal.
    /// </summary>
    internal class Ranges
    {
        public Ranges()
        {

        }

        /// <summary>
        /// Resistance in Ω up to 999.5 Ω. 19.995 Ω ends the first band, where 2 decimals would
        /// round it to 20.00; the next band shows such values with 1 decimal, as 20.0, and 199.95
        /// likewise hands over to whole ohms.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRcontRanges = new NumericResultRangeFormat[] { 
            new NumericResultRangeFormat(0, 19.995f, "Ω", 1, 2),
			new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1, 1),
			new NumericResultRangeFormat(199.95f, 999.5f, "Ω", 1, 0)	
        }; 

        /// <summary>
        /// Resistance shown in kΩ, MΩ and GΩ. The kΩ band ends at 999500 Ω, which at 0 decimals
        /// rounds to 1000 kΩ, and the MΩ band after it shows 1.00. This 50 V table keeps 0 decimals
        /// for everything from 9.995E9 up to its top of 100.005E9 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso50VRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  100.005E9f, "GΩ", 1E9f, 0)	
        }; 

        /// <summary>
        /// Same bands as the 50 V table except the top edge, 200.005E9 Ω; the 250 V table below
        /// differs again only there, at 500.005E9.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso100VRanges = new NumericResultRangeFormat[] { 
            new NumericResultRangeFormat(0, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  200.005E9f, "GΩ", 1E9f, 0)	
        }; 

        public static NumericResultRangeFormat[] MIC50XXRiso250VRanges = new NumericResultRangeFormat[] { 
            new NumericResultRangeFormat(0, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  500.005E9f, "GΩ", 1E9f, 0)	
        }; 

        /// <summary>
        /// From 500 V on, GΩ splits into 1- and 0-decimal bands and a TΩ band with 2 decimals
        /// follows, e.g. 1.0E12 Ω reads 1.00 TΩ. This table and those through 4000 V share every
        /// band and differ only in that top edge, 1005E9 here up to 8005E9 at 4000 V.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso500VRanges = new NumericResultRangeFormat[] { 
            new NumericResultRangeFormat(0, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  1005E9f, "TΩ", 1E12f, 2)	
        }; 

        public static NumericResultRangeFormat[] MIC50XXRiso750VRanges = new NumericResultRangeFormat[] { 
            new NumericResultRangeFormat(0, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  1505E9f, "TΩ", 1E12f, 2)	
        }; 

        public static NumericResultRangeFormat[] MIC50XXRiso1000VRanges = new NumericResultRangeFormat[] { 
            new NumericResultRangeFormat(0, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  2005E9f, "TΩ", 1E12f, 2)	
        }; 

        public static NumericResultRangeFormat[] MIC50XXRiso1500VRanges = new NumericResultRangeFormat[] { 
            new NumericResultRangeFormat(0, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  3005E9f, "TΩ", 1E12f, 2)	
        }; 

        public static NumericResultRangeFormat[] MIC50XXRiso2000VRanges = new NumericResultRangeFormat[] { 
            new NumericResultRangeFormat(0, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  4005E9f, "TΩ", 1E12f, 2)	
        }; 

        public static NumericResultRangeFormat[] MIC50XXRiso2500VRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  5005E9f, "TΩ", 1E12f, 2)	
        }; 

        public static NumericResultRangeFormat[] MIC50XXRiso3000VRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  6005E9f, "TΩ", 1E12f, 2)	
        }; 

        public static NumericResultRangeFormat[] MIC50XXRiso3500VRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  7005E9f, "TΩ", 1E12f, 2)	
        }; 

        public static NumericResultRangeFormat[] MIC50XXRiso4000VRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  8005E9f, "TΩ", 1E12f, 2)	
        }; 

        /// <summary>
        /// Adds a second TΩ band with 1 decimal from 9.995E12 to 15.05E12 Ω, the point where 2
        /// decimals would round 9.995 TΩ to 10.00.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso5000VRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  9.995E12f, "TΩ", 1E12f, 2),
			new NumericResultRangeFormat(9.995E12f,  15.05E12f, "TΩ", 1E12f, 1)	
        }; 

        /// <summary>
        /// Same bands as the 5000 V table, with the top raised to 40.05E12 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] MIC15k1Riso10000VRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 999500.0f, "kΩ", 1000, 0),
			new NumericResultRangeFormat(999500.0f,  9.995E6f, "MΩ", 1E6f, 2),
			new NumericResultRangeFormat(9.995E6f,  99.95E6f, "MΩ", 1E6f, 1),
			new NumericResultRangeFormat(99.95E6f,  999.5E6f, "MΩ", 1E6f, 0),
			new NumericResultRangeFormat(999.5E6f,  9.995E9f, "GΩ", 1E9f, 2),
			new NumericResultRangeFormat(9.995E9f,  99.95E9f, "GΩ", 1E9f, 1),
			new NumericResultRangeFormat(99.95E9f,  999.5E9f, "GΩ", 1E9f, 0),
			new NumericResultRangeFormat(999.5E9f,  9.995E12f, "TΩ", 1E12f, 2),
			new NumericResultRangeFormat(9.995E12f,  40.05E12f, "TΩ", 1E12f, 1)	
        }; 

        /// <summary>
        /// Current in A: nA and μA each step through 2, 1 and 0 decimals, and a single mA band with
        /// 2 decimals ends the table at 9.995E-3 A; e.g. 2.5E-6 A reads 2.50 μA.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXCurrentRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 9.995E-9f, "nA", 1E-9f, 2),
			new NumericResultRangeFormat(9.995E-9f,  99.95E-9f, "nA", 1E-9f, 1),
			new NumericResultRangeFormat(99.95E-9f,  999.5E-9f, "nA", 1E-9f, 0),
			new NumericResultRangeFormat(999.5E-9f,  9.995E-6f, "μA", 1E-6f, 2),
			new NumericResultRangeFormat(9.995E-6f,  99.95E-6f, "μA", 1E-6f, 1),
			new NumericResultRangeFormat(99.95E-6f,  999.5E-6f, "μA", 1E-6f, 0),
			new NumericResultRangeFormat(999.5E-6f,  9.995E-3f, "mA", 1E-3f, 2)	
        }; 

        /// <summary>
        /// Capacitance in F; the table starts at 0.9995E-9, not 0, so smaller values lie in no
        /// band. nF is shown whole, μF with 2 decimals up to 49.995E-6 F, e.g. 4.7E-6 F as 4.70 μF.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXCapRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0.9995E-9f,  999.5E-9f, "nF", 1E-9f, 0),
			new NumericResultRangeFormat(999.5E-9f,  49.995E-6f, "μF", 1E-6f, 2)	
        }; 

        /// <summary>
        /// A unitless coefficient shown with 3 down to 0 decimals; the last band covers only 999.95
        /// to 1000, shown whole.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXAbsorptionCoefRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 9.9995f, "", 1f, 3),
			new NumericResultRangeFormat(9.9995f, 99.995f, "", 1f, 2),
			new NumericResultRangeFormat(99.995f, 999.95f, "", 1f, 1),
			new NumericResultRangeFormat(999.95f, 1000f, "", 1f, 0)	
        }; 

        /// <summary>
        /// Below 999.5 V values are shown in V with 2, 1 or 0 decimals, above it in kV with 2
        /// decimals up to 5500 V, e.g. 2500 V as 2.50 kV.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXUisoVoltageRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 9.995f, "V", 1f, 2),
			new NumericResultRangeFormat(9.995f, 99.95f, "V", 1f, 1),
			new NumericResultRangeFormat(99.95f, 999.5f, "V", 1f, 0),
			new NumericResultRangeFormat(999.5f, 5500f, "kV", 1000f, 2)	
        }; 

        /// <summary>
        /// A single unitless band from 0.001 to 9.999 with 3 decimals; values outside it match no
        /// band.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRisoDDRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0.001f, 9.999f, "", 1f, 3)	
        }; 

        /// <summary>
        /// Whole seconds from 0 to 5999.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRisoTimeRanges = new NumericResultRangeFormat[] { 
			new NumericResultRangeFormat(0f, 5999f, "s", 1f, 0)	
        }; 
    }
}
