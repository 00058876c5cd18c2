/*
 * Builds the named text results for one recorded measurement, optionally adding IrmSonde readings.
 * The buffer starts with an 8-byte millisecond time. Offsets 8-49 hold a 42-byte block that is
 * passed to IrmSonde when the type is uoc_irm. Two 8-byte values at 50-57 and 58-65 are decoded by
 * DeciSON.getValue. getResultSet appends the header, the two values, any IrmSonde results and the
 * time to the caller's ResultSet, in that order.
 */
using static NorveLor.Structures.Base.MemoryStructure;
using System;
using System.Data.SqlTypes;
using System.Security.Cryptography;
using System.Xml.Serialization;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PVM
{
    class Uoc
    {
        public Uoc(byte[] data, EMeasurementType type)
        {
            Data = data;
            Type = type;
            DeciSon = new DeciSON();
        }

        /// <summary>
        /// Exceptions are swallowed: results added before a failure stay, and later ones, including
        /// the time, are missing from the returned set.
        /// </summary>
        public ResultSet getResultSet(ResultSet resultset)
        {
            try
            {
                Result result = new Result();
                result = new Result();
                result.Identificator = ResultIdentificator.UOC;
                result.Value = Convert.ToString(ResultIdentificator.function);
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.UOC_UOC;
                result.Value = UocValue;
                resultset.Results.Add(result);
                result = new Result();
                result.Identificator = ResultIdentificator.UOC_UOC_STC;
                result.Value = UocstcValue;
                resultset.Results.Add(result);

                // Only uoc_irm adds the five IrmSonde values; other types go straight on to the
                // time.
                if (Type == EMeasurementType.uoc_irm)
                {
                    // Copies bytes 8-49, which lie between the time and the two values. Array.Copy
                    // throws if Data is shorter than 50 bytes, and the catch below absorbs that.
                    byte[] irmData = new byte[42];
                    Array.Copy(Data, 8, irmData, 0, 42);
                    IrmSonde irm = new IrmSonde(irmData);

                    result = new Result();
                    result.Identificator = ResultIdentificator.UOC_IRM_IRRADIANCE;
                    result.Value = irm.Irradiance;
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.UOC_IRM_TEMP_AMBIENT;
                    result.Value = irm.TempAmbient;
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.UOC_IRM_TEMP_PV;
                    result.Value = irm.TempPV;
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.UOC_IRM_AZIMUTH;
                    result.Value = irm.Azimuth;
                    resultset.Results.Add(result);
                    result = new Result();
                    result.Identificator = ResultIdentificator.UOC_IRM_ALTITUDE_ANGLE;
                    result.Value = irm.AltitudeAngle;
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.UOC_TIME;
                result.Value = Time;
                resultset.Results.Add(result);
            }
            catch (Exception ezs)
            {

            }
            return resultset;
        }

        /// <summary>
        /// Uses the same epoch-millisecond decoding as the time in RisoAc and RisoPV; any exception
        /// gives an empty string.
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

        /// <summary>
        /// This value sits after the 42-byte IrmSonde block, so it is at offset 50 whether or not
        /// the type is uoc_irm.
        /// </summary>
        private string UocValue
        {
            get { return DeciSon.getValue(new byte[] { Data[50], Data[51], Data[52], Data[53], Data[54], Data[55], Data[56], Data[57] }); }
        }

        private string UocstcValue
        {
            get { return DeciSon.getValue(new byte[] { Data[58], Data[59], Data[60], Data[61], Data[62], Data[63], Data[64], Data[65] }); }
        }
        private byte[] Data { get; set; }
        private EMeasurementType Type { get; set; }

        private DeciSON DeciSon { get; set; }
    }
}
