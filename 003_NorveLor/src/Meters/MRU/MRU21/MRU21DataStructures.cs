/*
 * Typ values start at 1 and EMPTY is 255, so 0 names no member.
 */
namespace NorveLor.Meters.MRU.MRU21
{
    internal enum Voltage
    {
        U50V,
        U25V,
    }

    internal enum Typ
    {
        RE_2P = 1,
        RE_3P = 2,
        RCONT = 3,
        EMPTY = 255,
    }

    internal enum Noise_ERROR_AutoZero
    {
        YES,
        NO,
    };
}
