using System;
using System.Collections;
using System.Collections.Generic;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PVM
{
    class Clamp
    {
        /// <summary>
        /// Bits of bytes 74 and 75 in BitArray order, where bit 0 is the lowest bit of byte 74 and
        /// bit 8 the lowest bit of byte 75. Only bit 0 is read, by Range40A.
        /// </summary>
        private BitArray m_flags;
        /// <summary>
        /// Indexing bytes 74 and 75 here throws IndexOutOfRangeException for an array shorter than
        /// 76 bytes, and the constructor does not catch it. The array is kept by reference, so the
        /// getters decode whatever it holds when getResultSet runs.
        /// </summary>
        public Clamp(byte[] data, EMeasurementType type, bool isIRM)
        {
            Data = data;
            Type = type;
            ValueContainsIRM = isIRM;
            DeciSon = new DeciSON();
            m_flags = new BitArray(new byte[] { data[74], data[75] });
        }
        /// <summary>
        /// Maps each KEY_ string to the identifier for the current Type. Every GenerateProperty
        /// call builds it anew, so it always matches Type at the moment getResultSet runs.
        /// </summary>
        private Dictionary<string, MemoryStructure.ResultIdentificator> identificatorKey;
        /// <summary>
        /// Lookup keys into identificatorKey; each one names an output slot that getResultSet
        /// fills.
        /// </summary>
        private const string KEY_U = "U";
        private const string KEY_I = "I";
        private const string KEY_P = "P";
        private const string KEY_RANGE = "RANGE";
        private const string KEY_FUNCTION = "FUNCTION";
        private const string KEY_IRM_IRRADIANCE = "IRRADIANCE";
        private const string KEY_TEMP_AMBIENT = "TEMP_AMBIENT";
        private const string KEY_TEMP_PV = "TEMP_PV";
        private const string KEY_AZIMUTH = "AZIMUTH";
        private const string KEY_ALTITUDE_ANGLE = "ALTITUDE_ANGLE";
        private const string KEY_TIME = "TIME";

        /// <summary>
        /// Appends results to the passed set and returns that same set, in the order function, U,
        /// I, P, range flag, the five probe readings when ValueContainsIRM is true, then time. An
        /// exception partway through ends the additions at that point, but entries already added
        /// stay in the set and it is still returned.
        /// </summary>
        public ResultSet getResultSet(ResultSet resultset)
        {
            try
            {
                GenerateProperty();
                // The dictionary is empty only for clampdc_irm and for types with no case in
                // GenerateProperty, and those add no entries at all.
                if (identificatorKey.Count == 0)
                {
                    return resultset;
                }
                Result lcres = new Result();
                lcres = new Result();
                lcres.Identificator = identificatorKey[KEY_FUNCTION];
                // The function entry's value is the text of ResultIdentificator.function for every
                // clamp type; only its identifier differs between types.
                lcres.Value = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = identificatorKey[KEY_U];
                lcres.Value = U;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = identificatorKey[KEY_I];
                lcres.Value = I;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = identificatorKey[KEY_P];
                lcres.Value = P;
                resultset.Results.Add(lcres);
                lcres = new Result();
                lcres.Identificator = identificatorKey[KEY_RANGE];
                // Range40A yields YES or NO from flag bit 0.
                lcres.Value = Range40A;
                resultset.Results.Add(lcres);
                // Comes from the isIRM constructor argument, not from Type. The probe identifiers
                // are present in all four mapped types, so either setting finds its keys.
                if (ValueContainsIRM)
                {
                    byte[] irmdata = new byte[42];
                    // Bytes 8 to 49 form the probe block. Copying them makes IrmSonde's offsets 0
                    // to 39 line up with Data offsets 8 to 47.
                    Array.Copy(Data, 8, irmdata, 0, 42);
                    IrmSonde lcirm = new IrmSonde(irmdata);
                    lcres = new Result();
                    lcres.Identificator = identificatorKey[KEY_IRM_IRRADIANCE];
                    lcres.Value = lcirm.Irradiance;
                    resultset.Results.Add(lcres);
                    lcres = new Result();
                    lcres.Identificator = identificatorKey[KEY_TEMP_AMBIENT];
                    lcres.Value = lcirm.TempAmbient;
                    resultset.Results.Add(lcres);
                    lcres = new Result();
                    lcres.Identificator = identificatorKey[KEY_TEMP_PV];
                    lcres.Value = lcirm.TempPV;
                    resultset.Results.Add(lcres);
                    lcres = new Result();
                    lcres.Identificator = identificatorKey[KEY_AZIMUTH];
                    lcres.Value = lcirm.Azimuth;
                    resultset.Results.Add(lcres);
                    lcres = new Result();
                    lcres.Identificator = identificatorKey[KEY_ALTITUDE_ANGLE];
                    lcres.Value = lcirm.AltitudeAngle;
                    resultset.Results.Add(lcres);
                }
                lcres = new Result();
                lcres.Identificator = identificatorKey[KEY_TIME];
                // Time is added last whether or not the probe block was added.
                lcres.Value = Time;
                resultset.Results.Add(lcres);
            }
            catch (Exception ex)
            {
                
            }
            return resultset;
        }

        /// <summary>
        /// Builds a fresh identificatorKey for Type. Each of the four mapped cases adds the same
        /// eleven keys, in one of two orders, so every lookup in getResultSet succeeds for them.
        /// Because the dictionary is new on each call, Add never meets a duplicate key.
        /// </summary>
        private void GenerateProperty()
        {
            identificatorKey = new Dictionary<string, MemoryStructure.ResultIdentificator>();
            switch (Type)
            {
                case EMeasurementType.clampac_i:
                    {
                        identificatorKey.Add(KEY_FUNCTION, MemoryStructure.ResultIdentificator.ICLAMPAC);
                        identificatorKey.Add(KEY_U, MemoryStructure.ResultIdentificator.ICLAMPAC_UAC);
                        identificatorKey.Add(KEY_P, MemoryStructure.ResultIdentificator.ICLAMPAC_PAC);
                        identificatorKey.Add(KEY_I, MemoryStructure.ResultIdentificator.ICLAMPAC_IAC);
                        identificatorKey.Add(KEY_RANGE, MemoryStructure.ResultIdentificator.ICLAMPAC_RANGE40A);
                        identificatorKey.Add(KEY_IRM_IRRADIANCE, MemoryStructure.ResultIdentificator.ICLAMPAC_IRRADIANCE);
                        identificatorKey.Add(KEY_TEMP_AMBIENT, MemoryStructure.ResultIdentificator.ICLAMPAC_TEMP_AMBIENT);
                        identificatorKey.Add(KEY_TEMP_PV, MemoryStructure.ResultIdentificator.ICLAMPAC_TEMP_PV);
                        identificatorKey.Add(KEY_AZIMUTH, MemoryStructure.ResultIdentificator.ICLAMPAC_AZIMUTH);
                        identificatorKey.Add(KEY_ALTITUDE_ANGLE, MemoryStructure.ResultIdentificator.ICLAMPAC_ALTITUDE_ANGLE);
                        identificatorKey.Add(KEY_TIME, MemoryStructure.ResultIdentificator.ICLAMPAC_TIME);
                    } break;
                case EMeasurementType.clampac_p:
                    {
                        identificatorKey.Add(KEY_FUNCTION, MemoryStructure.ResultIdentificator.PCLAMPAC);
                        identificatorKey.Add(KEY_U, MemoryStructure.ResultIdentificator.PCLAMPAC_UAC);
                        identificatorKey.Add(KEY_P, MemoryStructure.ResultIdentificator.PCLAMPAC_PAC);
                        identificatorKey.Add(KEY_I, MemoryStructure.ResultIdentificator.PCLAMPAC_IAC);
                        identificatorKey.Add(KEY_RANGE, MemoryStructure.ResultIdentificator.PCLAMPAC_RANGE40A);
                        identificatorKey.Add(KEY_TIME, MemoryStructure.ResultIdentificator.PCLAMPAC_TIME);
                        identificatorKey.Add(KEY_IRM_IRRADIANCE, MemoryStructure.ResultIdentificator.PCLAMPAC_IRRADIANCE);
                        identificatorKey.Add(KEY_TEMP_AMBIENT, MemoryStructure.ResultIdentificator.PCLAMPAC_TEMP_AMBIENT);
                        identificatorKey.Add(KEY_TEMP_PV, MemoryStructure.ResultIdentificator.PCLAMPAC_TEMP_PV);
                        identificatorKey.Add(KEY_AZIMUTH, MemoryStructure.ResultIdentificator.PCLAMPAC_AZIMUTH);
                        identificatorKey.Add(KEY_ALTITUDE_ANGLE, MemoryStructure.ResultIdentificator.PCLAMPAC_ALTITUDE_ANGLE);
                    } break;
                case EMeasurementType.clampdc_i:
                    {
                        identificatorKey.Add(KEY_FUNCTION, MemoryStructure.ResultIdentificator.ICLAMPDC);
                        identificatorKey.Add(KEY_U, MemoryStructure.ResultIdentificator.ICLAMPDC_UDC);
                        identificatorKey.Add(KEY_P, MemoryStructure.ResultIdentificator.ICLAMPDC_PDC);
                        identificatorKey.Add(KEY_I, MemoryStructure.ResultIdentificator.ICLAMPDC_IDC);
                        identificatorKey.Add(KEY_RANGE, MemoryStructure.ResultIdentificator.ICLAMPDC_RANGE40A);
                        identificatorKey.Add(KEY_IRM_IRRADIANCE, MemoryStructure.ResultIdentificator.ICLAMPDC_IRRADIANCE);
                        identificatorKey.Add(KEY_TEMP_AMBIENT, MemoryStructure.ResultIdentificator.ICLAMPDC_TEMP_AMBIENT);
                        identificatorKey.Add(KEY_TEMP_PV, MemoryStructure.ResultIdentificator.ICLAMPDC_TEMP_PV);
                        identificatorKey.Add(KEY_AZIMUTH, MemoryStructure.ResultIdentificator.ICLAMPDC_AZIMUTH);
                        identificatorKey.Add(KEY_ALTITUDE_ANGLE, MemoryStructure.ResultIdentificator.ICLAMPDC_ALTITUDE_ANGLE);
                        identificatorKey.Add(KEY_TIME, MemoryStructure.ResultIdentificator.ICLAMPDC_TIME);
                    } break;
                case EMeasurementType.clampdc_p:
                    {
                        identificatorKey.Add(KEY_FUNCTION, MemoryStructure.ResultIdentificator.PCLAMPDC);
                        identificatorKey.Add(KEY_U, MemoryStructure.ResultIdentificator.PCLAMPDC_UDC);
                        identificatorKey.Add(KEY_P, MemoryStructure.ResultIdentificator.PCLAMPDC_PDC);
                        identificatorKey.Add(KEY_I, MemoryStructure.ResultIdentificator.PCLAMPDC_IDC);
                        identificatorKey.Add(KEY_RANGE, MemoryStructure.ResultIdentificator.PCLAMPDC_RANGE40A);
                        identificatorKey.Add(KEY_TIME, MemoryStructure.ResultIdentificator.PCLAMPDC_TIME);
                        identificatorKey.Add(KEY_IRM_IRRADIANCE, MemoryStructure.ResultIdentificator.PCLAMPDC_IRRADIANCE);
                        identificatorKey.Add(KEY_TEMP_AMBIENT, MemoryStructure.ResultIdentificator.PCLAMPDC_TEMP_AMBIENT);
                        identificatorKey.Add(KEY_TEMP_PV, MemoryStructure.ResultIdentificator.PCLAMPDC_TEMP_PV);
                        identificatorKey.Add(KEY_AZIMUTH, MemoryStructure.ResultIdentificator.PCLAMPDC_AZIMUTH);
                        identificatorKey.Add(KEY_ALTITUDE_ANGLE, MemoryStructure.ResultIdentificator.PCLAMPDC_ALTITUDE_ANGLE);
                    } break;
                // clampdc_irm falls through to default and leaves the dictionary empty, so
                // getResultSet adds nothing for that type.
                case EMeasurementType.clampdc_irm:
                default: break;
            }
        }

        /// <summary>
        /// Decodes the 8-byte record at offsets 50 to 57 anew on every read. DeciSON returns '---'
        /// when the record is all zero or its status marks it empty.
        /// </summary>
        private string U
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
        /// Same decoding for the record at offsets 58 to 65, directly after U.
        /// </summary>
        private string I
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
        /// Record at offsets 66 to 73, ending just before the flag bytes read in the constructor.
        /// </summary>
        private string P
        {
            get
            {
                return DeciSon.getValue(new byte[] {
                                   Data[66],
                                   Data[67],
                                   Data[68],
                                   Data[69],
                                   Data[70],
                                   Data[71],
                                   Data[72],
                                   Data[73]
                               });
            }
        }

        /// <summary>
        /// Reads bytes 0 to 7 as an unsigned 64-bit count in the host's byte order and adds it as
        /// milliseconds to the Unix epoch; for example, 1000 gives one second past midnight of that
        /// day. The text comes from DateTime.ToString in the current culture. A count beyond
        /// DateTime's range makes AddMilliseconds throw, and the catch turns that into an empty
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
        /// YES when bit 0 of byte 74 is set, NO otherwise; for example, byte 74 = 0x01 or 0x03
        /// gives YES and 0x02 gives NO.
        /// </summary>
        public string Range40A
        {
            get
            {
                if (m_flags.Get(0) == false)
                {
                    return "NO";
                }
                else
                {
                    return "YES";
                }
            }
        }

        /// <summary>
        /// Decides whether getResultSet decodes and adds the five probe readings.
        /// </summary>
        private bool ValueContainsIRM
        {
            get;
            set;
        }
        /// <summary>
        /// Raw record from the constructor, which every getter indexes at fixed offsets.
        /// </summary>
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
        private EMeasurementType Type
        {
            get;
            set;
        }
    }
}
