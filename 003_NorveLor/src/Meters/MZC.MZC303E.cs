/*
 * Decodes replies from the MZC-303E meter, whose bytes arrive as pairs of nibbles. Every method
 * that reads raw replies first packs those pairs into whole bytes. ParseVersionFrame identifies
 * the meter from its version reply. EnableMeter turns the packed serial bytes into an unlock
 * command, and CheckEnableMeter checks the meter's answer to it. ParseData reads two packed floats
 * from a stored record and computes the fault currents and, when a phase angle is present, Rs and
 * Xs. Format then turns each value into text using the range tables from Ranges, and the names
 * shown for the results come from the "header" XML data.
 */
using System;
using System.Data;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.Meters.MZC.MZC303E;
using NorveLor.Structures.Base;
using static NorveLor.Meters.MZC.MZC303E.Ranges;

namespace NorveLor.Meters
{
    class MZC303EParser
    {
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // A 36-byte reply packs down to 18 bytes, and the text checks below read up to
            // character 12 of those.
            if (data.Length != 36)
            {
                return null;
            }
            MeterBasicInformation basicInformation = new MeterBasicInformation();
            data = ConvertToSingleByteFormat(data, data.Length);
            string test = System.Text.Encoding.UTF8.GetString(data);
            Program_Log.LogError("Search: " + test.ToString() + ": MZC-303E");
            
            // The comparison starts at character 1, so the first packed character is ignored.
            if (test.Substring(1,7) != "ZC-30Xe")
            {
                return null;
            }

            // The name comes from the model enum, not from the reply text, so it always matches
            // the enum spelling.
            basicInformation.MeterName = Meter.MeterModel.MZC303E.ToString();
            basicInformation.SoftwareVersion = test.Substring(9, 4);

            return basicInformation;
        }

        public byte[] EnableMeter(byte[] data)
        {
            data = ConvertToSingleByteFormat(data, data.Length);
            // The security code is built from the first three packed bytes of the reply.
            byte[] code = CreateSequrityCode(data, 0);
            // The frame holds command byte 78 followed by all five code bytes, passed through
            // Crc.Add.
            return Crc.Add(new byte[] { 78,
                code[0],code[1],code[2],code[3],code[4] });
        }

        public bool CheckEnableMeter(byte[] data)
        {
            data = ConvertToSingleByteFormat(data, data.Length);
            // Only the first packed byte is checked, and anything other than 6 counts as a
            // refusal.
            if (data[0] != 6)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a stored Zs record and returns its results as named entries, or an empty set when
        /// the record slot is blank. The data must hold at least 8 bytes: a packed float for Zs at
        /// offset 0 and, when present, a phase angle in radians at offset 4.
        /// </summary>
        public ResultSet ParseData(byte[] data, int cells)
        {
            bool doubleOption = false;

            // Four 0xFF bytes at the start mark an empty record, so an empty ResultSet is returned
            // before any float is decoded.
            if(data[0]==255 && data[1] == 255 && data[2] == 255 && data[3] == 255)
            {
                return new ResultSet();
            }

            // 0xFF in all of bytes 4 to 7 means there is no phase angle, and the record is read
            // with the RCD range tables instead.
            if (data[4] == 255 && data[5] == 255 && data[6] == 255 && data[7] == 255)
            {
                doubleOption = true;
            }

            float zs = MSP430ToFloat(data, 0);
            float phaseAngle = 0;
            float xs = 0;
            float rs = 0;
            float ik220 = 0;
            float ik230 = 0;
            
            
            // For zs of 0 or below the currents stay 0; for example, zs = 0.5 gives ik220 = 440
            // and ik230 = 460.
            if (zs > 0)
            {
                ik220 = (float)(220.0 / zs);
                ik230 = (float)(230.0 / zs);
            }

            ResultSet set = new ResultSet();
            Result result = new Result();
             
            if (doubleOption)
            {
                result.Identificator = MemoryStructure.ResultIdentificator.ZS;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_METHOD;
                // Inside this branch doubleOption is true, so the method is stored as RCD.
                result.Value = doubleOption ? "RCD" : "NORMAL";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_ZS;
                // A negative zs shows as "---" for every result that depends on it.
                if (zs < 0)
                {
                    result.Value = "---";
                }
                else
                {
                    NumericResultFormat resultFormat = Format(MZC30XZsRCDRanges,
                        zs);
                    result.Value = resultFormat.Value + " " + resultFormat.Unit;
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_IK220;
                if (zs < 0)
                {
                    result.Value = "---";
                }
                else
                {
                    NumericResultFormat resultFormat = Format(MZC30XIkRCDRanges, ik220);
                    result.Value = resultFormat.Value + " " + resultFormat.Unit;
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_IK230;
                if (zs < 0)
                {
                    result.Value = "---";
                }
                else
                {
                    NumericResultFormat resultFormat = Format(MZC30XIkRCDRanges, ik230);
                    result.Value = resultFormat.Value + " " + resultFormat.Unit;
                }
                set.Results.Add(result);

                
            }
            else
            {
                // Rs and Xs are the resistive and reactive parts, Zs·cos φ and Zs·sin φ. For
                // example, zs = 2 and φ = 0.5236 rad give rs ≈ 1.732 and xs ≈ 1.0.
                phaseAngle = MSP430ToFloat(data, 4);
                xs = (float)(zs * Math.Sin(phaseAngle));
                rs = (float)(zs * Math.Cos(phaseAngle));

                // The angle is converted to degrees only after Rs and Xs are computed, because
                // Math.Sin and Math.Cos take radians.
                phaseAngle = (float)(phaseAngle * 180.0 / Math.PI);
                result.Identificator = MemoryStructure.ResultIdentificator.ZS;
                result.Value = MemoryStructure.ResultIdentificator.function.ToString();
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_METHOD;
                result.Value = doubleOption ? "RCD" : "NORMAL";
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_ZS;
                if (zs < 0)
                {
                    result.Value = "---";
                }
                else
                {
                    NumericResultFormat resultFormat = Format(MZC30XZsRsXsRanges,
                        zs);
                    result.Value = resultFormat.Value + " " + resultFormat.Unit;
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_IK220;
                if (zs < 0)
                {
                    result.Value = "---";
                }
                else
                {
                    NumericResultFormat resultFormat = Format(MZC30XIkRanges, ik220);
                    result.Value = resultFormat.Value + " " + resultFormat.Unit;
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_IK230;
                if (zs < 0)
                {
                    result.Value = "---";
                }
                else
                {
                    NumericResultFormat resultFormat = Format(MZC30XIkRanges, ik230);
                    result.Value = resultFormat.Value + " " + resultFormat.Unit;
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_PHASEANGLE;
                if (zs < 0)
                {
                    result.Value = "---";
                }
                else
                {
                    NumericResultFormat resultFormat = Format(MZC30XPhaseAngleRanges, phaseAngle);
                    result.Value = resultFormat.Value + " " + resultFormat.Unit;
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_RS;
                if (zs < 0)
                {
                    result.Value = "---";
                }
                else
                {
                    NumericResultFormat resultFormat = Format(MZC30XZsRsXsRanges, rs);
                    result.Value = resultFormat.Value + " " + resultFormat.Unit;
                }
                set.Results.Add(result);

                result = new Result();
                result.Identificator = MemoryStructure.ResultIdentificator.ZS_XS;
                if (zs < 0)
                {
                    result.Value = "---";
                }
                else if (xs < 0)
                {
                    NumericResultFormat resultFormat = Format(MZC30XZsRsXsRanges, -xs);
                    result.Value = resultFormat.Value + " " + resultFormat.Unit;
                }
                else
                {
                    NumericResultFormat resultFormat = Format(MZC30XZsRsXsRanges, xs);
                    result.Value = resultFormat.Value + " " + resultFormat.Unit;
                }
                set.Results.Add(result);
            }

            // Each display name is looked up in the "header" data using the enum name of the
            // result's identificator.
            MetersXmlHandler xmlHandler = new MetersXmlHandler("header");
            for (int i = 0; i < set.Results.Count; i++)
            {
                set.Results[i].Name = xmlHandler.GetHeaderName(
                set.Results[i].Identificator.ToString());
            }
            return set;
        }

        /// <summary>
        /// Picks the first range with MinValue &lt;= value &lt; MaxValue, then divides the value by
        /// that range's Multiplicity and prints it with Resolution decimals. For example, 1500 in a
        /// range with Multiplicity 1000 and Resolution 2 becomes "1.50". Infinity and NaN give
        /// "error".
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges,
            float value)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return (new NumericResultFormat("error", "unknown", 0));
            }
            int index;
            // Underflow is judged against the first range's minimum, so the tables are expected to
            // be in ascending order.
            float minValue = ranges[0].MinValue;
            
            for (index = 0; index < ranges.Length; index++)
            {
                if (ranges[index].MinValue <= value && value < ranges[index].MaxValue)
                {
                    break;
                }
            }
            // A fixed en-US culture with a "." separator and no grouping keeps the text the same
            // on every machine locale.
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");
            cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
            cultureInfo.NumberFormat.NumberGroupSeparator = "";
            
            // When no range matches, the value lies either below the first range or at or above
            // the last range's maximum.
            if (index == ranges.Length)
            {
                if (value < minValue)
                {
                    return (new NumericResultFormat("UFL", "", 1));
                }
                NumericResultRangeFormat range = ranges[ranges.Length - 1];
                // Delta is half of the last shown digit. With MaxValue 20, Multiplicity 1 and
                // Resolution 0, delta is 0.5, so the text is built from 19.5 and marked with ">".
                float delta = 0.5f / (float)Math.Pow(10.0, range.Resolution);
               
                return (new NumericResultFormat(">" + ((range.MaxValue / range.Multiplicity) - 
                    delta).ToString("N" + range.Resolution, cultureInfo),
                    range.Unit, 1));
                
            }
            value = value / ranges[index].Multiplicity;
            return new NumericResultFormat(value.ToString("N" + ranges[index].Resolution,
                cultureInfo), ranges[index].Unit, ranges[index].Multiplicity);
        }

        /// <summary>
        /// Rearranges a float whose exponent fills byte 3 and whose sign is bit 7 of byte 2 into
        /// IEEE 754 little-endian order. For example, bytes 00 00 00 80 become 00 00 80 3F, which
        /// reads as 1.0.
        /// </summary>
        static float MSP430ToFloat(byte[] data, int index)
        {
            //MSP430
            byte[] result = new byte[] {data[index],data[index+1],
                0,0};
            // The exponent is lowered by one, except when it is 0, so that a zero exponent stays
            // zero.
            byte exp = data[index + 3];
            if (exp != 0)
            {
                exp--;
            }
            result[2] = (byte)(data[index + 2] & 127);
            // The exponent's low bit becomes bit 7 of IEEE byte 2, above the top seven mantissa
            // bits.
            if ((exp & 1) != 0)
            {
                result[2] |= 128;
            }
            // The remaining exponent bits fill the low seven bits of byte 3, and the sign from
            // byte 2 moves to its top bit.
            result[3] = (byte)((exp >> 1) & 127);
            if ((data[index + 2] & 128) != 0)
            {
                result[3] |= 128;
            }
            
            return LsbBytesToFloat(result, 0);
        }

        public static float LsbBytesToFloat(byte[] data, int index)
        {
            // BinaryReader.ReadSingle reads little-endian, so the bytes must already be in
            // LSB-first order, as built above.
            BinaryReader reader = new BinaryReader(new MemoryStream(data, index, 4));
            return reader.ReadSingle();
        }

        /// <summary>
        /// Packs each input byte pair into one byte, high nibble first: {0x03, 0x0A} becomes 0x3A.
        /// An odd final byte is dropped, and only the first length bytes are read.
        /// </summary>
        public byte[] ConvertToSingleByteFormat(byte[] data, int length)
        {
            byte[] result = new byte[length >> 1];
            for (int i = 0; i < result.Length; i++)
            {
                // Taking element [0] of BitConverter.GetBytes(int) keeps the low 8 bits on a
                // little-endian machine, so an odd byte above 0x0F would overlap the high nibble.
                result[i] = BitConverter.GetBytes(data[i << 1] << 4 |
                    data[((i << 1) + 1)])[0];
            }
            return result;
        }

        /// <summary>
        /// Builds a five-byte code from three serial bytes starting at offset. Two CRC bytes go in
        /// front of the serial bytes, and then every byte is XORed with the fixed key at the same
        /// position.
        /// </summary>
        byte[] CreateSequrityCode(byte[] serial, int offset)
        {
            byte[] key = new byte[] { 0x8A, 0x3E, 0x12, 0x9F, 0x14 };
            // Masking with 0xFF has no effect on a byte value.
            byte[] data = new byte[] { 0, 0, (byte)(serial[offset] & 0xFF),
                (byte)(serial[offset+1] & 0xFF),
                (byte)(serial[offset+2] & 0xFF)};

            uint crc = Crc.Calculate(data, 2, 3);

            // The CRC is placed low byte first in slots 0 and 1; bits above 16 are dropped by the
            // byte cast.
            data[0] = (byte)(crc & 0xFF);
            data[1] = (byte)((crc >> 8));

            for (int i =0;i<data.Length;i++)
            {
                data[i] = (byte)(data[i] ^ key[i]);
            }
            return data;
        }


    }

    
}
