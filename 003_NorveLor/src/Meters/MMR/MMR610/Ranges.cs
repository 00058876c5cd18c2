/*
 * Follows the MMR600 tables, but every bound has one more 9 and every band one more digit. For
 * example, 1 A covers up to 0.0199995 with three digits instead of 0.019995 with two.
 */
using System.Runtime.InteropServices;

namespace NorveLor.Meters.MMR.MMR610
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
        /// 0.0005 scales by 0.000001 to 500.0 μΩ with one digit. Between 0.00099995 and 0.00199995
        /// the mΩ band uses four digits, for example 1.5000 mΩ.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges10A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.00099995F, "μΩ", 0.000001F, 1), new NumericResultRangeFormat(0.00099995F, 0.00199995F, "mΩ", 0.001F, 4) };

        public static NumericResultRangeFormat[] ResistanceRanges1A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.0199995F, "mΩ", 0.001F, 3) };

        public static NumericResultRangeFormat[] ResistanceRanges01A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.199995F, "mΩ", 0.001F, 2) };

        /// <summary>
        /// 999.95 mΩ at one digit would round to 1000.0, so from 0.99995 the four-digit Ω band
        /// applies.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges10mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 0.99995F, "mΩ", 0.001F, 1), new NumericResultRangeFormat(0.99995F, 1.99995F, "Ω", 1F, 4) };

        public static NumericResultRangeFormat[] ResistanceRanges1mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 19.9995F, "Ω", 1F, 3) };

        /// <summary>
        /// Single Ω band up to 199.995 with two digits.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges01mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 199.995F, "Ω", 1F, 2) };       
    }
}
