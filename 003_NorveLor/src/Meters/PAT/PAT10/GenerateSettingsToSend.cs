/*
 * Builds the byte packet that is sent back to a meter, in one of two shapes chosen by the
 * constructor used. The test-sequence constructor copies a four-byte header and twenty eight-byte
 * test slots from the meter bytes. A mode byte in that header picks one of three generators, which
 * walk the slots in order and either copy each slot or rebuild it from matching result entries
 * found by SearchResultSet and scaled by GenerateLimit. The settings constructor instead
 * serializes model defaults, overwritten from settings entries, plus padded text fields and a tail
 * of the meter bytes. All work happens in the constructor, and DateToSend returns the finished
 * buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NorveLor.Meters.PAT.PAT10
{
    /// <summary>
    /// Each instance builds exactly one packet in its constructor. The generators append to
    /// _dateToSend in slot order, and every block they append is eight bytes long, so rebuilt and
    /// copied slots line up the same way after the five-byte header.
    /// </summary>
    class GenerateSettingsToSend
    {
        /// <summary>
        /// Only the settings constructor creates this. It starts from the model's defaults and then
        /// receives the settings read from the result set before being serialized.
        /// </summary>
        private DefaultSettingsValue _settingsValue;
        /// <summary>
        /// Holds twenty 8-byte copies of the slot region of the meter bytes, filled only by the
        /// test-sequence constructor. The generators read byte 0 as the test type, carry byte 1
        /// over, and keep bytes 4-7 when no limit replaces them.
        /// </summary>
        private List<byte[]> slots;
        /// <summary>
        /// This is the read-only source for the generators and the settings loop. SearchResultSet
        /// relies on each measurement entry being followed directly by its value entry and, for
        /// three-entry tests, its limit entry.
        /// </summary>
        private NorveLor.Structures.Base.ResultSet _resultSet;
        /// <summary>
        /// Holds the caller's array, not a copy. Both constructors only read from it.
        /// </summary>
        private byte[] _date;
        /// <summary>
        /// Output buffer. Its first byte is the packet's leading byte, and everything after it is
        /// appended in the order the slots or settings fields are visited.
        /// </summary>
        private List<byte> _dateToSend;
        /// <summary>
        /// Decides which test types are rebuilt. The generators check it per slot inside the RPE,
        /// RISO and current cases.
        /// </summary>
        private Meter.MeterModel _model;
        /// <summary>
        /// dateFromMeter must hold at least 164 bytes: 4 header bytes followed by 20 slots of 8
        /// bytes. With a shorter array, Array.Copy throws ArgumentException. The result set is only
        /// read here and in the generators.
        /// </summary>
        public GenerateSettingsToSend(byte[] dateFromMeter, NorveLor.Structures.Base.ResultSet resultset, Meter.MeterModel model)
        {
            _date = dateFromMeter;
            _model = model;
            _resultSet = resultset;
            _dateToSend = new List<byte>();
            // Test-sequence packets begin with 0x74, whereas the settings constructor starts its
            // packet with 0x75.
            _dateToSend.Add(0x74);
            // The four header bytes of the meter data, including the mode byte at index 2, are
            // echoed right after the leading byte.
            for (int i = 0; i < 4; i++)
            {
                _dateToSend.Add(_date[i]);
            }

            slots = new List<byte[]>();
            // Slot i covers input bytes 4 + 8i through 11 + 8i. So slot 0 is bytes 4-11 and slot
            // 19 ends at byte 163.
            for (int i = 0; i < 20; i++)
            {
                byte[] tempSlot = new byte[8];
                Array.Copy(_date, 4 + i * 8, tempSlot, 0, 8);
                slots.Add(tempSlot);
            }

            // Mode byte values 0x01 to 0x06 pick the generator, and several values share
            // GenerateAuto or GeneratePRCD. Any other value leaves the packet as just the five
            // header bytes, with no slot data.
            switch (_date[2])
            {
                case 0x01: GenerateManual(); break; //Manual
                case 0x02: GenerateAuto(); break; //EN50678 | EN50699
                case 0x03: GenerateAuto(); break; //IEC60335
                case 0x04: GenerateAuto(); break; //IEC60745
                case 0x05: GeneratePRCD(); break; //PRCD220
                case 0x06: GeneratePRCD(); break; //PRCD300
                default: break;
            }
        }
        
        /// <summary>
        /// Builds a settings packet instead of a slot packet, and isMeterSettings is not read.
        /// slots stays null on this path, so the generators cannot run on an instance built this
        /// way because their foreach would throw.
        /// </summary>
        public GenerateSettingsToSend(byte[] dateFromMeter, NorveLor.Structures.Base.ResultSet resultset, Meter.MeterModel model, bool isMeterSettings)
        {
            _date = dateFromMeter;
            _resultSet = resultset;
            _model = model;

            // Defaults come from the model. Any setting absent from the result set keeps whatever
            // DefaultSettingsValue gives for this model.
            _settingsValue = new DefaultSettingsValue(_model);
            UInt16 uiFlagsValue = BitConverter.ToUInt16(dateFromMeter, 0);
            // Each settings entry overwrites its matching default, and if an identificator appears
            // twice, the later entry wins. Entries that are not settings fall to the default case
            // and are ignored, so the set may also contain measurement results.
            foreach(var result in resultset.Results)
            {
                switch (result.Identificator)
                {
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_AutoOFF:
                        // Convert.ToUInt16 throws for a value that cannot be read as a whole
                        // number in 0 to 65535, and that aborts the whole constructor. The same
                        // applies to UN, Retest and PrinterSN below.
                        _settingsValue.AutoOffTemp = Convert.ToUInt16(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_UN:
                        _settingsValue.UN = Convert.ToUInt16(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_Lang:
                        // Maps the language code to a numeric index: PL 1, EN 2, NL 3, DE 4. Any
                        // other code, for example FR, also becomes 2, the same as EN.
                        switch (result.Value)
                        {
                            case "PL": _settingsValue.Language = 1; break;
                            case "EN": _settingsValue.Language = 2; break;
                            case "NL": _settingsValue.Language = 3; break;
                            case "DE": _settingsValue.Language = 4; break;
                            default: _settingsValue.Language = 2; break;
                        }
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_Retest:
                        _settingsValue.Retest = Convert.ToUInt16(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_printerSN:
                        _settingsValue.PrinterSN = Convert.ToUInt16(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_PrinterUserName:
                        _settingsValue.TestPrinterUserNameTemp = result.Value;
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_PirnterLine1:
                        _settingsValue.TestPrinterAdditionalInfo1Temp = result.Value;
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_PrinterLine2:
                        _settingsValue.TestPrinterAdditionalInfo2Temp = result.Value;
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_PrinterLine3:
                        _settingsValue.TestPrinterAdditionalInfo3Temp = result.Value;
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_PrinterExtra:
                        _settingsValue.TestPrinterExtraInfoTemp = result.Value;
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_Beep:
                        // Flags named with OFF store the opposite of the switch: a Settings_Beep
                        // value of True sets SETUP_BEEP_OFF to false. The same inversion applies
                        // to every following case through Settings_PrintBank, except
                        // Settings_IECINV and Settings_MainsITOn.
                        _settingsValue.SETUP_BEEP_OFF = !Convert.ToBoolean(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_WiFi:
                        _settingsValue.SETUP_RF_OFF = !Convert.ToBoolean(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_AutoPrint:
                        _settingsValue.SETUP_APRNT_OFF = !Convert.ToBoolean(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_PrinterOn:
                        _settingsValue.SETUP_PRNT_OFF = !Convert.ToBoolean(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_PrinterFull:
                        _settingsValue.SETUP_PRNT_FULL_OFF = !Convert.ToBoolean(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_Is50Hz:
                        // A True Is50Hz value clears SETUP_FREQ_60HZ, and False sets it.
                        _settingsValue.SETUP_FREQ_60HZ = !Convert.ToBoolean(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_RLN:
                        _settingsValue.SETUP_RLN_OFF = !Convert.ToBoolean(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_IECINV:
                        // IECINV and MainsITOn keep the value's sense, so True sets the flag
                        // directly.
                        _settingsValue.SETUP_IEC_INV_FAIL = Convert.ToBoolean(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_MainsITOn:
                        _settingsValue.SETUP_TYPE_MAINS_IT_ON = Convert.ToBoolean(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_AutoTest:
                        _settingsValue.SETUP_ATST_OFF = !Convert.ToBoolean(result.Value);
                        break;
                    case Structures.Base.MemoryStructure.ResultIdentificator.Settings_PrintBank:
                        _settingsValue.SETUP_PRINT_BANK = !Convert.ToBoolean(result.Value);
                        break;
                    default:
                        break;
                }
            }

            // Packet layout in write order: leading byte, flag word, AutoOffTemp, UN, one language
            // byte, one zero byte, Retest, PrinterSN, five 14-byte text fields, then a tail of the
            // meter bytes. Numeric fields go through BitConverter, so their width follows each
            // property's type and their byte order follows the host, little-endian on common
            // platforms.
            _dateToSend = new List<byte>();
            _dateToSend.Add(0x75);

            // The flag word is read whole from _settingsValue after the loop, so every flag
            // assignment above has to happen before this line.
            _dateToSend.AddRange(BitConverter.GetBytes(_settingsValue.uiFlags));
            _dateToSend.AddRange(BitConverter.GetBytes(_settingsValue.AutoOffTemp));
            _dateToSend.AddRange(BitConverter.GetBytes(_settingsValue.UN));
            _dateToSend.Add(Convert.ToByte(_settingsValue.Language));
            // A single zero byte follows the one-byte language value, so Retest starts two bytes
            // after the language offset.
            _dateToSend.Add(0x00);
            _dateToSend.AddRange(BitConverter.GetBytes(_settingsValue.Retest));
            _dateToSend.AddRange(BitConverter.GetBytes(_settingsValue.PrinterSN));

            List<Byte> measurmentTemp;
            // The user name is encoded with the Windows-1250 code page, one byte per character,
            // then padded with zero bytes. For example, "Lab 3" gives 5 bytes followed by 9 zeros.
            measurmentTemp = new List<byte>(Encoding.GetEncoding("Windows-1250").GetBytes(_settingsValue.TestPrinterUserNameTemp));
            while(measurmentTemp.Count<14)
            {
                measurmentTemp.Add(0x00);
            }
            // GetRange makes the field exactly 14 bytes whether the text was short or long. The
            // padding loop alone would leave longer text untouched, so a 20-character name keeps
            // only its first 14 bytes.
            measurmentTemp = measurmentTemp.GetRange(0, 14);
            _dateToSend.AddRange(measurmentTemp);

            // The three additional-info lines and the extra line follow in fixed order, each under
            // the same 14-byte rule. Together with the user name that gives 70 text bytes.
            measurmentTemp = new List<byte>(Encoding.GetEncoding("Windows-1250").GetBytes(_settingsValue.TestPrinterAdditionalInfo1Temp));
            while (measurmentTemp.Count < 14)
            {
                measurmentTemp.Add(0x00);
            }
            measurmentTemp = measurmentTemp.GetRange(0, 14);
            _dateToSend.AddRange(measurmentTemp);


            measurmentTemp = new List<byte>(Encoding.GetEncoding("Windows-1250").GetBytes(_settingsValue.TestPrinterAdditionalInfo2Temp));
            while (measurmentTemp.Count < 14)
            {
                measurmentTemp.Add(0x00);
            }
            measurmentTemp = measurmentTemp.GetRange(0, 14);
            _dateToSend.AddRange(measurmentTemp);

            measurmentTemp = new List<byte>(Encoding.GetEncoding("Windows-1250").GetBytes(_settingsValue.TestPrinterAdditionalInfo3Temp));
            while (measurmentTemp.Count < 14)
            {
                measurmentTemp.Add(0x00);
            }
            measurmentTemp = measurmentTemp.GetRange(0, 14);
            _dateToSend.AddRange(measurmentTemp);

            // The extra-info field is the last of the five text fields, placed directly before the
            // copied tail.
            measurmentTemp = new List<byte>(Encoding.GetEncoding("Windows-1250").GetBytes(_settingsValue.TestPrinterExtraInfoTemp));
            while (measurmentTemp.Count < 14)
            {
                measurmentTemp.Add(0x00);
            }
            measurmentTemp = measurmentTemp.GetRange(0, 14);
            _dateToSend.AddRange(measurmentTemp);

            // Copies meter bytes from offset 82 up to but not including the last two. A 100-byte
            // input adds indices 82 to 97, which is 16 bytes, and an input of 84 bytes or fewer
            // adds nothing.
            for (int i = 82; i < _date.Length - 2; i++)
            {
                _dateToSend.Add(_date[i]);
            }
        }

        /// <summary>
        /// Rebuilds each slot from the first matching result of its type, with no substitution
        /// between related tests. A slot whose result is missing is copied as read from the meter.
        /// </summary>
        private void GenerateManual()
        {
            Structures.Base.ResultSet result;
            List<byte> tempList = new List<byte>();
            // Slots are visited in meter order, and their blocks follow the five header bytes in
            // that same order.
            foreach (var slot in slots)
            {
                // A fresh list for each slot keeps the previous slot's bytes from being appended a
                // second time.
                tempList = new List<byte>();
                // Byte 0 of the slot is the test type. Codes without a case here fall to default
                // and are copied unchanged.
                switch ((TestParameter.MeasurmentType)slot[0])
                {
                    case TestParameter.MeasurmentType.VISUAL:
                        // VISUAL and IEC results come back as two entries: the identificator entry
                        // and the value entry. A count of 2 means the result was found, and an
                        // empty set means it was not.
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.VISUAL);
                        if (result.Results.Count == 2)
                        {
                            // Output block: type and byte 1 from the slot, the result value as a
                            // 16-bit number in bytes 2-3, and slot bytes 4-7 kept. That makes
                            // eight bytes in total.
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            tempList.Add(slot[4]);
                            tempList.Add(slot[5]);
                            tempList.Add(slot[6]);
                            tempList.Add(slot[7]);
                            _dateToSend.AddRange(tempList);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    // Same two-entry rebuild as VISUAL, keyed on the IEC result.
                    case TestParameter.MeasurmentType.IEC:
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.IEC);
                        if (result.Results.Count == 2)
                        {
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            tempList.Add(slot[4]);
                            tempList.Add(slot[5]);
                            tempList.Add(slot[6]);
                            tempList.Add(slot[7]);
                            _dateToSend.AddRange(tempList);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    case TestParameter.MeasurmentType.RPE_200MA:
                        // Three-entry results carry the value in entry 1 and the limit in entry 2.
                        // The limit replaces slot bytes 4-7 with the four bytes of the UInt32 that
                        // GenerateLimit returns.
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RPE_200mA);
                        if (result.Results.Count == 3)
                        {
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            // For the RPE types a limit of 0.3 is written as 300.
                            tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                            _dateToSend.AddRange(tempList);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    case TestParameter.MeasurmentType.RPE_10A:
                        // RPE_10A slots are rebuilt only for PAT10 and EasiPAT10. For other models
                        // the slot passes through unchanged even when a result exists.
                        if(_model == Meter.MeterModel.PAT10 || _model == Meter.MeterModel.EasiPAT10)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RPE_10A);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        else
                        {
                            _dateToSend.AddRange(slot);
                        }

                        break;

                    case TestParameter.MeasurmentType.RISO_250V:
                        // RISO_250V slots are rebuilt only for the four models listed, and other
                        // models get the slot unchanged.
                        if (_model == Meter.MeterModel.PAT10 || _model == Meter.MeterModel.EasiPAT10 || _model == Meter.MeterModel.PAT2E || _model == Meter.MeterModel.EasiPAT2)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RISO_250V);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        else
                        {
                            _dateToSend.AddRange(slot);
                        }
                        break;

                    // RISO_500V has no model check, so it is rebuilt for any model that has a
                    // result.
                    case TestParameter.MeasurmentType.RISO_500V:
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RISO_500V);
                        if (result.Results.Count == 3)
                        {
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                            _dateToSend.AddRange(tempList);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    // ISUB uses the same three-entry rebuild, and its limit is scaled by 1,000,000
                    // in GenerateLimit.
                    case TestParameter.MeasurmentType.ISUB:
                        if (_model != Meter.MeterModel.EasiPAT10 || _model != Meter.MeterModel.EasiPAT2)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.ISUB);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        break;

                    // IDELTA, and IT below, follow the ISUB rebuild with the same limit scaling.
                    case TestParameter.MeasurmentType.IDELTA:
                        if (_model != Meter.MeterModel.PAT2 || _model != Meter.MeterModel.PAT1)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.IDELTA);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    case TestParameter.MeasurmentType.IT:
                        if(_model != Meter.MeterModel.PAT2 || _model != Meter.MeterModel.PAT1)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.IT);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    // Both PRCD types and any unknown codes are copied unchanged in this mode.
                    default:
                        _dateToSend.AddRange(slot);
                        break;
                }
            }
        }
        /// <summary>
        /// Works like GenerateManual, except that a missing RPE or RISO result is replaced by the
        /// other test of the same pair. The pairs are 200 mA with 10 A and 250 V with 500 V, used
        /// when the other test's result exists.
        /// </summary>
        private void GenerateAuto()
        {
            Structures.Base.ResultSet result;
            List<byte> tempList = new List<byte>();
            foreach (var slot in slots)
            {
                tempList = new List<byte>();
                switch ((TestParameter.MeasurmentType)slot[0])
                {
                    case TestParameter.MeasurmentType.VISUAL:
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.VISUAL);
                        if (result.Results.Count == 2)
                        {
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            tempList.Add(slot[4]);
                            tempList.Add(slot[5]);
                            tempList.Add(slot[6]);
                            tempList.Add(slot[7]);
                            _dateToSend.AddRange(tempList);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    case TestParameter.MeasurmentType.IEC:
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.IEC);
                        if (result.Results.Count == 2)
                        {
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            tempList.Add(slot[4]);
                            tempList.Add(slot[5]);
                            tempList.Add(slot[6]);
                            tempList.Add(slot[7]);
                            _dateToSend.AddRange(tempList);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    case TestParameter.MeasurmentType.RPE_200MA:
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RPE_200mA);
                        if (result.Results.Count == 3)
                        {
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                            _dateToSend.AddRange(tempList);
                        }
                        else
                        {
                            // in auto mode search for manual RPE10A
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RPE_10A);
                            // The fallback result must also have three entries; otherwise the
                            // original slot is sent.
                            if(result.Results.Count == 3)
                            {
                                // Byte 0 is rewritten to the type of the result actually used, so
                                // the block names the substituted test while byte 1 still comes
                                // from the slot.
                                tempList.Add((byte)TestParameter.MeasurmentType.RPE_10A);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                // The limit is scaled by the slot's own type, not the substituted
                                // one. Both RPE types use the same factor of 1000, so the number
                                // written is the same either way.
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        break;

                    case TestParameter.MeasurmentType.RPE_10A:
                        // The model check covers the whole case. On other models a slot of this
                        // type is copied unchanged, and the RPE_200mA substitution is not tried.
                        if(_model == Meter.MeterModel.PAT10 || _model == Meter.MeterModel.EasiPAT10)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RPE_10A);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                            {
                                // in auto mode search for manual RPE200MA
                                result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RPE_200mA);
                                if (result.Results.Count == 3)
                                {
                                    // Substitution in this direction writes RPE_200MA into byte 0,
                                    // mirroring the RPE_200MA case above.
                                    tempList.Add((byte)TestParameter.MeasurmentType.RPE_200MA);
                                    tempList.Add(slot[1]);
                                    tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                    tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                    _dateToSend.AddRange(tempList);
                                }
                                else
                                    _dateToSend.AddRange(slot);
                            }
                        }
                        else
                        {
                            _dateToSend.AddRange(slot);
                        }

                        break;

                    case TestParameter.MeasurmentType.RISO_250V:
                        // Within the four listed models a missing 250 V result falls back to the
                        // 500 V one. Outside them the slot goes out unchanged.
                        if (_model == Meter.MeterModel.PAT10 || _model == Meter.MeterModel.EasiPAT10 || _model == Meter.MeterModel.PAT2E || _model == Meter.MeterModel.EasiPAT2)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RISO_250V);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                            {
                                // in auto mode search for manual RISO500V
                                result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RISO_500V);
                                if (result.Results.Count == 3)
                                {
                                    tempList.Add((byte)TestParameter.MeasurmentType.RISO_500V);
                                    tempList.Add(slot[1]);
                                    tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                    // Both RISO types divide the limit by 1000, so scaling by the
                                    // slot's RISO_250V type gives the same number the substituted
                                    // type would.
                                    tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                    _dateToSend.AddRange(tempList);
                                }
                                else
                                    _dateToSend.AddRange(slot);
                            }
                        }
                        else
                        {
                            _dateToSend.AddRange(slot);
                        }
                        break;

                    case TestParameter.MeasurmentType.RISO_500V:
                        // RISO_500V is not model-gated, so its fallback to a 250 V result can
                        // happen on any model.
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RISO_500V);
                        if (result.Results.Count == 3)
                        {
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                            _dateToSend.AddRange(tempList);
                        }
                        else
                        {
                            // in auto mode search for manual RISO250V
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RISO_250V);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add((byte)TestParameter.MeasurmentType.RISO_250V);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        break;

                    case TestParameter.MeasurmentType.ISUB:
                        if (_model != Meter.MeterModel.EasiPAT10 || _model != Meter.MeterModel.EasiPAT2)
                        {
                            // ISUB, IDELTA and IT have no fallback in auto mode, so a missing
                            // result leaves the slot unchanged.
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.ISUB);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        break;

                    case TestParameter.MeasurmentType.IDELTA:
                        if (_model != Meter.MeterModel.PAT2 || _model != Meter.MeterModel.PAT1)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.IDELTA);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    case TestParameter.MeasurmentType.IT:
                        if (_model != Meter.MeterModel.PAT2 || _model != Meter.MeterModel.PAT1)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.IT);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    // Type codes without a case, including both PRCD types, are copied as read.
                    default:
                        _dateToSend.AddRange(slot);
                        break;
                }
            }
        }
        /// <summary>
        /// Handles the PRCD modes. RPE and RISO slots use the same pair fallback as GenerateAuto,
        /// and PRCD slots are matched to results by their order of occurrence. VISUAL, ISUB and IT
        /// have no case here and are copied as read.
        /// </summary>
        private void GeneratePRCD()
        {
            List<byte> tempList = new List<byte>();
            Structures.Base.ResultSet result;
            // Start at -1 so that the first PRCD slot of each current asks for occurrence 0. Each
            // counter increases once for every PRCD slot of its own current, so it tracks the
            // slot's position among PRCD slots of that current.
            int counter = -1;
            int counter30 = -1;
            // counter and counter30 persist across the whole loop, so occurrence numbering runs
            // over all twenty slots, not within any group.
            foreach (var slot in slots)
            {
                tempList = new List<byte>();
                switch ((TestParameter.MeasurmentType)slot[0])
                {
                    // IEC uses the first IEC result, not an occurrence-numbered one, so repeated
                    // IEC slots all get the same value.
                    case TestParameter.MeasurmentType.IEC:
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.IEC);
                        if (result.Results.Count == 2)
                        {
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            tempList.Add(slot[4]);
                            tempList.Add(slot[5]);
                            tempList.Add(slot[6]);
                            tempList.Add(slot[7]);
                            _dateToSend.AddRange(tempList);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    // Unlike the RPE_10A case below, this case has no model check, so the 10 A
                    // fallback can fill an RPE_200MA slot on any model.
                    case TestParameter.MeasurmentType.RPE_200MA:
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RPE_200mA);
                        if (result.Results.Count == 3)
                        {
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                            _dateToSend.AddRange(tempList);
                        }
                        else
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RPE_10A);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add((byte)TestParameter.MeasurmentType.RPE_10A);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        break;

                    case TestParameter.MeasurmentType.RPE_10A:
                        if (_model == Meter.MeterModel.PAT10 || _model == Meter.MeterModel.EasiPAT10)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RPE_10A);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                            {
                                result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RPE_200mA);
                                if (result.Results.Count == 3)
                                {
                                    tempList.Add((byte)TestParameter.MeasurmentType.RPE_200MA);
                                    tempList.Add(slot[1]);
                                    tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                    tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                    _dateToSend.AddRange(tempList);
                                }
                                else
                                    _dateToSend.AddRange(slot);
                            }
                        }
                        else
                        {
                            _dateToSend.AddRange(slot);
                        }

                        break;

                    case TestParameter.MeasurmentType.RISO_250V:
                        if (_model == Meter.MeterModel.PAT10 || _model == Meter.MeterModel.EasiPAT10 || _model == Meter.MeterModel.PAT2E || _model == Meter.MeterModel.EasiPAT2)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RISO_250V);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                            {
                                // In PRCD mode the RISO pair falls back the same way as in auto
                                // mode, inside the same four-model check.
                                result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RISO_500V);
                                if (result.Results.Count == 3)
                                {
                                    tempList.Add((byte)TestParameter.MeasurmentType.RISO_500V);
                                    tempList.Add(slot[1]);
                                    tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                    tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                    _dateToSend.AddRange(tempList);
                                }
                                else
                                    _dateToSend.AddRange(slot);
                            }
                        }
                        else
                        {
                            _dateToSend.AddRange(slot);
                        }
                        break;

                    case TestParameter.MeasurmentType.RISO_500V:
                        result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RISO_500V);
                        if (result.Results.Count == 3)
                        {
                            tempList.Add(slot[0]);
                            tempList.Add(slot[1]);
                            tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                            tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                            _dateToSend.AddRange(tempList);
                        }
                        else
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.RISO_250V);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add((byte)TestParameter.MeasurmentType.RISO_250V);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        break;

                    case TestParameter.MeasurmentType.IDELTA:
                        // Here IDELTA is rebuilt only when the model is neither PAT2 nor PAT1. For
                        // those two the slot is copied unchanged.
                        if (_model != Meter.MeterModel.PAT2 && _model != Meter.MeterModel.PAT1)
                        {
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.IDELTA);
                            if (result.Results.Count == 3)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.AddRange(BitConverter.GetBytes(GenerateLimit((TestParameter.MeasurmentType)slot[0], result.Results[2].ValueReal)));
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        else
                            _dateToSend.AddRange(slot);
                        break;

                    case TestParameter.MeasurmentType.PRCD_10MA:
                        try
                        {
                            // The counter is raised before the search and inside the try. So a
                            // slot whose lookup throws still uses up its occurrence number, and
                            // the next PRCD_10MA slot asks for the following one.
                            counter++;
                            // Slots PRCD_10MA, PRCD_30MA, PRCD_10MA ask in turn for 10 mA
                            // occurrence 0, 30 mA occurrence 0, then 10 mA occurrence 1.
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.PRCD_10mA, counter);
                            // A count of 2 means the requested occurrence exists. A request past
                            // the last occurrence returns an empty set, and the slot is sent
                            // unchanged.
                            if (result.Results.Count == 2)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.Add(slot[4]);
                                tempList.Add(slot[5]);
                                tempList.Add(slot[6]);
                                tempList.Add(slot[7]);
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        catch (Exception ex)
                        {
                            // SearchResultSet throws if the matching entry is last in the list
                            // with no value entry after it, and a value may fail to convert to
                            // UInt16. In either case the slot is copied unchanged instead.
                            _dateToSend.AddRange(slot);
                        }
                        break;

                    case TestParameter.MeasurmentType.PRCD_30MA:
                        try
                        {
                            // Counted separately from the 10 mA slots, so 10 mA and 30 mA
                            // occurrences do not shift each other's numbering.
                            counter30++;
                            result = SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator.PRCD_30mA, counter30);
                            if (result.Results.Count == 2)
                            {
                                tempList.Add(slot[0]);
                                tempList.Add(slot[1]);
                                tempList.AddRange(BitConverter.GetBytes(Convert.ToUInt16(result.Results[1].Value)));
                                tempList.Add(slot[4]);
                                tempList.Add(slot[5]);
                                tempList.Add(slot[6]);
                                tempList.Add(slot[7]);
                                _dateToSend.AddRange(tempList);
                            }
                            else
                                _dateToSend.AddRange(slot);
                        }
                        catch (Exception ex)
                        {

                            // Same fallback as the 10 mA case: the slot is copied unchanged, and
                            // counter30 keeps its raised value.
                            _dateToSend.AddRange(slot);
                        }

                        break;



                    // VISUAL, ISUB, IT and unknown codes end up here and go out unchanged.
                    default:
                        _dateToSend.AddRange(slot);
                        break;
                }
            }
        }
        /// <summary>
        /// Returns a new ResultSet holding the first match of the identificator and the entries
        /// after it. Resistance and current tests take two more entries, while IEC and VISUAL take
        /// one more. For the PRCD identificators, counter selects which match, counted from 0. Any
        /// other identificator, or no match, gives an empty set, which callers detect through the
        /// count.
        /// </summary>
        private Structures.Base.ResultSet SearchResultSet(Structures.Base.MemoryStructure.ResultIdentificator result, int counter = -1)
        {
            Structures.Base.ResultSet temp = new Structures.Base.ResultSet();
            // Starts at -1 so the first PRCD match is numbered 0. With the default counter of -1
            // no PRCD match is ever selected, and the result stays empty.
            int counterTemp = -1;

            for (int i = 0; i < _resultSet.Results.Count; i++)
            {
                // Matching compares identificators only, and for non-PRCD kinds the first equal
                // entry in list order is the one used.
                if (_resultSet.Results[i].Identificator == result)
                {
                    switch (result)
                    {
                        case Structures.Base.MemoryStructure.ResultIdentificator.RPE_200mA:
                        case Structures.Base.MemoryStructure.ResultIdentificator.RPE_10A:
                        case Structures.Base.MemoryStructure.ResultIdentificator.RISO_250V:
                        case Structures.Base.MemoryStructure.ResultIdentificator.RISO_500V:
                        case Structures.Base.MemoryStructure.ResultIdentificator.ISUB:
                        case Structures.Base.MemoryStructure.ResultIdentificator.IDELTA:
                        case Structures.Base.MemoryStructure.ResultIdentificator.IT:
                            // The entries after a match are taken by position, so the value must
                            // sit at i + 1 and the limit at i + 2. If the list ends before them,
                            // the indexer throws ArgumentOutOfRangeException out to the calling
                            // generator.
                            temp.Results.Add(_resultSet.Results[i]);
                            temp.Results.Add(_resultSet.Results[i + 1]);
                            temp.Results.Add(_resultSet.Results[i + 2]);
                            return temp;

                        case Structures.Base.MemoryStructure.ResultIdentificator.IEC:
                        case Structures.Base.MemoryStructure.ResultIdentificator.VISUAL:
                            // Two-entry form: the match plus the value entry at i + 1.
                            temp.Results.Add(_resultSet.Results[i]);
                            temp.Results.Add(_resultSet.Results[i + 1]);
                            return temp;

                        case Structures.Base.MemoryStructure.ResultIdentificator.PRCD_10mA:
                        case Structures.Base.MemoryStructure.ResultIdentificator.PRCD_30mA:
                            // Each PRCD match raises counterTemp, and only the match whose number
                            // equals counter is returned. With counter 1 and matches at entries 4
                            // and 9, entries 9 and 10 come back. continue moves the for loop to
                            // the next entry.
                            counterTemp++;
                            if (counter == counterTemp)
                            {
                                temp.Results.Add(_resultSet.Results[i]);
                                temp.Results.Add(_resultSet.Results[i + 1]);
                                return temp;
                            }
                            else
                                continue;

                        // Identificators of other kinds are skipped, so the loop runs to the end
                        // and the set stays empty.
                        default:
                            break;
                    }
                }
            }
                
            // Reached when nothing matched, or when PRCD matches existed but none had the
            // requested number.
            return temp;
        }
        /// <summary>
        /// Converts a limit from the result set into the integer written into slot bytes 4-7, using
        /// a factor chosen by the slot's test type.
        /// </summary>
        private UInt32 GenerateLimit(TestParameter.MeasurmentType result, float value)
        {
            switch (result)
            {
                case TestParameter.MeasurmentType.RPE_200MA:
                case TestParameter.MeasurmentType.RPE_10A:
                    // RPE limits are multiplied by 1000, so 0.3 becomes 300.
                    value *= 1000;
                    break;

                case TestParameter.MeasurmentType.RISO_250V:
                case TestParameter.MeasurmentType.RISO_500V:
                    // RISO limits are divided by 1000, so 2,000,000 becomes 2000.
                    value /= 1000;
                    break;

                case TestParameter.MeasurmentType.ISUB:
                case TestParameter.MeasurmentType.IDELTA:
                case TestParameter.MeasurmentType.IT:
                    // Current limits are multiplied by 1,000,000, so 0.0035 becomes 3500 after
                    // rounding.
                    value *= 1000000;
                    break;

                default:
                    // Types outside these groups give a limit of 0. The generators only pass the
                    // types listed above.
                    return 0;
            }

            // Convert.ToUInt32 rounds to the nearest integer with halves going to even, so 2.5
            // becomes 2 and 299.99997 becomes 300. A value that rounds below zero or past
            // UInt32.MaxValue throws OverflowException.
            return Convert.ToUInt32(value);
        }

        public byte[] DateToSend
        {
            // ToArray builds a new array on every call, so a caller changing it does not alter the
            // stored packet.
            get { return _dateToSend.ToArray(); }
        }
    }
}
