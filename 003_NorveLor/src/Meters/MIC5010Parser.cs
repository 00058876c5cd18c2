/*
 * Turns raw cell dumps from a meter whose version reply starts with "MIC-5010" into ResultSets of
 * display-ready text results. ParseData calls Init to lay out a 124-byte cell as four consecutive
 * slots (flags, Rcont, Riso, CRC) and copies each slot out. It decodes the flags slot into the
 * shared uiflags field, then hands the Rcont slot to RCONT and the Riso slot to at most one of
 * RISO, RISO_DD or RISO_SV, as those flags direct. Each decoder reads fields with BitConverter at
 * fixed offsets and appends Results in a fixed order, rendering numbers through Format with a
 * range table; RisoRanges picks resistance tables from the voltage stored in the slot. After
 * decoding, every Result gets its display name from the header lookup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NorveLor.Structures.Base;
using NorveLor.Structures;
using NorveLor.Meters.MIC;
namespace NorveLor.Meters
{
    class MIC5010Parser
    {
        #region Parsing
        /// <summary>
        /// Written by ParseData each time the flags slot is decoded, and left in place after the
        /// call. The Rcont and Riso dispatch in the same call reads it, so it must be set before
        /// those slots are handled.
        /// </summary>
        public MIC.MIC5010.uiFlags uiflags;

        /// <summary>
        /// Slot offsets and sizes stay zero until Init runs; ParseData calls Init at the start of
        /// every parse, so callers need no separate setup.
        /// </summary>
        protected int BASIC_CRC_RESULT_SET_OFFSET;
        protected int RCONT_RESULT_SET_OFFSET;
        protected int RISO_RESULT_SET_OFFSET;
        protected int BASIC_FLAGS_RESULT_SET_OFFSET;
        

        protected int MAX_BANK = 10;
        protected int MAX_CELL = 99;
        protected int MAX_SLOT = 5;
        protected int SLOTS_COUNT = 4;

        protected int BASIC_FLAGS_RESULT_SET_SIZE;
        protected int RCONT_RESULT_SET_SIZE;
        protected int RISO_RESULT_SET_SIZE;
        protected int BASIC_CRC_RESULT_SET_SIZE;
        /// <summary>
        /// Matches the sum of the four slot sizes that Init sets: 2 + 10 + 110 + 2 = 124 bytes.
        /// </summary>
        protected int CELL_SIZE = 124;
        /// <summary>
        /// Both arrays are indexed by slot number 0..3 and rebuilt by Init; ParseData relies on
        /// index j lining up with the MIC5010.DataSlot values in its switch.
        /// </summary>
        protected int[] m_ResultSetSize;
        protected int[] m_ResultSetOffset;

        /// <summary>
        /// Expects an ASCII reply of at least 14 bytes: characters 0–7 must read exactly
        /// "MIC-5010", characters 8–9 are skipped, and 10–13 become the software version. A shorter
        /// buffer or any other prefix yields null rather than an object.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation retval = new MeterBasicInformation();
            // Substring(10, 4) reads up to index 13, so 14 bytes is the minimum that keeps the
            // substrings below in range.
            if (data.Length < 14)
                return null;
            // Encoding.ASCII turns bytes above 0x7F into '?', so a buffer with such bytes in its
            // first eight positions fails the prefix test instead of throwing.
            string s = Encoding.ASCII.GetString(data);
            // The decoded text goes to the error log on every call, whether or not the prefix
            // matches.
            Program_Log.LogError("Search: " + s.ToString() + ": MIC-5010");
            if (s.Substring(0, 8) != "MIC-5010")
                return null;
            retval.MeterName = s.Substring(0, 8);
            retval.SoftwareVersion = s.Substring(10, 4);
            return retval;
        }

        public ResultSet ParseCellDataFrame(byte[] data)
        {
           return new ResultSet();
        }
        /// <summary>
        /// The first byte is returned as the index, so the result lies in 0–255; an empty array
        /// throws IndexOutOfRangeException.
        /// </summary>
        public int ParseLastSelectedCellIndexFrame(byte[] data)
        {
            return data[0];
        }

        /// <summary>
        /// Stores data[0] as the last cell of bank i, but only when the config describes banks and
        /// cells; for any other memory type the frame is ignored. i must be a valid index into
        /// CellRanges.
        /// </summary>
        public void ParseCellsDataAvailabilityFrame(byte[] data, StructureConfig config, int i)
        {
            if (config.MemoryType == MemoryStructure.MemoryType.BANKSANDCELLS)
            {
                ((BanksAndCellsConfig)config).CellRanges[i].LastCellInBank = data[0];
            }
        }
        /// <summary>
        /// Splits one cell buffer into its four slots and turns them into Results. Empty result
        /// sets come back for null input and for the single-byte 0xFF marker. Any other buffer must
        /// hold at least 124 bytes, since Array.Copy throws ArgumentException when a slot runs past
        /// the end.
        /// </summary>
        public ResultSet ParseData(byte[] data, StructureConfig config)
        {
            // Init must run before the loop below, because the size and offset arrays are null
            // until it does.
            Init();
            List<byte[]> dataSplitted = new List<byte[]>();

            if (data != null)
            {

                if (data.Length == 1 && data[0] == 0xFF)//Нету измерений
                {
                    return new ResultSet();
                }
                // With the sizes from Init, slot 0 copies bytes 0–1, slot 1 bytes 2–11, slot 2
                // bytes 12–121 and slot 3 bytes 122–123.
                for (int i = 0; i < SLOTS_COUNT; i++)
                {
                    int ResultSetSize = m_ResultSetSize[i];
                    int ResultSetOffset = m_ResultSetOffset[i];
                    byte[] singleMemory = new byte[ResultSetSize];
                    Array.Copy(data, ResultSetOffset, singleMemory, 0, ResultSetSize);
                    dataSplitted.Add(singleMemory);
                }
            }
            else
            {
                return new ResultSet();
            }
            ResultSet retval = new ResultSet();
            // Slots are walked in ascending order, so the flags slot (0) is decoded into uiflags
            // before the Rcont and Riso slots that test it. The CRC slot falls to the default
            // branch.
            for (int j = 0; j < dataSplitted.Count; j++)
            {
                if (dataSplitted[j] != null)
                {
                    switch (j)
                    {
                        case (int)MIC.MIC5010.DataSlot.Basic:
                            uiflags = new MIC.MIC5010.uiFlags(dataSplitted[j]);
                            break;
                        case (int)MIC.MIC5010.DataSlot.Rcont:
                            // Rcont results are appended only when the flags word marks an Rcont
                            // measurement; otherwise that slot adds nothing.
                            if (uiflags != null && uiflags.Rcont)
                                retval = RCONT(dataSplitted[j], retval);
                            break;
                        case (int)MIC.MIC5010.DataSlot.Riso:
                            if (uiflags != null && !uiflags.Rcont|| (uiflags.RisoDD || uiflags.Riso || uiflags.RisoSV))
                            {
                                // Only one Riso decoder runs per cell, chosen in the order Riso,
                                // RisoDD, RisoSV. A flags word with several of these bits set is
                                // decoded by the first one found.
                                if (uiflags.Riso)
                                {

                                    retval = RISO(dataSplitted[j], uiflags, retval);
                                }
                                else if (uiflags.RisoDD)
                                {

                                    retval = RISO_DD(dataSplitted[j], uiflags, retval);
                                }
                                else if (uiflags.RisoSV)
                                {

                                    retval = RISO_SV(dataSplitted[j], uiflags, retval);
                                }
                            }
                            break;
                        default: break;
                    }
                }

            }
            // Fills each Result's display Name by looking up its identificator's enum name through
            // the "header" handler. This runs after all decoders, so every Result appended above
            // gets a name.
            MetersXmlHandler _handler=new MetersXmlHandler("header");
            for (int i = 0; i < retval.Results.Count; i++)
            {
                retval.Results[i].Name =_handler.GetHeaderName(retval.Results[i].Identificator.ToString());


            }



            return retval;
        }
        /// <summary>
        /// Decodes the 110-byte Riso slot in RisoSV mode, which carries five 16-byte point blocks.
        /// As read here, the layout is a capacitance float at 0 (used only when RisoWith is set), a
        /// 16-byte common block at 4–19, points at 20, 36, 52, 68 and 84, a float at 100 shown as
        /// the resistance limit, and a UInt16 at 108 that is printed with a V suffix and picks the
        /// resistance ranges. Results are appended to the passed set in a fixed order, and the same
        /// set is returned.
        /// </summary>
        private ResultSet RISO_SV(byte[] data,MIC.MIC5010.uiFlags Flags, ResultSet resultset)
        {
            float cap = 0;
            UInt16 riso_time = 0;
            float riso = 0;
            float con = 0;
            float un = 0;
            MIC.MIC5010.RISOflags flag = null;
            MIC.MIC5010.RSIOpoint[] points = null;
            UInt16 time = 0;
            float RcontVoltage = 0;

            int pointsCount = 0;
            // A null slot adds nothing and returns the set unchanged.
            if (data == null)
                return resultset;
            if (Flags.RisoWith)
            {
                // A NaN capacitance is replaced by Single.MaxValue, so Format treats it as a
                // finite value instead of returning "error".
                cap = BitConverter.ToSingle(data, 0);
                if (Single.IsNaN(cap))
                    cap = Single.MaxValue;
            }
            byte[] risoCommon = new byte[16];
            int offset = 4;
            // Common-block fields, relative to byte 4: flags UInt16 at +0, time UInt16 at +2,
            // resistance float at +4, a float at +8 later formatted as a current, and a float at
            // +12 later formatted as a voltage.
            Array.Copy(data, offset, risoCommon, 0, 16);
            if (risoCommon != null &&risoCommon.Length == 16)
            {
                flag = new MIC.MIC5010.RISOflags(BitConverter.ToUInt16(risoCommon, 0));
                riso_time = BitConverter.ToUInt16(risoCommon, 2);
                riso = BitConverter.ToSingle(risoCommon, 4);
                con = BitConverter.ToSingle(risoCommon, 8);
                un = BitConverter.ToSingle(risoCommon, 12);

            }
            // Five points are always read here, covering bytes 20–99 of the slot.
            pointsCount = 5;
            points = new MIC.MIC5010.RSIOpoint[pointsCount];
            byte[] risoPoint = new byte[16];
            for (int i = 0; i < pointsCount; i++)
            {

                // Point i is taken from offset + 16·(i + 1): i = 0 gives byte 20 and i = 4 gives
                // byte 84, just past the common block. The same 16-byte buffer is reused for every
                // point.
                Array.Copy(data, offset + 16 * (i + 1), risoPoint, 0, 16);


                MIC.MIC5010.RISOmesPoint meas = new MIC.MIC5010.RISOmesPoint(risoPoint);
                points[i] = new MIC.MIC5010.RSIOpoint(meas);
            }
            // offset + 16·6 = 100, so these three reads take bytes 100–103, 104–107 and 108–109,
            // ending exactly at the slot's 110-byte size.
            RcontVoltage = BitConverter.ToSingle(data, offset + 16 * 6);
            float dummy = BitConverter.ToSingle(data, 8 + 16 * 6);
            time = BitConverter.ToUInt16(data, 12 + 16 * 6);

            // The UInt16 at 108 selects the resistance table; for example, 1000 falls in the "<
            // 1500" band of RisoRanges and uses the 1000 V table.
            MIC.MIC5010.NumericResultRangeFormat[] ranges = RisoRanges((float)time);
            Result res = new Result();
            // The first Result marks the measured function and carries the name of
            // ResultIdentificator.function as its value.
            res.Identificator = MemoryStructure.ResultIdentificator.SVRISO;
            res.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
            res.Value= flag.ControlLimit ? "YES" : "NO";
            resultset.Results.Add(res);
            // The verdict is emitted only when the Hile bit is clear. With ControlLimit set it
            // reads BAD when RisoOutOfMaximumRange is set and GOOD otherwise; without ControlLimit
            // it reads "---".
            if (!flag.Hile)
            {
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_VERDICT;
                res.Value = flag.ControlLimit ? (flag.RisoOutOfMaximumRange ? "BAD" : "GOOD") : "---";
                resultset.Results.Add(res);
            }
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO;
            // The overall resistance is formatted with the table chosen from the nominal voltage,
            // not a fixed one.
            var formatted = Format(ranges, riso);
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RESISTANCE_LIMIT;
            // The float at byte 100 is shown through the 5000 V table only when ControlLimit is
            // set. Otherwise the entry is still added with "---", so the result order stays fixed.
            if (flag.ControlLimit)
            {
                formatted = Format(MIC.MIC5010.Ranges.MIC50XXRiso5000VRanges, RcontVoltage);
                res.Value = formatted.Value + " " + formatted.Unit;
            }
            else
            {
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UN;
            // Printed raw with " V" appended, without going through Format; for example, 2500
            // becomes "2500 V".
            res.Value = time.ToString() + " V";
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
            // The float at common-block +12 uses the Uiso voltage table, and the one at +8 (next)
            // uses the current table.
            formatted = Format(MIC.MIC5010.Ranges.MIC50XXUisoVoltageRanges, un);
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL;
            formatted = Format(MIC.MIC5010.Ranges.MIC50XXCurrentRanges, con);
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_AB1;
            // Coefficient picks which ratio pair is filled: clear fills AB1 and AB2, set fills DAR
            // and PI, and the other pair is reported as "---". Both pairs use point 2 / point 1
            // and point 3 / point 2; for example, 150 MΩ over 100 MΩ gives 1.5.
            if (!flag.Coefficient)
            {
                // Requiring both resistances to be nonzero keeps the float division from producing
                // Infinity or NaN, which Format would turn into "error".
                if (points[0].Resistance != 0 && points[1].Resistance != 0)
                {
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXAbsorptionCoefRanges, points[1].Resistance / points[0].Resistance);
                    res.Value = formatted.Value + " " + formatted.Unit;
                }
                else
                {
                    res.Value = "---";
                }
            }
            else{
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_AB2;
            if (!flag.Coefficient)
            {
                if (points[2].Resistance != 0 && points[1].Resistance != 0)
                {
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXAbsorptionCoefRanges, points[2].Resistance / points[1].Resistance);
                    res.Value = formatted.Value + " " + formatted.Unit;
                }
                else
                {
                    res.Value = "---";
                }
            }
            else{
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_DAR;
            if (flag.Coefficient)
            {
                if (points[0].Resistance  != 0 && points[1].Resistance != 0)
                {
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXAbsorptionCoefRanges, points[1].Resistance / points[0].Resistance);
                    res.Value = formatted.Value + " " + formatted.Unit;
                }
                else
                {
                    res.Value = "---";
                }
            }
            else
            {
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_PI;
            if (flag.Coefficient)
            {
                if (points[2].Resistance != 0 && points[1].Resistance != 0)
                {
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXAbsorptionCoefRanges, points[2].Resistance / points[1].Resistance);
                    res.Value = formatted.Value + " " + formatted.Unit;
                }
                else
                {
                    res.Value = "---";
                }
            }
            else{
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_CAP;
            // Capacitance appears only when RisoWith is set. A value below the first capacitance
            // range comes back as "UFL" and is relabelled "< 1nF".
            if (Flags.RisoWith)
            {
                formatted = Format(MIC.MIC5010.Ranges.MIC50XXCapRanges, cap);

                if (formatted.Value == "UFL")
                {
                    formatted.Value = "< 1nF";
                }
                res.Value = formatted.Value + " " + formatted.Unit;
            }
            else{
                res.Value = "---";
            }

            resultset.Results.Add(res);
            // LimitI and Noise come from the common-block flags and are reported only when RisoDD
            // is clear.
            if (Flags!=null&&!Flags.RisoDD)
            {
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI;
                res.Value=flag.LimitI? "YES":"NO";
                resultset.Results.Add(res);
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_NOISE;
                res.Value=flag.Noise ? "YES":"NO";
                resultset.Results.Add(res);
            }
            // Times at or above 6000 are replaced by "----" with an empty unit after formatting,
            // so 6000 shows as "---- " with the separating space kept.
            formatted = Format(MIC.MIC5010.Ranges.MIC50XXRisoTimeRanges, (float)riso_time);
            if (riso_time >= 6000)
            {
                formatted.Value = "----";
                formatted.Unit = String.Empty;
            }
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_MEAS;
            res.Value= formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);

            // Holds one value per point, preset to NaN. Points that are empty, or whose text
            // cannot be read back, keep NaN.
            float[] Current = new float[points.Length];
            for (int i = 0; i < points.Length; i++)
                Current[i] = Single.NaN;

            for (int t = 0; t < points.Length; t++)
            {
                // Empty points are skipped entirely, so a missing point adds none of its five
                // per-point Results.
                if (!points[t].Empty)
                {
                    // In RisoSV mode each point is ranged at a step of the nominal voltage,
                    // computed with integer division because time is a UInt16. For example, 1000 /
                    // 5 · (t + 1) gives 200, 400 … 1000, while 1234 / 5 truncates to 246 per step.
                    float measurementVoltage = time;
                    if (Flags.RisoSV)
                    {
                        measurementVoltage = time / points.Length * (t + 1);
                    }
                    ranges = RisoRanges(measurementVoltage);
                    formatted = Format(ranges, points[t].Resistance);
                    res = new Result();
                    // Maps point index 0–4 to the t1–t5 identificators; the same mapping repeats
                    // for the voltage, current, limit and time Results below.
                    switch (t)
                    {
                        case 0:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t1;
                            break;
                        case 1:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t2;
                            break;
                        case 2:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t3;
                            break;
                        case 3:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t4;
                            break;
                        case 4:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t5;
                            break;
                        default:
                            break;
                    }

                    res.Value = formatted.Value + " " + formatted.Unit;
                    resultset.Results.Add(res);
                    // Point voltage is formatted by magnitude, so a negative reading shows without
                    // a sign. A magnitude below the first voltage range shows "----" instead of
                    // "UFL".
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXUisoVoltageRanges, Math.Abs(points[t].Voltage));
                    if (formatted.Value == "UFL")
                    {
                        formatted.Value = "----";
                    }
                    res = new Result();
                    switch (t)
                    {
                        case 0:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_t1;
                            break;
                        case 1:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_t2;
                            break;
                        case 2:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_t3;
                            break;
                        case 3:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_t4;
                            break;
                        case 4:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_t5;
                            break;
                        default:
                            break;
                    }
                    res.Value = formatted.Value + " " + formatted.Unit;
                    resultset.Results.Add(res);

                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXCurrentRanges, points[t].Current);
                    res = new Result();
                    switch (t)
                    {
                        case 0:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_t1;
                            break;
                        case 1:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_t2;
                            break;
                        case 2:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_t3;
                            break;
                        case 3:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_t4;
                            break;
                        case 4:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_t5;
                            break;
                        default:
                            break;
                    }
                    res.Value = formatted.Value + " " + formatted.Unit;
                    resultset.Results.Add(res);

                    // Rebuilds the current in base units from the displayed text. If Format
                    // produced "2.50" with Multiplicity 0.000001, Current becomes 0.0000025. A ">"
                    // text uses the top bound of the last entry in ranges (the table picked at the
                    // start of this pass), and "UFL" uses the bottom bound of its first entry,
                    // each times the Multiplicity of 1 that Format returns for those cases.
                    float val = 0.0f;
                    if (Single.TryParse(formatted.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out val))
                    {
                        Current[t] = val * formatted.Multiplicity;
                    }
                    else if (formatted.Value.StartsWith(">"))
                    {
                        Current[t] = ranges[ranges.Length - 1].MaxValue * formatted.Multiplicity;
                    }
                    else if (formatted.Value == "UFL")
                    {
                        Current[t] = ranges[0].MinValue * formatted.Multiplicity;
                    }
                    res = new Result();
                    switch (t)
                    {
                        case 0:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_t1;
                            break;
                        case 1:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_t2;
                            break;
                        case 2:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_t3;
                            break;
                        case 3:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_t4;
                            break;
                        case 4:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_t5;
                            break;
                        default:
                            break;
                    }
                    // The per-point limit flag comes from the point's own flags, not from the
                    // common block.
                    res.Value = points[t].Flags.LimitI? "YES":"NO";
                    resultset.Results.Add(res);
                    // Applies the same 6000 cutoff as the overall time, here to the point's own
                    // time.
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXRisoTimeRanges, points[t].Time);
                    if (points[t].Time >= 6000)
                    {
                        formatted.Value = "----";
                        formatted.Unit = String.Empty;
                    }
                    res = new Result();
                    switch (t)
                    {
                        case 0:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_t1;
                            break;
                        case 1:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_t2;
                            break;
                        case 2:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_t3;
                            break;
                        case 3:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_t4;
                            break;
                        case 4:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_t5;
                            break;
                        default:
                            break;
                    }
                    res.Value = formatted.Value + " " + formatted.Unit;
                    resultset.Results.Add(res);
                    
                }
            }


            return resultset;

        }
        /// <summary>
        /// Decodes the Riso slot in RisoDD mode. It uses the same capacitance field, common block
        /// and trailer as RISO_SV but reads no point blocks; instead, the float at byte 104 (held
        /// in uiso) feeds the coefficient computed below.
        /// </summary>
        private ResultSet RISO_DD(byte[] data, MIC.MIC5010.uiFlags Flags, ResultSet resultset)
        {
            float cap = 0;
            UInt16 riso_time = 0;
            float riso = 0;
            float con = 0;
            float un = 0;
            MIC.MIC5010.RISOflags flag = null;
            UInt16 time = 0;
            float RcontVoltage = 0;
            if (data == null)
                return resultset;
            // Capacitance stays 0 when RisoWith is clear, which also keeps the coefficient below
            // at 0.
            if (Flags.RisoWith)
            {
                cap = BitConverter.ToSingle(data, 0);
                if (Single.IsNaN(cap))
                    cap = Single.MaxValue;
            }
            byte[] risoCommon = new byte[16];
            int offset = 4;
            // The common block is read from bytes 4–19 with the same field order as in RISO_SV.
            Array.Copy(data, offset, risoCommon, 0, 16);
            if (risoCommon != null && risoCommon.Length == 16)
            {
                flag = new MIC.MIC5010.RISOflags(BitConverter.ToUInt16(risoCommon, 0));
                riso_time = BitConverter.ToUInt16(risoCommon, 2);
                riso = BitConverter.ToSingle(risoCommon, 4);
                con = BitConverter.ToSingle(risoCommon, 8);
                un = BitConverter.ToSingle(risoCommon, 12);

            }
            // Trailer: byte 100 is shown as the resistance limit, byte 104 goes to uiso, and byte
            // 108 is the nominal voltage that picks the ranges.
            RcontVoltage = BitConverter.ToSingle(data, offset + 16 * 6);
            float uiso = BitConverter.ToSingle(data, 8 + 16 * 6);
            time = BitConverter.ToUInt16(data, 12 + 16 * 6);
            MIC.MIC5010.NumericResultRangeFormat[] ranges = RisoRanges((float)time);
            Result res = new Result();
            // The header Result uses DDRISO, so a consumer can tell this mode from RISO and
            // SVRISO.
            res.Identificator = MemoryStructure.ResultIdentificator.DDRISO;
            res.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
            res.Value = flag.ControlLimit ? "YES" : "NO";
            resultset.Results.Add(res);
            // Same verdict rule as RISO_SV: only with Hile clear, BAD or GOOD under ControlLimit,
            // and "---" otherwise.
            if (!flag.Hile)
            {
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_VERDICT;
                res.Value = flag.ControlLimit ? (flag.RisoOutOfMaximumRange ? "BAD" : "GOOD") : "---";
                resultset.Results.Add(res);
            }
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO;
            var formatted = Format(ranges, riso);
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RESISTANCE_LIMIT;
            // The limit value is formatted on the 5000 V table whatever the nominal voltage, and
            // appears only under ControlLimit.
            if(flag.ControlLimit){
                formatted = Format(MIC.MIC5010.Ranges.MIC50XXRiso5000VRanges, RcontVoltage);
                res.Value = formatted.Value + " " + formatted.Unit;
            }else
            {
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UN;
            res.Value = time.ToString()+" V";
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
            formatted = Format(MIC.MIC5010.Ranges.MIC50XXUisoVoltageRanges, un);
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL;
            formatted = Format(MIC.MIC5010.Ranges.MIC50XXCurrentRanges, con);
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_CAP;
            // The capacitance entry is always added, as "---" when RisoWith is clear, so the
            // positions of later Results do not move.
            if (Flags.RisoWith)
            {
                formatted = Format(MIC.MIC5010.Ranges.MIC50XXCapRanges, cap);

                if (formatted.Value == "UFL")
                {
                    formatted.Value = "< 1nF";
                }
                res.Value = formatted.Value + " " + formatted.Unit;
            }
            else
            {
                res.Value = "---";
            }
            resultset.Results.Add(res);


            // The coefficient is |uiso| / (un · cap) · 1000, computed only when |uiso| ≥ 2.5e-10
            // and cap ≥ 1e-9, and left at 0 otherwise. For example, uiso 5e-9, un 1000 and cap
            // 1e-6 give 5e-9 / 1e-3 · 1000 = 0.005. With un = 0 the division yields Infinity,
            // which Format reports as "error".
            float Ddcoef = 0;
            if (Math.Abs(uiso) >= 2.5e-010 && cap >= 1.0e-009)
            {
                Ddcoef = (Math.Abs(uiso) / (un * cap)) * 1000f;
            }
            // Underflow and "OFL" texts are replaced by fixed bound labels, and CanceledDD then
            // overrides whatever was produced with "----".
            formatted = Format(MIC.MIC5010.Ranges.MIC50XXRisoDDRanges, Ddcoef);
            if (formatted.Value == "UFL")
            {
                formatted.Value = "< 0.001";
            }
            if (formatted.Value == "OFL")
            {
                formatted.Value = "> 9.999";
            }
            if (flag.CanceledDD)
            {
                formatted.Value = "----";
            }
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_DD_COEFF;
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);

            if (Flags != null && !Flags.RisoDD)
            {
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI;
                res.Value = flag.LimitI ? "YES" : "NO";
                resultset.Results.Add(res);
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_NOISE;
                res.Value = flag.Noise ? "YES" : "NO";
                resultset.Results.Add(res);
            }
            // The overall time follows the same 6000 cutoff rule as in the other Riso decoders.
            formatted = Format(MIC.MIC5010.Ranges.MIC50XXRisoTimeRanges, (float)riso_time);
            if (riso_time >= 6000)
            {
                formatted.Value = "----";
                formatted.Unit = String.Empty;
            }
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_MEAS;
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            return resultset;
        }
        /// <summary>
        /// Decodes the Riso slot in plain Riso mode. The layout matches RISO_SV, but only three
        /// point blocks, at bytes 20, 36 and 52, are read, and only when RisoDD is clear; bytes
        /// 68–99 are not read here.
        /// </summary>
        private ResultSet RISO(byte[] data, MIC.MIC5010.uiFlags Flags, ResultSet resultset)
        {
            float cap = 0;
            UInt16 riso_time = 0;
            float riso = 0;
            float con = 0;
            float un = 0;
            MIC.MIC5010.RISOflags flag = null;
            MIC.MIC5010.RSIOpoint[] points = null;
            UInt16 time = 0;
            float RcontVoltage = 0;

            int pointsCount = 0;
            if (data == null)
                return resultset;
            // Capacitance is read from bytes 0–3 only with RisoWith set; NaN is replaced by
            // Single.MaxValue as in the other decoders.
            if (Flags.RisoWith)
            {
                cap = BitConverter.ToSingle(data, 0);
                if (Single.IsNaN(cap))
                    cap = Single.MaxValue;
            }
            byte[] risoCommon = new byte[16];
            int offset = 4;
            Array.Copy(data, offset, risoCommon, 0, 16);
            if (risoCommon != null &&risoCommon.Length == 16)
            {
                flag = new MIC.MIC5010.RISOflags(BitConverter.ToUInt16(risoCommon, 0));
                riso_time = BitConverter.ToUInt16(risoCommon, 2);
                riso = BitConverter.ToSingle(risoCommon, 4);
                con = BitConverter.ToSingle(risoCommon, 8);
                un = BitConverter.ToSingle(risoCommon, 12);

            }
            if (!Flags.RisoDD)
            {
                pointsCount = 3;
                points = new MIC.MIC5010.RSIOpoint[pointsCount];
                byte[] risoPoint = new byte[16];
                for (int i = 0; i < pointsCount; i++)
                {

                    // For i = 0, 1, 2 the source offsets are 20, 36 and 52, each a 16-byte block
                    // decoded into one point.
                    Array.Copy(data, offset + 16 * (i + 1), risoPoint, 0, 16);


                    MIC.MIC5010.RISOmesPoint meas = new MIC.MIC5010.RISOmesPoint(risoPoint);
                    points[i] = new MIC.MIC5010.RSIOpoint(meas);
                }
            }
            RcontVoltage = BitConverter.ToSingle(data, offset + 16 * 6);
            float dummy = BitConverter.ToSingle(data, 8 + 16 * 6);
            time = BitConverter.ToUInt16(data, 12 + 16 * 6);

            // The nominal voltage picks the table by lower-inclusive bands: 499 uses the 250 V
            // table, and 500 uses the 500 V table.
            MIC.MIC5010.NumericResultRangeFormat[] ranges = RisoRanges((float)time);
            Result res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO;
            res.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMIT;
            res.Value= flag.ControlLimit ? "YES" : "NO";
            resultset.Results.Add(res);
            // The verdict line appears only when Hile is clear, so the number of Results per cell
            // can differ by one.
            if (!flag.Hile)
            {
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_VERDICT;
                res.Value = flag.ControlLimit ? (flag.RisoOutOfMaximumRange ? "BAD" : "GOOD") : "---";
                resultset.Results.Add(res);
            }
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO;
            var formatted = Format(ranges, riso);
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RESISTANCE_LIMIT;
            // The resistance-limit entry follows the same ControlLimit rule as the other decoders
            // and keeps its position either way.
            if (flag.ControlLimit)
            {
                formatted = Format(MIC.MIC5010.Ranges.MIC50XXRiso5000VRanges, RcontVoltage);
                res.Value = formatted.Value + " " + formatted.Unit;
            }
            else
            {
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UN;
            res.Value = time.ToString() + " V";
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO;
            formatted = Format(MIC.MIC5010.Ranges.MIC50XXUisoVoltageRanges, un);
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL;
            formatted = Format(MIC.MIC5010.Ranges.MIC50XXCurrentRanges, con);
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_AB1;
            // Same ratio rules as RISO_SV. Indices 0–2 are used, all of which this method reads; a
            // zero resistance in either point of a pair gives "---".
            if (!flag.Coefficient)
            {
                if (points[0].Resistance != 0 && points[1].Resistance != 0)
                {
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXAbsorptionCoefRanges, points[1].Resistance / points[0].Resistance);
                    res.Value = formatted.Value + " " + formatted.Unit;
                }
                else
                {
                    res.Value = "---";
                }
            }
            else{
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_AB2;
            if (!flag.Coefficient)
            {
                if (points[2].Resistance != 0 && points[1].Resistance != 0)
                {
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXAbsorptionCoefRanges, points[2].Resistance / points[1].Resistance);
                    res.Value = formatted.Value + " " + formatted.Unit;
                }
                else
                {
                    res.Value = "---";
                }
            }
            else{
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_DAR;
            // DAR and PI are filled only when Coefficient is set, reusing the two ratios that AB1
            // and AB2 would otherwise show.
            if (flag.Coefficient)
            {
                if (points[0].Resistance  != 0 && points[1].Resistance != 0)
                {
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXAbsorptionCoefRanges, points[1].Resistance / points[0].Resistance);
                    res.Value = formatted.Value + " " + formatted.Unit;
                }else{
                    res.Value = "---";}
            }
            else
            {
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_PI;
            if (flag.Coefficient)
            {
                if (points[2].Resistance != 0 && points[1].Resistance != 0)
                {
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXAbsorptionCoefRanges, points[2].Resistance / points[1].Resistance);
                    res.Value = formatted.Value + " " + formatted.Unit;
                }
                else
                {
                    res.Value = "---";
                }
            }
            else{
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_CAP;
            // Capacitance is shown only under RisoWith, with underflow relabelled "< 1nF".
            if (Flags.RisoWith)
            {
                formatted = Format(MIC.MIC5010.Ranges.MIC50XXCapRanges, cap);

                if (formatted.Value == "UFL")
                {
                    formatted.Value = "< 1nF";
                }
                res.Value = formatted.Value + " " + formatted.Unit;
            }
            else{
                res.Value = "---";
            }

            resultset.Results.Add(res);
            // LimitI and Noise from the common block are added only when RisoDD is clear.
            if (Flags!=null&&!Flags.RisoDD)
            {
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI;
                res.Value=flag.LimitI? "YES":"NO";
                resultset.Results.Add(res);
                res = new Result();
                res.Identificator = MemoryStructure.ResultIdentificator.RISO_NOISE;
                res.Value=flag.Noise ? "YES":"NO";
                resultset.Results.Add(res);
            }
            // Times of 6000 or more print as "----" with no unit.
            formatted = Format(MIC.MIC5010.Ranges.MIC50XXRisoTimeRanges, (float)riso_time);
            if (riso_time >= 6000)
            {
                formatted.Value = "----";
                formatted.Unit = String.Empty;
            }
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_MEAS;
            res.Value= formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);

            // One current value per point is preset to NaN and filled below from the formatted
            // text.
            float[] Current = new float[points.Length];
            for (int i = 0; i < points.Length; i++)
                Current[i] = Single.NaN;

            for (int t = 0; t < points.Length; t++)
            {
                // Points flagged Empty add no per-point Results, so t1–t3 entries can be missing
                // individually.
                if (!points[t].Empty)
                {
                    float measurementVoltage = time;
                    // With RisoSV also set, each point is ranged at time / 3 · (t + 1) using
                    // integer division; for example, 1000 gives 333, 666 and 999.
                    if (Flags.RisoSV)
                    {
                        measurementVoltage = time / points.Length * (t + 1);
                    }
                    ranges = RisoRanges(measurementVoltage);
                    formatted = Format(ranges, points[t].Resistance);
                    res = new Result();
                    switch (t)
                    {
                        case 0:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t1;
                            break;
                        case 1:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t2;
                            break;
                        case 2:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t3;
                            break;
                        case 3:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t4;
                            break;
                        case 4:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_RISO_t5;
                            break;
                        default:
                            break;
                    }

                    res.Value = formatted.Value + " " + formatted.Unit;
                    resultset.Results.Add(res);
                    // Uses the magnitude of the point voltage, and a text below the first range is
                    // shown as "----".
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXUisoVoltageRanges, Math.Abs(points[t].Voltage));
                    if (formatted.Value == "UFL")
                    {
                        formatted.Value = "----";
                    }
                        res = new Result();
                    switch (t)
                    {
                        case 0:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_t1;
                            break;
                        case 1:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_t2;
                            break;
                        case 2:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_t3;
                            break;
                        case 3:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_t4;
                            break;
                        case 4:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_UISO_t5;
                            break;
                        default:
                            break;
                    }
                    res.Value = formatted.Value + " " + formatted.Unit;
                    resultset.Results.Add(res);

                    // The point current is formatted on the current table, and its text is then
                    // parsed back into Current below.
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXCurrentRanges, points[t].Current);
                    res = new Result();
                    switch (t)
                    {
                        case 0:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_t1;
                            break;
                        case 1:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_t2;
                            break;
                        case 2:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_t3;
                            break;
                        case 3:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_t4;
                            break;
                        case 4:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_IL_t5;
                            break;
                        default:
                            break;
                    }
                    res.Value = formatted.Value + " " + formatted.Unit;
                    resultset.Results.Add(res);
                    
                    // Same back-conversion as RISO_SV: parsed text times Multiplicity, or a table
                    // bound for ">" and "UFL".
                    float val = 0.0f;
                    if (Single.TryParse(formatted.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out val))
                    {
                        Current[t] = val * formatted.Multiplicity;
                    }
                    else if (formatted.Value.StartsWith(">"))
                    {
                        Current[t]=ranges[ranges.Length - 1].MaxValue * formatted.Multiplicity;
                    }
                    else if (formatted.Value == "UFL")
                    {
                        Current[t] = ranges[0].MinValue * formatted.Multiplicity;
                    }
                    res = new Result();
                    switch (t)
                    {
                        case 0:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_t1;
                            break;
                        case 1:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_t2;
                            break;
                        case 2:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_t3;
                            break;
                        case 3:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_t4;
                            break;
                        case 4:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_LIMITI_t5;
                            break;
                        default:
                            break;
                    }
                    res.Value = points[t].Flags.LimitI? "YES":"NO";
                    resultset.Results.Add(res);
                    // The point time is printed as "----" with no unit once it reaches 6000.
                    formatted = Format(MIC.MIC5010.Ranges.MIC50XXRisoTimeRanges, points[t].Time);
                    if (points[t].Time >= 6000)
                    {
                        formatted.Value = "----";
                        formatted.Unit = String.Empty;
                    }
                    res = new Result();
                    switch (t)
                    {
                        case 0:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_t1;
                            break;
                        case 1:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_t2;
                            break;
                        case 2:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_t3;
                            break;
                        case 3:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_t4;
                            break;
                        case 4:
                            res.Identificator = MemoryStructure.ResultIdentificator.RISO_TIME_t5;
                            break;
                        default:
                            break;
                    }
                    res.Value = formatted.Value + " " + formatted.Unit;
                    resultset.Results.Add(res);
                }
            }


            return resultset;

        }
        /// <summary>
        /// Decodes the 10-byte Rcont slot: flags UInt16 at 0 (bit 0x0002 read as Red, bit 0x0004 as
        /// RContWith), measured resistance float at 2, and limit float at 6. The header Result is
        /// added before any checks, so even null or wrong-sized data yields it.
        /// </summary>
        private ResultSet RCONT(byte[] data, ResultSet resultset)
        {
            Result res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RCONT;
            res.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(res);
            float rcont = 0;
            float RContLimit = 0;
            bool Red = false;
            bool RContWith = false;
            if (data == null)
                return resultset;

            // Any length other than exactly 10 leaves every value at its default, giving "---" for
            // limit and verdict and formatting the resistance from 0.
            if (data != null && data.Length == 10)
            {
                UInt16 flagsRcont = BitConverter.ToUInt16(data, 0);
                // A flags word of 0x0006 sets both Red and RContWith, so the verdict reads BAD;
                // 0x0004 alone reads GOOD.
                Red = (flagsRcont & 0x0002) > 0;
                RContWith = (flagsRcont & 0x0004) > 0;
                rcont = BitConverter.ToSingle(data, 2);
                RContLimit = BitConverter.ToSingle(data, 6);
            }
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RCONT_RESISTANCE_LIMIT;
            MIC.MIC5010.NumericResultFormat formatted;
            // The limit is shown only when RContWith is set; otherwise "---" keeps the entry in
            // place.
            if (RContWith)
            {
                formatted = Format(MIC.MIC5010.Ranges.MIC50XXRcontRanges, RContLimit);
                res.Value = formatted.Value + " " + formatted.Unit;
            }
            else
            {
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RCONT_VERDICT;
            if (RContWith)
            {
                if (Red)
                {
                    res.Value = "BAD";
                }
                else
                {
                    res.Value = "GOOD";
                }
            }
            else
            {
                res.Value = "---";
            }
            resultset.Results.Add(res);
            res = new Result();
            res.Identificator = MemoryStructure.ResultIdentificator.RCONT_R;
            // A negative reading is formatted by magnitude and then given a leading minus, except
            // when the text is "OFL" or "0.00". A tiny negative value that rounds to "0.00"
            // therefore shows unsigned.
            if (rcont < 0)
            {
                formatted = Format(MIC.MIC5010.Ranges.MIC50XXRcontRanges, -rcont);
                if (formatted.Value != "OFL" && formatted.Value != "0.00")
                {
                    formatted.Value = "-" + formatted.Value;
                }
            }
            else
            {
                formatted = Format(MIC.MIC5010.Ranges.MIC50XXRcontRanges, rcont);
                // A positive "OFL" text becomes the fixed "> 400Ω" label.
                if (formatted.Value == "OFL")
                {
                    formatted.Value = "> 400Ω";
                }
            }
            res.Value = formatted.Value + " " + formatted.Unit;
            resultset.Results.Add(res);
            return resultset;
        }
        #endregion
        #region Formating
        /// <summary>
        /// Picks the first range whose [MinValue, MaxValue) contains value, divides by its
        /// Multiplicity, and prints it with Resolution decimals and the range's Unit. ranges must
        /// be non-empty, with the lowest bound in the first entry and the highest in the last,
        /// since underflow and overflow are judged against those two. Example: value 2500 in a
        /// range with Multiplicity 1000, Resolution 2 and Unit "kΩ" returns "2.50", "kΩ" and
        /// Multiplicity 1000.
        /// </summary>
        public static MIC.MIC5010.NumericResultFormat Format(MIC.MIC5010.NumericResultRangeFormat[] ranges, float value)
        {

            // NaN or infinite input returns "error" and "unknown" with Multiplicity 0, so a caller
            // that multiplies by it gets 0.
            if ((float.IsInfinity(value)) || (float.IsNaN(value)))
            {
                return new MIC.MIC5010.NumericResultFormat("error", "unknown", 0f);
            }
            int num = 0;
            float minValue = ranges[0].MinValue;

            for (num = 0; num < ranges.Length; num++)
            {
                if ((ranges[num].MinValue <= value) && (value < ranges[num].MaxValue))
                {
                    break;
                }
            }
            // A fresh en-US culture with "." decimals and no group separator is built on each
            // call, so 12345.6 with Resolution 1 prints as "12345.6" rather than "12,345.6".
            System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo("en-US");
            cult.NumberFormat.NumberDecimalSeparator = ".";
            cult.NumberFormat.NumberGroupSeparator = "";
            // No range matched. A value under the first MinValue gives "UFL" with Multiplicity 1;
            // every other value, including one in a gap between ranges, gets the ">" overflow
            // form.
            if (num == ranges.Length)
            {
                if (value < minValue)
                {
                    return new MIC.MIC5010.NumericResultFormat("UFL", "", 1f);
                }
                else
                {
                    MIC.MIC5010.NumericResultRangeFormat rangeFormat5 = ranges[ranges.Length - 1];
                    // The overflow text shows the top bound minus half a unit of the last
                    // displayed digit. For example, MaxValue / Multiplicity = 10 with Resolution 2
                    // gives 10 − 0.005 = 9.995 before formatting to two decimals.
                    float num3 = 0.5f / ((float)Math.Pow(10.0, rangeFormat5.Resolution));
                    return new MIC.MIC5010.NumericResultFormat(">" + (rangeFormat5.MaxValue / rangeFormat5.Multiplicity - num3).ToString("N" + rangeFormat5.Resolution.ToString(), cult), rangeFormat5.Unit, 1f);
                }
            }
            value /= ranges[num].Multiplicity;
            return new MIC.MIC5010.NumericResultFormat(value.ToString("N" + ranges[num].Resolution.ToString(), cult), ranges[num].Unit, ranges[num].Multiplicity);
        }
        /// <summary>
        /// Maps a voltage to a resistance table by lower-inclusive bands: below 100 uses the 50 V
        /// table, 100–249 the 100 V table, and so on up to 5000 and above, which use the 5000 V
        /// table. Negative values land in the first band. The final else is reached only for NaN,
        /// which fails every comparison; the callers here pass values derived from a UInt16.
        /// </summary>
        private MIC.MIC5010.NumericResultRangeFormat[] RisoRanges(float Up)
        {
            MIC.MIC5010.NumericResultRangeFormat[] ranges = null;
            if (Up < 100)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso50VRanges;
            }
            else if (Up < 250)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso100VRanges;
            }
            else if (Up < 500)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso250VRanges;
            }
            else if (Up < 750)
            {

                ranges = MIC.MIC5010.Ranges.MIC50XXRiso500VRanges;
            }
            else if (Up < 1000)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso750VRanges;
            }
            else if (Up < 1500)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso1000VRanges;
            }
            else if (Up < 2000)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso1500VRanges;
            }
            else if (Up < 2500)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso2000VRanges;
            }
            else if (Up < 3000)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso2500VRanges;
            }
            else if (Up < 3500)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso3000VRanges;
            }
            else if (Up < 4000)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso3500VRanges;
            }
            else if (Up < 5000)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso4000VRanges;
            }
            else if (Up >= 5000)
            {
                ranges = MIC.MIC5010.Ranges.MIC50XXRiso5000VRanges;
            }
            else
            {
                ranges = null;
            }

            return ranges;
        }
        #endregion
        /// <summary>
        /// Defines the slot layout of one 124-byte cell: flags 2 bytes at 0, Rcont 10 at 2, Riso
        /// 110 at 12, CRC 2 at 122. Each offset is the previous offset plus the previous size, so
        /// changing one size shifts every later slot.
        /// </summary>
        protected void Init()
        {

            BASIC_FLAGS_RESULT_SET_SIZE = 2;
            BASIC_CRC_RESULT_SET_SIZE = 2;
            RCONT_RESULT_SET_SIZE = 10;
            RISO_RESULT_SET_SIZE = 110;
            BASIC_FLAGS_RESULT_SET_OFFSET = 0;
            RCONT_RESULT_SET_OFFSET = BASIC_FLAGS_RESULT_SET_OFFSET + BASIC_FLAGS_RESULT_SET_SIZE;
            RISO_RESULT_SET_OFFSET = RCONT_RESULT_SET_OFFSET + RCONT_RESULT_SET_SIZE;
            BASIC_CRC_RESULT_SET_OFFSET = RISO_RESULT_SET_OFFSET + RISO_RESULT_SET_SIZE;
            // The array order must match the slot indexes that ParseData switches on: flags,
            // Rcont, Riso, CRC.
            m_ResultSetSize = new int[] {BASIC_FLAGS_RESULT_SET_SIZE,
                                            RCONT_RESULT_SET_SIZE,
                                            RISO_RESULT_SET_SIZE,
                                            BASIC_CRC_RESULT_SET_SIZE};
            m_ResultSetOffset = new int[] {BASIC_FLAGS_RESULT_SET_OFFSET,
                                            RCONT_RESULT_SET_OFFSET,
                                            RISO_RESULT_SET_OFFSET,
                                            BASIC_CRC_RESULT_SET_OFFSET};
        }
    }
}
