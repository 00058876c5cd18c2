/*
 * Gives the same band and text-result types as the other meter namespaces, here with resistance
 * tables for test currents from 10 A down to 0.1 mA. Lower test currents cover larger resistances.
 * Where a table holds two bands, the smaller values use a finer unit and a factor that scales them
 * into it.
 */
using System.Runtime.InteropServices;

namespace NorveLor.Meters.MMR.MMR600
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
        /// Below 0.0009995 the value shows in μΩ with factor 0.000001 and no digits, so 0.0005
        /// gives 500 μΩ. Up to 0.0019995 it shows in mΩ with three digits, for example 1.500 mΩ.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges10A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.0009995F, "μΩ", 0.000001F, 0), new NumericResultRangeFormat(0.0009995F, 0.0019995F, "mΩ", 0.001F, 3) };

        public static NumericResultRangeFormat[] ResistanceRanges1A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.019995F, "mΩ", 0.001F, 2) };

        public static NumericResultRangeFormat[] ResistanceRanges01A = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0, 0.19995F, "mΩ", 0.001F, 1) };

        /// <summary>
        /// The switch from mΩ to Ω comes at 0.9995, so 0.5 reads as 500 mΩ and 1.5 reads as 1.500
        /// Ω.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges10mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 0.9995F, "mΩ", 0.001F, 0), new NumericResultRangeFormat(0.9995F, 1.9995F, "Ω", 1F, 3) };

        public static NumericResultRangeFormat[] ResistanceRanges1mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 19.995F, "Ω", 1F, 2) };

        /// <summary>
        /// Single Ω band up to 199.95 with one digit.
        /// </summary>
        public static NumericResultRangeFormat[] ResistanceRanges01mA = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0F, 199.95F, "Ω", 1F, 1) };
    }
}
