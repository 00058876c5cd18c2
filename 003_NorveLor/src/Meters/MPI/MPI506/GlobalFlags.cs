/*
 * Builds a list of EGlobalFlags from a 32-bit flag word. The constructor takes the word twice, as
 * a BitArray and as an int. A zero int yields a list holding only NONE; otherwise generateFlags
 * appends one enum value per recognised set bit, in ascending bit order. Bits 11, 16–19 and 23 and
 * above have no mapping, so a word with only those bits set gives an empty list rather than NONE.
 */
using System.Collections;
using System.Collections.Generic;

namespace NorveLor.Meters.MPI.MPI506
{
    class GlobalFlags
    {
        private List<EGlobalFlags> m_global;
        /// <summary>
        /// Bit n of a BitArray built from bytes is bit n % 8 of byte n / 8, so indices 0–7 come
        /// from the first byte passed in.
        /// </summary>
        private BitArray m_bits;

        /// <summary>
        /// Only the int decides the NONE path. The bits are read only when it is non-zero, and then
        /// the BitArray needs at least 23 bits.
        /// </summary>
        public GlobalFlags(BitArray bits, int value)
        {
            m_bits = bits;
            m_global = new List<EGlobalFlags>();

            if (value == 0)
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.NONE);
                return;
            }

            generateFlags();
        }


        /// <summary>
        /// Example: bytes 01 20 00 00 set bits 0 and 13, giving the list [LIMIT_DOWN, MAINS_220V].
        /// </summary>
        private void generateFlags()
        {
            if (m_bits[0])
            { 
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.LIMIT_DOWN);
            }
            if (m_bits[1])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.LIMIT_UP);
            }
            if (m_bits[2])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.MAINS_NEED);
            }
            if (m_bits[3])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.FREQ_60HZ);
            }
            if (m_bits[4])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.TIME_ADJUSTABLE);
            }
            if (m_bits[5])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.TIME_INF);
            }
            if (m_bits[6])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.WIRE_L_1_2M);
            }
            if (m_bits[7])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.WIRE_L_5M);
            }
            if (m_bits[8])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.WIRE_L_10M);
            }
            if (m_bits[9])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.WIRE_L_20M);
            }
            if (m_bits[10])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.WIRE_L_WS);
            }
            if (m_bits[12])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.MAINS_110V);
            }
            if (m_bits[13])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.MAINS_220V);
            }
            if (m_bits[14])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.MAINS_230V);
            }
            if (m_bits[15])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.MAINS_240V);
            }
            if (m_bits[20])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.HAZARD_WAIT_USER);
            }
            if (m_bits[21])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.IK_CALC_UN);
            }
            if (m_bits[22])
            {
                m_global.Add(NorveLor.Meters.MPI.MPI506.EGlobalFlags.LOOP_LN_INV);
            }
        }


        /// <summary>
        /// Returns the list instance itself, so changes made by a caller are seen by every later
        /// reader.
        /// </summary>
        public List<EGlobalFlags> EGlobalFlags
        {
            get
            {
                return m_global;
            }
        }

    }
}
