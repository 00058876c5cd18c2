/*
 * Up holds _25V or _50V, and FP defaults to AUTO (0). Detected is NO = 0.
 */
namespace NorveLor.Meters.MRU.MRU120
{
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
    internal enum Detected
    {
        NO,
        YES,
    };
}
