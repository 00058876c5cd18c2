/*
 * A two-state noise enum whose default, value 0, is NOT_DETECTED.
 */
namespace NorveLor.Meters.MPI.MPI520.RCONT
{
    internal enum Noise //Zakłocenie
    {
        NOT_DETECTED,
        DETECTED
    }
}
