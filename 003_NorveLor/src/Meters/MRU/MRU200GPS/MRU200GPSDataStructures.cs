/*
 * Enums for the four letters N, S, E and W, TIMP, Detected, Up and FP. TIMP defaults to us_4, not
 * EMPTY, and FP defaults to AUTO.
 */
namespace NorveLor.Meters.MRU.MRU200GPS
{
    internal enum Kierunki
    {
        N, S, E, W
    }

    internal enum TIMP
    {
        us_4,
        us_8,
        us_10,
        EMPTY
    }

    internal enum Detected
    {
        NO,
        YES,
    };

    internal enum Up
    {
        _25V,
        _50V,
    };

    internal enum FP
    {
        AUTO,
        F16_2_3,
        F50,
        F60,
        F400,
    };

}
