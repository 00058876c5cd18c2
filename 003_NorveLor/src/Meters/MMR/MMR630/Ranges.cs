/*
 * Resistance bands per test current with the MMR620 ranges but one extra digit everywhere, so each
 * bound carries one more 9. For example, 0.1 mA reaches 1999.95 with one digit instead of 1999.5
 * with none.
 */
using System.Runtime.InteropServices;

namespace NorveLor.Meters.MMR.MMR630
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
        /// Three bands: μΩ with one digit, mΩ with four digits up to 0.00199995, then mΩ with three
        /// digits up to 0.0199995; 0.0015 reads as 1.5000 mΩ.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges10A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.00099995F, "μΩ", 0.000001F, 1), new NumericResultRangeFormat(0.00099995F, 0.00199995F, "mΩ", 0.001F, 4), new NumericResultRangeFormat(0.00199995F, 0.0199995F, "mΩ", 0.001F, 3) };

        public static NumericResultRangeFormat[] ResistanceRanges1A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.199995F, "mΩ", 0.001F, 2) };

        /// <summary>
        /// 999.95 mΩ at one digit would round to 1000.0, so the four-digit Ω band starts at
        /// 0.99995.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges01A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.99995F, "mΩ", 0.001F, 1), new NumericResultRangeFormat(0.99995F, 1.99995F, "Ω", 1F, 4) };

        public static NumericResultRangeFormat[] ResistanceRanges10mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 19.9995F, "Ω", 1F, 3) };

        public static NumericResultRangeFormat[] ResistanceRanges1mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 199.995F, "Ω", 1F, 2) };

        /// <summary>
        /// Single Ω band up to 1999.95, kept to one digit.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges01mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 1999.95F, "Ω", 1F, 1) };
    }
}
