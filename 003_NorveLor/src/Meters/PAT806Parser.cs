/*
 * Decodes records from a PAT-806 tester into labelled, display-ready result lists, and converts
 * the tester's clock and configuration bytes in both directions. parse_data cuts a fixed 138-byte
 * record into eighteen frames. The status frame then decides which measurement frames are decoded,
 * and one Result is emitted per quantity, with "---" where a measurement is absent; each result's
 * display name is looked up at the end. Numeric quantities go through the static Format, which
 * picks the range row that holds the value and renders it with that row's resolution and unit. The
 * decoded frames live in instance fields, so concurrent calls on one instance would overwrite each
 * other's state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using NorveLor.Meters.PAT.PAT806;
using NorveLor.Structures.Base;
using NorveLor.Meters;
using ResultIdentificator = NorveLor.Structures.Base.MemoryStructure.ResultIdentificator;

namespace NorveLor.Meters
{
    class PAT806Parser
    {
        /// <summary>
        /// Byte length of each frame in a result record, indexed by frame number. Thirteen 8-byte
        /// measurement frames (0–12) are followed by a 14-byte frame (13, power), an 8-byte frame
        /// (14, barcode), a 6-byte frame (15, date), a 4-byte frame (16, status) and a 2-byte frame
        /// (17, pass flags). The lengths total 138, the minimum record size parse_data accepts.
        /// </summary>
        private int[] RozmiarWyniki = new int[] { 8, 8, 8, 8, 8, 8, 8, 8, 8, 8, 8, 8, 8, 14, 8, 6, 4, 2 };
        /// <summary>
        /// Start of each frame in the record, kept in step with RozmiarWyniki: every entry is the
        /// previous offset plus the previous length. For example, frame 13 starts at 13 × 8 = 104
        /// and, being 14 bytes long, pushes frame 14 to 118. Changing one length means recomputing
        /// every later offset here.
        /// </summary>
        private int[] offset = new int[] { 0, 8, 16, 24, 32, 40, 48, 56, 64, 72, 80, 88, 96, 104, 118, 126, 132, 136 };

        /// <summary>
        /// Frame objects from the most recent parse_data call. A field is replaced only when its
        /// status flag is set, so a field can still hold a frame from an earlier record. Every read
        /// below is guarded by the same flag in the same call, which is what keeps such stale
        /// frames from leaking into the output.
        /// </summary>
        private STATUS status;
        private Pass pass;
        private Date date;
        private RLN rln;
        private RPE rpe;
        private ISUB isub;
        private IPE ipe;
        private IDELTA idelta;
        private IT it;
        private IL il;
        private IP ip;
        private UR ur;
        private UP up;
        private POWER power;
        private RISO riso;
        private RISO3x riso3x;

        /// <summary>
        /// Recognises the tester's identification reply and returns its name and software version,
        /// or null when the reply is too short or from another model.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Fourteen characters are the minimum for the version slice at positions 10–13 below;
            // a shorter buffer would make Substring throw.
            if (data.Length < 14) return null; // 10 name + 4 version

            MeterBasicInformation version = new MeterBasicInformation();

            // The whole buffer is decoded as ASCII, one character per byte, so character positions
            // below equal byte positions in the reply.
            string verfirst = System.Text.Encoding.ASCII.GetString(data);

            Program_Log.LogError("Search: " + verfirst.ToString() + ": PAT-806");

            // The eight-character prefix includes the trailing space. This rejects longer model
            // names that merely begin with the same seven characters.
            if (verfirst.Substring(0, 8) != "PAT-806 ") return null;

            // Only the first seven characters are kept as the name, which drops the separating
            // space. Characters 8 and 9 are skipped, and the version is the four characters
            // starting at index 10.
            version.MeterName = verfirst.Substring(0, 7);
            version.SoftwareVersion = verfirst.Substring(10, 4);

            return version;
        }


        /// <summary>
        /// Turns one raw result record into a ResultSet. When the status frame reports NODATA, the
        /// set comes back empty. Otherwise it holds 51 entries in the order written below, whatever
        /// flags are set: thirteen pass flags, test metadata, then one value or value/limit pair
        /// per measurement, power, the IEC check and the barcode. The record must be at least 138
        /// bytes long.
        /// </summary>
        public ResultSet parse_data(byte[] data)
        {
            ResultSet resultSet = new ResultSet();

            // Split raw bytes by frames
            List<byte[]> dataFrames = new List<byte[]>();
            // Copies each frame into its own array so every decoder receives a zero-based buffer
            // of its exact length. A record shorter than 138 bytes makes Array.Copy throw on the
            // first frame that runs past the end.
            for (int i = 0; i < RozmiarWyniki.Length; i++)
            {
                int FrameSize = RozmiarWyniki[i];
                int Offset = offset[i];
                byte[] dataFrame = new byte[FrameSize];
                System.Array.Copy(data, Offset, dataFrame, 0, FrameSize);
                dataFrames.Add(dataFrame);
            }


            // The status frame is decoded first because its type and Res_* flags decide which
            // other frames hold valid data and which results get real values.
            status = new STATUS(dataFrames[16]);

            // For NODATA only the status is decoded. The later block is skipped under the same
            // test, so pass and date are never read unless they were set in this call.
            if (status.type != PAT.PAT806.Type.NODATA)
            {

                pass = new Pass(dataFrames[17]);
                date = new Date(dataFrames[15]);


                if (status.Res_RLN)
                {
                    rln = new RLN(dataFrames[0]);
                }

                if (status.Res_RPE)
                {
                    rpe = new RPE(dataFrames[1]);
                }

                if (status.Res_RISO)
                {
                    riso = new RISO(dataFrames[2]);
                }

                if (status.Res_RISO3x)
                {
                    // The three-phase insulation result spans frames 2 to 4. It shares frame 2
                    // with the single RISO result, so the status flags must tell the decoders
                    // which layout the record uses.
                    riso3x = new RISO3x(dataFrames[2], dataFrames[3], dataFrames[4]);
                }

                if (status.Res_ISUB)
                {
                    isub = new ISUB(dataFrames[5]);
                }

                if (status.Res_IPE)
                {
                    ipe = new IPE(dataFrames[6]);
                }

                if (status.Res_IDELTA)
                {
                    idelta = new IDELTA(dataFrames[7]);
                }

                if (status.Res_IT)
                {
                    it = new IT(dataFrames[8]);
                }

                if (status.Res_IL)
                {
                    il = new IL(dataFrames[9]);
                }

                if (status.Res_IP)
                {
                    ip = new IP(dataFrames[10]);
                }

                if (status.Res_UR)
                {
                    ur = new UR(dataFrames[11]);
                }

                if (status.Res_UP)
                {
                    up = new UP(dataFrames[12]);
                }

                if (status.Res_POWER)
                {
                    power = new POWER(dataFrames[13]);
                }


            }

            // Set up helper result variables
            Result PomImp = new Result();
            // Second scratch Result, used where a measurement produces a value entry and a limit
            // entry that are added to the set as a pair.
            Result PomImpLimit = new Result();

            // Begin by setting up verdict results
            if (status.type != PAT.PAT806.Type.NODATA)
            {

                // Each pass-flag entry is added whether or not its measurement ran. When the flag
                // is clear, Value is simply not assigned, rather than set to "---".
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_RLN;
                if (status.Res_RLN)
                    PomImp.Value = pass.Pass_RLN.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_RPE;
                if (status.Res_RPE)
                    PomImp.Value = pass.Pass_RPE.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_RISO;
                if (status.Res_RISO)
                    PomImp.Value = pass.Pass_RISO.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_RISO3x;
                if (status.Res_RISO3x)
                    PomImp.Value = pass.Pass_RISO3x.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_ISUB;
                if (status.Res_ISUB)
                    PomImp.Value = pass.Pass_ISUB.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_IPE;
                if (status.Res_IPE)
                    PomImp.Value = pass.Pass_IPE.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_IDELTA;
                if (status.Res_IDELTA)
                    PomImp.Value = pass.Pass_IDELTA.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_IT;
                if (status.Res_IT)
                    PomImp.Value = pass.Pass_IT.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_IL;
                if (status.Res_IL)
                    PomImp.Value = pass.Pass_IL.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_IP;
                if (status.Res_IP)
                    PomImp.Value = pass.Pass_IP.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_UR;
                if (status.Res_UR)
                    PomImp.Value = pass.Pass_UR.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_UP;
                if (status.Res_UP)
                    PomImp.Value = pass.Pass_UP.ToString();
                resultSet.Results.Add(PomImp);

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Pass_POWER;
                if (status.Res_POWER)
                    PomImp.Value = pass.Pass_POWER.ToString();
                resultSet.Results.Add(PomImp);


                // Prepare the RPE test current and method result
                PomImp = new Result();
                // Combines the RPE nominal test current and method code into one space-separated
                // string. The method code also selects the range table for the RPE value and limit
                // below.
                PomImp.Identificator = ResultIdentificator.RPE_TESTMETOD;
                if (status.Res_RPE)
                    PomImp.Value = rpe.inom.ToString() + " " + rpe.metoda.ToString();
                resultSet.Results.Add(PomImp);



                // Prepare the PAT806 function result
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.PAT806;
                // The value here is the name of the ResultIdentificator member called function,
                // not something read from the record.
                PomImp.Value = ResultIdentificator.function.ToString();
                resultSet.Results.Add(PomImp);

                // Prepare the Date Time result
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.DATETIME;
                // Uses the default ToString of resultDate, so the text follows the current
                // culture's date format. The fixed Format helper is not used here.
                PomImp.Value = date.resultDate.ToString();
                resultSet.Results.Add(PomImp);

                // Prepare the test type result
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Meas_Type;
                // Any status type other than the three named ones, such as an unknown code, is
                // shown as "---". NODATA cannot reach this point.
                if (status.type == PAT.PAT806.Type.AUTO)
                    PomImp.Value = "AUTO";
                else if (status.type == PAT.PAT806.Type.SINGLE)
                    PomImp.Value = "SINGLE";
                else if (status.type == PAT.PAT806.Type.IEC)
                    PomImp.Value = "IEC";
                else
                    PomImp.Value = "---";
                resultSet.Results.Add(PomImp);

                // Prepare the verdict result
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.Verdict;
                // Only an exact PASS verdict prints PASS; every other verdict value prints FAIL.
                if (status.verdict == Verdict.PASS)
                {
                    PomImp.Value = "PASS";
                }
                else
                {
                    PomImp.Value = "FAIL";
                }
                resultSet.Results.Add(PomImp);

                // Prepare the RLN result

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.RLN;
                // RLN has no numeric reading in this output, only its pass flag turned into PASS
                // or FAIL. Its detailed IEC outcome is reported separately near the end.
                if (status.Res_RLN)
                    if (pass.Pass_RLN)
                        PomImp.Value = "PASS";
                    else
                        PomImp.Value = "FAIL";
                else
                    PomImp.Value = "---";
                resultSet.Results.Add(PomImp);

                // Prepare the RPE result
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.RPE;
                if (status.Res_RPE)
                {
                    if (!float.IsNaN(rpe.rpe))
                    {
                        // Method code 0 selects the 200 mA range table; any other code selects the
                        // general RPE table. The limit below uses the same choice, so both are
                        // rendered in one unit.
                        NumericResultFormat DispValue = Format(rpe.metoda == 0 ? Ranges.PAT806R200mARanges : Ranges.PAT806RPERanges, rpe.rpe);
                        if (float.IsNaN(rpe.rpe)) { DispValue.Value = "---"; DispValue.Unit = ""; }
                        PomImp.Value = DispValue.Value + " " + DispValue.Unit;
                    }
                    else
                        PomImp.Value = "---";
                }
                else
                    PomImp.Value = "---";

                resultSet.Results.Add(PomImp);

                // Prepare the RPE limit
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.RPE_LIMIT;
                if (status.Res_RPE)
                {
                    // Unlike the value, the limit is not checked for NaN here. A NaN or infinite
                    // limit reaches Format, which returns the text "error unknown".
                    NumericResultFormat DispValue = Format(rpe.metoda == 0 ? Ranges.PAT806R200mARanges : Ranges.PAT806RPERanges, rpe.limit);
                    PomImp.Value = DispValue.Value + " " + DispValue.Unit;
                }
                else
                    PomImp.Value = "---";

                resultSet.Results.Add(PomImp);

                // Prepare the RISO result
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.RISO_RISO;
                if (status.Res_RISO)
                    if (!float.IsNaN(riso.riso))
                        if (riso.unom == 100)
                        {
                            NumericResultFormat DispValue = Format(Ranges.PAT806RISO100VRanges, riso.riso);
                            PomImp.Value = DispValue.Value + " " + DispValue.Unit;
                        }
                        else if (riso.unom == 250)
                        {
                            NumericResultFormat DispValue = Format(Ranges.PAT806RISO250VRanges, riso.riso);
                            PomImp.Value = DispValue.Value + " " + DispValue.Unit;
                        }
                        else if (riso.unom == 500)
                        {
                            NumericResultFormat DispValue = Format(Ranges.PAT806RISO500VRanges, riso.riso);
                            PomImp.Value = DispValue.Value + " " + DispValue.Unit;
                        }
                        else
                            PomImp.Value = "---";

                    else
                        PomImp.Value = "---";
                else
                    PomImp.Value = "---";

                resultSet.Results.Add(PomImp);



                // Prepare the RISO limit
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.RISO_LIMIT;
                // The limit is matched to the same voltage table as the value, so value and limit
                // share a unit. This block does not check the reading for NaN.
                if (status.Res_RISO)
                    if (riso.unom == 100)
                    {
                        NumericResultFormat DispValue = Format(Ranges.PAT806RISO100VRanges, riso.limit);
                        PomImp.Value = DispValue.Value + " " + DispValue.Unit;
                    }
                    else if (riso.unom == 250)
                    {
                        NumericResultFormat DispValue = Format(Ranges.PAT806RISO250VRanges, riso.limit);
                        PomImp.Value = DispValue.Value + " " + DispValue.Unit;
                    }
                    else if (riso.unom == 500)
                    {
                        NumericResultFormat DispValue = Format(Ranges.PAT806RISO500VRanges, riso.limit);
                        PomImp.Value = DispValue.Value + " " + DispValue.Unit;
                    }
                    else
                        PomImp.Value = "---";
                else
                    PomImp.Value = "---";

                resultSet.Results.Add(PomImp);

                // Prepare the UNOM result
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.UNOM;
                // When both insulation flags are set, the single-test voltage wins. Otherwise the
                // three-phase record's LN-PE voltage stands for the nominal voltage.
                if (status.Res_RISO)
                {
                    NumericResultFormat DispValue = Format(Ranges.PAT806UNOMRanges, riso.unom);
                    PomImp.Value = DispValue.Value + " " + DispValue.Unit;
                }
                else if (status.Res_RISO3x)
                {
                    NumericResultFormat DispValue = Format(Ranges.PAT806UNOMRanges, riso3x.unom_LnPE);
                    PomImp.Value = DispValue.Value + " " + DispValue.Unit;
                }
                else
                    PomImp.Value = "---";

                resultSet.Results.Add(PomImp);

                // Prepare the RISO LN-PE result
                PomImp = new Result();
                PomImpLimit = new Result();
                // The value and its limit are built together, and both become "---" when the flag
                // is clear, the reading is NaN or the voltage has no table. The pair is therefore
                // always added with matching availability.
                PomImp.Identificator = ResultIdentificator.RISO_LNPE;
                PomImpLimit.Identificator = ResultIdentificator.RISO_LNPE_LIMIT;
                if (status.Res_RISO3x)
                    if (!float.IsNaN(riso3x.riso_LnPE))
                        if (riso3x.unom_LnPE == 100)
                        {
                            NumericResultFormat DispValue1 = Format(Ranges.PAT806RISO100VRanges, riso3x.riso_LnPE);
                            PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                            NumericResultFormat DispValue2 = Format(Ranges.PAT806RISO100VRanges, riso3x.limit_LnPE);
                            PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                        }
                        else if (riso3x.unom_LnPE == 250)
                        {
                            NumericResultFormat DispValue1 = Format(Ranges.PAT806RISO250VRanges, riso3x.riso_LnPE);
                            PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                            NumericResultFormat DispValue2 = Format(Ranges.PAT806RISO250VRanges, riso3x.limit_LnPE);
                            PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                        }
                        else if (riso3x.unom_LnPE == 500)
                        {
                            NumericResultFormat DispValue1 = Format(Ranges.PAT806RISO500VRanges, riso3x.riso_LnPE);
                            PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                            NumericResultFormat DispValue2 = Format(Ranges.PAT806RISO500VRanges, riso3x.limit_LnPE);
                            PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                        }
                        else
                        {
                            PomImp.Value = "---";
                            PomImpLimit.Value = "---";
                        }

                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                else
                {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }

                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);

                // Prepare the RISO LN-S result
                PomImp = new Result();
                PomImpLimit = new Result();
                PomImp.Identificator = ResultIdentificator.RISO_LNS;
                PomImpLimit.Identificator = ResultIdentificator.RISO_LNS_LIMIT;
                // Same scheme as LN-PE, but keyed on the LN-S test's own voltage, so the
                // three-phase results may each use a different range table.
                if (status.Res_RISO3x)
                    if (!float.IsNaN(riso3x.riso_LnS))
                        if (riso3x.unom_LnS == 100)
                        {
                            NumericResultFormat DispValue1 = Format(Ranges.PAT806RISO100VRanges, riso3x.riso_LnS);
                            PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                            NumericResultFormat DispValue2 = Format(Ranges.PAT806RISO100VRanges, riso3x.limit_LnS);
                            PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                        }
                        else if (riso3x.unom_LnS == 250)
                        {
                            NumericResultFormat DispValue1 = Format(Ranges.PAT806RISO250VRanges, riso3x.riso_LnS);
                            PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                            NumericResultFormat DispValue2 = Format(Ranges.PAT806RISO250VRanges, riso3x.limit_LnS);
                            PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                        }
                        else if (riso3x.unom_LnS == 500)
                        {
                            NumericResultFormat DispValue1 = Format(Ranges.PAT806RISO500VRanges, riso3x.riso_LnS);
                            PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                            NumericResultFormat DispValue2 = Format(Ranges.PAT806RISO500VRanges, riso3x.limit_LnS);
                            PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                        }
                        else
                        {
                            PomImp.Value = "---";
                            PomImpLimit.Value = "---";
                        }


                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                else
                {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }

                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);

                // Prepare the RISO PE-S result
                PomImp = new Result();
                PomImpLimit = new Result();
                PomImp.Identificator = ResultIdentificator.RISO_PES;
                PomImpLimit.Identificator = ResultIdentificator.RISO_PES_LIMIT;
                // Same scheme again for PE-S, with its own voltage and limit fields.
                if (status.Res_RISO3x)
                    if (!float.IsNaN(riso3x.riso_PES))
                    {
                        if (riso3x.unom_PES == 100)
                        {
                            NumericResultFormat DispValue1 = Format(Ranges.PAT806RISO100VRanges, riso3x.riso_PES);
                            PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                            NumericResultFormat DispValue2 = Format(Ranges.PAT806RISO100VRanges, riso3x.limit_PES);
                            PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                        }
                        else if (riso3x.unom_PES == 250)
                        {
                            NumericResultFormat DispValue1 = Format(Ranges.PAT806RISO250VRanges, riso3x.riso_PES);
                            PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                            NumericResultFormat DispValue2 = Format(Ranges.PAT806RISO250VRanges, riso3x.limit_PES);
                            PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                        }
                        else if (riso3x.unom_PES == 500)
                        {
                            NumericResultFormat DispValue1 = Format(Ranges.PAT806RISO500VRanges, riso3x.riso_PES);
                            PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                            NumericResultFormat DispValue2 = Format(Ranges.PAT806RISO500VRanges, riso3x.limit_PES);
                            PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                        }
                        else
                        {
                            PomImp.Value = "---";
                            PomImpLimit.Value = "---";
                        }

                    }

                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                else
                {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }

                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);

                // Prepare the ISUB result
                PomImp = new Result();
                PomImpLimit = new Result();
                PomImp.Identificator = ResultIdentificator.ISUB;
                PomImpLimit.Identificator = ResultIdentificator.ISUB_LIMIT;
                if (status.Res_ISUB)
                {
                    if (!float.IsNaN(isub.isub))
                    {
                        // ISUB, IPE and IDELTA share one current range table, so their values and
                        // limits come out in the same units.
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806ISUBIPEIDELTARanges, isub.isub);
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                        NumericResultFormat DispValue2 = Format(Ranges.PAT806ISUBIPEIDELTARanges, isub.limit);
                        PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                }
                else
                {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }
                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);

                // Prepare the IPE result
                PomImp = new Result();
                PomImpLimit = new Result();
                PomImp.Identificator = ResultIdentificator.IPE;
                PomImpLimit.Identificator = ResultIdentificator.IPE_LIMIT;
                if (status.Res_IPE)
                {
                    if (!float.IsNaN(ipe.ipe))
                    {
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806ISUBIPEIDELTARanges, ipe.ipe);
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                        NumericResultFormat DispValue2 = Format(Ranges.PAT806ISUBIPEIDELTARanges, ipe.limit);
                        PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                }
                else
                {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }

                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);

                // Prepare the IDELTA result
                PomImp = new Result();
                PomImpLimit = new Result();
                PomImp.Identificator = ResultIdentificator.IDELTA;
                PomImpLimit.Identificator = ResultIdentificator.IDELTA_LIMIT;
                if (status.Res_IDELTA)
                {
                    if (!float.IsNaN(idelta.idelta))
                    {
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806ISUBIPEIDELTARanges, idelta.idelta);
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                        NumericResultFormat DispValue2 = Format(Ranges.PAT806ISUBIPEIDELTARanges, idelta.limit);
                        PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                }
                else
                {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }

                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);


                // Prepare the IT result
                PomImp = new Result();
                PomImpLimit = new Result();
                PomImp.Identificator = ResultIdentificator.IT;
                PomImpLimit.Identificator = ResultIdentificator.IT_LIMIT;
                if (status.Res_IT)
                {
                    if (!float.IsNaN(it.it))
                    {
                        // Unlike the insulation results, the current, voltage and power results
                        // below have one range table each, so no voltage switch is needed.
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806ITRanges, it.it);
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                        NumericResultFormat DispValue2 = Format(Ranges.PAT806ITRanges, it.limit);
                        PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                }
                else
                {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }

                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);

                // Prepare the IL result
                PomImp = new Result();
                PomImpLimit = new Result();
                PomImp.Identificator = ResultIdentificator.IL;
                PomImpLimit.Identificator = ResultIdentificator.IL_LIMIT;
                if (status.Res_IL)
                {
                    if (!float.IsNaN(il.il))
                    {
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806ILRanges, il.il);
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                        NumericResultFormat DispValue2 = Format(Ranges.PAT806ILRanges, il.limit);
                        PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                }
                else
                {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }

                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);

                // Prepare the IP result
                PomImp = new Result();
                PomImpLimit = new Result();
                PomImp.Identificator = ResultIdentificator.IP;
                PomImpLimit.Identificator = ResultIdentificator.IP_LIMIT;
                if (status.Res_IP)
                {
                    if (!float.IsNaN(ip.ip))
                    {
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806IPRanges, ip.ip);
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                        NumericResultFormat DispValue2 = Format(Ranges.PAT806IPRanges, ip.limit);
                        PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                }
                else
                {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }

                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);

                // Prepare the UR result
                PomImp = new Result();
                PomImpLimit = new Result();
                PomImp.Identificator = ResultIdentificator.UR;
                PomImpLimit.Identificator = ResultIdentificator.UR_LIMIT;
                if (status.Res_UR)
                {
                    if (!float.IsNaN(ur.ur))
                    {
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806URRanges, ur.ur);
                        // A reading below the first range's minimum comes back from Format as
                        // "UFL" with an empty unit. It is replaced by a lower-bound text with a
                        // volt unit, so the entry stays readable.
                        if (DispValue1.Value == "UFL")
                        {
                            DispValue1.Value = "<5.0";
                            DispValue1.Unit = "V";
                        }
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                        NumericResultFormat DispValue2 = Format(Ranges.PAT806URRanges, ur.limit);
                        PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                }
                else {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }

                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);

                // Prepare the UP result
                PomImp = new Result();
                PomImpLimit = new Result();
                PomImp.Identificator = ResultIdentificator.UP;
                PomImpLimit.Identificator = ResultIdentificator.UP_LIMIT;
                if (status.Res_UP)
                {
                    if (!float.IsNaN(up.up))
                    {
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806UPRanges, up.up);
                        if (DispValue1.Value == "UFL")
                        {
                            // The UP substitute text has a space after the "<" sign, unlike the UR
                            // text above.
                            DispValue1.Value = "< 5.0";
                            DispValue1.Unit = "V";
                        }
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                        NumericResultFormat DispValue2 = Format(Ranges.PAT806UPRanges, up.limit);
                        PomImpLimit.Value = DispValue2.Value + " " + DispValue2.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                        PomImpLimit.Value = "---";
                    }
                }
                else
                {
                    PomImp.Value = "---";
                    PomImpLimit.Value = "---";
                }
                resultSet.Results.Add(PomImp);
                resultSet.Results.Add(PomImpLimit);

                // Pregotovlenie rezul'tatov W, U, I
                if (status.Res_POWER)
                {
                    // Three entries, S, U and I, are added whether or not power was measured. This
                    // keeps the entry count fixed at 51.
                    PomImp = new Result();
                    PomImp.Identificator = ResultIdentificator.S;
                    if (!float.IsNaN(power.S))
                    {
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806POWERSRanges, power.S);
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                    }

                    resultSet.Results.Add(PomImp);
                    PomImp = new Result();
                    PomImp.Identificator = ResultIdentificator.U;
                    if (!float.IsNaN(power.S))
                    {
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806POWERURanges, power.U);
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                    }
                    resultSet.Results.Add(PomImp);
                    PomImp = new Result();
                    PomImp.Identificator = ResultIdentificator.I;
                    if (!float.IsNaN(power.S))
                    {
                        NumericResultFormat DispValue1 = Format(Ranges.PAT806POWERIRanges, power.I);
                        PomImp.Value = DispValue1.Value + " " + DispValue1.Unit;
                    }
                    else
                    {
                        PomImp.Value = "---";
                    }
                    resultSet.Results.Add(PomImp);
                }
                else
                {
                    PomImp = new Result();
                    PomImp.Identificator = ResultIdentificator.S;
                    PomImp.Value = "---";
                    resultSet.Results.Add(PomImp);
                    PomImp = new Result();
                    PomImp.Identificator = ResultIdentificator.U;
                    PomImp.Value = "---";
                    resultSet.Results.Add(PomImp);
                    PomImp = new Result();
                    PomImp.Identificator = ResultIdentificator.I;
                    PomImp.Value = "---";
                    resultSet.Results.Add(PomImp);
                }

                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.IEC_TEST_LN;
                if (status.Res_RLN)
                {
                    // An OK outcome prints the OK name; each listed failure prints its enum member
                    // name. Any other value that is not OK prints "---".
                    if (rln.IEC != BadIEC.OK)
                    {
                        switch (rln.IEC)
                        {
                            case BadIEC.N_OPEN:
                                PomImp.Value = BadIEC.N_OPEN.ToString();
                                break;
                            case BadIEC.L_OPEN:
                                PomImp.Value = BadIEC.L_OPEN.ToString();
                                break;
                            case BadIEC.L_N_SWAP:
                                PomImp.Value = BadIEC.L_N_SWAP.ToString();
                                break;
                            case BadIEC.L_N_SHORT:
                                PomImp.Value = BadIEC.L_N_SHORT.ToString();
                                break;
                            default:
                                PomImp.Value = "---";
                                break;
                        }
                    }
                    else
                    {
                        PomImp.Value = BadIEC.OK.ToString();
                    }
                }
                else
                {
                    PomImp.Value = "---";
                }
                resultSet.Results.Add(PomImp);


                // Prepare the barcode result
                PomImp = new Result();
                PomImp.Identificator = ResultIdentificator.BARCODE;
                // The barcode is read straight from frame 14, which is not otherwise decoded. It
                // is used only when the status marks a barcode as present.
                if (status.barcode == Barcode.BarCode)
                {
                    string Barcode2Str = "";
                    // Each byte other than 255 becomes the character 48 code points above it, so
                    // bytes 0 to 9 map to the digits '0' to '9'. Bytes equal to 255 are dropped,
                    // so a barcode shorter than eight bytes carries no trailing filler.
                    foreach (byte ch in dataFrames[14])
                    {
                        if (ch != 255)
                            Barcode2Str = Barcode2Str + ((char)(ch + 48)).ToString();
                    }
                    PomImp.Value = Barcode2Str;
                }
                else
                {
                    PomImp.Value = "---";

                }
                resultSet.Results.Add(PomImp);

            }

            // Display names come from the header table, keyed by each identifier's enum member
            // name. This runs after all entries exist, and on an empty NODATA set it does nothing.
            MetersXmlHandler ms = new MetersXmlHandler("header");

            for (int i = 0; i < resultSet.Results.Count; i++)
            {
                resultSet.Results[i].Name = ms.GetHeaderName(resultSet.Results[i].Identificator.ToString());
            }


            return resultSet;
        }

        /// <summary>
        /// Builds the six-byte clock frame from the text in the first result, in the layout
        /// parse_Configuration_Time reads back. The seconds byte is written as 0.
        /// </summary>
        public List<byte> parse_Time_tobyte(ResultSet result)
        {
            List<byte> dateToBinary = new List<byte>();

            string[] splittedDate = result.Results[0].Value.Split(new Char[] { '-', ' ', ':', '.' });

            // The text is parsed with the current culture. If it is not a valid date and time, the
            // current local time is sent instead of failing.
            if (!DateTime.TryParse(result.Results[0].Value, out DateTime dataAndTime))
            {
                dataAndTime = DateTime.Now;
            }

            // The year is stored as its offset from 1980 in one unchecked byte, so only years 1980
            // to 2235 round-trip. Any other year wraps modulo 256.
            dateToBinary.Add((byte)(dataAndTime.Year - 1980));
            dateToBinary.Add((byte)(dataAndTime.Month));
            dateToBinary.Add((byte)(dataAndTime.Day));
            dateToBinary.Add((byte)(dataAndTime.Hour));
            dateToBinary.Add((byte)(dataAndTime.Minute));
            dateToBinary.Add((byte)(0));

            return dateToBinary;
        }

        /// <summary>
        /// Reads the six-byte clock frame: year offset from 1980, month, day, hour, minute, second.
        /// It returns one DATETIME result holding the culture-formatted text. Bytes that form no
        /// valid date, such as a month of 0, make the DateTime constructor throw.
        /// </summary>
        public ResultSet parse_Configuration_Time(byte[] data)
        {
            ResultSet resultSet = new ResultSet();
            Result meas = new Result();
            DateTime dateAndTime = new DateTime(
                1980 + data[0],
                data[1],
                data[2],
                data[3],
                data[4],
                data[5]
                );
            meas.Identificator = ResultIdentificator.DATETIME;
            meas.Value = dateAndTime.ToString();
            resultSet.Results.Add(meas);

            return resultSet;
        }
        /// <summary>
        /// Packs four positional settings into one configuration byte: printer flag, barcode flag,
        /// nominal voltage and IEC test current. The input is the list order produced by
        /// parse_Configuratrion_Meter.
        /// </summary>
        public List<byte> parse_Congig_tobyte(ResultSet result)
        {
            List<byte> configurationTmp = new List<byte>();
            // Each section is one bit, each placed just above the previous one. That gives PRINTER
            // bit 0 (1), BARCODE bit 1 (2), UN_1 bit 2 (4), UN_0 bit 3 (8), I_1 bit 4 (16), I_0
            // bit 5 and I_TEST bit 6. The read side must define the same chain in the same order.
            var PRINTER = BitVector32.CreateSection(1);
            var BARCODE = BitVector32.CreateSection(1, PRINTER);
            var UN_1 = BitVector32.CreateSection(1, BARCODE);
            var UN_0 = BitVector32.CreateSection(1, UN_1);
            var I_1 = BitVector32.CreateSection(1, UN_0);
            var I_0 = BitVector32.CreateSection(1, I_1);
            var I_TEST = BitVector32.CreateSection(1, I_0);

            BitVector32 configurationFrame = new BitVector32(0);
            // Only the exact lowercase text "true" sets a flag; anything else, including "True",
            // clears it.
            if (result.Results[0].Value == "true")
            {
                configurationFrame[PRINTER] = 1;
            }
            else
            {
                configurationFrame[PRINTER] = 0;
            }
            if (result.Results[1].Value == "true")
            {
                configurationFrame[BARCODE] = 1;
            }
            else
            {
                configurationFrame[BARCODE] = 0;
            }

            // The voltage is coded as 220 → 00, 230 → UN_1 only, 240 → UN_0 only. An unlisted
            // value matches no case and leaves both bits clear, which reads back as 220.
            switch (result.Results[2].Value)
            {
                case "220":
                    configurationFrame[UN_1] = 0;
                    configurationFrame[UN_0] = 0;
                    break;
                case "230":
                    configurationFrame[UN_1] = 1;
                    configurationFrame[UN_0] = 0;
                    break;
                case "240":
                    configurationFrame[UN_1] = 0;
                    configurationFrame[UN_0] = 1;
                    break;
            }
            // Both decimal separators are accepted for 0.2, which clears I_1. Any other text, not
            // only 10, sets it. For example, printer true, barcode false, 230 and 10 give 1 + 4 +
            // 16 = 21.
            switch (result.Results[3].Value)
            {
                case "0.2":
                case "0,2":
                    configurationFrame[I_1] = 0;
                    break;
                default:
                    configurationFrame[I_1] = 1;
                    break;
            }
            // Only the low byte of the 32-bit vector is sent. I_0 and I_TEST are never set here,
            // so bits 5 to 7 are always 0.
            configurationTmp.Add((byte)configurationFrame.Data);
            return configurationTmp;
        }
        /// <summary>
        /// Unpacks the configuration byte into four results. Their positions match the inputs that
        /// parse_Congig_tobyte reads: bit 0 first, bit 1 second, then the voltage and the test
        /// current.
        /// </summary>
        public ResultSet parse_Configuratrion_Meter(byte[] data)
        {
            ResultSet resultSet = new ResultSet();
            Result meas = new Result();
            // These section definitions must match parse_Congig_tobyte bit for bit, or a
            // round-trip would move the flags.
            var PRINTER = BitVector32.CreateSection(1);
            var BARCODE = BitVector32.CreateSection(1, PRINTER);
            var UN_1 = BitVector32.CreateSection(1, BARCODE);
            var UN_0 = BitVector32.CreateSection(1, UN_1);
            var I_1 = BitVector32.CreateSection(1, UN_0);
            var I_0 = BitVector32.CreateSection(1, I_1);
            var I_TEST = BitVector32.CreateSection(1, I_0);

            BitVector32 configurationFrame = new BitVector32(data[0]);
            meas.Identificator = ResultIdentificator.BARCODE;
            meas.Value =  (configurationFrame[PRINTER] == 0) ? "false" : "true";
            resultSet.Results.Add(meas);
            meas = new Result();
            meas.Identificator = ResultIdentificator.PRINTER;
            meas.Value = (configurationFrame[BARCODE] == 0) ? "false" : "true";
            resultSet.Results.Add(meas);
            meas = new Result();
            meas.Identificator = ResultIdentificator.UN_TYPE;
            // The two voltage bits form a string with UN_0 first and UN_1 second. With only UN_1
            // set it becomes "01" → 230; with only UN_0 set, "10" → 240. If both bits are set the
            // result is "11", which matches no case, so the result is added with no value.
            string Val = configurationFrame[UN_0] == 0 ? "0" : "1";
            Val = configurationFrame[UN_1] == 0 ? Val + "0" : Val + "1";
            switch (Val) 
            {
                case "00":
                    meas.Value = "220";
                    break;
                case "01":
                    meas.Value = "230";
                    break;
                case "10":
                    meas.Value = "240";
                    break;
            }
            resultSet.Results.Add(meas);
            meas = new Result();
            meas.Identificator = ResultIdentificator.I_IECTEST;
            // A clear I_1 bit means 0.2; a set bit is always shown as 10, mirroring how the
            // encoder treats every value other than 0.2.
            meas.Value = configurationFrame[I_1] == 0 ? "0.2" : "10";
            resultSet.Results.Add(meas);


            return resultSet;
        }


        /// <summary>
        /// Numeric result formatting according to specified mapping
        /// <param name="ranges">
        /// Array of ranges specified along with resolution and unit for particular range
        /// <param name="value">
        /// Value to be Formated
        /// </summary>
        /// <returns>
        /// Object used in order to present formatted value as string
        /// </returns>
        /// </param>
        /// </param>
        public static NumericResultFormat Format(NorveLor.Meters.PAT.PAT806.NumericResultRangeFormat[] ranges, float value)
        {
            // Equal to Number.POSITIVE_INFINITY, Number.NEGATIVE_INFINITY
            if (float.IsInfinity(value) || float.IsNaN(value))
                return new NumericResultFormat("error", "unknown", 0);

            // Index of the first range row whose half-open interval [MinValue, MaxValue) contains
            // the value. It ends equal to ranges.Length when no row matches.
            int selectedIndex;
            float BottomValue;
            // The first row's minimum is the underflow threshold. The rows must be ordered upward
            // for this and for the overflow text, which uses the last row.
            BottomValue = ranges[0].MinValue;
            for (selectedIndex = 0; selectedIndex < ranges.Length; selectedIndex++)
                if (ranges[selectedIndex].MinValue <= value && value < ranges[selectedIndex].MaxValue) break;

            // A copy of the en-US number format with no group separator. This gives a dot decimal
            // and no thousands separator whatever the machine culture, so 12345.6 formatted with
            // N1 prints as 12345.6.
            var invariant = new CultureInfo("en-US");
            invariant.NumberFormat.NumberDecimalSeparator = ".";
            invariant.NumberFormat.NumberGroupSeparator = "";

            // No row matched. A value below the first minimum gives "UFL" with an empty unit.
            // Anything else, including a value falling between rows, gives the last row's limit
            // with a ">" prefix.
            if (selectedIndex == ranges.Length) // overflow
                if (value < BottomValue)
                {
                    return new NumericResultFormat("UFL", "", 1);
                }
                else
                {
                    NumericResultRangeFormat selectedRange = ranges[ranges.Length - 1];
                    // Half a display step of the last row is subtracted from its top before
                    // rounding. For MaxValue 2000, Multiplicity 1000 and Resolution 2, delta is
                    // 0.005, and the limit is 1.995 before rounding to two places.
                    float delta = 0.5f / (float)Math.Pow(10, selectedRange.Resolution);
                    return new NumericResultFormat(">" + (selectedRange.MaxValue / selectedRange.Multiplicity - delta).ToString("N" + selectedRange.Resolution.ToString(), invariant), selectedRange.Unit, 1);
                }

            // The value is scaled into the row's display unit and printed with the row's number of
            // decimals. For a row with Multiplicity 1000 and Resolution 2, 1234.5 becomes 1.2345
            // and prints as 1.23. The multiplicity is returned too.
            value /= ranges[selectedIndex].Multiplicity;
            return new NumericResultFormat(value.ToString("N" + ranges[selectedIndex].Resolution.ToString(), invariant), ranges[selectedIndex].Unit, ranges[selectedIndex].Multiplicity);
        }

    }
}
