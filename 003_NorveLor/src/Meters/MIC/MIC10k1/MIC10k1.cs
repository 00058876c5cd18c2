/*
 * Enums for MIC-10k1 results: a verdict, insulation measurement types, the absorption ratio pair
 * and a current or voltage choice.
 */
namespace NorveLor.Meters.MIC.MIC10k1
{
    public enum Verdict
    {
        NO_DECISION = 0,
        OK = 1,
        NOT_OK = 2,
        N_A = 3,
    }

    public enum TYPE_RISO
    {
        AutoISO_5000_3Wire = 0,
        AutoISO_5000_4Wire = 1,
        AutoISO_5000_5Wire = 2,
        /// <summary>
        /// These continue the numbering from 3, so `Wire_2` is 6 and `Unknown` is 7.
        /// </summary>
        AutoISO_5000_3Cable,
        AutoISO_5000_4Cable,
        AutoISO_5000_5Cable,
        Wire_2,

        Unknown,
    };

    public enum Absorption_FLAG
    {
        AB1_AB2 = 0,
        DAR_PI = 1,
    }
    public enum GT_FLAG
    {
        Current = 0,
        Voltage = 1,
    }
}
