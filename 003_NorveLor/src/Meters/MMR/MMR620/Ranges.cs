/*
 * Resistance bands per test current. Compared with the MMR600 tables, each current here covers a
 * range ten times wider: 1 A reaches 0.19995 instead of 0.019995, and 0.1 mA reaches 1999.5.
 */
using System.Runtime.InteropServices;

namespace NorveLor.Meters.MMR.MMR620
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct NumericResultRangeFormat
    {
        public float MinValue;
        public float MaxValue;
        public string Unit;
        public float Multiplicity;       
        public int Resolution;

        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            this.Multiplicity = Multiplicity;
            this.MaxValue = MaxValue;
            this.MinValue = MinValue;
            this.Unit = Unit;
            this.Resolution = Resolution;
        }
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

    internal class Ranges
    {
        /// <summary>
        /// Three contiguous bands: μΩ with no digits below 0.0009995, mΩ with three digits up to
        /// 0.0019995, then mΩ with two digits up to 0.019995, so 0.01 reads as 10.00 mΩ.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges10A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.0009995F, "μΩ", 0.000001F, 0), new NumericResultRangeFormat(0.0009995F, 0.0019995F, "mΩ", 0.001F, 3), new NumericResultRangeFormat(0.0019995F, 0.019995F, "mΩ", 0.001F, 2) };

        public static NumericResultRangeFormat[] ResistanceRanges1A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.19995F, "mΩ", 0.001F, 1) };

        /// <summary>
        /// At 0.1 A the mΩ band ends at 0.9995, where 999.5 mΩ would round to 1000, and the
        /// three-digit Ω band applies from there.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges01A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.9995F, "mΩ", 0.001F, 0), new NumericResultRangeFormat(0.9995F, 1.9995F, "Ω", 1F, 3) };

        public static NumericResultRangeFormat[] ResistanceRanges10mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 19.995F, "Ω", 1F, 2) };

        public static NumericResultRangeFormat[] ResistanceRanges1mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 199.95F, "Ω", 1F, 1) };

        /// <summary>
        /// The widest table: a single Ω band up to 1999.5 with no digits.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges01mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 1999.5F, "Ω", 1F, 0) };
    }
}
