/*
 * Wraps one raw RCD record and slices it by fixed offsets. Bytes 2–5 become global flags, 6–9 type
 * flags and 10–13 results, all parsed once in the constructor. Bytes 14–19 and 20–25 hold two
 * packed readings that DeciPat decodes again on every property read. The record must be at least
 * 26 bytes long.
 */
using System;
using System.Collections;

namespace NorveLor.Meters.MPI.MPI506
{
    class RCD 
    {
        private TypeFlags m_typeFlags;
        private GlobalFlags m_globalFlags;
        private Results m_results;
        private byte[] m_data;
        private DeciPat m_deciPat;

        public RCD(byte[] data)
        {
            m_data = data;
            m_typeFlags = new TypeFlags(new BitArray(new byte[] { data[6], data[7], data[8], data[9] }), MeasureType.rcd);
            // Bytes 2–5 go in both as bits and as an int, so GlobalFlags' zero test and its bit
            // checks look at the same word.
            m_globalFlags = new GlobalFlags(new BitArray(new byte[] { data[2], data[3], data[4], data[5] }), BitConverter.ToInt32(data, 2));
            m_results = new Results(new BitArray(new byte[] { data[10], data[11], data[12], data[13] }));
            m_deciPat = new DeciPat();
        }

        public string Value1
        {
            get
            {
                // Copying the slice lets DeciPat index the reading from 0.
                byte[] deciValue = new byte[6];
                Array.Copy(m_data, 14, deciValue, 0, 6);
                return m_deciPat.getValue(deciValue);
            }
        }

        public string Value2
        {
            get
            {
                byte[] deciValue = new byte[6];
                Array.Copy(m_data, 20, deciValue, 0, 6);

                return m_deciPat.getValue(deciValue);
            }
        }



        public TypeFlags TypeFlags
        {
            get
            {
                return m_typeFlags;
            }
        }

        public GlobalFlags GlobalFlags
        {
            get
            {
                return m_globalFlags;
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
