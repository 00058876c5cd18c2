/*
 * Turns a raw MPI-502 memory record into a flat list of named, readable results. ParseVersionFrame
 * checks an identification frame and pulls out the meter name and software version. ParseData cuts
 * the record into four fixed slots and reads a flag word at offset 0x100 to decide which slots
 * hold a measurement. It builds a slot object for each present slot and hands it to the matching
 * Generate_ method. Those methods append entries to one shared ResultSet in a fixed order: loop
 * impedance, PE loop, continuity, then RCD. Every numeric value goes through the static Format
 * method, and ParseData fills in each result's Name at the end.
 */
using NorveLor.Meters.MPI.MPI502;
using NorveLor.Structures.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Configuration;
using System.Security.Policy;
using System.Text;

namespace NorveLor.Meters
{
    /// <summary>
    /// Its only state is the two read-only slot layout tables, so one instance can parse any number
    /// of records. Each Generate_ method adds to the ResultSet it is given and returns that same
    /// object, so the order of the calls decides the order of the results.
    /// </summary>
    class MPI502Parser
    {

        /// <summary>
        /// Start offset of each slot within the record, in the order ParseData uses them: index 0
        /// feeds ZLN_LL, 1 feeds ZLPE, 2 feeds RCONT and 3 feeds RCD.
        /// </summary>
        private int[] offset = { 0x00, 0x10, 0x20, 0x30 };
        /// <summary>
        /// Byte length of each slot, paired by index with offset. The last slot runs from 0x30 for
        /// 0xD0 bytes, ending exactly at 0x100, where the flag word begins.
        /// </summary>
        private int[] SlotSize = { 0x10, 0x10, 0x10, 0xD0 };
        
        /// <summary>
        /// Returns null unless the frame is at least 14 bytes long and its first seven characters
        /// spell MPI-502. Otherwise it returns a MeterBasicInformation with only MeterName and
        /// SoftwareVersion set.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // The 14-byte minimum covers the version read, which takes characters 10 to 13.
            // Without this check, Substring would throw on a short frame.
            if(data.Length < 14)
                return null;

            var result = new MeterBasicInformation();
            // The whole buffer is decoded as ASCII, so byte positions equal character positions.
            // Bytes above 0x7F decode to '?'.
            var str = Encoding.ASCII.GetString(data);
            // The decoded text is written to the log on every call, before the name check, so
            // frames from other meters are logged too.
            Program_Log.LogError($"Search: " + str.ToString() + $": MPI-502");
            // The comparison is exact and case-sensitive, so leading padding or lowercase text
            // fails the check and yields null.
            if (str.Substring(0, 7) != "MPI-502")
                return null;
            result.MeterName = str.Substring(0, 7);
            // Characters 7 to 9 are not read. The four characters from index 10 are taken as the
            // version string as they stand, with no trimming.
            result.SoftwareVersion = str.Substring(10, 4);
            return result;
        }
        
        /// <summary>
        /// Expects the full record. The flag word is read from bytes 0x100 and 0x101, and the slots
        /// span 0x00 to 0xFF, so a buffer shorter than 0x102 bytes throws. The returned ResultSet
        /// is empty if the flag word marks every slot as absent.
        /// </summary>
        public ResultSet ParseData(byte[] data)
        {
            // This ResultSet is created once and threaded through every Generate_ call below; each
            // call appends to it and returns the same object.
            ResultSet result_full = new ResultSet();
            var headers = new List<byte[]>();
            
            // The 16-bit flag word is widened to UInt32 only for the shifts below. BitConverter
            // reads it in the machine's byte order.
            UInt32 isValid = BitConverter.ToUInt16(data, 0x100);
            // Every slot is copied out even if its flag later marks it as absent. This way headers
            // always holds four arrays, indexed the same way as offset and SlotSize.
            for (int i=0; i< offset.Length; i++)
            {
                var buffor = new byte[SlotSize[i]];
                Array.Copy(data, offset[i], buffor, 0, SlotSize[i]);
                headers.Add(buffor);
            }

            // Each slot object stays null unless its flag says the slot is present, and it is only
            // used inside its own branch.
            ZLN_LL zll_ll = null;
            ZLPE zlpe = null;
            RCONT rcont = null;
            RCD rcd = null;
            // A clear bit means present: bit 15 for the ZLN/ZLL slot, bit 14 for ZLPE and bit 13
            // for continuity. For example, a flag word of 0xE000 sets all three bits, so all three
            // slots are skipped.
            if ((isValid >> 15 & 1)==0)
            {
                zll_ll = new ZLN_LL(headers[0]);
                result_full = Generate_ZLL_LL(zll_ll, result_full);
            }
            if ((isValid >> 14 & 1) == 0)
            {
                zlpe = new ZLPE(headers[1]);
                result_full = Generate_ZLPE_RCD(zlpe, result_full);
            }
            if ((isValid >> 13 & 1) == 0)
            {
                rcont = new RCONT(headers[2]);
                result_full = Generate_RCONT(rcont, result_full);
            }
            // The RCD slot is skipped only when bits 8 to 12 are all set. With 0x1F00, (0x1F00 >>
            // 8) & 31 is 31, so RCD is skipped while bits 13 to 15 are clear and the other three
            // slots are parsed. With 0xE000 the masked value is 0, so RCD is parsed.
            if ((isValid >> 8 & 31) != 31)
            {
                // RCD is the only slot object whose constructor also receives the whole flag word.
                rcd = new RCD(headers[3], isValid);
                result_full = Generate_RCD(rcd, result_full);
            }


            // Names are filled in last, after every slot has been processed, by looking up each
            // result's identifier, as enum text, in the header table. Moving this before the
            // Generate_ calls would leave their records unnamed.
            var Header_Convert = new MetersXmlHandler("header"); 
            for (int i =0; i< result_full.Results.Count; i++)
            {
                result_full.Results[i].Name = Header_Convert.GetHeaderName(result_full.Results[i].Identificator.ToString());
            }
            return result_full;
        }

        /// <summary>
        /// Appends the RCD results in a fixed order: group heading, automatic verdict, the sine and
        /// pulse lists, then type, rated current, limit voltage, UB, RE and kind. Every record
        /// outside the two lists is always added, with --- where a value is missing or the mode
        /// does not apply.
        /// </summary>
        private ResultSet Generate_RCD(RCD data, ResultSet resultset)
        {
            Result Resultrecord = new Result();
            Resultrecord = new Result();
            // The group starts with a heading record whose value is the text of the function
            // identifier. Every Generate_ method puts this same marker first.
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD;
            Resultrecord.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(Resultrecord);
            Resultrecord = new Result();
            // The verdict depends on the mode. Manual tests give NOAUTO, both automatic modes give
            // GOOD or BAD from AGB, and any other mode value gives ---.
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_AUTORESULT;
            switch (data.tryb)
            {
                case RCD.Tryb.Manual:
                    Resultrecord.Value = "NOAUTO";
                    break;
                case RCD.Tryb.Auto_std:
                case RCD.Tryb.Auto_Full:
                    if(data.AGB == true)
                        Resultrecord.Value = "GOOD";
                    else
                        Resultrecord.Value = "BAD";
                    break;
                default:
                    Resultrecord.Value = "---";
                    break;
            }
            resultset.Results.Add(Resultrecord);
            // Sine entries are numbered from RCD_ta05xSINplus and pulse entries from
            // RCD_ta05xPULSEplus. The final flag selects the current tables and the Tai
            // identifiers used for list positions 8 to 11.
            resultset = Generate_RCD_SHAPE(resultset, data.rcdsinus.rcd_sinus, data.RCDtype, data.idn, MemoryStructure.ResultIdentificator.RCD_ta05xSINplus, true);
            resultset = Generate_RCD_SHAPE(resultset, data.rcdpulse.rcd_pulse, data.RCDtype, data.idn, MemoryStructure.ResultIdentificator.RCD_ta05xPULSEplus, false);

            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_TYPE;
            // NONE shows empty brackets and SHORT_DELAY shows [G]. Every other type value, not
            // only SELECTIVE, falls through to [S].
            if(data.RCDtype == RCD.RCDType.NONE)
                Resultrecord.Value = $"[]";
            else if (data.RCDtype == RCD.RCDType.SHORT_DELAY)
                Resultrecord.Value = $"[G]";
            else
                Resultrecord.Value = $"[S]";
            resultset.Results.Add(Resultrecord);

            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_IDN;
            // The rated current is shown as the raw idn number with a mA suffix and no range
            // formatting, so 30 becomes "30 mA".
            Resultrecord.Value = $"{data.idn} mA";
            resultset.Results.Add(Resultrecord);

            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_UL;
            // Only the three listed limits map to text; any other enum value is shown as ---.
            switch (data.ul)
            {
                case RCD.ULVoltage.UL12_5:
                    Resultrecord.Value = $"12.5 V";
                    break;
                case RCD.ULVoltage.UL25V:
                    Resultrecord.Value = $"25 V";
                    break;
                case RCD.ULVoltage.UL50V:
                    Resultrecord.Value = $"50 V";
                    break;
                default:
                    Resultrecord.Value = "---";
                    break;
            }
            resultset.Results.Add(Resultrecord);

            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_UB;
            // UB is formatted only when it is a number; NaN is shown as ---.
            if (float.IsNaN(data.UB) == false)
            {
                var result = Format(Ranges.RCDUbRanges, data.UB);
                Resultrecord.Value = $"{result.Value + " " + result.Unit}";
            }
            else
                Resultrecord.Value = "---";
            resultset.Results.Add(Resultrecord);

            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_RE;
            // RE uses a range table chosen by the rated current. Only 10, 30, 100, 300 and 500 mA
            // have a table, so any other idn shows --- even when RE holds a number.
            if (float.IsNaN(data.RE) == false)
            {
                switch (data.idn)
                {
                    case 10:
                        {
                            var result = Format(Ranges.RCDRe10mARanges, data.RE);
                            Resultrecord.Value = $"{result.Value + " " + result.Unit}";
                        }
                        break;
                    case 30:
                        {
                            var result = Format(Ranges.RCDRe30mARanges, data.RE);
                            Resultrecord.Value = $"{result.Value + " " + result.Unit}";
                        }
                        break;
                    case 100:
                        {
                            var result = Format(Ranges.RCDRe100mARanges, data.RE);
                            Resultrecord.Value = $"{result.Value + " " + result.Unit}";
                        }
                        break;
                    case 300:
                        {
                            var result = Format(Ranges.RCDRe300mARanges, data.RE);
                            Resultrecord.Value = $"{result.Value + " " + result.Unit}";
                        }
                        break;
                    case 500:
                        {
                            var result = Format(Ranges.RCDRe500mARanges, data.RE);
                            Resultrecord.Value = $"{result.Value + " " + result.Unit}";
                        }
                        break;
                    default:
                        Resultrecord.Value = "---";
                        break;
                }
            }
            else
                Resultrecord.Value = "---";
            resultset.Results.Add(Resultrecord);

            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_KIND;
            // The kind is reported only in the two automatic modes, and only for AC or A. Manual
            // mode, any other mode and any other kind all give ---.
            switch (data.tryb)
            {
                case RCD.Tryb.Manual:
                    Resultrecord.Value = $"---";
                    break;
                case RCD.Tryb.Auto_std:
                case RCD.Tryb.Auto_Full:
                    switch (data.KIND)
                    {
                        case RCD.Kind.AC:
                            Resultrecord.Value = $"AC";
                            break;
                        case RCD.Kind.A:
                            Resultrecord.Value = $"A";
                            break;
                        default:
                            Resultrecord.Value = $"---";
                            break;
                    }
                    break;
                default:
                    Resultrecord.Value = "---";
                    break;
            }
            resultset.Results.Add(Resultrecord);

            return resultset;
        }
        /// <summary>
        /// Converts one list of RCD readings into records whose identifiers are shape plus the list
        /// index, so the enum members after shape must follow the list order. Positions 0 to 11 are
        /// handled and later entries are ignored. A NaN entry adds no record at all, rather than a
        /// --- placeholder. Returns the same ResultSet it was given.
        /// </summary>
        private ResultSet Generate_RCD_SHAPE(ResultSet ResultSet, List<float> data, RCD.RCDType rcdtype, uint idn, MemoryStructure.ResultIdentificator shape, bool sinus)
        {
            Result Resultrecord = new Result();
            NumericResultFormat result00;
            // Declared outside the loop, so the current table chosen at position 8 is reused
            // unchanged at position 9.
            NumericResultRangeFormat[] IdnRange = null;
            // The continue statements inside the switch skip to the next list position, not merely
            // out of the switch.
            for (int i =0; i< data.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        {
                            // A NaN reading means nothing is recorded for this position, so the
                            // loop moves on without adding a record.
                            if ((float.IsNaN(data[i]) == true))
                                continue;
                            Resultrecord = new Result();
                            Resultrecord.Identificator = shape;
                            // Positions 0 to 3 all use the x05_x1 time tables: the selective table
                            // for SELECTIVE and the general one for every other type.
                            if (rcdtype == RCD.RCDType.SELECTIVE)
                            {
                                result00 = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            else
                            {
                                result00 = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            ResultSet.Results.Add(Resultrecord);
                        }
                        break;
                    case 1:
                        {
                            if ((float.IsNaN(data[i]) == true))
                                continue;
                            Resultrecord = new Result();
                            // The identifier is computed by arithmetic: with shape at
                            // RCD_ta05xSINplus, position 1 maps to the next enum member, position
                            // 2 to the one after it, and so on up to position 9.
                            Resultrecord.Identificator = shape + 1;
                            if (rcdtype == RCD.RCDType.SELECTIVE)
                            {
                                result00 = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            else
                            {
                                result00 = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            ResultSet.Results.Add(Resultrecord);
                        }
                        break;
                    case 2:
                        {
                            if ((float.IsNaN(data[i]) == true))
                                continue;
                            Resultrecord = new Result();
                            Resultrecord.Identificator = shape + 2;
                            if (rcdtype == RCD.RCDType.SELECTIVE)
                            {
                                result00 = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            else
                            {
                                result00 = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            ResultSet.Results.Add(Resultrecord);
                        }
                        break;
                    case 3:
                        {
                            if ((float.IsNaN(data[i]) == true))
                                continue;
                            Resultrecord = new Result();
                            Resultrecord.Identificator = shape + 3;
                            if (rcdtype == RCD.RCDType.SELECTIVE)
                            {
                                result00 = Format(Ranges.RCDtaSelective_x05_x1_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            else
                            {
                                result00 = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            ResultSet.Results.Add(Resultrecord);
                        }
                        break;
                    case 4:
                        {
                            if ((float.IsNaN(data[i]) == true))
                                continue;
                            Resultrecord = new Result();
                            Resultrecord.Identificator = shape + 4;
                            if (rcdtype == RCD.RCDType.SELECTIVE)
                            {
                                // Positions 4 and 5 switch to the x2 time tables, again chosen by
                                // whether the type is SELECTIVE.
                                result00 = Format(Ranges.RCDtaSelective_x2_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            else
                            {
                                result00 = Format(Ranges.RCDtaGeneralShort_x2_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            ResultSet.Results.Add(Resultrecord);
                        }
                        break;
                    case 5:
                        {
                            if ((float.IsNaN(data[i]) == true))
                                continue;
                            Resultrecord = new Result();
                            Resultrecord.Identificator = shape + 5;
                            if (rcdtype == RCD.RCDType.SELECTIVE)
                            {
                                result00 = Format(Ranges.RCDtaSelective_x2_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            else
                            {
                                result00 = Format(Ranges.RCDtaGeneralShort_x2_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            ResultSet.Results.Add(Resultrecord);
                        }
                        break;
                    case 6:
                        {
                            if ((float.IsNaN(data[i]) == true))
                                continue;
                            Resultrecord = new Result();
                            Resultrecord.Identificator = shape + 6;
                            if (rcdtype == RCD.RCDType.SELECTIVE)
                            {
                                // Positions 6 and 7 use the x5 time tables.
                                result00 = Format(Ranges.RCDtaSelective_x5_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            else
                            {
                                result00 = Format(Ranges.RCDtaGeneralShort_x5_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            ResultSet.Results.Add(Resultrecord);
                        }
                        break;
                    case 7:
                        {
                            if ((float.IsNaN(data[i]) == true))
                                continue;
                            Resultrecord = new Result();
                            Resultrecord.Identificator = shape + 7;
                            if (rcdtype == RCD.RCDType.SELECTIVE)
                            {
                                result00 = Format(Ranges.RCDtaSelective_x5_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            else
                            {
                                result00 = Format(Ranges.RCDtaGeneralShort_x5_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            ResultSet.Results.Add(Resultrecord);
                        }
                        break;
                    // Positions 8 and 9 share one block and are formatted as currents. Their table
                    // is chosen by rated current and waveform rather than by RCD type.
                    case 8:
                    case 9:
                        {
                            if ((float.IsNaN(data[i]) == true))
                                continue;
                            Resultrecord = new Result();
                            // Here the identifier is shape plus i directly, so both positions
                            // reuse the same block.
                            Resultrecord.Identificator = shape + i;
                            // Sine readings have tables for 10, 30, 100, 300 and 500 mA, but pulse
                            // readings only for 10 to 300 mA. A 500 mA pulse reading, or any other
                            // rating, therefore leaves IdnRange null.
                            if (sinus == true)
                            {
                                switch (idn)
                                {
                                    case 10:
                                        IdnRange = Ranges.RCDIaSin10mARanges;
                                        break;
                                    case 30:
                                        IdnRange = Ranges.RCDIaSin30mARanges;
                                        break;
                                    case 100:
                                        IdnRange = Ranges.RCDIaSin100mARanges;
                                        break;
                                    case 300:
                                        IdnRange = Ranges.RCDIaSin300mARanges;
                                        break;
                                    case 500:
                                        IdnRange = Ranges.RCDIaSin500mARanges;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                switch (idn)
                                {
                                    case 10:
                                        IdnRange = Ranges.RCDIaPuls10mARanges;
                                        break;
                                    case 30:
                                        IdnRange = Ranges.RCDIaPuls30mARanges;
                                        break;
                                    case 100:
                                        IdnRange = Ranges.RCDIaPuls100mARanges;
                                        break;
                                    case 300:
                                        IdnRange = Ranges.RCDIaPuls300mARanges;
                                        break;
                                }
                            }
                            // Without a table the record is still added, with --- as its value.
                            // This differs from the NaN case, which adds nothing.
                            if (IdnRange != null)
                            {
                                result00 = Format(IdnRange, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            }
                            else
                            {
                                Resultrecord.Value = "---";
                            }
                            ResultSet.Results.Add(Resultrecord);
                        }
                        break;
                    // Position 10 uses the general x05_x1 table regardless of RCD type. Its
                    // identifier is fixed by waveform instead of being shape plus the index.
                    case 10:
                        {
                            if ((float.IsNaN(data[i]) == true))
                                continue;
                            Resultrecord = new Result();
                            result00 = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                            Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                            if (sinus == true)
                                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_TaiSINplus;
                            else
                                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_TaiPULSEplus;
                            ResultSet.Results.Add(Resultrecord);
                        }
                        break;
                    // Position 11 mirrors position 10 but uses the minus identifiers. Its NaN
                    // check is written as a guarded block instead of a continue, with the same
                    // effect.
                    case 11:
                        {
                            if ((float.IsNaN(data[i]) == false))
                            {
                                Resultrecord = new Result();
                                result00 = Format(Ranges.RCDtaGeneralShort_x05_x1_Ranges, data[i]);
                                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                                if (sinus == true)
                                    Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_TaiSINmin;
                                else
                                    Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCD_TaiPULSEminus;
                                ResultSet.Results.Add(Resultrecord);
                            }
                        }
                        break;
                }
            }

            return ResultSet;
        }
        /// <summary>
        /// Builds the loop impedance group, using ZLL identifiers when Typ is LL and ZLN
        /// identifiers otherwise. Both branches produce seven records in the same order: heading,
        /// impedance, short-circuit current, R, XL, measured voltage and nominal voltage.
        /// </summary>
        private ResultSet Generate_ZLL_LL(ZLN_LL data, ResultSet resultset)
        {
            Result Resultrecord = new Result();
            if (data.Typ == TypPomiaru.LL)
            {
                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLL;
                Resultrecord.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLL_ZLL;
                // Z is formatted without a NaN check, so a NaN impedance comes back from Format as
                // "error unknown" rather than ---.
                var result00 = Format(Ranges.ZsReRanges, data.Z);
                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLL_IK;
                // A NaN current is shown as ---, but the record is still added so the group keeps
                // its seven entries.
                if (!float.IsNaN(data.IK))
                {
                    result00 = Format(Ranges.IkRanges, data.IK);
                    // Format returns UFL when IK lies below the first IK range, and that case is
                    // also shown as --- instead of the raw text.
                    if (result00.Value != "UFL")
                        Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                    else
                        Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLL_R;
                if (!float.IsNaN(data.R))
                {
                    result00 = Format(Ranges.RsXsRanges, data.R);
                    Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }


                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLL_XL;
                // XL can be negative. The ranges are applied to the absolute value and a minus
                // sign is put back in front, so -0.25 is formatted from 0.25 and shown with a
                // leading -.
                if (!float.IsNaN(data.Xl))
                {
                    if (data.Xl < 0)
                    {
                        result00 = Format(Ranges.RsXsRanges, -data.Xl);
                        Resultrecord.Value = $"{"-" + result00.Value + " " + result00.Unit}";
                        resultset.Results.Add(Resultrecord);
                    }
                    else
                    {
                        result00 = Format(Ranges.RsXsRanges, data.Xl);
                        Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                        resultset.Results.Add(Resultrecord);
                    }
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }


                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLL_ULL;
                // U, like Z, has no NaN check and relies on Format's error result.
                result00 = Format(Ranges.VoltageRanges, data.U);
                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLL_UN;
                // The nominal voltage is the raw UN value with a V suffix, shown only when
                // Loop_Circuit is false; otherwise it is ---.
                if (data.Loop_Circuit == false)
                {
                    Resultrecord.Value = $"{data.UN + " V"}";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }
            }
            else
            {
                // This branch repeats the LL branch record for record, using ZLN identifiers.
                // Keeping both branches alike keeps ZLL and ZLN output consistent.
                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLN;
                Resultrecord.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLN_ZLN;
                var result00 = Format(Ranges.ZsReRanges, data.Z);
                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLN_IK;
                if (!float.IsNaN(data.IK))
                {
                    result00 = Format(Ranges.IkRanges, data.IK);
                    if (result00.Value != "UFL")
                        Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                    else
                        Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLN_R;
                if (!float.IsNaN(data.R))
                {
                    result00 = Format(Ranges.RsXsRanges, data.R);
                    Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLN_XL;
                if (!float.IsNaN(data.Xl))
                {
                    if (data.Xl < 0)
                    {
                        result00 = Format(Ranges.RsXsRanges, -data.Xl);
                        Resultrecord.Value = $"{"-" + result00.Value + " " + result00.Unit}";
                        resultset.Results.Add(Resultrecord);
                    }
                    else
                    {
                        result00 = Format(Ranges.RsXsRanges, data.Xl);
                        Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                        resultset.Results.Add(Resultrecord);
                    }
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLN_ULN;
                result00 = Format(Ranges.VoltageRanges, data.U);
                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLN_UN;
                if (data.Loop_Circuit == false)
                {
                    Resultrecord.Value = $"{data.UN + " V"}";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }
            }


            return resultset;
        }

        /// <summary>
        /// Builds the PE loop group. Typ ZLPE gives seven records with ZLPE identifiers, and any
        /// other Typ gives the same seven with ZLPERCD identifiers plus an eighth record for noise.
        /// The formatting and --- rules match Generate_ZLL_LL.
        /// </summary>
        private ResultSet Generate_ZLPE_RCD(ZLPE data, ResultSet resultset)
        {
            Result Resultrecord = new Result();
            if (data.Typ == TypPomiaru_RCD.ZLPE)
            {
                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPE;
                Resultrecord.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPE_ZLPE;
                // As in the other loop groups, Z and U are passed to Format unchecked, while IK, R
                // and XL get a NaN test first.
                var result00 = Format(Ranges.ZsReRanges, data.Z);
                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPE_IK;
                if (!float.IsNaN(data.IK))
                {
                    result00 = Format(Ranges.IkRanges, data.IK);
                    if (result00.Value != "UFL")
                        Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                    else
                        Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPE_R;
                if (!float.IsNaN(data.R))
                {
                    result00 = Format(Ranges.RsXsRanges, data.R);
                    Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPE_XL;
                if (!float.IsNaN(data.Xl))
                {
                    if (data.Xl < 0)
                    {
                        result00 = Format(Ranges.RsXsRanges, -data.Xl);
                        Resultrecord.Value = $"{"-" + result00.Value + " " + result00.Unit}";
                        resultset.Results.Add(Resultrecord);
                    }
                    else
                    {
                        result00 = Format(Ranges.RsXsRanges, data.Xl);
                        Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                        resultset.Results.Add(Resultrecord);
                    }
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPE_ULPE;
                result00 = Format(Ranges.VoltageRanges, data.U);
                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPE_UN;
                if (data.Loop_Circuit == false)
                {
                    Resultrecord.Value = $"{data.UN + " V"}";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

            }
            else
            {
                // The ZLPERCD branch differs from the ZLPE branch only in its identifiers and in
                // the noise record added at the end.
                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD;
                Resultrecord.Value = MemoryStructure.ResultIdentificator.function.ToString();
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_ZLPE;
                var result00 = Format(Ranges.ZsReRanges, data.Z);
                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_IK;
                if (!float.IsNaN(data.IK))
                {
                    result00 = Format(Ranges.IkRanges, data.IK);
                    if (result00.Value != "UFL")
                        Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                    else
                        Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_R;
                if (!float.IsNaN(data.R))
                {
                    result00 = Format(Ranges.RsXsRanges, data.R);
                    Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_XL;
                if (!float.IsNaN(data.Xl))
                {
                    if (data.Xl < 0)
                    {
                        result00 = Format(Ranges.RsXsRanges, -data.Xl);
                        Resultrecord.Value = $"{"-" + result00.Value + " " + result00.Unit}";
                        resultset.Results.Add(Resultrecord);
                    }
                    else
                    {
                        result00 = Format(Ranges.RsXsRanges, data.Xl);
                        Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                        resultset.Results.Add(Resultrecord);
                    }
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_ULPE;
                result00 = Format(Ranges.VoltageRanges, data.U);
                Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
                resultset.Results.Add(Resultrecord);

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_UN;
                if (data.Loop_Circuit == false)
                {
                    Resultrecord.Value = $"{data.UN + " V"}";
                    resultset.Results.Add(Resultrecord);
                }
                else
                {
                    Resultrecord.Value = $"---";
                    resultset.Results.Add(Resultrecord);
                }

                Resultrecord = new Result();
                Resultrecord.Identificator = MemoryStructure.ResultIdentificator.ZLPERCD_NOISE;
                // Only Noise.DETECTED gives YES; every other noise value gives NO.
                switch (data.noise)
                {
                    case Noise.DETECTED:
                        Resultrecord.Value = $"YES";
                        break;
                    default:
                        Resultrecord.Value = $"NO";
                        break;
                }
                resultset.Results.Add(Resultrecord);
            }


            return resultset;
        }
        /// <summary>
        /// Appends the continuity group: a heading, then R, Rf and Rr formatted through
        /// RcontRanges, then the noise flag. None of the three resistances is tested for NaN. NaN
        /// is not below zero, so it goes straight to Format and shows as "error unknown".
        /// </summary>
        private ResultSet Generate_RCONT(RCONT data, ResultSet resultset)
        {
            Result Resultrecord = new Result();
            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCONT;
            Resultrecord.Value = MemoryStructure.ResultIdentificator.function.ToString();
            resultset.Results.Add(Resultrecord);

            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCONT_R;
            NumericResultFormat result00;
            // Negative readings are formatted by magnitude, and a minus sign is put back in front
            // unless the text is exactly 0.00. A small negative value that rounds to zero is
            // therefore shown without a sign.
            if (data.R < 0)
            {
                result00 = Format(Ranges.RcontRanges, -data.R);
                if (result00.Value != "OFL" && result00.Value != "0.00")
                    result00.Value = "-" + result00.Value;
            }
            else
            {
                result00 = Format(Ranges.RcontRanges, data.R);
                if (result00.Value == "OFL")
                    result00.Value = "> 400Ω";
            }
            Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
            resultset.Results.Add(Resultrecord);

            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCONT_RF;
            // Rf follows the same sign handling as R.
            if (data.Rf < 0)
            {
                result00 = Format(Ranges.RcontRanges, -data.Rf);
                if (result00.Value != "OFL" && result00.Value != "0.00")
                    result00.Value = "-" + result00.Value;
            }
            else
            {
                result00 = Format(Ranges.RcontRanges, data.Rf);
                if (result00.Value == "OFL")
                    result00.Value = $"> 400Ω";
            }
            Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
            resultset.Results.Add(Resultrecord);

            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCONT_RR;
            // Rr follows the same sign handling as R and Rf.
            if (data.Rr < 0)
            {
                result00 = Format(Ranges.RcontRanges, -data.Rr);
                if (result00.Value != "OFL" && result00.Value != "0.00")
                    result00.Value = "-" + result00.Value;
            }
            else
            {
                result00 = Format(Ranges.RcontRanges, data.Rr);
                if (result00.Value == "OFL")
                    result00.Value = "> 400Ω";
            }
            Resultrecord.Value = $"{result00.Value + " " + result00.Unit}";
            resultset.Results.Add(Resultrecord);


            // The noise flag maps the same way as in the ZLPERCD group: DETECTED gives YES and
            // anything else gives NO.
            Resultrecord = new Result();
            Resultrecord.Identificator = MemoryStructure.ResultIdentificator.RCONT_NOISE;
            switch (data.noise)
            {
                case Noise.DETECTED:
                    Resultrecord.Value = $"YES";
                    break;
                default:
                    Resultrecord.Value = $"NO";
                    break;
            }
            resultset.Results.Add(Resultrecord);

            return resultset;
        }

        /// <summary>
        /// Renders a value using the first range whose [MinValue, MaxValue) interval contains it,
        /// dividing by that range's Multiplicity and showing Resolution decimals. For example, 1530
        /// with Multiplicity 1000 and Resolution 2 gives 1.53, shown as "1.53". ranges must hold at
        /// least one entry, because ranges[0] is read before the loop.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // Return error for invalid values
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                // Error results carry the unit text unknown and a multiplier of 0, so callers
                // print "error unknown".
                return new NumericResultFormat("error", "unknown", 0);
            }

            // Select proper formatting
            var i = 0;

            // The underflow test below compares against the first entry's minimum only, so each
            // table is treated as starting with its lowest range.
            var minRange = ranges[0].MinValue;
            // The loop stops at the first match. If nothing matches, i ends equal to
            // ranges.Length, and that is how the fallback below is detected.
            for (i = 0; i < ranges.Length; i++)
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                    break;

            // A new en-US culture is set to a dot decimal separator and no group separator. N
            // formatting then gives 1234.50 rather than 1,234.50, whatever the machine's culture.
            CultureInfo ci = new CultureInfo("en-US");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";

            // Value reach max range
            if (i == ranges.Length)
            {
                // Values below the first minimum get UFL with an empty unit and a multiplier of 1.
                // The loop-impedance callers test for this exact text.
                if (value < minRange)
                {
                    return new NumericResultFormat("UFL", "", 1);
                }

                // Every other unmatched value is reported against the last range, including one
                // that falls in a gap between ranges.
                var range = ranges[ranges.Length - 1];
                // Half a unit of the last shown decimal is subtracted from the scaled maximum. For
                // example, MaxValue 2000, Multiplicity 1000 and Resolution 2 give 2000 / 1000 -
                // 0.5 / 100 = 1.995, which is then formatted with two decimals after the > sign.
                var adjust = 0.5f / (float)Math.Pow(10, range.Resolution);
                var res =
                    new NumericResultFormat(">" + ((range.MaxValue / range.Multiplicity) - adjust).ToString("N" + range.Resolution.ToString(), ci),
                        range.Unit, 1);

                return res;
            }

            // Adjust value to its unit
            value /= ranges[i].Multiplicity;

            // Return result in a proper format and unit
            return new NumericResultFormat(value.ToString("N" + ranges[i].Resolution.ToString(), ci), ranges[i].Unit, ranges[i].Multiplicity);
        }
    }
}
