/*
 * Turns a raw Rcont record into labelled results on a ResultSet. It adds a function entry, three
 * DeciSON-decoded fields at offsets 8 to 31, and the timestamp from bytes 0 to 7. Its first fields
 * use the same offsets as Diode's, and the record needs at least 32 bytes.
 */
using System;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PVM
{
    class Rcont
    {
        /// <summary>
        /// Stores the record by reference; decoding waits until getResultSet reads the properties.
        /// </summary>
        public Rcont(byte[] data)
        {
            Data = data;
            DeciSon = new DeciSON();
        }
        /// <summary>
        /// Adds entries in the order function, RCONT_R, RCONT_RF, RCONT_RR, time, and returns the
        /// set it received. If a read throws, the entries before it stay and the rest are not
        /// added.
        /// </summary>
        public ResultSet getResultSet(ResultSet resultset)
        {
            try
            {
                Result lcres = new Result();
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT;
                // The value is the text of ResultIdentificator.function; the RCONT identifier is
                // what marks the entry as belonging to this type.
                lcres.Value = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_R;
                lcres.Value = RcontValue;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_RF;
                lcres.Value = RcontFwd;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_RR;
                lcres.Value = RcontRev;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_TIME;
                lcres.Value = Time;
                resultset.Results.Add(lcres);
            }
            catch (Exception ex)
            {
            }
            return resultset;
        }
        /// <summary>
        /// Unsigned milliseconds from bytes 0 to 7, added to the Unix epoch. A count beyond
        /// DateTime's range makes AddMilliseconds throw, and the getter then returns an empty
        /// string.
        /// </summary>
        private string Time
        {
            get
            {
                try
                {
                    ulong time1 = BitConverter.ToUInt64(Data, 0);
                    DateTime baseTime = new DateTime(1970, 1, 1);
                    DateTime time = baseTime.AddMilliseconds(time1);
                    return time.ToString();
                }
                catch (Exception ex)
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Record at offsets 8 to 15, directly after the timestamp.
        /// </summary>
        private string RcontValue
        {
            get
            {
                return DeciSon.getValue(new byte[] {
                                   Data[8],
                                   Data[9],
                                   Data[10],
                                   Data[11],
                                   Data[12],
                                   Data[13],
                                   Data[14],
                                   Data[15]
                               });

            }
        }
        /// <summary>
        /// Record at offsets 16 to 23.
        /// </summary>
        private string RcontFwd
        {
            get
            {
                return DeciSon.getValue(new byte[] {
                                   Data[16],
                                   Data[17],
                                   Data[18],
                                   Data[19],
                                   Data[20],
                                   Data[21],
                                   Data[22],
                                   Data[23]
                               });

            }
        }

        /// <summary>
        /// Record at offsets 24 to 31, the last field read.
        /// </summary>
        private string RcontRev
        {
            get
            {
                return DeciSon.getValue(new byte[] {
                                   Data[24],
                                   Data[25],
                                   Data[26],
                                   Data[27],
                                   Data[28],
                                   Data[29],
                                   Data[30],
                                   Data[31]
                               });

            }
        }
        private byte[] Data
        {
            get;
            set;
        }
        private DeciSON DeciSon
        {
            get;
            set;
        }

    }
}
