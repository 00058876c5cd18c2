/*
 * Measurement options and measurement kinds for the MPI506 meter, as two int-based enums. Neither
 * enum sets explicit values, so members are numbered from 0 in the order they are declared. Moving
 * or inserting a member changes the value of every member after it.
 */
namespace NorveLor.Meters.MPI.MPI506
{
    /// <summary>
    /// Values run one by one from RISO_100V = 0 to RISO_PAIR_SPACE_PEN = 71. For example, RE_UN_25V
    /// = 7. They are not powers of two.
    /// </summary>
    public enum ETypeFlags : int
    {
        RISO_100V, RISO_250V, RISO_500V, RISO_1000V,
        RISO_LN_PE, RISO_PROBE_PROBE, RISO_IEC,
        RE_UN_25V, RE_UN_50V,
        Z_LOOP_LN, Z_LOOP_LPE, Z_LOOP_LPE_RCD, Z_LOOP_RCD_AEV,
        RPE_200mA, RPE_10A, RPE_25A, RPE_PRCD_S, RPE_PROBE, RPE_IEC,
        RPE_PROBE_PROBE,
        ILEAK_LN_INVERT, ILEAK_PRCD,
        ILEAK_CLAMPS,
        IP_ADAPTER,
        IL_W1_ONLY, IL_W2_ONLY,
        POWER_CLAMPS, POWER_VOLT_IEC, POWER_VOLT_T1,
        RCD_PHASE_180,
        RCD_TA_MUL_0_5, RCD_TA_MUL_1, RCD_TA_MUL_2, RCD_TA_MUL_5,
        RCD_IA, RCD_T_AI, RCD_RE, RCD_AC, RCD_PRCD, RCD_PRCD_S,
        RCD_TYPE_SHORTTIME, RCD_TYPE_SELECTIVE,
        RCD_AUTO_FULL_A, RCD_AUTO_FULL_AC, RCD_AUTO_STDR_SIN, RCD_AUTO_STDR_PULSE,
        RCD_INV_FAIL,
        RCD_UL_12_5V, RCD_UL_25V, RCD_UL_50V,
        RCD_10MA, RCD_15MA, RCD_30MA, RCD_100MA, RCD_300MA, RCD_500MA,
        RCD_WAVE_BIAS_PLUS, RCD_WAVE_BIAS_MINUS,
        IEC_INV_FAIL,
        RE_3P,
        RISO_PAIR_L1_SPACE, RISO_PAIR_L2_SPACE, RISO_PAIR_L3_SPACE, RISO_PAIR_N_SPACE, RISO_PAIR_PE_SPACE, RISO_PAIR_PEN_SPACE,
        RISO_PAIR_SPACE_L1, RISO_PAIR_SPACE_L2, RISO_PAIR_SPACE_L3, RISO_PAIR_SPACE_N, RISO_PAIR_SPACE_PE, RISO_PAIR_SPACE_PEN
    };

    /// <summary>
    /// none is 0 and is the default value. rln is 1, and the last member, rcontRX, is 30.
    /// </summary>
    public enum MeasureType : int
    {
        none, rln, rpe, riso, isub,
        ipe, idelta, it, il, iec,
        power, rcd, prcd, checkObject,
        ip, weldUR, weldUP,
        rpeAutoZero, initTest, iClamps,
        risoWelderLNW, risoWelderPEW,
        ur, pelv, zLoop, u,
        rcont, rx, phase, re,
        rcontRX
    };
}
