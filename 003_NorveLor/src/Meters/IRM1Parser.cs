/*
 * Turns meter reply bytes into either a MeterBasicInformation or a meter timestamp paired with a
 * ResultSet. Each method checks the reply length first and returns null or an empty pair when it
 * does not match. ParseData hands the measurement block to ParseIRMMeasurments and copies its
 * fields into eight results in a fixed order. IRM1 relies on that order when it reads Results[1]
 * as the recording number.
 */
namespace NorveLor.Meters {
using System;
using System.Collections.Generic;
using System.Text;
using Structures.Base;
using Structures;
using NorveLor.Meters.IRM.IRM1;

class IRM1Parser {
	/// <summary>
	/// Accepts only a 29-byte reply. Bytes 3-8 give the serial number, 9-11 the software version
	/// and 13-22 the meter name, all as ASCII; bytes 0-2, 12 and 23-28 are not read.
	/// </summary>
	public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length != 29)
            {
                return null;

            }
            MeterBasicInformation mInfo = new MeterBasicInformation();
            byte[] serialNumber = new byte[6];
            Array.Copy(data, 3, serialNumber, 0, 6);
            mInfo.SerialNumber = System.Text.Encoding.ASCII.GetString(serialNumber);

            byte[] softwareVersion = new byte[3];
            Array.Copy(data, 9, softwareVersion, 0, 3);
            mInfo.SoftwareVersion = System.Text.Encoding.ASCII.GetString(softwareVersion);

            byte[] meterName = new byte[10];
            Array.Copy(data, 13, meterName, 0, 10);
            mInfo.MeterName = System.Text.Encoding.ASCII.GetString(meterName);

            return mInfo;
        }

        /// <summary>
        /// A 61-byte reply (logger page) supplies a 52-byte block and a recording number. A 59-byte
        /// reply (cell page or config) supplies a 48-byte block and an empty recording number. Any
        /// other length, or any exception while parsing, returns the default pair:
        /// DateTime.MinValue with a null ResultSet, which IRM1 drops.
        /// </summary>
        public KeyValuePair<DateTime, ResultSet> ParseData(byte[] data)
        {
            KeyValuePair<DateTime, ResultSet> pair = new KeyValuePair<DateTime, ResultSet>();
            ResultSet result = new ResultSet();

            try
            {
                if (data.Length != 59 && data.Length != 61)
                {
                    return (new KeyValuePair<DateTime, ResultSet>());
                }

                if (data.Length == 61)
                {
                    byte[] data1 = new byte[52];
                    // The block is bytes 7 through 58; bytes 59 and 60 are not passed on.
                    Array.Copy(data, 7, data1, 0, 52);

                    IRM.IRM1.ParseIRMMeasurments measure = new IRM.IRM1.ParseIRMMeasurments(data1);
                    // The first result holds the name of the enum member function as text, not a
                    // measured value.
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM,
                        Value = MemoryStructure.ResultIdentificator.function.ToString(),
                    });
                    // Index 1 must stay the recording number, since IRM1 tests it for -1 to end a
                    // logger read.
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_MEASUREMENT_RECORDING_NUMBER,
                        Value = measure.MeasurementRecordingNumber,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_IRRADIANCE,
                        Value = measure.Irradiance,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_TEMP_PV,
                        Value = measure.TempPV,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_TEMP_AMBIENT,
                        Value = measure.TempAmbient,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_ALTITUDE_ANGLE,
                        Value = measure.AltitudeAngle,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_AZIMUTH,
                        Value = measure.Azimuth,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_TIME,
                        Value = measure.Time,
                    });
                    // The pair is built only after every result is added, so an exception partway
                    // through leaves the default pair rather than a partial record.
                    pair = new KeyValuePair<DateTime, ResultSet>(measure.DateTime, result);
                }
                else
                {
                    byte[] data1 = new byte[48];
                    // The block is bytes 7 through 54; bytes 55-58 are not passed on, though IRM1
                    // reads bytes 55-56 of the config reply as LastCellInBank.
                    Array.Copy(data, 7, data1, 0, 48);

                    IRM.IRM1.ParseIRMMeasurments measure = new IRM.IRM1.ParseIRMMeasurments(data1);
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM,
                        Value = MemoryStructure.ResultIdentificator.function.ToString(),
                    });
                    // Left empty for 59-byte replies, so TryParse in IRM1 fails and the end-of-log
                    // test never fires for them.
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_MEASUREMENT_RECORDING_NUMBER,
                        Value = "",
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_IRRADIANCE,
                        Value = measure.Irradiance,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_TEMP_PV,
                        Value = measure.TempPV,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_TEMP_AMBIENT,
                        Value = measure.TempAmbient,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_ALTITUDE_ANGLE,
                        Value = measure.AltitudeAngle,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_AZIMUTH,
                        Value = measure.Azimuth,
                    });
                    result.Results.Add(new Structures.Base.Result()
                    {
                        Identificator = MemoryStructure.ResultIdentificator.IRM_TIME,
                        Value = measure.Time,
                    });
                    pair = new KeyValuePair<DateTime, ResultSet>(measure.DateTime, result);

                }
            }
            catch (Exception)

            {
            }
            return pair;
        }

}}
