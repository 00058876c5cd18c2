/*
 * Turns raw memory read from an MPI-520 meter into lists of named, formatted text results.
 * ParseVersionFrame checks an ASCII identification frame. ParseData joins the payload of each
 * memory page and uses a presence bitmap to cut up to seven fixed-size measurement blocks for one
 * bank and cell. It then hands each present block, with its packed timestamp, to a block-specific
 * Parse_ method. Those methods append Result entries to one shared ResultSet in a fixed order, and
 * most numbers become text through Format and a range table. Insulation results also read the
 * ROverflowMsg field, which ranges_riso sets and which stays in effect until its next call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using NorveLor.Meters.MPI.MPI520;
using NorveLor.Meters.MPI.MPI520.Z;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using RCD = NorveLor.Meters.MPI.MPI520.RCD;
using RCONT = NorveLor.Meters.MPI.MPI520.RCONT;
using RE = NorveLor.Meters.MPI.MPI520.RE;
using RISO = NorveLor.Meters.MPI.MPI520.RSIO;
using RCDType = NorveLor.Meters.MPI.MPI520.RCD.RCDType;
using Verdict = NorveLor.Meters.MPI.MPI520.RCD.Verdict;
using ULVoltage = NorveLor.Meters.MPI.MPI520.RCD.ULVoltage;

namespace NorveLor.Meters
{
    /// <summary>
    /// Apart from the two layout tables, the only state is ROverflowMsg, which each insulation
    /// record overwrites. One instance can therefore parse records one after another, but two
    /// parses running at once on the same instance would share that field.
    /// </summary>
    class MPI520Parser
    {
        /// <summary>
        /// Returns null when the frame is too short or does not start with the expected model text.
        /// Otherwise it returns a MeterBasicInformation holding only the name and the software
        /// version. The caller can use the null result to tell that the connected device is not
        /// this model.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Fourteen bytes is more than the eleven characters the substrings below read, so both
            // Substring calls stay inside the string.
            if (data.Length < 14)
                return null;

            var meterBasicInformation = new MeterBasicInformation();
            
            // Each byte becomes one character, so character positions in str match byte positions
            // in data.
            string str = System.Text.Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + str.ToString() + ": MPI-520");
            // Only the first six characters are compared. Anything after them, including the
            // separator at index 6, does not affect the match.
            if (str.Substring(0, 6) != "MPI520")
            {
                return null;
            }
            meterBasicInformation.MeterName = str.Substring(0, 6);
            // Takes the four characters at indexes 7 to 10 and skips the character at index 6
            // between the name and the version.
            meterBasicInformation.SoftwareVersion = str.Substring(7,4);
            return meterBasicInformation;
        }

        /// <summary>
        /// Byte length of each measurement block, in the order ParseData's switch uses them:
        /// ZLN_ZLL, ZLPE, ZLPE_RCD, RCD, RE, RISO, RCONT. The RCD block is the largest at 212
        /// bytes.
        /// </summary>
        int[] Meas_Lenght = new int[7] { 26, 26, 26, 212, 18, 86, 13 };
        /// <summary>
        /// Start of each block in the joined page payload. Each entry is the previous one plus the
        /// previous length, for example 78 + 212 = 290 and 308 + 86 = 394. The last block therefore
        /// ends at byte 407, and both arrays must stay in step if a length changes.
        /// </summary>
        int[] offset = new int[7] { 0, 26, 52, 78, 290, 308, 394 };

        /// <summary>
        /// Text shown for an insulation resistance above the selected range. ranges_riso sets it
        /// from the test voltage, so it has to run before any Riso value of the same record is
        /// formatted.
        /// </summary>
        private string ROverflowMsg;

        /// <summary>
        /// Builds one ResultSet for the record stored at the given bank and cell. It needs the page
        /// dump in data, the presence bitmap in data_pomiary and the timestamp table in date.
        /// Blocks whose presence bit is clear add nothing, so a cell with no bits set returns an
        /// empty result list.
        /// </summary>
        public ResultSet ParseData(byte[] data, byte[] data_pomiary, byte[] date, int bank, int cell)
        {
            // The byte 140 positions before the end is read as the page count. The loop below
            // treats it as the index of the last page, so the record spans PageCount + 1 pages.
            byte PageCount = data[data.Length - 140];

            List<byte> tmp = new List<byte>();
            // Each page is 139 bytes long, and its 132 payload bytes begin 5 bytes in. For
            // example, PageCount 3 joins four pages into 528 bytes, with page 2's payload copied
            // from data offset 283. The joined buffer must reach 407 bytes whenever the last block
            // is present, which takes at least four pages.
            for (int i = 0; i <= PageCount; i++)
            {
                byte[] sek = new byte[132];
                // Array.Copy throws if data is shorter than 5 + PageCount * 139 + 132 bytes, so a
                // truncated dump fails here rather than yielding a partial record.
                Array.Copy(data, 5 + i * 139, sek, 0, 132);
                tmp.AddRange(sek);
            }
            // Always gets exactly seven entries, one per block kind, in Meas_Lenght order. An
            // absent block is an empty list, which keeps the list index equal to the block kind in
            // the switch below.
            List<List<byte>> MB = new List<List<byte>>();

            for (int i = 0; i < 7; i++)
            {
                // Bit number in the presence bitmap. The bitmap starts at bit 128, gives 7 bits to
                // each cell and 99 cells to each bank, and bank and cell are 1-based. For example,
                // bank 1, cell 2, block 3 gives 128 + 7 + 3 = 138, which is byte 17, bit 2.
                int mark = 128 + ((bank - 1) * 99 + (cell - 1)) * 7 + i;
                int index = mark / 8;
                // Bits are numbered from the least significant bit of each byte, so mark % 8
                // selects the bit inside byte mark / 8.
                if ((data_pomiary[index] & (1 << (mark % 8))) > 0)
                {
                    byte[] measurement = new byte[Meas_Lenght[i]];
                    // Copies the block from its fixed offset in the joined payload. tmp.ToArray()
                    // builds a new array on every present block.
                    Array.Copy(tmp.ToArray(), offset[i], measurement, 0, Meas_Lenght[i]);
                    MB.Add(new List<byte>(measurement));
                }
                else
                {
                    // pusta lista
                    MB.Add(new List<byte>());
                }
            }

            // These locals keep the decoded block objects only for the duration of the loop. The
            // record itself is built by the Parse_ calls.
            ZLN_ZLL ZLN_ZLL = null;
            ZLPE ZLPE = null;
            ZLPE_RCD ZLPE_RCD = null;
            RCD.RCD RCD = null;
            RCONT.RCONT RCONT = null;
            RE.RE RE = null;
            RISO.RISO RISO = null;

            // The one ResultSet that every Parse_ method appends to and returns. The order of
            // entries follows the switch order below.
            ResultSet record = new ResultSet();

            // The switch order fixes the output order: impedance N/L, impedance PE, impedance PE
            // with RCD, RCD, earth resistance, insulation, then continuity.
            for (int i = 0; i < MB.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        if (MB[i].Count != 0)
                        {
                            // Each block kind has its own 32-bit packed timestamp in date, at
                            // offsets 5, 9, 13 and so on up to 29, in the same order as the
                            // blocks. The date buffer must therefore hold at least 33 bytes.
                            // BitConverter reads the value in the platform's byte order.
                            ZLN_ZLL = new ZLN_ZLL(MB[i].ToArray(), ParseDate(BitConverter.ToUInt32(date, 5)));
                            record = Parse_Zll_zll(ZLN_ZLL, record);
                        }
                        break;
                    case 1:
                        if (MB[i].Count != 0)
                        {
                            ZLPE = new ZLPE(MB[i].ToArray(), ParseDate(BitConverter.ToUInt32(date, 9)));
                            record = Parse_Zlpe(ZLPE, record);
                        }
                        break;
                    case 2:
                        if (MB[i].Count != 0)
                        {
                            ZLPE_RCD = new ZLPE_RCD(MB[i].ToArray(), ParseDate(BitConverter.ToUInt32(date, 13)));
                            record = Parse_Zlpe_rcd(ZLPE_RCD, record);
                        }
                        break;
                    case 3:
                        if (MB[i].Count != 0)
                        {
                            // The RCD block is 212 bytes, the largest of the seven, and the RCD
                            // object decodes it.
                            RCD = new RCD.RCD(MB[i].ToArray(), ParseDate(BitConverter.ToUInt32(date, 17)));
                            record = Parse_RCD(RCD, record);
                        }
                        break;
                    case 4:
                        if (MB[i].Count != 0)
                        {
                            RE = new RE.RE(MB[i].ToArray(), ParseDate(BitConverter.ToUInt32(date, 21)));
                            record = Parse_Re(RE, record);
                        }
                        break;
                    case 5:
                        if (MB[i].Count != 0)
                        {
                            // This block is handled by the type reached through the RISO alias,
                            // which points at the RSIO namespace.
                            RISO = new RISO.RISO(MB[i].ToArray(), ParseDate(BitConverter.ToUInt32(date, 25)));
                            record = Parse_Riso(RISO, record);
                        }
                        break;
                    case 6:
                        if (MB[i].Count != 0)
                        {
                            RCONT = new RCONT.RCONT(MB[i].ToArray(), ParseDate(BitConverter.ToUInt32(date, 29)));
                            record = Parse_Rcont(RCONT, record);
                        }
                        break;
                }
            }
            // Entry names are filled in only after every block has been parsed. Each name is
            // looked up by the identifier's text, so any Name set earlier would be overwritten
            // here.
            MetersXmlHandler xmlHandler = new MetersXmlHandler("header");
            for (int i = 0; i < record.Results.Count; i++)
            {
                // Identificator.ToString() gives the identifier's name, and that name is the key
                // passed to the header lookup.
                record.Results[i].Name = xmlHandler.GetHeaderName(record.Results[i].Identificator.ToString());
            }
            return record;
        }

        /// <summary>
        /// Picks the first range in ranges whose half-open interval [MinValue, MaxValue) contains
        /// value. It then divides by that range's Multiplicity and prints it with Resolution
        /// decimals, a '.' separator and no grouping. For example, a range of 0 to 2000 with
        /// Multiplicity 1000 and Resolution 2 turns 1234 into "1.23" with that range's unit.
        /// </summary>
        public static NumericResultFormat Format(
            NumericResultRangeFormat[] ranges, float value)
        {
            // NaN and infinities never reach the range search. They come back as the text "error"
            // with unit "unknown" and multiplicity 0.
            if (Single.IsInfinity(value) || Single.IsNaN(value))
            {
                return new NumericResultFormat(
                    "error",
                    "unknown",
                    0);
            }

            // detekcia rozsahu
            int i;
            // The underflow test below compares against the first range's MinValue only, so the
            // table is expected to list its lowest range first.
            float minRangeValue = ranges[0].MinValue;

            // Because the intervals are half-open, a value equal to a range's MaxValue goes to the
            // next range, or counts as over the top if that range is the last.
            for (i = 0; i < ranges.Length; i++)
            {
                if (ranges[i].MinValue <= value &&
                    value < ranges[i].MaxValue)
                {
                    break;
                }
            }

            // A fresh en-US culture with grouping removed, so 1234.5 with Resolution 1 prints as
            // "1234.5" and not "1,234.5", whatever the machine's culture is.
            var ci = new CultureInfo("en-US");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";

            // The search found no range. Below the first MinValue the result is underflow, and any
            // other miss is reported as greater than the last range's top.
            if (i == ranges.Length)
            {
                // An underflow result carries the text "UFL", an empty unit and multiplicity 1.
                if (value < minRangeValue)
                {
                    return new NumericResultFormat(
                        "UFL",
                        "",
                        1);
                }
                else
                {
                    var range = ranges[ranges.Length - 1];
                    // Half a step of the last shown digit, for example 0.05 for Resolution 1.
                    // Subtracting it gives the bound shown after '>' as the largest value that
                    // still formats inside the last range.
                    var rerror = 0.5f / (float)Math.Pow(10, range.Resolution);
                    return new NumericResultFormat(
                        ">" + ((range.MaxValue / range.Multiplicity) - rerror).ToString("N" + range.Resolution, ci),
                        range.Unit,
                        1);
                }
            }
            else
            {
                // value is divided only after the range is picked, so the comparisons above use
                // the raw unscaled value.
                value /= ranges[i].Multiplicity;
                return new NumericResultFormat(
                    value.ToString("N" + ranges[i].Resolution, ci),
                    ranges[i].Unit,
                    ranges[i].Multiplicity);
            }
        }

        /// <summary>
        /// Adds the mains loop impedance results to ResultSet and returns that same set. The type
        /// flag picks either the L-N identifiers or the L-L identifiers. Both branches write a
        /// marker entry, then Z, Ik, R, X, the measuring voltage, UN and the timestamp, in that
        /// order.
        /// </summary>
        public ResultSet Parse_Zll_zll(ZLN_ZLL data, ResultSet ResultSet)
        {
            NumericResultFormat dataFormatted;

            // Typ_ZL selects the ZLN group of identifiers. Every other type value falls into the
            // ZLL group.
            if (data.Typ == T_ZLL_ZLN.Typ_ZL)
            {
                Result tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLN;
                // Marker entry that opens this block's group of results. Its value is
                // ResultIdentificator.function as text.
                tmp.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(tmp);

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLN_ZLN;
                // Z has no NaN guard, so a NaN impedance comes back from Format as "error unknown"
                // and not "---".
                dataFormatted = Format(Ranges.MPI520ZsReRanges, data.Z);
                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                ResultSet.Results.Add(tmp);

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLN_IK;
                // A NaN Ik is shown as "---". Without this check, Format would turn it into "error
                // unknown".
                if (!float.IsNaN(data.Ik))
                {
                    dataFormatted = Format(Ranges.MPI520IkRanges, data.Ik);
                    tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                    ResultSet.Results.Add(tmp);
                }
                else
                {
                    tmp.Value = "---";
                    ResultSet.Results.Add(tmp);
                }

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLN_R;
                if (!float.IsNaN(data.R))
                {
                    dataFormatted = Format(Ranges.MPI520RsXsRanges, data.R);
                    tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                    ResultSet.Results.Add(tmp);
                }
                else
                {
                    tmp.Value = "---";
                    ResultSet.Results.Add(tmp);
                }

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLN_XL;
                if (!float.IsNaN(data.X))
                {
                    // A negative reactance is formatted by its magnitude, so the range search and
                    // underflow test work on a positive number, and then the sign is put back in
                    // front. For example, X = -0.5 formats 0.5 and adds "-".
                    if (data.X < 0)
                    {
                        dataFormatted = Format(Ranges.MPI520RsXsRanges, -data.X);
                        tmp.Value = "-" + dataFormatted.Value + " " + dataFormatted.Unit;
                        ResultSet.Results.Add(tmp);
                    }
                    else
                    {
                        dataFormatted = Format(Ranges.MPI520RsXsRanges, data.X);
                        tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                        ResultSet.Results.Add(tmp);
                    }
                }
                else
                {
                    tmp.Value = "---";
                    ResultSet.Results.Add(tmp);
                }

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLN_ULN;
                // The voltage is formatted without a NaN guard, the same as Z.
                dataFormatted = Format(Ranges.MPI520VoltageRanges, data.U);
                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                ResultSet.Results.Add(tmp);

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLN_UN;
                if (!float.IsNaN(data.Ik))
                {
                    dataFormatted = Format(Ranges.MPI520VoltageRanges, data.UN);
                    tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                    ResultSet.Results.Add(tmp);
                }
                else
                {
                    tmp.Value = "---";
                    ResultSet.Results.Add(tmp);
                }

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLN_TIME;
                // The timestamp uses DateTime's default ToString, so its text depends on the
                // current culture.
                tmp.Value = data.date_time.ToString();
                ResultSet.Results.Add(tmp);
            }

            else
            {
                Result tmp = new Result();
                // Same layout as the ZLN branch, but with the L-L identifiers.
                tmp.Identificator = ResultIdentificator.ZLL;
                tmp.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(tmp);

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLL_ZLL;
                dataFormatted = Format(Ranges.MPI520ZsReRanges, data.Z);
                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                ResultSet.Results.Add(tmp);

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLL_IK;
                if (!float.IsNaN(data.Ik))
                {
                    dataFormatted = Format(Ranges.MPI520IkRanges, data.Ik);
                    tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                    ResultSet.Results.Add(tmp);
                }
                else
                {
                    tmp.Value = "---";
                    ResultSet.Results.Add(tmp);
                }

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLL_R;
                if (!float.IsNaN(data.R))
                {
                    dataFormatted = Format(Ranges.MPI520RsXsRanges, data.R);
                    tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                    ResultSet.Results.Add(tmp);
                }
                else
                {
                    tmp.Value = "---";
                    ResultSet.Results.Add(tmp);
                }

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLL_XL;
                if (!float.IsNaN(data.X))
                {
                    if (data.X < 0)
                    {
                        // The magnitude is formatted and the sign added back, as in the ZLN
                        // branch.
                        dataFormatted = Format(Ranges.MPI520RsXsRanges, -data.X);
                        tmp.Value = "-" + dataFormatted.Value + " " + dataFormatted.Unit;
                        ResultSet.Results.Add(tmp);
                    }
                    else
                    {
                        dataFormatted = Format(Ranges.MPI520RsXsRanges, data.X);
                        tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                        ResultSet.Results.Add(tmp);
                    }
                }
                else
                {
                    tmp.Value = "---";
                    ResultSet.Results.Add(tmp);
                }

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLL_ULL;
                dataFormatted = Format(Ranges.MPI520VoltageRanges, data.U);
                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                ResultSet.Results.Add(tmp);

                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLL_UN;
                if (!float.IsNaN(data.Ik))
                {
                    dataFormatted = Format(Ranges.MPI520VoltageRanges, data.UN);
                    tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                    ResultSet.Results.Add(tmp);
                }
                else
                {
                    tmp.Value = "---";
                    ResultSet.Results.Add(tmp);
                }
                tmp = new Result();
                tmp.Identificator = ResultIdentificator.ZLN_TIME;
                tmp.Value = data.date_time.ToString();
                ResultSet.Results.Add(tmp);
            }

            return ResultSet;
        }

        /// <summary>
        /// Adds the L-PE loop impedance results in this order: marker, Z, Ik, R, X, voltage, UN and
        /// the timestamp. The range tables and the NaN and sign handling are the same as in
        /// Parse_Zll_zll.
        /// </summary>
        public ResultSet Parse_Zlpe(ZLPE data, ResultSet ResultSet)
        {
            Result tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPE;
            tmp.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPE_ZLPE;
            NumericResultFormat dataFormatted = Format(Ranges.MPI520ZsReRanges, data.Z);
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPE_IK;
            if (!float.IsNaN(data.Ik))
            {
                dataFormatted = Format(Ranges.MPI520IkRanges, data.Ik);
                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                ResultSet.Results.Add(tmp);
            }
            else
            {
                tmp.Value = "---";
                ResultSet.Results.Add(tmp);
            }

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPE_R;
            if (!float.IsNaN(data.R))
            {
                dataFormatted = Format(Ranges.MPI520RsXsRanges, data.R);
                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                ResultSet.Results.Add(tmp);
            }
            else
            {
                tmp.Value = "---";
                ResultSet.Results.Add(tmp);
            }

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPE_XL;
            if (!float.IsNaN(data.X))
            {
                if (data.X < 0)
                {
                    dataFormatted = Format(Ranges.MPI520RsXsRanges, -data.X);
                    tmp.Value = "-" + dataFormatted.Value + " " + dataFormatted.Unit;
                    ResultSet.Results.Add(tmp);
                }
                else
                {
                    dataFormatted = Format(Ranges.MPI520RsXsRanges, data.X);
                    tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                    ResultSet.Results.Add(tmp);
                }
            }
            else
            {
                tmp.Value = "---";
                ResultSet.Results.Add(tmp);
            }

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPE_ULPE;
            dataFormatted = Format(Ranges.MPI520VoltageRanges, data.U);
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPE_UN;
            if (!float.IsNaN(data.Ik))
            {
                dataFormatted = Format(Ranges.MPI520VoltageRanges, data.UN);
                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                ResultSet.Results.Add(tmp);
            }
            else
            {
                tmp.Value = "---";
                ResultSet.Results.Add(tmp);
            }

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPE_TIME;
            tmp.Value = data.date_time.ToString();
            ResultSet.Results.Add(tmp);

            return ResultSet;
        }

        /// <summary>
        /// Same sequence as Parse_Zlpe, but with the ZLPERCD identifiers. An extra noise flag entry
        /// comes just before the timestamp.
        /// </summary>
        public ResultSet Parse_Zlpe_rcd(ZLPE_RCD data, ResultSet ResultSet)
        {
            Result tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPERCD;
            tmp.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPERCD_ZLPE;
            NumericResultFormat dataFormatted = Format(Ranges.MPI520ZsReRanges, data.Z);
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPERCD_IK;
            if (!float.IsNaN(data.Ik))
            {
                dataFormatted = Format(Ranges.MPI520IkRanges, data.Ik);
                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                ResultSet.Results.Add(tmp);
            }
            else
            {
                tmp.Value = "---";
                ResultSet.Results.Add(tmp);
            }

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPERCD_R;
            if (!float.IsNaN(data.R))
            {
                dataFormatted = Format(Ranges.MPI520RsXsRanges, data.R);
                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                ResultSet.Results.Add(tmp);
            }
            else
            {
                tmp.Value = "---";
                ResultSet.Results.Add(tmp);
            }

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPERCD_XL;
            if (!float.IsNaN(data.X))
            {
                if (data.X < 0)
                {
                    dataFormatted = Format(Ranges.MPI520RsXsRanges, -data.X);
                    tmp.Value = "-" + dataFormatted.Value + " " + dataFormatted.Unit;
                    ResultSet.Results.Add(tmp);
                }
                else
                {
                    dataFormatted = Format(Ranges.MPI520RsXsRanges, data.X);
                    tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                    ResultSet.Results.Add(tmp);
                }
            }
            else
            {
                tmp.Value = "---";
                ResultSet.Results.Add(tmp);
            }

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPERCD_ULPE;
            dataFormatted = Format(Ranges.MPI520VoltageRanges, data.U);
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPERCD_UN;
            if (!float.IsNaN(data.Ik))
            {
                dataFormatted = Format(Ranges.MPI520VoltageRanges, data.UN);
                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                ResultSet.Results.Add(tmp);
            }
            else
            {
                tmp.Value = "---";
                ResultSet.Results.Add(tmp);
            }

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPERCD_NOISE;
            // Any noise state other than DETECTED is reported as "NO".
            if (data.noise == Noise.DETECTED)
            {
                tmp.Value = "YES";
            }
            else
            {
                tmp.Value = "NO";
            }
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.ZLPERCD_TIME;
            tmp.Value = data.date_time.ToString();
            ResultSet.Results.Add(tmp);

            return ResultSet;
        }

        /// <summary>
        /// Adds the continuity results as a marker followed by R, RF and RR, each formatted with
        /// the continuity ranges, then a noise flag and the timestamp. A negative reading is
        /// formatted by its magnitude, and the sign is added back afterwards.
        /// </summary>
        public ResultSet Parse_Rcont(RCONT.RCONT data, ResultSet ResultSet)
        {
            Result tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCONT;
            tmp.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            NumericResultFormat dataFormatted;

            // The magnitude goes to Format so the range search sees a positive value.
            if (data.R < 0)
            {
                dataFormatted = Format(Ranges.MPI520RcontRanges, -data.R);
                if (dataFormatted.Value == "OFL")
                {
                    dataFormatted.Value = "< -400";
                    dataFormatted.Unit = "Ω";
                }
                else if (dataFormatted.Value != "OFL" && dataFormatted.Value != "0.00")
                {
                    // No minus sign is added when the magnitude prints as "0.00", so a tiny
                    // negative reading does not show as "-0.00".
                    dataFormatted.Value = "-" + dataFormatted.Value;
                }
            }
            else
            {
                dataFormatted = Format(Ranges.MPI520RcontRanges, data.R);
                if (dataFormatted.Value == "OFL")
                {
                    dataFormatted.Value = "> 400";
                }
                // For a non-negative R the unit is always replaced with Ω, whatever unit the
                // chosen range carries.
                dataFormatted.Unit = "Ω";
            }

            tmp.Identificator = ResultIdentificator.RCONT_R;
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            // RF goes through the same sign handling as R. Here the zero and sign test runs as a
            // separate if after the first one.
            if (data.RF < 0)
            {
                dataFormatted = Format(Ranges.MPI520RcontRanges, -data.RF);
                if (dataFormatted.Value == "OFL")
                {
                    dataFormatted.Value = "< -400";
                    dataFormatted.Unit = "Ω";
                }
                if (dataFormatted.Value != "OFL" && dataFormatted.Value != "0.00")
                {
                    dataFormatted.Value = "-" + dataFormatted.Value;
                }
            }
            else
            {
                dataFormatted = Format(Ranges.MPI520RcontRanges, data.RF);
                if (dataFormatted.Value == "OFL")
                {
                    dataFormatted.Value = "> 400";
                    dataFormatted.Unit = "Ω";
                }
            }

            tmp.Identificator = ResultIdentificator.RCONT_RF;
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            if (data.RR < 0)
            {
                dataFormatted = Format(Ranges.MPI520RcontRanges, -data.RR);
                if (dataFormatted.Value == "OFL")
                {
                    dataFormatted.Value = "< -400";
                    dataFormatted.Unit = "Ω";
                }
                if (dataFormatted.Value != "OFL" && dataFormatted.Value != "0.00")
                {
                    dataFormatted.Value = "-" + dataFormatted.Value;
                }
            }
            else
            {
                dataFormatted = Format(Ranges.MPI520RcontRanges, data.RR);
                if (dataFormatted.Value == "OFL")
                {
                    dataFormatted.Value = "< -400";
                    dataFormatted.Unit = "Ω";
                }
            }

            tmp.Identificator = ResultIdentificator.RCONT_RR;
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCONT_NOISE;
            // Only DETECTED gives "YES". Every other noise state gives "NO".
            if (data.noise == RCONT.Noise.DETECTED)
            {
                tmp.Value = "YES";
            }
            else
            {
                tmp.Value = "NO";
            }
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCONT_TIME;
            tmp.Value = data.date_time.ToString();
            ResultSet.Results.Add(tmp);

            return ResultSet;
        }

        /// <summary>
        /// Adds the earth resistance results in this order: marker, limit flag, Re, Rh, Rs, Delta,
        /// UN, FN, the test voltage, the noise flag and the timestamp. Re is written back to the
        /// data object before it is formatted.
        /// </summary>
        public ResultSet Parse_Re(RE.RE data, ResultSet ResultSet)
        {
            Result tmp = new Result();
            tmp.Identificator = ResultIdentificator.RE;
            tmp.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RE_LIMIT;
            // The limit flag becomes "YES" only for DETECTED.
            if (data.limit == RE.Limit.DETECTED)
            {
                tmp.Value = "YES";
            }
            else
            {
                tmp.Value = "NO";
            }
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            // A negative earth resistance is set to zero on the data object itself, so Format
            // never sees it as an underflow.
            if (data.Re < 0)
            {
                data.Re = 0;
            }
            NumericResultFormat dataFormatted = Format(Ranges.MPI520Re3pRanges, data.Re);
            tmp.Identificator = ResultIdentificator.RE_RE;
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            dataFormatted = Format(Ranges.MPI520RHRSRanges, data.Rh);
            tmp.Identificator = ResultIdentificator.RE_RH;
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            dataFormatted = Format(Ranges.MPI520RHRSRanges, data.Rs);
            tmp.Identificator = ResultIdentificator.RE_RS;
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RE_DELTA;
            // Delta skips Format. Its default ToString plus "%" is used, so the digits and
            // separator depend on the value's type and the current culture.
            tmp.Value = data.Delta + "%";
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            dataFormatted = Format(Ranges.MPI520NoiseVoltage, data.UN);
            tmp.Identificator = ResultIdentificator.RE_UN;
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            dataFormatted = Format(Ranges.MPI520Frequency, data.FN);
            tmp.Identificator = ResultIdentificator.RE_FN;
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            // The test voltage is not a measured value. U25V gives 25 and every other voltage
            // setting gives 50, and the result is formatted with the noise voltage ranges to get
            // the same text style.
            float MeasVoltage = (data.voltage == RE.VOLTAGE.U25V) ? 25 : 50;
            tmp = new Result();
            dataFormatted = Format(Ranges.MPI520NoiseVoltage, MeasVoltage);
            tmp.Identificator = ResultIdentificator.RE_UP;
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RE_NOISE;
            if (data.noise == RE.Noise.DETECTED)
            {
                tmp.Value = "YES";
            }
            else
            {
                tmp.Value = "NO";
            }
            ResultSet.Results.Add(tmp);

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RE_TIME;
            tmp.Value = data.date_time.ToString();
            ResultSet.Results.Add(tmp);

            return ResultSet;
        }

        /// <summary>
        /// Adds the insulation results for the first non-null variant, checked in this order:
        /// 2-wire, the unishuko set, 3-wire, 4-wire and 5-wire. Only that one variant is reported.
        /// If all are null, the set comes back unchanged with no marker entry.
        /// </summary>
        public ResultSet Parse_Riso(RISO.RISO data, ResultSet ResultSet)
        {
            Result result;
            NumericResultFormat Formated;
            NumericResultRangeFormat[] ranges = null;

            // Single-pair measurement. It writes the marker, Riso, Uiso, the limit and noise
            // flags, and the timestamp last.
            if (data.wire_2wire != null)
            {
                // Runs before any Riso formatting because it also sets ROverflowMsg for this
                // record from the test voltage Up.
                ranges = ranges_riso(data.wire_2wire.Up);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO;
                result.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(result);

                result = new Result();
                Formated = Format(ranges, data.wire_2wire.WIRE2WIRE.Riso);
                if (Formated.Value == "OFL")
                {
                    result.Value = ROverflowMsg;
                }
                else
                {
                    result.Value = Formated.Value + " " + Formated.Unit;
                }
                result.Identificator = ResultIdentificator.RISO_RISO;
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_UISO;
                Formated = Format(Ranges.MPI520RisoUisoRanges, data.wire_2wire.WIRE2WIRE.Uiso);
                result.Value = Formated.Value + " " + Formated.Unit;
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_LIMITI;
                if (data.wire_2wire.WIRE2WIRE.Limit == RISO.Limit.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_NOISE;
                if (data.wire_2wire.WIRE2WIRE.Noise == RISO.Noise.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_TIME;
                result.Value = data.date_time.ToString();
                ResultSet.Results.Add(result);

                return ResultSet;
            }
            else if (data.unishuko != null)
            {
                // Three measured pairs, NPE, LPE and LN, each written as Riso, Uiso, limit and
                // noise. They reuse the AUTOISO identifiers under their own marker, and the
                // timestamp comes last.
                ranges = ranges_riso(data.unishuko.Up);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_UNISCHOKO;
                result.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(result);

                result = new Result();
                Formated = Format(ranges, data.unishuko.NPE.Riso);
                if (Formated.Value == "OFL")
                {
                    result.Value = ROverflowMsg;
                }
                else
                {
                    result.Value = Formated.Value + " " + Formated.Unit;
                }
                result.Identificator = ResultIdentificator.AUTOISO_RNPE_RISO;
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RNPE_UISO;
                Formated = Format(Ranges.MPI520RisoUisoRanges, data.unishuko.NPE.Uiso);
                result.Value = Formated.Value + " " + Formated.Unit;
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RNPE_LIMITI;
                if (data.unishuko.NPE.Limit == RISO.Limit.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RNPE_NOISE;
                if (data.unishuko.NPE.Noise == RISO.Noise.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);

                result = new Result();
                Formated = Format(ranges, data.unishuko.LPE.Riso);
                if (Formated.Value == "OFL")
                {
                    result.Value = ROverflowMsg;
                }
                else
                {
                    result.Value = Formated.Value + " " + Formated.Unit;
                }
                result.Identificator = ResultIdentificator.AUTOISO_RLPE_RISO;
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RLPE_UISO;
                Formated = Format(Ranges.MPI520RisoUisoRanges, data.unishuko.LPE.Uiso);
                result.Value = Formated.Value + " " + Formated.Unit;
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RLPE_LIMITI;
                if (data.unishuko.LPE.Limit == RISO.Limit.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RLPE_NOISE;
                if (data.unishuko.LPE.Noise == RISO.Noise.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);

                result = new Result();
                Formated = Format(ranges, data.unishuko.LN.Riso);
                if (Formated.Value == "OFL")
                {
                    result.Value = ROverflowMsg;
                }
                else
                {
                    result.Value = Formated.Value + " " + Formated.Unit;
                }
                result.Identificator = ResultIdentificator.AUTOISO_RLN_RISO;
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RLN_UISO;
                Formated = Format(Ranges.MPI520RisoUisoRanges, data.unishuko.LN.Uiso);
                result.Value = Formated.Value + " " + Formated.Unit;
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RLN_LIMITI;
                if (data.unishuko.LN.Limit == RISO.Limit.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RLN_NOISE;
                if (data.unishuko.LN.Noise == RISO.Noise.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_TIME;
                result.Value = data.date_time.ToString();
                ResultSet.Results.Add(result);

                return ResultSet;
            }

            else if (data.iso_3wire != null)
            {
                ranges = ranges_riso(data.iso_3wire.Up);

                result = new Result();
                // The 3-, 4- and 5-wire variants share the AUTOISO marker and tell each other
                // apart only by the RISO_CABLE text.
                result.Identificator = ResultIdentificator.AUTOISO;
                result.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_CABLE;
                result.Value = "3-wire AUTO-ISO®";
                ResultSet.Results.Add(result);

                // In the multi-wire variants the timestamp comes before the pair results, unlike
                // the 2-wire and unishuko variants, where it comes last.
                result = new Result();
                result.Identificator = ResultIdentificator.RISO_TIME;
                result.Value = data.date_time.ToString();
                ResultSet.Results.Add(result);

                result = new Result();
                // The three pairs here, L1N, L1PE and NPE, are written out inline with the same
                // four entries that wires_riso produces.
                Formated = Format(ranges, data.iso_3wire.L1N.Riso);
                if (Formated.Value == "OFL")
                {
                    result.Value = ROverflowMsg;
                }
                else
                {
                    result.Value = Formated.Value + " " + Formated.Unit;
                }
                result.Identificator = ResultIdentificator.AUTOISO_RL1N_RISO;
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RL1N_UISO;
                Formated = Format(Ranges.MPI520RisoUisoRanges, data.iso_3wire.L1N.Uiso);
                result.Value = Formated.Value + " " + Formated.Unit;
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RL1N_LIMITI;
                if (data.iso_3wire.L1N.Limit == RISO.Limit.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RL1N_NOISE;
                if (data.iso_3wire.L1N.Noise == RISO.Noise.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);


                result = new Result();
                Formated = Format(ranges, data.iso_3wire.L1PE.Riso);
                if (Formated.Value == "OFL")
                {
                    result.Value = ROverflowMsg;
                }
                else
                {
                    result.Value = Formated.Value + " " + Formated.Unit;
                }
                result.Identificator = ResultIdentificator.AUTOISO_RL1PE_RISO;
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RL1PE_UISO;
                Formated = Format(Ranges.MPI520RisoUisoRanges, data.iso_3wire.L1PE.Uiso);
                result.Value = Formated.Value + " " + Formated.Unit;
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RL1PE_LIMITI;
                if (data.iso_3wire.L1PE.Limit == RISO.Limit.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RL1PE_NOISE;
                if (data.iso_3wire.L1PE.Noise == RISO.Noise.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);


                result = new Result();
                Formated = Format(ranges, data.iso_3wire.NPE.Riso);
                if (Formated.Value == "OFL")
                {
                    result.Value = ROverflowMsg;
                }
                else
                {
                    result.Value = Formated.Value + " " + Formated.Unit;
                }
                result.Identificator = ResultIdentificator.AUTOISO_RNPE_RISO;
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RNPE_UISO;
                Formated = Format(Ranges.MPI520RisoUisoRanges, data.iso_3wire.NPE.Uiso);
                result.Value = Formated.Value + " " + Formated.Unit;
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RNPE_LIMITI;
                if (data.iso_3wire.NPE.Limit == RISO.Limit.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO_RNPE_NOISE;
                if (data.iso_3wire.NPE.Noise == RISO.Noise.DETECTED)
                {
                    result.Value = "YES";
                }
                else
                {
                    result.Value = "NO";
                }
                ResultSet.Results.Add(result);

                return ResultSet;
            }

            else if (data.iso_4wire != null)
            {
                // The 4-wire set covers six pairs: three phase-to-N and three phase-to-phase.
                ranges = ranges_riso(data.iso_4wire.Up);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO;
                result.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_CABLE;
                result.Value = "4-wire AUTO-ISO®";
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_TIME;
                result.Value = data.date_time.ToString();
                ResultSet.Results.Add(result);

                // Each wires_riso call appends four entries for one pair, so these six calls add
                // 24 entries in the order listed.
                ResultSet = wires_riso(ResultSet, ranges, data.iso_4wire.l1N, ResultIdentificator.AUTOISO_RL1N_RISO, ResultIdentificator.AUTOISO_RL1N_UISO, ResultIdentificator.AUTOISO_RL1N_LIMITI, ResultIdentificator.AUTOISO_RL1N_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_4wire.L2N, ResultIdentificator.AUTOISO_RL2N_RISO, ResultIdentificator.AUTOISO_RL2N_UISO, ResultIdentificator.AUTOISO_RL2N_LIMITI, ResultIdentificator.AUTOISO_RL2N_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_4wire.L3N, ResultIdentificator.AUTOISO_RL3N_RISO, ResultIdentificator.AUTOISO_RL3N_UISO, ResultIdentificator.AUTOISO_RL3N_LIMITI, ResultIdentificator.AUTOISO_RL3N_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_4wire.L1L2, ResultIdentificator.AUTOISO_RL1L2_RISO, ResultIdentificator.AUTOISO_RL1L2_UISO, ResultIdentificator.AUTOISO_RL1L2_LIMITI, ResultIdentificator.AUTOISO_RL1L2_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_4wire.L1L3, ResultIdentificator.AUTOISO_RL1L3_RISO, ResultIdentificator.AUTOISO_RL1L3_UISO, ResultIdentificator.AUTOISO_RL1L3_LIMITI, ResultIdentificator.AUTOISO_RL1L3_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_4wire.L2L3, ResultIdentificator.AUTOISO_RL2L3_RISO, ResultIdentificator.AUTOISO_RL2L3_UISO, ResultIdentificator.AUTOISO_RL2L3_LIMITI, ResultIdentificator.AUTOISO_RL2L3_NOISE);

                return ResultSet;
            }

            else if (data.iso_5wire != null)
            {
                // The 5-wire set covers ten pairs, including the PE pairs, for 40 entries after
                // the marker, cable text and timestamp.
                ranges = ranges_riso(data.iso_5wire.Up);

                result = new Result();
                result.Identificator = ResultIdentificator.AUTOISO;
                result.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_CABLE;
                result.Value = "5-wire AUTO-ISO®";
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.RISO_TIME;
                result.Value = data.date_time.ToString();
                ResultSet.Results.Add(result);

                // The ranges chosen above and the ROverflowMsg set by ranges_riso apply to all ten
                // pairs.
                ResultSet = wires_riso(ResultSet, ranges, data.iso_5wire.L1N, ResultIdentificator.AUTOISO_RL1N_RISO, ResultIdentificator.AUTOISO_RL1N_UISO, ResultIdentificator.AUTOISO_RL1N_LIMITI, ResultIdentificator.AUTOISO_RL1N_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_5wire.L2N, ResultIdentificator.AUTOISO_RL2N_RISO, ResultIdentificator.AUTOISO_RL2N_UISO, ResultIdentificator.AUTOISO_RL2N_LIMITI, ResultIdentificator.AUTOISO_RL2N_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_5wire.L3N, ResultIdentificator.AUTOISO_RL3N_RISO, ResultIdentificator.AUTOISO_RL3N_UISO, ResultIdentificator.AUTOISO_RL3N_LIMITI, ResultIdentificator.AUTOISO_RL3N_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_5wire.NPE, ResultIdentificator.AUTOISO_RNPE_RISO, ResultIdentificator.AUTOISO_RNPE_UISO, ResultIdentificator.AUTOISO_RNPE_LIMITI, ResultIdentificator.AUTOISO_RNPE_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_5wire.L1PE, ResultIdentificator.AUTOISO_RL1PE_RISO, ResultIdentificator.AUTOISO_RL1PE_UISO, ResultIdentificator.AUTOISO_RL1PE_LIMITI, ResultIdentificator.AUTOISO_RL1PE_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_5wire.L1L2, ResultIdentificator.AUTOISO_RL1L2_RISO, ResultIdentificator.AUTOISO_RL1L2_UISO, ResultIdentificator.AUTOISO_RL1L2_LIMITI, ResultIdentificator.AUTOISO_RL1L2_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_5wire.L1L3, ResultIdentificator.AUTOISO_RL1L3_RISO, ResultIdentificator.AUTOISO_RL1L3_UISO, ResultIdentificator.AUTOISO_RL1L3_LIMITI, ResultIdentificator.AUTOISO_RL1L3_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_5wire.L2L3, ResultIdentificator.AUTOISO_RL2L3_RISO, ResultIdentificator.AUTOISO_RL2L3_UISO, ResultIdentificator.AUTOISO_RL2L3_LIMITI, ResultIdentificator.AUTOISO_RL2L3_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_5wire.L2PE, ResultIdentificator.AUTOISO_RL2PE_RISO, ResultIdentificator.AUTOISO_RL2PE_UISO, ResultIdentificator.AUTOISO_RL2PE_LIMITI, ResultIdentificator.AUTOISO_RL2PE_NOISE);
                ResultSet = wires_riso(ResultSet, ranges, data.iso_5wire.L3PE, ResultIdentificator.AUTOISO_RL3PE_RISO, ResultIdentificator.AUTOISO_RL3PE_UISO, ResultIdentificator.AUTOISO_RL3PE_LIMITI, ResultIdentificator.AUTOISO_RL3PE_NOISE);

                return ResultSet;
            }

            // Reached only when no variant is present. Nothing has been added in that case.
            return ResultSet;
        }

        /// <summary>
        /// Adds the RCD results in this order: marker, overall verdict, the trip results of each
        /// waveform present, then type, rated current Idn, limit voltage UL, touch voltage Ub, Re
        /// and the timestamp. Ub and Re come from the block's own values, and the Re range table
        /// depends on Idn.
        /// </summary>
        public ResultSet Parse_RCD(RCD.RCD data, ResultSet ResultSet)
        {
            Result tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCD;
            tmp.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(tmp);
            NumericResultFormat dataFormatted;

            string RESULT;
            // The verdict is used only when the test ran in auto mode. Otherwise the result is the
            // fixed text "NOAUTO", whatever verdict holds.
            if (data.Auto == true)
            {
                RESULT = (data.verdict == Verdict.GOOD) ? "GOOD" : "BAD";
            }
            else
            {
                RESULT = "NOAUTO";
            }

            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCD_AUTORESULT;
            tmp.Value = RESULT;
            ResultSet.Results.Add(tmp);

            #region RCD SIN

            // Each waveform section is written only if present, always in the order sine, pulse,
            // pulse DC, DC. Each passes its first identifier, and Generate_RCD_Shape counts up
            // from it.
            if (data.rcd_sinus != null)
            {
                ResultSet = Generate_RCD_Shape(ResultSet, data.rcd_sinus.rcd_SIN, data.rcdtype, data.Idn, ResultIdentificator.RCD_ta05xSINplus, RCDSHAPE.SINUS);
            }

            #endregion

            #region RCD PULSE

            if (data.rcd_pulse != null)
            {
                ResultSet = Generate_RCD_Shape(ResultSet, data.rcd_pulse.rcd_pulse, data.rcdtype, data.Idn, ResultIdentificator.RCD_ta05xPULSEplus, RCDSHAPE.PULSE);
            }

            #endregion

            #region RCD PULSE DC

            if (data.rcd_pulse_dc != null)
            {
                ResultSet = Generate_RCD_Shape(ResultSet, data.rcd_pulse_dc.rcd_pulse_dc, data.rcdtype, data.Idn, ResultIdentificator.RCD_ta05xPULSEDCplus, RCDSHAPE.PULSEDC);
            }

            #endregion

            #region RCD DC
            if (data.rcd_dc != null)
            {
                ResultSet = Generate_RCD_Shape(ResultSet, data.rcd_dc.rcd_dc, data.rcdtype, data.Idn, ResultIdentificator.RCD_ta05xDCplus, RCDSHAPE.DC);
            }

            #endregion

            #region RCD TYPE
            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCD_TYPE;
            string RCD_TYPE;
            // Any type other than GENERAL_PURPOSE and SHORT_DELAY is shown as "[S]".
            if (data.rcdtype == RCDType.GENERAL_PURPOSE)
            {
                RCD_TYPE = "[ ]";
            }
            else if (data.rcdtype == RCDType.SHORT_DELAY)
            {
                RCD_TYPE = "[G]";
            }
            else
            {
                RCD_TYPE = "[S]";
            }
            tmp.Value = RCD_TYPE;
            ResultSet.Results.Add(tmp);
            #endregion

            #region RCD IDN
            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCD_IDN;
            // Idn is printed as a plain integer with " mA" appended, with no range formatting.
            tmp.Value = data.Idn.ToString() + " mA";
            ResultSet.Results.Add(tmp);
            #endregion

            #region RCD UL
            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCD_UL;
            // The UL text is fixed. 12.5 V is written with a comma, and every value other than the
            // first two gives "50 V".
            if (data.ulvoltage == ULVoltage.UL12_5)
            {
                tmp.Value = "12,5 V";
            }
            else if (data.ulvoltage == ULVoltage.UL25V)
            {
                tmp.Value = "25 V";
            }
            else
            {
                tmp.Value = "50 V";
            }
            ResultSet.Results.Add(tmp);
            #endregion

            #region RCD UB
            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCD_UB;
            dataFormatted = Format(Ranges.MPI520RCDUbRanges, data.Ub);
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);
            #endregion

            #region RCD RE
            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCD_RE;
            // The Re range table is picked by rated current: 10, 30, 100, 300, 500 or 1000 mA.
            switch ((int)data.Idn)
            {
                case 10:
                    dataFormatted = Format(Ranges.MPI520RCDRe10mARanges, data.Re);
                    break;
                case 30:
                    dataFormatted = Format(Ranges.MPI520RCDRe30mARanges, data.Re);
                    break;
                case 100:
                    dataFormatted = Format(Ranges.MPI520RCDRe100mARanges, data.Re);
                    break;
                case 300:
                    dataFormatted = Format(Ranges.MPI520RCDRe300mARanges, data.Re);
                    break;
                case 500:
                    dataFormatted = Format(Ranges.MPI520RCDRe500mARanges, data.Re);
                    break;
                case 1000:
                    dataFormatted = Format(Ranges.MPI520RCDRe1000mARanges, data.Re);
                    break;
            }
            tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
            ResultSet.Results.Add(tmp);
            #endregion

            #region RCD TIME
            tmp = new Result();
            tmp.Identificator = ResultIdentificator.RCD_TIME;
            tmp.Value = data.date_time.ToString();
            ResultSet.Results.Add(tmp);
            #endregion

            return ResultSet;
        }

        /// <summary>
        /// Turns up to ten readings of one waveform into results with identifiers shape + i. The
        /// identifiers for one waveform must therefore be consecutive enum members. Indexes 0 to 7
        /// pick a range table by RCD type and test multiple, while 8 and 9 pick one by waveform and
        /// rated current.
        /// </summary>
        private ResultSet Generate_RCD_Shape(ResultSet ResultSet, List<float> data, RCDType rcdtype, uint idn, ResultIdentificator shape, RCDSHAPE shape_RCD)
        {
            Result tmp;
            NumericResultFormat dataFormatted;
            // Values after index 9 fall to the default case and are ignored, so a longer list adds
            // nothing extra.
            for (int i = 0; i < data.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        // A NaN reading adds no entry at all, and the following identifiers keep
                        // their fixed offsets.
                        if (!float.IsNaN(data[i]))
                        {
                            tmp = new Result();
                            // SELECTIVE uses its own time ranges. Every other type uses the
                            // general/short ranges. Indexes 0 to 3 share the ×0.5/×1 tables.
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaSelective_x05_x1_Ranges, data[i]);
                                tmp.Identificator = shape;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                            else
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                tmp.Identificator = shape;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                        }
                        break;

                    case 1:
                        if (!float.IsNaN(data[i]))
                        {
                            tmp = new Result();
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaSelective_x05_x1_Ranges, data[i]);
                                // The offset from the first identifier equals the list index. For
                                // example, RCD_ta05xSINplus + 1 labels the second sine reading.
                                tmp.Identificator = shape + 1;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                            else
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                tmp.Identificator = shape + 1;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                        }
                        break;

                    case 2:
                        if (!float.IsNaN(data[i]))
                        {
                            tmp = new Result();
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaSelective_x05_x1_Ranges, data[i]);
                                tmp.Identificator = shape + 2;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                            else
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                tmp.Identificator = shape + 2;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                        }
                        break;

                    case 3:
                        if (!float.IsNaN(data[i]))
                        {
                            tmp = new Result();
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaSelective_x05_x1_Ranges, data[i]);
                                tmp.Identificator = shape + 3;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                            else
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                tmp.Identificator = shape + 3;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                        }
                        break;

                    case 4:
                        if (!float.IsNaN(data[i]))
                        {
                            tmp = new Result();
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                // Indexes 4 and 5 use the ×2 tables.
                                dataFormatted = Format(Ranges.MPI520RCDtaSelective_x2_Ranges, data[i]);
                                tmp.Identificator = shape + 4;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                            else
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaGeneralShort_x2_Ranges, data[i]);
                                tmp.Identificator = shape + 4;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                        }
                        break;

                    case 5:
                        if (!float.IsNaN(data[i]))
                        {
                            tmp = new Result();
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaSelective_x2_Ranges, data[i]);
                                tmp.Identificator = shape + 5;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                            else
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaGeneralShort_x2_Ranges, data[i]);
                                tmp.Identificator = shape + 5;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                        }
                        break;

                    case 6:
                        if (!float.IsNaN(data[i]))
                        {
                            tmp = new Result();
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                // Indexes 6 and 7 use the ×5 tables.
                                dataFormatted = Format(Ranges.MPI520RCDtaSelective_x5_Ranges, data[i]);
                                tmp.Identificator = shape + 6;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                            else
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaGeneralShort_x5_Ranges, data[i]);
                                tmp.Identificator = shape + 6;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                        }
                        break;

                    case 7:
                        if (!float.IsNaN(data[i]))
                        {
                            tmp = new Result();
                            if (rcdtype == RCDType.SELECTIVE)
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaSelective_x5_Ranges, data[i]);
                                tmp.Identificator = shape + 7;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                            else
                            {
                                dataFormatted = Format(Ranges.MPI520RCDtaGeneralShort_x5_Ranges, data[i]);
                                tmp.Identificator = shape + 7;
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                                ResultSet.Results.Add(tmp);
                            }
                        }
                        break;

                    // Indexes 8 and 9 hold current readings. Their range table depends on both the
                    // waveform and the rated current, not on the RCD type.
                    case 8:
                    case 9:
                        if (!float.IsNaN(data[i]))
                        {
                            NumericResultRangeFormat[] ranges = null;
                            // PULSE and PULSEDC share the pulse tables. Neither the pulse nor the
                            // DC tables have a 1000 mA entry, so at that rating ranges stays null.
                            switch (shape_RCD)
                            {
                                case RCDSHAPE.SINUS:
                                    switch ((int)idn)
                                    {
                                        case 10:
                                            ranges = Ranges.MPI520RCDIaSin10mARanges;
                                            break;
                                        case 30:
                                            ranges = Ranges.MPI520RCDIaSin30mARanges;
                                            break;
                                        case 100:
                                            ranges = Ranges.MPI520RCDIaSin100mARanges;
                                            break;
                                        case 300:
                                            ranges = Ranges.MPI520RCDIaSin300mARanges;
                                            break;
                                        case 500:
                                            ranges = Ranges.MPI520RCDIaSin500mARanges;
                                            break;
                                        case 1000:
                                            ranges = Ranges.MPI520RCDIaSin1000mARanges;
                                            break;
                                    }
                                    break;
                                case RCDSHAPE.PULSE:
                                case RCDSHAPE.PULSEDC:
                                    switch ((int)idn)
                                    {
                                        case 10:
                                            ranges = Ranges.MPI520RCDIaPuls10mARanges;
                                            break;
                                        case 30:
                                            ranges = Ranges.MPI520RCDIaPuls30mARanges;
                                            break;
                                        case 100:
                                            ranges = Ranges.MPI520RCDIaPuls100mARanges;
                                            break;
                                        case 300:
                                            ranges = Ranges.MPI520RCDIaPuls300mARanges;
                                            break;
                                        case 500:
                                            ranges = Ranges.MPI520RCDIaPuls500mARanges;
                                            break;
                                    }
                                    break;
                                case RCDSHAPE.DC:
                                    switch ((int)idn)
                                    {
                                        case 10:
                                            ranges = Ranges.MPI520RCDIaDC10mARanges;
                                            break;
                                        case 30:
                                            ranges = Ranges.MPI520RCDIaDC30mARanges;
                                            break;
                                        case 100:
                                            ranges = Ranges.MPI520RCDIaDC100mARanges;
                                            break;
                                        case 300:
                                            ranges = Ranges.MPI520RCDIaDC300mARanges;
                                            break;
                                        case 500:
                                            ranges = Ranges.MPI520RCDIaDC300mARanges;
                                            break;
                                    }
                                    break;
                            }

                            tmp = new Result();
                            tmp.Identificator = shape + i;
                            // With no range table for this waveform and rating, the reading is
                            // shown as "---" and not formatted.
                            if (ranges != null)
                            {
                                dataFormatted = Format(ranges, data[i]);
                                tmp.Value = dataFormatted.Value + " " + dataFormatted.Unit;
                            }
                            else
                            {
                                tmp.Value = "---";
                            }


                            ResultSet.Results.Add(tmp);
                        }
                        break;

                    default:
                        break;

                }
            }
            return ResultSet;
        }

        /// <summary>
        /// Appends four entries for one insulation pair under the four identifiers given: Riso,
        /// Uiso, the limit flag and the noise flag. ranges and ROverflowMsg must come from a
        /// ranges_riso call for the same record.
        /// </summary>
        private ResultSet wires_riso(ResultSet ResultSet, NumericResultRangeFormat[] ranges, RISO.RISOpoint data, ResultIdentificator RISO_WIRE, ResultIdentificator UISO_WIRE, ResultIdentificator LIMITI_WIRE, ResultIdentificator NOISE_WIRE)
        {
            Result result;
            NumericResultFormat Formated;

            result = new Result();
            // Riso is formatted with the voltage-specific ranges passed in, and Uiso with the
            // fixed Uiso table below.
            Formated = Format(ranges, data.Riso);
            if (Formated.Value == "OFL")
            {
                result.Value = ROverflowMsg;
            }
            else
            {
                result.Value = Formated.Value + " " + Formated.Unit;
            }
            result.Identificator = RISO_WIRE;
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = UISO_WIRE;
            // Uiso always uses the same table, whatever the test voltage.
            Formated = Format(Ranges.MPI520RisoUisoRanges, data.Uiso);
            result.Value = Formated.Value + " " + Formated.Unit;
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = LIMITI_WIRE;
            if (data.Limit == RISO.Limit.DETECTED)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = NOISE_WIRE;
            if (data.Noise == RISO.Noise.DETECTED)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            ResultSet.Results.Add(result);

            return ResultSet;
        }

        /// <summary>
        /// Maps an insulation test voltage to its Riso range table and, as a side effect, stores
        /// the matching overflow text in ROverflowMsg. The test uses exact float equality, so only
        /// 50, 100, 250, 500 and 1000 match.
        /// </summary>
        public NumericResultRangeFormat[] ranges_riso(float Up)
        {
            // Cleared first, so an unmatched voltage cannot leave the previous record's message
            // behind.
            ROverflowMsg = String.Empty;
            NumericResultRangeFormat[] ranges = null;
            // Each higher test voltage gets a table with a higher top, from "> 250MΩ" at 50 V up
            // to "> 3GΩ" at 1000 V.
            if (Up == 50)
            {
                ranges = Ranges.MPI520Riso50VRanges;
                ROverflowMsg = "> 250MΩ";

            }
            else if (Up == 100)
            {
                ranges = Ranges.MPI520Riso100VRanges;
                ROverflowMsg = "> 500MΩ";
            }
            else if (Up == 250)
            {
                ranges = Ranges.MPI520Riso250VRanges;
                ROverflowMsg = "> 1000MΩ";
            }
            else if (Up == 500)
            {
                ranges = Ranges.MPI520Riso500VRanges;
                ROverflowMsg = "> 1999MΩ";
            }
            else if (Up == 1000)
            {
                ranges = Ranges.MPI520Riso1000VRanges;
                ROverflowMsg = "> 3GΩ";
            }
            else
            {
                // Any other voltage returns null and leaves ROverflowMsg empty.
                ranges = null;
            }
            return ranges;
        }

        /// <summary>
        /// Unpacks a 32-bit timestamp into a DateTime, starting from the least significant bits.
        /// Bits 0–11 hold the year, 12–15 the month, 16–19 the day, 20–24 the hour and 25–30 the
        /// minute. No seconds are stored. A value of 0 returns default(DateTime).
        /// </summary>
        public DateTime ParseDate(uint measDate)
        {
            try
            {
                DateTime dt = new DateTime();
                // Zero means no timestamp. The code skips decoding and returns DateTime's default
                // value.
                if (measDate > 0)
                {
                    // DateTime starts at year 1, month 1, day 1, so the year, month and day are
                    // added minus one. Hours and minutes start from zero and are added unchanged.
                    dt = dt.AddYears((Convert.ToInt32(measDate & 0x00000FFF)) - 1);
                    measDate >>= 12;
                    dt = dt.AddMonths((Convert.ToInt32(measDate & 0x0000000F)) - 1);
                    measDate >>= 4;
                    // Each Add call can carry into the next unit. A day field of 31 in a 30-day
                    // month rolls into the next month, and a minute field can be up to 63, which
                    // carries into the next hour.
                    dt = dt.AddDays((Convert.ToDouble(measDate & 0x0000001F)) - 1);
                    measDate >>= 5;
                    // The hour field has 5 bits, so values up to 31 are possible. Anything above
                    // 23 moves the date forward.
                    dt = dt.AddHours(Convert.ToDouble(measDate & 0x0000001F));
                    measDate >>= 5;
                    dt = dt.AddMinutes(Convert.ToDouble(measDate & 0x0000003F));
                    measDate >>= 6;
                }
                return dt;
            }
            catch (Exception _e)
            {
                // An Add call that leaves DateTime's valid range throws, and the result falls back
                // to default(DateTime). A year field of 0 is one example, since it asks for one
                // year before year 1.
                return default(DateTime);
            }
        }
    }
}
