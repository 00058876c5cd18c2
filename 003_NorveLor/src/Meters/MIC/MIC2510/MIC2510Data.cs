/*
 * Shows how a MIC2510 status word splits into measurement flags, and declares the band tables used
 * for MIC2510 and MIC2501 results. BASICflags decodes one 16-bit word in its constructor. The
 * Ranges tables are static arrays in ascending order, each band starting where the previous one
 * ends, with a unit, the size of that unit and a Resolution count. For the Riso tables, the main
 * difference is the upper limit reached at each voltage.
 */
using System;

namespace NorveLor.Meters.MIC.MIC2510
{
    enum FAC
    {
        NEGATIVE = 0,
        POSITIVE = 1,
    }

    /// <summary>
    /// BASICflags only ever sets C or F; it never produces N.
    /// </summary>
    enum Result_Temp_Scale
    {
        C,
        F,
        N,
    }

    class BASICflags
    {
        public bool Empty;
        public FAC Fac;
        public Result_Temp_Scale TempScale;
        public bool AutoIso;
        public bool TemperatureMeasured;
        public bool RcontMeasured;
        public bool RisoMeasured;
        public int CharateristicPointsCount;
        public RisoWiresMIC2510 Wires;
        public bool RampTestMeasured;

        /// <summary>
        /// Reads the word from bytes 0 and 1 in the machine's byte order. With null data every
        /// field keeps its default: not empty, FAC.NEGATIVE, C, no measurements and a wires value
        /// of 0.
        /// </summary>
        public BASICflags(byte[] data, int Time)
        {
            if (data != null)
            {
                short valueByte0 = BitConverter.ToInt16(data, 0);

                // Empty is set when either bit 14 or bit 15 is set. The short is sign-extended to
                // int, so a word with bit 15 set, which is negative, still gives a nonzero result
                // against 0xC000.
                Empty = (valueByte0 & (3 << 14)) > 0;

                Fac = (valueByte0 & (1 << 11)) > 0 ? FAC.POSITIVE : FAC.NEGATIVE;

                TempScale = (valueByte0 & (1 << 10)) > 0 ? Result_Temp_Scale.F : Result_Temp_Scale.C;

                AutoIso = (valueByte0 & (1 << 9)) > 0;
                TemperatureMeasured = (valueByte0 & (1 << 8)) > 0;
                RcontMeasured = (valueByte0 & (1 << 7)) > 0;
                RisoMeasured = (valueByte0 & (1 << 6)) > 0;
                // The low six bits (0x3F) mean a characteristic point count when AutoIso is clear
                // and a wires value when it is set, and the other field is zeroed. For example,
                // word 0x0245 sets bits 9 and 6 and leaves 5 in the low bits, giving AutoIso and
                // RisoMeasured true, Wires 5 and a point count of 0.
                CharateristicPointsCount = AutoIso ? 0 : valueByte0 & 0x3F;
                Wires = (RisoWiresMIC2510)(AutoIso ? valueByte0 & 0x3F : 0);
                RampTestMeasured = (valueByte0 & (1 << 8)) > 0;
            }
        }
    }

    /// <summary>
    /// Has the same shape as the MIC2500 band struct, but is declared separately in this namespace.
    /// </summary>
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

    class Ranges
    {
        public Ranges() { }

        /// <summary>
        /// All the Riso tables share the same first five bands, from 0 Ω to 9.9995 GΩ. They differ
        /// in where their GΩ bands end: here at 100 GΩ, and in the MIC2501 100 V table at 50 GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510Riso100VRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f,999950.0f,"kΩ",1000.0f,1),
            new NumericResultRangeFormat(999950.0f,9999500.0f,"MΩ",1000000.0f,3),
            new NumericResultRangeFormat(9999500.0f,99995000.0f, "MΩ",1000000.0f,2),
            new NumericResultRangeFormat(99995000.0f,999950000.0f, "MΩ",1000000.0f,1),
            new NumericResultRangeFormat(999950000.0f,9999500000.0f, "GΩ",1000000000.0f,3),
            new NumericResultRangeFormat(9999500000.0f,100000000000.0f,"GΩ",1000000000.0f,2)
        };

        public static NumericResultRangeFormat[] MIC2501Riso100VRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f,999950.0f,"kΩ",1000.0f,1),
            new NumericResultRangeFormat(999950.0f,9999500.0f,"MΩ",1000000.0f,3),
            new NumericResultRangeFormat(9999500.0f,99995000.0f, "MΩ",1000000.0f,2),
            new NumericResultRangeFormat(99995000.0f,999950000.0f, "MΩ",1000000.0f,1),
            new NumericResultRangeFormat(999950000.0f,9999500000.0f, "GΩ",1000000000.0f,3),
            new NumericResultRangeFormat(9999500000.0f,50000000000.0f,"GΩ",1000000000.0f,2)
        };

        /// <summary>
        /// Adds a GΩ band with Resolution 1 from 99.995 GΩ up to 250 GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510Riso250VRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f,999950.0f,"kΩ",1000.0f,1),
            new NumericResultRangeFormat(999950.0f,9999500.0f,"MΩ",1000000.0f,3),
            new NumericResultRangeFormat(9999500.0f,99995000.0f, "MΩ",1000000.0f,2),
            new NumericResultRangeFormat(99995000.0f,999950000.0f, "MΩ",1000000.0f,1),
            new NumericResultRangeFormat(999950000.0f,9999500000.0f, "GΩ",1000000000.0f,3),
            new NumericResultRangeFormat(9999500000.0f,99995000000.0f,"GΩ",1000000000.0f,2),
            new NumericResultRangeFormat(99995000000.0f,250000000000.0f,"GΩ",1000000000.0f,1)
        };

        public static NumericResultRangeFormat[] MIC2501Riso200V400VRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f,999950.0f,"kΩ",1000.0f,1),
            new NumericResultRangeFormat(999950.0f,9999500.0f,"MΩ",1000000.0f,3),
            new NumericResultRangeFormat(9999500.0f,99995000.0f, "MΩ",1000000.0f,2),
            new NumericResultRangeFormat(99995000.0f,999950000.0f, "MΩ",1000000.0f,1),
            new NumericResultRangeFormat(999950000.0f,9999500000.0f, "GΩ",1000000000.0f,3),
            new NumericResultRangeFormat(9999500000.0f,100000000000.0f,"GΩ",1000000000.0f,2)
        };

        /// <summary>
        /// Same bands as the 250 V table, but reaching 500 GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510Riso500VRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f,999950.0f,"kΩ",1000.0f,1),
            new NumericResultRangeFormat(999950.0f,9999500.0f,"MΩ",1000000.0f,3),
            new NumericResultRangeFormat(9999500.0f,99995000.0f, "MΩ",1000000.0f,2),
            new NumericResultRangeFormat(99995000.0f,999950000.0f, "MΩ",1000000.0f,1),
            new NumericResultRangeFormat(999950000.0f,9999500000.0f, "GΩ",1000000000.0f,3),
            new NumericResultRangeFormat(9999500000.0f,99995000000.0f,"GΩ",1000000000.0f,2),
            new NumericResultRangeFormat(99995000000.0f,500000000000.0f,"GΩ",1000000000.0f,1)
        };

        public static NumericResultRangeFormat[] MIC2501Riso500V900VRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f,999950.0f,"kΩ",1000.0f,1),
            new NumericResultRangeFormat(999950.0f,9999500.0f,"MΩ",1000000.0f,3),
            new NumericResultRangeFormat(9999500.0f,99995000.0f, "MΩ",1000000.0f,2),
            new NumericResultRangeFormat(99995000.0f,999950000.0f, "MΩ",1000000.0f,1),
            new NumericResultRangeFormat(999950000.0f,9999500000.0f, "GΩ",1000000000.0f,3),
            new NumericResultRangeFormat(9999500000.0f,99995000000.0f,"GΩ",1000000000.0f,2),
            new NumericResultRangeFormat(99995000000.0f,250000000000.0f,"GΩ",1000000000.0f,1)
        };

        /// <summary>
        /// The last two bands both use GΩ with Resolution 1, split at 250 GΩ, and reach 500 GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2501Riso1000V2400VRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f,999950.0f,"kΩ",1000.0f,1),
            new NumericResultRangeFormat(999950.0f,9999500.0f,"MΩ",1000000.0f,3),
            new NumericResultRangeFormat(9999500.0f,99995000.0f, "MΩ",1000000.0f,2),
            new NumericResultRangeFormat(99995000.0f,999950000.0f, "MΩ",1000000.0f,1),
            new NumericResultRangeFormat(999950000.0f,9999500000.0f, "GΩ",1000000000.0f,3),
            new NumericResultRangeFormat(9999500000.0f,99995000000.0f,"GΩ",1000000000.0f,2),
            new NumericResultRangeFormat(99995000000.0f,250000000000.0f,"GΩ",1000000000.0f,1),
            new NumericResultRangeFormat(250000000000.0f,500000000000.0f,"GΩ",1000000000.0f,1)
        };

        /// <summary>
        /// The last band drops to Resolution 0 from 250 GΩ up to 1000 GΩ, still in GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2501Riso2500VRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f,999950.0f,"kΩ",1000.0f,1),
            new NumericResultRangeFormat(999950.0f,9999500.0f,"MΩ",1000000.0f,3),
            new NumericResultRangeFormat(9999500.0f,99995000.0f, "MΩ",1000000.0f,2),
            new NumericResultRangeFormat(99995000.0f,999950000.0f, "MΩ",1000000.0f,1),
            new NumericResultRangeFormat(999950000.0f,9999500000.0f, "GΩ",1000000000.0f,3),
            new NumericResultRangeFormat(9999500000.0f,99995000000.0f,"GΩ",1000000000.0f,2),
            new NumericResultRangeFormat(99995000000.0f,250000000000.0f,"GΩ",1000000000.0f,1),
            new NumericResultRangeFormat(250000000000.0f,1000000000000.0f,"GΩ",1000000000.0f,0)
        };

        /// <summary>
        /// The one table here with a TΩ band: above 999.95 GΩ the size becomes 1e12 with Resolution
        /// 3, up to 2 TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510Riso1000V2500VRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f,999950.0f,"kΩ",1000.0f,1),
            new NumericResultRangeFormat(999950.0f,9999500.0f,"MΩ",1000000.0f,3),
            new NumericResultRangeFormat(9999500.0f,99995000.0f, "MΩ",1000000.0f,2),
            new NumericResultRangeFormat(99995000.0f,999950000.0f, "MΩ",1000000.0f,1),
            new NumericResultRangeFormat(999950000.0f,9999500000.0f, "GΩ",1000000000.0f,3),
            new NumericResultRangeFormat(9999500000.0f,99995000000.0f,"GΩ",1000000000.0f,2),
            new NumericResultRangeFormat(99995000000.0f,999950000000.0f,"GΩ",1000000000.0f,1),
            new NumericResultRangeFormat(999950000000.0f,2000000000000.0f,"TΩ",1000000000000.0f,3)
        };

        /// <summary>
        /// Its last GΩ band stretches to 3999.95 GΩ instead of switching to TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510RisoAutoISORanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f,999950.0f,"kΩ",1000.0f,1),
            new NumericResultRangeFormat(999950.0f,9999500.0f,"MΩ",1000000.0f,3),
            new NumericResultRangeFormat(9999500.0f,99995000.0f, "MΩ",1000000.0f,2),
            new NumericResultRangeFormat(99995000.0f,999950000.0f, "MΩ",1000000.0f,1),
            new NumericResultRangeFormat(999950000.0f,9999500000.0f, "GΩ",1000000000.0f,3),
            new NumericResultRangeFormat(9999500000.0f,99995000000.0f,"GΩ",1000000000.0f,2),
            new NumericResultRangeFormat(99995000000.0f,3999950000000.0f,"GΩ",1000000000.0f,1)
        };

        /// <summary>
        /// Also covers negative readings down to -999.5 Ω. Resolution 2 applies only between 0 and
        /// 19.95 Ω, and Resolution 0 applies above 195 Ω and below -199.5 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510RcontRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(-999.5f, -199.5f, "Ω", 1.0f, 0),
            new NumericResultRangeFormat(-199.5f, 0.0f, "Ω", 1.0f, 1),
            new NumericResultRangeFormat(0.0f,19.95f,"Ω",1.0f,2),
            new NumericResultRangeFormat(19.95f,195.0f, "Ω",1.0f,1),
            new NumericResultRangeFormat(195.0f,999.5f, "Ω",1.0f,0)
        };

        /// <summary>
        /// The Fahrenheit limits match the Celsius ones below after conversion: -40 is the same in
        /// both scales, and 99.9 °C is 211.82 °F.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510TemperatureFahrenheitRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(-40.0f,211.8f,"°F",1.0f,1)
        };

        public static NumericResultRangeFormat[] MIC2510TemperatureCelsiusRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(-40.0f,99.9f,"°C",1.0f,1)
        };

        /// <summary>
        /// Each size is its unit expressed in amperes, so 5e-7 falls in the third band and is 500
        /// nA with Resolution 1; the top bound is 2.0005 mA.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510CurrentRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 9.9995E-09f, "nA", 1.0E-9f, 3),
            new NumericResultRangeFormat(9.9995E-09f, 9.9995E-08f, "nA", 1.0E-9f, 2),
            new NumericResultRangeFormat(9.9995E-08f, 9.9995E-07f, "nA", 1.0E-9f, 1),
            new NumericResultRangeFormat(9.9995E-07f, 9.9995E-06f, "μA", 1.0E-6f, 3),
            new NumericResultRangeFormat(9.9995E-06f, 9.9995E-05f, "μA", 1.0E-6f, 2),
            new NumericResultRangeFormat(9.9995E-05f, 9.9995E-04f, "μA", 1.0E-6f, 1),
            new NumericResultRangeFormat(9.9995E-04f, 2.0005E-03f, "mA", 1.0E-3f, 3),
        };

        /// <summary>
        /// The lowest band starts at 0.9995 nF rather than 0, so smaller values match no band; the
        /// μF band ends at 9.995 μF.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510CapRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.9995E-09f, 0.9995E-6f, "nF", 1.0E-9f, 0),
            new NumericResultRangeFormat(0.9995E-6f, 0.9995E-5f, "μF", 1.0E-6f, 1),
        };

        /// <summary>
        /// A single band with no unit and Resolution 2, covering 0 to 1000.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510AbsorptionCoefRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0, 1000, "", 1, 2),
        };

        /// <summary>
        /// A single band in V with Resolution 0, covering 0 to 2700.
        /// </summary>
        public static NumericResultRangeFormat[] MIC2510UisoVoltageRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0, 2700, "V", 1, 0),
        };
    }
}
