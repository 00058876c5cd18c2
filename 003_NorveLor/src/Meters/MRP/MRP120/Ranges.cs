namespace NorveLor.Meters.MRP.MRP120
{
    /*******************************************/
    /*                                         */
    /******* Kolejność pomiarów w tablicy *******/
    /*                                         */
    /*******************************************/
    /*      0 - RCD_IaSin_10mA                 */
    /*      1 - RCD_IaSin_30mA                 */
    /*      2 - RCD_IaSin_100mA                */
    /*      3 - RCD_IaSin_300mA                */
    /*      4 - RCD_IaSin_500mA                */
    /*      5 - RCD_Ta                         */
    /*      6 - RCD_Ub                         */
    /*      7 - RCD_Re_10mA                    */
    /*      8 - RCD_Re_30mA                    */
    /*      9 - RCD_Re_100mA                   */
    /*      10 - RCD_Re_300mA                  */
    /*      11 - RCD_Re_500mA                  */
    internal class Ranges
    {
        /// <summary>
        /// Each table holds a single range, in the order listed above the class. Unlike the other
        /// models, Ta is given directly in ms (Multiplicity 1, up to 500.5). Trip currents are in
        /// mA. Re for 10 mA and 30 mA is shown in kΩ, so 1665 Ω / 1000 = 1.67 kΩ at two decimals.
        /// Re from 100 mA up is shown in whole Ω. Ub is limited to 50.0 V.
        /// </summary>
        public Ranges()
        {

        }

        /*******/
        /*RE*/
        /*******/

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDUbRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 50.05f, "V", 1f, 1) }; //UB: 0.0 do 50.0V
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDRe10mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 5005f, "kΩ", 1000f, 2) }; //Re 10mA: 0.0Ω do 5.00kΩ
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDRe30mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 1665f, "kΩ", 1000f, 2) }; //Re 30mA: 0.0Ω do 1.66kΩ
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDRe100mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 500.5f, "Ω", 1f, 0) }; //Re 100mA: 0.0Ω do 500Ω
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDRe300mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 166.5f, "Ω", 1f, 0) }; //Re 300mA: 0.0Ω do 166Ω
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDRe500mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 100.5f, "Ω", 1f, 0) }; //Re 500mA: 0.0Ω do 100Ω

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDtaRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0, 500.5f, "ms", 1f, 0) }; //Tmax: 0ms do 500ms

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaSin10mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(3.3f, 10.05f, "mA", 1f, 1) }; //Sinusoidalny 10mA: 3.3 do 10.0mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaSin30mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(9f, 30.05f, "mA", 1f, 1) }; //Sinusoidalny 30mA: 9.0 do 30.0mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaSin100mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(33f, 100.5f, "mA", 1f, 0) }; //Sinusoidalny 100mA: 33 do 100mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaSin300mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(90f, 300.5f, "mA", 1f, 0) }; //Sinusoidalny 300mA: 90 do 300mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] RCDIaSin500mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(150f, 500.5f, "mA", 1f, 0) }; //Sinusoidalny 500mA: 150 do 500mA
    }
}
