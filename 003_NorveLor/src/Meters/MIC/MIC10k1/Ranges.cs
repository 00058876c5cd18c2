/*
 * Holds static lookup tables that split a reading's span into rows. Each row is a
 * NumericResultRangeFormat built from a lower value, an upper value, a unit symbol, a power-of-ten
 * factor matching the symbol's prefix, and a small count that often steps down 2, 1, 0 as the
 * decade rises within one unit. Rows are listed from the smallest values upward, and in most
 * tables each row starts at the previous row's upper value, so consecutive rows touch. Boundaries
 * sit at 9.995 or 99.95 times a power of ten, the points where rounding to the lower row's decimal
 * places would gain a digit. The fields are public, static and not readonly, so every user shares
 * the same arrays, and an element changed at run time changes for all.
 */
namespace NorveLor.Meters.MIC.MIC10k1
{
    class Ranges
    {
        /// <summary>
        /// A single row from -40 to 150.9 with factor 1 and a count of 1. -40 is the one point
        /// where Celsius and Fahrenheit agree, so both temperature tables share that lower end.
        /// </summary>
        public static NumericResultRangeFormat[] TemperatureCelsiusRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(-40, 150.9f, "°C", 1, 1),
};
        /// <summary>
        /// Same shape as the Celsius table but reaching 300.9. For comparison, 150 °C converts to
        /// 302 °F.
        /// </summary>
        public static NumericResultRangeFormat[] TemperatureFahrenheitRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(-40, 300.9f, "°F", 1, 1),
};

        /// <summary>
        /// Three rows over 0 to 999.5 Ω with factor 1 and counts 2, 1, 0. At 19.995, two places
        /// would round to 20.00, so the next row takes over and shows 20.0; at 199.95, one place
        /// would give 200.0, so the third row shows 200.
        /// </summary>
        public static NumericResultRangeFormat[] RcontRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 19.995f, "Ω",  1, 2),
            new NumericResultRangeFormat(19.995f,199.95f, "Ω", 1, 1),
            new NumericResultRangeFormat(199.95f,999.5f, "Ω", 1, 0),
};

        /// <summary>
        /// Seven rows, kΩ through GΩ. The first row ends at 999500 Ω, which at factor 1e3 is 999.5
        /// kΩ and would round to 1000, so the MΩ row takes over there as 1.00. The top bound,
        /// 20.5e9, is 0.4e9 per volt of the 50 in the name, plus 0.5e9.
        /// </summary>
        public static NumericResultRangeFormat[] AutoRiso50VRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 20.5e9f, "GΩ", 1e9f, 0),
 };

        /// <summary>
        /// Rows match the 50 V table except for the top bound: 40.5e9 = 100 × 0.4e9 + 0.5e9.
        /// </summary>
        public static NumericResultRangeFormat[] AutoRiso100VRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 40.5e9f, "GΩ", 1e9f, 0),
 };

        /// <summary>
        /// Top bound 100.5e9 = 250 × 0.4e9 + 0.5e9. Each table builds its own array, so a change to
        /// a shared decade boundary must be made in every table.
        /// </summary>
        public static NumericResultRangeFormat[] AutoRiso250VRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 100.5e9f, "GΩ", 1e9f, 0),
 };

        /// <summary>
        /// Top bound 200.5e9 = 500 × 0.4e9 + 0.5e9, with the lower six rows unchanged.
        /// </summary>
        public static NumericResultRangeFormat[] AutoRiso500VRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 200.5e9f, "GΩ", 1e9f, 0),
 };

        /// <summary>
        /// Top bound 400.5e9 = 1000 × 0.4e9 + 0.5e9, the largest of the Auto tables.
        /// </summary>
        public static NumericResultRangeFormat[] AutoRiso1000VRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 400.5e9f, "GΩ", 1e9f, 0),
 };

        /// <summary>
        /// Same seven rows as the Auto tables, but the top bound is 200.5e9 = 50 × 4e9 + 0.5e9. The
        /// per-volt figure is ten times that of AutoRiso50VRanges.
        /// </summary>
        public static NumericResultRangeFormat[] Riso50VRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 200.5e9f, "GΩ", 1e9f, 0),
 };

        /// <summary>
        /// Top bound 400.5e9 = 100 × 4e9 + 0.5e9. Every row holds the same values as
        /// AutoRiso1000VRanges, yet the two are separate arrays.
        /// </summary>
        public static NumericResultRangeFormat[] Riso100VRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 400.5e9f, "GΩ", 1e9f, 0),
        };

        /// <summary>
        /// Adds an eighth row in TΩ with factor 1e12, from 9.995e11 to 1.005e12, because 250 × 4e9
        /// = 1e12 lies past the last GΩ row. Its count is 0, where the tables that follow use 2.
        /// </summary>
        public static NumericResultRangeFormat[] Riso250VRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 1.005e12f, "TΩ", 1e12f, 0),
        };

        /// <summary>
        /// The TΩ row runs from 9.995e11 to 2005e9, that is 2.005e12 = 500 × 4e9 + 5e9, with a
        /// count of 2. The 5e9 margin is half of 0.01 TΩ, the last digit at two places.
        /// </summary>
        public static NumericResultRangeFormat[] Riso500VRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 2005e9f, "TΩ", 1e12f, 2),
};

        /// <summary>
        /// Top bound 3.005e12 = 750 × 4e9 + 5e9; the rows below match the 500 V table.
        /// </summary>
        public static NumericResultRangeFormat[] Riso750VRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 3.005e12f, "TΩ", 1e12f, 2),
};

        /// <summary>
        /// Top bound 4.005e12 = 1000 × 4e9 + 5e9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso1000VRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 4.005e12f, "TΩ", 1e12f, 2),
};

        /// <summary>
        /// Top bound 6.005e12 = 1500 × 4e9 + 5e9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso1500VRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 6.005e12f, "TΩ", 1e12f, 2),
};

        /// <summary>
        /// Top bound 8.005e12 = 2000 × 4e9 + 5e9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso2000VRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 8.005e12f, "TΩ", 1e12f, 2),
};

        /// <summary>
        /// Top bound 1.0005e13, that is 10.005e12 = 2500 × 4e9 + 5e9. This is the last table whose
        /// single TΩ row keeps a count of 2 all the way up.
        /// </summary>
        public static NumericResultRangeFormat[] Riso2500VRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 1.0005e13f, "TΩ", 1e12f, 2),
};

        /// <summary>
        /// Nine rows. The TΩ span splits at 9.995e12, where two places would round to 10.00, and
        /// the last row uses one place up to 12.05e12 = 3000 × 4e9 + 50e9. The 50e9 margin is half
        /// of 0.1 TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Riso3000VRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 12.05e12f, "TΩ", 1e12f, 1),
};

        /// <summary>
        /// Top bound 14.05e12 = 3500 × 4e9 + 50e9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso3500VRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 14.05e12f, "TΩ", 1e12f, 1),
 };

        /// <summary>
        /// Top bound 16.05e12 = 4000 × 4e9 + 50e9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso4000VRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 16.05e12f, "TΩ", 1e12f, 1),
 };

        /// <summary>
        /// Top bound 18.05e12 = 4500 × 4e9 + 50e9. Between 3000 V and 5000 V the tables step by 500
        /// V, so each top bound rises by 2e12.
        /// </summary>
        public static NumericResultRangeFormat[] Riso4500VRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 18.05e12f, "TΩ", 1e12f, 1),
 };

        /// <summary>
        /// Top bound 20.05e12 = 5000 × 4e9 + 50e9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso5000VRanges = new NumericResultRangeFormat[]
 {
             new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 20.05e12f, "TΩ", 1e12f, 1),
 };

        /// <summary>
        /// Top bound 24.05e12 = 6000 × 4e9 + 50e9. From here the tables step by 1000 V, so each top
        /// bound rises by 4e12.
        /// </summary>
        public static NumericResultRangeFormat[] Riso6000VRanges = new NumericResultRangeFormat[]
 {
             new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 24.05e12f, "TΩ", 1e12f, 1),
 };

        /// <summary>
        /// Top bound 28.05e12 = 7000 × 4e9 + 50e9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso7000VRanges = new NumericResultRangeFormat[]
 {
             new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 28.05e12f, "TΩ", 1e12f, 1),
 };

        /// <summary>
        /// Top bound 32.05e12 = 8000 × 4e9 + 50e9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso8000VRanges = new NumericResultRangeFormat[]
 {
             new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 32.05e12f, "TΩ", 1e12f, 1),
 };

        /// <summary>
        /// Top bound 36.05e12 = 9000 × 4e9 + 50e9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso9000VRanges = new NumericResultRangeFormat[]
 {
             new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 36.05e12f, "TΩ", 1e12f, 1),
 };

        /// <summary>
        /// Top bound 40.05e12 = 10000 × 4e9 + 50e9, the largest of the per-voltage tables.
        /// </summary>
        public static NumericResultRangeFormat[] Riso10000VRanges = new NumericResultRangeFormat[]
 {
             new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 40.05e12f, "TΩ", 1e12f, 1)
        };

        /// <summary>
        /// Eleven rows from 0 to 9.995e17, kΩ through PΩ, with a top not tied to a voltage as in
        /// the RisoNNNV tables. For example, 5e15 Ω lies between 9.995e14 and 9.995e15, the PΩ row
        /// with factor 1e15 and a count of 2, giving 5.00.
        /// </summary>
        public static NumericResultRangeFormat[] RisoCorrection = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0, 999500, "kΩ", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
            new NumericResultRangeFormat(9.995e12f, 9.995e14f, "TΩ", 1e12f, 1),
            new NumericResultRangeFormat(9.995e14f, 9.995e15f, "PΩ", 1e15f, 2),
            new NumericResultRangeFormat(9.995e15f, 9.995e17f, "PΩ", 1e15f, 1),
};
        /// <summary>
        /// One row from 0 to 11000 V with factor 1 and a count of 0, so the whole span shares one
        /// format. 11000 lies above the 10000 in the name of the largest per-voltage table.
        /// </summary>
        public static NumericResultRangeFormat[] RisoUisoRanges = new NumericResultRangeFormat[]
 {
           new NumericResultRangeFormat(0, 11000, "V", 1, 0),
 };

        /// <summary>
        /// 299.95 at one place would round to 300.0, which is where the second row starts with
        /// whole volts up to 750.
        /// </summary>
        public static NumericResultRangeFormat[] RisoUnRanges = new NumericResultRangeFormat[]
 {
           new NumericResultRangeFormat(0, 299.9f, "V", 1, 1),
           new NumericResultRangeFormat(299.95f, 750, "V", 1, 0),
 };

        /// <summary>
        /// Seven rows from 0 to 9.995e-3 A across nA, μA and mA, with factors 1e-9, 1e-6 and 1e-3.
        /// As with resistance, each unit spans three decades with counts 2, 1, 0; for example,
        /// 4.2e-7 A falls in the third row, giving 420 nA.
        /// </summary>
        public static NumericResultRangeFormat[] CurrentRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0f, 9.995e-9f, "nA", 1e-9f, 2),
            new NumericResultRangeFormat(9.995e-9f, 9.995e-8f, "nA", 1e-9f, 1),
            new NumericResultRangeFormat(9.995e-8f, 9.995e-7f, "nA", 1e-9f, 0),
            new NumericResultRangeFormat(9.995e-7f, 9.995e-6f, "μA", 1e-6f, 2),
            new NumericResultRangeFormat(9.995e-6f, 9.995e-5f, "μA", 1e-6f, 1),
            new NumericResultRangeFormat(9.995e-5f, 9.995e-4f, "μA", 1e-6f, 0),
            new NumericResultRangeFormat(9.995e-4f, 9.995e-3f, "mA", 1e-3f, 2),
        };

        /// <summary>
        /// Two rows. nF with factor 1e-9 and no places runs from 0.9995e-9 to 0.9995e-6, then μF
        /// with two places runs up to 4.9995e-5. 0.9995e-6 F is 999.5 nF, which would round to
        /// 1000, so μF takes over as 1.00. Values under 0.9995e-9 lie outside both rows.
        /// </summary>
        public static NumericResultRangeFormat[] CapRanges = new NumericResultRangeFormat[]
{
            new NumericResultRangeFormat(0.9995e-9f, 0.9995e-6f, "nF", 1e-9f, 0),
            new NumericResultRangeFormat(0.9995e-6f, 4.9995e-5f, "μF", 1e-6f, 2),
        };

        /// <summary>
        /// One row from 10 to 999.5 nF/km with factor 1 and no places, so unlike CxxRanges this
        /// table keeps one unit and format for its whole span.
        /// </summary>
        public static NumericResultRangeFormat[] CxRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(10, 999.5f, "nF/km", 1, 0),
 };

        /// <summary>
        /// Seven rows from 9.95e-14 to 9.995e-7, with counts 3, 2, 1, 0 under factor 1e-12, then 2,
        /// 1, 0 under factor 1e-9. The first lower value, 9.95e-14, is 0.0995 at factor 1e-12, just
        /// under 0.1.
        /// </summary>
        public static NumericResultRangeFormat[] CxxRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(9.95e-14f, 9.995e-13f, "nF/km", 1e-12f, 3),
            new NumericResultRangeFormat(9.995e-13f, 9.995e-12f, "nF/km", 1e-12f, 2),
            new NumericResultRangeFormat(9.995e-12f, 9.995e-11f, "nF/km", 1e-12f, 1),
            new NumericResultRangeFormat(9.995e-11f, 9.9995e-10f, "nF/km", 1e-12f, 0),
            new NumericResultRangeFormat(9.9995e-10f, 9.995e-9f, "μF/km", 1e-9f, 2),
            new NumericResultRangeFormat(9.995e-9f, 9.995e-8f, "μF/km", 1e-9f, 1),
            new NumericResultRangeFormat(9.995e-8f, 9.995e-7f, "μF/km", 1e-9f, 0),
 };

        /// <summary>
        /// Four rows from 995 to 9.995e6: MΩ/km at factor 1e3 with counts 2, 1, 0, then GΩ/km at
        /// 1e6. The start, 995, is 0.995 at factor 1e3; at 999500, 999.5 would round to 1000, so
        /// the GΩ/km row takes over as 1.00.
        /// </summary>
        public static NumericResultRangeFormat[] RxRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(995, 9995, "MΩ/km", 1e3f, 2),
            new NumericResultRangeFormat(9995, 99950, "MΩ/km", 1e3f, 1),
            new NumericResultRangeFormat(99950, 999500, "MΩ/km", 1e3f, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "GΩ/km", 1e6f, 2),
 };

        /// <summary>
        /// One row from 1 to 10000 m with factor 1 and no places. RisoWireLengthRanges holds the
        /// same values in a separate array.
        /// </summary>
        public static NumericResultRangeFormat[] LenghtRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1, 10000, "m", 1, 0),
        };

        /// <summary>
        /// One row from 0 to 5999 s with no places; 5999 s is one second short of 100 minutes.
        /// </summary>
        public static NumericResultRangeFormat[] RisoTimeRanges = new NumericResultRangeFormat[]
       {
            new NumericResultRangeFormat(0, 5999, "s", 1, 0),
       };

        /// <summary>
        /// Same values as LenghtRanges. Each field builds its own array, so a change to one does
        /// not reach the other.
        /// </summary>
        public static NumericResultRangeFormat[] RisoWireLengthRanges = new NumericResultRangeFormat[]
       {
            new NumericResultRangeFormat(1, 10000, "m", 1, 0),
       };

        /// <summary>
        /// Four rows with an empty unit and factor 1, going from three places down to none across 0
        /// to 1000. For example, 9.9995 at three places would round to 10.000, so the second row
        /// takes over with two places as 10.00; 99.995 and 999.95 work the same way.
        /// </summary>
        public static NumericResultRangeFormat[] AbsorptionCoefRanges = new NumericResultRangeFormat[]
 {
            new NumericResultRangeFormat(0, 9.9995f, "", 1, 3),
            new NumericResultRangeFormat(9.9995f, 99.995f, "", 1, 2),
            new NumericResultRangeFormat(99.995f, 999.95f, "", 1, 1),
            new NumericResultRangeFormat(999.95f, 1000, "", 1, 0),
 };

        /// <summary>
        /// One row from 0 to 999.5 with an empty unit, factor 1 and a count of 3. Unlike
        /// AbsorptionCoefRanges, the number of places does not drop as the value grows.
        /// </summary>
        public static NumericResultRangeFormat[] CoefficientDDRanges = new NumericResultRangeFormat[]
 {
           new NumericResultRangeFormat(0, 999.5f, "", 1, 3),
 };
    }
}
