/*
 * Decodes a fixed-layout measurement record held as a byte array into display values. The
 * constructor only stores the array, and every property reads its bytes each time it is called, so
 * a record that is too short fails only when a property touches a missing byte. The first eight
 * bytes are a millisecond count from 1970-01-01. Five eight-byte groups starting at offset 8 are
 * passed to DeciSON as strings, and bytes 50–51 hold a recording number.
 */
using System;

namespace NorveLor.Meters.IRM.IRM1
{
    internal class ParseIRMMeasurments
    {
        private byte[] Data { get; }
        private PVM.DeciSON DeciSon { get; }

        public ParseIRMMeasurments(byte[] data)
        {
            Data = data;
            DeciSon = new PVM.DeciSON();
        }

        public DateTime DateTime
        {
            get
            {
                DateTime result;
                try
                {
                    result = new DateTime(1970, 1, 1);
                    // A short array or a count past DateTime's range throws here, and the catch
                    // falls back to 1970-01-01 instead of passing the error on.
                    result = result.AddMilliseconds(BitConverter.ToUInt64(Data, 0));
                }
                catch (Exception e)
                {
                    result = new DateTime(1970, 1, 1);
                }
                return result;
            }
        }

        public string Time => GetTime();

        /// <summary>
        /// Uses the same decoding as DateTime, but a failure returns an empty string, and a success
        /// is formatted with the current culture.
        /// </summary>
        private string GetTime()
        {
            try
            {
                DateTime date = new DateTime(1970, 1, 1);
                date = date.AddMilliseconds(BitConverter.ToUInt64(Data, 0));
                return date.ToString();
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// These properties index Data with no guard, so a record shorter than the bytes they read
        /// throws IndexOutOfRangeException.
        /// </summary>
        public string Irradiance => DeciSon.getValue(new byte[] { Data[8], Data[9], Data[10], Data[11], Data[12], Data[13], Data[14], Data[15] });
        public string TempAmbient => DeciSon.getValue(new byte[] { Data[16], Data[17], Data[18], Data[19], Data[20], Data[21], Data[22], Data[23] });
        public string TempPV => DeciSon.getValue(new byte[] { Data[24], Data[25], Data[26], Data[27], Data[28], Data[29], Data[30], Data[31] });
        public string Azimuth => DeciSon.getValue(new byte[] { Data[32], Data[33], Data[34], Data[35], Data[36], Data[37], Data[38], Data[39] });
        public string AltitudeAngle => DeciSon.getValue(new byte[] { Data[40], Data[41], Data[42], Data[43], Data[44], Data[45], Data[46], Data[47] });
        /// <summary>
        /// The two bytes are read as a signed 16-bit value, so raw values above 32767 come out
        /// negative.
        /// </summary>
        public string MeasurementRecordingNumber => BitConverter.ToInt16(new byte[] { Data[50], Data[51] }, 0).ToString();
    }
}
