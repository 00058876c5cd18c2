/*
 * Noise, limit and 25 V/50 V voltage enums. Each one defaults to its value-0 member.
 */
namespace NorveLor.Meters.MPI.MPI520.RE
{
    internal enum Noise //Zakłocenie
    {
        NOT_DETECTED,
        DETECTED
    }

    internal enum Limit //Przekroczone Imax
    {
        NOT_DETECTED,
        DETECTED
    }

    internal enum VOLTAGE
    {
        U25V,
        U50V,
    }

}
