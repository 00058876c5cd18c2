/*
 * Decodes one ZLoop record. Header flags come from bytes 2–13 as in the other record types, and
 * six 6-byte readings run from offset 14 to 49, converted by DeciPat on each read. The type
 * property maps the loop type flags onto the result identifier under which the reading belongs,
 * while Noise and isLN_INV expose a single result flag and a single global flag. Reading F needs a
 * buffer of at least 50 bytes.
 */
using System;
using System.Linq;
using System.Collections;

namespace NorveLor.Meters.MPI.MPI506
{
    class ZLoop
    {
        private TypeFlags m_typeFlags;
        private GlobalFlags m_globalFlags;
        private Results m_results; 

        private byte[] m_data;

        private DeciPat m_deciPat;

        public ZLoop (byte[] data)
        {
            m_data = data;

            m_typeFlags = new TypeFlags(new BitArray(new byte[] { data[6], data[7], data[8], data[9] }),MeasureType.zLoop);
            m_globalFlags = new GlobalFlags(new BitArray(new byte[] { data[2], data[3], data[4], data[5] }),BitConverter.ToInt32(data,2));
            m_results = new Results(new BitArray(new byte[] { data[10], data[11], data[12], data[13] })); 

            m_deciPat = new DeciPat();
        }

        public string LoopZ
        {
            get 
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 14, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string LoopR
        {
            get 
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 20, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string LoopXl
        {
            get 
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 26, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string LoopZIk
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 32, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string U
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 38, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string F
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 44, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public bool Noise
        {
            get
            {
                // True when bit 21 of the result field was set.
                return m_results.ResultsFlags.Contains(EResults.NOISE);
            }
        }

        public bool isLN_INV
        {
            get
            {
                // Read from the global header in bytes 2–5, not from the result field.
                return m_globalFlags.EGlobalFlags.Contains(EGlobalFlags.LOOP_LN_INV);
            }
        }

        /// <summary>
        /// Z_LOOP_LPE is tested first, so it wins over Z_LOOP_LPE_RCD; the RCD case splits on
        /// Z_LOOP_RCD_AEV into ZRCDAEV or ZLPERCD. Every other case, including Z_LOOP_LN or no flag
        /// at all, falls through to ZLN, so ZLN is also the result for records with no recognised
        /// flag.
        /// </summary>
        public Structures.Base.MemoryStructure.ResultIdentificator type
        {
            get
            {
                if(m_typeFlags.Flags.Contains(ETypeFlags.Z_LOOP_LPE))
                {
                    return NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ZLPE;
                } else if(m_typeFlags.Flags.Contains(ETypeFlags.Z_LOOP_LPE_RCD))
                {
                    if(!m_typeFlags.Flags.Contains(ETypeFlags.Z_LOOP_RCD_AEV))
                    {
                        return NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ZLPERCD;
                    } else
                    {
                        return NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ZRCDAEV;
                    }
                }

                return NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ZLN;
            }
        }

        public Results Results
        {
            get
            {
                return m_results;
            }
        }
    }
}
