/*
 * Defines lookup tables of value bands for several measurement kinds. Each band has bounds, a unit
 * label, a scale factor and a digit count, and NumericResultFormat pairs a value held as text with
 * a unit and factor. In every table each band's MinValue equals the previous band's MaxValue, so a
 * value falls into exactly one band. Each upper bound sits where rounding to that band's digit
 * count would carry over: 9.995 at two digits becomes 10.00, which belongs to the next band with
 * one digit.
 */
using System.Runtime.InteropServices;

namespace NorveLor.Meters.MIE.MIE500
{
    /// <summary>
    /// Sequential layout keeps the fields in declared order in memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NumericResultRangeFormat
    {
        public float MinValue;
        public float MaxValue;
        public string Unit;
        public float Multiplicity;        
        public int Resolution;

        /// <summary>
        /// The parameter names match the field names, so each assignment needs the this qualifier.
        /// </summary>
        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            this.Multiplicity = Multiplicity;
            this.MaxValue = MaxValue;
            this.MinValue = MinValue;
            this.Unit = Unit;
            this.Resolution = Resolution;
        }
    }

    /// <summary>
    /// This is a class, unlike the band struct, so instances are shared by reference, and Value is
    /// held as text, not as a number.
    /// </summary>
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
        /// Three Ω bands with 2, 1 and 0 digits; for example, 45.3 falls in 9.995–99.95 and keeps
        /// one digit.
        /// </summary>
        public static NumericResultRangeFormat[] ZsRanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0f, 9.995f, "Ω", 1f, 2), new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1f, 1), new NumericResultRangeFormat(99.95f, 200.5f, "Ω", 1f, 0) };

        /// <summary>
        /// Starts at 1.15, not 0. From 999.5 the label switches to kA with factor 1000, so 2500
        /// scales to 2.50 kA at two digits, and the top band ends at 23050.
        /// </summary>
        public static NumericResultRangeFormat[] IkRanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(1.15f, 9.995f, "A", 1.000f, 2), new NumericResultRangeFormat(9.995f, 99.95f, "A", 1.000f, 1), new NumericResultRangeFormat(99.95f, 999.5f, "A", 1.000f, 0), new NumericResultRangeFormat(999.5f, 9995f, "kA", 1000.000f, 2), new NumericResultRangeFormat(9995f, 23050, "kA", 1000.000f, 1) };

        public static NumericResultRangeFormat[] RCDUbRanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0f, 50.05f, "V", 1, 1) };

        /// <summary>
        /// The bounds are in Ω while the label is kΩ with factor 1000, so the top bound 5005 scales
        /// to 5.005 kΩ.
        /// </summary>
        public static NumericResultRangeFormat[] RCDRe10mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0f, 5005f, "kΩ", 1000f, 2) };

        public static NumericResultRangeFormat[] RCDRe30mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0f, 1665f, "kΩ", 1000f, 2) };

        /// <summary>
        /// From 100 mA upward the Re tables stay in Ω with no digits, and each upper bound is
        /// smaller as the current named in the field grows.
        /// </summary>
        public static NumericResultRangeFormat[] RCDRe100mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0f, 500.5f, "Ω", 1f, 0) };

        public static NumericResultRangeFormat[] RCDRe300mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0f, 166.5f, "Ω", 1f, 0) };

        public static NumericResultRangeFormat[] RCDRe500mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0f, 100.5f, "Ω", 1f, 0) };
    
        public static NumericResultRangeFormat[] RCDtaRanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(0f, 500.5f, "ms", 1f, 0) };

        /// <summary>
        /// The Ia bands start above zero, so a value below MinValue, such as 2 mA here, matches no
        /// band.
        /// </summary>
        public static NumericResultRangeFormat[] RCDIaSin10mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(3.3f, 10.05f, "mA", 1, 1) };

        public static NumericResultRangeFormat[] RCDIaSin30mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(9f, 30.05f, "mA", 1, 1) };

        public static NumericResultRangeFormat[] RCDIaSin100mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(33f, 100.5f, "mA", 1, 0) };

        public static NumericResultRangeFormat[] RCDIaSin300mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(90f, 300.5f, "mA", 1, 0) };

        public static NumericResultRangeFormat[] RCDIaSin500mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(150f, 500.5f, "mA", 1, 0) };

        /// <summary>
        /// Pulse bands sit higher than the matching sine bands, for example 4–20.05 mA against
        /// 3.3–10.05 mA.
        /// </summary>
        public static NumericResultRangeFormat[] RCDIaPuls10mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(4f, 20.05f, "mA", 1, 1) };

        public static NumericResultRangeFormat[] RCDIaPuls30mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(12f, 42.05f, "mA", 1, 1) };

        public static NumericResultRangeFormat[] RCDIaPuls100mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(40f, 140.5f, "mA", 1, 0) };

        public static NumericResultRangeFormat[] RCDIaPuls300mARanges = new NumericResultRangeFormat[] { new NumericResultRangeFormat(120f, 420.5f, "mA", 1, 0) };
    }
}
