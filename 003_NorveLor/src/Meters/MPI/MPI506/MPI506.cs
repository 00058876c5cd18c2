/*
 * MPI-506 result codes and global flags. Both enums are numbered implicitly in order, so inserting
 * or reordering a member shifts every value after it.
 */
using NorveLor.CommunicationHandlers.MessageHandlers;

namespace NorveLor.Meters.MPI.MPI506
{
    public enum EResults
    {
        /// <summary>
        /// The numbers in the trailing comments match the implicit values, ending with `EMPTY` at
        /// 23.
        /// </summary>
        IEC_LN_INV = 0,
        IEC_NO_CONT_N,// (1),
        IEC_NO_CONT_L,// (2),
        IEC_CONT_LTON,// (3),

        OBJECT_DISCONNECTED,// (4),
        OBJECT_SHORT_CIRCUIT,// (5),

        RPE_AUTOZERO_ON,//(6),

        PHASE_L1,// (7),
        PHASE_L2,// (8),
        PHASE_L3,// (9),
        PHASE_CONSISTENT,// (10),
        PHASE_OPPOSITE,// (11),

        INTERRUPTED,// (12),
        NOISE,// (13),

        L_N, // (14),
        L_L, // (15),

        PASS, // (16),
        FAIL,// (17),
        LIMIT, // (18),
        INPROGRESS, // (19),

        RX_RCONT_AUTOZERO_ON,// (20),
        LIMIT_I,// (21),

        HILE,// (22),

        EMPTY// (23)
    };

    /// <summary>
    /// These are sequential values from 0 to 18, not bits, so they cannot be combined with OR.
    /// </summary>
    public enum EGlobalFlags
    {
        NONE=0,
        LIMIT_DOWN,  //1
        LIMIT_UP,
        MAINS_NEED,
        FREQ_60HZ,
        TIME_ADJUSTABLE, //5
        TIME_INF,
        WIRE_L_1_2M,
        WIRE_L_5M,
        WIRE_L_10M,
        WIRE_L_20M,     //10
        WIRE_L_WS,
        MAINS_110V,
        MAINS_220V,
        MAINS_230V,
        MAINS_240V, //15
        HAZARD_WAIT_USER,
        IK_CALC_UN,
        LOOP_LN_INV
    };
}
