/*
 * Enums for noise, RCD type, RISO wiring, UL voltage and verdict. None sets explicit values, so
 * each defaults to its first member.
 */
namespace NorveLor.Meters.MPI.MPI525
{
    internal enum Noise //Zakłócenie
    {
        NOT_DETECTED,
        DETECTED
    }

    internal enum RCDType
    {
        GENERAL_PURPOSE,       //Ogólnego przeznaczenia
        SHORT_DELAY,           //Zwłoczny krótkotrwale
        SELECTIVE,             //Selektywny
        /// <summary>
        /// ION_UNSEL is 3.
        /// </summary>
        ION_UNSEL,
    }

    /// <summary>
    /// Wire_2wire is 6 and Wire_4wire is 7. ISO2500_2Cable comes after them as 8, not next to the
    /// other cable members.
    /// </summary>
    internal enum RisoWires
    {
        ISO2500_3Wire,
        ISO2500_4Wire,
        ISO2500_5Wire,
        ISO2500_3Cable,
        ISO2500_4Cable,
        ISO2500_5Cable,
        Wire_2wire,
        Wire_4wire,
        ISO2500_2Cable,
    }

    internal enum ULVoltage
    {
        UL12_5,
        UL25V,
        UL50V,
    }
    internal enum Verdict
    {
        /// <summary>
        /// Jeszcze go nie ma
        /// </summary>
        NO_VERDICT,
        GOOD,
        BAD,
    };
}
