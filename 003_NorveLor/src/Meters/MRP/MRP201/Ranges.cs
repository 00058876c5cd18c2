namespace NorveLor.Meters.MRP.MRP201
{
    /*******************************************/
    /*                                         */
    /******* Kolejność pomiarów w tablicy *******/
    /*                                         */
    /*******************************************/
    /*      0 - RCD_IaDC_10mA                  */
    /*      1 - RCD_IaDC_30mA                  */
    /*      2 - RCD_IaDC_100mA                 */
    /*      3 - RCD_IaDC_300mA                 */
    /*      4 - RCD_Ub                         */
    /*      5 - RCD_Re_10mA                    */
    /*      6 - RCD_Re_30mA                    */
    /*      7 - RCD_Re_100mA                   */
    /*      8 - RCD_Re_300mA                   */
    /*      9 - RCD_Re_500mA                   */
    /*      10 - RCD_IaSin_10mA                */
    /*      11 - RCD_IaSin_30mA                */
    /*      12 - RCD_IaSin_100mA               */
    /*      13 - RCD_IaSin_300mA               */
    /*      14 - RCD_IaSin_500mA               */
    /*      15 - RCD_IaPuls_10mA               */
    /*      16 - RCD_IaPuls_30mA               */
    /*      17 - RCD_IaPuls_100mA              */
    /*      18 - RCD_IaPuls_300mA              */
    /*      19 - RCD_taGeneralShort_x05_x1     */
    /*      20 - RCD_taGeneralShort_x2         */
    /*      21 - RCD_taGeneralShort_x5         */
    /*      22 - RCD_taSelective_x05_x1        */
    /*      23 - RCD_taSelective_x2            */
    /*      24 - RCD_taSelective_x5            */
    internal class Ranges
    {
        /// <summary>
        /// Every table here holds a single range. Limits are in base units (A, s, V, Ω), and
        /// Multiplicity is the divisor that gives the displayed unit. For example, 0.012 A / 0.001
        /// = 12 mA, and 0.3005 s / 0.001 = 300.5 ms. Each upper limit carries an extra 5 in the
        /// next decimal place, so a value that rounds to the last displayed step still falls inside
        /// the range: 0.0605 A shows as 60 mA at Resolution 0. Resolution is the number of decimal
        /// places shown. Each table's slot in the measurement array follows the order listed above
        /// the class, so reordering the fields does not reorder that array. The Re tables for 10 mA
        /// and 30 mA switch to kΩ, with 5005 Ω / 1000 = 5.00 kΩ at two decimals. The Re tables from
        /// 100 mA up stay in Ω with no decimals. Ub is shown in volts with one decimal, up to 99.9
        /// V.
        /// </summary>
        public Ranges()
        {

        }

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaDC10mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.004f, 0.02005f, "mA", 0.001f, 1)}; //0.004 do 0.020
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaDC30mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.012f, 0.0605f, "mA", 0.001f, 0)}; //0.012 do 0.060
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaDC100mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.04f, 0.2005f, "mA", 0.001f, 0)}; //0.040 do 0.200
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaDC300mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.12f, 0.6005f, "mA", 0.001f, 0)}; //0.120 do 0.600
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDUbRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 99.95f, "V", 1f, 1)}; //UB: 0.0 do 99.9V
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDRe10mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 5005f, "kΩ", 1000f, 2)}; //Re 10mA: 0.0Ω do 5.00kΩ
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDRe30mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 1665f, "kΩ", 1000f, 2)}; //Re 30mA: 0.0Ω do 1.66kΩ
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDRe100mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 500.5f, "Ω", 1f, 0)}; //Re 100mA: 0.0Ω do 500Ω
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDRe300mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 166.5f, "Ω", 1f, 0)}; //Re 300mA: 0.0Ω do 166Ω
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDRe500mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 100.5f, "Ω", 1f, 0)}; //Re 500mA: 0.0Ω do 100Ω
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaSin10mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0033f, 0.01005f, "mA", 0.001f, 1)}; //Sinusoidalny 10mA: 0.0033 do 0.010
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaSin30mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.009f, 0.03005f, "mA", 0.001f, 1)}; //Sinusoidalny 30mA: 0.009 do 0.030
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaSin100mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.033f, 0.1005f, "mA", 0.001f, 0)}; //Sinusoidalny 100mA: 0.033 do 0.100
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaSin300mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.09f, 0.3005f, "mA", 0.001f, 0)}; //Sinusoidalny 300mA: 0.090 do 0.300
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaSin500mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.15f, 0.5005f, "mA", 0.001f, 0)}; //Sinusoidalny 500mA: 0.150 do 0.500
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaPuls10mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.004f, 0.02005f, "mA", 0.001f, 1)}; //Pulsujący 10mA: 0.004 do 0.020
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaPuls30mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.012f, 0.04205f, "mA", 0.001f, 1)}; //Pulsujący 30mA: 0.012 do 0.042
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaPuls100mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.04f, 0.1405f, "mA", 0.001f, 0)}; //Pulsujący 100mA: 0.040 do 0.140
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaPuls300mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.12f, 0.4205f, "mA", 0.001f, 0)}; //Pulsujący 300mA: 0.120 do 0.420
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDtaGeneralShort_x05_x1_Ranges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0f, 0.3005f, "ms", 0.001f, 0)}; //Szybki zwarcia ogólnego: 0ms do 300ms
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDtaGeneralShort_x2_Ranges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0f, 0.1505f, "ms", 0.001f, 0)}; //Szybki zwarcie ogólnego x2: 0ms do 150ms
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDtaGeneralShort_x5_Ranges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0f, 0.0405f, "ms", 0.001f, 0)}; //Szybki zwarcia ogólnego x5: 0ms do 40ms
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDtaSelective_x05_x1_Ranges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0f, 0.5005f, "ms", 0.001f, 0)}; //Szybki zwarcia selektywnego: 0ms do 500ms
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDtaSelective_x2_Ranges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0f, 0.2005f, "ms", 0.001f, 0)}; //Szybki zwarcia selektywnego x2: 0ms do 200ms
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDtaSelective_x5_Ranges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0f, 0.1505f, "ms", 0.001f, 0)}; //Szybki zwarcia selektywnego x5: 0ms do 150ms
    }
}
