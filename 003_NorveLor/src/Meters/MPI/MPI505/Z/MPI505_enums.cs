/*
 * MPI-505 flags split by measurement into separate namespaces. Names like `Noise` and `OFL` repeat
 * across them as distinct types.
 */
namespace NorveLor.Meters.MPI.MPI505.Z
{
    enum TypPomiaru
    {
        LL,
        LN
    }

    enum Noise
    {
        DETECTED = 0,
        NOT_DETECTED
    }

}

namespace NorveLor.Meters.MPI.MPI505.RISO
{
    enum OFL
    {
        DETECTED = 0,
        NOT_DETECTED
    }

    enum Noise
    {
        DETECTED = 0,
        NOT_DETECTED
    }

    enum L{
        DETECTED = 0,
        NOT_DETECTED
    }

    enum T123
    {
        /// <summary>
        /// `SET` is 0, so a default value counts as set.
        /// </summary>
        SET = 0,
        NOT_SET
    }
}

namespace NorveLor.Meters.MPI.MPI505.RCONT
{
    enum OFL
    {
        DETECTED = 0,
        NOT_DETECTED
    }

    enum Noise
    {
        DETECTED = 0,
        NOT_DETECTED
    }
}

namespace NorveLor.Meters.MPI.MPI505.RCD
{
    enum OFL
    {
        DETECTED = 0,
        NOT_DETECTED
    }

    enum Verdict
    {
        /// <summary>
        /// `BAD` is 0, so an unassigned verdict reads as bad rather than `NOT_SET`.
        /// </summary>
        BAD = 0,
        GOOD,
        NOT_SET
    }

    enum RCDType
    {
        SELECTIVE = 0,
        GENERAL_PURPOSE
    }

    enum ULVoltage
    {
        /// <summary>
        /// Values 0 to 2 go in rising voltage order.
        /// </summary>
        UL12_5 = 0,
        UL25V,
        UL50V
    }
}
