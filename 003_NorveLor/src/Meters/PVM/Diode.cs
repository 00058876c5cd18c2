/*
 * Turns a raw diode-test record into labelled results appended to a ResultSet. It adds a function
 * entry, four DeciSON-decoded 8-byte fields at offsets 8 to 39, and then the timestamp held in
 * bytes 0 to 7. The record must hold at least 40 bytes for every field to be read.
 */
using System;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PVM
{
    class Diode
    {
        /// <summary>
        /// Keeps a reference to the array; nothing is decoded until getResultSet reads the
        /// properties.
        /// </summary>
        public Diode(byte[] data)
        {
            Data = data;
            DeciSon = new DeciSON();
        }
        /// <summary>
        /// Adds entries in the order function, Uf, If, Ur, Ir, time, and returns the same set it
        /// received. A record too short for a field makes that getter throw; the catch ends the
        /// additions there and keeps the entries already added.
        /// </summary>
        public ResultSet getResultSet(ResultSet resultset)
        {
            try
            {
                Result lcres = new Result();
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.DIODE;
                // The value is the text of ResultIdentificator.function; the DIODE identifier is
                // what marks the entry as belonging to this type.
                lcres.Value = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.DIODE_UF;
                lcres.Value = Uf;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.DIODE_IF;
                lcres.Value = If;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.DIODE_UR;
                lcres.Value = Ur;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.DIODE_IR;
                lcres.Value = Ir;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.DIODE_TIME;
                lcres.Value = Time;
                resultset.Results.Add(lcres);
            }
            catch (Exception ex)
            {
            }
            return resultset;
        }

        /// <summary>
        /// Record at offsets 8 to 15, directly after the timestamp.
        /// </summary>
        private string Uf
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
        private string If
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
        /// Record at offsets 24 to 31.
        /// </summary>
        private string Ur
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
        /// <summary>
        /// Record at offsets 32 to 39, the last field read, so the array needs at least 40 bytes.
        /// </summary>
        private string Ir
        {
            get
            {
                return DeciSon.getValue(new byte[] {
                                   Data[32],
                                   Data[33],
                                   Data[34],
                                   Data[35],
                                   Data[36],
                                   Data[37],
                                   Data[38],
                                   Data[39]
                               });
            }
        }

        /// <summary>
        /// Bytes 0 to 7 as unsigned milliseconds added to the Unix epoch, formatted in the current
        /// culture. A count beyond DateTime's range throws inside AddMilliseconds and gives an
        /// empty string.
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
