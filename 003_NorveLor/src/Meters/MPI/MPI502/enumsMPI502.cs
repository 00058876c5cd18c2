/*
 * Enums for MPI-502 measurements: the loop type, RCD mode, cable type and noise or overload flags.
 */
namespace NorveLor.Meters.MPI.MPI502
{
    enum TypPomiaru
    {
        LL,
        LN
    }
    enum TypPomiaru_RCD
    {
        ZLPE_RCD,
        ZLPE
    }

    enum CableType
    {
        UKNOWN = 0,
        /// <summary>
        /// Known cable codes step by 4, from 80 to 100; any other value has no name.
        /// </summary>
        L1_2m = 80,
        L5m = 84,
        L10m = 88,
        L20m = 92,
        WS_01 = 96,
        WS_04 = 100
    }

    enum Noise
    {
        /// <summary>
        /// `DETECTED` is 0, so a default value means detected.
        /// </summary>
        DETECTED=0,
        NOT_DETECTED
    }

    enum OVL
    {
        DETECTED=0,
        NOT_DETECTED
    }

   
}
