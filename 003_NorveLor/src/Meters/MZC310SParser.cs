/*
 * Turns raw frames from MZC-family meters into displayable data. ParseVersionFrame checks a text
 * identity reply and pulls out the meter name and version. parseData decodes a fixed 34-byte
 * measurement frame into a ResultSet: it reads flag bytes and seven floats, then picks a two-pole
 * or four-pole set of results from the function bits. Every number goes through the static Format
 * method against range tables from Ranges, and each result finally gets its display name from a
 * header lookup keyed by the identificator's text. MZC310S floats are read big-endian through
 * tofloat; other models use BitConverter.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using NorveLor.Structures.Base;
using NorveLor.Meters.MZC.MZC310S;

namespace NorveLor.Meters
{
    class MZC310SParser
    {
        /// <summary>
        /// Accepts a reply only when its first eight characters spell MZC-310S. The name is those
        /// eight characters and the version is the four characters from index 9, skipping the one
        /// at index 8. Short or foreign replies return null.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Both substring reads reach index 12, so at least 14 bytes are required before the
            // decoded text is sliced.
            if (data.Length < 14)
                return null;
            MeterBasicInformation mbi = new MeterBasicInformation();
            string msg = Encoding.UTF8.GetString(data);
            Program_Log.LogError("Search: " + msg.ToString() + ": MZC-310S");
            if (msg.Substring(0, 8) != "MZC-310S")
                return null;
            mbi.MeterName = msg.Substring(0, 8);
            mbi.SoftwareVersion = msg.Substring(9, 4);
            return mbi;
        }

        /// <summary>
        /// Decodes one measurement frame for the given model. A frame that is not exactly 34 bytes,
        /// or that has neither function bit set, yields an empty ResultSet. Byte 0 bit 1 is the
        /// noise flag, byte 1 bits 0 and 1 choose the function, byte 2 holds the nominal voltage
        /// code and byte 3 is Ub. Bytes 4 to 31 hold seven four-byte floats in the order Un, Uz, F,
        /// Ik, Zs, Rs, Xs.
        /// </summary>
        public ResultSet parseData(byte[] data, Meter.MeterModel model)
        {
            if (data.Length != 34)
                return new ResultSet();
            ResultSet ret = new ResultSet();
            Result tempres = new Result();

            bool noise = (data[0] & 0x02) > 0;

            bool function_ck = (data[1] & 0x01) > 0;
            bool function_bs = (data[1] & 0x02) > 0;

            // MZC340PV always takes the four-pole branch, whatever byte 1 says.
            if (model == Meter.MeterModel.MZC340PV)
            {
                function_ck = false;
                function_bs = true;
            }

            // For MZC310S only bit 0 of byte 2 matters: 1 gives 230/400V and 0 gives 220/380V.
            // Other models use the whole byte as a code.
            int _310sul = (data[2] & 0x01);

            
            byte _Ub = data[3];

            float _Un;
            float _Uz;
            float _F;
            float _Ik;
            float _Zs;
            float _Rs;
            float _Xs;

            // MZC310S sends each float most significant byte first, so tofloat reverses the bytes.
            // Other models are read by BitConverter in the machine's own byte order.
            if (model == Meter.MeterModel.MZC310S)
            {
                _Un = tofloat(data, 4);
                _Uz = tofloat(data, 8);
                _F = tofloat(data, 12);
                _Ik = tofloat(data, 16);
                _Zs = tofloat(data, 20);
                _Rs = tofloat(data, 24);
                _Xs = tofloat(data, 28);
            }
            else
            {
                _Un = BitConverter.ToSingle(data, 4);
                _Uz = BitConverter.ToSingle(data, 8);
                _F = BitConverter.ToSingle(data, 12);
                _Ik = BitConverter.ToSingle(data, 16);
                _Zs = BitConverter.ToSingle(data, 20);
                _Rs = BitConverter.ToSingle(data, 24);
                _Xs = BitConverter.ToSingle(data, 28);
            }
          

            // If both function bits are set, the two-pole branch wins because it is checked first.
            if (function_ck)
            {
               
                //Set function
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS;
                tempres.Value = MemoryStructure.ResultIdentificator.function.ToString();
                ret.Results.Add(tempres);

                //Set Unom
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_UNOM;
                if (model == Meter.MeterModel.MZC310S)
                {
                    if (_310sul == 1)
                        tempres.Value = "230/400V";
                    else
                        tempres.Value = "220/380V";
                }
                else
                {
                    // Codes 0 to 7 map to nominal voltage pairs here, and unknown codes fall back
                    // to 230/400V. The four-pole branch also accepts code 8.
                    switch (data[2])
                    {
                        case 0:
                            tempres.Value = "110/190V";
                            break;
                        case 1:
                            tempres.Value = "115/200V";
                            break;
                        case 2:
                            tempres.Value = "127/220V";
                            break;
                        case 3:
                            tempres.Value = "220/380V";
                            break;
                        case 4:
                            tempres.Value = "230/400V";
                            break;
                        case 5:
                            tempres.Value = "240/415V";
                            break;
                        case 6:
                            tempres.Value = "290/500V";
                            break;
                        case 7:
                            tempres.Value = "400/690V";
                            break;
                        default:
                            tempres.Value = "230/400V";
                            break;
                    }
                }
                
                ret.Results.Add(tempres);

                //Set Un
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_UN;
                // Only this Format call is guarded: an exception or an underflow result shows
                // "---" instead of a number. The other Format calls in this method are not
                // wrapped.
                try 
                {
                    NumericResultFormat format = MZC310SParser.Format(Ranges.MZC310SVoltageRanges, _Un);
                    if(format.Value.Contains("UFL"))
                        tempres.Value = "---";
                    else
                        tempres.Value = format.Value + " " + format.Unit;
                }
                catch (Exception) 
                {
                    tempres.Value = "---";
                }

                ret.Results.Add(tempres);

                //Set ULN or ULL
                tempres = new Result();
                // The measured Uz result is labelled line-to-neutral or line-to-line by comparing
                // Un with the nominal setting. For example, code 4 with Un 230 gives ZS_ULN, and
                // code 4 with Un 400 gives ZS_ULL.
                tempres.Identificator = model == Meter.MeterModel.MZC310S ? generateInentificatorMZC310S(_Un) : generteIdentificatorOther(_Un, data[2]);
                NumericResultFormat nfTemp = MZC310SParser.Format(Ranges.MZC310SVoltageRanges, _Uz);
                tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                ret.Results.Add(tempres);

                //SET F
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_F;
                nfTemp = MZC310SParser.Format(Ranges.MZC310SFrequencyRanges, _F);
                tempres.Value = nfTemp.Value+" "+nfTemp.Unit;
                ret.Results.Add(tempres);

                //SET Ik
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_2P_IK;
                nfTemp = MZC310SParser.Format(Ranges.MZC310SIk2PRanges, _Ik);
                tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                ret.Results.Add(tempres);

                //SET Zs
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_2P_Z;
                nfTemp = MZC310SParser.Format(Ranges.MZC310SZsRsXs2PRanges, _Zs);
                tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                ret.Results.Add(tempres);

                //SET R
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_2P_R;
                nfTemp = MZC310SParser.Format(Ranges.MZC310SZsRsXs2PRanges, _Rs);
                tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                ret.Results.Add(tempres);

                //SET Xl
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_2P_XL;
                nfTemp = MZC310SParser.Format(Ranges.MZC310SZsRsXs2PRanges, _Xs);
                tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                ret.Results.Add(tempres);
            }
            else if (function_bs)
            {
              
                //Set function
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS;
                tempres.Value = MemoryStructure.ResultIdentificator.function.ToString();
                ret.Results.Add(tempres);

                //Set Unom
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_UNOM;
                if (model == Meter.MeterModel.MZC310S)
                {
                    if (_310sul == 1)
                        tempres.Value = "230/400V";
                    else
                        tempres.Value = "220/380V";
                }
                else
                {
                    // Same mapping as in the two-pole branch, plus code 8 for 460/800V.
                    switch (data[2])
                    {
                        case 0:
                            tempres.Value = "110/190V";
                            break;
                        case 1:
                            tempres.Value = "115/200V";
                            break;
                        case 2:
                            tempres.Value = "127/220V";
                            break;
                        case 3:
                            tempres.Value = "220/380V";
                            break;
                        case 4:
                            tempres.Value = "230/400V";
                            break;
                        case 5:
                            tempres.Value = "240/415V";
                            break;
                        case 6:
                            tempres.Value = "290/500V";
                            break;
                        case 7:
                            tempres.Value = "400/690V";
                            break;
                        case 8:
                            tempres.Value = "460/800V";
                            break;
                        default:
                            tempres.Value = "230/400V";
                            break;
                    }
                }
                
                ret.Results.Add(tempres);

                //Set Un
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_UN;
                try
                {
                    NumericResultFormat format = MZC310SParser.Format(Ranges.MZC310SVoltageRanges, _Un);
                    if (format.Value.Contains("UFL"))
                        tempres.Value = "---";
                    else
                        tempres.Value = format.Value + " " + format.Unit;
                }
                catch (Exception)
                {
                    tempres.Value = "---";
                }
                ret.Results.Add(tempres);

                //Set ULN or ULL
                tempres = new Result();
                tempres.Identificator = model == Meter.MeterModel.MZC310S ? generateInentificatorMZC310S(_Un) : generteIdentificatorOther(_Un, data[2]);
                NumericResultFormat nfTemp = MZC310SParser.Format(Ranges.MZC310SVoltageRanges, _Uz);
                tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                ret.Results.Add(tempres);

                //SET F
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_F;
                nfTemp = MZC310SParser.Format(Ranges.MZC310SFrequencyRanges, _F);
                tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                ret.Results.Add(tempres);

                //SET Ik
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_4P_IK;
                // The Ik range table is chosen by the whole-volt part of Un. 230.0 truncates to
                // 230 and uses the line-to-neutral table, and 400.0 uses the line-to-line table.
                // 229.9 truncates to 229 and prints "---".
                int Un=(int)_Un;
                switch (Un)
                {
                    case 220:
                    case 230:
                        nfTemp = MZC310SParser.Format(Ranges.MZC310SIk4PUlnRanges, _Ik);
                        tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                        break;
                    case 380:
                    case 400:
                    case 460:
                        nfTemp = MZC310SParser.Format(Ranges.MZC310SIk4PUllRanges, _Ik);
                        tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                        break;
                    default:
                        tempres.Value = "---";
                        break;
                }
              
                ret.Results.Add(tempres);

                //SET Zs
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_4P_Z;
                nfTemp = MZC310SParser.Format(Ranges.MZC310SZsRsXs4PRanges, _Zs);
                tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                ret.Results.Add(tempres);

                //SET R
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_4P_R;
                nfTemp = MZC310SParser.Format(Ranges.MZC310SZsRsXs4PRanges, _Rs);
                tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                ret.Results.Add(tempres);

                //SET Xl
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_4P_XL;
                nfTemp = MZC310SParser.Format(Ranges.MZC310SZsRsXs4PRanges, _Xs);
                tempres.Value = nfTemp.Value + " " + nfTemp.Unit;
                ret.Results.Add(tempres);

                //set Ub
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_4P_UB;
                // Ub is shown as a plain number only when it is 0 to 100; byte values 101 to 255
                // print as "---".
                if (_Ub < 101)
                    tempres.Value = _Ub.ToString();
                else
                    tempres.Value = "---";
                ret.Results.Add(tempres);
              
                //set noise
                tempres = new Result();
                tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_NOISE;
                if (noise)
                    tempres.Value = "YES";
                else
                    tempres.Value = "NO";
                ret.Results.Add(tempres);

                // Only MZC340PV adds the wire pair, which is decoded from the whole of byte 1.
                if (model == Meter.MeterModel.MZC340PV)
                {
                    tempres = new Result();
                    tempres.Identificator = MemoryStructure.ResultIdentificator.ZS_WIREPAIR;
                    tempres.Value = getWirePair(data[1]);
                    ret.Results.Add(tempres);
                }
            }
            // Names are resolved after both branches, so every result added in either branch gets
            // its header text from the same lookup, keyed by the identificator's name.
            MetersXmlHandler MXH = new MetersXmlHandler("header");
            for (int i = 0; i < ret.Results.Count;i++ )
            {
                ret.Results[i].Name = MXH.GetHeaderName(ret.Results[i].Identificator.ToString());
            }
            return ret;
        }
        /// <summary>
        /// Maps values 1 to 9 to a pair of conductors and anything else to "---". parseData passes
        /// the entire byte 1, so the function bits are part of the value seen here.
        /// </summary>
        private string getWirePair(int value)
        {
            switch (value)
            {
                case 1:
                    return "L1-L2";


                case 2:
                    return "L1-L3";


                case 3:
                    return "L1-N";


                case 4:
                    return "L1-PE";


                case 5:
                    return "L2-L3";


                case 6:
                    return "L2-N";


                case 7:
                    return "L2-PE";


                case 8:
                    return "L3-N";

                case 9:
                    return "L3-PE";


                default:
                    return "---";

            }
        }

        /// <summary>
        /// Returns ZS_ULN only when Un exactly equals the first number of the nominal pair for code
        /// Unom (110, 115, 127, 220, 230, 240, 290, 400 or 460 for codes 0 to 8); otherwise it
        /// returns ZS_ULL. Codes above 8 always give ZS_ULL. The test is exact float equality, so
        /// 229.9 counts as line-to-line.
        /// </summary>
        private MemoryStructure.ResultIdentificator generteIdentificatorOther(float Un, byte Unom)
        {
            switch (Unom)
            {
                case 0:
                    if (Un == 110)
                        return MemoryStructure.ResultIdentificator.ZS_ULN;
                    else
                        return MemoryStructure.ResultIdentificator.ZS_ULL;
                case 1:
                    if (Un == 115)
                        return MemoryStructure.ResultIdentificator.ZS_ULN;
                    else
                        return MemoryStructure.ResultIdentificator.ZS_ULL;
                case 2:
                    if (Un == 127)
                        return MemoryStructure.ResultIdentificator.ZS_ULN;
                    else
                        return MemoryStructure.ResultIdentificator.ZS_ULL;
                case 3:
                    if (Un == 220)
                        return MemoryStructure.ResultIdentificator.ZS_ULN;
                    else
                        return MemoryStructure.ResultIdentificator.ZS_ULL;
                case 4:
                    if (Un == 230)
                        return MemoryStructure.ResultIdentificator.ZS_ULN;
                    else
                        return MemoryStructure.ResultIdentificator.ZS_ULL;
                case 5:
                    if (Un == 240)
                        return MemoryStructure.ResultIdentificator.ZS_ULN;
                    else
                        return MemoryStructure.ResultIdentificator.ZS_ULL;
                case 6:
                    if (Un == 290)
                        return MemoryStructure.ResultIdentificator.ZS_ULN;
                    else
                        return MemoryStructure.ResultIdentificator.ZS_ULL;
                case 7:
                    if (Un == 400)
                        return MemoryStructure.ResultIdentificator.ZS_ULN;
                    else
                        return MemoryStructure.ResultIdentificator.ZS_ULL;
                case 8:
                    if (Un == 460)
                        return MemoryStructure.ResultIdentificator.ZS_ULN;
                    else
                        return MemoryStructure.ResultIdentificator.ZS_ULL;
                default:
                    return MemoryStructure.ResultIdentificator.ZS_ULL;
            }
        }
        /// <summary>
        /// For MZC310S, only a Un of exactly 220 or 230 counts as line-to-neutral; any other value,
        /// including 400, gives ZS_ULL.
        /// </summary>
        private MemoryStructure.ResultIdentificator generateInentificatorMZC310S(float Un)
        {
            if (Un == 220 || Un == 230)
                return MemoryStructure.ResultIdentificator.ZS_ULN;
            return MemoryStructure.ResultIdentificator.ZS_ULL;
        }
        /// <summary>
        /// Reads a big-endian single from the four bytes starting at index. The bytes are reversed
        /// and handed to BinaryReader, which reads little-endian, so bytes 43 48 00 00 give 200.0.
        /// Throws if fewer than four bytes remain from index.
        /// </summary>
        private float tofloat(byte[] data, int index)
        {
            using (var stream = new MemoryStream(new byte[]{
            data[index + 3],
            data[index + 2],
            data[index + 1],
            data[index]}))
            using (var reader = new BinaryReader(stream))
                return reader.ReadSingle();
        }
        /// <summary>
        /// Renders value as text using the first range whose MinValue-inclusive, MaxValue-exclusive
        /// span contains it. The value is divided by that range's Multiplicity and printed with
        /// Resolution decimals and the range's Unit. Ranges are scanned in order, so overlapping
        /// entries resolve to the earliest, and an empty array throws on ranges[0].
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {

            // NaN or infinity cannot be placed in a range, so it comes back as "error" with unit
            // "unknown" and multiplicity 0.
            if (float.IsInfinity(value) || float.IsNaN(value))
                return new NumericResultFormat("error", "unknown", 0F);

            // The first entry's minimum serves as the underflow limit, so the table must start
            // with its lowest range.
            float MinValue = ranges[0].MinValue;

            int index;
            for (index = 0; index < ranges.Length; index++)
            {
                if (ranges[index].MinValue <= value && value < ranges[index].MaxValue)
                    break;
            }

            // A fixed culture with "." as the decimal mark and no group separator keeps output
            // independent of machine settings: 1234.5 with Resolution 1 prints "1234.5", not
            // "1,234.5".
            CultureInfo cultureInfo = new CultureInfo("en-US");
            cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
            cultureInfo.NumberFormat.NumberGroupSeparator = "";

            // No range matched. Values under the first minimum become "UFL". Anything else,
            // whether above the top or in a gap between ranges, is reported against the last range
            // as over its limit.
            if (index == ranges.Length)
            {
                if (value < MinValue)
                    return new NumericResultFormat("UFL", "", 1F);

                NumericResultRangeFormat range = ranges[ranges.Length - 1];

                // Half of one display step is subtracted, so the limit printed after ">" rounds to
                // a value below MaxValue. Resolution 2 gives a half-step of 0.005.
                float half = 0.5f / (Single)Math.Pow(10, range.Resolution);

                return new NumericResultFormat(">" + (range.MaxValue / range.Multiplicity - half).ToString("N" + range.Resolution, cultureInfo), range.Unit, 1F);
            }

            // Example: value 1500 in a range with Multiplicity 1000 and Resolution 2 becomes
            // "1.50" with that range's unit.
            value /= ranges[index].Multiplicity;
            return new NumericResultFormat(value.ToString("N" + ranges[index].Resolution, cultureInfo), ranges[index].Unit, ranges[index].Multiplicity);
        }
    }
}
