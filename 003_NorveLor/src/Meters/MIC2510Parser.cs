/*
 * Turns raw frames from a MIC-2510 meter into readable results. ParseVersionFrame checks an ASCII
 * identification frame and reads the meter name and software version from it. ParseData first cuts
 * a 494-byte result block into six sections at the offsets Init lays out. It decodes each section
 * into the public fields BASIC, VOLTAGE, RCONT, TEMP, RISO and UNOISE, then reads those fields
 * back to build a ResultSet of identifier and text entries. Numbers become text through Format,
 * which picks a display range from a table; RisoRanges picks the resistance table by test voltage,
 * and ParseAutoISO writes the entries for one wire pair of a multi-wire test. The decoded values
 * live on the instance, so parses made on one parser object share that state.
 */
using NorveLor.Structures.Base;
using NorveLor.Meters.MIC.MIC2510;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    /// <summary>
    /// The decode stage and the output stage of ParseData talk only through the instance fields
    /// declared further down, so those fields must be filled before they are read.
    /// </summary>
    internal class MIC2510Parser
    {

        /// <summary>
        /// Needs at least 14 bytes: the name is the first eight characters and the version is
        /// characters 10 to 13, while characters 8 and 9 are skipped. It returns null both for a
        /// short frame and for a frame whose name does not match, so a null result does not tell
        /// the caller which of the two happened.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Fourteen bytes is exactly what Substring(10, 4) needs, so this check keeps both
            // substrings below inside the string.
            if (data.Length < 14) return null;

            MeterBasicInformation result = new MeterBasicInformation();
            string sw = Encoding.ASCII.GetString(data);
            // The whole decoded frame goes through LogError on every call, before the name test,
            // so frames that turn out not to match are logged as well.
            Program_Log.LogError("Search: " + sw.ToString() + ": MIC-2510");
            // A plain string comparison on the first eight characters, so any difference in case
            // or spacing makes the frame count as not this meter.
            if (sw.Substring(0, 8) != "MIC-2510")
            {
                return null;
            }
          
            result.MeterName = sw.Substring(0, 8);
            // Characters 10 to 13, four characters taken as they are with no trimming or parsing.
            result.SoftwareVersion = sw.Substring(10, 4);
            return result;
        }

        /// <summary>
        /// 494 is the sum of the six section sizes that Init sets: 2 + 2 + 4 + 2 + 480 + 4.
        /// </summary>
        protected int CELL_SIZE = 494;
        protected int MAX_BANK = 10;
        protected int MAX_CELL = 99;
        protected int MAX_SLOT = 5;
        /// <summary>
        /// SLOTS_COUNT sets the length of rs and bounds the copy loop, so it must match the six
        /// entries Init puts into m_ResultSetSize and m_ResultSetOffset, or the loop indexes past
        /// those arrays.
        /// </summary>
        protected int SLOTS_COUNT = 6;


        /// <summary>
        /// Works in two passes: it first decodes every section into the instance fields, then reads
        /// those fields to append result entries in a fixed order of contact resistance, insulation
        /// resistance and temperature. Display names are filled in last.
        /// </summary>
        public ResultSet ParseData(byte[] data, StructureConfig config)
        {
            // Init rebuilds the size and offset tables and must run before the copy loop reads
            // them. It does not reset BASIC, RISO or the measured values, so when data is null
            // they keep whatever an earlier call left, and the output pass reports those.
            Init();
            ResultsSetData[] rs = new ResultsSetData[this.SLOTS_COUNT];
            if (data != null)
            {

                // A block that starts with bytes 255, 240 and 30 returns an empty ResultSet
                // without any decoding. This check reads three bytes, so data must hold at least
                // that many.
                if (data[0] == 255 && data[1] == 240 && data[2] == 30) return new ResultSet();
                // Each section is copied into its own array at its offset. Data must hold at least
                // 490 + 4 = 494 bytes, the UNOISE offset plus its size, or Array.Copy throws. For
                // example, section 4 takes bytes 10 to 489.
                for (int i = 0; i < this.SLOTS_COUNT; i++)
                {

                    int resultSetSize = m_ResultSetSize[i];
                    int resultSetOffset = m_ResultSetOffset[i];
                    byte[] array = new byte[resultSetSize];
                    Array.Copy(data, resultSetOffset, array, 0, resultSetSize);
                    rs[i] = new ResultsSetData(array, 0);
                }
            }
            // Sections are handled in array order, so BASIC (section 0) is set before the later
            // cases read its measured flags in the same pass.
            foreach (ResultsSetData rsec in rs)
            {
                if (rsec == null || rsec.Data == null) continue;

                // The case number is the section's position in rs, which follows the order of the
                // arrays built in Init: 0 BASIC, 1 voltage, 2 Rcont, 3 temperature, 4 Riso, 5
                // noise.
                switch (rs.ToList().IndexOf(rsec))
                {
                    case 0:    // BASIC
                        BASIC = new BASICflags(rsec.Data, rsec.TimeStamp);
                        break;
                    case 1://VOLTAGE
                        // Two bytes read as a signed 16-bit integer in the machine's byte order.
                        // The value is whole, and the output later shows it with a " V" suffix.
                        VOLTAGE = BitConverter.ToInt16(rsec.Data, 0);
                        break;
                    // RCONT changes only when BASIC reports a contact measurement; otherwise it
                    // keeps its earlier value, but the output pass checks the same flag before
                    // using it.
                    case 2:// Rcont
                        if (BASIC != null && BASIC.RcontMeasured)
                            RCONT = BitConverter.ToSingle(rsec.Data, 0);
                        break;
                    case 3://TEMP
                        if (BASIC != null && BASIC.TemperatureMeasured)
                        {
                            // The raw value is in tenths and is divided by 10 on the next line, so
                            // a raw 235 becomes 23.5 and a raw -50 becomes -5.
                            TEMP = BitConverter.ToInt16(rsec.Data, 0);
                            TEMP /= 10.0f;
                        }
                        break;
                    case 4: //Riso
                        // Building RISO needs the AutoIso, Wires and CharateristicPointsCount
                        // values from BASIC to read the 480 bytes, which is why BASIC has to be
                        // decoded first.
                        if (BASIC != null && BASIC.RisoMeasured)
                            RISO = new RISOmain(rsec.Data, rsec.TimeStamp, BASIC.AutoIso, BASIC.Wires, BASIC.CharateristicPointsCount);
                        break;
                    case 5://uNoise
                        // Unlike the other measured values, UNOISE is read without checking any
                        // flag in BASIC.
                        UNOISE = BitConverter.ToSingle(rsec.Data, 0);
                        break;
                }
            }

            // Results are appended in the order the checks below run, and every group starts with
            // a header entry whose Value is the text of the enum member function.
            ResultSet resultSet = new ResultSet();
            if (BASIC!=null && BASIC.RcontMeasured)
            {
                Result idResult = new Result();
                idResult.Identificator = ResultIdentificator.RCONT;
                idResult.Value = ResultIdentificator.function.ToString();
                resultSet.Results.Add(idResult);
                NumericResultFormat rcontf;
                // For a negative reading the magnitude is formatted and a minus sign put in front,
                // except when the text is "OFL" or "0.00". This way a reading that rounds to zero
                // in the chosen range shows as "0.00" and not "-0.00".
                if (RCONT < 0)
                {
                    rcontf = Format(MIC.MIC2510.Ranges.MIC2510RcontRanges, -RCONT);
                    if (rcontf.Value != "OFL" && rcontf.Value != "0.00") rcontf.Value = "-" + rcontf.Value;

                }
                else
                {
                    rcontf = Format(MIC.MIC2510.Ranges.MIC2510RcontRanges, RCONT);
                    // For a non-negative reading, an "OFL" text is replaced with the fixed text ">
                    // 400Ω".
                    if (rcontf.Value == "OFL") rcontf.Value = "> 400Ω";

                }
                idResult = new Result();
                idResult.Identificator = ResultIdentificator.RCONT_R;
                idResult.Value = rcontf.Value + " " + rcontf.Unit;
                resultSet.Results.Add(idResult);
            }
            if (BASIC != null && BASIC.RisoMeasured)
            {
                // A two-wire test writes one set of entries from wiresPair[0] with ranges chosen
                // by voltage. Every other wiring goes to the switch below, which writes one block
                // per pair through ParseAutoISO.
                if (RISO.Wires == RisoWiresMIC2510.ISO2500_2WIRE)
                {
                    Result idResult = new Result();
                    idResult.Identificator = ResultIdentificator.RISO;
                    idResult.Value = ResultIdentificator.function.ToString();
                    resultSet.Results.Add(idResult);
                    // The resistance table depends on the test voltage. For voltages above 2500
                    // RisoRanges returns null, and the Format calls that follow then get a null
                    // table.
                    NumericResultRangeFormat[] risoRanges = this.RisoRanges(VOLTAGE);

                    // Format divides by the chosen range's Multiplicity and appends its Unit. For
                    // example, 2.5e9 in a range with Multiplicity 1e9 and Resolution 2 becomes
                    // "2.50" followed by that range's unit.
                    NumericResultFormat riso = Format(risoRanges, RISO.wiresPair[0].Riso);
                    idResult = new Result();
                    idResult.Identificator = ResultIdentificator.RISO_RISO;
                    idResult.Value = riso.Value + " " + riso.Unit;
                    resultSet.Results.Add(idResult);
                    idResult = new Result();
                    idResult.Identificator = ResultIdentificator.RISO_UN;
                    // Casting to int only drops the fraction, which is always zero here because
                    // VOLTAGE was read from a 16-bit integer.
                    idResult.Value = ((int)VOLTAGE).ToString() + " V";
                    resultSet.Results.Add(idResult);
                    NumericResultFormat riseu = Format(MIC.MIC2510.Ranges.MIC2510UisoVoltageRanges, RISO.wiresPair[0].Uiso);
                    idResult = new Result();
                    idResult.Identificator = ResultIdentificator.RISO_UISO;
                    idResult.Value = riseu.Value + " " + riseu.Unit;
                    resultSet.Results.Add(idResult);
                    NumericResultFormat current = Format(MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].IL);
                    idResult = new Result();
                    idResult.Identificator = ResultIdentificator.RISO_IL;
                    idResult.Value = current.Value + " " + current.Unit;
                    resultSet.Results.Add(idResult);
                    // An AB1 of zero is shown as "---". A non-zero AB1 is shown as a number,
                    // unless the t2 point's resistance formats as over-range, which is a text
                    // starting with ">" from Format; in that case it is also shown as "---".
                    if (RISO.wiresPair[0].AB1 != 0)
                    {
                        NumericResultFormat abf = Format(MIC.MIC2510.Ranges.MIC2510AbsorptionCoefRanges, RISO.wiresPair[0].AB1);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_AB1;
                        // The over-range test uses the t2 point's resistance even when that point
                        // is marked Empty.
                        NumericResultFormat rf = Format(risoRanges, RISO.wiresPair[0].MesPoint_t2.Resistance);
                        if (rf.Value.Contains(">"))
                        {
                            idResult.Value = "---";
                        }
                        else
                        {
                            idResult.Value = abf.Value;
                        }
                        resultSet.Results.Add(idResult);
                    }
                    else
                    {
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_AB1;
                        idResult.Value = "---";
                        resultSet.Results.Add(idResult);
                    }
                    // AB2 follows the same rule as AB1 and also tests the t2 point's resistance,
                    // not a point of its own.
                    if (RISO.wiresPair[0].AB2 != 0)
                    {
                        NumericResultFormat abf2 = Format(MIC.MIC2510.Ranges.MIC2510AbsorptionCoefRanges, RISO.wiresPair[0].AB2);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_AB2;
                        NumericResultFormat rf;
                        rf = Format(risoRanges, RISO.wiresPair[0].MesPoint_t2.Resistance);
                        if (rf.Value.Contains(">"))
                        {
                            idResult.Value = "---";
                        }
                        else
                        {
                            idResult.Value = abf2.Value; ;
                        }
                        resultSet.Results.Add(idResult);
                    }
                    else
                    {
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_AB2;
                        idResult.Value = "---";
                        resultSet.Results.Add(idResult);
                    }
                    // A capacitance below the lowest capacitance range is shown as "<" plus that
                    // range's formatted minimum. A value equal to the minimum is in range, because
                    // Format treats MinValue as inclusive.
                    if (RISO.wiresPair[0].Capacitance < MIC.MIC2510.Ranges.MIC2510CapRanges[0].MinValue)
                    {
                        NumericResultFormat cap = Format(MIC.MIC2510.Ranges.MIC2510CapRanges, MIC.MIC2510.Ranges.MIC2510CapRanges[0].MinValue);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_CAP;
                        idResult.Value = "<" + cap.Value + " " + cap.Unit;
                        resultSet.Results.Add(idResult);
                    }
                    else
                    {
                        NumericResultFormat cap = Format(MIC.MIC2510.Ranges.MIC2510CapRanges, RISO.wiresPair[0].Capacitance);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_CAP;
                        idResult.Value = cap.Value + " " + cap.Unit;
                        resultSet.Results.Add(idResult);
                    }
                    idResult = new Result();
                    idResult.Identificator = ResultIdentificator.RISO_NOISE;
                    // The noise flag is shown as the fixed texts "YES" or "NO".
                    idResult.Value = RISO.wiresPair[0].Noise == true ? "YES" : "NO";
                    resultSet.Results.Add(idResult);
                    // A time of 3600 seconds or more is shown as "---"; shorter times are shown as
                    // whole text with an " s" suffix, for example "60 s".
                    if (RISO.wiresPair[0].Time >= 3600)
                    {
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.TIME;
                        idResult.Value = "---";
                    }
                    else
                    {
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.TIME;
                        idResult.Value = RISO.wiresPair[0].Time.ToString() + " s";
                    }
                    resultSet.Results.Add(idResult);
                    // Each measuring point adds resistance, current, noise and time entries only
                    // when it is not Empty. An absent point adds nothing and does not shift the
                    // identifiers used by the later points.
                    if (!RISO.wiresPair[0].MesPoint_t1.Empty)
                    {
                        NumericResultFormat riso_t1 = Format(risoRanges, RISO.wiresPair[0].MesPoint_t1.Resistance);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_RISO_t1;
                        idResult.Value = riso_t1.Value + " " + riso_t1.Unit;
                        resultSet.Results.Add(idResult);
                        NumericResultFormat current_t1 = Format(MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].MesPoint_t1.Current);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_IL_t1;
                        idResult.Value = current_t1.Value + " " + current_t1.Unit;
                        resultSet.Results.Add(idResult);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_NOISE_t1;
                        idResult.Value = RISO.wiresPair[0].MesPoint_t1.Noise == true ? "YES" : "NO";
                        resultSet.Results.Add(idResult);
                        if (RISO.wiresPair[0].Time >= 3600)
                        {
                            idResult = new Result();
                            idResult.Identificator = ResultIdentificator.RISO_TIME_t1;
                            idResult.Value = "---";
                        }
                        else
                        {
                            idResult = new Result();
                            idResult.Identificator = ResultIdentificator.RISO_TIME_t1;
                            idResult.Value = RISO.wiresPair[0].MesPoint_t1.Time.ToString() + " s";
                        }
                        resultSet.Results.Add(idResult);
                    }
                    if (!RISO.wiresPair[0].MesPoint_t2.Empty)
                    {
                        NumericResultFormat riso_t2 = Format(risoRanges, RISO.wiresPair[0].MesPoint_t2.Resistance);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_RISO_t2;
                        idResult.Value = riso_t2.Value + " " + riso_t2.Unit;
                        resultSet.Results.Add(idResult);
                        NumericResultFormat current_t2 = Format(MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].MesPoint_t2.Current);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_IL_t2;
                        idResult.Value = current_t2.Value + " " + current_t2.Unit;
                        resultSet.Results.Add(idResult);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_NOISE_t2;
                        idResult.Value = RISO.wiresPair[0].MesPoint_t2.Noise == true ? "YES" : "NO";
                        resultSet.Results.Add(idResult);

                        if (RISO.wiresPair[0].Time >= 3600)
                        {
                            idResult = new Result();
                            idResult.Identificator = ResultIdentificator.RISO_TIME_t2;
                            idResult.Value = "---";
                        }
                        else
                        {
                            idResult = new Result();
                            idResult.Identificator = ResultIdentificator.RISO_TIME_t2;
                            idResult.Value = RISO.wiresPair[0].MesPoint_t2.Time.ToString() + " s";
                        }
                        resultSet.Results.Add(idResult);
                    }
                    if (!RISO.wiresPair[0].MesPoint_t3.Empty)
                    {
                        NumericResultFormat riso_t3 = Format(risoRanges, RISO.wiresPair[0].MesPoint_t3.Resistance);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_RISO_t3;
                        idResult.Value = riso_t3.Value + " " + riso_t3.Unit;
                        resultSet.Results.Add(idResult);
                        NumericResultFormat current_t3 = Format(MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].MesPoint_t3.Current);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_IL_t3;
                        idResult.Value = current_t3.Value + " " + current_t3.Unit;
                        resultSet.Results.Add(idResult);
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISO_NOISE_t3;
                        idResult.Value = RISO.wiresPair[0].MesPoint_t3.Noise == true ? "YES" : "NO";
                        resultSet.Results.Add(idResult);
                        if (RISO.wiresPair[0].Time >= 3600)
                        {
                            idResult = new Result();
                            idResult.Identificator = ResultIdentificator.RISO_TIME_t3;
                            idResult.Value = "---";
                        }
                        else
                        {
                            idResult = new Result();
                            idResult.Identificator = ResultIdentificator.RISO_TIME_t3;
                            idResult.Value = RISO.wiresPair[0].MesPoint_t3.Time.ToString() + " s";
                        }
                        resultSet.Results.Add(idResult);
                    }
                    // The identifiers for characteristic points are computed from the t1 members.
                    // This needs the enum to list resistance, current and time for each point next
                    // to each other, with each point three members after the previous one: point i
                    // = 2 uses RISOCHAR_RISO_t1 + 6.
                    ResultIdentificator baseRriso = ResultIdentificator.RISOCHAR_RISO_t1;
                    ResultIdentificator baseIl = ResultIdentificator.RISOCHAR_IL_t1;
                    ResultIdentificator baseTime = ResultIdentificator.RISOCHAR_TIME_t1;
                    // With no characteristic data, neither the RISOCHAR header nor any point
                    // entries are added.
                    if (RISO.characteristic != null)
                    {
                        idResult = new Result();
                        idResult.Identificator = ResultIdentificator.RISOCHAR;
                        idResult.Value = ResultIdentificator.function.ToString();
                        resultSet.Results.Add(idResult);
                        for (int i = 0; i < RISO.characteristic.Length; i++)
                        {
                            // Characteristic resistances use the same voltage-dependent table as
                            // the main reading, so all of them are scaled and capped the same way.
                            NumericResultFormat rsf = Format(risoRanges, RISO.characteristic[i].Resistance);
                            idResult = new Result();
                            idResult.Identificator = baseRriso + i * 3;
                            idResult.Value = rsf.Value + " " + rsf.Unit;
                            resultSet.Results.Add(idResult);
                            NumericResultFormat il = Format(MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.characteristic[i].Current);
                            idResult = new Result();
                            idResult.Identificator = baseIl + i * 3;
                            idResult.Value = il.Value + " " + il.Unit;
                            resultSet.Results.Add(idResult);

                            if (RISO.characteristic[i].Time >= 3600)
                            {
                                il.Value = "----";
                                il.Unit = String.Empty;
                            }
                            idResult = new Result();
                            idResult.Identificator = baseTime + i * 3;
                            idResult.Value = RISO.characteristic[i].Time.ToString() + " s";
                            resultSet.Results.Add(idResult);
                        }
                    }
                }
                else
                {
                    // Each wiring writes one AUTOISO header and then one block per wire pair. The
                    // pair's position in wiresPair picks the identifier base, and any position
                    // without a case adds nothing.
                    switch (RISO.Wires)
                    {
                        case RisoWiresMIC2510.ISO2500_3WIRE:
                            {
                                Result idResult = new Result();
                                idResult.Identificator = ResultIdentificator.AUTOISO;
                                idResult.Value = ResultIdentificator.function.ToString();
                                resultSet.Results.Add(idResult);
                                for (int i = 0; i < RISO.wiresPair.Length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            // ParseAutoISO appends to the ResultSet it is given
                                            // and returns that same object, so assigning the
                                            // result back does not replace the collection.
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RLN_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RLN_RISO_t1);
                                            break;
                                        case 1:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RLPE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RLPE_RISO_t1);
                                            break;
                                        case 2:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RNPE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RNPE_RISO_t1);
                                            break;
                                    }
                                }
                            }
                            break;
                        // Four-wire pairs 0 to 5 map to the three line-to-line and three
                        // line-to-neutral identifiers, in that order.
                        case RisoWiresMIC2510.ISO2500_4WIRE:
                            {
                                Result idResult = new Result();
                                idResult.Identificator = ResultIdentificator.AUTOISO;
                                idResult.Value = ResultIdentificator.function.ToString();
                                resultSet.Results.Add(idResult);
                                for (int i = 0; i < RISO.wiresPair.Length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL1L2_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1L2_RISO_t1);
                                            break;
                                        case 1:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL1L3_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1L3_RISO_t1);
                                            break;
                                        case 2:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL2L3_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2L3_RISO_t1);
                                            break;
                                        case 3:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL1N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1N_RISO_t1);
                                            break;
                                        case 4:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL2N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2N_RISO_t1);
                                            break;
                                        case 5:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL3N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3N_RISO_t1);
                                            break;
                                    }
                                }
                            }
                            break;

                        // Five-wire uses the same first six identifiers as four-wire, then
                        // line-to-PE for pairs 6 to 8 and neutral-to-PE for pair 9.
                        case RisoWiresMIC2510.ISO2500_5WIRE:
                            {
                                Result idResult = new Result();
                                idResult.Identificator = ResultIdentificator.AUTOISO;
                                idResult.Value = ResultIdentificator.function.ToString();
                                resultSet.Results.Add(idResult);
                                for (int i = 0; i < RISO.wiresPair.Length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL1L2_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1L2_RISO_t1);
                                            break;
                                        case 1:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL1L3_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1L3_RISO_t1);
                                            break;
                                        case 2:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL2L3_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2L3_RISO_t1);
                                            break;
                                        case 3:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL1N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1N_RISO_t1);
                                            break;
                                        case 4:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL2N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2N_RISO_t1);
                                            break;
                                        case 5:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL3N_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3N_RISO_t1);
                                            break;
                                        case 6:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL1PE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1PE_RISO_t1);
                                            break;
                                        case 7:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL2PE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2PE_RISO_t1);
                                            break;
                                        case 8:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL3PE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3PE_RISO_t1);
                                            break;
                                        case 9:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RNPE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RNPE_RISO_t1);
                                            break;
                                    }
                                }
                            }
                            break;

                        // The grounded wirings use the identifiers ending in E. Pair 0 to 2 are
                        // L1, L2 and L3, pair 3 is N, and pair 4 (five-wire only) is PE.
                        case RisoWiresMIC2510.GROUNDED_ISO2500_3WIRE:
                            {
                                Result idResult = new Result();
                                idResult.Identificator = ResultIdentificator.AUTOISO;
                                idResult.Value = ResultIdentificator.function.ToString();
                                resultSet.Results.Add(idResult);
                                for (int i = 0; i < RISO.wiresPair.Length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL1E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1E_RISO_t1);
                                            break;
                                        case 1:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL2E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2E_RISO_t1);
                                            break;
                                        case 2:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL3E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3E_RISO_t1);
                                            break;
                                    }
                                }
                            }
                            break;
                        case RisoWiresMIC2510.GROUNDED_ISO2500_4WIRE:
                            {
                                Result idResult = new Result();
                                idResult.Identificator = ResultIdentificator.AUTOISO;
                                idResult.Value = ResultIdentificator.function.ToString();
                                resultSet.Results.Add(idResult);
                                for (int i = 0; i < RISO.wiresPair.Length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL1E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1E_RISO_t1);
                                            break;
                                        case 1:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL2E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2E_RISO_t1);
                                            break;
                                        case 2:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL3E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3E_RISO_t1);
                                            break;
                                        case 3:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RNE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RNE_RISO_t1);
                                            break;

                                    }
                                }
                            }
                            break;
                        case RisoWiresMIC2510.GROUNDED_ISO2500_5WIRE:
                            {

                                Result idResult = new Result();
                                idResult.Identificator = ResultIdentificator.AUTOISO;
                                idResult.Value = ResultIdentificator.function.ToString();
                                resultSet.Results.Add(idResult);
                                for (int i = 0; i < RISO.wiresPair.Length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL1E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL1E_RISO_t1);
                                            break;
                                        case 1:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL2E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL2E_RISO_t1);
                                            break;
                                        case 2:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RL3E_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RL3E_RISO_t1);
                                            break;
                                        case 3:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RNE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RNE_RISO_t1);
                                            break;
                                        case 4:
                                            resultSet = this.ParseAutoISO(resultSet, ResultIdentificator.AUTOISO_RPEE_RISO, RISO.wiresPair[i], VOLTAGE, i, ResultIdentificator.AUTOISO_RPEE_RISO_t1);
                                            break;
                                    }
                                }
                            }
                            break;

                        // Any other wiring value adds no entries for Riso, not even the AUTOISO
                        // header.
                        default:
                            break;
                    }
                }
            }
            {
                // This TEMP header entry is added on every call, even when BASIC is null or no
                // temperature was measured.
                Result idResult = new Result();
                idResult.Identificator = ResultIdentificator.TEMP;
                idResult.Value = ResultIdentificator.function.ToString();
                resultSet.Results.Add(idResult);
            }
            // The reading is a second entry with the same TEMP identifier. A TempScale that casts
            // to 0 gets "°C" and any other value gets "°F".
            if (BASIC != null && BASIC.TemperatureMeasured)
            {
            
                Result idResult = new Result();
                idResult.Identificator = ResultIdentificator.TEMP;
                // TEMP.ToString() uses the current culture, unlike Format's fixed en-US settings,
                // so the decimal separator follows the machine's settings.
                idResult.Value = TEMP.ToString()+" "+((int)BASIC.TempScale==0?"°C":"°F");
                resultSet.Results.Add(idResult);
            }
            // Names are looked up last so that every entry added above receives one. The lookup
            // key is the text of the identifier's enum member.
            MetersXmlHandler metxmlhand = new MetersXmlHandler("header");
            for (int i = 0; i < resultSet.Results.Count; i++)
            {
                resultSet.Results[i].Name = metxmlhand.GetHeaderName(resultSet.Results[i].Identificator.ToString());

            }
            return resultSet;



        }

        /// <summary>
        /// Writes the entries for one wire pair. Nine consecutive identifiers from ResultID hold
        /// Riso, voltage, Uiso, current, AB1, AB2, capacitance, noise and time, and MeaspointID + 0
        /// to 11 hold the three measuring points, four entries each. Resistance always uses the
        /// fixed AutoISO table, not one chosen by voltage.
        /// </summary>
        public ResultSet ParseAutoISO(ResultSet ResultSet, ResultIdentificator ResultID, RISOWiresPairs dane, float VOLTAGE, int i, ResultIdentificator MeaspointID)
        {

            NumericResultFormat riso = Format(MIC.MIC2510.Ranges.MIC2510RisoAutoISORanges, dane.Riso);
            Result idResult = new Result();
            idResult.Identificator = ResultID;
            idResult.Value = riso.Value + " " + riso.Unit;
            ResultSet.Results.Add(idResult);

            idResult = new Result();
            // The identifier offsets only work if the enum keeps each pair's nine members in
            // exactly this order.
            idResult.Identificator = ResultID + 1;
            idResult.Value = ((int)VOLTAGE).ToString() + " V";
            ResultSet.Results.Add(idResult);

            NumericResultFormat riseu = Format(MIC.MIC2510.Ranges.MIC2510UisoVoltageRanges, dane.Uiso);
            idResult = new Result();
            idResult.Identificator = ResultID + 2;
            idResult.Value = riseu.Value + " " + riseu.Unit;
            ResultSet.Results.Add(idResult);


            NumericResultFormat current = Format(MIC.MIC2510.Ranges.MIC2510CurrentRanges, dane.IL);
            idResult = new Result();
            idResult.Identificator = ResultID + 3;
            idResult.Value = current.Value + " " + current.Unit;
            ResultSet.Results.Add(idResult);

            // AB1 and AB2 follow the same rule as the two-wire path, but the over-range test for
            // both uses the AutoISO table on the t2 point's resistance.
            if (dane.AB1 != 0)
            {
                NumericResultFormat abf = Format(MIC.MIC2510.Ranges.MIC2510AbsorptionCoefRanges, dane.AB1);
                idResult = new Result();
                idResult.Identificator = ResultID + 4;
                NumericResultFormat rf = Format(MIC.MIC2510.Ranges.MIC2510RisoAutoISORanges, dane.MesPoint_t2.Resistance);
                if (rf.Value.Contains(">"))
                {
                    idResult.Value = "---";
                }
                else
                {
                    idResult.Value = abf.Value;
                }
                ResultSet.Results.Add(idResult);
            }
            else
            {
                idResult = new Result();
                idResult.Identificator = ResultID + 4;
                idResult.Value = "---";
                ResultSet.Results.Add(idResult);
            }
            if (dane.AB2 != 0)
            {
                NumericResultFormat abf2 = Format(MIC.MIC2510.Ranges.MIC2510AbsorptionCoefRanges, dane.AB2);
                idResult = new Result();
                idResult.Identificator = ResultID + 5;
                NumericResultFormat rf;
                rf = Format(MIC.MIC2510.Ranges.MIC2510RisoAutoISORanges, dane.MesPoint_t2.Resistance);
                if (rf.Value.Contains(">"))
                {
                    idResult.Value = "---";
                }
                else
                {
                    idResult.Value = abf2.Value; ;
                }
                ResultSet.Results.Add(idResult);
            }
            else
            {
                idResult = new Result();
                idResult.Identificator = ResultID + 5;
                idResult.Value = "---";
                ResultSet.Results.Add(idResult);
            }
            // Below the lowest capacitance range, the formatted minimum is shown with "<" in
            // front.
            if (dane.Capacitance < MIC.MIC2510.Ranges.MIC2510CapRanges[0].MinValue)
            {
                NumericResultFormat cap = Format(MIC.MIC2510.Ranges.MIC2510CapRanges, MIC.MIC2510.Ranges.MIC2510CapRanges[0].MinValue);
                idResult = new Result();
                idResult.Identificator = ResultID + 6;
                idResult.Value = "<" + cap.Value + " " + cap.Unit;
                ResultSet.Results.Add(idResult);
            }
            else
            {
                NumericResultFormat cap = Format(MIC.MIC2510.Ranges.MIC2510CapRanges, dane.Capacitance);
                idResult = new Result();
                idResult.Identificator = ResultID + 6;
                idResult.Value = cap.Value + " " + cap.Unit;
                ResultSet.Results.Add(idResult);
            }
            idResult = new Result();
            idResult.Identificator = ResultID + 7;
            idResult.Value = dane.Noise == true ? "YES" : "NO";
            ResultSet.Results.Add(idResult);
            // At 3600 seconds or more the pair's time shows as "---".
            if (dane.Time >= 3600)
            {
                idResult = new Result();
                idResult.Identificator = ResultID + 8;
                idResult.Value = "---";
            }
            else
            {
                idResult = new Result();
                idResult.Identificator = ResultID + 8;
                idResult.Value = dane.Time.ToString() + " s";
            }
            ResultSet.Results.Add(idResult);
            // Points t1, t2 and t3 use the offsets MeaspointID + 0 to 3, + 4 to 7 and + 8 to 11. A
            // point marked Empty leaves its four identifiers unused.
            if (!dane.MesPoint_t1.Empty)
            {
                riso = Format(MIC.MIC2510.Ranges.MIC2510RisoAutoISORanges, dane.MesPoint_t1.Resistance);
                idResult = new Result();
                idResult.Identificator = MeaspointID;
                idResult.Value = riso.Value + " " + riso.Unit;
                ResultSet.Results.Add(idResult);
                current = Format(MIC.MIC2510.Ranges.MIC2510CurrentRanges, dane.MesPoint_t1.Current);
                idResult = new Result();
                idResult.Identificator = MeaspointID + 1;
                idResult.Value = current.Value + " " + current.Unit;
                ResultSet.Results.Add(idResult);
                idResult = new Result();
                idResult.Identificator = MeaspointID + 2;
                idResult.Value = dane.MesPoint_t1.Noise == true ? "YES" : "NO";
                ResultSet.Results.Add(idResult);

                // Here each point's own Time decides between "---" and the seconds value.
                if (dane.MesPoint_t1.Time >= 3600)
                {
                    idResult = new Result();
                    idResult.Identificator = MeaspointID + 3;
                    idResult.Value = "---";
                }
                else
                {
                    idResult = new Result();
                    idResult.Identificator = MeaspointID + 3;
                    idResult.Value = dane.MesPoint_t1.Time.ToString() + " s";
                }
                ResultSet.Results.Add(idResult);
            }
            if (!dane.MesPoint_t2.Empty)
            {
                riso = Format(MIC.MIC2510.Ranges.MIC2510RisoAutoISORanges, dane.MesPoint_t2.Resistance);
                idResult = new Result();
                idResult.Identificator = MeaspointID + 4;
                idResult.Value = riso.Value + " " + riso.Unit;
                ResultSet.Results.Add(idResult);
                current = Format(MIC.MIC2510.Ranges.MIC2510CurrentRanges, dane.MesPoint_t2.Current);
                idResult = new Result();
                idResult.Identificator = MeaspointID + 5;
                idResult.Value = current.Value + " " + current.Unit;
                ResultSet.Results.Add(idResult);
                idResult = new Result();
                idResult.Identificator = MeaspointID + 6;
                idResult.Value = dane.MesPoint_t2.Noise == true ? "YES" : "NO";
                ResultSet.Results.Add(idResult);

                if (dane.MesPoint_t2.Time >= 3600)
                {
                    idResult = new Result();
                    idResult.Identificator = MeaspointID + 7;
                    idResult.Value = "---";
                }
                else
                {
                    idResult = new Result();
                    idResult.Identificator = MeaspointID + 7;
                    idResult.Value = dane.MesPoint_t2.Time.ToString() + " s";
                }
                ResultSet.Results.Add(idResult);
            }
            if (!dane.MesPoint_t3.Empty)
            {
                riso = Format(MIC.MIC2510.Ranges.MIC2510RisoAutoISORanges, dane.MesPoint_t3.Resistance);
                idResult = new Result();
                idResult.Identificator = MeaspointID + 8;
                idResult.Value = riso.Value + " " + riso.Unit;
                ResultSet.Results.Add(idResult);
                current = Format(MIC.MIC2510.Ranges.MIC2510CurrentRanges, dane.MesPoint_t3.Current);
                idResult = new Result();
                idResult.Identificator = MeaspointID + 9;
                idResult.Value = current.Value + " " + current.Unit;
                ResultSet.Results.Add(idResult);
                idResult = new Result();
                idResult.Identificator = MeaspointID + 10;
                idResult.Value = dane.MesPoint_t3.Noise == true ? "YES" : "NO";
                ResultSet.Results.Add(idResult);

                if (dane.MesPoint_t3.Time >= 3600)
                {
                    idResult = new Result();
                    idResult.Identificator = MeaspointID + 11;
                    idResult.Value = "---";
                }
                else
                {
                    idResult = new Result();
                    idResult.Identificator = MeaspointID + 11;
                    idResult.Value = dane.MesPoint_t3.Time.ToString() + " s";
                }
                ResultSet.Results.Add(idResult);
            }
            return ResultSet;

        }

        /// <summary>
        /// Picks a resistance display table by test voltage. For every band except the top one it
        /// also sets the last range's MaxValue to the voltage divided by 1e-9, which is the ceiling
        /// Format uses for over-range text.
        /// </summary>
        public NumericResultRangeFormat [] RisoRanges (float voltage)
        {
            NumericResultRangeFormat [] selected = null;
            if (voltage <= 100)
            {
                selected = MIC.MIC2510.Ranges.MIC2510Riso100VRanges;
                // For example, 100 V gives a ceiling of 100 / 1e-9 = 1e11, and 500 V gives 5e11.
                selected[selected.Length-1].MaxValue = voltage / 1.0E-9f;
            } 
            else if (voltage <= 250)
            {
                selected = MIC.MIC2510.Ranges.MIC2510Riso250VRanges;
                selected[selected.Length - 1].MaxValue = voltage / 1.0E-9f;
            }
            else if (voltage < 1000)
            {
                // This band stops below 1000, so exactly 1000 V falls into the next band.
                selected = MIC.MIC2510.Ranges.MIC2510Riso500VRanges;
                selected[selected.Length - 1].MaxValue = voltage / 1.0E-9f;
            }
            else if (voltage <= 2000)
            {
                selected = MIC.MIC2510.Ranges.MIC2510Riso1000V2500VRanges;
                selected[selected.Length - 1].MaxValue = voltage / 1.0E-9f;

            }
            else if (voltage <= 2500)
            {
                // Between 2000 and 2500 V the same table is used, but its top MaxValue is not
                // changed, so it keeps whatever value it already has.
                selected = MIC.MIC2510.Ranges.MIC2510Riso1000V2500VRanges;
            }
            // Voltages above 2500 and NaN match no branch, so the result is null.
            return selected;
        }

        /// <summary>
        /// Decoded flags from section 0, read by the decode pass to decide which sections to trust
        /// and by the output pass to decide which groups to write.
        /// </summary>
        public BASICflags BASIC;

        /// <summary>
        /// Test voltage from section 1. It picks the resistance table and is printed as whole
        /// volts.
        /// </summary>
        public float VOLTAGE;

        /// <summary>
        /// Contact resistance from section 2, used only when BASIC marks it measured.
        /// </summary>
        public float RCONT;

        /// <summary>
        /// Temperature from section 3, already divided by 10.
        /// </summary>
        public float TEMP;

        /// <summary>
        /// Insulation data from section 4: the wiring, the per-pair readings and the optional
        /// characteristic points.
        /// </summary>
        public RISOmain RISO;

        public float UNOISE;

        protected List<byte> m_ResultsDataList = new List<byte>();

        protected int BASIC_RESULT_SET_SIZE;

        protected int VOLTAGE_RESULT_SET_SIZE;

        protected int RCONT_RESULT_SET_SIZE;

        protected int TEMP_RESULT_SET_SIZE;

        protected int RISO_RESULT_SET_SIZE;

        protected int UNOISE_RESULT_SET_SIZE;

        protected int BASIC_RESULT_SET_OFFSET;

        protected int VOLTAGE_RESULT_SET_OFFSET;

        protected int RCONT_RESULT_SET_OFFSET;

        protected int TEMP_RESULT_SET_OFFSET;

        protected int RISO_RESULT_SET_OFFSET;

        protected int UNOISE_RESULT_SET_OFFSET;

        /// <summary>
        /// m_ResultSetSize and m_ResultSetOffset are parallel arrays indexed by section number and
        /// rebuilt by Init.
        /// </summary>
        protected int[] m_ResultSetSize;

        protected int[] m_ResultSetOffset;

        /// <summary>
        /// Turns a number into display text using the first range that holds it. It returns "error"
        /// for NaN or infinity, "UFL" below the lowest range, and "&gt;" followed by the top
        /// range's limit for anything else no range holds.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0f);
            }
            int num = 0;
            // The table must not be empty and its first entry must be the lowest. The underflow
            // test only compares against ranges[0].MinValue, so a value in a gap between ranges is
            // reported as over-range.
            float minValue = ranges[0].MinValue;
            // A linear search for the first range with MinValue inclusive and MaxValue exclusive,
            // so the order of the table decides ties at shared limits.
            while (num < ranges.Length)
            {
                if (ranges[num].MinValue <= value && value < ranges[num].MaxValue)
                {
                    break;
                }
                num++;
            }
            // Fixed settings give "." as the decimal mark and no thousands separator, so 1234.5
            // with two decimals becomes "1234.50", not "1,234.50".
            CultureInfo cultureInfo = new CultureInfo("en-US");
            cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
            cultureInfo.NumberFormat.NumberGroupSeparator = "";
            if (num == ranges.Length)
            {
                if (value < minValue)
                {
                    return new NumericResultFormat("UFL", "", 1f);
                }
                NumericResultRangeFormat numericResultRangeFormat = ranges[ranges.Length - 1];
                // Half a step of the top range's resolution is subtracted from its scaled limit.
                // With MaxValue 5e11, Multiplicity 1e9 and Resolution 1 this gives 500 - 0.05 =
                // 499.95, which is then formatted with one decimal.
                float num2 = 0.5f / (float)Math.Pow(10.0, (double)numericResultRangeFormat.Resolution);
                return new NumericResultFormat(">" + (numericResultRangeFormat.MaxValue / numericResultRangeFormat.Multiplicity - num2).ToString("N" + numericResultRangeFormat.Resolution.ToString(), cultureInfo), numericResultRangeFormat.Unit, 1f);
            }
            else
            {
                // The value is scaled down by the range's Multiplicity. The returned format
                // carries that Multiplicity, while the out-of-range results carry 1 and the error
                // result carries 0.
                value /= ranges[num].Multiplicity;
                return new NumericResultFormat(value.ToString("N" + ranges[num].Resolution.ToString(), cultureInfo), ranges[num].Unit, ranges[num].Multiplicity);
            }
        }

        /// <summary>
        /// Sets the section sizes and derives each offset as the previous offset plus the previous
        /// size, so changing one size moves every section after it.
        /// </summary>
        protected void Init()
        {

            this.BASIC_RESULT_SET_SIZE = 2;
            this.VOLTAGE_RESULT_SET_SIZE = 2;
            this.RCONT_RESULT_SET_SIZE = 4;
            this.TEMP_RESULT_SET_SIZE = 2;
            this.RISO_RESULT_SET_SIZE = 480;
            this.UNOISE_RESULT_SET_SIZE = 4;
            this.BASIC_RESULT_SET_OFFSET = 0;
            // With the sizes above, the offsets are 0, 2, 4, 8, 10 and 490, and the block ends at
            // 494.
            this.VOLTAGE_RESULT_SET_OFFSET = this.BASIC_RESULT_SET_OFFSET + this.BASIC_RESULT_SET_SIZE;
            this.RCONT_RESULT_SET_OFFSET = this.VOLTAGE_RESULT_SET_OFFSET + this.VOLTAGE_RESULT_SET_SIZE;
            this.TEMP_RESULT_SET_OFFSET = this.RCONT_RESULT_SET_OFFSET + this.RCONT_RESULT_SET_SIZE;
            this.RISO_RESULT_SET_OFFSET = this.TEMP_RESULT_SET_OFFSET + this.TEMP_RESULT_SET_SIZE;
            this.UNOISE_RESULT_SET_OFFSET = this.RISO_RESULT_SET_OFFSET + this.RISO_RESULT_SET_SIZE;
            // The order of both arrays fixes the section numbers that the switch in ParseData
            // uses.
            this.m_ResultSetSize = new int[]
            {
        this.BASIC_RESULT_SET_SIZE,
        this.VOLTAGE_RESULT_SET_SIZE,
        this.RCONT_RESULT_SET_SIZE,
        this.TEMP_RESULT_SET_SIZE,
        this.RISO_RESULT_SET_SIZE,
        this.UNOISE_RESULT_SET_SIZE
            };
            this.m_ResultSetOffset = new int[]
            {
        this.BASIC_RESULT_SET_OFFSET,
        this.VOLTAGE_RESULT_SET_OFFSET,
        this.RCONT_RESULT_SET_OFFSET,
        this.TEMP_RESULT_SET_OFFSET,
        this.RISO_RESULT_SET_OFFSET,
        this.UNOISE_RESULT_SET_OFFSET
            };
        }
    }
}
