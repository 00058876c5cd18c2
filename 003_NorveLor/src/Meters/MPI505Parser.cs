/*
 * Turns frames from an MPI-505 meter into result rows ready for display. ParseVersionFrame reads
 * the identity frame at fixed byte positions. ParseData sorts measurement frames by their first
 * byte into frame objects kept in instance fields. It then runs one Generate_ method for each
 * function it received, in a fixed order, and each of these appends Result rows to the one shared
 * ResultSet. Raw floats become text through the static Format method, which picks a range from a
 * table, scales the value and rounds it. Last, ParseData fills in each row's Name from the
 * "header" XML lookup, keyed by the identificator's string form.
 */
using NorveLor.Meters.MPI.MPI505;
using NorveLor.Meters.MPI.MPI505.Z;
using NorveLor.Meters.MPI.MPI505.RISO;
using NorveLor.Meters.MPI.MPI505.RCD;
using NorveLor.Meters.MPI.MPI505.RCONT;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System;

namespace NorveLor.Meters
{
    /// <summary>
    /// The fields hold the frames decoded by ParseData. ParseData assigns them and never clears
    /// them, so on a reused instance, a function whose frame is absent from a new batch keeps its
    /// earlier object and is reported again.
    /// </summary>
    internal class MPI505Parser
    {
        /// <summary>
        /// Frame type codes as they appear in byte 0 of each frame. Codes 0 to 4 are functions that
        /// fit in one frame, and 32 opens the RCD group. ParseData's switch does not match codes 33
        /// to 42, so those frames reach the RCD constructor only inside the list that follows a 32
        /// frame.
        /// </summary>
        internal enum ResultType : int
        {

            ZLN_LL = 0,
            ZL_PE = 1,
            ZL_PE_RCD = 2,
            RCONT = 3,
            RISO = 4,
            RCD_UBRE = 32,
            RCD_TA_X05_SINUS = 33,
            RCD_TA_X1_SINUS = 34,
            RCD_TA_X2_SINUS = 35,
            RCD_TA_X5_SINUS = 36,
            RCD_IA_SINUS = 37,
            RCD_TA_X05_PULSE = 38,
            RCD_TA_X1_PULSE = 39,
            RCD_TA_X2_PULSE = 40,
            RCD_TA_X5_PULSE = 41,
            RCD_IA_PULSE = 42,

        }
        /// <summary>
        /// A null field means no frame of that type has been decoded yet, and ParseData then skips
        /// the matching Generate_ step.
        /// </summary>
        ZL_PE_RCD zlpercd;
        ZL_PE zlpe;
        ZLN_LL zlnll;
        RCONT rcont;
        RISO riso;
        RCD rcd;
        /// <summary>
        /// Reads the identity frame at fixed positions: 6 name characters, then 5 software-version
        /// characters, then 2 hardware-version characters. Returns null when the frame is shorter
        /// than 14 bytes or when the name field does not contain "505". Otherwise it returns a new
        /// MeterBasicInformation with those three strings filled in.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // The code below reads only bytes 0 to 12, but this check asks for at least 14 bytes,
            // so a frame of exactly 13 bytes is rejected.
            if (data.Length < 14)
            {
                return null;
            }
            MeterBasicInformation zwrot = new MeterBasicInformation();
            StringBuilder sb = new StringBuilder();

            // The whole frame is decoded as ASCII and written to the log before any check. So
            // every probed frame is logged through LogError, including frames rejected a few lines
            // later.
            string fname = System.Text.Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + fname.ToString() + ": MPI-505");
            
            // Example: a frame that starts with the six bytes "ABC505" passes the check below and
            // becomes MeterName. Bytes 6 to 10 become SoftwareVersion, and bytes 11 and 12 become
            // HardwareVersion.
            for (int i = 0; i < 6; i++)
            {
                // The cast maps each byte to the char with the same code, with no encoding step,
                // unlike the ASCII decode used for the log line above.
                sb.Append((char)data[i]);
            }
            // Contains searches all six characters, so "505" is accepted at any offset within the
            // name field.
            if (!sb.ToString().Contains("505"))
            {
                return null;
            }
            zwrot.MeterName = sb.ToString();
            // Each field gets a fresh builder so that the previous field's characters do not carry
            // into the next one.
            sb = new StringBuilder();
            for (int i = 6; i < 11; i++)
            {
                sb.Append((char)data[i]);
            }
            // The software version is stored exactly as read, with no trimming, so padding
            // characters stay in the string.
            zwrot.SoftwareVersion = sb.ToString();
            sb = new StringBuilder();
            for (int i = 11; i < 13; i++)
            {
                sb.Append((char)data[i]);
            }
            zwrot.HardwareVersion = sb.ToString();
            return zwrot;
        }
        /// <summary>
        /// Sorts each frame by its first byte, keeps the latest frame of each single-frame
        /// function, then builds all result rows. An empty byte array in the list makes data[i][0]
        /// throw. When two frames share a type, the later one overwrites the earlier, so only the
        /// last is reported. The RCD group is handled differently because it spans several frames.
        /// </summary>
        public ResultSet ParseData(List<byte[]> data, StructureConfig config)
        {
            
            for (int i = 0; i < data.Count; i++)
            {
                // Byte 0 is the frame type. The whole frame, type byte included, is passed to the
                // constructor of the matching class, so each constructor must skip that byte
                // itself.
                byte x = data[i][0];
                switch (x)
                {
                    case (byte)ResultType.ZLN_LL:
                        {
                            // Each case builds a new object, replacing any earlier one of the same
                            // type from this call or from a previous call.
                            zlnll = new ZLN_LL(data[i]);
                            break;
                        }
                    case (byte)ResultType.ZL_PE:
                        {
                            zlpe = new ZL_PE(data[i]);
                            break;
                        }
                    case (byte)ResultType.ZL_PE_RCD:
                        {
                            zlpercd = new ZL_PE_RCD(data[i]);
                            break;
                        }
                    case (byte)ResultType.RCONT:
                        {
                            rcont = new RCONT(data[i]);
                            break;
                        }
                    case (byte)ResultType.RISO:
                        {
                            riso = new RISO(data[i]);
                            break;
                        }
                    // The RCD function spans several frames. This frame and every frame after it
                    // go into one list for RCD, so a single-function frame placed after it is
                    // never dispatched on its own. A type byte that matches no case is skipped.
                    case (byte)ResultType.RCD_UBRE:
                        {
                            //RCD
                            List<byte[]> tmp = new List<byte[]>();
                            for (int j = i; j < data.Count; j++)
                            {
                                tmp.Add(data[j]);
                            }
                            // The RCD constructor gets the frames in their received order,
                            // starting with the frame of type 32.
                            rcd = new RCD(tmp);
                            // Setting i to Count makes the for loop end after this pass.
                            i = data.Count;
                            break;
                        }
                }
            }
            // Rows are appended in this fixed order no matter how the frames arrived: ZLN or ZLL,
            // ZL-PE, ZL-PE RCD, RCONT, RISO, RCD.
            ResultSet wyniki = new ResultSet();
            if (zlnll != null)
            {
                // Each Generate_ method appends to the ResultSet it is given and returns that same
                // object, so reassigning wyniki keeps one list throughout.
                wyniki = Generate_Zlnll(zlnll, wyniki);
            }
            if (zlpe != null)
            {
                wyniki = Generate_zlpe(zlpe, wyniki);
            }
            if (zlpercd != null)
            {
                wyniki = Generate_zlpercd(zlpercd, wyniki);
            }
            if (rcont != null)
            {
                wyniki = Generate_rcont(rcont, wyniki);
            }
            if (riso != null)
            {
                wyniki = Generate_riso(riso, wyniki);
            }
            if (rcd != null)
            {
                wyniki = Generate_RCD(rcd, wyniki);
            }
            // Names are filled in only after all rows exist, because the Generate_ methods never
            // set Name themselves.
            MetersXmlHandler xh = new MetersXmlHandler("header");
            for (int i = 0; i < wyniki.Results.Count; i++)
            {
                // The lookup key is Identificator.ToString(), so renaming an identifier changes
                // which header entry is found.
                wyniki.Results[i].Name = xh.GetHeaderName(wyniki.Results[i].Identificator.ToString());
            }
            return wyniki;
        }
        /// <summary>
        /// Appends the RCD rows in this order: a function row and the auto verdict, then the ta and
        /// Ia rows, then type, Idn, UL, Ub and Re. The ta rows come for the x05, x1, x2 and x5
        /// groups, first for the sine test and then for the pulse test. A null group object skips
        /// that group's rows. Inside a group, a NaN value skips only its own row and adds no "---"
        /// placeholder, unlike the impedance methods.
        /// </summary>
        private ResultSet Generate_RCD(RCD dane, ResultSet ResultSet)
        {
            Result result = new Result();
            result.Identificator = ResultIdentificator.RCD;
            // The function row's Value is the text of ResultIdentificator.function, not a measured
            // value. Every Generate_ method in this class opens with a row built this way.
            result.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RCD_AUTORESULT;
            // Any verdict other than BAD or GOOD is shown as "---".
            switch (dane.verdict)
            {
                case Verdict.BAD:
                    {
                        result.Value = "BAD"; break;
                    }
                case Verdict.GOOD:
                    {
                        result.Value = "GOOD"; break;
                    }
                default:
                    {
                        result.Value = "---"; break;
                    }
            }
            ResultSet.Results.Add(result);
            // The table depends on rcdtype. GENERAL_PURPOSE reads the MPI505RCDtaSelective tables,
            // and any other type reads the MPI505RCDtaGeneral tables. The x05 and x1 groups share
            // one table pair, while x2 and x5 each have their own.
            if (dane.ta05SINUS != null)
            {
                switch (dane.rcdtype)
                {
                    case RCDType.GENERAL_PURPOSE:
                        {
                            // taplus and taminus are checked separately, so a group can yield two
                            // rows, one or none.
                            if (!float.IsNaN(dane.ta05SINUS.taplus))
                            {
                                result = new Result();
                                // Example of the path: a GENERAL_PURPOSE device with a taplus of
                                // 40 goes through the selective x05_x1 table, and the row text is
                                // Format's Value, a space, then its Unit.
                                var t = Format(Ranges.MPI505RCDtaSelective_x05_x1_Ranges, dane.ta05SINUS.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta05xSINplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta05SINUS.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x05_x1_Ranges, dane.ta05SINUS.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta05xSINmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                    // Every rcdtype other than GENERAL_PURPOSE takes this branch, with the same
                    // identifiers but the General table.
                    default:
                        {
                            if (!float.IsNaN(dane.ta05SINUS.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x05_x1_Ranges, dane.ta05SINUS.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta05xSINplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta05SINUS.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x05_x1_Ranges, dane.ta05SINUS.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta05xSINmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                }

            }
            // The x1 group has the same shape as the x05 block: the x1 identifiers and the shared
            // x05_x1 tables.
            if (dane.ta1SINUS != null)
            {
                switch (dane.rcdtype)
                {
                    case RCDType.GENERAL_PURPOSE:
                        {
                            if (!float.IsNaN(dane.ta1SINUS.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x05_x1_Ranges, dane.ta1SINUS.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta1xSINplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta1SINUS.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x05_x1_Ranges, dane.ta1SINUS.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta1xSINmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                    default:
                        {
                            if (!float.IsNaN(dane.ta1SINUS.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x05_x1_Ranges, dane.ta1SINUS.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta1xSINplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta1SINUS.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x05_x1_Ranges, dane.ta1SINUS.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta1xSINmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                }
            }
            // For the x2 group, both type branches switch to the x2 tables.
            if (dane.ta2SINUS != null)
            {
                switch (dane.rcdtype)
                {
                    case RCDType.GENERAL_PURPOSE:
                        {
                            if (!float.IsNaN(dane.ta2SINUS.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x2_Ranges, dane.ta2SINUS.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta2xSINplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta2SINUS.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x2_Ranges, dane.ta2SINUS.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta2xSINmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                    default:
                        {
                            if (!float.IsNaN(dane.ta2SINUS.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x2_Ranges, dane.ta2SINUS.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta2xSINplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta2SINUS.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x2_Ranges, dane.ta2SINUS.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta2xSINmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                }

            }
            // The x5 group uses the x5 tables in both type branches.
            if (dane.ta5SINUS != null)
            {
                switch (dane.rcdtype)
                {
                    case RCDType.GENERAL_PURPOSE:
                        {
                            if (!float.IsNaN(dane.ta5SINUS.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x5_Ranges, dane.ta5SINUS.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta5xSINplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta5SINUS.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x5_Ranges, dane.ta5SINUS.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta5xSINmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                    default:
                        {
                            if (!float.IsNaN(dane.ta5SINUS.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x5_Ranges, dane.ta5SINUS.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta5xSINplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta5SINUS.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x5_Ranges, dane.ta5SINUS.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta5xSINmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                }
            }
            // Ia uses one table per Idn value (printed in mA further down), and the choice does
            // not depend on rcdtype. Only the six values 10, 30, 100, 300, 500 and 1000 select a
            // table; format starts as null.
            if (dane.IaSINUS != null)
            {
                NumericResultRangeFormat[] format = null;
                switch (dane.Idn)
                {
                    case 10:format = Ranges.MPI505RCDIaSin10mARanges; break;
                    case 30: format = Ranges.MPI505RCDIaSin30mARanges; break;
                    case 100: format = Ranges.MPI505RCDIaSin100mARanges; break;
                    case 300: format = Ranges.MPI505RCDIaSin300mARanges; break;
                    case 500: format = Ranges.MPI505RCDIaSin500mARanges; break;
                    case 1000: format = Ranges.MPI505RCDIaSin1000mARanges; break;

                }
                // Both polarities are formatted with the one table chosen above.
                if (!float.IsNaN(dane.IaSINUS.Iaplus))
                {
                    result = new Result();
                    var t = Format(format, dane.IaSINUS.Iaplus);
                    result.Identificator = ResultIdentificator.RCD_IaSINplus;
                    result.Value = t.Value + " " + t.Unit;
                    ResultSet.Results.Add(result);
                }
                if (!float.IsNaN(dane.IaSINUS.Iaminus))
                {
                    result = new Result();
                    var t = Format(format, dane.IaSINUS.Iaminus);
                    result.Identificator = ResultIdentificator.RCD_IaSINminus;
                    result.Value = t.Value + " " + t.Unit;
                    ResultSet.Results.Add(result);
                }
            }
            // The pulse block repeats the sine logic with the PULSE identifiers and the same ta
            // tables as the sine groups.
            if (dane.ta05PUL != null)
            {
                switch (dane.rcdtype)
                {
                    case RCDType.GENERAL_PURPOSE:
                        {
                            if (!float.IsNaN(dane.ta05PUL.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x05_x1_Ranges, dane.ta05PUL.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta05xPULSEplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta05PUL.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x05_x1_Ranges, dane.ta05PUL.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta05xPULSEmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                    default:
                        {
                            if (!float.IsNaN(dane.ta05PUL.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x05_x1_Ranges, dane.ta05PUL.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta05xPULSEplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta05PUL.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x05_x1_Ranges, dane.ta05PUL.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta05xPULSEmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                }

            }
            // The x1 pulse group, sharing the x05_x1 tables with the x05 pulse group.
            if (dane.ta1PUL != null)
            {
                switch (dane.rcdtype)
                {
                    case RCDType.GENERAL_PURPOSE:
                        {
                            if (!float.IsNaN(dane.ta1PUL.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x05_x1_Ranges, dane.ta1PUL.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta1xPULSEplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta1PUL.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x05_x1_Ranges, dane.ta1PUL.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta1xPULSEmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                    default:
                        {
                            if (!float.IsNaN(dane.ta1PUL.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x05_x1_Ranges, dane.ta1PUL.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta1xPULSEplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta1PUL.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x05_x1_Ranges, dane.ta1PUL.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta1xPULSEmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                }
            }
            // The x2 pulse group, with the x2 tables.
            if (dane.ta2PUL != null)
            {
                switch (dane.rcdtype)
                {
                    case RCDType.GENERAL_PURPOSE:
                        {
                            if (!float.IsNaN(dane.ta2PUL.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x2_Ranges, dane.ta2PUL.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta2xPULSEplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta2PUL.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x2_Ranges, dane.ta2PUL.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta2xPULSEmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                    default:
                        {
                            if (!float.IsNaN(dane.ta2PUL.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x2_Ranges, dane.ta2PUL.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta2xPULSEplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta2PUL.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x2_Ranges, dane.ta2PUL.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta2xPULSEmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                }

            }
            // The x5 pulse group, with the x5 tables.
            if (dane.ta5PUL != null)
            {
                switch (dane.rcdtype)
                {
                    case RCDType.GENERAL_PURPOSE:
                        {
                            if (!float.IsNaN(dane.ta5PUL.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x5_Ranges, dane.ta5PUL.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta5xPULSEplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta5PUL.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaSelective_x5_Ranges, dane.ta5PUL.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta5xPULSEmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                    default:
                        {
                            if (!float.IsNaN(dane.ta5PUL.taplus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x5_Ranges, dane.ta5PUL.taplus);
                                result.Identificator = ResultIdentificator.RCD_ta5xPULSEplus;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            if (!float.IsNaN(dane.ta5PUL.taminus))
                            {
                                result = new Result();
                                var t = Format(Ranges.MPI505RCDtaGeneral_x5_Ranges, dane.ta5PUL.taminus);
                                result.Identificator = ResultIdentificator.RCD_ta5xPULSEmin;
                                result.Value = t.Value + " " + t.Unit;
                                ResultSet.Results.Add(result);
                            }
                            break;
                        }
                }
            }
            // The pulse Ia rows use the MPI505RCDIaSin tables, the same ones as the sine Ia rows,
            // selected by the same six Idn values.
            if (dane.IaPUL != null)
            {
                NumericResultRangeFormat[] format = null;
                switch (dane.Idn)
                {
                    case 10: format = Ranges.MPI505RCDIaSin10mARanges; break;
                    case 30: format = Ranges.MPI505RCDIaSin30mARanges; break;
                    case 100: format = Ranges.MPI505RCDIaSin100mARanges; break;
                    case 300: format = Ranges.MPI505RCDIaSin300mARanges; break;
                    case 500: format = Ranges.MPI505RCDIaSin500mARanges; break;
                    case 1000: format = Ranges.MPI505RCDIaSin1000mARanges; break;

                }
                if (!float.IsNaN(dane.IaPUL.Iaplus))
                {
                    result = new Result();
                    var t = Format(format, dane.IaPUL.Iaplus);
                    result.Identificator = ResultIdentificator.RCD_IaPULSEplus;
                    result.Value = t.Value + " " + t.Unit;
                    ResultSet.Results.Add(result);
                }
                if (!float.IsNaN(dane.IaPUL.Iaminus))
                {
                    result = new Result();
                    var t = Format(format, dane.IaPUL.Iaminus);
                    result.Identificator = ResultIdentificator.RCD_IaPULSEminus;
                    result.Value = t.Value + " " + t.Unit;
                    ResultSet.Results.Add(result);
                }
            }

            // The rows from here on are added on every call, whatever groups were present: type
            // marker, Idn, UL, Ub and Re. So an RCD frame set always gives at least seven rows.
            result = new Result();
            result.Identificator = ResultIdentificator.RCD_TYPE;
            // GENERAL_PURPOSE is shown as "[ ]", and every other type as "[S]".
            result.Value = dane.rcdtype == RCDType.GENERAL_PURPOSE ? "[ ]" : "[S]";
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RCD_IDN;
            // Idn is printed raw with a mA suffix; for example, an Idn of 30 gives "30 mA".
            result.Value = dane.Idn.ToString() + " mA";
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RCD_UL;
            // Only UL12_5 and UL25V get their own text, and any other ULVoltage value is shown as
            // "50 V". The "12,5" uses a comma, unlike the '.' that Format produces.
            switch (dane.ulvoltage)
            {
                case ULVoltage.UL12_5: result.Value = "12,5 V"; break;
                case ULVoltage.UL25V: result.Value = "25 V"; break;
                default: result.Value = "50 V"; break;
            }
            ResultSet.Results.Add(result);


            result = new Result();
            result.Identificator = ResultIdentificator.RCD_UB;
            // tmp2 is declared here with the Ub formatting and reused for Re below.
            var tmp2 = Format(Ranges.MPI505RCDUbRanges, dane.Ub);
            result.Value = tmp2.Value + " " + tmp2.Unit;
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RCD_RE;
            // The Re table is chosen by Idn, from the same six values as the Ia tables.
            switch (dane.Idn)
            {
                case 10: tmp2 = Format(Ranges.MPI505RCDRe10mARanges, dane.Re); break;
                case 30: tmp2 = Format(Ranges.MPI505RCDRe30mARanges, dane.Re); break;
                case 100: tmp2 = Format(Ranges.MPI505RCDRe100mARanges, dane.Re); break;
                case 300: tmp2 = Format(Ranges.MPI505RCDRe300mARanges, dane.Re); break;
                case 500: tmp2 = Format(Ranges.MPI505RCDRe500mARanges, dane.Re); break;
                case 1000: tmp2 = Format(Ranges.MPI505RCDRe1000mARanges, dane.Re); break;
            }
            result.Value = tmp2.Value + " " + tmp2.Unit;

            ResultSet.Results.Add(result);


            return ResultSet;
        }
        /// <summary>
        /// Appends the RISO rows: function, Riso, nominal voltage, Uiso and three YES/NO flags,
        /// seven rows in all. Un, cast to int, must be 100, 250, 500 or 1000. That one value picks
        /// both the Riso range table and the fixed nominal-voltage text.
        /// </summary>
        private ResultSet Generate_riso(RISO dane, ResultSet ResultSet)
        {
            Result result;
            // format2 holds the nominal-voltage label built from Un, and format3 holds the Riso
            // range table. Both start as null and are set only by the four cases below.
            NumericResultFormat format, format2 = null;
            NumericResultRangeFormat[] format3 = null;
            switch ((int)dane.Un)
            {
                case 100:
                    {
                        format3 = Ranges.MPI505Riso100VRanges;
                        format2 = new NumericResultFormat("100", "V",1);
                        break;
                    }
                case 250:
                    {
                        format3 = Ranges.MPI505Riso250VRanges;
                        format2 = new NumericResultFormat("250", "V",1);
                        break;
                    }
                case 500:
                    {
                        format3 = Ranges.MPI505Riso500VRanges;
                        format2 = new NumericResultFormat("500", "V",1);
                        break;
                    }
                case 1000:
                    {
                        format3 = Ranges.MPI505Riso1000VRanges;
                        // 1000 is shown in kilovolts as "1 kV"; the other three labels stay in
                        // volts.
                        format2 = new NumericResultFormat("1", "kV",1);
                        break;
                    }
            }
            result = new Result();
            result.Identificator = ResultIdentificator.RISO;
            result.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(result);

            result = new Result();
            // Riso is formatted with the table picked from Un. Uiso below uses one fixed table
            // whatever Un is.
            format = Format(format3, dane.Riso);
            result.Identificator = ResultIdentificator.RISO_RISO;
            result.Value = format.Value + " " + format.Unit;
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RISO_UN;
            // The nominal voltage row prints the fixed label, not a measured value.
            result.Value = format2.Value + " " + format2.Unit;
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RISO_UISO;
            format = Format(Ranges.MPI505RisoUisoRanges, dane.Uiso);
            result.Value = format.Value + " " + format.Unit;
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RISO_LIMITI;
            // Each of the three flags maps 0 to "YES" and any non-zero value to "NO".
            if ((int)dane.Limit == 0)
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
            if ((int)dane.szum == 0)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RISO_LASTWIRE;
            // t123 follows the same rule: 0 means "YES".
            if ((int)dane.t123 == 0)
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
        /// Appends the RCONT rows: function, R, RF, RR and a noise flag. Format reports a value
        /// below the first range's minimum as "UFL", so a negative resistance is formatted by its
        /// magnitude and the sign is put back afterwards.
        /// </summary>
        private ResultSet Generate_rcont(RCONT dane, ResultSet ResultSet)
        {

            Result result = new Result();
            result.Identificator = ResultIdentificator.RCONT;
            result.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(result);



            result = new Result();

            NumericResultFormat format;
            // Negative path: format -R, then either replace the text "OFL" with "< -400" in ohms
            // or prefix "-". A value whose text is "0.00" keeps no sign, so a tiny negative
            // reading is not shown as "-0.00".
            if (dane.R < 0)
            {
                format = Format(Ranges.MPI505RcontRanges, -dane.R);
                if (format.Value == "OFL")
                {
                    format.Value = "< -400";
                    format.Unit = "Ω";
                }
                else
                {
                    if (format.Value != "OFL" && format.Value != "0.00")
                    {
                        format.Value = "-" + format.Value;
                    }
                }
            }
            else
            {

                // Positive path: the text "OFL" becomes "> 400", and the unit is set to Ω in every
                // case, replacing whatever unit the range carried.
                format = Format(Ranges.MPI505RcontRanges, dane.R);
                if (format.Value == "OFL")
                {
                    format.Value = "> 400";
                }
                format.Unit = "Ω";
            }
            result.Identificator = ResultIdentificator.RCONT_R;
            result.Value = format.Value + " " + format.Unit;
            ResultSet.Results.Add(result);

            // RF follows R's negative-path rules. On the positive path, the unit is replaced by Ω
            // only for the "OFL" text; otherwise the range's own unit stays.
            result = new Result();
            if (dane.RF < 0)
            {
                format = Format(Ranges.MPI505RcontRanges, -dane.RF);
                if (format.Value == "OFL")
                {
                    format.Value = "< -400";
                    format.Unit = "Ω";
                }
                else if (format.Value != "OFL" && format.Value != "0.00")
                {
                    format.Value = "-" + format.Value;
                }
            }
            else
            {

                format = Format(Ranges.MPI505RcontRanges, dane.RF);
                if (format.Value == "OFL")
                {
                    format.Value = "> 400";
                    format.Unit = "Ω";
                }

            }
            result.Identificator = ResultIdentificator.RCONT_RF;
            result.Value = format.Value + " " + format.Unit;
            ResultSet.Results.Add(result);

            // RR is handled exactly like RF, including the unit rule on the positive path.
            result = new Result();
            if (dane.RR < 0)
            {
                format = Format(Ranges.MPI505RcontRanges, -dane.RR);
                if (format.Value == "OFL")
                {
                    format.Value = "< -400";
                    format.Unit = "Ω";
                }
                else if (format.Value != "OFL" && format.Value != "0.00")
                {
                    format.Value = "-" + format.Value;
                }
            }
            else
            {

                format = Format(Ranges.MPI505RcontRanges, dane.RR);
                if (format.Value == "OFL")
                {
                    format.Value = "> 400";
                    format.Unit = "Ω";
                }
            }
            result.Identificator = ResultIdentificator.RCONT_RR;
            result.Value = format.Value + " " + format.Unit;
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_NOISE;
            // A szum of 0 is shown as "YES", and any other value as "NO".
            if ((int)dane.szum == 0)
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
        /// Appends the ZL-PE RCD rows: function, Zl_PE, IK, R, Xl, UL_PE, UN and a noise flag.
        /// Every row is added whether its value is present or not, so this method always adds these
        /// eight rows. Zl_PE and UL_PE are always formatted, so a NaN there comes out as "error
        /// unknown" from Format, while a NaN IK, R or Xl shows "---".
        /// </summary>
        private ResultSet Generate_zlpercd(ZL_PE_RCD dane, ResultSet ResultSet)
        {
            Result result = new Result();
            result.Identificator = ResultIdentificator.ZLPERCD;
            result.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.ZLPERCD_ZLPE;
            // Zl_PE has no NaN check of its own, so Format's error text is the only sign of a
            // missing value.
            var tmp = Format(Ranges.MPI505ZsRanges, dane.Zl_PE);
            result.Value = tmp.Value + " " + tmp.Unit;
            ResultSet.Results.Add(result);


            result = new Result();
            result.Identificator = ResultIdentificator.ZLPERCD_IK;
            if (!float.IsNaN(dane.IK))
            {
                tmp = Format(Ranges.MPI505IkRanges, dane.IK);
                result.Value = tmp.Value + " " + tmp.Unit;
                ResultSet.Results.Add(result);
            }
            else
            {
                result.Value = "---";
                ResultSet.Results.Add(result);
            }
            result = new Result();
            result.Identificator = ResultIdentificator.ZLPERCD_R;
            if (!float.IsNaN(dane.R))
            {
                tmp = Format(Ranges.MPI505RsXsRanges, dane.R);
                result.Value = tmp.Value + " " + tmp.Unit;
                ResultSet.Results.Add(result);
            }
            else
            {
                result.Value = "---";
                ResultSet.Results.Add(result);
            }
            result = new Result();
            result.Identificator = ResultIdentificator.ZLPERCD_XL;
            // Xl may be negative. Its magnitude is formatted, so it goes through the same range
            // search as a positive value, and "-" is then added in front. Example: an Xl of -0.5
            // is formatted as 0.5 and shown as "-" followed by that text and unit.
            if (!float.IsNaN(dane.Xl))
            {
                if (dane.Xl < 0)
                {
                    tmp = Format(Ranges.MPI505RsXsRanges, -dane.Xl);
                    result.Value = "-" + tmp.Value + " " + tmp.Unit;
                    ResultSet.Results.Add(result);
                }
                else
                {
                    tmp = Format(Ranges.MPI505RsXsRanges, dane.Xl);
                    result.Value = tmp.Value + " " + tmp.Unit;
                    ResultSet.Results.Add(result);
                }
            }
            else
            {
                result.Value = "---";
                ResultSet.Results.Add(result);
            }

            result = new Result();
            result.Identificator = ResultIdentificator.ZLPERCD_ULPE;
            // UL_PE is formatted with the shared voltage table and has no NaN check.
            tmp = Format(Ranges.MPI505VoltageRanges, dane.UL_PE);
            result.Value = tmp.Value + " " + tmp.Unit;
            ResultSet.Results.Add(result);

            result = new Result();
            // UN is shown only when IK is a number. The test reads IK, not UN, so a NaN IK also
            // makes UN show "---".
            result.Identificator = ResultIdentificator.ZLPERCD_UN;
            if (!float.IsNaN(dane.IK))
            {
                tmp = Format(Ranges.MPI505VoltageRanges, dane.UN);
                result.Value = tmp.Value + " " + tmp.Unit;
                ResultSet.Results.Add(result);
            }
            else
            {
                result.Value = "---";
                ResultSet.Results.Add(result);
            }

            result = new Result();
            result.Identificator = ResultIdentificator.ZLPERCD_NOISE;
            // The noise flag uses the same rule: 0 means "YES".
            if ((int)dane.szum == 0)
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
        /// Appends the same rows as Generate_zlpercd, but under the ZLPE identifiers and without
        /// the noise flag: seven rows in all. The NaN rules, the sign handling for Xl and the
        /// tables are the same.
        /// </summary>
        private ResultSet Generate_zlpe(ZL_PE dane, ResultSet ResultSet)
        {
            Result result = new Result();
            result.Identificator = ResultIdentificator.ZLPE;
            result.Value = ResultIdentificator.function.ToString();
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.ZLPE_ZLPE;
            var tmp = Format(Ranges.MPI505ZsRanges, dane.Zl_PE);
            result.Value = tmp.Value + " " + tmp.Unit;
            ResultSet.Results.Add(result);


            result = new Result();
            result.Identificator = ResultIdentificator.ZLPE_IK;
            if (!float.IsNaN(dane.IK))
            {
                tmp = Format(Ranges.MPI505IkRanges, dane.IK);
                result.Value = tmp.Value + " " + tmp.Unit;
                ResultSet.Results.Add(result);
            }
            else
            {
                result.Value = "---";
                ResultSet.Results.Add(result);
            }
            result = new Result();
            result.Identificator = ResultIdentificator.ZLPE_R;
            if (!float.IsNaN(dane.R))
            {
                tmp = Format(Ranges.MPI505RsXsRanges, dane.R);
                result.Value = tmp.Value + " " + tmp.Unit;
                ResultSet.Results.Add(result);
            }
            else
            {
                result.Value = "---";
                ResultSet.Results.Add(result);
            }
            result = new Result();
            result.Identificator = ResultIdentificator.ZLPE_XL;
            if (!float.IsNaN(dane.Xl))
            {
                // A negative Xl is formatted by its magnitude and then given a leading "-", as in
                // the other impedance methods.
                if (dane.Xl < 0)
                {
                    tmp = Format(Ranges.MPI505RsXsRanges, -dane.Xl);
                    result.Value = "-" + tmp.Value + " " + tmp.Unit;
                    ResultSet.Results.Add(result);
                }
                else
                {
                    tmp = Format(Ranges.MPI505RsXsRanges, dane.Xl);
                    result.Value = tmp.Value + " " + tmp.Unit;
                    ResultSet.Results.Add(result);
                }
            }
            else
            {
                result.Value = "---";
                ResultSet.Results.Add(result);
            }

            result = new Result();
            result.Identificator = ResultIdentificator.ZLPE_ULPE;
            tmp = Format(Ranges.MPI505VoltageRanges, dane.UL_PE);
            result.Value = tmp.Value + " " + tmp.Unit;
            ResultSet.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.ZLPE_UN;
            // As in the other impedance methods, UN depends on IK being a number.
            if (!float.IsNaN(dane.IK))
            {
                tmp = Format(Ranges.MPI505VoltageRanges, dane.UN);
                result.Value = tmp.Value + " " + tmp.Unit;
                ResultSet.Results.Add(result);
            }
            else
            {
                result.Value = "---";
                ResultSet.Results.Add(result);
            }
            return ResultSet;
        }
        /// <summary>
        /// Picks the ZLN identifiers when Typ is TypPomiaru.LN and the ZLL identifiers for any
        /// other Typ. Both branches build the same seven rows from Z, IK, R, Xl, U and UN, with the
        /// same tables and NaN rules; only the identifiers differ. A change to one branch usually
        /// needs the same change in the other.
        /// </summary>
        private ResultSet Generate_Zlnll(ZLN_LL dane, ResultSet ResultSet)
        {
            Result result;
            NumericResultFormat format;
            if (dane.Typ == TypPomiaru.LN)
            {
                result = new Result();
                result.Identificator = ResultIdentificator.ZLN;
                result.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_ZLN;
                // Z is always formatted, so a NaN Z shows "error unknown" rather than "---".
                format = Format(Ranges.MPI505ZsRanges, dane.Z);
                result.Value = format.Value + " " + format.Unit;
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_IK;
                if (!float.IsNaN(dane.IK))
                {
                    format = Format(Ranges.MPI505IkRanges, dane.IK);
                    result.Value = format.Value + " " + format.Unit;
                    ResultSet.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    ResultSet.Results.Add(result);
                }
                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_R;
                if (!float.IsNaN(dane.R))
                {
                    format = Format(Ranges.MPI505RsXsRanges, dane.R);
                    result.Value = format.Value + " " + format.Unit;
                    ResultSet.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    ResultSet.Results.Add(result);
                }
                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_XL;
                if (!float.IsNaN(dane.Xl))
                {
                    if (dane.Xl < 0)
                    {
                        format = Format(Ranges.MPI505RsXsRanges, -dane.Xl);
                        result.Value = "-" + format.Value + " " + format.Unit;
                        ResultSet.Results.Add(result);
                    }
                    else
                    {
                        format = Format(Ranges.MPI505RsXsRanges, dane.Xl);
                        result.Value = format.Value + " " + format.Unit;
                        ResultSet.Results.Add(result);
                    }
                }
                else
                {
                    result.Value = "---";
                    ResultSet.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_ULN;
                // U is always formatted, so a NaN here gives "error unknown" rather than "---".
                format = Format(Ranges.MPI505VoltageRanges, dane.U);
                result.Value = format.Value + " " + format.Unit;
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLN_UN;
                // UN depends on IK, as in the other impedance methods.
                if (!float.IsNaN(dane.IK))
                {
                    format = Format(Ranges.MPI505VoltageRanges, dane.UN);
                    result.Value = format.Value + " " + format.Unit;
                    ResultSet.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    ResultSet.Results.Add(result);
                }

            }
            else
            {
                // Any Typ other than LN lands here.
                result = new Result();
                result.Identificator = ResultIdentificator.ZLL;
                result.Value = ResultIdentificator.function.ToString();
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_ZLL;
                format = Format(Ranges.MPI505ZsRanges, dane.Z);
                result.Value = format.Value + " " + format.Unit;
                ResultSet.Results.Add(result);


                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_IK;
                if (!float.IsNaN(dane.IK))
                {
                    format = Format(Ranges.MPI505IkRanges, dane.IK);
                    result.Value = format.Value + " " + format.Unit;
                    ResultSet.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    ResultSet.Results.Add(result);
                }
                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_R;
                if (!float.IsNaN(dane.R))
                {
                    format = Format(Ranges.MPI505RsXsRanges, dane.R);
                    result.Value = format.Value + " " + format.Unit;
                    ResultSet.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    ResultSet.Results.Add(result);
                }
                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_XL;
                if (!float.IsNaN(dane.Xl))
                {
                    if (dane.Xl < 0)
                    {
                        format = Format(Ranges.MPI505RsXsRanges, -dane.Xl);
                        result.Value = "-" + format.Value + " " + format.Unit;
                        ResultSet.Results.Add(result);
                    }
                    else
                    {
                        format = Format(Ranges.MPI505RsXsRanges, dane.Xl);
                        result.Value = format.Value + " " + format.Unit;
                        ResultSet.Results.Add(result);
                    }
                }
                else
                {
                    result.Value = "---";
                    ResultSet.Results.Add(result);
                }

                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_ULL;
                // The line-to-line voltage uses the same voltage table as the LN branch.
                format = Format(Ranges.MPI505VoltageRanges, dane.U);
                result.Value = format.Value + " " + format.Unit;
                ResultSet.Results.Add(result);

                result = new Result();
                result.Identificator = ResultIdentificator.ZLL_UN;
                if (!float.IsNaN(dane.IK))
                {
                    format = Format(Ranges.MPI505VoltageRanges, dane.UN);
                    result.Value = format.Value + " " + format.Unit;
                    ResultSet.Results.Add(result);
                }
                else
                {
                    result.Value = "---";
                    ResultSet.Results.Add(result);
                }
            }
            return ResultSet;
        }
        /// <summary>
        /// Picks the first range whose half-open interval [MinValue, MaxValue) contains the value,
        /// divides by that range's Multiplicity, and prints the result with Resolution decimals and
        /// the range's unit. An infinite or NaN input returns "error" with unit "unknown" and
        /// multiplicity 0. A value below the first range gives "UFL". Any other value with no
        /// matching range gives "&gt;" plus the largest value the last range can print. The table
        /// needs at least one entry, since ranges[0] is read before the search.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }
            int i;
            // The underflow test below compares only against the first range's minimum.
            float min = ranges[0].MinValue;

            //znajdywanie odpowiedniego zakresu
            for (i = 0; i < ranges.Length; i++)
            {
                // Ranges are tried in array order and the first match wins. A value equal to a
                // MaxValue is not in that range, so it falls to the next range whose MinValue
                // covers it.
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                {
                    break;
                }
            }

            //zmienna służąca do formatowania liczb
            System.Globalization.CultureInfo format = new System.Globalization.CultureInfo("en-US");
            // A fresh en-US culture with '.' as decimal separator and no group separator makes the
            // text independent of the machine's culture. For example, 1500 at N0 prints as "1500",
            // not "1,500".
            format.NumberFormat.NumberDecimalSeparator = ".";
            format.NumberFormat.NumberGroupSeparator = "";

            //jeżeli zły lub za duży
            if (i == ranges.Length)//przekroczyl max, czyli za duzy
            {
                //za maly
                if (value < min)
                {
                    // i equals Length only when no range matched. Only a value below the first
                    // minimum becomes "UFL"; a value in a gap between ranges or at or above the
                    // last maximum goes on to the ">" result.
                    return new NumericResultFormat("UFL", "", 1);
                }
                //za duży
                NumericResultRangeFormat range = ranges[ranges.Length - 1];
                // Half of one unit in the last printed decimal is subtracted from the top of the
                // last range. Example: Resolution 1, MaxValue 2000 and Multiplicity 1 give 0.5 /
                // 10 = 0.05, so 1999.95 goes into N1 formatting.
                float roundingValue2 = 0.5f / (float)Math.Pow(10, range.Resolution);
                // Unlike the in-range path, this result and the UFL result carry multiplicity 1
                // rather than a range's Multiplicity.
                return new NumericResultFormat(">" + (((range.MaxValue / range.Multiplicity) - roundingValue2).ToString("N" + range.Resolution, format)), range.Unit, 1);

            }

            //odpowiedni zakres
            else
            {
                // Example: a value of 2500 in a range with Multiplicity 1000 and Resolution 2
                // becomes 2.5 and prints as "2.50" with that range's unit; the Multiplicity is
                // returned alongside.
                value /= ranges[i].Multiplicity;
                return new NumericResultFormat(value.ToString("N" + ranges[i].Resolution, format), ranges[i].Unit, ranges[i].Multiplicity);
            }
        }

    }
}
