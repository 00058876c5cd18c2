/*
 * Converts raw frames from a PAT-805 family meter into ResultSet lists of string results, and
 * converts configuration and clock settings in both directions. parse_data cuts a fixed 88-byte
 * frame into chunks using the parallel size and offset tables. It decodes the status chunk first,
 * because its type and flags decide which other chunks are decoded and read. It then emits a fixed
 * sequence of results, with "---" for absent data, formats numbers through Format and a range
 * table, and finally looks up display names. The time and configuration pairs pack and unpack a
 * six-byte date and a one-byte bit field, and each pair uses matching layouts.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using NorveLor;
using NorveLor.Meters.PAT.PAT805;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using Type = NorveLor.Meters.PAT.PAT805.Type;

namespace NorveLor.Meters
{
    /// <summary>
    /// Each parse_data call overwrites the decoded fields below. A measurement field from an
    /// earlier frame may remain, but it is only read under the same status flag that assigned it in
    /// the current call.
    /// </summary>
    class PAT805Parser
    {
        /// <summary>
        /// Byte lengths of each chunk, index-aligned with offset: 0–7 are measurements, 8 barcode,
        /// 9 date, 10 status, 11 pass. The last chunk starts at 86 and is 2 bytes long, so
        /// parse_data needs at least 88 bytes.
        /// </summary>
        private int[] RozmiarWyniki = new int[] //rozmiar tablicy z wynikami
        {
            8, //Wynik RLN
            8, //Wynik RPE
            8, //Wynik RISO
            8, //Wynik ISUB
            8, //Wynik IPE
            8, //Wynik IDELTA
            8, //Wynik IT
            14, //Wynik POWER
            8, //Barecode
            6, //Date
            2, //Status
            2 //PASS
        };

        /// <summary>
        /// The chunks are contiguous. Seven 8-byte blocks occupy 0–55, POWER takes 56–69, the
        /// barcode 70–77, the date 78–83, status 84–85 and pass 86–87; for example, 8+56+14 = 78.
        /// </summary>
        private int[] offset = new int[] //przesunięcie w tablicy z danymi
        {
            0, //Wynik RLN
            8, //Wynik RPE
            16, //Wynik RISO
            24, //Wynik ISUB
            32, //Wynik IPE
            40, //Wynik IDELTA
            48, //Wynik IT
            56, //Wynik POWER
            0+56+14, //Barecode
            8 +56+14,//Date
            14+56+14, //Status
            16+56+14 //PASS
        };

        /// <summary>
        /// Decoded from chunk 10 on every parse_data call; its type and Res_ flags gate the rest of
        /// the parse.
        /// </summary>
        private Status status; //status, zmienna "globalna" dla wszystkich wyników
        private PASS pass; //pass, zmienna "globalna" dla wszystkich wyników

        /// <summary>
        /// Decoded whenever the status type is not NOTHING; supplies the DATETIME result.
        /// </summary>
        private DATE date;

        /// <summary>
        /// These measurement decoders are assigned only when the matching status flag is set in the
        /// current frame.
        /// </summary>
        private RLN rln;
        private RPE rpe;
        private RISO riso;
        private ISUB isub;
        private IPE ipe;
        private IDELTA idelta;
        private IT it;
        private POWER power;

        /// <summary>
        /// Returns null when the frame is shorter than 14 bytes or lacks the expected prefix.
        /// Otherwise it returns a name made of the first seven characters and a version made of
        /// characters 10–13. ASCII decoding maps one byte to one character, so the byte count
        /// equals the string length.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Fourteen bytes are exactly enough for Substring(10, 4), which reads characters 10 to
            // 13.
            if (data.Length < 14)
                return null;
            MeterBasicInformation result = new MeterBasicInformation();
            string ver = Encoding.ASCII.GetString(data);
            // Every probed frame is written through the error log before the prefix check, whether
            // it matches or not.
            Program_Log.LogError("Search: " + ver.ToString() + ": PAT-805");
            // The eighth character must be a space, so any name that continues past the first
            // seven characters without a space returns null.
            if (ver.Substring(0, 8) != "PAT-805 ")
                return null;

            result.MeterName = ver.Substring(0, 7);
            result.SoftwareVersion = ver.Substring(10, 4);
            return result;
        }

        /// <summary>
        /// The model parameter only selects the identifier of the program-name entry. If the status
        /// type is NOTHING, the returned set is empty.
        /// </summary>
        public ResultSet parse_data(byte[] data, Meter.MeterModel model)
        {
            ResultSet result = new ResultSet(); //wyjście
            List<byte[]> tmp = new List<byte[]>(); //pomocnicza tablica z wynikami
            // Copies each chunk into its own array. Because Array.Copy throws when offset plus
            // length exceeds the source, a frame under 88 bytes fails here.
            for (int j = 0; j < RozmiarWyniki.Length; j++) //dzielę wyniki na osobne byty
            {
                int length = RozmiarWyniki[j]; //długość
                int offsetr = offset[j]; //przesunięcie
                byte[] tmp2 = new byte[length];
                Array.Copy(data, offsetr, tmp2, 0, length);
                tmp.Add(tmp2);
            }
            // Status must be decoded before anything else, since both blocks below test its type
            // and per-test flags.
            status = new Status(tmp[10]); //status

            if (status.type != Type.NOTHING) //sprawdza czy nie ma niedopuszczających odpowiedzi
            {
                // Pass and date are decoded for every non-NOTHING frame; the measurement chunks
                // are decoded only when their flags are set.
                pass = new PASS(tmp[11]); //pass
                date = new DATE(tmp[9]); //data
                if (status.Res_RLN) { rln = new RLN(tmp[0]); } //je¿eli Rln to parsuje
                if (status.Res_RPE) { rpe = new RPE(tmp[1]); }//je¿eli RPE to parsuje
                if (status.Res_RISO) { riso = new RISO(tmp[2]); }//je¿eli RISO to parsuje
                if (status.Res_ISUB) { isub = new ISUB(tmp[3]); }//je¿eli ISUB to parsuje
                if (status.Res_IPE) { ipe = new IPE(tmp[4]); }//je¿eli IPE to parsuje
                if (status.Res_IDELTA) { idelta = new IDELTA(tmp[5]); }//je¿eli IDELTA to parsuje
                if (status.Res_IT) { it = new IT(tmp[6]); }//je¿eli IT to parsuje
                if (status.Res_POWER) { power = new POWER(tmp[7]); }//je¿eli POWER to parsuje
            }

            Result rs = new Result();

            // Every entry in this block is added whatever the flags are. Absent data gets "---"
            // instead of being skipped, so any non-NOTHING frame yields the same 31 entries in the
            // same order.
            if (status.type != Type.NOTHING) //sprawdza czy nie ma niedopuszczających odpowiedzi
            {
                rs = new Result();
                // In these eight pass entries, Value is assigned only when the test flag is set. A
                // cleared flag leaves Value as the Result default, unlike the later entries, which
                // get "---".
                rs.Identificator = ResultIdentificator.Pass_RLN;
                if (status.Res_RLN)
                {
                    rs.Value = pass.PASS_RLN.ToString(); //Rln
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.Pass_RPE;
                if (status.Res_RPE)
                {
                    rs.Value = pass.PASS_RPE.ToString(); //RPE

                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.Pass_RISO;
                if (status.Res_RISO)
                {
                    rs.Value = pass.PASS_RISO.ToString(); //RISO

                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.Pass_ISUB;
                if (status.Res_ISUB)
                {
                    rs.Value = pass.PASS_ISUB.ToString(); //ISUB
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.Pass_IPE;
                if (status.Res_IPE)
                {
                    rs.Value = pass.PASS_IPE.ToString(); //IPE
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.Pass_IDELTA;
                if (status.Res_IDELTA)
                {
                    rs.Value = pass.PASS_IDELTA.ToString(); //IDELTA
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.Pass_IT;
                if (status.Res_IT)
                {
                    rs.Value = pass.PASS_IT.ToString(); //IT
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.Pass_POWER;
                if (status.Res_POWER)
                {
                    rs.Value = pass.PASS_POWER.ToString(); //Power
                }
                result.Results.Add(rs);

                rs = new Result();
                // Joins the nominal value and the method with a space. rpe is read only under
                // Res_RPE, which is also the condition under which it was assigned in this call.
                rs.Identificator = ResultIdentificator.RPE_TESTMETOD;
                if (status.Res_RPE)
                {
                    rs.Value = rpe.inom.ToString() + " " + rpe.metoda.ToString(); //Metoda RPE
                }
                result.Results.Add(rs);

                rs = new Result();
                // A model outside these three cases leaves Identificator at its Result default.
                // Value is the same text for every model.
                switch (model)
                {
                    case Meter.MeterModel.PAT800:
                        rs.Identificator = ResultIdentificator.PAT800;
                        break;
                    case Meter.MeterModel.PAT805:
                        rs.Identificator = ResultIdentificator.PAT805;
                        break;
                    case Meter.MeterModel.PAT805IT:
                        rs.Identificator = ResultIdentificator.PAT805IT;
                        break;
                }
                rs.Value = ResultIdentificator.function.ToString(); //nazwa programu

                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.DATETIME;
                rs.Value = date.resultDate.ToString(); //data i godzina testu
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.Meas_Type;
                // Maps the measurement type to text; any other type gives "---". NOTHING cannot
                // reach this point because of the outer check.
                if (status.type == Type.AUTO)
                {
                    rs.Value = "AUTO";
                }
                else if (status.type == Type.SINGLE)
                {
                    rs.Value = "SINGLE";

                }
                else if (status.type == Type.IEC)
                {
                    rs.Value = "IEC";
                }
                else
                {
                    rs.Value = "---";//whatever
                }
                result.Results.Add(rs); //dodaje status jako wynik

                rs = new Result();
                rs.Identificator = ResultIdentificator.Verdict;
                // Any verdict other than PASS is reported as FAIL.
                if (status.verdict == Verdict.PASS)
                {
                    rs.Value = "PASS";
                }
                else
                {
                    rs.Value = "FAIL";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.RLN;
                if (status.Res_RLN)
                {
                    // The RLN entry carries only the pass/fail outcome, taken from the pass chunk,
                    // and no numeric value.
                    if (pass.PASS_RLN)
                    {
                        rs.Value = "PASS";
                    }
                    else
                    {
                        rs.Value = "FAIL";
                    }
                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.RPE;
                if (status.Res_RPE)
                {
                    // A NaN reading shows "---" without calling Format.
                    if (!float.IsNaN(rpe.rpe))
                    {
                        // A ranges_rpe of 0 selects the 200 mA table, and any other value selects
                        // the RPE table. An "error" result from Format, which happens only for
                        // infinity here, is replaced by "---" with an empty unit.
                        NumericResultFormat RPEForm = Format(rpe.ranges_rpe == 0 ? Ranges.PAT80XR200mARanges : Ranges.PAT80XRPERanges, rpe.rpe); //formatowanie odpowiedzi do stringa i jednotki
                        if (float.IsNaN(rpe.rpe) || RPEForm.Value == "error")
                        {
                            RPEForm.Value = "---";
                            RPEForm.Unit = "";
                        }
                        rs.Value = RPEForm.Value + " " + RPEForm.Unit; //RPE
                    }
                    else { rs.Value = "---"; }
                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.RPE_LIMIT;
                if (status.Res_RPE)
                {
                    // The limit uses the same table choice as the reading. Its Format output is
                    // passed through unchanged, so an infinite limit shows as "error unknown", and
                    // an underflow shows as "UFL" followed by a space.
                    NumericResultFormat RPEForm = Format(rpe.ranges_rpe == 0 ? Ranges.PAT80XR200mARanges : Ranges.PAT80XRPERanges, rpe.Limit); //formatowanie odpowiedzi do stringa i jednotki
                    rs.Value = RPEForm.Value + " " + RPEForm.Unit;//RPE Limit
                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.RISO_RISO;
                if (status.Res_RISO)
                {
                    if (!float.IsNaN(riso.riso))
                    {
                        // The table is chosen by an exact match of the test voltage against 100,
                        // 250 or 500. Any other voltage shows "---" for both the reading and,
                        // below, the limit.
                        if (riso.unom == 100.0f)
                        {
                            NumericResultFormat RISOForm = Format(Ranges.PAT80XRISO100VRanges, riso.riso);
                            if (RISOForm.Value == "error")
                            {
                                rs.Value = "---";
                            }
                            else
                            {
                                rs.Value = RISOForm.Value + " " + RISOForm.Unit; //RISO
                            }
                        }
                        else if (riso.unom == 250.0f)
                        {
                            NumericResultFormat RISOForm = Format(Ranges.PAT80XRISO250VRanges, riso.riso);
                            if (RISOForm.Value == "error")
                            {
                                rs.Value = "---";
                            }
                            else
                            {
                                rs.Value = RISOForm.Value + " " + RISOForm.Unit; //RISO								
                            }
                        }
                        else if (riso.unom == 500.0f)
                        {
                            NumericResultFormat RISOForm = Format(Ranges.PAT80XRISO500VRanges, riso.riso);
                            if (RISOForm.Value == "error")
                            {
                                rs.Value = "---";
                            }
                            else
                            {
                                rs.Value = RISOForm.Value + " " + RISOForm.Unit; //RISO	
                            }
                        }
                        else
                        {
                            rs.Value = "---";
                        }
                    }
                    else { rs.Value = "---"; }
                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.RISO_LIMIT;

                if (status.Res_RISO)
                {
                    // Uses the same voltage-to-table mapping as the reading above, so a reading
                    // and its limit are always scaled to the same units.
                    if (riso.unom == 100.0f)
                    {
                        NumericResultFormat RISOForm = Format(Ranges.PAT80XRISO100VRanges, riso.limit);
                        rs.Value = RISOForm.Value + " " + RISOForm.Unit; //RISO Limit

                    }
                    else if (riso.unom == 250.0f)
                    {
                        NumericResultFormat RISOForm = Format(Ranges.PAT80XRISO250VRanges, riso.limit);
                        rs.Value = RISOForm.Value + " " + RISOForm.Unit; //RISO Limit

                    }
                    else if (riso.unom == 500.0f)
                    {
                        NumericResultFormat RISOForm = Format(Ranges.PAT80XRISO500VRanges, riso.limit);
                        rs.Value = RISOForm.Value + " " + RISOForm.Unit; //RISO Limit

                    }
                    else
                    {
                        rs.Value = "---";
                    }
                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.ISUB;
                if (status.Res_ISUB)
                {
                    // ISUB, IPE and IDELTA all share one range table. An "error" from Format
                    // becomes "---", but their limits below are passed through unchanged.
                    NumericResultFormat ISUBForm = Format(Ranges.PAT80XISUBIPEIDELTARanges, isub.isub);
                    if (ISUBForm.Value == "error")
                    {
                        rs.Value = "---";
                    }
                    else
                    {
                        rs.Value = ISUBForm.Value + " " + ISUBForm.Unit; //ISUB
                    }
                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.ISUB_LIMIT;
                if (status.Res_ISUB)
                {
                    NumericResultFormat ISUBForm = Format(Ranges.PAT80XISUBIPEIDELTARanges, isub.limit);
                    rs.Value = ISUBForm.Value + " " + ISUBForm.Unit; //ISUB Limit

                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.IPE;
                if (status.Res_IPE)
                {
                    NumericResultFormat IPEForm = Format(Ranges.PAT80XISUBIPEIDELTARanges, ipe.ipe);
                    if (IPEForm.Value == "error")
                    {
                        rs.Value = "---";
                    }
                    else
                    {
                        rs.Value = IPEForm.Value + " " + IPEForm.Unit; //IPE
                    }
                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.IPE_LIMIT;
                if (status.Res_IPE)
                {
                    NumericResultFormat IPEForm = Format(Ranges.PAT80XISUBIPEIDELTARanges, ipe.limit);
                    rs.Value = IPEForm.Value + " " + IPEForm.Unit; //IPE Limit

                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.IDELTA;
                if (status.Res_IDELTA)
                {
                    NumericResultFormat IDELTAForm = Format(Ranges.PAT80XISUBIPEIDELTARanges, idelta.idelta);
                    if (IDELTAForm.Value == "error")
                    {
                        rs.Value = "---";
                    }
                    else
                    {
                        rs.Value = IDELTAForm.Value + " " + IDELTAForm.Unit; //IDELTA
                    }
                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.IDELTA_LIMIT;
                if (status.Res_IDELTA)
                {
                    NumericResultFormat IDELTAForm = Format(Ranges.PAT80XISUBIPEIDELTARanges, idelta.limit);
                    rs.Value = IDELTAForm.Value + " " + IDELTAForm.Unit; //IDELTA Limit

                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.IT;
                if (status.Res_IT)
                {
                    // IT uses its own range table; the same "error"-to-"---" replacement applies
                    // here.
                    NumericResultFormat ITForm = Format(Ranges.PAT80XITRanges, it.it);
                    if (ITForm.Value == "error")
                    {
                        rs.Value = "---";
                    }
                    else
                    {
                        rs.Value = ITForm.Value + " " + ITForm.Unit; //IT
                    }
                }
                else { rs.Value = "---"; }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.IT_LIMIT;
                if (status.Res_IT)
                {
                    NumericResultFormat ITForm = Format(Ranges.PAT80XITRanges, it.limit);
                    rs.Value = ITForm.Value + " " + ITForm.Unit; //IT Limit

                }
                else { rs.Value = "---"; }
                result.Results.Add(rs);

                // Each of the three power values has its own range table. When power is absent,
                // three "---" entries keep the entry count and order unchanged.
                if (status.Res_POWER)
                {
                    rs = new Result();
                    rs.Identificator = ResultIdentificator.S;
                    NumericResultFormat SForm = Format(Ranges.PAT80XPOWERSRanges, power.S);
                    if (SForm.Value == "error")
                    {
                        rs.Value = "---";
                    }
                    else
                    {
                        rs.Value = SForm.Value + " " + SForm.Unit; //S
                    }
                    result.Results.Add(rs);

                    rs = new Result();
                    rs.Identificator = ResultIdentificator.U;
                    NumericResultFormat UForm = Format(Ranges.PAT80XPOWERURanges, power.U);
                    if (UForm.Value == "error")
                    {
                        rs.Value = "---";
                    }
                    else
                    {
                        rs.Value = UForm.Value + " " + UForm.Unit; //U
                    }

                    result.Results.Add(rs);

                    rs = new Result();
                    rs.Identificator = ResultIdentificator.I;
                    NumericResultFormat IForm = Format(Ranges.PAT80XPOWERIRanges, power.I);
                    if (IForm.Value == "error")
                    {
                        rs.Value = "---";
                    }
                    else
                    {
                        rs.Value = IForm.Value + " " + IForm.Unit; //I
                    }
                    result.Results.Add(rs);
                }
                else
                {
                    rs = new Result();
                    rs.Identificator = ResultIdentificator.S;
                    rs.Value = "---";
                    result.Results.Add(rs);

                    rs = new Result();
                    rs.Identificator = ResultIdentificator.U;
                    rs.Value = "---";
                    result.Results.Add(rs);

                    rs = new Result();
                    rs.Identificator = ResultIdentificator.I;
                    rs.Value = "---";
                    result.Results.Add(rs);
                }
                rs = new Result();
                rs.Identificator = ResultIdentificator.IEC_TEST_LN;
                if (status.Res_RLN)
                {
                    // The IEC fault code comes from the RLN chunk. NO_FAULT and any code outside
                    // the four named faults show "---", and a named fault shows its enum name.
                    if (rln.IEC != BadIEC.NO_FAULT)
                    {
                        switch (rln.IEC)
                        {
                            case BadIEC.N_OPEN:
                                rs.Value = BadIEC.N_OPEN.ToString(); //BadIEC
                                break;
                            case BadIEC.L_OPEN:
                                rs.Value = BadIEC.L_OPEN.ToString(); //BadIEC
                                break;
                            case BadIEC.L_N_SWAP:
                                rs.Value = BadIEC.L_N_SWAP.ToString(); //BadIEC
                                break;
                            case BadIEC.L_N_SHORT:
                                rs.Value = BadIEC.L_N_SHORT.ToString(); //BadIEC
                                break;
                            default:
                                rs.Value = "---"; //whatever
                                break;
                        }
                    }
                    else
                    {
                        rs.Value = "---";
                    }
                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);

                rs = new Result();
                rs.Identificator = ResultIdentificator.BARCODE;
                // Each non-0xFF byte is shifted by 0x30, so bytes 0–9 become the characters
                // '0'–'9'. A 0xFF byte is skipped as padding; for example, 01 02 03 FF FF FF FF FF
                // gives "123", with at most eight characters.
                if (status.barcode == Barcode.GOOD)
                {
                    string barr = "";
                    foreach (byte bt in tmp[8])
                    {
                        if (bt != 0xFF)
                        {
                            barr += (char)(bt + 0x30);
                        }
                    }
                    rs.Value = barr;
                }
                else
                {
                    rs.Value = "---";
                }
                result.Results.Add(rs);
            }
            // Display names are filled in after every entry is added, by looking up each
            // identifier's text in the "header" handler. For an empty set the loop does nothing.
            MetersXmlHandler xml = new MetersXmlHandler("header");
            for (int j = 0; j < result.Results.Count; j++)
            {
                result.Results[j].Name = xml.GetHeaderName(result.Results[j].Identificator.ToString());
            }

            return result;
        }

        /// <summary>
        /// Reads the first entry as date text using DateTime.TryParse with the current culture, and
        /// falls back to the current time if parsing fails. The output is six bytes: the year as
        /// its offset from 1980, then month, day, hour, minute, and a second that is always written
        /// as 0. An empty result list throws on Results[0].
        /// </summary>
        public List<byte> parse_Time_tobyte(ResultSet result)
        {
            List<byte> data = new List<byte>();
            DateTime dt;

            if (DateTime.TryParse(result.Results[0].Value, out dt) == false)
            {
                dt = DateTime.Now;
            }

            data.Add((byte)(dt.Year - 1980)); //year
            data.Add((byte)(dt.Month)); //month
            data.Add((byte)(dt.Day)); //day
            data.Add((byte)(dt.Hour)); //hour
            data.Add((byte)(dt.Minute)); //minute
            data.Add((byte)(0)); //second
            return data;
        }

        /// <summary>
        /// Inverse of parse_Time_tobyte, reading the same six-byte layout with the year stored as
        /// an offset from 1980. The DateTime constructor throws on out-of-range fields, and fewer
        /// than six bytes throws on indexing. The second is read from data[5], so a device value is
        /// kept.
        /// </summary>
        public ResultSet parse_Configuration_Time(byte[] data)
        {
            ResultSet result = new ResultSet();
            Result rs = new Result();
            DateTime dt =
                new DateTime(1980 + data[0], data[1], data[2], data[3], data[4], data[5]);
            rs.Identificator = ResultIdentificator.DATETIME;
            rs.Value = dt.ToString();
            result.Results.Add(rs);

            return result;
        }

        /// <summary>
        /// Each section is one bit chained after the previous one, giving barcode bit 0, printer
        /// bit 1, voltage bits 2–3 and current bit 4. The expected input order is Results[0]
        /// barcode, [1] printer, [2] voltage text, [3] current text. For example, true, false,
        /// "230" and "10" give 1 + 4 + 16 = 21.
        /// </summary>
        public List<byte> parse_Congig_tobyte(ResultSet result)
        {
            List<byte> data = new List<byte>();
            BitVector32.Section Barcode = BitVector32.CreateSection(1);
            BitVector32.Section Printer = BitVector32.CreateSection(1, Barcode);
            BitVector32.Section Un_zero = BitVector32.CreateSection(1, Printer);
            BitVector32.Section Un_one = BitVector32.CreateSection(1, Un_zero);
            BitVector32.Section I_zero = BitVector32.CreateSection(1, Un_one);
            BitVector32.Section I_un = BitVector32.CreateSection(1, I_zero);
            BitVector32.Section F = BitVector32.CreateSection(1, I_un);
            BitVector32.Section D = BitVector32.CreateSection(1, F);
            BitVector32 bits = new BitVector32(0);
            // Only the exact lowercase text "true" sets a flag; any other text clears it.
            if (result.Results[0].Value == "true") { bits[Barcode] = 1; } else { bits[Barcode] = 0; }
            if (result.Results[1].Value == "true") { bits[Printer] = 1; } else { bits[Printer] = 0; }
            string tmp = result.Results[2].Value;
            // Voltage text other than 220, 230 or 240 leaves both bits at 0, so it encodes the
            // same as 220.
            switch (tmp)
            {
                case ("220"):
                    bits[Un_zero] = 0;
                    bits[Un_one] = 0;
                    break;
                case ("230"):
                    bits[Un_zero] = 1;
                    bits[Un_one] = 0;
                    break;
                case ("240"):
                    bits[Un_zero] = 0;
                    bits[Un_one] = 1;
                    break;
            }
            tmp = result.Results[3].Value;
            // Both decimal separators are accepted so that 0.2 is recognised in either culture
            // format. Any other text sets the bit, which decodes back as "10".
            if (tmp == "0.2" || tmp == "0,2")
            {
                bits[I_zero] = 0;
            }
            else
            {
                bits[I_zero] = 1;
            }

            // Only the low five bits can be set here, so the cast to byte keeps every set bit and
            // the value stays between 0 and 31.
            data.Add((byte)bits.Data);
            return data;
        }

        /// <summary>
        /// Decodes only data[0], using the same section layout as parse_Congig_tobyte. It emits
        /// BARCODE, PRINTER, UN_TYPE and I_IECTEST in that order, which are the indices that
        /// parse_Congig_tobyte reads back. For example, byte 21 gives "true", "false", "230" and
        /// "10".
        /// </summary>
        public ResultSet parse_Configuratrion_Meter(byte[] data)
        {
            ResultSet result = new ResultSet();
            Result rs = new Result();
            BitVector32.Section Barcode = BitVector32.CreateSection(1);
            BitVector32.Section Printer = BitVector32.CreateSection(1, Barcode);
            BitVector32.Section Un_zero = BitVector32.CreateSection(1, Printer);
            BitVector32.Section Un_one = BitVector32.CreateSection(1, Un_zero);
            BitVector32.Section I_zero = BitVector32.CreateSection(1, Un_one);
            BitVector32.Section I_un = BitVector32.CreateSection(1, I_zero);
            BitVector32.Section F = BitVector32.CreateSection(1, I_un);
            BitVector32.Section D = BitVector32.CreateSection(1, F);
            BitVector32 bits = new BitVector32(data[0]);
            rs.Identificator = ResultIdentificator.BARCODE;
            rs.Value = bits[Barcode] == 0 ? "false" : "true";
            result.Results.Add(rs);
            rs = new Result();
            rs.Identificator = ResultIdentificator.PRINTER;
            rs.Value = bits[Printer] == 0 ? "false" : "true";
            result.Results.Add(rs);
            rs = new Result();
            rs.Identificator = ResultIdentificator.UN_TYPE;
            // The key is built with bit 3 first and bit 2 second, so "01" means only bit 2 is set.
            // "11", with both bits set, falls to the default and reads as 220.
            string tmp = bits[Un_one] == 0 ? "0" : "1";
            tmp = bits[Un_zero] == 0 ? tmp + "0" : tmp + "1";
            switch (tmp)
            {
                case "00":
                    rs.Value = "220";
                    break;
                case "01":
                    rs.Value = "230";
                    break;
                case "10":
                    rs.Value = "240";
                    break;
                default:
                    rs.Value = "220";
                    break;
            }
            result.Results.Add(rs);
            rs = new Result();
            rs.Identificator = ResultIdentificator.I_IECTEST;
            rs.Value = bits[I_zero] == 0 ? "0.2" : "10";
            result.Results.Add(rs);
            return result;
        }

        /// <summary>
        /// Picks the first range whose half-open interval [MinValue, MaxValue) holds the value. It
        /// then divides the value by that range's Multiplicity and prints it with Resolution
        /// decimals. For example, 1500 in a range [1000, 10000) with Multiplicity 1000 and
        /// Resolution 2 gives "1.50" with that range's unit. The third field is 0 for error, 1.0
        /// for UFL or overflow, and the Multiplicity otherwise.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // Infinite and NaN values return "error" with unit "unknown", and callers test for
            // that text.
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                string unknown = "unknown";
                return new NumericResultFormat("error", unknown, 0);
            }

            int index;
            // Only the first range's minimum marks underflow. A value at or above it that fits no
            // range, including one falling between ranges, takes the overflow branch.
            float underflow = ranges[0].MinValue;

            for (index = 0; index < ranges.Length; index++)
            {
                if (ranges[index].MinValue <= value && value < ranges[index].MaxValue)
                {
                    break;
                }
            }
            // A culture with "." as the decimal separator and no group separator makes the output
            // independent of the machine's culture; for example, 1234.5 with Resolution 1 prints
            // as "1234.5".
            CultureInfo tmp = new CultureInfo("en-US");
            tmp.NumberFormat.NumberDecimalSeparator = ".";
            tmp.NumberFormat.NumberGroupSeparator = "";

            // The loop ran to the end without a break, so no range matched.
            if (index == ranges.Length) //underflow or overflow
            {
                if (value < underflow)
                {
                    return new NumericResultFormat("UFL", "", 1.0f);
                }
                else
                {

                    NumericResultRangeFormat overflowRange = ranges[ranges.Length - 1];
                    // Subtracts half a unit of the last printed digit from the top of the last
                    // range. For example, Resolution 2 gives 0.005, so a MaxValue of 2000 with
                    // Multiplicity 1000 becomes 1.995 before formatting to two decimals, prefixed
                    // by ">".
                    float roundUp = 0.5f / (float)(Math.Pow(10, overflowRange.Resolution));

                    return new NumericResultFormat(">" + (overflowRange.MaxValue / overflowRange.Multiplicity - roundUp).ToString("N" + overflowRange.Resolution, tmp), overflowRange.Unit, 1.0f);
                }
            }
            else
            {
                // Scales the raw value into the matched range's display unit before formatting.
                value /= ranges[index].Multiplicity;

                return new NumericResultFormat(value.ToString("N" + ranges[index].Resolution, tmp), ranges[index].Unit, ranges[index].Multiplicity);
            }
        }
    }
}
