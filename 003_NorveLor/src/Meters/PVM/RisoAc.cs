/*
 * Turns a raw measurement record into a list of named text results. The buffer holds an 8-byte
 * millisecond count from the Unix epoch at offset 0. It also holds three 8-byte values at offsets
 * 8, 16 and 24, which DeciSON.getValue turns into text. Bytes 32-33 are a flags word whose lowest
 * bit drives Noise. getResultSet appends these to the caller's ResultSet in a fixed order and
 * returns that same object.
 */
using System;
using System.Data.SqlTypes;
using static NorveLor.Structures.Base.MemoryStructure;
using System.Collections;
using NorveLor.Structures.Base;
using System.Xml.Serialization;

namespace NorveLor.Meters.PVM
{
    class RisoAc
    {
        public RisoAc(byte[] data)
        {
            Data = data;
            DeciSon = new DeciSON();
            // A buffer shorter than 34 bytes throws here. BitArray index 0 is the lowest bit of
            // byte 32.
            m_flags = new BitArray(new byte[] { data[32], data[33] });
        }

        /// <summary>
        /// Any exception is swallowed, so the returned set keeps the results added before the
        /// failure and lacks the rest.
        /// </summary>
        public ResultSet getResultSet(ResultSet resultset)
        {
            try
            {
                Result result = new Result();
                result = new Result();
                result.Identificator = ResultIdentificator.RISOAC;
                // The first entry marks the kind of measurement; its value is the text of
                // ResultIdentificator.function, not a reading.
                result.Value = Convert.ToString(ResultIdentificator.function);
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOAC_UISO;
                result.Value = Uiso;
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOAC_IL;
                result.Value = Uoc;
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOAC_RISOAC;
                result.Value = Riso;
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOAC_NOISE;
                result.Value = Noise;
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.RISOAC_TIME;
                result.Value = Time;
                resultset.Results.Add(result);
            }
            catch (Exception ezs)
            {

            }
            return resultset;
        }

        private string Uiso
        {
            get { return DeciSon.getValue(new byte[] { Data[8], Data[9], Data[10], Data[11], Data[12], Data[13], Data[14], Data[15] }); }
        }

        private string Uoc
        {
            get { return DeciSon.getValue(new byte[] { Data[16], Data[17], Data[18], Data[19], Data[20], Data[21], Data[22], Data[23] }); }
        }

        private string Riso
        {
            get { return DeciSon.getValue(new byte[] { Data[24], Data[25], Data[26], Data[27], Data[28], Data[29], Data[30], Data[31] }); }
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

        /// <summary>
        /// Reads bytes 0-7 as an unsigned millisecond count from the Unix epoch and formats it with
        /// the current culture. A count too large for DateTime lands in the catch and gives an
        /// empty string.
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

        private byte[] Data { get; set; }
        private DeciSON DeciSon { get; set; }
        private BitArray m_flags;
    }
}
