/*
 * The same status codes for a PAT806 tester, plus InomMetod, which pairs a 200 mA, 10 A or 25 A
 * test current with 2, 3 or 4 wires.
 */
using System;

namespace NorveLor.Meters.PAT.PAT806
{
    //PAT806
    internal enum BadIEC
    {
        OK = 0,
        L_OPEN = 0x14, //L open
        N_OPEN = 0x15, //N open
        L_N_SHORT = 0x16, //L-N short
        L_N_SWAP = 0x17 //L-N swap
    }
    internal enum Barcode
    {
        YES = 0,
        NO = 1,
        /// <summary>
        /// BarCode and NoBarCode are aliases that share the values 0 and 1.
        /// </summary>
        BarCode = YES,
        NoBarCode = NO
    }
    internal enum InomMetod
    {
        I_200mA,
        I_10A_2p,
        I_10A_3p,
        I_10A_4p,
        I_25A_2p,
        I_25A_3p,
        I_25A_4p,
        /// <summary>
        /// Implicitly 7, after the seven current and wire combinations.
        /// </summary>
        UNKNOWN
    }
    internal enum Metod
    {
        Metoda_200mA = 0,
        Metoda_2p = 1,
        Metoda_3p = 2,
        Metoda_4p = 3,
        empty
    }
    internal enum Type
    {
        EMPTY,
        NODATA = EMPTY,
        AUTO,
        IEC,
        SINGLE
    }
    internal enum Verdict
    {
        PASS,
        FAIL,
        OK = PASS,
        Error = FAIL
    }
}
