/*
 * Decodes one RISO record: flag headers from bytes 2–13, two 16-bit counters at offsets 14 and 16,
 * and three 6-byte readings at 18, 24 and 30 that DeciPat converts on each read. PairName turns
 * the decoded pair flags into a label such as "L1-N", falling back on a global wiring flag when no
 * pair flag is set. The buffer needs at least 36 bytes for ValueIISO.
 */
using System;
using System.Linq;
using System.Collections;

namespace NorveLor.Meters.MPI.MPI506
{
    class RISO
    {
        private ushort m_TimeCurrent; 
        private ushort m_TimeTotal;

        private TypeFlags m_typeFlags;
        private GlobalFlags m_globalFlags;
        private Results m_results; 

        private byte[] m_data;

        private DeciPat m_deciPat;

        public RISO (byte[] data)
        {
            m_data = data;

            m_typeFlags = new TypeFlags(new BitArray(new byte[] { data[6], data[7], data[8], data[9] }),MeasureType.riso);
            m_globalFlags = new GlobalFlags(new BitArray(new byte[] { data[2], data[3], data[4], data[5] }),BitConverter.ToInt32(data,2));
            m_results = new Results(new BitArray(new byte[] { data[10], data[11], data[12], data[13] })); 
            // The counters take the four bytes right after the result flags, which moves the first
            // reading from offset 14, as in the other record types, to 18. BitConverter reads them
            // in the machine's byte order.
            m_TimeCurrent = BitConverter.ToUInt16(data, 14);
            m_TimeTotal = BitConverter.ToUInt16(data, 16);

            m_deciPat = new DeciPat();
        }

        public Results ResultsFlags
        {
            get
            {
                return m_results;
            }
        }

        public GlobalFlags GlobalFlags
        {
            get
            {
                return m_globalFlags;
            }
        }

        public TypeFlags TypeFlags
        {
            get
            {
                return m_typeFlags;
            }
        }

        public ushort TimeCurrent
        {
            get
            {
                return m_TimeCurrent;
            }
        }

        public ushort TimeTotal
        {
            get
            {
                return m_TimeTotal;
            }
        }

        public string ValueRISO
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 18, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string ValueUISO
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 24, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string ValueIISO
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 30, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        /// <summary>
        /// The label is built from two independent parts: the first conductor followed by a dash,
        /// then the second conductor, each taking the first matching flag. TypeFlags sets at most
        /// one flag per part, so for example bits 16 and 21 give "L1-" plus "N", that is "L1-N". If
        /// only the first part is present, the label is partial, such as "L1-".
        /// </summary>
        public string PairName
        {
            get
            {
                string retVal = "";

                if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_L1_SPACE))
                {
                    retVal += "L1-";
                }
                else if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_L2_SPACE))
                {
                    retVal += "L2-";
                }
                else if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_L3_SPACE))
                {
                    retVal += "L3-";
                }
                else if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_N_SPACE))
                {
                    retVal += "N-";
                }
                else if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_PE_SPACE))
                {
                    retVal += "PE-";
                }
                else if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_PEN_SPACE))
                {
                    retVal += "PEN-";
                }

                if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_SPACE_L1))
                {
                    retVal += "L1";
                }
                else if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_SPACE_L2))
                {
                    retVal += "L2";
                }
                else if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_SPACE_L3))
                {
                    retVal += "L3";
                }
                else if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_SPACE_N))
                {
                    retVal += "N";
                }
                else if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_SPACE_PE))
                {
                    retVal += "PE";
                }
                else if (Flags.Flags.Contains(ETypeFlags.RISO_PAIR_SPACE_PEN))
                {
                    retVal += "PEN";
                }

                // An empty string means neither part matched; "---" marks that case so the
                // fallback below can test for it.
                string retVal2 = (retVal.Length == 0) ? "---" : retVal;

                // The wiring flag from the global header only replaces the placeholder, never a
                // decoded pair, so the pair bits take precedence.
                if (retVal2 == "---" && (this.GlobalFlags.EGlobalFlags.Contains(EGlobalFlags.WIRE_L_WS)))
                {
                    retVal2 = "LN-PE";
                }

                return retVal2;
            }
        }

        public Results Results
        {
            get
            {
                return m_results;
            }
        }

        /// <summary>
        /// Same object as TypeFlags; PairName reads the flags through this property.
        /// </summary>
        public TypeFlags Flags
        {
            get
            {
                return m_typeFlags;
            }
        }
    }
}
