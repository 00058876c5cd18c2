/*
 * Overflow, limit and noise flags, each defaulting to NOT_DETECTED (0).
 */
namespace NorveLor.Meters.MPI.MPI520.RSIO
{
    internal enum Ofl //Przekroczenie zakresu
    {
        NOT_DETECTED,
        DETECTED
    }

    /// <summary>
    /// Wire setups numbered 0–4: UNISHUKO is 3 and WIRE_2WIRE is 4.
    /// </summary>
    internal enum RisoWires
    {
        ISO1000_3WIRE,
        ISO1000_4WIRE,
        ISO1000_5WIRE,
        UNISHUKO,
        WIRE_2WIRE,
    }

    internal enum Limit // Przekroczony limit max sinusoida 12ma
    {
        NOT_DETECTED,
        DETECTED
    }

    internal enum Noise
    {
        NOT_DETECTED,
        DETECTED
    }
}
