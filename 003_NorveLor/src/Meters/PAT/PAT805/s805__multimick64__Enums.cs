/*
 * Status codes for a PAT805 tester: lead faults, barcode presence, test method, test type and pass
 * or fail verdict.
 */
namespace NorveLor.Meters.PAT.PAT805
{
    internal enum BadIEC
    {
        OK = 0,
        /// <summary>
        /// Alias of OK, so both names share value 0.
        /// </summary>
        NO_FAULT = OK,
        L_OPEN = 0x14, //L open
        N_OPEN = 0x15, //N open
        L_N_SHORT = 0x16, //L-N short
        L_N_SWAP = 0x17 //L-N swap
    }
    internal enum Barcode
    {
        YES = 0,
        NO = 1,
        GOOD = YES
    }
    internal enum Metod
    {
        Metoda_200mA = 0,
        Metoda_2p = 1,
        Metoda_3p = 2,
        Metoda_4p = 3,
        /// <summary>
        /// Implicitly 4, one past Metoda_4p.
        /// </summary>
        empty
    }
    internal enum Type
    {
        EMPTY,
        NOTHING = EMPTY,
        AUTO,
        IEC,
        SINGLE
    }
    internal enum Verdict
    {
        PASS,
        FAIL
    }
}
