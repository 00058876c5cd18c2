/*
 * In Noise and OVL, DETECTED is 0, so a default value reads as detected.
 */
namespace NorveLor.Meters.MZC.MZC304
{
    internal enum Noise
    {
        DETECTED,NOT_DETECTED,
    };

    internal enum OVL
    {
        DETECTED,
        NOT_DETECTED,
    };

    internal enum TypPomiaru
    {
        LL,
        LN,
    }

    internal enum TypPomiaru_RCD
    {
        ZLPE_RCD,
        ZLPE,
    }

    /// <summary>
    /// Cable codes step by 4 from 0x50 to 0x64. UKNOWN (0) is the default.
    /// </summary>
    internal enum CableType
    {
        UKNOWN = 0,
        L1_2m = 0x50,
        L5m = 0x54,
        L10m = 0x58,
        L20m = 0x5C,
        WS_01 = 0x60,
        WS_04 = 0x64,
    }
}
