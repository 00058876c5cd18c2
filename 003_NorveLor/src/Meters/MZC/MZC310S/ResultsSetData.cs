/*
 * Wraps one raw MZC-310S result record and its timestamp, and tells whether the record carries
 * data.
 */
using System;

namespace NorveLor.Meters.MZC.MZC310S
{
    class ResultsSetData
    {
        private byte[] m_Data;
        private Int32 m_TimeStamp;

        public ResultsSetData(byte[] data, Int32 timeStamp)
        {
            m_Data = data;
            m_TimeStamp = timeStamp;
        }

        public Boolean IsEmpty()
        {
            if (m_Data == null)
            {
                return true;
            }
            // An empty array skips the loop and counts as empty, as does one filled with 0xFF. The
            // first other byte ends the scan with false.
            foreach (byte b in m_Data)
            {
                if (b != 0xFF)
                {
                    return false;
                }
            }
            return true;
        }

        public byte[] Data
        {
            get { return m_Data; }
        }

        public Int32 TimeStamp
        {
            get { return m_TimeStamp; }
        }
    }
}
