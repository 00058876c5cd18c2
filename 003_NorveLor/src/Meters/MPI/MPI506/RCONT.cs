/*
 * Decodes one RCONT record from a raw byte buffer. The constructor reads bytes 2–5 as global
 * flags, 6–9 as type flags and 10–13 as result flags. The three readings are cut from 6-byte
 * fields at offsets 14, 20 and 26 and converted by DeciPat each time a property is read. The
 * buffer must hold at least 14 bytes to construct and 32 to read RcontMinus.
 */
using System;
using System.Collections;

namespace NorveLor.Meters.MPI.MPI506
{
    class RCONT
    {
        private TypeFlags m_typeFlags;
        private GlobalFlags m_globalFlags;
        private Results m_results; 

        private byte[] m_data;

        private DeciPat m_deciPat;

        public RCONT (byte[] data)
        {
            m_data = data;

            // With MeasureType.rcont the TypeFlags constructor generates no flags, so this list
            // stays empty.
            m_typeFlags = new TypeFlags(new BitArray(new byte[] { data[6], data[7], data[8], data[9] }),MeasureType.rcont);
            m_globalFlags = new GlobalFlags(new BitArray(new byte[] { data[2], data[3], data[4], data[5] }), BitConverter.ToInt32(data, 2));
            m_results = new Results(new BitArray(new byte[] { data[10], data[11], data[12], data[13] }));

            m_deciPat = new DeciPat();
            
        }

        public string RcontValue
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 14, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string RcontPlus
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 20, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string RcontMinus
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 26, temp, 0, 6);
                return m_deciPat.getValue(temp);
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
