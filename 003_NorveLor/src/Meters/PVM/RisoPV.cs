/*
 * Turns a raw measurement record into a list of named text results. The buffer holds an 8-byte
 * millisecond count from the Unix epoch at offset 0. It also holds four 8-byte values at offsets
 * 8, 16, 24 and 32, which DeciSON.getValue turns into text. Bytes 40-41 are a flags word whose
 * lowest bit drives Noise. getResultSet appends a header entry, the four values, the noise flag
 * and the time to the caller's ResultSet, in that order, and returns the same object.
 */
using System;
using System.Collections;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters.PVM
{
    class RisoPV
    {
        public RisoPV(byte[] data)
        {
            Data = data;
            DeciSon = new DeciSON();
            // A buffer shorter than 42 bytes throws here. BitArray index 0 is the lowest bit of
            // byte 40.
            m_flags = new BitArray(new byte[] { data[40], data[41] });
        }

        /// <summary>
        /// Exceptions are swallowed, so a failure partway leaves only the results added before it,
        /// and the set is still returned.
        /// </summary>
        public ResultSet getResultSet(ResultSet resultset)
        {
            try
            {
                Result result = new Result();
                result = new Result();
                result.Identificator = ResultIdentificator.RISOPV;
                // The header entry's value is the text of ResultIdentificator.function, not a
                // reading.
                result.Value = Convert.ToString(ResultIdentificator.function);
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOPV_UISO;
                result.Value = Uiso;
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOPV_UOC;
                result.Value = Uoc;
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOPV_RISOPV_PLUS;
                result.Value = RisoPvPlus;
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOPV_RISOPV_MIN;
                result.Value = RisoPvMinus;
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOPV_NOISE;
                result.Value = Noise;
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOPV_TIME;
                result.Value = Time;
                resultset.Results.Add(result);
            }
            catch (Exception ezs)
            {

            }
            return resultset;
        }
        /// <summary>
        /// Decodes bytes 0-7 as milliseconds after the Unix epoch and formats them with the current
        /// culture. Any exception, such as a count beyond DateTime's range, gives an empty string.
        /// </summary>
        private string Time
        {
            get
            {
                try
                {
                    var milliseconds = BitConverter.ToUInt64(Data, 0);
                    var epoch = new DateTime(1970, 1, 1);
                    var dateTime = epoch.AddMilliseconds(milliseconds);
                    return dateTime.ToString();
                }
                catch (Exception ezs)
                {
                    return "";
                }

            }
        }
        private string Uiso
        {
            get
            {
                return DeciSon.getValue(new byte[] { Data[8], Data[9], Data[10], Data[11], Data[12], Data[13], Data[14], Data[15] });
            }
        }

        private string Uoc
        {
            get { return DeciSon.getValue(new byte[] { Data[16], Data[17], Data[18], Data[19], Data[20], Data[21], Data[22], Data[23] }); }
        }

        /// <summary>
        /// The plus and minus values sit in adjacent 8-byte blocks, 24-31 and 32-39, directly
        /// before the flags word.
        /// </summary>
        private string RisoPvPlus
        {
            get { return DeciSon.getValue(new byte[] { Data[24], Data[25], Data[26], Data[27], Data[28], Data[29], Data[30], Data[31] }); }
        }

        private string RisoPvMinus
        {
            get { return DeciSon.getValue(new byte[] { Data[32], Data[33], Data[34], Data[35], Data[36], Data[37], Data[38], Data[39] }); }
        }

        public string Noise
        {
            get
            {
                if (m_flags.Get(0))
                    return "YES";
                else
                    return "NO";
            }
        }

        private byte[] Data { get; set; }
        private DeciSON DeciSon { get; set; }
        private BitArray m_flags;
    }
}
