/*
 * Turns a 32-bit result bit field into a list of EResults values once, at construction, and
 * derives a text verdict from that list. Each bit index maps to a fixed result; bits 12–19 are not
 * mapped and are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace NorveLor.Meters.MPI.MPI506
{
    class Results
    {
        private List<EResults> m_results;
        private BitArray m_bits;

        public Results(BitArray array)
        {
            m_bits = array;

            generateFlags();
        }

        /// <summary>
        /// A BitArray built from bytes numbers its bits least significant first, so bit 0 is the
        /// low bit of the first byte and bit 24 the low bit of the fourth. The list follows bit
        /// order, and several results can be present at once. An array shorter than 32 bits throws
        /// at the first index past its end.
        /// </summary>
        private void generateFlags()
        {
            m_results = new List<EResults>();
            if (m_bits[0])
            {
                m_results.Add(EResults.IEC_LN_INV); //Inverze sítě/chybná polarita sítě
            }
            if (m_bits[1])
            {
                m_results.Add(EResults.IEC_NO_CONT_N);
            }
            if (m_bits[2])
            {
                m_results.Add(EResults.IEC_NO_CONT_L);
            }
            if (m_bits[3])
            {
                m_results.Add(EResults.IEC_CONT_LTON);
            }
            if (m_bits[4])
            {
                m_results.Add(EResults.OBJECT_DISCONNECTED);
            }
            if (m_bits[5])
            {
                m_results.Add(EResults.OBJECT_SHORT_CIRCUIT); //Zkrat na objektu
            }
            if (m_bits[6])
            {
                m_results.Add(EResults.RPE_AUTOZERO_ON);
            }
            if (m_bits[7])
            {
                m_results.Add(EResults.PHASE_L1);
            }
            if (m_bits[8])
            {
                m_results.Add(EResults.PHASE_L2);
            }
            if (m_bits[9])
            {
                m_results.Add(EResults.PHASE_L3);
            }
            if (m_bits[10])
            {
                m_results.Add(EResults.PHASE_CONSISTENT); //Stejný sled fází
            }
            if (m_bits[11])
            {
                m_results.Add(EResults.PHASE_OPPOSITE); //Protilehlý sled fází
            }
            if (m_bits[20])
            {
                m_results.Add(EResults.INTERRUPTED); //Přerušeno uživatelem
            }
            if (m_bits[21])
            {
                m_results.Add(EResults.NOISE);
            }
            if (m_bits[22])
            {
                m_results.Add(EResults.L_N);
            }
            if (m_bits[23])
            {
                m_results.Add(EResults.L_L);
            }
            if (m_bits[24])
            {
                m_results.Add(EResults.PASS);
            }
            if (m_bits[25])
            {
                m_results.Add(EResults.FAIL);
            }
            if (m_bits[26])
            {
                m_results.Add(EResults.LIMIT);
            }
            if (m_bits[27])
            {
                m_results.Add(EResults.INPROGRESS);
            }
            if (m_bits[28])
            {
                m_results.Add(EResults.RX_RCONT_AUTOZERO_ON); //Aktivní autokompenzace RX pro rChodic
            }
            if (m_bits[29])
            {
                m_results.Add(EResults.LIMIT_I);
            }
            if (m_bits[30])
            {
                m_results.Add(EResults.HILE);
            }
            if (m_bits[31])
            {
                m_results.Add(EResults.EMPTY); //Prázdná paměť
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller that modifies it changes what
        /// Verdict sees.
        /// </summary>
        public List<EResults> ResultsFlags
        {
            get
            {
                return m_results;
            }
        }

        /// <summary>
        /// PASS outranks FAIL, so a record with both flags reads "GOOD"; with neither, even when
        /// EMPTY or INPROGRESS is set, it reads "---". RCDMeasurement compares against the literal
        /// "GOOD", so these strings must stay in step with it.
        /// </summary>
        public string Verdict
        {
            get
            {
                if(m_results.Contains(EResults.PASS))
                {
                    return "GOOD";
                } else if(m_results.Contains(EResults.FAIL))
                {
                    return "BAD";
                } else
                {
                    return "---";
                }
            }
        }
    }
}
