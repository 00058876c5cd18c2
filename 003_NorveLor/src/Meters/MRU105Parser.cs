/*
 * Decodes MRU105 replies, which arrive as nibble pairs that ConvertToSingleByteFormat packs back
 * into bytes. ParseVersionFrame checks the meter's identity text. ParseData turns one cell record
 * into a ResultSet chosen by its type byte, reading its 4-byte value with MSP430ToFloat and
 * turning numbers into text with Format against range tables.
 */
using System;
using System.Text;
using NorveLor.Meters.MRU.MRU105;
using NorveLor.Structures.Base;
using System.IO;

namespace NorveLor.Meters
{
    internal class MRU105Parser
    {
        /// <summary>
        /// Returns null for fewer than 14 raw bytes or when the unpacked text does not start with
        /// "MRU-105". The name is taken from characters 0 to 6 and the software version from
        /// characters 9 to 12.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length < 14)
            {
                return null;
            }

            MeterBasicInformation basicInfo = new MeterBasicInformation();
            data = ConvertToSingleByteFormat(data, data.Length);
            string meterVersion = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + meterVersion.ToString() + ": MRU-105");
            if (!(meterVersion.Substring(0, 7) == @"MRU-105"))
            {
                return null;
            }

            basicInfo.MeterName = meterVersion.Substring(0, 7);

            basicInfo.SoftwareVersion = meterVersion.Substring(9, 4);

            return basicInfo;
        }

        /// <summary>
        /// The unpacked record holds a float in bytes 0 to 3, a type byte at 4, and, for type 47, a
        /// factor at 5. A record whose first four bytes are all 0xFF gives an empty ResultSet, as
        /// does an unknown type byte.
        /// </summary>
        public ResultSet ParseData(byte[] data)
        {
            ResultSet resultSet;
            Result Ret;
            NumericResultFormat ValueF;
            // Each Result's Name is looked up from its identificator's text through this handler.
            MetersXmlHandler str = new MetersXmlHandler("header");

            data = ConvertToSingleByteFormat(data, data.Length);
            if (data[0] == 0xff && data[1] == 0xff && data[2] == 0xff && data[3] == 0xff) return new ResultSet();

            // Types 6, 13, 29 and 15 each give a header result plus one resistance value and
            // differ only in identificator; type 47 gives a header plus two results.
            switch (data[4])
            {
                case 6:
                    resultSet = new ResultSet();
                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RE;
                    // The header's Value is the text of the enum member function.
                    Ret.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultSet.Results.Add(Ret);

                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RE2P_RE2P;
                    ValueF = Format(Ranges.EarthResistanceRanges, MSP430ToFloat(data, 0));
                    Ret.Value = ValueF.Value + " " + ValueF.Unit;
                    resultSet.Results.Add(Ret);
                    for (int i = 0; i < resultSet.Results.Count; i++)
                    {
                        resultSet.Results[i].Name = str.GetHeaderName(resultSet.Results[i].Identificator.ToString());

                    }
                    return resultSet;

                case 13:
                    resultSet = new ResultSet();
                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RE;
                    Ret.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultSet.Results.Add(Ret);

                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RE3P_RE3P;
                    ValueF = Format(Ranges.EarthResistanceRanges, MSP430ToFloat(data, 0));
                    Ret.Value = ValueF.Value + " " + ValueF.Unit;
                    resultSet.Results.Add(Ret);
                    for (int i = 0; i < resultSet.Results.Count; i++)
                    {
                        resultSet.Results[i].Name = str.GetHeaderName(resultSet.Results[i].Identificator.ToString());

                    }
                    return resultSet;

                case 29:
                    resultSet = new ResultSet();
                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RE;
                    Ret.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultSet.Results.Add(Ret);

                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RE3PC_RE3PC;
                    ValueF = Format(Ranges.EarthResistanceRanges, MSP430ToFloat(data, 0));
                    Ret.Value = ValueF.Value + " " + ValueF.Unit;
                    resultSet.Results.Add(Ret);
                    for (int i = 0; i < resultSet.Results.Count; i++)
                    {
                        resultSet.Results[i].Name = str.GetHeaderName(resultSet.Results[i].Identificator.ToString());

                    }
                    return resultSet;

                case 15:
                    resultSet = new ResultSet();
                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RE;
                    Ret.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultSet.Results.Add(Ret);

                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RE4P_RE4P;
                    ValueF = Format(Ranges.EarthResistanceRanges, MSP430ToFloat(data, 0));
                    Ret.Value = ValueF.Value + " " + ValueF.Unit;
                    resultSet.Results.Add(Ret);
                    for (int i = 0; i < resultSet.Results.Count; i++)
                    {
                        resultSet.Results[i].Name = str.GetHeaderName(resultSet.Results[i].Identificator.ToString());

                    }
                    return resultSet;

                case 47:
                    resultSet = new ResultSet();
                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RO;
                    Ret.Value = MemoryStructure.ResultIdentificator.function.ToString();
                    resultSet.Results.Add(Ret);

                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RO_RO;
                    // The value is 2π × (data[5] + 1) × the stored float; with data[5] = 1 and a
                    // float of 10, that is about 125.66, and the distance below is 2.
                    ValueF = Format(Ranges.RoRanges, (float)(2 * Math.PI * (float)(data[5] + 1) * MSP430ToFloat(data, 0)));
                    Ret.Value = ValueF.Value + " " + ValueF.Unit;
                    resultSet.Results.Add(Ret);

                    Ret = new Result();
                    Ret.Identificator = MemoryStructure.ResultIdentificator.RO_RDIST;
                    ValueF = Format(Ranges.ElectrodeDistance, data[5] + 1);
                    Ret.Value = ValueF.Value + " " + ValueF.Unit;
                    resultSet.Results.Add(Ret);
                    for (int i = 0; i < resultSet.Results.Count; i++)
                    {
                        resultSet.Results[i].Name = str.GetHeaderName(resultSet.Results[i].Identificator.ToString());

                    }
                    return resultSet;

                default: return new ResultSet();
            }
        }

        /// <summary>
        /// Rearranges four bytes from another float layout into IEEE 754 little-endian order. Byte
        /// 3 is decremented unless it is 0. Its low bit becomes bit 7 of byte 2, its other bits
        /// shift into bits 0 to 6 of byte 3, and bit 7 of byte 2 moves to the top of byte 3. For
        /// example, {0, 0, 0x20, 0x82} becomes {0, 0, 0xA0, 0x40}, which is 5.0.
        /// </summary>
        static float MSP430ToFloat(byte[] data, int index)
        {
            byte[] TempData = new byte[] { 0, 0, 0, 0 };

            byte Temp = data[index + 3];
            if (Temp != 0)
            {
                Temp--;
            }
            TempData[0] = data[index + 0];                                                      // b0
            TempData[1] = data[index + 1];                                                      // b1
            TempData[2] = (byte)(data[index + 2] & 0x7f);                                        // b2
            if ((Temp & 0x01) != 0)
            {
                TempData[2] |= 0x80;                       // b24
            }
            TempData[3] = (byte)((Temp >> 1) & 0x7f);                                            // b31-25
            if ((data[index + 2] & 0x80) != 0)
            {
                TempData[3] |= 0x80;
            }
            return LsbBytesToFloat(TempData, 0);
        }

        static float LsbBytesToFloat(byte[] data, int index)
        {
            // BinaryReader.ReadSingle reads little-endian whatever the machine, and the four bytes
            // must start at index.
            BinaryReader readFlash = new BinaryReader(new MemoryStream(data, index, 4));
            return readFlash.ReadSingle();
        }

        /// <summary>
        /// Picks the first range with MinValue ≤ value &lt; MaxValue, divides by its Multiplicity,
        /// and formats with Resolution decimals: 1500 in a range with Multiplicity 1000 and
        /// Resolution 2 gives "1.50". NaN or Infinity gives "error". When no range matches, a value
        /// below ranges[0].MinValue gives "UFL", and anything else gives "&gt;" with the last
        /// range's top minus half a step. An empty ranges array throws.
        /// </summary>
        public static MRU.MRU105.NumericResultFormat Format(MRU.MRU105.NumericResultRangeFormat[] ranges, float value)
        {
            if (Single.IsInfinity(value) || Single.IsNaN(value))
            {
                return new MRU.MRU105.NumericResultFormat("error", "unknown", 0);
            }

            int i;
            float minValue = ranges[0].MinValue;
            for (i = 0; i < ranges.Length; i++)
            {
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                {
                    break;
                }
            }


            // A fixed culture with '.' and no group separator keeps the text the same on any
            // machine setting.
            System.Globalization.CultureInfo customCulture = new System.Globalization.CultureInfo("en-US");
            customCulture.NumberFormat.NumberDecimalSeparator = ".";
            customCulture.NumberFormat.NumberGroupSeparator = "";

            if (i == ranges.Length)
            {
                if (value < minValue)
                    return new MRU.MRU105.NumericResultFormat("UFL", "", 1);
                MRU.MRU105.NumericResultRangeFormat rangeFormat = ranges[ranges.Length - 1];
                float round = 0.5f / (float)Math.Pow(10, rangeFormat.Resolution);
                return new MRU.MRU105.NumericResultFormat(">" + ((rangeFormat.MaxValue / rangeFormat.Multiplicity) - round).ToString("N" + rangeFormat.Resolution, customCulture), rangeFormat.Unit, 1);
            }

            value /= ranges[i].Multiplicity;
            return new MRU.MRU105.NumericResultFormat(value.ToString("N" + ranges[i].Resolution, customCulture), ranges[i].Unit, ranges[i].Multiplicity);
        }

        /// <summary>
        /// Reverses ConvertToDoubleByteFormat: each pair becomes (high &lt;&lt; 4) | low, and only
        /// the low 8 bits are kept, so the top-bit marker shifts out. For example, {0x84, 0x0F}
        /// gives 0x4F. Only the first length bytes are used, and an odd last byte is dropped.
        /// </summary>
        public byte[] ConvertToSingleByteFormat(byte[] data, int length)
        {
            byte[] ret = new byte[length >> 1];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = BitConverter.GetBytes(((data[i << 1] << 4) | data[(i << 1) + 1]))[0];
            }
            return ret;
        }
    }
}
