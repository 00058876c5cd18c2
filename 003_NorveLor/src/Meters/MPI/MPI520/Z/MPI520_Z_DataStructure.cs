/*
 * A noise flag and an LN/LL measurement type, both defaulting to member 0.
 */
namespace NorveLor.Meters.MPI.MPI520.Z
{
    internal enum Noise			// zakłócenie
    {
        NOT_DETECTED,
        DETECTED
    }

    internal enum TypPomiaru
    {
        LN,
        LL,
    }
}
