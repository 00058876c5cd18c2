/*
 * Turns a raw Isc record into labelled results on a ResultSet. It adds a function entry and two
 * DeciSON-decoded fields at offsets 50 to 65. When the type is isc_irm it also adds the five probe
 * readings from bytes 8 to 49, and it always ends with the timestamp from bytes 0 to 7. The time,
 * probe block and first two value fields sit at the same offsets as in Clamp.
 */
using System;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PVM
{
    class Isc
    {
        /// <summary>
        /// Type only decides whether the probe block is read. The record is kept by reference and
        /// decoded in getResultSet.
        /// </summary>
        public Isc(byte[] data, EMeasurementType type)
        {
            Data = data;
            Type = type;
            DeciSon = new DeciSON();
        }
        /// <summary>
        /// Entries go in the order function, ISC_ISC, ISC_ISC_STC, the probe readings for isc_irm,
        /// then time, and the same set is returned. An exception partway through, such as one from
        /// a short array, stops the additions but still returns the set with what was already
        /// added.
        /// </summary>
        public ResultSet getResultSet(ResultSet resultset)
        {
            try
            {
                Result lcres = new Result();
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ISC;
                lcres.Value = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ISC_ISC;
                lcres.Value = IscValue;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ISC_ISC_STC;
                lcres.Value = IscstcValue;
                resultset.Results.Add(lcres);
                // Any other type skips the probe block but still gets the time entry.
                if (Type == EMeasurementType.isc_irm)
                {
                    byte[] irmdata = new byte[42];
                    // Copies bytes 8 to 49 so that IrmSonde reads from offset 0. Data must reach
                    // index 49, or Array.Copy throws.
                    Array.Copy(Data, 8, irmdata, 0, 42);
                    IrmSonde lcirm = new IrmSonde(irmdata);
                    lcres = new Result();
                    lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ISC_IRM_IRRADIANCE;
                    lcres.Value = lcirm.Irradiance;
                    resultset.Results.Add(lcres);
                    lcres = new Result();
                    lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ISC_IRM_TEMP_AMBIENT;
                    lcres.Value = lcirm.TempAmbient;
                    resultset.Results.Add(lcres);
                    lcres = new Result();
                    lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ISC_IRM_TEMP_PV;
                    lcres.Value = lcirm.TempPV;
                    resultset.Results.Add(lcres);
                    lcres = new Result();
                    lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ISC_IRM_AZIMUTH;
                    lcres.Value = lcirm.Azimuth;
                    resultset.Results.Add(lcres);
                    lcres = new Result();
                    lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ISC_IRM_ALTITUDE_ANGLE;
                    lcres.Value = lcirm.AltitudeAngle;
                    resultset.Results.Add(lcres);
                }

                lcres = new Result();
                lcres.Identificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.ISC_TIME;
                lcres.Value = Time;
                resultset.Results.Add(lcres);
            }
            catch (Exception ex)
            {
            }
            return resultset;
        }


        /// <summary>
        /// Record at offsets 50 to 57.
        /// </summary>
        private string IscValue
        {
            get
            {
                return DeciSon.getValue(new byte[] {
                                   Data[50],
                                   Data[51],
                                   Data[52],
                                   Data[53],
                                   Data[54],
                                   Data[55],
                                   Data[56],
                                   Data[57]
                               });

            }
        }
        /// <summary>
        /// Record at offsets 58 to 65, so the array needs at least 66 bytes for this read.
        /// </summary>
        private string IscstcValue
        {
            get
            {
                return DeciSon.getValue(new byte[] {
                                   Data[58],
                                   Data[59],
                                   Data[60],
                                   Data[61],
                                   Data[62],
                                   Data[63],
                                   Data[64],
                                   Data[65]
                               });

            }
        }

        /// <summary>
        /// Bytes 0 to 7 as unsigned milliseconds since the Unix epoch, formatted in the current
        /// culture. The result is an empty string when the count is beyond DateTime's range.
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
        private EMeasurementType Type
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
