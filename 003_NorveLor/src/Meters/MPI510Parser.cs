/*
 * Turns replies of the MPI-510 family into ResultSet lists, each entry an identificator paired
 * with its text. ParseData sorts one cell's records by their first byte. It decodes the loop and
 * continuity records one at a time and hands the RCD and insulation records to RCD and RISO as
 * groups. Each Generate_ method then appends a header entry and its values through Add and
 * AddFormatted. AddFormatted gets its text from Format, which walks a range table to pick the
 * unit, scale and decimals. The logger methods need the LoggerStatus from ParseLoggerStatus, whose
 * start time and sampling period place every sample in time.
 */
using NorveLor.Meters.MPI.MPI510;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using System.Collections.Generic;
using System;

namespace NorveLor.Meters
{
    /// <summary>
    /// Decodes the MPI-510 family (MPI-508, MPI-510, MPI-511): the version reply, the stored cells
    /// and the logger. Every number in a record is sent most significant byte first.
    /// </summary>
    internal class MPI510Parser
    {
        /// <summary>
        /// The first byte of each stored record. The type mask of a cell has bit i set for the
        /// record of code i+1; codes 5 to 25 are the RCD records of MPI/MPI510/RCD.cs and codes 26
        /// to 35 the insulation wires.
        /// </summary>
        internal enum ResultType : int
        {
            ZLL_ZLN = 1,
            ZLPE = 2,
            ZLPERCD = 3,
            RCONT = 4,
            /// <summary>
            /// RCD_UBRE serves only as the lower bound of the RCD code range, which ends just below
            /// RISO_FIRST.
            /// </summary>
            RCD_UBRE = 5,
            RISO_FIRST = 26,
            RISO_LAST = 35
        }

        /// <summary>
        /// The reply is the meter name, a separator and four characters of software version, as
        /// the MPI-508 and MPI-511 replies are.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // A reply shorter than 14 bytes is rejected before Substring(7, 4), which needs at
            // least 11 characters.
            if (data.Length < 14)
                return null;
            MeterBasicInformation meterBasicInformation = new MeterBasicInformation();
            string dataAscii = System.Text.Encoding.ASCII.GetString(data);
            // Every reply is written to the log together with the model being searched for,
            // whether it matches or not.
            Program_Log.LogError("Search: " + dataAscii + ": MPI-510");
            // Only a reply whose first six characters spell MPI510 is accepted; anything else
            // returns null.
            if (dataAscii.Substring(0, 6) != "MPI510")
                return null;
            meterBasicInformation.MeterName = dataAscii.Substring(0, 6);
            meterBasicInformation.SoftwareVersion = dataAscii.Substring(7, 4);
            return meterBasicInformation;
        }

        /// <summary>
        /// One cell: every record the meter sent for it, one per stored type. Results follow in a
        /// fixed order: loop, continuity, insulation, RCD.
        /// </summary>
        public ResultSet ParseData(List<List<byte>> data)
        {
            // At most one record of each single type is kept, so a later record with the same code
            // overwrites the earlier one.
            ZLL_ZLN zllzln = null;
            ZLPE zlpe = null;
            ZLPERCD zlpercd = null;
            RCONT rcont = null;
            // RCD and insulation records are collected whole, code byte included, and decoded as
            // groups after the loop.
            List<List<byte>> rcdRecords = new List<List<byte>>();
            List<List<byte>> risoRecords = new List<List<byte>>();
            for (int i = 0; i < data.Count; i++)
            {
                // Each record must hold at least its code byte, which selects the decoder.
                int code = data[i][0];
                switch (code)
                {
                    case (int)ResultType.ZLL_ZLN:
                        zllzln = new ZLL_ZLN(data[i].ToArray());
                        break;
                    case (int)ResultType.ZLPE:
                        zlpe = new ZLPE(data[i].ToArray());
                        break;
                    case (int)ResultType.ZLPERCD:
                        zlpercd = new ZLPERCD(data[i].ToArray());
                        break;
                    case (int)ResultType.RCONT:
                        rcont = new RCONT(data[i].ToArray());
                        break;
                    default:
                        // Codes outside 1 to 35, such as 0, fall through both tests and are
                        // dropped without error.
                        if (code >= (int)ResultType.RCD_UBRE && code < (int)ResultType.RISO_FIRST)
                            rcdRecords.Add(data[i]);
                        else if (code >= (int)ResultType.RISO_FIRST && code <= (int)ResultType.RISO_LAST)
                            risoRecords.Add(data[i]);
                        break;
                }
            }
            // Blocks are appended only for the types present, in a fixed order that does not
            // depend on the order the records arrived in.
            ResultSet wyniki = new ResultSet();
            if (zllzln != null)
                Generate_zllzln(zllzln, wyniki);
            if (zlpe != null)
                Generate_loop(wyniki, ResultIdentificator.ZLPE, ResultIdentificator.ZLPE_ZLPE, ResultIdentificator.ZLPE_IK, ResultIdentificator.ZLPE_R,
                    ResultIdentificator.ZLPE_XL, ResultIdentificator.ZLPE_ULPE, ResultIdentificator.ZLPE_UN, zlpe.Z, zlpe.IK, zlpe.R, zlpe.Xl, zlpe.U, zlpe.UN);
            if (zlpercd != null)
            {
                Generate_loop(wyniki, ResultIdentificator.ZLPERCD, ResultIdentificator.ZLPERCD_ZLPE, ResultIdentificator.ZLPERCD_IK, ResultIdentificator.ZLPERCD_R,
                    ResultIdentificator.ZLPERCD_XL, ResultIdentificator.ZLPERCD_ULPE, ResultIdentificator.ZLPERCD_UN, zlpercd.Z, zlpercd.IK, zlpercd.R, zlpercd.Xl, zlpercd.U, zlpercd.UN);
                // Only the ZLPERCD block carries a noise entry after its loop values.
                Add(wyniki, ResultIdentificator.ZLPERCD_NOISE, zlpercd.noise == DETECTED.YES ? "YES" : "NO");
            }
            if (rcont != null)
                Generate_rcont(rcont, wyniki);
            // RISO and RCD are built only when at least one record of their range arrived, so they
            // are never given an empty list.
            if (risoRecords.Count != 0)
                Generate_riso(new RISO(risoRecords), wyniki);
            if (rcdRecords.Count != 0)
                Generate_RCD(new RCD(rcdRecords), wyniki);

            // Display names are filled in last, once every block is added, by looking up each
            // identificator's enum name in the "header" table.
            MetersXmlHandler xh = new MetersXmlHandler("header");
            for (int i = 0; i < wyniki.Results.Count; i++)
            {
                wyniki.Results[i].Name = xh.GetHeaderName(wyniki.Results[i].Identificator.ToString());
            }
            return wyniki;
        }

        /// <summary>
        /// Appends one entry, so entries appear in the set in the order of the calls.
        /// </summary>
        private static void Add(ResultSet set, ResultIdentificator identificator, string value)
        {
            Result result = new Result();
            result.Identificator = identificator;
            result.Value = value;
            set.Results.Add(result);
        }

        private static void AddFormatted(ResultSet set, ResultIdentificator identificator, NumericResultRangeFormat[] ranges, float value)
        {
            // NaN and a missing range table both show as "---". Infinity passes this test and
            // comes back from Format as "error" with unit "unknown".
            if (float.IsNaN(value) || ranges == null)
            {
                Add(set, identificator, "---");
                return;
            }
            NumericResultFormat format;
            // The tables hold positive values only; a negative value is formatted by its size.
            if (value < 0)
            {
                // Example: -0.25 is looked up as 0.25 and printed with a leading minus, so the
                // range search never sees a negative value.
                format = Format(ranges, -value);
                Add(set, identificator, "-" + format.Value + " " + format.Unit);
            }
            else
            {
                format = Format(ranges, value);
                Add(set, identificator, format.Value + " " + format.Unit);
            }
        }

        private void Generate_zllzln(ZLL_ZLN dane, ResultSet set)
        {
            // Only TYP.LL selects the L-L identifiers; any other type is reported as an L-N loop.
            if (dane.typ == TYP.LL)
                Generate_loop(set, ResultIdentificator.ZLL, ResultIdentificator.ZLL_ZLL, ResultIdentificator.ZLL_IK, ResultIdentificator.ZLL_R,
                    ResultIdentificator.ZLL_XL, ResultIdentificator.ZLL_ULL, ResultIdentificator.ZLL_UN, dane.Z, dane.IK, dane.R, dane.Xl, dane.U, dane.UN);
            else
                Generate_loop(set, ResultIdentificator.ZLN, ResultIdentificator.ZLN_ZLN, ResultIdentificator.ZLN_IK, ResultIdentificator.ZLN_R,
                    ResultIdentificator.ZLN_XL, ResultIdentificator.ZLN_ULN, ResultIdentificator.ZLN_UN, dane.Z, dane.IK, dane.R, dane.Xl, dane.U, dane.UN);
        }

        /// <summary>
        /// A loop block: impedance, short-circuit current, R and X (NaN shows as "---"), the
        /// voltage and the nominal voltage (65535 means none).
        /// </summary>
        private void Generate_loop(ResultSet set, ResultIdentificator header, ResultIdentificator z, ResultIdentificator ik, ResultIdentificator r,
            ResultIdentificator x, ResultIdentificator u, ResultIdentificator un, float Z, float IK, float R, float X, float U, uint UN)
        {
            // The header entry's value is the text "function", the name of that enum member.
            Add(set, header, ResultIdentificator.function.ToString());
            AddFormatted(set, z, Ranges.ZsReRanges, Z);
            AddFormatted(set, ik, Ranges.IkRanges, IK);
            AddFormatted(set, r, Ranges.RsXsRanges, R);
            AddFormatted(set, x, Ranges.RsXsRanges, X);
            AddFormatted(set, u, Ranges.VoltageRanges, U);
            // The nominal voltage is printed as a plain integer with " V", without a range table,
            // e.g. 230 gives "230 V".
            Add(set, un, UN == 65535 ? "---" : UN.ToString() + " V");
        }

        private void Generate_rcont(RCONT dane, ResultSet set)
        {
            // Same shape as a loop block: a header, three resistances sharing the continuity
            // table, then the noise flag.
            Add(set, ResultIdentificator.RCONT, ResultIdentificator.function.ToString());
            AddFormatted(set, ResultIdentificator.RCONT_R, Ranges.RcontRanges, dane.R);
            AddFormatted(set, ResultIdentificator.RCONT_RF, Ranges.RcontRanges, dane.RF);
            AddFormatted(set, ResultIdentificator.RCONT_RR, Ranges.RcontRanges, dane.RR);
            Add(set, ResultIdentificator.RCONT_NOISE, dane.noise == DETECTED.YES ? "YES" : "NO");
        }

        /// <summary>
        /// A single measurement is a RISO block; the wires of an automatic (cable) measurement are
        /// listed each under its own AUTOISO names.
        /// </summary>
        private void Generate_riso(RISO dane, ResultSet set)
        {
            // wires and names are parallel arrays: row i of names belongs to wires[i], so both
            // must keep the same order.
            RISO_WIRE[] wires = { dane.L1N, dane.L2N, dane.L3N, dane.L1L2, dane.L1L3, dane.L2L3, dane.L1PE, dane.L2PE, dane.L3PE, dane.NPE };
            ResultIdentificator[][] names =
            {
                new ResultIdentificator[] { ResultIdentificator.AUTOISO_RL1N_RISO, ResultIdentificator.AUTOISO_RL1N_UISO, ResultIdentificator.AUTOISO_RL1N_UN, ResultIdentificator.AUTOISO_RL1N_NOISE, ResultIdentificator.AUTOISO_RL1N_LIMITI },
                new ResultIdentificator[] { ResultIdentificator.AUTOISO_RL2N_RISO, ResultIdentificator.AUTOISO_RL2N_UISO, ResultIdentificator.AUTOISO_RL2N_UN, ResultIdentificator.AUTOISO_RL2N_NOISE, ResultIdentificator.AUTOISO_RL2N_LIMITI },
                new ResultIdentificator[] { ResultIdentificator.AUTOISO_RL3N_RISO, ResultIdentificator.AUTOISO_RL3N_UISO, ResultIdentificator.AUTOISO_RL3N_UN, ResultIdentificator.AUTOISO_RL3N_NOISE, ResultIdentificator.AUTOISO_RL3N_LIMITI },
                new ResultIdentificator[] { ResultIdentificator.AUTOISO_RL1L2_RISO, ResultIdentificator.AUTOISO_RL1L2_UISO, ResultIdentificator.AUTOISO_RL1L2_UN, ResultIdentificator.AUTOISO_RL1L2_NOISE, ResultIdentificator.AUTOISO_RL1L2_LIMITI },
                new ResultIdentificator[] { ResultIdentificator.AUTOISO_RL1L3_RISO, ResultIdentificator.AUTOISO_RL1L3_UISO, ResultIdentificator.AUTOISO_RL1L3_UN, ResultIdentificator.AUTOISO_RL1L3_NOISE, ResultIdentificator.AUTOISO_RL1L3_LIMITI },
                new ResultIdentificator[] { ResultIdentificator.AUTOISO_RL2L3_RISO, ResultIdentificator.AUTOISO_RL2L3_UISO, ResultIdentificator.AUTOISO_RL2L3_UN, ResultIdentificator.AUTOISO_RL2L3_NOISE, ResultIdentificator.AUTOISO_RL2L3_LIMITI },
                new ResultIdentificator[] { ResultIdentificator.AUTOISO_RL1PE_RISO, ResultIdentificator.AUTOISO_RL1PE_UISO, ResultIdentificator.AUTOISO_RL1PE_UN, ResultIdentificator.AUTOISO_RL1PE_NOISE, ResultIdentificator.AUTOISO_RL1PE_LIMITI },
                new ResultIdentificator[] { ResultIdentificator.AUTOISO_RL2PE_RISO, ResultIdentificator.AUTOISO_RL2PE_UISO, ResultIdentificator.AUTOISO_RL2PE_UN, ResultIdentificator.AUTOISO_RL2PE_NOISE, ResultIdentificator.AUTOISO_RL2PE_LIMITI },
                new ResultIdentificator[] { ResultIdentificator.AUTOISO_RL3PE_RISO, ResultIdentificator.AUTOISO_RL3PE_UISO, ResultIdentificator.AUTOISO_RL3PE_UN, ResultIdentificator.AUTOISO_RL3PE_NOISE, ResultIdentificator.AUTOISO_RL3PE_LIMITI },
                new ResultIdentificator[] { ResultIdentificator.AUTOISO_RNPE_RISO, ResultIdentificator.AUTOISO_RNPE_UISO, ResultIdentificator.AUTOISO_RNPE_UN, ResultIdentificator.AUTOISO_RNPE_NOISE, ResultIdentificator.AUTOISO_RNPE_LIMITI }
            };
            // headerAdded makes the AUTOISO header appear once, before the first automatic wire.
            // Each single measurement gets its own RISO header instead.
            bool headerAdded = false;
            for (int i = 0; i < wires.Length; i++)
            {
                RISO_WIRE wire = wires[i];
                if (wire == null)
                    continue;
                ResultIdentificator[] n = names[i];
                // A single measurement swaps in the RISO names, so every single wire is written
                // under the same identificators.
                if (wire.riso_type == RISO_WIRE.RISO_TYPE.SINGLE_RISO)
                {
                    n = new ResultIdentificator[] { ResultIdentificator.RISO_RISO, ResultIdentificator.RISO_UISO, ResultIdentificator.RISO_UN, ResultIdentificator.RISO_NOISE, ResultIdentificator.RISO_LIMITI };
                    Add(set, ResultIdentificator.RISO, ResultIdentificator.function.ToString());
                }
                else if (!headerAdded)
                {
                    Add(set, ResultIdentificator.AUTOISO, ResultIdentificator.function.ToString());
                    headerAdded = true;
                }
                NumericResultRangeFormat[] ranges;
                // The resistance table follows the test voltage: 250 V and 500 V have their own
                // tables, and any other value, e.g. 100 or 1000, uses the 1000 V table.
                switch (wire.Un)
                {
                    case 250: ranges = Ranges.Riso250VRanges; break;
                    case 500: ranges = Ranges.Riso500VRanges; break;
                    default: ranges = Ranges.Riso1000VRanges; break;
                }
                AddFormatted(set, n[0], ranges, wire.Riso);
                AddFormatted(set, n[1], Ranges.RisoUisoRanges, wire.Uiso);
                // Un is written as given, without a range table.
                Add(set, n[2], wire.Un.ToString() + " V");
                Add(set, n[3], wire.noise ? "YES" : "NO");
                // limit_OK true prints OK; false prints BAD.
                Add(set, n[4], wire.limit_OK ? "OK" : "BAD");
            }
        }

        /// <summary>
        /// The RCD block: verdict, each trip time and trip current present (shape code 6 to 25,
        /// five codes per waveform: x0.5, x1, x2, x5, Ia), then the settings, Ub and Re.
        /// </summary>
        private void Generate_RCD(RCD dane, ResultSet set)
        {
            Add(set, ResultIdentificator.RCD, ResultIdentificator.function.ToString());
            // Only the two automatic results give a verdict; every other mode shows "---".
            switch (dane.Tryb)
            {
                case WA.Auto_OK: Add(set, ResultIdentificator.RCD_AUTORESULT, "GOOD"); break;
                case WA.Auto_Bad: Add(set, ResultIdentificator.RCD_AUTORESULT, "BAD"); break;
                default: Add(set, ResultIdentificator.RCD_AUTORESULT, "---"); break;
            }
            // One identificator per waveform, in the order sine, pulse, pulse with DC, DC. The
            // wave index below picks from this array, so it must stay within 0 to 3.
            ResultIdentificator[] firstOfWave = { ResultIdentificator.RCD_ta05xSINplus, ResultIdentificator.RCD_ta05xPULSEplus, ResultIdentificator.RCD_ta05xPULSEDCplus, ResultIdentificator.RCD_ta05xDCplus };
            // Trip times (TA) are written before trip currents (IA); a null group is skipped.
            foreach (RCD_SHAPE shapes in new RCD_SHAPE[] { dane.TA, dane.IA })
            {
                if (shapes == null)
                    continue;
                foreach (RCD_SHAPE.shape shape in shapes.rcd_shape)
                {
                    // Example: shape 18 gives 12, so wave 2 (pulse with DC) and step 2 (x2). The
                    // plus entry is then four members past RCD_ta05xPULSEDCplus.
                    int wave = ((int)shape.SHAPE - 6) / 5;
                    int step = ((int)shape.SHAPE - 6) % 5;
                    // Plus and minus of one step stand next to each other: x0.5+, x0.5-, x1+, ...
                    ResultIdentificator plus = (ResultIdentificator)((int)firstOfWave[wave] + 2 * step);
                    // Step 4 is the trip current, whose table depends on waveform and rated
                    // current; the four time steps share one table.
                    NumericResultRangeFormat[] ranges = step == 4 ? IaRanges(wave, dane.Idn) : Ranges.RCDtaRanges;
                    // Each polarity is written only when its flag is set, so a missing half leaves
                    // no entry rather than "---".
                    if (shape.RCD_PLUS)
                        AddFormatted(set, plus, ranges, shape.result_plus);
                    if (shape.RCD_MIN)
                        AddFormatted(set, plus + 1, ranges, shape.result_min);
                }
            }
            // "[S]" marks a selective device; otherwise the brackets hold a space.
            Add(set, ResultIdentificator.RCD_TYPE, dane.selective ? "[S]" : "[ ]");
            Add(set, ResultIdentificator.RCD_IDN, dane.Idn.ToString() + " mA");
            switch (dane.ul)
            {
                // These fixed texts use a comma as decimal mark, unlike the "." that Format
                // writes.
                case UL.ul_12_5: Add(set, ResultIdentificator.RCD_UL, "12,5 V"); break;
                case UL.ul_25: Add(set, ResultIdentificator.RCD_UL, "25 V"); break;
                case UL.ul_50: Add(set, ResultIdentificator.RCD_UL, "50 V"); break;
                default: Add(set, ResultIdentificator.RCD_UL, "---"); break;
            }
            AddFormatted(set, ResultIdentificator.RCD_UB, Ranges.RCDUbRanges, dane.UB);
            // A rated current without an Re table gives null, which AddFormatted shows as "---".
            AddFormatted(set, ResultIdentificator.RCD_RE, ReRanges(dane.Idn), dane.RE);
        }

        private static NumericResultRangeFormat[] ReRanges(int idn)
        {
            switch (idn)
            {
                case 10: return Ranges.RCDRe10mARanges;
                case 30: return Ranges.RCDRe30mARanges;
                case 100: return Ranges.RCDRe100mARanges;
                case 300: return Ranges.RCDRe300mARanges;
                case 500: return Ranges.RCDRe500mARanges;
                case 1000: return Ranges.RCDRe1000mARanges;
            }
            // Any other rated current, e.g. 50 mA, reaches this null.
            return null;
        }

        /// <summary>
        /// Trip-current tables by waveform (sine, pulse, pulse with DC, DC) and rated current; the
        /// pulse-with-DC test reads the pulse tables.
        /// </summary>
        private static NumericResultRangeFormat[] IaRanges(int wave, int idn)
        {
            switch (wave)
            {
                case 0:
                    switch (idn)
                    {
                        case 10: return Ranges.RCDIaSin10mARanges;
                        case 30: return Ranges.RCDIaSin30mARanges;
                        case 100: return Ranges.RCDIaSin100mARanges;
                        case 300: return Ranges.RCDIaSin300mARanges;
                        case 500: return Ranges.RCDIaSin500mARanges;
                        case 1000: return Ranges.RCDIaSin1000mARanges;
                    }
                    break;
                case 1:
                case 2:
                    switch (idn)
                    {
                        case 10: return Ranges.RCDIaPuls10mARanges;
                        case 30: return Ranges.RCDIaPuls30mARanges;
                        case 100: return Ranges.RCDIaPuls100mARanges;
                        case 300: return Ranges.RCDIaPuls300mARanges;
                        case 500: return Ranges.RCDIaPuls500mARanges;
                        case 1000: return Ranges.RCDIaPuls1000mARanges;
                    }
                    break;
                // DC has tables only up to 300 mA, so 500 and 1000 mA fall through to null and
                // show as "---".
                case 3:
                    switch (idn)
                    {
                        case 10: return Ranges.RCDIaDC10mARanges;
                        case 30: return Ranges.RCDIaDC30mARanges;
                        case 100: return Ranges.RCDIaDC100mARanges;
                        case 300: return Ranges.RCDIaDC300mARanges;
                    }
                    break;
            }
            // Waves outside 0 to 3 and rated currents without a table end here.
            return null;
        }

        // Logger
        // ==================================================================

        /// <summary>
        /// The 'jn' reply (20 bytes and the check): status (2 bytes: 0 periodic, 1 short-term,
        /// 2 both, 3 empty), sampling period in seconds (4), number of samples (2; the config reads
        /// the same bytes 6-7), start time in seconds from 1970 (8) and the nominal voltage
        /// (float).
        /// </summary>
        public LoggerStatus ParseLoggerStatus(byte[] data)
        {
            // The reply needs at least 20 bytes; the status comes from bytes 0-1.
            Convert_MPI510 convert_MPI = new Convert_MPI510();
            LoggerStatus status = new LoggerStatus();
            status.status = convert_MPI.MsbBytesToUshort(data, 0);
            // The period spans bytes 2-5 as two 16-bit halves, high half first: bytes 00 01 00 2C
            // give 65536 + 44 = 65580 seconds.
            status.okres_prob = (int)(((uint)convert_MPI.MsbBytesToUshort(data, 2) << 16) | convert_MPI.MsbBytesToUshort(data, 4));
            status.liczba_probek = convert_MPI.MsbBytesToUshort(data, 6);
            long czas = 0;
            // Bytes 8 to 15 are folded in one at a time, each shift moving earlier bytes up, so
            // byte 8 ends most significant; seven zero bytes then 01 00 would give 256.
            for (int i = 8; i < 16; i++)
            {
                czas = (czas << 8) | data[i];
            }
            status.czas = czas;
            // The nominal voltage is the float in bytes 16-19.
            status.UN = convert_MPI.MsbBytesToFloat(data, 16);
            return status;
        }

        private static string SampleTime(LoggerStatus status, int sampleIndex)
        {
            // The start is czas seconds after the Unix epoch in UTC. No local-time conversion is
            // made, so printed times are UTC.
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(status.czas);
            // Sample k lies k periods after the start: period 60 and index 3 place it 180 s later,
            // printed in 24-hour form.
            return start.AddSeconds((double)status.okres_prob * sampleIndex).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// A periodic block holds one sample: voltage, current, frequency and phase angle φ (in
        /// radians). The powers and cos φ are computed from them.
        /// </summary>
        public ResultSet ParseLoggerU_I_F_φ(byte[] data, LoggerStatus status, int block)
        {
            Convert_MPI510 convert_MPI = new Convert_MPI510();
            // The block needs 16 bytes: four floats at offsets 0, 4, 8 and 12.
            float u = convert_MPI.MsbBytesToFloat(data, 0);
            float i = convert_MPI.MsbBytesToFloat(data, 4);
            float f = convert_MPI.MsbBytesToFloat(data, 8);
            float fi = convert_MPI.MsbBytesToFloat(data, 12);
            // Apparent power is u·i, and P, Q and cos φ follow from φ. For example, u 230, i 2 and
            // φ 0 give S = P = 460, Q = 0 and cos φ = 1.
            float s = u * i;
            ResultSet set = new ResultSet();
            // block is the sample index passed to SampleTime, so block 0 carries the start time
            // itself.
            Add(set, ResultIdentificator.LOGGER_DATETIME, SampleTime(status, block));
            AddFormatted(set, ResultIdentificator.LOGGER_U, Ranges.VoltageRanges, u);
            AddFormatted(set, ResultIdentificator.LOGGER_I, Ranges.LoggerIRanges, i);
            AddFormatted(set, ResultIdentificator.LOGGER_FREQUENCY, Ranges.LoggerFrequencyRanges, f);
            AddFormatted(set, ResultIdentificator.LOGGER_P, Ranges.LoggerPRanges, (float)(s * Math.Cos(fi)));
            AddFormatted(set, ResultIdentificator.LOGGER_Q1, Ranges.LoggerQRanges, (float)(s * Math.Sin(fi)));
            AddFormatted(set, ResultIdentificator.LOGGER_S, Ranges.LoggerSRanges, s);
            AddFormatted(set, ResultIdentificator.LOGGER_COS_FI, Ranges.LoggercosfiRanges, (float)Math.Cos(fi));
            return set;
        }

        /// <summary>
        /// A short-term block holds four voltage samples.
        /// </summary>
        public IEnumerable<float> ParserLoggerU_I(byte[] data)
        {
            // The body runs only as the sequence is enumerated, so a short array fails then, not
            // at the call; 16 bytes are needed.
            Convert_MPI510 convert_MPI = new Convert_MPI510();
            for (int i = 0; i < 4; i++)
            {
                yield return convert_MPI.MsbBytesToFloat(data, i * 4);
            }
        }

        /// <summary>
        /// Samples readFrom to readTo (counted from 1; position n-1 of the list holds sample n).
        /// </summary>
        public IEnumerable<ResultSet> ParseLoggerU_I(List<float> data, LoggerStatus status, int readFrom, int readTo)
        {
            List<ResultSet> sets = new List<ResultSet>();
            // readFrom below 1 is raised to 1, and the loop stops at readTo or at the end of the
            // list. For example, readFrom 0 and readTo 5 on three samples yield samples 1, 2 and
            // 3.
            for (int n = Math.Max(readFrom, 1); n <= readTo && n <= data.Count; n++)
            {
                ResultSet set = new ResultSet();
                // The time index is n-1, so sample 1 falls at the start time.
                Add(set, ResultIdentificator.LOGGER_DATETIME, SampleTime(status, n - 1));
                AddFormatted(set, ResultIdentificator.LOGGER_U, Ranges.VoltageRanges, data[n - 1]);
                sets.Add(set);
            }
            // The sets are built eagerly into a list, unlike the deferred ParserLoggerU_I.
            return sets;
        }

        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // A non-finite value returns "error", unit "unknown" and multiplicity 0 without
            // touching the table.
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }
            int i;
            // ranges must be non-empty. The first range's minimum is kept to tell a value below
            // the table from one above it.
            float min = ranges[0].MinValue;

            //znajdywanie odpowiedniego zakresu
            for (i = 0; i < ranges.Length; i++)
            {
                // Ranges are tried in order, and the first whose half-open interval [MinValue,
                // MaxValue) holds the value wins.
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                {
                    break;
                }
            }

            //zmienna służąca do formatowania liczb
            System.Globalization.CultureInfo format = new System.Globalization.CultureInfo("en-US");
            // en-US with "." and no group separator makes 12345.6 print without a comma, whatever
            // the machine's culture.
            format.NumberFormat.NumberDecimalSeparator = ".";
            format.NumberFormat.NumberGroupSeparator = "";

            //jeżeli zły lub za duży
            if (i == ranges.Length)//przekroczyl max, czyli za duzy
            {
                //za maly
                if (value < min)
                {
                    // A value below the first minimum gives the underflow text with no unit.
                    return new NumericResultFormat("UFL", "", 1);
                }
                //za duży
                NumericResultRangeFormat range = ranges[ranges.Length - 1];
                // The text is ">" followed by the last range's MaxValue divided by its
                // Multiplicity, less half a unit of the last shown digit (0.005 for Resolution 2),
                // in that range's unit.
                float roundingValue2 = 0.5f / (float)Math.Pow(10, range.Resolution);
                return new NumericResultFormat(">" + (((range.MaxValue / range.Multiplicity) - roundingValue2).ToString("N" + range.Resolution, format)), range.Unit, 1);

            }

            //odpowiedni zakres
            else
            {
                // Example: 1234.5 in a range with Multiplicity 1000 and Resolution 2 becomes
                // 1.2345, printed as "1.23" with that range's unit.
                value /= ranges[i].Multiplicity;
                return new NumericResultFormat(value.ToString("N" + ranges[i].Resolution, format), ranges[i].Unit, ranges[i].Multiplicity);
            }
        }

    }
}
