/*
 * An LL/LN measurement type and a noise flag. Noise defaults to DETECTED (0).
 */
namespace NorveLor.Meters.MZC.MZC306
{
    internal enum TypPomiaru
    {
        LL,
        LN,
    }

    internal enum Noise
    {
        DETECTED,
        NOT_DETECTED,
    };
}
