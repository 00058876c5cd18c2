/*
 * Turns raw MZC-304 replies into display results. ParseVersionFrame accepts a reply only when its
 * ASCII text starts with "MZC-304", and takes the version from characters 10–13. ParseData cuts
 * three 16-byte measurement blocks from the start of the buffer and reads a 16-bit word at byte
 * 256; bits 15, 14 and 13 of that word, when clear, mark the first, second and third block as
 * present. Each present block is decoded into its structure and passed, with one shared ResultSet,
 * to a Generate_* method that appends formatted Result entries; afterwards every entry gets a
 * display name looked up by its identificator. Every measured number is printed through Format,
 * which picks a scale and a precision from a table of ranges.
 */
using System;
using System.Collections.Generic;
using NorveLor.Structures.Base;
using NorveLor.Meters.MZC.MZC304;
using static NorveLor.Structures.Base.MemoryStructure;
using System.Collections.Specialized;
using System.Text;

namespace NorveLor.Meters
{
    internal class MZC304Parser
    {
        /// <summary>
        /// Start offsets of the three 16-byte blocks copied out in ParseData; blocks 0, 1 and 2
        /// feed the ZLN_LL, ZLPE and RCONT structures.
        /// </summary>
        private int[] offset = new int[]{0, 16, 32};
        /*___________________________________________________________________________________________________*/
        #region bitVector
        private static BitVector32.Section Flaga1 = BitVector32.CreateSection(1);
        /// <summary>
        /// Each section is created with maximum value 1 after the previous one, so it takes the
        /// next higher single bit: Flaga1 is bit 0 and Flaga16 is bit 15. Only Flaga14 to Flaga16
        /// are read, in ParseData.
        /// </summary>
        private static BitVector32.Section Flaga2 = BitVector32.CreateSection(1, Flaga1);
        private static BitVector32.Section Flaga3 = BitVector32.CreateSection(1, Flaga2);
        private static BitVector32.Section Flaga4 = BitVector32.CreateSection(1, Flaga3);
        private static BitVector32.Section Flaga5 = BitVector32.CreateSection(1, Flaga4);
        private static BitVector32.Section Flaga6 = BitVector32.CreateSection(1, Flaga5);
        private static BitVector32.Section Flaga7 = BitVector32.CreateSection(1, Flaga6);
        private static BitVector32.Section Flaga8 = BitVector32.CreateSection(1, Flaga7);
        private static BitVector32.Section Flaga9 = BitVector32.CreateSection(1, Flaga8);
        private static BitVector32.Section Flaga10 = BitVector32.CreateSection(1, Flaga9);
        private static BitVector32.Section Flaga11 = BitVector32.CreateSection(1, Flaga10);
        private static BitVector32.Section Flaga12 = BitVector32.CreateSection(1, Flaga11);
        private static BitVector32.Section Flaga13 = BitVector32.CreateSection(1, Flaga12);
        private static BitVector32.Section Flaga14 = BitVector32.CreateSection(1, Flaga13);
        private static BitVector32.Section Flaga15 = BitVector32.CreateSection(1, Flaga14);
        private static BitVector32.Section Flaga16 = BitVector32.CreateSection(1, Flaga15);
        #endregion
        /// <summary>
        /// Returns null both for a reply shorter than 14 bytes and for one whose text does not
        /// start with MZC-304; the caller cannot tell the two cases apart.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Fourteen bytes is the least that both Substring calls below need (characters 0–6 for
            // the name, 10–13 for the version), so neither call can throw once this check passes.
            if (data.Length<14)
            {
                return null;
            }
            MeterBasicInformation Ret = new MeterBasicInformation();
            // ASCII decoding yields exactly one character per byte, so string indexes match byte
            // offsets in the reply.
            string str = System.Text.Encoding.ASCII.GetString(data);
            // Every candidate reply is logged, whether it matches or not, before the name check.
            Program_Log.LogError($"Search: {str.ToString()}: MZC-304");
            if (str.Substring(0,7) != "MZC-304")
            {
                return null;
            }
            // Characters 7–9 and anything past index 13 are ignored; the version is whatever four
            // characters sit at 10–13.
            Ret.MeterName = str.Substring(0, 7);
            Ret.SoftwareVersion = str.Substring(10, 4);
            return Ret;
        }
        /// <summary>
        /// Needs at least 258 bytes: blocks at 0–47 and a status word at 256–257, and a shorter
        /// list makes BitConverter throw. The returned ResultSet holds the entries of the groups
        /// flagged present, in the fixed order ZLN/ZLL, ZLPE/ZLPE-RCD, RCONT, and is empty when
        /// none are.
        /// </summary>
        public ResultSet ParseData(List<byte> data)
        {
            List<byte[]> Data = new List<byte[]>(); ;
            UInt16 helper;
            // Read in the platform's byte order (little-endian on common hardware), so byte 256
            // supplies bits 0–7 and byte 257 bits 8–15; the three flags used below therefore come
            // from the top bits of byte 257.
            helper = BitConverter.ToUInt16(data.ToArray(), 256);
            // Each pass copies one block; offsets 0, 16 and 32 give blocks covering bytes 0–15,
            // 16–31 and 32–47.
            for (int i = 0; i < offset.Length; i++)
            {
                int length = 16;
                int _offset = offset[i];
                byte[] frame = new byte[length];
                Array.Copy(data.ToArray(), _offset, frame, 0, length);
                Data.Add(frame);
            }

            // These stay null when their flag bit is set, which is how the steps below skip a
            // group.
            ZLN_LL ZLN_LL = null;
            ZLPE ZLPE = null;
            RCONT RCONT = null;

            // BitVector32 takes an int, so the 16-bit word fills the low half and Flaga14–Flaga16
            // address its three top bits.
            BitVector32 blockListInfo = new BitVector32(helper);

            // A clear bit means the block is present: a word of 0x4000 has only bit 14 set, so
            // ZLN_LL and RCONT are decoded and ZLPE is skipped.
            if (blockListInfo[Flaga16] == 0) { ZLN_LL = new ZLN_LL(Data[0]); }
            if (blockListInfo[Flaga15] == 0) { ZLPE = new ZLPE(Data[1]); }
            if (blockListInfo[Flaga14] == 0) { RCONT = new RCONT(Data[2]); }

            ResultSet resultset = new ResultSet();

            // Each generator appends to the same ResultSet and returns it, so this call order
            // fixes the order of entries in the output.
            if (ZLN_LL != null) { resultset = Generate_ZLL_LL(ZLN_LL, resultset); }
            if (ZLPE != null) { resultset = Generate_ZLPE_RCD(ZLPE, resultset); }
            if (RCONT != null) { resultset = Generate_RCONT(RCONT, resultset); }

            // Names are filled in only after all groups are appended, using the identificator's
            // text as the lookup key for a MetersXmlHandler built with "header".
            MetersXmlHandler xml = new MetersXmlHandler("header");

            for (int i = 0; i < resultset.Results.Count; i++)
            {
                resultset.Results[i].Name = xml.GetHeaderName(resultset.Results[i].Identificator.ToString());
            }

            return resultset;
        }
        /// <summary>
        /// Appends seven entries for the first block: a group marker, then Z, IK, R, XL, U and UN.
        /// data.Typ only chooses between the ZLN_* and ZLL_* identificators; the formatting is the
        /// same in both branches.
        /// </summary>
        private ResultSet Generate_ZLL_LL(ZLN_LL data, ResultSet resultset)
        {
            Result result = new Result();
            NumericResultFormat formattedvalue;

            // TypPomiaru.LN selects the ZLN_* identificators; every other value falls to the ZLL_*
            // branch.
            if (data.Typ == TypPomiaru.LN)
            {
                result = new Result();
                result.Identificator = ResultIdentificator.ZLN;
                // The group marker holds the text of ResultIdentificator.function rather than a
                // measured value; its display name comes later from the XML lookup.
                result.Value = ResultIdentificator.function.ToString();
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_ZLN;
                // Z is not checked for NaN; Format turns NaN or infinity into "error unknown".
                formattedvalue = Format(Ranges.ZsReRanges, data.Z);
                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_IK;
                // IK shows "---" both when it is NaN and when Format reports it below the lowest
                // IkRanges minimum ("UFL"); above the top range it keeps Format's ">" text.
                if (!float.IsNaN(data.IK))
                {
                    formattedvalue = Format(Ranges.IkRanges, data.IK);
                    if (formattedvalue.Value != "UFL")
                    {
                        result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                    }
                    else
                    {
                        result.Value = "---";
                    }

                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_R;
                // Only NaN is replaced for R; a value below the lowest RsXsRanges minimum keeps
                // Format's "UFL" with an empty unit.
                if (!float.IsNaN(data.R))
                {
                    formattedvalue = Format(Ranges.RsXsRanges, data.R);
                    result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_XL;
                if (!float.IsNaN(data.Xl))
                {
                    // Format searches the ranges with the value as given, so a negative reactance
                    // is formatted by its magnitude and the sign is added back: -1.5 is looked up
                    // as 1.5 and the text gets a leading "-".
                    if (data.Xl < 0)
                    {
                        formattedvalue = Format(Ranges.RsXsRanges, -data.Xl);
                        result.Value = "-" + formattedvalue.Value + " " + formattedvalue.Unit;
                        resultset.Results.Add(result);
                    }
                    else
                    {
                        formattedvalue = Format(Ranges.RsXsRanges, data.Xl);
                        result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                        resultset.Results.Add(result);
                    }
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_ULN;
                // U always goes through VoltageRanges, with no NaN check.
                formattedvalue = Format(Ranges.VoltageRanges, data.U);
                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_UN;
                // UN is printed as its raw ToString() plus " V", not through Format; when
                // Loop_Circuit is true it is replaced by "---".
                if (!data.Loop_Circuit)
                {
                    result.Value = data.UN.ToString() + " V";
                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }
            }
            else
            {
                // Same seven entries as the LN branch, under the ZLL_* identificators.
                result = new Result();
                result.Identificator = ResultIdentificator.ZLL;
                result.Value = ResultIdentificator.function.ToString();
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_ZLL;
                formattedvalue = Format(Ranges.ZsReRanges, data.Z);
                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_IK;
                if (!float.IsNaN(data.IK))
                {
                    formattedvalue = Format(Ranges.IkRanges, data.IK);
                    if (formattedvalue.Value != "UFL")
                    {
                        result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                    }
                    else
                    {
                        result.Value = "---";
                    }

                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_R;
                if (!float.IsNaN(data.R))
                {
                    formattedvalue = Format(Ranges.RsXsRanges, data.R);
                    result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_XL;
                if (!float.IsNaN(data.Xl))
                {
                    if (data.Xl < 0)
                    {
                        formattedvalue = Format(Ranges.RsXsRanges, -data.Xl);
                        result.Value = "-" + formattedvalue.Value + " " + formattedvalue.Unit;
                        resultset.Results.Add(result);
                    }
                    else
                    {
                        formattedvalue = Format(Ranges.RsXsRanges, data.Xl);
                        result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                        resultset.Results.Add(result);
                    }
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_ULL;
                formattedvalue = Format(Ranges.VoltageRanges, data.U);
                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_UN;
                if (!data.Loop_Circuit)
                {
                    result.Value = data.UN.ToString() + " V";
                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }
            }

            return resultset;
        }

        /// <summary>
        /// Appends the entries for the second block: the same seven as the first group when
        /// data.Typ is TypPomiaru_RCD.ZLPE, or, for any other type, the same values under ZLPERCD_*
        /// identificators followed by an eighth NOISE entry.
        /// </summary>
        private ResultSet Generate_ZLPE_RCD(ZLPE data, ResultSet resultset)
        {
            Result result = new Result();
            NumericResultFormat formattedvalue;

            if (data.Typ == TypPomiaru_RCD.ZLPE)
            {
                result = new Result();
                result.Identificator = ResultIdentificator.ZLPE;
                result.Value = ResultIdentificator.function.ToString();
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPE_ZLPE;
                formattedvalue = Format(Ranges.ZsReRanges, data.Z);
                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPE_IK;
                if (!float.IsNaN(data.IK))
                {
                    formattedvalue = Format(Ranges.IkRanges, data.IK);
                    if (formattedvalue.Value != "UFL")
                    {
                        result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                    }
                    else
                    {
                        result.Value = "---";
                    }

                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPE_R;
                if (!float.IsNaN(data.R))
                {
                    formattedvalue = Format(Ranges.RsXsRanges, data.R);
                    result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPE_XL;
                if (!float.IsNaN(data.Xl))
                {
                    if (data.Xl < 0)
                    {
                        formattedvalue = Format(Ranges.RsXsRanges, -data.Xl);
                        result.Value = "-" + formattedvalue.Value + " " + formattedvalue.Unit;
                        resultset.Results.Add(result);
                    }
                    else
                    {
                        formattedvalue = Format(Ranges.RsXsRanges, data.Xl);
                        result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                        resultset.Results.Add(result);
                    }
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPE_ULPE;
                formattedvalue = Format(Ranges.VoltageRanges, data.U);
                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPE_UN;
                if (!data.Loop_Circuit)
                {
                    result.Value = data.UN.ToString() + " V";
                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }
            }
            else
            {
                // Formatting here matches the ZLPE branch entry for entry; only the identificators
                // and the trailing NOISE entry differ.
                result = new Result();
                result.Identificator = ResultIdentificator.ZLPERCD;
                result.Value = ResultIdentificator.function.ToString();
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPERCD_ZLPE;
                formattedvalue = Format(Ranges.ZsReRanges, data.Z);
                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPERCD_IK;
                if (!float.IsNaN(data.IK))
                {
                    formattedvalue = Format(Ranges.IkRanges, data.IK);
                    if (formattedvalue.Value != "UFL")
                    {
                        result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                    }
                    else
                    {
                        result.Value = "---";
                    }

                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPERCD_R;
                if (!float.IsNaN(data.R))
                {
                    formattedvalue = Format(Ranges.RsXsRanges, data.R);
                    result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPERCD_XL;
                if (!float.IsNaN(data.Xl))
                {
                    if (data.Xl < 0)
                    {
                        formattedvalue = Format(Ranges.RsXsRanges, -data.Xl);
                        result.Value = "-" + formattedvalue.Value + " " + formattedvalue.Unit;
                        resultset.Results.Add(result);
                    }
                    else
                    {
                        formattedvalue = Format(Ranges.RsXsRanges, data.Xl);
                        result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                        resultset.Results.Add(result);
                    }
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPERCD_ULPE;
                formattedvalue = Format(Ranges.VoltageRanges, data.U);
                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
                resultset.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPERCD_UN;
                if (!data.Loop_Circuit)
                {
                    result.Value = data.UN.ToString() + " V";
                    resultset.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    resultset.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLPERCD_NOISE;
                // noise is cast to int and compared with 0: zero shows "YES" and any other value
                // "NO".
                result.Value = (int)data.noise == 0 ? "YES" : "NO";
                resultset.Results.Add(result);
            }

            return resultset;
        }

        /// <summary>
        /// Appends five entries: group marker, R, Rf, Rr and NOISE. The three resistances share one
        /// set of rules based on RcontRanges.
        /// </summary>
        private ResultSet Generate_RCONT(RCONT data, ResultSet resultset)
        {
            Result result = new Result();
            NumericResultFormat formattedvalue;
            result = new Result();
            result.Identificator = ResultIdentificator.RCONT;
            result.Value = ResultIdentificator.function.ToString();
            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_R;
            // NaN shows "---"; any other value goes through Format with its sign handled
            // separately, as for reactance.
            if (!float.IsNaN(data.R))
            {
                if (data.R < 0)
                {
                    formattedvalue = Format(Ranges.RcontRanges, -data.R);
                    // No minus is added when the magnitude prints as "0.00", so a small negative
                    // that rounds to zero at two decimals shows as 0.00 rather than -0.00.
                    if (formattedvalue.Value != "OFL" && formattedvalue.Value != "0.00")
                    {
                        formattedvalue.Value = "-" + formattedvalue.Value;
                    }
                }
                else
                {
                    // Above the top RcontRanges entry, Format already returns ">" followed by the
                    // top limit, and the value keeps that text.
                    formattedvalue = Format(Ranges.RcontRanges, data.R);
                    if (formattedvalue.Value == "OFL")
                    {
                        formattedvalue.Value = "> 400Ω";
                    }
                }

                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
            }
            else
            {
                result.Value = "---";
            }

            resultset.Results.Add(result);
            // Rf and Rr below repeat the R handling exactly, each with its own NaN check.
            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_RF;
            if (!float.IsNaN(data.Rf))
            {
                if (data.Rf < 0)
                {
                    formattedvalue = Format(Ranges.RcontRanges, -data.Rf);
                    if (formattedvalue.Value != "OFL" && formattedvalue.Value != "0.00")
                    {
                        formattedvalue.Value = "-" + formattedvalue.Value;
                    }
                }
                else
                {
                    formattedvalue = Format(Ranges.RcontRanges, data.Rf);
                    if (formattedvalue.Value == "OFL")
                    {
                        formattedvalue.Value = "> 400Ω";
                    }
                }

                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
            }
            else
            {
                result.Value = "---";
            }

            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_RR;
            if (!float.IsNaN(data.Rr))
            {
                if (data.Rr < 0)
                {
                    formattedvalue = Format(Ranges.RcontRanges, -data.Rr);
                    if (formattedvalue.Value != "OFL" && formattedvalue.Value != "0.00")
                    {
                        formattedvalue.Value = "-" + formattedvalue.Value;
                    }
                }
                else
                {
                    formattedvalue = Format(Ranges.RcontRanges, data.Rr);
                    if (formattedvalue.Value == "OFL")
                    {
                        formattedvalue.Value = "> 400Ω";
                    }
                }

                result.Value = formattedvalue.Value + " " + formattedvalue.Unit;
            }
            else
            {
                result.Value = "---";
            }

            resultset.Results.Add(result);
            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_NOISE;
            // Same NOISE rule as in the RCD group: zero shows "YES" and anything else "NO".
            result.Value = (int)data.noise == 0 ? "YES" : "NO";
            resultset.Results.Add(result);
            return resultset;
        }

        /// <summary>
        /// Picks the first range whose half-open [MinValue, MaxValue) interval contains the value,
        /// divides the value by that range's Multiplicity and prints it with Resolution decimals
        /// and the range's Unit. With Multiplicity 1000 and Resolution 2, for example, 1234 becomes
        /// 1.234 and prints as "1.23". The third field returned is the Multiplicity used: 1 for the
        /// out-of-range texts and 0 for "error".
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // NaN and infinities never reach the range search; they come back as value "error"
            // with unit "unknown".
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }

            int rangeindex;
            // ranges[0] serves as the lowest range for the underflow test below; an empty array
            // throws here.
            float minvalue = ranges[0].MinValue;
            // Ranges are scanned in array order and the first match wins, so overlapping entries
            // resolve to the earlier one; when nothing matches, rangeindex ends equal to
            // ranges.Length.
            for (rangeindex = 0; rangeindex < ranges.Length; rangeindex++)
            {
                if (ranges[rangeindex].MinValue <= value && value < ranges[rangeindex].MaxValue)
                    break;
            }

            // A freshly constructed en-US instance is writable, so its separators can be set: "."
            // for decimals and no grouping. With one decimal, 12345.6 then prints as "12345.6"
            // rather than "12,345.6", whatever the machine culture.
            System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
            provider.NumberFormat.NumberDecimalSeparator = ".";
            provider.NumberFormat.NumberGroupSeparator = "";

            if (rangeindex == ranges.Length)
            {
                // Only values below ranges[0].MinValue count as underflow; anything else
                // unmatched, including a value in a gap between ranges, is reported as above the
                // top range.
                if (value < minvalue)
                {
                    return new NumericResultFormat("UFL", "", 1.0f);
                }
                else
                {
                    NumericResultRangeFormat range = ranges[ranges.Length - 1];
                    // halfpm is half a unit in the last printed digit, so Resolution 2 gives
                    // 0.005. The shown limit is the last range's MaxValue divided by its
                    // Multiplicity, minus that half-step: MaxValue 2000 with Multiplicity 1000
                    // gives 2 − 0.005 = 1.995 before printing.
                    float halfpm = 0.5f / (float)Math.Pow(10, range.Resolution);
                    return new NumericResultFormat(">" + (range.MaxValue / range.Multiplicity - halfpm).ToString("N" + range.Resolution, provider), range.Unit, 1.0f);
                }
            }
            else
            {
                // Scaling happens after the range is chosen, so MinValue and MaxValue are in the
                // same unscaled units as the incoming value.
                value /= ranges[rangeindex].Multiplicity;
                return new NumericResultFormat(value.ToString("N" + ranges[rangeindex].Resolution, provider), ranges[rangeindex].Unit, ranges[rangeindex].Multiplicity);
            }
        }
    }
}
