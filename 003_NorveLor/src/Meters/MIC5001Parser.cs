/*
 * Decodes a MIC-5001 meter's identification reply and one stored measurement record into a list of
 * named, formatted results. ParseData first calls Init to lay out nine fixed byte slots, copies
 * each slot out of the record and decodes it into the public fields in slot order, so the flag
 * word in slot 0 is read before the slots it gates. It then turns the insulation readings, from
 * either a plain insulation test or a ramp test, into Result entries whose text comes from Format,
 * using resistance range tables picked by RisoRanges. Each entry is then named from a localized
 * header table. The decoded fields live on the instance and are not cleared between calls, so
 * values from an earlier record can remain.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using NorveLor.Structures.Base;
using NorveLor.Meters.MIC.MIC2510;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    class MIC5001Parser
    {
        protected int CELL_SIZE = 494;
        protected int MAX_BANK = 10;
        protected int MAX_CELL = 99;
        protected int MAX_SLOT = 5;
        /// <summary>
        /// Number of byte slots in a record; it has to match the nine entries Init puts in
        /// m_ResultSetSize and m_ResultSetOffset and the switch cases 0 to 8 in ParseData.
        /// </summary>
        protected int SLOTS_COUNT = 9;

        /// <summary>
        /// Flag word decoded from slot 0; ParseData reads its flags to decide which later slots are
        /// decoded and which result groups are built.
        /// </summary>
        public NorveLor.Meters.MIC.MIC2510.BASICflags BASIC;
        /// <summary>
        /// Test voltage from slot 1, read as a signed 16-bit integer and held as a float; it is
        /// reported as a whole number of volts.
        /// </summary>
        public float VOLTAGE;
        /// <summary>
        /// Continuity resistance from slot 2, updated only when the flag word reports it as
        /// measured.
        /// </summary>
        public float RCONT;
        /// <summary>
        /// Temperature from slot 3, stored in tenths and scaled to whole units when decoded.
        /// </summary>
        public float TEMP;
        /// <summary>
        /// Insulation readings decoded from the 448-byte slot 4 whenever an insulation test or a
        /// ramp test is flagged.
        /// </summary>
        public NorveLor.Meters.MIC.MIC2510.RISOmain RISO;
        /// <summary>
        /// Starting voltage of the ramp test (slot 5); with the rate below it gives the voltage at
        /// each characteristic point.
        /// </summary>
        public float RampTestVoltInit;
        /// <summary>
        /// Ramp rate (slot 6); multiplied by a point's time in seconds and added to the starting
        /// voltage.
        /// </summary>
        public float RampTestVoltIncreasePerSecond;
        public float RampVoltageBreakDown;
        public float RampResistanceBreakDown;

        protected List<byte> m_ResultsDataList;

        /// <summary>
        /// Byte length of each slot; Init sets these values on every parse.
        /// </summary>
        protected int BASIC_RESULT_SET_SIZE;
        protected int VOLTAGE_RESULT_SET_SIZE;
        protected int RCONT_RESULT_SET_SIZE;
        protected int TEMP_RESULT_SET_SIZE;
        protected int RISO_RESULT_SET_SIZE;

        //new RISO 2510
        protected int RampTestVoltInit_RESULT_SET_SIZE;
        protected int RampTestVoltIncreasePerSecond_RESULT_SET_SIZE;
        protected int RampVoltageBreakDown_RESULT_SET_SIZE;
        protected int RampResistanceBreakDown_RESULT_SET_SIZE;

        /// <summary>
        /// Byte position of each slot within the record; each one is the previous offset plus the
        /// previous size, as set in Init.
        /// </summary>
        protected int BASIC_RESULT_SET_OFFSET;
        protected int VOLTAGE_RESULT_SET_OFFSET;
        protected int RCONT_RESULT_SET_OFFSET;
        protected int TEMP_RESULT_SET_OFFSET;
        protected int RISO_RESULT_SET_OFFSET;

        //new RISO 2510
        protected int RampTestVoltInit_RESULT_SET_OFFSET;
        protected int RampTestVoltIncreasePerSecond_RESULT_SET_OFFSET;
        protected int RampVoltageBreakDown_RESULT_SET_OFFSET;
        protected int RampResistanceBreakDown_RESULT_SET_OFFSET;

        /// <summary>
        /// Sizes indexed by slot number; index n has to describe the same slot that case n of the
        /// switch in ParseData decodes.
        /// </summary>
        protected int[] m_ResultSetSize;
        /// <summary>
        /// Offsets indexed by slot number, in the same order as m_ResultSetSize.
        /// </summary>
        protected int[] m_ResultSetOffset; 

        /// <summary>
        /// Checks whether an identification reply comes from a MIC-5001 and returns its name and
        /// software version, or null when the reply is too short or names another model.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // The version is read from characters 10 to 13, so fewer than 14 bytes cannot hold it.
            if (data.Length < 14)
                return null;

            MeterBasicInformation basicInformation = new MeterBasicInformation();
            
            // Each byte becomes one ASCII character, so character positions match byte positions.
            string returndata = Encoding.ASCII.GetString(data);
            // Logs every reply it checks, through the error log, whether or not the reply matches.
            Program_Log.LogError("Search: " + returndata + ": MIC-5001");

            // Only the first eight characters are compared; characters 8 and 9 are skipped and the
            // version starts at index 10.
            if (returndata.Substring(0, 8) != "MIC-5001")
                return null;

            basicInformation.MeterName = returndata.Substring(0, 8);
            basicInformation.SoftwareVersion = returndata.Substring(10, 4);
            return basicInformation;
        }

        /// <summary>
        /// Turns one raw record into a ResultSet. It first cuts the record into slots and decodes
        /// them into fields, then builds the insulation or ramp-test entries, and finally names
        /// every entry. Any exception on the way, such as a record shorter than the slot layout
        /// needs, is logged and gives an empty ResultSet.
        /// </summary>
        public ResultSet ParseData(byte[] data, StructureConfig config)
        {
            try
            {
                // Rebuilds the slot layout before it is used below; without this the size and
                // offset arrays are null on the first call.
                Init();
                ResultsSetData[] resultSetsData = new ResultsSetData[SLOTS_COUNT];
                ResultSet result;
                NumericResultFormat numericValue;
                Result resultItem;
                MetersXmlHandler localization;

                if (data != null)
                {
                    // A record that begins with these three bytes is treated as holding no result,
                    // and an empty set is returned at once.
                    if (data[0] == 0xFF && data[1] == 0xF0 && data[2] == 0x1E)
                        return new ResultSet();

                    // Copies each slot into its own array. The last slot ends at byte 474, so a
                    // shorter record makes Array.Copy throw, and the catch below then returns an
                    // empty set.
                    for (int t = 0; t < SLOTS_COUNT; t++)
                    {
                        int resultSizeCurrent = m_ResultSetSize[t];
                        int resultOffsetCurrent = m_ResultSetOffset[t];
                        byte[] localData = new byte[resultSizeCurrent];
                        Array.Copy(data, resultOffsetCurrent, localData, 0, resultSizeCurrent);
                        // Each slot is wrapped with a second argument of 0; the decoders below
                        // take their timestamp from this wrapper.
                        resultSetsData[t] = new ResultsSetData(localData, 0);
                    }
                }

                // If data was null no slot was filled, so nothing is decoded here and the report
                // below is built from whatever the fields still hold from an earlier call.
                for (int s = 0; s < resultSetsData.Length; s++)
                {
                    if (resultSetsData[s] != null && resultSetsData[s].Data != null)
                    {
                        // Slots are handled in index order, which puts BASIC in place before cases
                        // 2 to 4 test its flags.
                        switch (s)
                        {
                            case 0:
                                BASIC = new NorveLor.Meters.MIC.MIC2510.BASICflags(resultSetsData[s].Data, resultSetsData[s].TimeStamp);
                                break;
                            case 1:
                                // BitConverter reads in the byte order of the machine running the
                                // code.
                                VOLTAGE = BitConverter.ToInt16(resultSetsData[s].Data, 0);
                                break;
                            case 2:
                                if (BASIC != null && BASIC.RcontMeasured)
                                {
                                    // When the continuity flag is clear, RCONT keeps the value
                                    // from an earlier call.
                                    RCONT = BitConverter.ToSingle(resultSetsData[s].Data, 0);
                                }
                                break;
                            case 3:
                                if (BASIC != null && BASIC.TemperatureMeasured)
                                {
                                    // A raw value of 235, for example, becomes 23.5 after the
                                    // division on the next line.
                                    TEMP = BitConverter.ToInt16(resultSetsData[s].Data, 0);
                                    TEMP /= 10.0f;
                                }
                                break;
                            case 4:
                                if (BASIC != null && (BASIC.RisoMeasured || BASIC.RampTestMeasured))
                                {
                                    // The RISO decoder also needs the auto mode, the wire setting
                                    // and the number of characteristic points from the flag word.
                                    RISO = new RISOmain(resultSetsData[s].Data, resultSetsData[s].TimeStamp, BASIC.AutoIso, BASIC.Wires, BASIC.CharateristicPointsCount);
                                }
                                break;
                            case 5:
                                // Slots 5 to 8 are decoded on every record, whatever the flags
                                // say.
                                RampTestVoltInit = BitConverter.ToSingle(resultSetsData[s].Data, 0);
                                break;
                            case 6:
                                RampTestVoltIncreasePerSecond = BitConverter.ToSingle(resultSetsData[s].Data, 0);
                                break;
                            case 7:
                                RampVoltageBreakDown = BitConverter.ToSingle(resultSetsData[s].Data, 0);
                                break;
                            case 8:
                                RampResistanceBreakDown = BitConverter.ToSingle(resultSetsData[s].Data, 0);
                                break;
                        }

                    }
                }

                // Entries are added in display order; the naming step at the end keeps this order.
                result = new ResultSet();

                //Insulation parameters
                if (BASIC != null && BASIC.RisoMeasured && RISO.Wires == RisoWiresMIC2510.ISO2500_2WIRE)
                {
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO;
                    resultItem.Value = ResultIdentificator.function.ToString();
                    result.Results.Add(resultItem);
                    // The resistance range table depends on the measured test voltage, and the
                    // same table is used for the main reading, the t1 to t3 points and the
                    // characteristic.
                    NumericResultRangeFormat[] RISORangesActive = RisoRanges(RISO.wiresPair[0].Uiso);
                    numericValue = Format(RISORangesActive, RISO.wiresPair[0].Riso);
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO_RISO;
                    resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                    result.Results.Add(resultItem);
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO_UN;
                    // The float is cut to an int, so 499.9 is shown as 499 V.
                    resultItem.Value = ((int)VOLTAGE).ToString() + " V";
                    result.Results.Add(resultItem);
                    numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510UisoVoltageRanges, RISO.wiresPair[0].Uiso);
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO_UISO;
                    resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                    result.Results.Add(resultItem);
                    numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].IL);
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO_IL;
                    resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                    result.Results.Add(resultItem);

                    // A coefficient of 0 shows "---". A nonzero one also shows "---" when the t2
                    // resistance formats as an over-range ">" reading.
                    if (RISO.wiresPair[0].AB1 != 0)
                    {
                        numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510AbsorptionCoefRanges, RISO.wiresPair[0].AB1);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_AB1;
                        if (Format(RISORangesActive, RISO.wiresPair[0].MesPoint_t2.Resistance).Value.Contains(">"))
                        {
                            resultItem.Value = "---";
                        }
                        else
                        {
                            resultItem.Value = numericValue.Value;
                        }
                        result.Results.Add(resultItem);
                    }
                    else
                    {
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_AB1;
                        resultItem.Value = "---";
                        result.Results.Add(resultItem);
                    }

                    if (RISO.wiresPair[0].AB2 != 0)
                    {
                        numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510AbsorptionCoefRanges, RISO.wiresPair[0].AB2);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_AB2;
                        if (Format(RISORangesActive, RISO.wiresPair[0].MesPoint_t2.Resistance).Value.Contains(">"))
                        {
                            resultItem.Value = "---";
                        }
                        else
                        {
                            resultItem.Value = numericValue.Value;
                        }
                        result.Results.Add(resultItem);
                    }
                    else
                    {
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_AB2;
                        resultItem.Value = "---";
                        result.Results.Add(resultItem);
                    }
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO_NOISE;
                    resultItem.Value = RISO.wiresPair[0].Noise ? "YES" : "NO";
                    result.Results.Add(resultItem);
                    // A time of 3600 s or more shows "---" in place of the number of seconds.
                    if (RISO.wiresPair[0].Time >= 3600)
                    {
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.TIME;
                        resultItem.Value = "---";
                    }
                    else
                    {
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.TIME;
                        resultItem.Value = RISO.wiresPair[0].Time + " s";
                    }
                    result.Results.Add(resultItem);

                    // Each of the three timed points is reported only when its record is not
                    // marked Empty. The time cut-off for each point tests the pair's overall Time,
                    // as for the TIME entry.
                    if (!RISO.wiresPair[0].MesPoint_t1.Empty)
                    {
                        numericValue = Format(RISORangesActive, RISO.wiresPair[0].MesPoint_t1.Resistance);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_RISO_t1;
                        resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                        result.Results.Add(resultItem);
                        numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].MesPoint_t1.Current);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_IL_t1;
                        resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                        result.Results.Add(resultItem);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_NOISE_t1;
                        resultItem.Value = RISO.wiresPair[0].MesPoint_t1.Noise ? "YES" : "NO";
                        result.Results.Add(resultItem);
                        if (RISO.wiresPair[0].Time >= 3600)
                        {
                            resultItem = new Result();
                            resultItem.Identificator = ResultIdentificator.RISO_TIME_t1;
                            resultItem.Value = "---";
                        }
                        else
                        {
                            resultItem = new Result();
                            resultItem.Identificator = ResultIdentificator.RISO_TIME_t1;
                            resultItem.Value = RISO.wiresPair[0].MesPoint_t1.Time + " s";
                        }
                        result.Results.Add(resultItem);
                    }
                    if (!RISO.wiresPair[0].MesPoint_t2.Empty)
                    {
                        numericValue = Format(RISORangesActive, RISO.wiresPair[0].MesPoint_t2.Resistance);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_RISO_t2;
                        resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                        result.Results.Add(resultItem);
                        numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].MesPoint_t2.Current);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_IL_t2;
                        resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                        result.Results.Add(resultItem);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_NOISE_t2;
                        resultItem.Value = RISO.wiresPair[0].MesPoint_t2.Noise ? "YES" : "NO";
                        result.Results.Add(resultItem);
                        if (RISO.wiresPair[0].Time >= 3600)
                        {
                            resultItem = new Result();
                            resultItem.Identificator = ResultIdentificator.RISO_TIME_t2;
                            resultItem.Value = "---";
                        }
                        else
                        {
                            resultItem = new Result();
                            resultItem.Identificator = ResultIdentificator.RISO_TIME_t2;
                            resultItem.Value = RISO.wiresPair[0].MesPoint_t2.Time + " s";
                        }
                        result.Results.Add(resultItem);
                    }
                    if (!RISO.wiresPair[0].MesPoint_t3.Empty)
                    {
                        numericValue = Format(RISORangesActive, RISO.wiresPair[0].MesPoint_t3.Resistance);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_RISO_t3;
                        resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                        result.Results.Add(resultItem);
                        numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].MesPoint_t3.Current);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_IL_t3;
                        resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                        result.Results.Add(resultItem);
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISO_NOISE_t3;
                        resultItem.Value = RISO.wiresPair[0].MesPoint_t3.Noise ? "YES" : "NO";
                        result.Results.Add(resultItem);
                        if (RISO.wiresPair[0].Time >= 3600)
                        {
                            resultItem = new Result();
                            resultItem.Identificator = ResultIdentificator.RISO_TIME_t3;
                            resultItem.Value = "---";
                        }
                        else
                        {
                            resultItem = new Result();
                            resultItem.Identificator = ResultIdentificator.RISO_TIME_t3;
                            resultItem.Value = RISO.wiresPair[0].MesPoint_t3.Time + " s";
                        }
                        result.Results.Add(resultItem);
                    }
                    //Riso Characteristic
                    ResultIdentificator RISOCHAR_RISO_t1 = ResultIdentificator.RISOCHAR_RISO_t1;
                    ResultIdentificator RISOCHAR_IL_t1 = ResultIdentificator.RISOCHAR_IL_t1;
                    ResultIdentificator RISOCHAR_TIME_t1 = ResultIdentificator.RISOCHAR_TIME_t1;
                    if (RISO.characteristic != null)
                    {
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISOCHAR;
                        resultItem.Value = ResultIdentificator.function.ToString();
                        result.Results.Add(resultItem);
                        // Every point of the characteristic produces three entries: resistance,
                        // current and time.
                        for (int d1 = 0; d1 < RISO.characteristic.Length; d1++)
                        {
                            numericValue = Format(RISORangesActive, RISO.characteristic[d1].Resistance);
                            resultItem = new Result();
                            resultItem.Identificator = RISOCHAR_RISO_t1 + d1 * 3;
                            resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                            result.Results.Add(resultItem);
                            numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.characteristic[d1].Current);
                            resultItem = new Result();
                            resultItem.Identificator = RISOCHAR_IL_t1 + d1 * 3;
                            resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                            result.Results.Add(resultItem);
                            if (RISO.characteristic[d1].Time >= 3600)
                            {
                                numericValue.Value = "----";
                                numericValue.Unit = string.Empty;
                            }
                            resultItem = new Result();
                            resultItem.Identificator = RISOCHAR_TIME_t1 + d1 * 3;
                            // The time is always written as plain seconds here, whatever its size.
                            resultItem.Value = RISO.characteristic[d1].Time + " s";
                            result.Results.Add(resultItem);
                        }
                    }
                }

                //Riso ramp test parameters
                if (BASIC != null && BASIC.RampTestMeasured && RISO.Wires == RisoWiresMIC2510.ISO2500_2WIRE)
                {
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISORAMP;
                    resultItem.Value = ResultIdentificator.function.ToString();
                    result.Results.Add(resultItem);
                    NumericResultRangeFormat[] RISORangesActive = RisoRanges(RISO.wiresPair[0].Uiso);
                    numericValue = Format(RISORangesActive, RISO.wiresPair[0].Riso);
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO_RISO;
                    resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                    result.Results.Add(resultItem);
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO_UN;
                    resultItem.Value = ((int)VOLTAGE).ToString() + " V";
                    result.Results.Add(resultItem);
                    numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510UisoVoltageRanges, RISO.wiresPair[0].Uiso);
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO_UISO;
                    resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                    result.Results.Add(resultItem);
                    numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.wiresPair[0].IL);
                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO_IL;
                    resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                    result.Results.Add(resultItem);

                    resultItem = new Result();
                    resultItem.Identificator = ResultIdentificator.RISO_NOISE;
                    resultItem.Value = RISO.wiresPair[0].Noise ? "YES" : "NO";
                    result.Results.Add(resultItem);
                    if (RISO.wiresPair[0].Time >= 3600)
                    {
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.TIME;
                        resultItem.Value = "---";
                    }
                    else
                    {
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.TIME;
                        resultItem.Value = RISO.wiresPair[0].Time + " s";
                    }
                    result.Results.Add(resultItem);

                    //Characteristic for Riso ramp test
                    ResultIdentificator RISORAMPCHAR_RISO_t1 = ResultIdentificator.RISOCHAR_RISO_t1;
                    ResultIdentificator RISORAMPCHAR_IL_t1 = ResultIdentificator.RISOCHAR_IL_t1;
                    ResultIdentificator RISORAMPCHAR_TIME_t1 = ResultIdentificator.RISOCHAR_TIME_t1;
                    // Voltage entries for ramp points step by one identifier per point (UISO_t1 +
                    // d1), while resistance, current and time step by three.
                    ResultIdentificator RISORAMPCHAR_UISO_t1 = ResultIdentificator.RISOCHAR_UISO_t1;
                    if (RISO.characteristic != null)
                    {
                        resultItem = new Result();
                        resultItem.Identificator = ResultIdentificator.RISORAMPCHAR;
                        resultItem.Value = ResultIdentificator.function.ToString();
                        result.Results.Add(resultItem);
                        for (int d1 = 0; d1 < RISO.characteristic.Length; d1++)
                        {
                            // For points at up to 3600 s, the voltage at that moment is calculated
                            // from the ramp settings. That voltage is reported and selects the
                            // range table used for the point's resistance.
                            if (RISO.characteristic[d1].Time <= 3600)
                            {
                                // For example, a start of 500 V rising 10 V/s gives 500 + 30 * 10
                                // = 800 V for a point at 30 s, which RisoRanges maps to the
                                // 500–900 V table.
                                float Uiso_local = (RampTestVoltInit + (RISO.characteristic[d1].Time * RampTestVoltIncreasePerSecond));
                                RISORangesActive = RisoRanges(Uiso_local);

                                resultItem = new Result();
                                resultItem.Identificator = RISORAMPCHAR_UISO_t1 + d1;
                                numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510UisoVoltageRanges, Uiso_local);
                                resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                                result.Results.Add(resultItem);

                            }
                            // A point above 3600 s has no voltage entry and is formatted with the
                            // table chosen for the previous point, or with the main-reading table
                            // if no point has chosen one yet.
                            numericValue = Format(RISORangesActive, RISO.characteristic[d1].Resistance);
                            resultItem = new Result();
                            resultItem.Identificator = RISORAMPCHAR_RISO_t1 + d1 * 3;
                            resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                            result.Results.Add(resultItem);
                            numericValue = Format(NorveLor.Meters.MIC.MIC2510.Ranges.MIC2510CurrentRanges, RISO.characteristic[d1].Current);
                            resultItem = new Result();
                            resultItem.Identificator = RISORAMPCHAR_IL_t1 + d1 * 3;
                            resultItem.Value = (numericValue.Value + " " + numericValue.Unit);
                            result.Results.Add(resultItem);
                            if (RISO.characteristic[d1].Time >= 3600)
                            {
                                numericValue.Value = "----";
                                numericValue.Unit = string.Empty;
                            }
                            resultItem = new Result();
                            resultItem.Identificator = RISORAMPCHAR_TIME_t1 + d1 * 3;
                            resultItem.Value = RISO.characteristic[d1].Time + " s";
                            result.Results.Add(resultItem);

                        }
                    }
                }
                // Each entry's display name is looked up in the "header" localization table, using
                // the name of its identifier as the key.
                localization = new MetersXmlHandler("header");
                for (int l = 0; l < result.Results.Count; l++)
                {
                    result.Results[l].Name = localization.GetHeaderName(result.Results[l].Identificator.ToString());
                }
                return result;
            }
            catch (Exception)
            {
                // Every failure gives the same empty result, so the log line is the only sign that
                // decoding failed.
                Program_Log.LogError(" Parser Error");
                return new ResultSet();
            }
        }

        /* Range change method */
        public NumericResultRangeFormat[] RisoRanges(float voltage)
        {
            NumericResultRangeFormat[] RISORangesActive = null;
            // Rounds the voltage down to a multiple of 10 before the table is chosen. 2537.8 V
            // becomes 2530 V, which is above 2400 V, so the 2500 V table is used.
            voltage = ((int)(voltage / 10)) * 10;
            // Voltage divided by 1e-9, i.e. multiplied by 1e9: 2530 V gives a limit of 2.53e12,
            // and 505 V, rounded to 500 V, gives 5e11.
            float hardLimit = voltage / 0.000000001f;
            if (voltage <= 100)
                RISORangesActive = NorveLor.Meters.MIC.MIC2510.Ranges.MIC2501Riso100VRanges;
            else if (voltage <= 400)
                RISORangesActive = NorveLor.Meters.MIC.MIC2510.Ranges.MIC2501Riso200V400VRanges;
            else if (voltage <= 900)
                RISORangesActive = NorveLor.Meters.MIC.MIC2510.Ranges.MIC2501Riso500V900VRanges;
            else if (voltage <= 2400)
                RISORangesActive = NorveLor.Meters.MIC.MIC2510.Ranges.MIC2501Riso1000V2400VRanges;
            else
                RISORangesActive = NorveLor.Meters.MIC.MIC2510.Ranges.MIC2501Riso2500VRanges;
            // The returned table's last range ends at this limit, so larger values fall out of
            // every range and Format shows them as ">" readings.
            RISORangesActive[RISORangesActive.Length - 1].MaxValue = hardLimit;
            return RISORangesActive;
        }

        /// <summary>
        /// Turns a number into display text and a unit. It takes the first range whose half-open
        /// interval [MinValue, MaxValue) holds the value, divides by that range's Multiplicity and
        /// shows the number of decimals given by its Resolution.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            // Infinite and NaN values get the text "error" with unit "unknown", with no range
            // search.
            if (Single.IsInfinity(value) || Single.IsNaN(value))
                return new NumericResultFormat("error", "unknown", 0);

            int i;
            // The first range's lower bound is the underflow threshold, so the table is expected
            // to start with its lowest range.
            float overload = ranges[0].MinValue;
            for (i = 0; i < ranges.Length; ++i)
                if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
                    break;

            // The culture fixes a "." decimal point and no group separator, so 12345.6 shown with
            // two decimals reads "12345.60" on any machine.
            CultureInfo CIenUS = new CultureInfo("en-US");
            CIenUS.NumberFormat.NumberDecimalSeparator = ".";
            CIenUS.NumberFormat.NumberGroupSeparator = "";

            // No range matched. A value below the first minimum returns "UFL"; any other unmatched
            // value, including one in a gap between ranges, is shown as over the top of the last
            // range.
            if (i == ranges.Length)
            {
                if (value < overload)
                    return new NumericResultFormat("UFL", "", 1);

                NumericResultRangeFormat overloadRange = ranges[ranges.Length - 1];
                // Half of the smallest shown digit: with Resolution 1 this is 0.05, so a top of
                // 500 becomes 499.95 before formatting to one decimal.
                float hairOffset = 0.5f / (float)Math.Pow(10.0, overloadRange.Resolution);
                return new NumericResultFormat(">" + (overloadRange.MaxValue / overloadRange.Multiplicity - hairOffset).ToString("N" + overloadRange.Resolution.ToString(), CIenUS), overloadRange.Unit, 1);
            }

            // For example, a range with Multiplicity 1000, Resolution 2 and value 12345 gives
            // 12.345, shown as "12.35" with that range's unit.
            value = value / ranges[i].Multiplicity;
            return new NumericResultFormat(value.ToString("N" + ranges[i].Resolution.ToString(), CIenUS), ranges[i].Unit, ranges[i].Multiplicity);
        }

        /// <summary>
        /// Sets the record layout: nine slots placed back to back from offset 0. Offsets come out
        /// as 0, 2, 4, 8, 10, 458, 462, 466 and 470, so a full record spans 474 bytes.
        /// </summary>
        protected void Init()
        {
            BASIC_RESULT_SET_SIZE = 2;
            VOLTAGE_RESULT_SET_SIZE = 2;
            RCONT_RESULT_SET_SIZE = 4;
            TEMP_RESULT_SET_SIZE = 2;
            RISO_RESULT_SET_SIZE = 448;
            RampTestVoltInit_RESULT_SET_SIZE = 4;
            RampTestVoltIncreasePerSecond_RESULT_SET_SIZE = 4;
            RampVoltageBreakDown_RESULT_SET_SIZE = 4;
            RampResistanceBreakDown_RESULT_SET_SIZE = 4;


            BASIC_RESULT_SET_OFFSET = 0;
            VOLTAGE_RESULT_SET_OFFSET = BASIC_RESULT_SET_OFFSET + BASIC_RESULT_SET_SIZE;
            RCONT_RESULT_SET_OFFSET = VOLTAGE_RESULT_SET_OFFSET + VOLTAGE_RESULT_SET_SIZE;
            TEMP_RESULT_SET_OFFSET = RCONT_RESULT_SET_OFFSET + RCONT_RESULT_SET_SIZE;
            // The insulation block starts at byte 10 and runs for 448 bytes, which puts the four
            // 4-byte ramp values at 458 and after.
            RISO_RESULT_SET_OFFSET = TEMP_RESULT_SET_OFFSET + TEMP_RESULT_SET_SIZE;
            RampTestVoltInit_RESULT_SET_OFFSET = RISO_RESULT_SET_OFFSET + RISO_RESULT_SET_SIZE ;
            RampTestVoltIncreasePerSecond_RESULT_SET_OFFSET = RampTestVoltInit_RESULT_SET_OFFSET + RampTestVoltInit_RESULT_SET_SIZE;
            RampVoltageBreakDown_RESULT_SET_OFFSET = RampTestVoltIncreasePerSecond_RESULT_SET_OFFSET + RampVoltageBreakDown_RESULT_SET_SIZE;
            RampResistanceBreakDown_RESULT_SET_OFFSET = RampVoltageBreakDown_RESULT_SET_OFFSET + RampVoltageBreakDown_RESULT_SET_SIZE;


            // The order of both arrays is the slot numbering used by the switch in ParseData;
            // reordering one without the other and the switch would decode the wrong bytes.
            m_ResultSetSize = new int[] { BASIC_RESULT_SET_SIZE, VOLTAGE_RESULT_SET_SIZE, RCONT_RESULT_SET_SIZE, TEMP_RESULT_SET_SIZE, RISO_RESULT_SET_SIZE, RampTestVoltInit_RESULT_SET_SIZE, RampTestVoltIncreasePerSecond_RESULT_SET_SIZE, RampVoltageBreakDown_RESULT_SET_SIZE, RampResistanceBreakDown_RESULT_SET_SIZE };
            m_ResultSetOffset = new int[] { BASIC_RESULT_SET_OFFSET, VOLTAGE_RESULT_SET_OFFSET, RCONT_RESULT_SET_OFFSET, TEMP_RESULT_SET_OFFSET, RISO_RESULT_SET_OFFSET,  RampTestVoltInit_RESULT_SET_OFFSET, RampTestVoltIncreasePerSecond_RESULT_SET_OFFSET, RampVoltageBreakDown_RESULT_SET_OFFSET, RampResistanceBreakDown_RESULT_SET_OFFSET };
        }
    }
}
