namespace NorveLor.Meters.MRP.MRP200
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
    /*      5 - RCD_IaPuls_10mA                */
    /*      6 - RCD_IaPuls_30mA                */
    /*      7 - RCD_IaPuls_100mA               */
    /*      8 - RCD_IaPuls_300mA               */
    /*      9 - RCD_IaDC_10mA                  */
    /*      10 - RCD_IaDC_30mA                 */
    /*      11 - RCD_IaDC_100mA                */
    /*      12 - RCD_IaDC_300mA                */
    /*      13 - RCD_Ta                        */
    /*      14 - RCD_Ub                        */
    /*      15 - RCD_Re_10mA                   */
    /*      16 - RCD_Re_30mA                   */
    /*      17 - RCD_Re_100mA                  */
    /*      18 - RCD_Re_300mA                  */
    /*      19 - RCD_Re_500mA                  */
    internal class Ranges
    {
        /// <summary>
        /// Tables with several entries are ordered by ascending bands, where each MaxValue equals
        /// the next MinValue. For example, Rs 1500 Ω falls in the last band and shows as 1500 /
        /// 1000 = 1.50 kΩ. Ik 12000 A shows as 12.0 kA. Limits end in 5 so that a value rounding up
        /// to the next step, such as 9.995 becoming 10.00, moves into the next band with fewer
        /// decimals. Unlike the MRP201 tables, the trip-current tables here take values already in
        /// mA (Multiplicity 1), while Ta is still given in seconds with a divisor of 0.001. The Ub
        /// table covers only the lower range up to 50 V with one decimal. The Re limits are the
        /// same as in the other models.
        /// </summary>
        public Ranges()
        {

        }

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RsRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 9.995f, "Ω", 1f, 2), //RS: R ≤ 9.995 – rozdzielczość 10mΩ, wyświetlanie z dwoma miejscami po przecinku
            new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1f, 1), //RS: 9.995 < R ≤ 99.95 – rozdzielczość 100mΩ, wyświetlanie z jednym miejscem po przecinku
            new NumericResultRangeFormat(99.95f, 999.5f, "Ω", 1f, 0), //RS: 99.95 < R ≤ 999.5 – rozdzielczość 1Ω, wyświetlanie bez miejsca po przecinku
            new NumericResultRangeFormat(999.5f, 1995f, "kΩ", 1000f, 2) }; //RS: 999.5 < R ≤ 1995 – rozdzielczość 10Ω, wyświetlanie z dwoma miejscami po przecinku

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200IkRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.22f, 9.995f, "A", 1f, 2), //Ik: 0.22 < I ≤ 9.995 – rozdzielczość 0.01A, wyświetlanie z dwoma miejscami po przecinku
            new NumericResultRangeFormat(9.995f, 99.95f, "A", 1f, 1), //Ik: 9.995 < I ≤ 99.95 – rozdzielczość 0.1A, wyświetlanie z jednym miejscem po przecinku
            new NumericResultRangeFormat(99.95f, 999.5f, "A", 1f, 0), //Ik: 99.95 < I ≤ 999.5 – rozdzielczość 1A, wyświetlanie bez miejsca po przecinku
            new NumericResultRangeFormat(999.5f, 9995f, "kA", 1000f, 2), //Ik: 999.5 < I ≤ 9995 – rozdzielczość 10A, wyświetlanie z dwoma miejscami po przecinku
            new NumericResultRangeFormat(9995f, 23050f, "kA", 1000f, 1) }; //Ik: 9995 < I ≤ 23050 – rozdzielczość 100A, wyświetlanie z jednym miejscem po przecinku

        //RCD :
        
        //Pomiary I∆N, RE oraz UB 
        //UB <= 50.05V - dolny zakres funkcji pomiarowej UB: UdC = 0V - blokowanie wyłącznika, 0V > UdC >1.6V - wyłączenie UfallC, UdC > 1.6V – możliwość załączenia  

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDUbRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 50.05f, "V", 1f, 1), //UB: <= 50.05V
        };

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDRe10mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 5005f, "kΩ", 1000f, 2)}; //Re 10mA: 0.0Ω do 5.00kΩ
                                                                        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDRe30mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 1665f, "kΩ", 1000f, 2)}; //Re 30mA: 0.0Ω do 1.66kΩ
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDRe100mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 500.5f, "Ω", 1f, 0)}; //Re 100mA: 0.0Ω do 500Ω
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDRe300mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 166.5f, "Ω", 1f, 0)}; //Re 300mA: 0.0Ω do 166Ω
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDRe500mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0.0f, 100.5f, "Ω", 1f, 0)}; //Re 500mA: 0.0Ω do 100Ω

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDtaRanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(0, 0.5005f, "ms", 0.001f, 0)}; //Ta: 0 … 500ms - rozdzielczość 1ms

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaSin10mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(3.3f, 10.05f, "mA", 1f, 1)}; //Sinusoidalny 10mA: 3.3 do 10.0mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaSin30mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(9f, 30.05f, "mA", 1f, 1)}; //Sinusoidalny 30mA: 9.0 do 30.0mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaSin100mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(33f, 100.5f, "mA", 1f, 0)}; //Sinusoidalny 100mA: 33 do 100mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaSin300mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(90f, 300.5f, "mA", 1f, 0)}; //Sinusoidalny 300mA: 90 do 300mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaSin500mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(150f, 500.5f, "mA", 1f, 0)}; //Sinusoidalny 500mA: 150 do 500mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaPuls10mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(4f, 20.05f, "mA", 1f, 1)}; //Pulsujący 10mA: 4.0 do 20.0mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaPuls30mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(12f, 42.05f, "mA", 1f, 1)}; //Pulsujący 30mA: 12.0 do 42.0mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaPuls100mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(40f, 140.5f, "mA", 1f, 0)}; //Pulsujący 100mA: 40 do 140mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaPuls300mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(120f, 420.5f, "mA", 1f, 0)}; //Pulsujący 300mA: 120 do 420mA

        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaDC10mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(4f, 20.05f, "mA", 1f, 1)}; //Stały 10mA: 4.0 do 20.0mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaDC30mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(12f, 60.05f, "mA", 1f, 1)}; //Stały 30mA: 12.0 do 60.0mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaDC100mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(40f, 200.5f, "mA", 1f, 0)}; //Stały 100mA: 40 do 200mA
        //min max jednostka wielokrotność rozdzielczość
        public static NumericResultRangeFormat[] MRP200RCDIaDC300mARanges = new NumericResultRangeFormat[]{
            new NumericResultRangeFormat(120f, 600.5f, "mA", 1f, 0)}; //Stały 300mA: 120 do 600mA
    }
}
