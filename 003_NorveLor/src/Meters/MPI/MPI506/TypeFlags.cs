/*
 * Decodes a 32-bit type-flag field into a list of ETypeFlags, once, in the constructor, according
 * to the measurement kind passed in. The same bit means different things for different kinds. For
 * example, bit 8 becomes RCD_AC for RCD records, Z_LOOP_LN for loop records, RE_UN_25V for RE and
 * RISO_100V for RISO, so the kind decides which generator runs. For rcont and any other kind the
 * list stays empty. RCDMeasurement, RISO and ZLoop test membership with Contains, so list order
 * carries no meaning for them.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace NorveLor.Meters.MPI.MPI506
{
    class TypeFlags
    {
        private List<ETypeFlags> m_flags;
        private BitArray m_bits;
        private MeasureType m_type;

        public TypeFlags(BitArray bits, MeasureType type)
        {
            m_bits = bits;
            m_type = type;
            m_flags = new List<ETypeFlags>();

            switch (type)
            {
                case MeasureType.riso:
                    generateRisoFlags();
                    break;
                case MeasureType.re:
                    generateReFlags();
                    break;
                case MeasureType.rcd:
                    generateRcdFlags();
                    break;
                case MeasureType.zLoop:
                    generateZLoopFlags();
                    break;
                case MeasureType.rcont:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mostly one bit per flag, with bits 15, 19 and 23 not mapped. The UL bits 20–22 and the
        /// current bits 24–29 are decoded independently, so more than one flag per group can be
        /// present; RCDMeasurement.setRE then takes the first in its own order. Bit 16 is tested
        /// after bits 17 and 18, which only changes its position in the list.
        /// </summary>
        private void generateRcdFlags()
        {
            if (m_bits[0])
                m_flags.Add(ETypeFlags.RCD_PHASE_180);

            if (m_bits[1])
                m_flags.Add(ETypeFlags.RCD_TA_MUL_0_5);

            if (m_bits[2])
                m_flags.Add(ETypeFlags.RCD_TA_MUL_1);

            if (m_bits[3])
                m_flags.Add(ETypeFlags.RCD_TA_MUL_2);

            if (m_bits[4])
                m_flags.Add(ETypeFlags.RCD_TA_MUL_5);

            if (m_bits[5])
                m_flags.Add(ETypeFlags.RCD_IA);

            if (m_bits[6])
                m_flags.Add(ETypeFlags.RCD_T_AI);

            if (m_bits[7])
                m_flags.Add(ETypeFlags.RCD_RE);

            if (m_bits[8])
                m_flags.Add(ETypeFlags.RCD_AC);

            if (m_bits[9])
                m_flags.Add(ETypeFlags.RCD_PRCD);

            if (m_bits[10])
                m_flags.Add(ETypeFlags.RCD_PRCD_S);

            if (m_bits[11])
                m_flags.Add(ETypeFlags.RCD_TYPE_SHORTTIME);

            if (m_bits[12])
                m_flags.Add(ETypeFlags.RCD_TYPE_SELECTIVE);

            if (m_bits[13])
                m_flags.Add(ETypeFlags.RCD_AUTO_FULL_A);

            if (m_bits[14])
                m_flags.Add(ETypeFlags.RCD_AUTO_FULL_AC);

            if (m_bits[17])
                m_flags.Add(ETypeFlags.RCD_AUTO_STDR_SIN);

            if (m_bits[18])
                m_flags.Add(ETypeFlags.RCD_AUTO_STDR_PULSE);

            if (m_bits[16])
                m_flags.Add(ETypeFlags.RCD_INV_FAIL);

            if(m_bits[20])
            {
                m_flags.Add(ETypeFlags.RCD_UL_12_5V);
            }

            if(m_bits[21])
            {
                m_flags.Add(ETypeFlags.RCD_UL_25V);
            }

            if(m_bits[22])
            {
                m_flags.Add(ETypeFlags.RCD_UL_50V);
            }

            if(m_bits[24])
            {
                m_flags.Add(ETypeFlags.RCD_10MA);
            }

            if(m_bits[25])
            {
                m_flags.Add(ETypeFlags.RCD_15MA);
            }

            if(m_bits[26])
            {
                m_flags.Add(ETypeFlags.RCD_30MA);
            }

            if(m_bits[27])
            {
                m_flags.Add(ETypeFlags.RCD_100MA);
            }

            if(m_bits[28])
            {
                m_flags.Add(ETypeFlags.RCD_300MA);
            }

            if(m_bits[29])
            {
                m_flags.Add(ETypeFlags.RCD_500MA);
            }

            // Bits 30 and 31 give the wave bias direction; RCDMeasurement uses their presence to
            // choose pulse keys over sine keys.
            if(m_bits[30])
            {
                m_flags.Add(ETypeFlags.RCD_WAVE_BIAS_PLUS);
            }

            if(m_bits[31])
            {
                m_flags.Add(ETypeFlags.RCD_WAVE_BIAS_MINUS);
            }
        }

        /// <summary>
        /// Only four bits carry meaning for loop records; ZLoop.type tests Z_LOOP_LPE first, so
        /// that flag wins over Z_LOOP_LPE_RCD.
        /// </summary>
        private void generateZLoopFlags()
        {
            if(m_bits[8])
            {
                m_flags.Add(ETypeFlags.Z_LOOP_LN);
            }

            if(m_bits[9])
            {
                m_flags.Add(ETypeFlags.Z_LOOP_LPE);
            }

            if(m_bits[10])
            {
                m_flags.Add(ETypeFlags.Z_LOOP_LPE_RCD);
            }

            if(m_bits[24])
            {
                m_flags.Add(ETypeFlags.Z_LOOP_RCD_AEV);
            }
        }

        private void generateReFlags()
        {
            if (m_bits[8])
                m_flags.Add(ETypeFlags.RE_UN_25V);

            if (m_bits[9])
                m_flags.Add(ETypeFlags.RE_UN_50V);

            if (m_bits[16])
                m_flags.Add(ETypeFlags.RE_3P);
        }

        /// <summary>
        /// Test voltage and mode bits each map to one flag. The two pair fields, however, are small
        /// codes spread across three bits each rather than one bit per conductor, so they are
        /// decoded with else-if chains that yield at most one flag per side.
        /// </summary>
        private void generateRisoFlags()
        {
            if (m_bits[8])
                m_flags.Add(ETypeFlags.RISO_100V);

            if (m_bits[9])
                m_flags.Add(ETypeFlags.RISO_250V);

            if (m_bits[10])
                m_flags.Add(ETypeFlags.RISO_500V);

            if (m_bits[11])
                m_flags.Add(ETypeFlags.RISO_1000V);

            if (m_bits[24])
                m_flags.Add(ETypeFlags.RISO_LN_PE);

            if (m_bits[27])
                m_flags.Add(ETypeFlags.RISO_PROBE_PROBE);

            if (m_bits[28])
                m_flags.Add(ETypeFlags.RISO_IEC);

            //Pair

            if (m_bits[18] && m_bits[17])
                m_flags.Add(ETypeFlags.RISO_PAIR_PEN_SPACE);
            else if (m_bits[18] && m_bits[16])
                m_flags.Add(ETypeFlags.RISO_PAIR_PE_SPACE);
            else if (m_bits[18])
                m_flags.Add(ETypeFlags.RISO_PAIR_N_SPACE);
            else if (m_bits[17] && m_bits[16])
                m_flags.Add(ETypeFlags.RISO_PAIR_L3_SPACE);
            else if (m_bits[16])
                m_flags.Add(ETypeFlags.RISO_PAIR_L1_SPACE);
            else if (m_bits[17])
                m_flags.Add(ETypeFlags.RISO_PAIR_L2_SPACE);

            // The second conductor code is in bits 19–21: 19 alone is L1, 20 alone L2, both
            // together L3, 21 alone N, 21 with 19 PE and 21 with 20 PEN. The first conductor uses
            // bits 16–18 the same way, with 18 in the role of 21. Combinations are tested before
            // single bits so they are not read as L1 or L2, and with all three bits set the PEN
            // test comes first and wins. Example: bits 16 and 17 give RISO_PAIR_L3_SPACE.
            if (m_bits[20] && m_bits[21])
                m_flags.Add(ETypeFlags.RISO_PAIR_SPACE_PEN);
            else if (m_bits[21] && m_bits[19])
                m_flags.Add(ETypeFlags.RISO_PAIR_SPACE_PE);
            else if (m_bits[19] && m_bits[20])
                m_flags.Add(ETypeFlags.RISO_PAIR_SPACE_L3);
            else if (m_bits[19])
                m_flags.Add(ETypeFlags.RISO_PAIR_SPACE_L1);
            else if (m_bits[20])
                m_flags.Add(ETypeFlags.RISO_PAIR_SPACE_L2);
            else if (m_bits[21])
                m_flags.Add(ETypeFlags.RISO_PAIR_SPACE_N);
        }

        /// <summary>
        /// Live list, filled once in the constructor; nothing in this class adds to it afterwards.
        /// </summary>
        public List<ETypeFlags> Flags
        {
            get
            {
                return m_flags;
            }
        }
    }
}
