/*
 * Decodes one RE record from a raw byte buffer with the shared header layout: global flags from
 * bytes 2–5, type flags from 6–9 decoded with the RE mapping, and result flags from 10–13. The
 * five readings Re, Rh, Rs, Err and Un sit in consecutive 6-byte fields from offset 14 to 43.
 * DeciPat decodes them on every read, so reading Un needs a buffer of at least 44 bytes.
 */
using System;
using System.Collections;

namespace NorveLor.Meters.MPI.MPI506
{
    class RE
    {
        private TypeFlags m_typeFlags;
        private GlobalFlags m_globalFlags;
        private Results m_results; 

        private byte[] m_data;

        private DeciPat m_deciPat;

        public RE (byte[] data)
        {
            m_data = data;

            m_typeFlags = new TypeFlags(new BitArray(new byte[] { data[6], data[7], data[8], data[9] }),MeasureType.re);
            // The same four bytes are passed twice: as a bit array and as a 32-bit integer read by
            // BitConverter in the machine's byte order.
            m_globalFlags = new GlobalFlags(new BitArray(new byte[] { data[2], data[3], data[4], data[5] }),BitConverter.ToInt32(data,2));
            m_results = new Results(new BitArray(new byte[] { data[10], data[11], data[12], data[13] })); 

            m_deciPat = new DeciPat();
        }

        public string Re
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 14, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string Rh
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 20, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string Rs
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 26, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string Err
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 32, temp, 0, 6);
                return m_deciPat.getValue(temp);
            }
        }

        public string Un
        {
            get
            {
                byte[] temp = new byte[6];
                System.Array.Copy(m_data, 38, temp, 0, 6);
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

        public TypeFlags Flags
        {
            get
            {
                return m_typeFlags;
            }
        }
    }
}
