/*
 * Four small enums. In WA, value 2 is skipped, so Manual_1 is 3 and Manual_2 is 4.
 */
namespace NorveLor.Meters.MPI.MPI510
{
    internal enum DETECTED { YES, NO }
    internal enum TYP { LL, LN };
    internal enum UL { ul_12_5, ul_25, ul_50, empty };
    internal enum WA { Auto_Bad, Auto_OK, Manual_1 = 3, Manual_2 };
}
