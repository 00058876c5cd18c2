/*
 * Decodes a meter's identification frame and its fixed-layout measurement record into display
 * text. ParseVersionFrame checks that the first eight characters of a frame match the expected
 * identifier, then takes out the name and version text. ParseData calls Init to lay out six blocks
 * in a 494-byte record, copies each block out, and decodes the blocks into the public measurement
 * fields. The BASIC flags block decides which of the continuity, temperature and insulation blocks
 * are decoded and reported. Those fields then become a flat list of labelled text rows, either
 * built inline or built per wire pair by ParseAutoISO. Every number goes through the static
 * Format, which takes its range table from RisoRanges or from fixed tables.
 */
using NorveLor.Meters.MIC.MIC2510;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace NorveLor.Meters
{
    /// <summary>
    /// Keeps the layout tables filled by Init and the last decoded measurement values in instance
    /// fields, which ParseData writes and then reads back. Each ParseData call overwrites what an
    /// earlier call left in them.
    /// </summary>
    class MIC2501Parser
    {
        protected List<byte> m_ResultsDataList;

        /// <summary>
        /// 494 is the sum of the six block sizes set in Init (2 + 2 + 4 + 2 + 480 + 4), the full
        /// record length ParseData copies from.
        /// </summary>
        protected int CELL_SIZE = 494;
        protected int MAX_BANK = 10;
        protected int MAX_CELL = 99;
        protected int MAX_SLOT = 5;
        protected int SLOTS_COUNT = 6;

        /// <summary>
        /// Block sizes in bytes. They are zero until Init assigns them, and ParseData runs Init at
        /// the start of every call.
        /// </summary>
        protected int BASIC_RESULT_SET_SIZE;
        protected int VOLTAGE_RESULT_SET_SIZE;
        protected int RCONT_RESULT_SET_SIZE;
        protected int TEMP_RESULT_SET_SIZE;
        protected int RISO_RESULT_SET_SIZE;
        protected int UNOISE_RESULT_SET_SIZE;

        /// <summary>
        /// Byte offset of each block inside the record. Each offset is the previous offset plus the
        /// previous size, which gives 0, 2, 4, 8, 10 and 490.
        /// </summary>
        protected int BASIC_RESULT_SET_OFFSET;
        protected int VOLTAGE_RESULT_SET_OFFSET;
        protected int RCONT_RESULT_SET_OFFSET;
        protected int TEMP_RESULT_SET_OFFSET;
        protected int RISO_RESULT_SET_OFFSET;
        protected int UNOISE_RESULT_SET_OFFSET;

        /// <summary>
        /// Size and offset per slot, indexed 0 to 5 in the order the switch in ParseData decodes
        /// them: flags, voltage, continuity, temperature, insulation, noise.
        /// </summary>
        protected int[] m_ResultSetSize;
        protected int[] m_ResultSetOffset;

        /// <summary>
        /// Values from the latest ParseData call. RCONT, TEMP and RISO are only reassigned when the
        /// BASIC flags mark that measurement as taken, so otherwise they keep whatever an earlier
        /// call stored.
        /// </summary>
        public BASICflags BASIC;
        public float VOLTAGE;
        public float RCONT;
        public float TEMP;
        public RISOmain RISO;
        public float UNOISE;


        /// <summary>
        /// Returns null when the frame is shorter than 14 bytes or does not start with the
        /// identifier, so a null result means the frame belongs to some other device. ASCII
        /// decoding gives one character per byte, so character indices below equal byte offsets.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(Byte[] data)
        {
            // With 14 bytes, the identifier fits in bytes 0 to 7 and the version text in bytes 10
            // to 13, so both Substring calls stay in bounds.
            if (data.Length < 14)
            {
                return null;
            }

            MeterBasicInformation mInformation = new MeterBasicInformation();

            // Bytes above 0x7F decode to '?', so non-ASCII bytes among the first eight make the
            // identifier check fail instead of throwing.
            string txtVer = System.Text.Encoding.ASCII.GetString(data);

            // Writes every inspected frame to the log, whether it matches or not.
            Program_Log.LogError("Search: " + txtVer.ToString() + ": MIC-2501");
            if (txtVer.Substring(0, 8) != "MIC-2501")
            {
                return null;
            }

            // The check above has already confirmed these eight characters, so the stored name is
            // always the identifier itself.
            mInformation.MeterName = txtVer.Substring(0, 8);
            // Bytes 8 and 9 are skipped. The version is exactly four characters from offset 10,
            // and any bytes after 13 are ignored.
            mInformation.SoftwareVersion = txtVer.Substring(10, 4);

            return mInformation;
        }

        /// <summary>
        /// Builds a ResultSet of labelled text rows from one record. data needs the whole 494
        /// bytes: with fewer than three the marker check throws IndexOutOfRangeException, and with
        /// fewer than 494 Array.Copy throws ArgumentException.
        /// </summary>
        public ResultSet ParseData(Byte[] data, StructureConfig config)
        {
            // Init must run before the slot loop, because m_ResultSetSize and m_ResultSetOffset
            // stay null and the sizes stay zero until it fills them.
            Init();

            ResultsSetData[] results = new ResultsSetData[SLOTS_COUNT];

            ResultSet ResultSet;
            NumericResultFormat rezultat;
            Result Rezultat;
            MetersXmlHandler headerconfig;

            // With null data every slot stays null and the decode switch changes no field. The
            // rows below are then built from values left by an earlier call.
            if (data != null)
            {
                // A record starting with bytes FF F0 1E gets an empty ResultSet. This check runs
                // before any block is copied and before header names are looked up.
                if ((data[0] == 0xFF) && (data[1] == 0xF0) && (data[2] == 0x1E))
                {
                    ResultSet = new ResultSet();
                    return ResultSet;
                }

                // Each block is copied into its own array so the decoders below read it from index
                // 0. For example, slot 4 copies 480 bytes starting at offset 10.
                for (int i = 0; i < SLOTS_COUNT; i++)
                {
                    int resultdataLength = m_ResultSetSize[i];
                    int Dataoffset = m_ResultSetOffset[i];

                    Byte[] tempData = new Byte[resultdataLength];

                    Array.Copy(data, Dataoffset, tempData, 0, resultdataLength);

                    // Every slot is wrapped with 0 as the second argument. The TimeStamp passed on
                    // to BASICflags and RISOmain comes from this object.
                    results[i] = new ResultsSetData(tempData, 0);
                }
            }

            #region switch part
            // Slot 0 has to be decoded before slots 2 to 4, since those cases read BASIC's flags.
            // The ascending loop guarantees that order.
            for (int i = 0; i < results.Length; i++)
            {
                if ((results[i] != null) && (results[i].Data != null))
                {
                    switch (i)
                    {
                        case 0:
                            BASIC = new BASICflags(results[i].Data, results[i].TimeStamp);
                            break;
                        case 1:
                            // Two bytes are read as a signed 16-bit integer in the machine's byte
                            // order and stored as a float. On a little-endian machine, bytes E8 03
                            // give 1000.
                            VOLTAGE = BitConverter.ToInt16(results[i].Data, 0);
                            break;
                        case 2:
                            if (BASIC != null && BASIC.RcontMeasured == true)
                            {
                                // Continuity is a 4-byte single-precision float, read only when
                                // the flags say it was measured.
                                RCONT = BitConverter.ToSingle(results[i].Data, 0);
                            }
                            break;
                        case 3:
                            if (BASIC != null && BASIC.TemperatureMeasured == true)
                            {
                                // Temperature is stored in tenths: a raw 235 becomes 23.5 and a
                                // raw -50 becomes -5.0.
                                TEMP = BitConverter.ToInt16(results[i].Data, 0);
                                TEMP /= 10.0f;
                            }
                            break;
                        case 4:
                            if (BASIC != null && BASIC.RisoMeasured == true)
                            {
                                // RISOmain gets the wire layout, AutoIso and characteristic point
                                // count from the flags block, so how the 480 insulation bytes are
                                // read depends on slot 0.
                                RISO = new RISOmain(results[i].Data, results[i].TimeStamp, BASIC.AutoIso, BASIC.Wires, BASIC.CharateristicPointsCount);
                            }
                            break;
                        case 5:
                            // Noise voltage is decoded on every parse, whatever the flags say.
                            UNOISE = BitConverter.ToSingle(results[i].Data, 0);
                            break;
                    }
                }
            }
            #endregion

            // Rows are added in a fixed order, continuity first and then insulation. Consumers get
            // them in that order.
            ResultSet = new ResultSet();

            #region RCONT
            if (BASIC != null && BASIC.RcontMeasured == true)
            {
                // Each measurement group opens with a marker row whose value is the text of the
                // enum member function, followed by that group's value rows.
                Rezultat = new Result();
                Rezultat.Identificator = ResultIdentificator.RCONT;
                Rezultat.Value = ResultIdentificator.function.ToString();

                ResultSet.Results.Add(Rezultat);

                // A negative reading is formatted by its magnitude, so the range table is searched
                // with a non-negative value, and then the minus is put back on the text. For
                // example, -1.5 is formatted as 1.5 and gets a leading "-". A text of "0.00" or
                // "OFL" is left without a sign.
                if(RCONT < 0)
                {
                    rezultat = Format(Ranges.MIC2510RcontRanges, -RCONT);
                    if(rezultat.Value != "OFL" && rezultat.Value != "0.00")
                        rezultat.Value = "-" + rezultat.Value;
                }
                else
                {
                    // On the positive side, only the text "OFL" is replaced, by a fixed over-limit
                    // label. Any other text, including Format's own ">" over-range text, passes
                    // through unchanged.
                    rezultat = Format(Ranges.MIC2510RcontRanges, RCONT);
                    if(rezultat.Value == "OFL")
                    {
                        rezultat.Value = "> 400Ω";
                    }
                }


                Rezultat = new Result();
                Rezultat.Identificator = ResultIdentificator.RCONT_R;
                // Value and unit are joined with one space, so an empty unit leaves a trailing
                // space.
                Rezultat.Value = rezultat.Value + " " + rezultat.Unit;

                ResultSet.Results.Add(Rezultat);
            }
            #endregion

            #region RISO
            // Relies on slot 4 having built RISO under the same flag during this or an earlier
            // call.
            if (BASIC != null && BASIC.RisoMeasured == true)
            {
                // The two-wire layout is listed inline from pair 0, using voltage-dependent
                // ranges. Every other layout goes to the switch below, where each pair uses the
                // fixed AutoISO range table.
                if (RISO.Wires == RisoWiresMIC2510.ISO2500_2WIRE)
                {
                    Rezultat = new Result();
                    Rezultat.Identificator = ResultIdentificator.RISO;
                    Rezultat.Value = ResultIdentificator.function.ToString();

                    ResultSet.Results.Add(Rezultat);

                    // The display table depends on the test voltage decoded from slot 1. The same
                    // table is reused below for the measurement points and the characteristic.
                    NumericResultRangeFormat[] Risoranges = this.RisoRanges(VOLTAGE);
                    rezultat = Format(Risoranges, RISO.wiresPair[0].Riso);

                    Rezultat = new Result();
                    Rezultat.Identificator = ResultIdentificator.RISO_RISO;
                    Rezultat.Value = rezultat.Value + " " + rezultat.Unit;

                    ResultSet.Results.Add(Rezultat);


                    Rezultat = new Result();
                    Rezultat.Identificator = ResultIdentificator.RISO_UN;
                    // The test voltage is shown as a whole number by truncating the float, so
                    // 1000.0 gives "1000 V".
                    Rezultat.Value = ((int)VOLTAGE).ToString() + " V";

                    ResultSet.Results.Add(Rezultat);


                    // Uiso and leakage current use fixed tables that do not depend on the test
                    // voltage.
                    rezultat = Format(Ranges.MIC2510UisoVoltageRanges, RISO.wiresPair[0].Uiso);
                    Rezultat = new Result();
                    Rezultat.Identificator = ResultIdentificator.RISO_UISO;
                    Rezultat.Value = rezultat.Value + " " + rezultat.Unit;

                    ResultSet.Results.Add(Rezultat);


                    rezultat = Format(Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].IL);
                    Rezultat = new Result();
                    Rezultat.Identificator = ResultIdentificator.RISO_IL;
                    Rezultat.Value = rezultat.Value + " " + rezultat.Unit;

                    ResultSet.Results.Add(Rezultat);


                    // An AB1 of zero means no coefficient and is shown as "---". A non-zero
                    // coefficient is also replaced by "---" when the t2 resistance formats as
                    // over-range, which Format marks with a leading ">".
                    if (RISO.wiresPair[0].AB1 != 0)
                    {
                        rezultat = Format(Ranges.MIC2510AbsorptionCoefRanges, RISO.wiresPair[0].AB1);
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_AB1;
                        if (Format(Risoranges, RISO.wiresPair[0].MesPoint_t2.Resistance).Value.Contains(">"))
                        {
                            Rezultat.Value = "---";
                        }
                        else
                        {
                            Rezultat.Value = rezultat.Value;
                        }

                        ResultSet.Results.Add(Rezultat);
                    }
                    else
                    {
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_AB1;
                        Rezultat.Value = "---";
                        ResultSet.Results.Add(Rezultat);
                    }

                    // Same rule as AB1, and this one also tests the t2 resistance.
                    if (RISO.wiresPair[0].AB2 != 0)
                    {
                        rezultat = Format(Ranges.MIC2510AbsorptionCoefRanges, RISO.wiresPair[0].AB2);
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_AB2;
                        if (Format(Risoranges, RISO.wiresPair[0].MesPoint_t2.Resistance).Value.Contains(">"))
                        {
                            Rezultat.Value = "---";
                        }
                        else
                        {
                            Rezultat.Value = rezultat.Value;
                        }
                        ResultSet.Results.Add(Rezultat);
                    }
                    else
                    {
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_AB2;
                        Rezultat.Value = "---";
                        ResultSet.Results.Add(Rezultat);
                    }

                    Rezultat = new Result();
                    Rezultat.Identificator = ResultIdentificator.RISO_NOISE;
                    Rezultat.Value = (RISO.wiresPair[0].Noise == true) ? "YES" : "NO";
                    ResultSet.Results.Add(Rezultat);


                    // Times of 3600 s or more are shown as "---" instead of a number. For example,
                    // 3599 prints "3599 s" and 3600 prints "---".
                    if (RISO.wiresPair[0].Time >= 3600)
                    {
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.TIME;
                        Rezultat.Value = "---";
                    }
                    else
                    {
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.TIME;
                        Rezultat.Value = RISO.wiresPair[0].Time.ToString() + " s";
                    }
                    ResultSet.Results.Add(Rezultat);


                    // Each of the three measurement points adds four rows (resistance, current,
                    // noise, time) only when it is not empty, so the row count varies from record
                    // to record.
                    if (!RISO.wiresPair[0].MesPoint_t1.Empty)
                    {
                        rezultat = Format(Risoranges, RISO.wiresPair[0].MesPoint_t1.Resistance);
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_RISO_t1;
                        Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                        ResultSet.Results.Add(Rezultat);


                        rezultat = Format(Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].MesPoint_t1.Current);
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_IL_t1;
                        Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                        ResultSet.Results.Add(Rezultat);


                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_NOISE_t1;
                        Rezultat.Value = (RISO.wiresPair[0].MesPoint_t1.Noise == true) ? "YES" : "NO";
                        ResultSet.Results.Add(Rezultat);

                        // Here the cutoff tests the pair's overall Time while the printed value is
                        // the point's own Time. The t2 and t3 blocks below work the same way.
                        if ((int)RISO.wiresPair[0].Time >= 3600)
                        {
                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.RISO_TIME_t1;
                            Rezultat.Value = "---";
                        }
                        else
                        {
                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.RISO_TIME_t1;
                            Rezultat.Value = RISO.wiresPair[0].MesPoint_t1.Time.ToString() + " s";
                        }
                        ResultSet.Results.Add(Rezultat);
                    }

                    if (!RISO.wiresPair[0].MesPoint_t2.Empty)
                    {
                        rezultat = Format(Risoranges, RISO.wiresPair[0].MesPoint_t2.Resistance);
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_RISO_t2;
                        Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                        ResultSet.Results.Add(Rezultat);


                        rezultat = Format(Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].MesPoint_t2.Current);
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_IL_t2;
                        Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                        ResultSet.Results.Add(Rezultat);


                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_NOISE_t2;
                        Rezultat.Value = (RISO.wiresPair[0].MesPoint_t2.Noise == true) ? "YES" : "NO";
                        ResultSet.Results.Add(Rezultat);

                        if ((int)RISO.wiresPair[0].Time >= 3600)
                        {
                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.RISO_TIME_t2;
                            Rezultat.Value = "---";
                        }
                        else
                        {
                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.RISO_TIME_t2;
                            Rezultat.Value = RISO.wiresPair[0].MesPoint_t2.Time.ToString() + " s";
                        }
                        ResultSet.Results.Add(Rezultat);

                    }

                    if (!RISO.wiresPair[0].MesPoint_t3.Empty)
                    {
                        rezultat = Format(Risoranges, RISO.wiresPair[0].MesPoint_t3.Resistance);
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_RISO_t3;
                        Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                        ResultSet.Results.Add(Rezultat);


                        rezultat = Format(Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].MesPoint_t3.Current);
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_IL_t3;
                        Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                        ResultSet.Results.Add(Rezultat);

                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISO_NOISE_t3;
                        Rezultat.Value = (RISO.wiresPair[0].MesPoint_t3.Noise == true) ? "YES" : "NO";
                        ResultSet.Results.Add(Rezultat);

                        if ((int)RISO.wiresPair[0].Time >= 3600)
                        {
                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.RISO_TIME_t3;
                            Rezultat.Value = "---";
                        }
                        else
                        {
                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.RISO_TIME_t3;
                            Rezultat.Value = RISO.wiresPair[0].MesPoint_t3.Time.ToString() + " s";
                        }
                        ResultSet.Results.Add(Rezultat);
                    }

                    // Characteristic rows use enum arithmetic: point i takes the identifiers 3i
                    // past each t1 member. The enum therefore has to list resistance, current and
                    // time for each point as consecutive triples. For example, point 2 uses
                    // RISOCHAR_RISO_t1 + 6, RISOCHAR_IL_t1 + 6 and RISOCHAR_TIME_t1 + 6.
                    ResultIdentificator res = ResultIdentificator.RISOCHAR_RISO_t1;
                    ResultIdentificator cur = ResultIdentificator.RISOCHAR_IL_t1;
                    ResultIdentificator tim = ResultIdentificator.RISOCHAR_TIME_t1;

                    // The marker row and the point rows are added only when RISOmain built a
                    // characteristic array. The array's length, and so the number of triples,
                    // comes from that type.
                    if (RISO.characteristic != null)
                    {
                        Rezultat = new Result();
                        Rezultat.Identificator = ResultIdentificator.RISOCHAR;
                        Rezultat.Value = ResultIdentificator.function.ToString();

                        ResultSet.Results.Add(Rezultat);
                        for (int i = 0; i < RISO.characteristic.Length; i++)
                        {
                            // Characteristic resistances use the same voltage-dependent table as
                            // the main reading, so the over-range text matches across rows.
                            rezultat = Format(Risoranges, RISO.characteristic[i].Resistance);
                            Rezultat = new Result();
                            Rezultat.Identificator = res + i * 3;
                            Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                            ResultSet.Results.Add(Rezultat);

                            rezultat = Format(Ranges.MIC2510CurrentRanges, RISO.characteristic[i].Current);
                            Rezultat = new Result();
                            Rezultat.Identificator = cur + i * 3;
                            Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                            ResultSet.Results.Add(Rezultat);

                            if ((int)RISO.characteristic[i].Time >= 3600)
                            {
                                rezultat.Value = "----";
                                rezultat.Unit = string.Empty;
                            }
                            Rezultat = new Result();
                            Rezultat.Identificator = tim + i * 3;
                            Rezultat.Value = RISO.characteristic[i].Time.ToString() + " s";
                            ResultSet.Results.Add(Rezultat);
                        }

                    }

                }
                else // After AutoISO parse
                {
                    // Each case adds one AUTOISO marker row and then one ParseAutoISO block per
                    // wire pair. The inner switch maps the pair index to that pair's identifiers,
                    // so an index beyond its cases adds nothing. A Wires value with no case here
                    // adds no insulation rows at all.
                    switch (RISO.Wires)
                    {
                        case RisoWiresMIC2510.ISO2500_3WIRE:

                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.AUTOISO;
                            Rezultat.Value = ResultIdentificator.function.ToString();
                            ResultSet.Results.Add(Rezultat);

                            // The loop bound is the pair count RISOmain produced. This layout
                            // names identifiers for pairs 0 to 2.
                            for (int i = 0; i < RISO.wiresPair.Length; i++)
                            {
                                //RLN-RISO
                                //RLPE-RISO
                                //RNPE-RISO

                                switch (i)
                                {
                                    case 0:
                                        // The base identifier and the t1 identifier for the same
                                        // pair are passed together. ParseAutoISO derives every
                                        // other identifier for the pair by offset from these two.
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RLN_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RLN_RISO_t1);
                                        break;
                                    case 1:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RLPE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RLPE_RISO_t1);
                                        break;
                                    case 2:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RNPE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RNPE_RISO_t1);
                                        break;
                                }

                            }
                            break;
                        case RisoWiresMIC2510.ISO2500_4WIRE:

                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.AUTOISO;
                            Rezultat.Value = ResultIdentificator.function.ToString();
                            ResultSet.Results.Add(Rezultat);

                            // This layout has six pairs, in the order listed in the comments
                            // below.
                            for (int i = 0; i < RISO.wiresPair.Length; i++)
                            {
                                //RL1L2-RISO
                                //RL1L3-RISO
                                //RL2L3-RISO
                                //RL1N-RISO
                                //RL2N-RISO
                                //RL3N-RISO


                                switch (i)
                                {
                                    case 0:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL1L2_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1L2_RISO_t1);
                                        break;
                                    case 1:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL1L3_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1L3_RISO_t1);
                                        break;
                                    case 2:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL2L3_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2L3_RISO_t1);
                                        break;
                                    case 3:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL1N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1N_RISO_t1);
                                        break;
                                    case 4:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL2N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2N_RISO_t1);
                                        break;
                                    case 5:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL3N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3N_RISO_t1);
                                        break;
                                }
                            }
                            break;
                        case RisoWiresMIC2510.ISO2500_5WIRE:

                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.AUTOISO;
                            Rezultat.Value = ResultIdentificator.function.ToString();
                            ResultSet.Results.Add(Rezultat);

                            // Ten pairs: the six of the four-wire layout, followed by the three
                            // line-to-PE pairs and N-PE.
                            for (int i = 0; i < RISO.wiresPair.Length; i++)
                            {
                                //RL1L2-RISO
                                //RL1L3-RISO
                                //RL2L3-RISO
                                //RL1N-RISO
                                //RL2N-RISO
                                //RL3N-RISO
                                //RL1PE-RISO
                                //RL2PE-RISO
                                //RL3PE-RISO
                                //RNPE-RISO

                                switch (i)
                                {
                                    case 0:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL1L2_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1L2_RISO_t1);
                                        break;
                                    case 1:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL1L3_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1L3_RISO_t1);
                                        break;
                                    case 2:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL2L3_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2L3_RISO_t1);
                                        break;
                                    case 3:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL1N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1N_RISO_t1);
                                        break;
                                    case 4:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL2N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2N_RISO_t1);
                                        break;
                                    case 5:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL3N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3N_RISO_t1);
                                        break;
                                    case 6:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL1PE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1PE_RISO_t1);
                                        break;
                                    case 7:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL2PE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2PE_RISO_t1);
                                        break;
                                    case 8:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL3PE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3PE_RISO_t1);
                                        break;
                                    case 9:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RNPE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RNPE_RISO_t1);
                                        break;
                                }
                            }
                            break;
                        // The grounded layouts measure each conductor against E, not conductors
                        // against each other, so they use the E identifier family.
                        case RisoWiresMIC2510.GROUNDED_ISO2500_3WIRE:
                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.AUTOISO;
                            Rezultat.Value = ResultIdentificator.function.ToString();
                            ResultSet.Results.Add(Rezultat);

                            for (int i = 0; i < RISO.wiresPair.Length; i++)
                            {
                                //RL1E-RISO
                                //RL2E-RISO
                                //RL3E-RISO

                                switch (i)
                                {
                                    case 0:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL1E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1E_RISO_t1);
                                        break;
                                    case 1:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL2E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2E_RISO_t1);
                                        break;
                                    case 2:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL3E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3E_RISO_t1);
                                        break;
                                }
                            }
                            break;
                        case RisoWiresMIC2510.GROUNDED_ISO2500_4WIRE:
                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.AUTOISO;
                            Rezultat.Value = ResultIdentificator.function.ToString();
                            ResultSet.Results.Add(Rezultat);

                            for (int i = 0; i < RISO.wiresPair.Length; i++)
                            {
                                //RL1E-RISO
                                //RL2E-RISO
                                //RL3E-RISO
                                //RNE-RISO

                                switch (i)
                                {
                                    case 0:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL1E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1E_RISO_t1);
                                        break;
                                    case 1:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL2E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2E_RISO_t1);
                                        break;
                                    case 2:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL3E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3E_RISO_t1);
                                        break;
                                    case 3:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RNE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RNE_RISO_t1);
                                        break;
                                }
                            }
                            break;
                        case RisoWiresMIC2510.GROUNDED_ISO2500_5WIRE:
                            Rezultat = new Result();
                            Rezultat.Identificator = ResultIdentificator.AUTOISO;
                            Rezultat.Value = ResultIdentificator.function.ToString();
                            ResultSet.Results.Add(Rezultat);

                            for (int i = 0; i < RISO.wiresPair.Length; i++)
                            {
                                //RL1E-RISO
                                //RL2E-RISO
                                //RL3E-RISO
                                //RNE-RISO
                                //RPEE-RISO

                                switch (i)
                                {
                                    case 0:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL1E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1E_RISO_t1);
                                        break;
                                    case 1:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL2E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2E_RISO_t1);
                                        break;
                                    case 2:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RL3E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3E_RISO_t1);
                                        break;
                                    case 3:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RNE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RNE_RISO_t1);
                                        break;
                                    case 4:
                                        ResultSet = ParseAutoISO(ResultSet, ResultIdentificator.AUTOISO_RPEE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RPEE_RISO_t1);
                                        break;
                                }
                            }
                            break;


                    }
                }

            }
            #endregion

            // Header names are filled in after all rows exist, by looking up each row's enum
            // member name. Rows added anywhere above therefore get a name, but the early
            // empty-result return skips this step.
            headerconfig = new MetersXmlHandler("header");
            for (int i = 0; i < ResultSet.Results.Count; i++)
            {
                ResultSet.Results[i].Name = headerconfig.GetHeaderName(ResultSet.Results[i].Identificator.ToString());
            }

            return ResultSet;

        }

        /// <summary>
        /// Appends the rows for one wire pair and returns the same ResultSet it was given.
        /// Identifiers come by offset from two bases, which ties this method to the enum's order.
        /// ResultID +0 to +5 are resistance, voltage, Uiso, current, AB1 and AB2, +7 is noise and
        /// +8 is time. MeaspointID +0 to +11 hold four rows for each of t1, t2 and t3. Resistance
        /// always uses the AutoISO range table, whatever the voltage.
        /// </summary>
        public ResultSet ParseAutoISO(ResultSet ResultSet, ResultIdentificator ResultID, RISOWiresPairs dane, float VOLTAGE, int i, ResultIdentificator MeaspointID)
        {
            NumericResultFormat rezultat;
            Result Rezultat;

            // The fixed AutoISO table is used here instead of RisoRanges, so a pair's resistance
            // text does not change with the test voltage.
            rezultat = Format(Ranges.MIC2510RisoAutoISORanges, dane.Riso);

            Rezultat = new Result();
            Rezultat.Identificator = ResultID;
            Rezultat.Value = rezultat.Value + " " + rezultat.Unit;

            ResultSet.Results.Add(Rezultat);


            Rezultat = new Result();
            Rezultat.Identificator = ResultID + 1;
            // The VOLTAGE parameter is the caller's decoded test voltage, truncated to a whole
            // number for display.
            Rezultat.Value = ((int)VOLTAGE).ToString() + " V";

            ResultSet.Results.Add(Rezultat);

            rezultat = Format(Ranges.MIC2510UisoVoltageRanges, dane.Uiso);
            Rezultat = new Result();
            Rezultat.Identificator = ResultID + 2;
            Rezultat.Value = rezultat.Value + " " + rezultat.Unit;

            ResultSet.Results.Add(Rezultat);

            rezultat = Format(Ranges.MIC2510CurrentRanges, dane.IL);
            Rezultat = new Result();
            Rezultat.Identificator = ResultID + 3;
            Rezultat.Value = rezultat.Value + " " + rezultat.Unit;

            ResultSet.Results.Add(Rezultat);


            // As in the two-wire path, a zero coefficient prints "---". A non-zero one is also
            // hidden when the t2 resistance formats as over-range.
            if (dane.AB1 != 0)
            {
                rezultat = Format(Ranges.MIC2510AbsorptionCoefRanges, dane.AB1);
                Rezultat = new Result();
                Rezultat.Identificator = ResultID + 4;
                if (Format(Ranges.MIC2510RisoAutoISORanges, dane.MesPoint_t2.Resistance).Value.Contains(">"))
                {
                    Rezultat.Value = "---";
                }
                else
                {
                    Rezultat.Value = rezultat.Value;
                }
                ResultSet.Results.Add(Rezultat);
            }
            else
            {
                Rezultat = new Result();
                Rezultat.Identificator = ResultID + 4;
                Rezultat.Value = "---";
                ResultSet.Results.Add(Rezultat);
            }

            if (dane.AB2 != 0)
            {
                rezultat = Format(Ranges.MIC2510AbsorptionCoefRanges, dane.AB2);
                Rezultat = new Result();
                Rezultat.Identificator = ResultID + 5;
                if (Format(Ranges.MIC2510RisoAutoISORanges, dane.MesPoint_t2.Resistance).Value.Contains(">"))
                {
                    Rezultat.Value = "---";
                }
                else
                {
                    Rezultat.Value = rezultat.Value;
                }
                ResultSet.Results.Add(Rezultat);
            }
            else
            {
                Rezultat = new Result();
                Rezultat.Identificator = ResultID + 5;
                Rezultat.Value = "---";
                ResultSet.Results.Add(Rezultat);
            }

            // ResultID + 6 is never written, so noise and time land at +7 and +8.
            Rezultat = new Result();
            Rezultat.Identificator = ResultID + 7;
            Rezultat.Value = (dane.Noise == true) ? "YES" : "NO";
            ResultSet.Results.Add(Rezultat);

            // Overall times of 3600 s or more print "---", so 3600 gives "---" and 120 gives "120
            // s".
            if ((int)dane.Time >= 3600)
            {
                Rezultat = new Result();
                Rezultat.Identificator = ResultID + 8;
                Rezultat.Value = "---";
            }
            else
            {
                Rezultat = new Result();
                Rezultat.Identificator = ResultID + 8;
                Rezultat.Value = dane.Time.ToString() + " s";
            }
            ResultSet.Results.Add(Rezultat);

            // Point t1 fills MeaspointID +0 to +3, and t2 and t3 follow at +4 and +8. An empty
            // point leaves its four identifiers without rows.
            if (!dane.MesPoint_t1.Empty)
            {
                rezultat = Format(Ranges.MIC2510RisoAutoISORanges, dane.MesPoint_t1.Resistance);
                Rezultat = new Result();
                Rezultat.Identificator = MeaspointID;
                Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                ResultSet.Results.Add(Rezultat);



                rezultat = Format(Ranges.MIC2510CurrentRanges, dane.MesPoint_t1.Current);
                Rezultat = new Result();
                Rezultat.Identificator = MeaspointID + 1;
                Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                ResultSet.Results.Add(Rezultat);


                Rezultat = new Result();
                Rezultat.Identificator = MeaspointID + 2;
                Rezultat.Value = (dane.MesPoint_t1.Noise == true) ? "YES" : "NO";
                ResultSet.Results.Add(Rezultat);

                // Each point's cutoff tests that point's own Time. For example, t1 at 4000 s shows
                // "---" even when the pair's overall Time is lower.
                if ((int)dane.MesPoint_t1.Time >= 3600)
                {
                    Rezultat = new Result();
                    Rezultat.Identificator = MeaspointID + 3;
                    Rezultat.Value = "---";
                }
                else
                {
                    Rezultat = new Result();
                    Rezultat.Identificator = MeaspointID + 3;
                    Rezultat.Value = dane.MesPoint_t1.Time.ToString() + " s";
                }
                ResultSet.Results.Add(Rezultat);
            }

            if (!dane.MesPoint_t2.Empty)
            {
                rezultat = Format(Ranges.MIC2510RisoAutoISORanges, dane.MesPoint_t2.Resistance);
                Rezultat = new Result();
                Rezultat.Identificator = MeaspointID + 4;
                Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                ResultSet.Results.Add(Rezultat);


                rezultat = Format(Ranges.MIC2510CurrentRanges, dane.MesPoint_t2.Current);
                Rezultat = new Result();
                Rezultat.Identificator = MeaspointID + 5;
                Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                ResultSet.Results.Add(Rezultat);

                Rezultat = new Result();
                Rezultat.Identificator = MeaspointID + 6;
                Rezultat.Value = (dane.MesPoint_t2.Noise == true) ? "YES" : "NO";
                ResultSet.Results.Add(Rezultat);

                if ((int)dane.MesPoint_t2.Time >= 3600)
                {
                    Rezultat = new Result();
                    Rezultat.Identificator = MeaspointID + 7;
                    Rezultat.Value = "---";
                }
                else
                {
                    Rezultat = new Result();
                    Rezultat.Identificator = MeaspointID + 7;
                    Rezultat.Value = dane.MesPoint_t2.Time.ToString() + " s";
                }
                ResultSet.Results.Add(Rezultat);

            }

            if (!dane.MesPoint_t3.Empty)
            {
                rezultat = Format(Ranges.MIC2510RisoAutoISORanges, dane.MesPoint_t3.Resistance);
                Rezultat = new Result();
                Rezultat.Identificator = MeaspointID + 8;
                Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                ResultSet.Results.Add(Rezultat);


                rezultat = Format(Ranges.MIC2510CurrentRanges, dane.MesPoint_t3.Current);
                Rezultat = new Result();
                Rezultat.Identificator = MeaspointID + 9;
                Rezultat.Value = rezultat.Value + " " + rezultat.Unit;
                ResultSet.Results.Add(Rezultat);

                Rezultat = new Result();
                Rezultat.Identificator = MeaspointID + 10;
                Rezultat.Value = (dane.MesPoint_t3.Noise == true) ? "YES" : "NO";
                ResultSet.Results.Add(Rezultat);

                if ((int)dane.MesPoint_t3.Time >= 3600)
                {
                    Rezultat = new Result();
                    Rezultat.Identificator = MeaspointID + 11;
                    Rezultat.Value = "---";
                }
                else
                {
                    Rezultat = new Result();
                    Rezultat.Identificator = MeaspointID + 11;
                    Rezultat.Value = dane.MesPoint_t3.Time.ToString() + " s";
                }
                ResultSet.Results.Add(Rezultat);
            }


            return ResultSet;
        }


        /// <summary>
        /// Chooses the insulation display table from the test voltage. Exact equality for 100 and
        /// 2500 works because VOLTAGE comes from a 16-bit integer. For example, 100 gives the 100 V
        /// table, 50 or 250 the 200-400 V table, 1000 the 1000-2400 V table and 2500 the 2500 V
        /// table. Any value above 2400 other than exactly 2500 leaves the result null.
        /// </summary>
        public NumericResultRangeFormat[] RisoRanges(float voltage)
        {
            NumericResultRangeFormat[] Risoranges = null;

            if (voltage == 100.0f)
            {
                Risoranges = Ranges.MIC2501Riso100VRanges;
            }
            else if (voltage <= 400.0f)
            {
                Risoranges = Ranges.MIC2501Riso200V400VRanges;
            }
            else if (voltage <= 900.0f)
            {
                Risoranges = Ranges.MIC2501Riso500V900VRanges;
            }
            else if (voltage <= 2400.0f)
            {
                Risoranges = Ranges.MIC2501Riso1000V2400VRanges;
            }
            else if (voltage == 2500.0f)
            {
                Risoranges = Ranges.MIC2501Riso2500VRanges;
            }

            return Risoranges;
        }


        /// <summary>
        /// Turns a value into display text, unit and multiplicity. It finds the first range with
        /// MinValue &lt;= value &lt; MaxValue and scales the value by that range's Multiplicity.
        /// NaN and infinities return an "error" result before the table is touched. Otherwise
        /// ranges must be non-null and non-empty, since ranges[0] is read for the underflow limit.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }
            int matching_range;

            // Only the first range's minimum marks underflow, so the table is assumed to be in
            // ascending order. A value at or above that minimum that falls in no range is reported
            // as over-range.
            float min_result_value = ranges[0].MinValue;
            for (matching_range = 0; matching_range < ranges.Length; ++matching_range)
            {
                if (ranges[matching_range].MinValue <= value && value < ranges[matching_range].MaxValue)
                {
                    break;
                }
            }
            // A culture with "." as the decimal separator and no grouping keeps the text
            // independent of the machine's locale. For example, 1234.5 at resolution 2 prints
            // "1234.50", not "1,234.50" or "1234,50".
            CultureInfo ci = new CultureInfo("en-US");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            // The loop ran past the end without a break, so no range matched the value.
            if (matching_range == ranges.Length)
            {
                if (value < min_result_value)
                {
                    return new NumericResultFormat("UFL", "", 1);
                }

                // out of range
                NumericResultRangeFormat last_range = ranges[ranges.Length - 1];
                // Half a display step at the last range's resolution; with Resolution 2 it is
                // 0.005.
                float res = 0.5f / (float)Math.Pow(10, last_range.Resolution);

                // The over-range text is ">" plus the last range's upper limit in display units
                // minus half a step, with the last range's unit and a multiplicity of 1. For
                // example, MaxValue 10000, Multiplicity 1000 and Resolution 2 put 10 - 0.005 =
                // 9.995 after the ">".
                return new NumericResultFormat(">" + (last_range.MaxValue / last_range.Multiplicity - res).ToString("N" + last_range.Resolution.ToString(), ci), last_range.Unit, 1);
            }

            // For example, 2500000 in a range with Multiplicity 1000000 and Resolution 2 becomes
            // 2.5 and prints as "2.50". The range's Multiplicity is returned with the text.
            value /= ranges[matching_range].Multiplicity;

            return new NumericResultFormat(value.ToString("N" + ranges[matching_range].Resolution.ToString(), ci),
                                             ranges[matching_range].Unit, ranges[matching_range].Multiplicity);
        }

        /// <summary>
        /// Lays out the six blocks back to back and rebuilds both slot tables on every parse.
        /// Changing one size shifts every later offset, and the total has to stay within the record
        /// length ParseData is given.
        /// </summary>
        protected void Init()
        {
            BASIC_RESULT_SET_SIZE = 2;
            VOLTAGE_RESULT_SET_SIZE = 2;
            RCONT_RESULT_SET_SIZE = 4;
            TEMP_RESULT_SET_SIZE = 2;
            RISO_RESULT_SET_SIZE = 480;
            UNOISE_RESULT_SET_SIZE = 4;

            BASIC_RESULT_SET_OFFSET = 0;
            VOLTAGE_RESULT_SET_OFFSET = (BASIC_RESULT_SET_OFFSET + BASIC_RESULT_SET_SIZE);
            RCONT_RESULT_SET_OFFSET = (VOLTAGE_RESULT_SET_OFFSET + VOLTAGE_RESULT_SET_SIZE);
            TEMP_RESULT_SET_OFFSET = (RCONT_RESULT_SET_OFFSET + RCONT_RESULT_SET_SIZE);
            RISO_RESULT_SET_OFFSET = (TEMP_RESULT_SET_OFFSET + TEMP_RESULT_SET_SIZE);
            UNOISE_RESULT_SET_OFFSET = (RISO_RESULT_SET_OFFSET + RISO_RESULT_SET_SIZE);

            // The order of these entries is the slot order that ParseData's decode switch assumes,
            // so reordering them would feed one block's bytes to another block's decoder.
            m_ResultSetSize = new int[] { BASIC_RESULT_SET_SIZE, VOLTAGE_RESULT_SET_SIZE, RCONT_RESULT_SET_SIZE,
                                            TEMP_RESULT_SET_SIZE, RISO_RESULT_SET_SIZE, UNOISE_RESULT_SET_SIZE };
            m_ResultSetOffset = new int[] { BASIC_RESULT_SET_OFFSET, VOLTAGE_RESULT_SET_OFFSET, RCONT_RESULT_SET_OFFSET,
                                                TEMP_RESULT_SET_OFFSET, RISO_RESULT_SET_OFFSET, UNOISE_RESULT_SET_OFFSET };
        }
    }
}
